/*
 * Declares a SimHub plugin class that implements the plugin, data-plugin and WPF-settings
 * interfaces, and whose description, author and name attributes are what SimHub shows for it. It
 * holds the instance fields that make up the plugin's state: raw telemetry samples, opponent
 * lists, session and leaderboard flags, fuel figures, acceleration timers, gap data for the cars
 * directly ahead and behind, sector timing, and scheduling values. One field, the track name, is
 * static, so it is shared across instances rather than stored per plugin object.
 */
using GameReaderCommon;
using IRacingReader;
using Newtonsoft.Json;
using SimHub;
using SimHub.Plugins;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Zenmetix.iRacingExtraProperties
{
    [PluginDescription("Settings and properties for various iRacing dashes and overlays")]
	[PluginAuthor("Zenmetix")]
	[PluginName("RSC - iRacing Extra Properties")]
    public partial class IRacingExtraProperties : IPlugin, IDataPlugin, IWPFSettings
    {
        /// <summary>
        /// Required by SimHub's IPlugin interface; the public setter lets the host supply the
        /// manager object the plugin works through.
        /// </summary>
        public PluginManager PluginManager { get; set; }
        public IRacingExtraPropertiesSettings Settings;
        private DataSampleEx irData;
        private DataSampleEx irOldData;
        /// <summary>
        /// These List fields start as null until assigned, so any read before assignment throws a
        /// NullReferenceException rather than seeing an empty list.
        /// </summary>
        private List<Opponent> opponents;
        private List<Opponent> opponentsOld;
        private List<Opponent> opponentsClass;
        private List<Opponent> opponentsAhead;
        private List<Opponent> opponentsBehind;
        private List<Opponent> opponentsAheadInClass;
        private List<Opponent> opponentsBehindInClass;
        private bool opponentsCountChanged;
        private bool isRace;
        private bool isRaceOld;
        private bool sessionChanged;
        private bool sessionStringUpdated;
        private int enterExitReset;
        private int sessionState;
        private bool leaderboardClassToggle;
        private bool leaderboardPositionToggle;
        private bool leaderboardClassToggleRelative;
        private bool leaderboardClassToggleOld;
        private bool leaderboardPositionToggleOld;
        private bool leaderboardClassToggleRelativeOld;
        private bool leaderboardClassToggleChanged;
        private bool leaderboardPositionToggleChanged;
        private int USDFIDashTopDisplayModeSetting;
        private bool USDFIDashTopDisplayMode;
        private bool USDFIDashTopDisplayModeOld;
        /// <summary>
        /// Nullable, so it can hold "no value" as well as a number; arithmetic on it through lifted
        /// operators yields null while it is empty, so readers must check HasValue before using the
        /// result as a real amount.
        /// </summary>
        private double? fuelToAdd;
        private int sessionTimeRemain;
        private int sessionLapsRemainEx;
        private double fuel;
        private double fuelLitersPerLap;
        private double myBestLapTimeSeconds;
        private double fuelMarginLapSessionLaps;
        private double fuelMarginTimeSessionLaps;
        private double lapsRemainingFuelCalc;
        private double fuelUnitFactor;
        private double fuelLitersLastLap;
        private double fuelToAddPushing;
        private double fuelRemainingLaps;
        private double fuelPerLapTargetFuelAmount;
        private string fuelPerLapTargetType;
        private int fuelToAddMode;
        private bool refuelToggle;
        private double driverPitTrkPct;
        private double TrackLength;
        private float myLapDistPct;
        /// <summary>
        /// Static and public, so one value is shared by every instance of the plugin class, can be
        /// read without an instance, and can be overwritten by any other code.
        /// </summary>
        public static string trackName;
        private string WheelImagePathProp;
        private string WheelImagePathPropOld;
        private bool handbrakeInputVisibility;
        private double speedkph;
        private double speedmph;
        private double time100;
        private double time60;
        private double time0To100Old;
        private double time0To60Old;
        private bool hasStopped100;
        private bool hasStopped60;
        private string pitspeedlimitRaw;
        private double pitspeedlimit;
        private double time0ToPitSpeedOld;
        private bool hasStoppedPit;
        /// <summary>
        /// TimeSpan is a struct, so unassigned fields like these start at TimeSpan.Zero instead of
        /// null, and a zero here cannot be told apart from a real zero duration.
        /// </summary>
        private TimeSpan myLastLap;
        private TimeSpan myOldLastLap;
        private int myIncidentCount;
        private int myOldIncidentCount;
        private float myEstTime;
        private double myClassEstLap;
        private bool collectDriverDataDone;
        private bool useLivePosition;
        private int myPosition;
        private bool myPositionChanged;
        private bool myPositionInClassChanged;
        private int myPositionInClass;
        private int carAheadInClassCarIdx;
        private int carBehindInClassCarIdx;
        /// <summary>
        /// Nullable doubles let a gap, gap change or lap difference be absent instead of zero, so a
        /// missing gap is not shown as a gap of 0.0 seconds.
        /// </summary>
        private double? nonRelativeGapToPlayerAhead00;
        private int nonRelativePositionInClassAhead00;
        private TimeSpan nonRelativeLastLapTimeAhead00;
        private string nonRelativeClassColorAhead00;
        private string nonRelativeNameAhead00;
        private double? nonRelativeGapChangeLastLapAhead00;
        private double? nonRelativeLapDifferenceAhead00;
        private string nonRelativeLicenceColorAhead00;
        private string nonRelativeLicenceStringAhead00;
        private string nonRelativeLicenceTextColorAhead00;
        private string nonRelativeCarNumberInClassAhead00;
        private string nonRelativeCarLogoPathAhead00;
        private string nonRelativeGapToPlayerColorAhead00;
        private string nonRelativeTeamNameAhead00;
        private string nonRelativeAbbrevNameAhead00;
        private string nonRelativeInitialsAhead00;
        private double? nonRelativeGapToPlayerBehind00;
        private int nonRelativePositionInClassBehind00;
        private TimeSpan nonRelativeLastLapTimeBehind00;
        private string nonRelativeClassColorBehind00;
        private string nonRelativeNameBehind00;
        private double? nonRelativeGapChangeLastLapBehind00;
        private string nonRelativeLicenceColorBehind00;
        private string nonRelativeLicenceStringBehind00;
        private string nonRelativeLicenceTextColorBehind00;
        private string nonRelativeCarNumberInClassBehind00;
        private string nonRelativeCarLogoPathBehind00;
        private string nonRelativeGapToPlayerColorBehind00;
        private string nonRelativeTeamNameBehind00;
        private string nonRelativeAbbrevNameBehind00;
        private string nonRelativeInitialsBehind00;
        private double fudge;
        private double tmpexpscore;
        private string sessionFlagsData;
        private int myCarIdx;
        /// <summary>
        /// Typed as object, so either kind of value can be stored, and a cast or type check is
        /// needed before it is used as a number or flag; a failed unboxing cast throws
        /// InvalidCastException.
        /// </summary>
        private object p2pCount;
        private object p2pStatus;
        private bool PushToPassAllowed;
        private TimeSpan currentSectorTime;
        private TimeSpan currentSectorBestTime;
        private int sectorindexNew;
        private int sectorindexOld;
        /// <summary>
        /// Declared as long while the two sector index fields above are int, so assigning it to
        /// either of them needs an explicit narrowing cast.
        /// </summary>
        private long passedSectorIndex;
        private double newframeTime;
        private double oldframeTime;
        private float newMyLapDistPct;
        private float oldMyLapDistPct;
        private TimeSpan optimalLapTime;
        private TimeSpan sessionOverallFastestLapTime;
        private TimeSpan sessionMyClassFastestLapTime;
        private bool searchForQualiSessionDone;
        private bool qualiSessionNumFound;
        private int qualiSessionNum;
        private bool isTrackSpa;
        private bool spaIsPastBlanchimont;
        /// <summary>
        /// All four end-time fields share the long type with time, so they can be compared with it
        /// directly, without conversion.
        /// </summary>
        private long time;
        private long endTime5Sec;
        private long endTime1FPS;
        private long endTime5FPS;
        private long endTime10FPS;
        private bool runEvery5Sec;
        private bool run1FPS;
        private bool run5FPS;
        private bool run10FPS;
    }
}
