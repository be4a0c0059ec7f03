/*
 * Holds the shared state of the SimHub plugin class as fields and declares no methods of its own.
 * It covers slot timers and labels for performance logging, tables recording when named values
 * rose, fell or changed, and stint, lap, sector and temperature bookkeeping. It also holds learned
 * pit entry and exit points with their JSON file paths, and many parallel per-car and per-class
 * leaderboard tables with a fallback value for most of their fields. Most tables use an integer
 * car index or slot number as the key; per-class tables use a long class ID. Several flags and
 * sentinels such as 1000 start in states that make the first update cycle act, and the last fields
 * give the update intervals in TimeSpan ticks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Diagnostics;
using System.Windows;
using GameReaderCommon;
using SimHub.Plugins;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using System.Windows.Resources;
using Brushes = System.Windows.Media.Brushes;
using System.Runtime;
using System.Timers;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Color = System.Windows.Media.Color;

namespace Zenmetix.iRacingExtraProperties
{
    public partial class IRacingExtraProperties : IPlugin, IDataPlugin, IWPFSettings
    {
        // Name of the plugin
        readonly string pluginName = "Zenmetix.iRacingExtraProperties";

        // flag to hide additionnal hidden props 
        bool hideHiddenProps = true;

        // flag to activate performance logging
        bool logPerf = false;

        // creating stopwatch list to check each percpected step execution time 
        Dictionary<int, Stopwatch> stopwatch = new Dictionary<int, Stopwatch>() { };
        /// <summary>
        /// Collects elapsed-time samples as doubles per integer slot. readonly fixes only the
        /// dictionary reference, so its entries and lists can still be added, changed or cleared.
        /// </summary>
        readonly Dictionary<int, List<double>> stopwatch_List = new Dictionary<int, List<double>>() { };
        /// <summary>
        /// Holds one double rather than a history, unlike the per-slot sample lists above, and
        /// starts at 0.
        /// </summary>
        double lastExecutionTime = 0;

        /// <summary>
        /// Keys run from 0 to 49 with no gaps and pair each integer slot with a readable label,
        /// matching the int key type of the stopwatch and sample tables. Labels are grouped by
        /// cadence (FullSpeed, 10FPS, 1FPS, 5Sec, Leaderboard), and sub-steps repeat their parent
        /// label as a prefix. A new timed step needs a key that is not already used, because a
        /// duplicate key in a collection initializer throws when the object is built.
        /// </summary>
        readonly Dictionary<int, string> stopwatch_Names = new Dictionary<int, string>
        {
            { 0, "dataUpdate" },

            { 1, "Settings" },
            { 2, "Settings - Steering Wheel Image" },
            { 3, "Settings - Other Setting to Props" },

            { 4, "FullSpeed" },
            { 5, "FullSpeed - USDFI Page Controls" },
            { 6, "FullSpeed - Dash/Overlay Controls" },
            { 7, "FullSpeed - Refuel button logic" },
            { 8, "FullSpeed - Flags" },
            { 9, "FullSpeed - Pit Distances" },
            { 10, "FullSpeed - Sector Times" },
            { 11, "FullSpeed - 0 - 100 Kph Time + 0 - 60 Mph Time" },
            { 12, "FullSpeed - 0 - Pit Speed Time" },
            { 13, "FullSpeed - Best Clean Lap" },
            { 14, "FullSpeed - Player Dynamic Values" },
            { 15, "FullSpeed - Drivers Ahead/Behind Distance" },

            { 16, "10FPS" },
            { 17, "10FPS - Handbrake Input Visibility" },
            { 18, "10FPS - Slow Car Ahead" },
            { 19, "10FPS - Refuel Target" },
            { 20, "5FPS - Push To Pass" },

            { 21, "1FPS" },
            { 22, "1FPS - Under Pace Car" },
            { 23, "1FPS - Auto Pit Screen Blachimont workaround" },
            { 24, "1FPS - My All Time Best Lap" },
            { 25, "1FPS - Temperature delta" },

            { 26, "5Sec - Fuel Calculator " },
            { 27, "5Sec" },
            { 28, "5Sec - Qualification Results" },

            { 29, "Leaderboard" },
            { 30, "Leaderboard - Static data collection" },
            { 31, "Leaderboard - Dynamic data collection 10FPS" },
            { 32, "Leaderboard - Dynamic data collection 1FPS" },
            { 33, "Leaderboard - Live Positions 1FPS" },
            { 34, "Leaderboard - Live Positions - Collect" },
            { 35, "Leaderboard - Live Positions - Process" },
            { 36, "Leaderboard - Live Positions - Find my class" },
            { 37, "Leaderboard - Live Positions - Find all opponents" },
            { 38, "Leaderboard - Opponents Current Stint Length 1FPS" },
            { 39, "Leaderboard - iRating Gain Loss 5Sec" },
            { 40, "Leaderboard - Class SoF" },
            { 41, "Leaderboard - Gap to class leader and intevals 10FPS" },
            { 42, "Leaderboard - Drivers Ahead/Behind Gaps 10FPS" },
            { 43, "Leaderboard - Non Relative Gaps previous/next in class 10FPS" },
            { 44, "Leaderboard - Non Relative Gaps previous/next in class 1FPS" },
            { 45, "Leaderboard - Opponents Last Pit Stop Duration" },
            { 46, "Leaderboard - Opponent Tracker Dots Values 10FPS" },
            { 47, "Leaderboard - Session Overall Fatest Lap Time 1FPS" },
            { 48, "Leaderboard - Session CLASS Overall Fatest Lap Time 1FPS" },
            { 49, "Delegates Dynamic mapping" },
        };

        // app is running? useful for initialization tasks
        bool iRacingRunning = false;


        // Pit toggle String
        Dictionary<string, string> chatCommands = new Dictionary<string, string>
        {
            { "Pit_Request_All", "#t ws fr fuel" },
            { "Pit_Request_Tires_All", "#t" },
            { "Pit_Request_Tires_Front", "#lf rf" },
            { "Pit_Request_Tires_Rear", "#lr rr" },
            { "Pit_Request_Tires_Left", "#l" },
            { "Pit_Request_Tires_Right", "#r" },
            { "Pit_Request_Tires_LeftFront", "#lf" },
            { "Pit_Request_Tires_LeftRear", "#lr" },
            { "Pit_Request_Tires_RightFront", "#rf" },
            { "Pit_Request_Tires_RightRear", "#rr" },
            { "Pit_Request_WindshieldTearOff", "#ws" },
            { "Pit_Request_FastRepair", "#fr" },

            { "Pit_Request_Fuel", "#fuel" },
            { "Pit_Request_Fuel_+1l", "#fuel +1l" },
            { "Pit_Request_Fuel_+5l", "#fuel +5l" },
            { "Pit_Request_Fuel_+10l", "#fuel +10l" },
            { "Pit_Request_Fuel_+1g", "#fuel +1g" },
            { "Pit_Request_Fuel_+5g", "#fuel +5g" },
            { "Pit_Request_Fuel_+10g", "#fuel +10g" },
            { "Pit_Request_Fuel_+1k", "#fuel +1k" },
            { "Pit_Request_Fuel_+5k", "#fuel +5k" },
            { "Pit_Request_Fuel_+10k", "#fuel +10k" },
            { "Pit_Request_Fuel_-1l", "#fuel -1l" },
            { "Pit_Request_Fuel_-5l", "#fuel -5l" },
            { "Pit_Request_Fuel_-10l", "#fuel -10l" },
            { "Pit_Request_Fuel_-1g", "#fuel -1g" },
            { "Pit_Request_Fuel_-5g", "#fuel -5g" },
            { "Pit_Request_Fuel_-10g", "#fuel -10g" },
            { "Pit_Request_Fuel_-1k", "#fuel -1k" },
            { "Pit_Request_Fuel_-5k", "#fuel -5k" },
            { "Pit_Request_Fuel_-10k", "#fuel -10k" },

            { "Pit_Toggle_All", "#!t !ws !fr !fuel" },
            { "Pit_Toggle_Tires_All", "#!t" },
            { "Pit_Toggle_Tires_Front", "#!lf !rf" },
            { "Pit_Toggle_Tires_Rear", "#!lr !rr" },
            { "Pit_Toggle_Tires_Left", "#!l" },
            { "Pit_Toggle_Tires_Right", "#!r" },
            { "Pit_Toggle_Tires_LeftFront", "#!lf" },
            { "Pit_Toggle_Tires_LeftRear", "#!lr" },
            { "Pit_Toggle_Tires_RightFront", "#!rf" },
            { "Pit_Toggle_Tires_RightRear", "#!rr" },
            { "Pit_Toggle_WindshieldTearOff", "#!ws" },
            { "Pit_Toggle_FastRepair", "#!fr" },
            { "Pit_Toggle_Fuel", "#!fuel" },

            { "Pit_Clear_All", "#clear" },
            { "Pit_Clear_Tires_All", "#-t" },
            { "Pit_Clear_Tires_Front", "#-lf -rf" },
            { "Pit_Clear_Tires_Rear", "#-lr -rr" },
            { "Pit_Clear_Tires_Left", "#-l" },
            { "Pit_Clear_Tires_Right", "#-r" },
            { "Pit_Clear_Tires_LeftFront", "#-lf" },
            { "Pit_Clear_Tires_LeftRear", "#-lr" },
            { "Pit_Clear_Tires_RightFront", "#-rf" },
            { "Pit_Clear_Tires_RightRear", "#-rr" },
            { "Pit_Clear_WindshieldTearOff", "#-ws" },
            { "Pit_Clear_FastRepair", "#-fr" },
            { "Pit_Clear_Fuel", "#-fuel" },
        };


        // dictionnary to hold an ObservableValues vs time and when it increased
        Dictionary<string, long> increasedTime = new Dictionary<string, long>() { };
        /// <summary>
        /// All three tables in this group take the same string name as key: increasedTime stores a
        /// long stamp, and the New and Old tables keep the numeric value after and before the rise.
        /// </summary>
        Dictionary<string, double> increasedNewData = new Dictionary<string, double>() { };
        Dictionary<string, double> increasedOldData = new Dictionary<string, double>() { };

        // dictionnary to hold an ObservableValues vs time and when it decreased
        Dictionary<string, long> decreasedTime = new Dictionary<string, long>() { };
        /// <summary>
        /// Same three-table layout as the rise group but kept in separate dictionaries, so one name
        /// can be tracked for falls without touching its entry in the rise tables.
        /// </summary>
        Dictionary<string, double> decreasedNewData = new Dictionary<string, double>() { };
        Dictionary<string, double> decreasedOldData = new Dictionary<string, double>() { };

        // dictionnary to hold an ObservableValues vs time and when it chanded
        Dictionary<string, long> changedTime = new Dictionary<string, long>() { };
        /// <summary>
        /// Unlike the rise and fall groups, the new and old values here are strings, so a change is
        /// held as text and can cover values that are not numbers.
        /// </summary>
        Dictionary<string, string> changedNewData = new Dictionary<string, string>() { };
        Dictionary<string, string> changedOldData = new Dictionary<string, string>() { };

        // Variable for MGU_KEnergyPct calculation
        double energyERSBatteryPct = 0;
        /// <summary>
        /// These five energy doubles all start at 0. As instance fields rather than locals, they
        /// keep their last value from one update to the next.
        /// </summary>
        double energyMGU_KLapDeployPct = 0;
        double energyBatteryToMGU_KLap = 0;
        double HYSSoc = 0;
        double HYSLapDeploy = 0;
        // Variable for stint and laps time calculation and recording
        readonly Dictionary<int, TimeSpan?> previousStintDuration = new Dictionary<int, TimeSpan?> ();
        readonly Dictionary<int, TimeSpan?> previousStintLapTimeAverage = new Dictionary<int, TimeSpan?>();
        /// <summary>
        /// Nullable lap counts per slot, following the same layout as the two stint tables above.
        /// </summary>
        readonly Dictionary<int, int?> previousStintLaps = new Dictionary<int, int?>();
        /// <summary>
        /// Lap times of the current stint as doubles. Because the field is readonly, a new stint
        /// can only empty this list in place and never swap in a fresh instance.
        /// </summary>
        readonly List<double> currentStintLaps = new List<double>();
        /// <summary>
        /// stintLapValid starts true and lapChanged false, so a lap counts as valid until some
        /// update marks it otherwise.
        /// </summary>
        bool stintLapValid = true;
        bool lapChanged = false;
        /// <summary>
        /// A new Stopwatch starts stopped with zero elapsed time, and it measures nothing until
        /// Start or Restart is called. The same holds for the two stopwatches below.
        /// </summary>
        Stopwatch lapChangedStopwatch = new Stopwatch();
        Stopwatch currentStintDuration = new Stopwatch();
        /// <summary>
        /// Time spent in the pit box, starting at zero like the stint stopwatch.
        /// </summary>
        Stopwatch timeInPitBox = new Stopwatch();
        /// <summary>
        /// Starts false while both session-start temperatures below still hold their initial 0,
        /// which is not a real reading.
        /// </summary>
        bool startTempsStored = false;
        double trackTempSessionStart = 0;
        double airTempSessionStart = 0;
        /// <summary>
        /// Deltas are kept as display text with an explicit sign and one decimal place rather than
        /// as numbers, starting at "+0.0" for both track and air.
        /// </summary>
        string trackTempDelta = "+0.0";
        string airTempDelta = "+0.0";

        // Variable for leaderboard
        readonly int DefaultCarIdx = 1000;

        /// <summary>
        /// Both tables map an integer slot to a car index. readonly fixes only the reference, so
        /// entries are rewritten in place.
        /// </summary>
        readonly Dictionary<int, int> opponentsCarIdx = new Dictionary<int, int>();
        readonly Dictionary<int, int> opponentsInClassCarIdx = new Dictionary<int, int>();

        /// <summary>
        /// Four tables of the same slot-to-car-index shape, one for each combination of ahead or
        /// behind and all cars or in-class cars.
        /// </summary>
        readonly Dictionary<int, int> opponentsAheadCarIdx = new Dictionary<int, int>();
        readonly Dictionary<int, int> opponentsBehindCarIdx = new Dictionary<int, int>();
        readonly Dictionary<int, int> opponentsAheadInClassCarIdx = new Dictionary<int, int>();
        readonly Dictionary<int, int> opponentsBehindInClassCarIdx = new Dictionary<int, int>();

        /// <summary>
        /// These two are not readonly, unlike the tables above, so each can be replaced by a new
        /// dictionary instance as a whole.
        /// </summary>
        Dictionary<int, int> RLBCurrentopponentsAheadCarIdx = new Dictionary<int, int>();
        Dictionary<int, int> RLBCurrentopponentsBehindCarIdx = new Dictionary<int, int>();

        // leaderboard switch button
        bool leaderboardClassToggleButton = false;  //setting preexisting values to false so next d r value will be true and trigger new pages
        bool leaderboardPositionToggleButton = false; //setting preexisting values to false so next d r value will be true and trigger new pages
        bool leaderboardClassToggleButtonRelative = false; //setting preexisting values to false so next d r value will be true and trigger new pages

        // USDFI page switch button
        readonly int[] controlTogglePressCount = new int[4] { 1000, 1000, 1000, 1000 };
        /// <summary>
        /// Release counters mirror the press counters on the line above: four entries, each
        /// starting at 1000. An index must stay within 0 to 3 or the array access throws
        /// IndexOutOfRangeException.
        /// </summary>
        readonly int[] controlToggleReleaseCount = new int[4] { 1000, 1000, 1000, 1000 };

        /// <summary>
        /// Holds only three entries, one fewer than the press and release arrays, and only the
        /// middle one starts true.
        /// </summary>
        readonly bool[] toggleStatus = new bool[3] { false, true, false };  //setting preexisting values to false so next d r value will be true and trigger new pages

        // USDFI page switch button
        bool USDFITopDisplayToggleButton = false;  //setting preexisting values to false so next d r value will be true and trigger new pages
        bool nextPageButton = false;  //setting preexisting values to false so next d r value will be true and trigger new pages
        bool previousPageButton = false;  //setting preexisting values to false so next d r value will be true and trigger new pages

        /// <summary>
        /// Indexing enabledPages with this starting 1000 would throw ArgumentOutOfRangeException on
        /// any shorter list, so the value has to be replaced before it is used as an index.
        /// </summary>
        int pageIndex = 1000;
        int shownPage = 1000; //preexisting value 1000 so initial cycle will trigger page change

        /// <summary>
        /// Empty at start and not readonly, so it can be refilled in place or replaced by a new
        /// list.
        /// </summary>
        List<int> enabledPages = new List<int>() { };

        /// <summary>
        /// True at start, so the first frame pushes the settings, builds the page list and pushes
        /// the toggles once; the settings screen sets the first two again after a change.
        /// </summary>
        internal bool updateSettingsGeneric = true;
        internal bool updatePageList = true;
        bool pushSettingsGenericOnce = true;
        /// <summary>
        /// Also starts true, though it sits outside the group the summary above describes.
        /// </summary>
        bool updateWheelImage = true;

        // spatial gap variable
        readonly Dictionary<int, double?> driverAhead_Distance = new Dictionary<int, double?>() { };
        /// <summary>
        /// Nullable doubles let a slot hold no distance at all, which is distinct from a distance
        /// of 0.
        /// </summary>
        readonly Dictionary<int, double?> driverBehind_Distance = new Dictionary<int, double?>() { };
        readonly Dictionary<int, double?> leaderboardCoveredDistance = new Dictionary<int, double?>() { };
        /// <summary>
        /// Not readonly, so it can be replaced by a freshly built dictionary. It has the same int
        /// car key and nullable value shape as leaderboardCoveredDistance.
        /// </summary>
        Dictionary<int, double?> orderedLivePosition = new Dictionary<int, double?>() { };
        /// <summary>
        /// A list of key/value pairs is the form used to sort dictionary entries by value, since a
        /// Dictionary itself keeps no defined order.
        /// </summary>
        List<KeyValuePair<int, double?>> livePositionList = new List<KeyValuePair<int, double?>>() { };
        /// <summary>
        /// Holds car indices only and drops the distance values that livePositionList pairs with
        /// them.
        /// </summary>
        List<int> orderedLeaderboardLivePositionOnTrackList = new List<int>() { };
        /// <summary>
        /// Class IDs are long, matching the long keys of the per-class tables further down. As a
        /// List it accepts the same ID twice unless the code adding to it checks first.
        /// </summary>
        readonly List<long> carClassList = new List<long>() { };
        List<int> orderedLivePosition_MyClassList = new List<int>() { };
        /// <summary>
        /// Ten numbered groups, 0 to 9, each with the same four members: a readonly car-to-distance
        /// table, a reassignable ordered copy, a pair list for sorting and a plain list of car
        /// indices. The layout therefore has room for ten classes and no more.
        /// </summary>
        readonly Dictionary<int, double?> livePosition_Class0 = new Dictionary<int, double?>() { };
        Dictionary<int, double?> orderedLivePosition_Class0 = new Dictionary<int, double?>() { };
        List<KeyValuePair<int, double?>> livePosition_ClassList0 = new List<KeyValuePair<int, double?>>() { };
        List<int> orderedLivePosition_ClassList0 = new List<int>() { };
        readonly Dictionary<int, double?> livePosition_Class1 = new Dictionary<int, double?>() { };
        Dictionary<int, double?> orderedLivePosition_Class1 = new Dictionary<int, double?>() { };
        List<KeyValuePair<int, double?>> livePosition_ClassList1 = new List<KeyValuePair<int, double?>>() { };
        List<int> orderedLivePosition_ClassList1 = new List<int>() { };
        readonly Dictionary<int, double?> livePosition_Class2 = new Dictionary<int, double?>() { };
        Dictionary<int, double?> orderedLivePosition_Class2 = new Dictionary<int, double?>() { };
        List<KeyValuePair<int, double?>> livePosition_ClassList2 = new List<KeyValuePair<int, double?>>() { };
        List<int> orderedLivePosition_ClassList2 = new List<int>() { };
        readonly Dictionary<int, double?> livePosition_Class3 = new Dictionary<int, double?>() { };
        Dictionary<int, double?> orderedLivePosition_Class3 = new Dictionary<int, double?>() { };
        List<KeyValuePair<int, double?>> livePosition_ClassList3 = new List<KeyValuePair<int, double?>>() { };
        List<int> orderedLivePosition_ClassList3 = new List<int>() { };
        readonly Dictionary<int, double?> livePosition_Class4 = new Dictionary<int, double?>() { };
        Dictionary<int, double?> orderedLivePosition_Class4 = new Dictionary<int, double?>() { };
        List<KeyValuePair<int, double?>> livePosition_ClassList4 = new List<KeyValuePair<int, double?>>() { };
        List<int> orderedLivePosition_ClassList4 = new List<int>() { };
        readonly Dictionary<int, double?> livePosition_Class5 = new Dictionary<int, double?>() { };
        Dictionary<int, double?> orderedLivePosition_Class5 = new Dictionary<int, double?>() { };
        List<KeyValuePair<int, double?>> livePosition_ClassList5 = new List<KeyValuePair<int, double?>>() { };
        List<int> orderedLivePosition_ClassList5 = new List<int>() { };
        readonly Dictionary<int, double?> livePosition_Class6 = new Dictionary<int, double?>() { };
        Dictionary<int, double?> orderedLivePosition_Class6 = new Dictionary<int, double?>() { };
        List<KeyValuePair<int, double?>> livePosition_ClassList6 = new List<KeyValuePair<int, double?>>() { };
        List<int> orderedLivePosition_ClassList6 = new List<int>() { };
        readonly Dictionary<int, double?> livePosition_Class7 = new Dictionary<int, double?>() { };
        Dictionary<int, double?> orderedLivePosition_Class7 = new Dictionary<int, double?>() { };
        List<KeyValuePair<int, double?>> livePosition_ClassList7 = new List<KeyValuePair<int, double?>>() { };
        List<int> orderedLivePosition_ClassList7 = new List<int>() { };
        readonly Dictionary<int, double?> livePosition_Class8 = new Dictionary<int, double?>() { };
        Dictionary<int, double?> orderedLivePosition_Class8 = new Dictionary<int, double?>() { };
        List<KeyValuePair<int, double?>> livePosition_ClassList8 = new List<KeyValuePair<int, double?>>() { };
        List<int> orderedLivePosition_ClassList8 = new List<int>() { };
        /// <summary>
        /// Group 9 is the last numbered group, so a class beyond the tenth has no tables of its own
        /// here.
        /// </summary>
        readonly Dictionary<int, double?> livePosition_Class9 = new Dictionary<int, double?>() { };
        Dictionary<int, double?> orderedLivePosition_Class9 = new Dictionary<int, double?>() { };
        List<KeyValuePair<int, double?>> livePosition_ClassList9 = new List<KeyValuePair<int, double?>>() { };
        List<int> orderedLivePosition_ClassList9 = new List<int>() { };

        // class SOFs
        Dictionary<int, double> classOpponentsIRatingsCurrent = new Dictionary<int, double>() { };
        /// <summary>
        /// Ten per-class iRating tables numbered 0 to 9 like the live position groups, each mapping
        /// an integer key to a double. classOpponentsIRatingsCurrent above is not readonly and can
        /// be reassigned as a whole.
        /// </summary>
        readonly Dictionary<int, double> classOpponentsIRatings0 = new Dictionary<int, double>() { };
        readonly Dictionary<int, double> classOpponentsIRatings1 = new Dictionary<int, double>() { };
        readonly Dictionary<int, double> classOpponentsIRatings2 = new Dictionary<int, double>() { };
        readonly Dictionary<int, double> classOpponentsIRatings3 = new Dictionary<int, double>() { };
        readonly Dictionary<int, double> classOpponentsIRatings4 = new Dictionary<int, double>() { };
        readonly Dictionary<int, double> classOpponentsIRatings5 = new Dictionary<int, double>() { };
        readonly Dictionary<int, double> classOpponentsIRatings6 = new Dictionary<int, double>() { };
        readonly Dictionary<int, double> classOpponentsIRatings7 = new Dictionary<int, double>() { };
        readonly Dictionary<int, double> classOpponentsIRatings8 = new Dictionary<int, double>() { };
        readonly Dictionary<int, double> classOpponentsIRatings9 = new Dictionary<int, double>() { };

        /// <summary>
        /// Both lap totals start at -1, a value no real lap count takes, so they can be told apart
        /// from a genuine 0.
        /// </summary>
        double lapsRemaining = -1;
        double totalLaps = -1;
        /// <summary>
        /// Double division by this starting 0 gives Infinity, or NaN for 0/0, instead of throwing
        /// an exception.
        /// </summary>
        double fuelMaxLitersPerLap = 0;
        /// <summary>
        /// Null until an amount is set, so 0 stays a distinct, valid amount.
        /// </summary>
        double? fuelToAddButtonValue = null;

        // Variable for pace Delta to leader, intervals
        bool PitWindowIsOpen = false;
        /// <summary>
        /// Current pit window state and a second flag next to it, both starting false.
        /// </summary>
        bool PitWindowIsOpenPushing = false;
        /// <summary>
        /// Refuel target and added amount are plain doubles starting at 0.
        /// </summary>
        double fuelRefuelTarget = 0;
        double fuelAddedPitsv = 0;
        /// <summary>
        /// Nullable int that starts at 0 rather than null.
        /// </summary>
        int? refuelEnabled = 0;
        /// <summary>
        /// The three pit distances start null, meaning no figure is known, and loadedPitDistances
        /// starts false beside them.
        /// </summary>
        double? distanceToPitBox = null;
        double? distanceToPitEntry = null;
        double? distanceToPitExit = null;
        bool loadedPitDistances = false;
        /// <summary>
        /// Learned pit entry and exit points per track name, as lap distance fractions.
        /// </summary>
        Dictionary<string, double> pitEntryTrkPct = new Dictionary<string, double>();
        Dictionary<string, double> pitExitTrkPct = new Dictionary<string, double>();
        /// <summary>
        /// Each path joins the application base directory with a fixed relative path under
        /// PluginsData\Common. The two learned-point tables above have the string-to-double shape
        /// of a JSON object, and Newtonsoft.Json is imported here.
        /// </summary>
        readonly string pathPitEntryTrkPct = AppDomain.CurrentDomain.BaseDirectory + @"\PluginsData\Common\IRacingExtraProperties.pitEntryTrkPct.json";
        readonly string pathPitExitTrkPct = AppDomain.CurrentDomain.BaseDirectory + @"\PluginsData\Common\IRacingExtraProperties.pitExitTrkPct.json";

        // Variable for driver's pace
        bool underPaceCar = false;

        // Variable for 0-100 / 60 time
        double time0 = 1000;
        /// <summary>
        /// time0 and time0Pit start at 1000, the same sentinel used for pages, toggle counters and
        /// DefaultCarIdx, while every measured result starts at 0.
        /// </summary>
        double time0To100 = 0;
        double time0To60 = 0;
        double time0Pit = 1000;
        double timePitSpeed = 0;
        double time0ToPitSpeed = 0;

        // Variable to auto pit when best time is reached
        double myAllTimeBest = 0; //auto pit @ best time when needed

        // Variable to auto Assign current lap timme to "my best" variable
        bool lapValid = true;
        /// <summary>
        /// Both start true. Keeping the previous value next to the current one lets a change
        /// between two updates be detected.
        /// </summary>
        bool lapValidOld = true;

        // variable for clean lap time counter 
        TimeSpan myBestCleanLap = new TimeSpan(0, 0, 0);

        //variable deaing with driver change
        int playerData = 0;

        // Default values for dictionnaries that will hold configurable slots for timing
        readonly int? default_lastPitLap = 10000;
        /// <summary>
        /// Per-class fallbacks: the leader's covered distance, lap fraction and time fraction start
        /// null, meaning unknown rather than 0.
        /// </summary>
        readonly double? default_leaderCoveredDist = null;
        readonly double? default_leaderLapDistPct = null;
        readonly double? default_leaderLapTimePct = null;
        /// <summary>
        /// The leader-found flag falls back to false. The pit-in time and stop duration fall back
        /// to 0, and the current lap falls back to null.
        /// </summary>
        readonly bool default_leaderFound = false;
        readonly double default_leaderboardLastPitInTime = 0;
        readonly double default_leaderboardLastPitStopDuration = 0;
        readonly int? default_leaderboardCurrentLap = null;
        // per car idx
        readonly Dictionary<int, int?> lastPitLap = new Dictionary<int, int?>() { };
        // per class ID
        readonly Dictionary<long, double?> leaderCoveredDist = new Dictionary<long, double?>() { };
        /// <summary>
        /// These per-class tables use long keys, matching carClassList and leaderboardCarClassID,
        /// so a class ID can be used as a key without narrowing.
        /// </summary>
        readonly Dictionary<long, double?> leaderLapDistPct = new Dictionary<long, double?>() { };
        readonly Dictionary<long, double?> leaderLapTimePct = new Dictionary<long, double?>() { };
        readonly Dictionary<long, bool> leaderFound = new Dictionary<long, bool>() { };
        readonly Dictionary<long, double> leaderboardLastPitInTime = new Dictionary<long, double>() { };
        /// <summary>
        /// An int count per class, in the same long-keyed layout as the other per-class tables.
        /// </summary>
        readonly Dictionary<long, int> classLeaderOppoNb = new Dictionary<long, int>() { };

        // Default values for dictionnaries that will hold DRIVER slots for leaderboard position dashes
        readonly int? default_CurrentLap = null;
        /// <summary>
        /// An empty string, so a slot with no estimate carries no text.
        /// </summary>
        readonly string default_IRGainEstimation = "";
        readonly double? default_CarClassEstLapTime = null;
        /// <summary>
        /// Colours here are WPF ARGB hex strings: "#FF" gives full opacity and is followed by the
        /// RGB part. default_LicTextColor and default_LastLapColor use named colours instead.
        /// </summary>
        readonly string default_ClassColor = "#FF33ceff";
        readonly string default_ClassName = "";
        readonly string default_LicColor = "#FF8800A0";
        readonly string default_LicTextColor = "Black";
        /// <summary>
        /// License and safety rating fallbacks follow the layout of a letter, a space and a number:
        /// "R 0.0k" and "R 0.00".
        /// </summary>
        readonly string default_LicString = "R 0.0k";
        readonly string default_SafetyRating = "R 0.00";
        readonly int? default_ClassArrayIndex = null;
        /// <summary>
        /// iRating falls back to 10, not 0, so a slot with no data still has a small positive
        /// rating.
        /// </summary>
        readonly double default_IRating = 10;
        readonly string default_CarName = "";
        /// <summary>
        /// Every TimeSpan fallback is new TimeSpan(0, 0, 0), which equals TimeSpan.Zero.
        /// </summary>
        readonly TimeSpan default_LastLapTime = new TimeSpan(0, 0, 0);
        /// <summary>
        /// Gap fallbacks are 0 even though the type is nullable, so a slot using them reads 0
        /// rather than null.
        /// </summary>
        readonly double? default_GapToLeader = 0;
        readonly double? default_NonRelativeGapToLeader = 0;
        readonly string default_CarNumber = "";
        readonly string default_Name = "";
        /// <summary>
        /// Both flag fallbacks are false.
        /// </summary>
        readonly bool default_IsInPit = false;
        readonly bool default_IsConnected = false;
        readonly double? default_TrackPositionPercent = 0;
        readonly TimeSpan default_BestLapTime = new TimeSpan(0, 0, 0);
        readonly double default_DeltaToBest = 0;
        readonly TimeSpan default_GapChangeLastLap = new TimeSpan(0, 0, 0);
        readonly int? default_StintLength = 0;
        readonly string default_ClubName = "";
        readonly double? default_LapDifference = 0;
        readonly string default_GapToLeaderString = "";
        /// <summary>
        /// Position fallbacks are 0, below first place at 1.
        /// </summary>
        readonly int default_Position = 0;
        readonly int default_PositionInClass = 0;
        readonly int default_PositionInClassDisplayed = 0;
        /// <summary>
        /// Gain text falls back to empty, and its colour to the same "#FF8800A0" as
        /// default_LicColor.
        /// </summary>
        readonly string default_PositionInClassGain = "";
        readonly string default_PositionInClassGainColor = "#FF8800A0";
        readonly double? default_Interval = 0;
        readonly string default_CarLogoPath = "";
        /// <summary>
        /// The class ID fallback is a long 0, the same type as the keys of the per-class tables.
        /// </summary>
        readonly long default_CarClassID = 0;
        readonly double? default_LastPitStopDuration = 0;
        readonly string default_LastLapColor = "White";

        // Default values for dictionnaries that will hold OPPONENT slots for leaderboard position dashes
        readonly Dictionary<int, int?> leaderboardCurrentLap = new Dictionary<int, int?>() { };
        /// <summary>
        /// Opponent tables are keyed by an integer slot or car index. Each shares a suffix and
        /// value type with a default_ field above, such as CurrentLap with default_CurrentLap,
        /// except TeamName, AbbrevName and Initials, which have no fallback.
        /// </summary>
        readonly Dictionary<int, string> leaderboardIRGainEstimation = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> leaderboardCarClassEstLapTime = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> leaderboardClassColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> leaderboardClassName = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> leaderboardLicColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> leaderboardLicTextColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> leaderboardLicString = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> leaderboardSafetyRating = new Dictionary<int, string>() { };
        readonly Dictionary<int, int?> leaderboardClassArrayIndex = new Dictionary<int, int?>() { };
        readonly Dictionary<int, double> leaderboardIRating = new Dictionary<int, double>() { };
        readonly Dictionary<int, string> leaderboardCarName = new Dictionary<int, string>() { };
        readonly Dictionary<int, TimeSpan> leaderboardLastLapTime = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, double?> leaderboardGapToLeader = new Dictionary<int, double?>() { };
        readonly Dictionary<int, double?> leaderboardNonRelativeGapToLeader = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> leaderboardCarNumber = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> leaderboardName = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> leaderboardTeamName = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> leaderboardAbbrevName = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> leaderboardInitials = new Dictionary<int, string>() { };
        readonly Dictionary<int, bool> leaderboardIsInPit = new Dictionary<int, bool>() { };
        readonly Dictionary<int, bool> leaderboardIsConnected = new Dictionary<int, bool>() { };
        /// <summary>
        /// Nullable, so a slot can have no track position; its fallback is 0.
        /// </summary>
        readonly Dictionary<int, double?> leaderboardTrackPositionPercent = new Dictionary<int, double?>() { };
        readonly Dictionary<int, TimeSpan> leaderboardBestLapTime = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, double> leaderboardDeltaToBest = new Dictionary<int, double>() { };
        /// <summary>
        /// LastLapColor exists in this set and in the lBSLB_ set below, but not in the lBDriver_ or
        /// lBClass_ sets.
        /// </summary>
        readonly Dictionary<int, string> leaderboardLastLapColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, TimeSpan> leaderboardGapChangeLastLap = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, int?> leaderboardStintLength = new Dictionary<int, int?>() { };
        readonly Dictionary<int, string> leaderboardClubName = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> leaderboardLapDifference = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> leaderboardGapToLeaderString = new Dictionary<int, string>() { };
        readonly Dictionary<int, int> leaderboardPosition = new Dictionary<int, int>() { };
        readonly Dictionary<int, int> leaderboardPositionInClass = new Dictionary<int, int>() { };
        readonly Dictionary<int, int> leaderboardPositionInClassDisplayed = new Dictionary<int, int>() { };
        readonly Dictionary<int, string> leaderboardPositionInClassGain = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> leaderboardPositionInClassGainColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> leaderboardInterval = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> leaderboardCarLogoPath = new Dictionary<int, string>() { };
        readonly Dictionary<int, long> leaderboardCarClassID = new Dictionary<int, long>() { };
        readonly Dictionary<int, double?> leaderboardLastPitStopDuration = new Dictionary<int, double?>() { };

        // dictionnaries for Driver and class Leaderboard Positions
        readonly Dictionary<int, int?> lBDriver_CurrentLap = new Dictionary<int, int?>() { };
        /// <summary>
        /// Repeats the opponent set with the same value types and int keys, without a LastLapColor
        /// table.
        /// </summary>
        readonly Dictionary<int, string> lBDriver_IRGainEstimation = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> lBDriver_CarClassEstLapTime = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> lBDriver_ClassColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBDriver_ClassName = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBDriver_LicColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBDriver_LicTextColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBDriver_LicString = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBDriver_SafetyRating = new Dictionary<int, string>() { };
        readonly Dictionary<int, int?> lBDriver_ClassArrayIndex = new Dictionary<int, int?>() { };
        readonly Dictionary<int, double> lBDriver_IRating = new Dictionary<int, double>() { };
        readonly Dictionary<int, string> lBDriver_CarName = new Dictionary<int, string>() { };
        readonly Dictionary<int, TimeSpan> lBDriver_LastLapTime = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, double?> lBDriver_GapToLeader = new Dictionary<int, double?>() { };
        readonly Dictionary<int, double?> lBDriver_NonRelativeGapToLeader = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> lBDriver_CarNumber = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBDriver_Name = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBDriver_TeamName = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBDriver_AbbrevName = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBDriver_Initials = new Dictionary<int, string>() { };
        readonly Dictionary<int, bool> lBDriver_IsInPit = new Dictionary<int, bool>() { };
        readonly Dictionary<int, bool> lBDriver_IsConnected = new Dictionary<int, bool>() { };
        readonly Dictionary<int, double?> lBDriver_TrackPositionPercent = new Dictionary<int, double?>() { };
        readonly Dictionary<int, TimeSpan> lBDriver_BestLapTime = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, double> lBDriver_DeltaToBest = new Dictionary<int, double>() { };
        readonly Dictionary<int, TimeSpan> lBDriver_GapChangeLastLap = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, int?> lBDriver_StintLength = new Dictionary<int, int?>() { };
        readonly Dictionary<int, string> lBDriver_ClubName = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> lBDriver_LapDifference = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> lBDriver_GapToLeaderString = new Dictionary<int, string>() { };
        readonly Dictionary<int, int> lBDriver_Position = new Dictionary<int, int>() { };
        readonly Dictionary<int, int> lBDriver_PositionInClass = new Dictionary<int, int>() { };
        readonly Dictionary<int, int> lBDriver_PositionInClassDisplayed = new Dictionary<int, int>() { };
        readonly Dictionary<int, string> lBDriver_PositionInClassGain = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBDriver_PositionInClassGainColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> lBDriver_Interval = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> lBDriver_CarLogoPath = new Dictionary<int, string>() { };
        readonly Dictionary<int, long> lBDriver_CarClassID = new Dictionary<int, long>() { };
        readonly Dictionary<int, double?> lBDriver_LastPitStopDuration = new Dictionary<int, double?>() { };

        //Ex Class
        readonly Dictionary<int, int?> lBClass_CurrentLap = new Dictionary<int, int?>() { };
        /// <summary>
        /// A third copy of the same set for class positions, again without LastLapColor. A field
        /// added to one of these three parallel sets has no twin in the others unless it is added
        /// there too.
        /// </summary>
        readonly Dictionary<int, string> lBClass_IRGainEstimation = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> lBClass_CarClassEstLapTime = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> lBClass_ClassColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBClass_ClassName = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBClass_LicColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBClass_LicTextColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBClass_LicString = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBClass_SafetyRating = new Dictionary<int, string>() { };
        readonly Dictionary<int, int?> lBClass_ClassArrayIndex = new Dictionary<int, int?>() { };
        readonly Dictionary<int, double> lBClass_IRating = new Dictionary<int, double>() { };
        readonly Dictionary<int, string> lBClass_CarName = new Dictionary<int, string>() { };
        readonly Dictionary<int, TimeSpan> lBClass_LastLapTime = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, double?> lBClass_GapToLeader = new Dictionary<int, double?>() { };
        readonly Dictionary<int, double?> lBClass_NonRelativeGapToLeader = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> lBClass_CarNumber = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBClass_Name = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBClass_TeamName = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBClass_AbbrevName = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBClass_Initials = new Dictionary<int, string>() { };
        readonly Dictionary<int, bool> lBClass_IsInPit = new Dictionary<int, bool>() { };
        readonly Dictionary<int, bool> lBClass_IsConnected = new Dictionary<int, bool>() { };
        readonly Dictionary<int, double?> lBClass_TrackPositionPercent = new Dictionary<int, double?>() { };
        readonly Dictionary<int, TimeSpan> lBClass_BestLapTime = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, double> lBClass_DeltaToBest = new Dictionary<int, double>() { };
        readonly Dictionary<int, TimeSpan> lBClass_GapChangeLastLap = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, int?> lBClass_StintLength = new Dictionary<int, int?>() { };
        readonly Dictionary<int, string> lBClass_ClubName = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> lBClass_LapDifference = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> lBClass_GapToLeaderString = new Dictionary<int, string>() { };
        readonly Dictionary<int, int> lBClass_Position = new Dictionary<int, int>() { };
        readonly Dictionary<int, int> lBClass_PositionInClass = new Dictionary<int, int>() { };
        readonly Dictionary<int, int> lBClass_PositionInClassDisplayed = new Dictionary<int, int>() { };
        readonly Dictionary<int, string> lBClass_PositionInClassGain = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBClass_PositionInClassGainColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> lBClass_Interval = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> lBClass_CarLogoPath = new Dictionary<int, string>() { };
        readonly Dictionary<int, long> lBClass_CarClassID = new Dictionary<int, long>() { };
        readonly Dictionary<int, double?> lBClass_LastPitStopDuration = new Dictionary<int, double?>() { };

        // this would be persisted in new dictionnaries to set the class leadearboard or the standard leaderboard positions
        // positions vs class positions vs leaderboard positions were created earlier in the elseif and switch below
        // I decided to create 3 dictionnaries that will hold a combination of positions from those alreaduy created positions dictionnaries. This will prevent 
        // duplicating all the for loops, same here, I will then create 3 other dictionnaries Per position (gaps, etc..) to not redio calculations within for loops
        // So, at the and I only should have loops that focus on creating the +66 positions dictionnaries and the +15 properties dictionnaries  
        // The values will directly be assigned to the displayed properties in the properties updates loop
        readonly Dictionary<int, string> lBSLB_ClassColor = new Dictionary<int, string>() { };
        /// <summary>
        /// Only some of the per-slot fields are copied here: there are no name variants, IRating,
        /// numeric gap to leader or class ID, while LastLapColor is present.
        /// </summary>
        readonly Dictionary<int, string> lBSLB_LicColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBSLB_LicString = new Dictionary<int, string>() { };
        readonly Dictionary<int, TimeSpan> lBSLB_LastLapTime = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, string> lBSLB_CarNumber = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBSLB_Name = new Dictionary<int, string>() { };
        readonly Dictionary<int, bool> lBSLB_IsInPit = new Dictionary<int, bool>() { };
        readonly Dictionary<int, TimeSpan> lBSLB_BestLapTime = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, TimeSpan> lBSLB_GapChangeLastLap = new Dictionary<int, TimeSpan>() { };
        readonly Dictionary<int, int> lBSLB_PositionInClassDisplayed = new Dictionary<int, int>() { };
        readonly Dictionary<int, string> lBSLB_PositionInClassGain = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBSLB_PositionInClassGainColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBSLB_IRGainEstimation = new Dictionary<int, string>() { };
        readonly Dictionary<int, double> lBSLB_DeltaToBest = new Dictionary<int, double>() { };
        readonly Dictionary<int, int?> lBSLB_StintLength = new Dictionary<int, int?>() { };
        readonly Dictionary<int, string> lBSLB_LicTextColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBSLB_CarLogoPath = new Dictionary<int, string>() { };
        readonly Dictionary<int, string> lBSLB_GapToLeaderString = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> lBSLB_Interval = new Dictionary<int, double?>() { };
        readonly Dictionary<int, double?> lBSLB_LastPitStopDuration = new Dictionary<int, double?>() { };
        /// <summary>
        /// The last table of this display set, still keyed by int slot like the others.
        /// </summary>
        readonly Dictionary<int, string> lBSLB_LastLapColor = new Dictionary<int, string>() { };


        // class leaderboard
        bool SLB_Top15DividerVisible = false;
        /// <summary>
        /// Both rebuild requests start false, unlike the settings flags that start true, so they
        /// stay unset until some update sets them.
        /// </summary>
        bool updateSLBFastPropDictionnaries = false;
        bool updateSLBSlowPropDictionnaries = false;

        // Variable for the slow car ahead
        bool slowCarAhead = false;
        /// <summary>
        /// The current state and its Old twin start false. Comparing the two shows the update on
        /// which the state flips.
        /// </summary>
        bool slowCarAheadOld = false;

        /// <summary>
        /// The same current-and-previous pairing for a stopped car ahead.
        /// </summary>
        bool stoppedCarAhead = false;
        bool stoppedCarAheadOld = false;

        /// <summary>
        /// Null when no distance to a slow car is known, distinct from 0.
        /// </summary>
        double? slowCarAheadDistance = null;

        // Variable for the gaps to cars in front and behind in all the following gap dashboard props
        // constants to control the wait and rounding value changed last time in DRAG race control box
        // dynamic variables where you'll be abe to per dash/overlay ultimatly override the constants delay and rounding value 
        readonly int gapColorDelay = 500;
        /// <summary>
        /// Number of decimal places; at 2, a gap of 1.2345 keeps 1.23. gapColorDelay above is a
        /// plain int with no unit given in its name.
        /// </summary>
        readonly int gapColorRoundingDecimal = 2;

        /// <summary>
        /// Each relative gap table has a colour twin with the same int keys: four combinations of
        /// direction and class, eight tables in all.
        /// </summary>
        readonly Dictionary<int, double?> relativeAheadGapToPlayer = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> relativeAheadGapToPlayerColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> relativeBehindGapToPlayer = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> relativeBehindGapToPlayerColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> relativeAheadInClassGapToPlayer = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> relativeAheadInClassGapToPlayerColor = new Dictionary<int, string>() { };
        readonly Dictionary<int, double?> relativeBehindInClassGapToPlayer = new Dictionary<int, double?>() { };
        readonly Dictionary<int, string> relativeBehindInClassGapToPlayerColor = new Dictionary<int, string>() { };

        // Variable for Strenght of Field
        readonly double weight = (1600 / Math.Log(2.0));
        /// <summary>
        /// Sixty-four doubles, all 0 at creation. The length is fixed, so a 65th rating has no
        /// slot. weight above works out to 1600 / 0.693147, about 2308.31.
        /// </summary>
        readonly double[] classIratings = new double[64];

        // variable for push to pass count and active detection
        int myP2PCount = 0;
        /// <summary>
        /// The push to pass count starts at 0 and the active flag at false.
        /// </summary>
        bool myP2PStatus = false;

        // variable for Sector times
        readonly Dictionary<int, double> sectorStarttime = new Dictionary<int, double>() { };
        /// <summary>
        /// Start and end stamps are doubles keyed by an integer sector, while last times are
        /// TimeSpans.
        /// </summary>
        readonly Dictionary<int, double> sectorEndtime = new Dictionary<int, double>() { };
        readonly Dictionary<int, TimeSpan> sectorLastTime = new Dictionary<int, TimeSpan>() { };
        /// <summary>
        /// The key type is nullable, but a Dictionary rejects a null key with
        /// ArgumentNullException, so a sector index must have a value before it is used here.
        /// </summary>
        readonly Dictionary<int?, TimeSpan> sectorBestTime = new Dictionary<int?, TimeSpan>() { };
        readonly Dictionary<int?, TimeSpan?> sectorLastDelta = new Dictionary<int?, TimeSpan?>() { };

        /// <summary>
        /// Both values are nullable, so a slot can exist before any sector has completed.
        /// </summary>
        readonly Dictionary<int, TimeSpan?> previousSectorTime = new Dictionary<int, TimeSpan?>() { };
        readonly Dictionary<int, int?> previousSectorIndex = new Dictionary<int, int?>() { };

        /// <summary>
        /// Previous best and previous delta are nullable TimeSpans keyed by int, so no value and a
        /// zero duration stay distinct.
        /// </summary>
        readonly Dictionary<int, TimeSpan?> previousSectorBestTime = new Dictionary<int, TimeSpan?>() { };
        readonly Dictionary<int, TimeSpan?> previousSectorDeltaToBestSector = new Dictionary<int, TimeSpan?>() { };

        /// <summary>
        /// Starts true, like the other update flags. The sector tables it refers to are readonly,
        /// so they can only be cleared in place, never replaced.
        /// </summary>
        bool resetSectorTimesDictionnaries = true;

        /// <summary>
        /// startTracking starts false and sectorValid true; recordedSectorTimes is an int count and
        /// timeOffset a double, both starting at 0.
        /// </summary>
        bool startTracking = false;
        bool sectorValid = true;
        int recordedSectorTimes = 0;
        double timeOffset = 0;


        //Qualification Result variables
        readonly Dictionary<int, int> qualiPositions = new Dictionary<int, int>() { };
        /// <summary>
        /// Both tables map int to int positions; sofCalculated starts false beside them.
        /// </summary>
        readonly Dictionary<int, int> qualiClassPositions = new Dictionary<int, int>() { };
        bool sofCalculated = false;

        // frequency of the execution of methods
        readonly long every5sec = 5000 * TimeSpan.TicksPerMillisecond;
        /// <summary>
        /// All intervals are in TimeSpan ticks, at 10,000 per millisecond: every5sec is 50,000,000,
        /// fps1 10,000,000, fps5 2,000,000 and fps10 1,000,000. They compare with tick values, not
        /// milliseconds.
        /// </summary>
        readonly long fps1 = 1000 * TimeSpan.TicksPerMillisecond;
        readonly long fps5 = 200 * TimeSpan.TicksPerMillisecond;
        /// <summary>
        /// 100 ms is ten intervals per second and fps5's 200 ms is five.
        /// </summary>
        readonly long fps10 = 100 * TimeSpan.TicksPerMillisecond;
    }
}
