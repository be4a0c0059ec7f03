/*
 * Registers the plugin's output properties with the SimHub plugin manager and gives each a
 * starting value, so dashboards can bind to every name before any telemetry is processed. Most
 * entries are plain properties created with AddProperty and a default. Three are delegates
 * attached with AttachDelegate, whose lambdas read class fields each time SimHub evaluates the
 * property. Repeated groups (previous stints, previous sectors, sector slots, leaderboard rows)
 * come from loops that build names with a two-digit index. The sector loop reads the
 * sectorLastTime field, so how many sector properties are declared depends on what that collection
 * holds when the method runs.
 */
using SimHub.Plugins;
using System;
using System.Linq;

namespace Zenmetix.iRacingExtraProperties
{
	public partial class IRacingExtraProperties : IPlugin, IDataPlugin, IWPFSettings
	{
		/// <summary>
		/// Declares everything in one pass, grouped by feature. Apart from the three delegates,
		/// only the sector block reads class state. If this runs again after more sectors have been
		/// recorded, it can therefore declare Sector_NN names that an earlier call did not.
		/// </summary>
		public void DeclareResetAllProps(PluginManager pluginManager)
		{
			// Holds the highest sector key recorded so far. It is assigned just before the sector
			// loop and used only as that loop's upper bound.
			int maxSector;
			// Stints available
			for (int i = 0; i <= 9; i++)
			{
				// The :00 format pads the index to two digits, so the ten iterations give
				// Stint_Previous_00 through Stint_Previous_09. Each stint has a duration, a
				// timed-lap count and an average lap time, and all start at zero.
				pluginManager.AddProperty($"Stint_Previous_{i:00}_Duration", this.GetType(), TimeSpan.Zero, null);
				pluginManager.AddProperty($"Stint_Previous_{i:00}_TimedLaps", this.GetType(), 0, null);
				pluginManager.AddProperty($"Stint_Previous_{i:00}_LapTimeAverage", this.GetType(), TimeSpan.Zero, null);
			}

			// Current-stint lap count and average start at zero, the same way as the
			// previous-stint slots.
			pluginManager.AddProperty("Stint_Current_TimedLaps", this.GetType(), 0, null);
			pluginManager.AddProperty("Stint_Current_LapTimeAverage", this.GetType(), TimeSpan.Zero, null);
			// Registered as a delegate rather than a stored value. The lambda reads
			// currentStintDuration.Elapsed every time SimHub evaluates the property, so the shown
			// duration advances without the plugin writing it.
			pluginManager.AttachDelegate("Stint_Current_Duration", this.GetType(), () => currentStintDuration.Elapsed);
			pluginManager.AddProperty("iRacing_Player_LastPitStopDuration", this.GetType(), TimeSpan.Zero, null);

			// Session defaults treat the session as time-limited and not lap-limited. The three
			// results counters start at 0 and the rubber state starts as an empty string.
			pluginManager.AddProperty("iRacing_CurrentSession_IsLimitedSessionLaps", this.GetType(), false, null);
			pluginManager.AddProperty("iRacing_CurrentSession_IsLimitedTime", this.GetType(), true, null);
			pluginManager.AddProperty("iRacing_CurrentSession_ResultsNumLeadChanges", this.GetType(), 0, null);
			pluginManager.AddProperty("iRacing_CurrentSession_ResultsNumCautionFlags", this.GetType(), 0, null);
			pluginManager.AddProperty("iRacing_CurrentSession_ResultsNumCautionLaps", this.GetType(), 0, null);
			pluginManager.AddProperty("iRacing_CurrentSession_SessionTrackRubberState", this.GetType(), "", null);

			// Like Stint_Current_Duration, these two read HYSSoc and HYSLapDeploy on demand. The
			// last-lap counterparts that follow are plain properties starting at 0, so they only
			// change when written explicitly.
			PluginManager.AttachDelegate("Hybrid_SoC", this.GetType(), () => HYSSoc);
			PluginManager.AttachDelegate("Hybrid_Deploy", this.GetType(), () => HYSLapDeploy);
			PluginManager.AddProperty("Hybrid_LastLap_SoC", this.GetType(), 0);
			PluginManager.AddProperty("Hybrid_LastLap_Deploy", this.GetType(), 0);

			// Sectors Optimal Lap
			pluginManager.AddProperty("CurrentSector_BestTime", this.GetType(), TimeSpan.Zero, null);
			// Optimal-lap tracking starts at sector index 0 with no recorded sector times.
			// OptimalLapTime stays a zero TimeSpan until it is set.
			pluginManager.AddProperty("CurrentSector_Index", this.GetType(), 0, null);
			pluginManager.AddProperty("RecordedSectorTimes", this.GetType(), 0, null);
			pluginManager.AddProperty("OptimalLapTime", this.GetType(), TimeSpan.Zero, null);
			for (int i = 0; i <= 9; i++)
			{
				// Ten previous-sector slots, PreviousSector_00 to PreviousSector_09, are numbered
				// from 0. Time and best time are TimeSpans, while DeltaToBest and Index start as
				// empty strings, so consumers receive text rather than numbers for those two.
				pluginManager.AddProperty($"PreviousSector_{i:00}_Time", this.GetType(), TimeSpan.Zero, null);
				pluginManager.AddProperty($"PreviousSector_{i:00}_BestTime", this.GetType(), TimeSpan.Zero, null);
				pluginManager.AddProperty($"PreviousSector_{i:00}_DeltaToBest", this.GetType(), "", null);
				pluginManager.AddProperty($"PreviousSector_{i:00}_Index", this.GetType(), "", null);
			}
			// Sectors
			maxSector = sectorLastTime.Count > 0 ? sectorLastTime.Keys.Max() : 0;
			// Runs from 1 up to the larger of 3 and maxSector, so at least three sectors are
			// always declared. With sectorLastTime empty, maxSector is 0 and the loop gives
			// Sector_01 to Sector_03. With keys up to 7 it gives Sector_01 to Sector_07. The Count
			// check above keeps Max from running on an empty key set, where it would throw.
			for (int i = 1; i <= 3 || i <= maxSector; i++)
			{
				// Each sector gets a last time and a best time, both starting at zero, plus a text
				// delta between them that starts empty.
				pluginManager.AddProperty($"Sector_{i:00}_LastTime", this.GetType(), TimeSpan.Zero, null);
				pluginManager.AddProperty($"Sector_{i:00}_BestTime", this.GetType(), TimeSpan.Zero, null);
				pluginManager.AddProperty($"Sector_{i:00}_DeltaLastToBest", this.GetType(), "", null);
			}

			// Leaderboard
			for (int i = 66; i >= 0; i--)
			{
				// Rows are declared from 66 down to 0, giving 67 rows (Driver_00 to Driver_66) of
				// ten properties each, 670 names in total. Tracker position, size and font values
				// start at fixed numbers.
				pluginManager.AddProperty($"iRacing_Leaderboard_Driver_{i:00}_TrackerTopValue", this.GetType(), 139);
				pluginManager.AddProperty($"iRacing_Leaderboard_Driver_{i:00}_TrackerLeftValue", this.GetType(), 139);
				pluginManager.AddProperty($"iRacing_Leaderboard_Driver_{i:00}_TrackerSizeValue", this.GetType(), 22);
				pluginManager.AddProperty($"iRacing_Leaderboard_Driver_{i:00}_TrackerLapperTopValue", this.GetType(), 148);
				pluginManager.AddProperty($"iRacing_Leaderboard_Driver_{i:00}_TrackerLapperLeftValue", this.GetType(), 148);
				pluginManager.AddProperty($"iRacing_Leaderboard_Driver_{i:00}_TrackerFontSizeValue", this.GetType(), 11);
				// Both visibility flags start false, and the position and lapper colour texts
				// start empty.
				pluginManager.AddProperty($"iRacing_Leaderboard_Driver_{i:00}_TrackerVisible", this.GetType(), false);
				pluginManager.AddProperty($"iRacing_Leaderboard_Driver_{i:00}_TrackerPositionInClass", this.GetType(), "");
				pluginManager.AddProperty($"iRacing_Leaderboard_Driver_{i:00}_TrackerLapperColor", this.GetType(), "");
				pluginManager.AddProperty($"iRacing_Leaderboard_Driver_{i:00}_TrackerLapperColorVisible", this.GetType(), false);
			}

			//Flags
			pluginManager.AddProperty("iRacing_Flags_AllActiveFlags", this.GetType(), "", null);
			// Every individual flag passes hideHiddenProps as an extra argument, which no other
			// property declared here does. AllActiveFlags, declared just above, has no such
			// argument and starts as an empty string.
			pluginManager.AddProperty("iRacing_Flags_Checkered", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_White", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Green", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Yellow", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Red", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Blue", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Debris", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Crossed", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Yellowwaving", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Onelaptogreen", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Greenheld", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Tentogo", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Fivetogo", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Randomwaving", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Caution", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Cautionwaving", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Black", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Disqualify", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Servicible", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Furled", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Repair", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Starthidden", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Startready", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Startset", this.GetType(), false.GetType(), null, hideHiddenProps);
			pluginManager.AddProperty("iRacing_Flags_Startgo", this.GetType(), false.GetType(), null, hideHiddenProps);

			// Acceleration timing results start at 0 for each of the three speed targets.
			pluginManager.AddProperty("iRacing_Last0to100KphTime", this.GetType(), 0);
			pluginManager.AddProperty("iRacing_Last0to60MphTime", this.GetType(), 0);
			pluginManager.AddProperty("iRacing_Last0toPitSpeedTime", this.GetType(), 0);

			// Both lap counts start at -1 rather than 0. The session best lap times that follow
			// start at a zero TimeSpan.
			pluginManager.AddProperty("iRacing_LapsRemaining", this.GetType(), -1);
			pluginManager.AddProperty("iRacing_TotalLaps", this.GetType(), -1);
			pluginManager.AddProperty("iRacing_Session_OverallBestLapTime", this.GetType(), TimeSpan.Zero, null);
			pluginManager.AddProperty("iRacing_Session_PlayerClassBestLapTime", this.GetType(), TimeSpan.Zero, null);

			//Fuel
			pluginManager.AddProperty("iRacing_FuelToAdd", this.GetType(), "0", null);
			// Fuel figures are declared as strings. FuelToAdd and FuelRefuelTarget start at "0",
			// and the other fuel values start at "N/A". The two pit-window flags are booleans
			// starting false.
			pluginManager.AddProperty("iRacing_FuelToAddKg", this.GetType(), "N/A", null);
			pluginManager.AddProperty("iRacing_FuelRefuelTarget", this.GetType(), "0", null);
			pluginManager.AddProperty("iRacing_FuelMaxFuelPerLap", this.GetType(), "N/A", null);
			pluginManager.AddProperty("iRacing_FuelToAddPushing", this.GetType(), "N/A", null);
			pluginManager.AddProperty("iRacing_FuelToAddPushingKg", this.GetType(), "N/A", null);
			pluginManager.AddProperty("iRacing_FuelPerLapTargetFuelAmount", this.GetType(), "N/A", null);
			pluginManager.AddProperty("iRacing_FuelPerLapTargetType", this.GetType(), "N/A", null);
			pluginManager.AddProperty("iRacing_PitWindowIsOpen", this.GetType(), false);
			pluginManager.AddProperty("iRacing_PitWindowIsOpenPushing", this.GetType(), false);

			//Player (and leader board data)
			pluginManager.AddProperty("iRacing_Player_SafetyRating", this.GetType(), "R 0.00", null);
			// Player values start as placeholders: "R 0.00" safety rating, "R 0.0k" licence string
			// and Black licence text, with iRating 0 and names and colours empty.
			pluginManager.AddProperty("iRacing_Player_iRating", this.GetType(), 0, null);
			pluginManager.AddProperty("iRacing_Player_ClubName", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_Player_ClassColor", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_Player_ClassName", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_Player_LicenceColor", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_Player_LicenceString", this.GetType(), "R 0.0k", null);
			pluginManager.AddProperty("iRacing_Player_LicenceTextColor", this.GetType(), "Black", null);
			// Clean-lap tracking starts with a zero best clean lap and the current lap marked
			// clean (true).
			pluginManager.AddProperty("iRacing_Player_SessionBestCleanLapTime", this.GetType(), new TimeSpan(0, 0, 0));
			pluginManager.AddProperty("iRacing_Player_CurrentLapIsClean", this.GetType(), true);
			pluginManager.AddProperty("iRacing_Player_CarNumber", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_Player_CarLogoPath", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_Player_TeamName", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_Player_AbbrevName", this.GetType(), "", null);

			//Class
			pluginManager.AddProperty("iRacing_Class_SOF", this.GetType(), 0, null);
			// Strength of field is kept twice: as a number starting at 0 and as formatted text
			// starting at "0.0k".
			pluginManager.AddProperty("iRacing_Class_SOFK", this.GetType(), "0.0k", null);

			//Non relative
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_GapToPlayer", this.GetType(), 0);
			// Exactly two fixed entries follow, ahead-in-class and behind-in-class, each with
			// index 00 only. Gap, position and car number start at 0 and the last lap time at
			// zero. Class and licence colours default to fixed ARGB hex strings.
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_PositionInClass", this.GetType(), 0);
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_LastLapTime", this.GetType(), new TimeSpan(0, 0, 0));
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_ClassColor", this.GetType(), "#FF33ceff");
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_Name", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_TeamName", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_AbbrevName", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_Initials", this.GetType(), "", null);
			// This gap change starts as the double 0.0. The behind-in-class counterpart starts as
			// the integer 0.
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_GapChangeLastLap", this.GetType(), 0.0);
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_LicenceColor", this.GetType(), "#FF8800A0", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_LicenceString", this.GetType(), "R 0.0k", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_LicenceTextColor", this.GetType(), "Black", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_CarNumber", this.GetType(), 0);
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_CarLogoPath", this.GetType(), "", null);
			// Gap and line colours start as "Transparent", so nothing coloured is drawn until they
			// are written.
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_GapToPlayerColor", this.GetType(), "Transparent", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverAheadInClass_00_LineColor", this.GetType(), "Transparent", null);
			// The behind-in-class set repeats the ahead set field for field, with the same
			// placeholder licence string, text colour and transparent colours.
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_GapToPlayer", this.GetType(), 0);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_PositionInClass", this.GetType(), 0);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_LastLapTime", this.GetType(), new TimeSpan(0, 0, 0));
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_ClassColor", this.GetType(), "#FF33ceff");
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_Name", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_TeamName", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_AbbrevName", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_Initials", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_GapChangeLastLap", this.GetType(), 0);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_LicenceColor", this.GetType(), "#FF8800A0");
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_LicenceString", this.GetType(), "R 0.0k", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_LicenceTextColor", this.GetType(), "Black", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_CarNumber", this.GetType(), 0);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_CarLogoPath", this.GetType(), "", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_GapToPlayerColor", this.GetType(), "Transparent", null);
			pluginManager.AddProperty("iRacing_NonRelativeDriverBehindInClass_00_LineColor", this.GetType(), "Transparent", null);

			//spa
			pluginManager.AddProperty("SpaIsPastBlanchimont", this.GetType(), true, null);

			// under pace car
			pluginManager.AddProperty("iRacing_UnderPaceCar", this.GetType(), false, null);
			// Slow-car and stopped-car warnings start false, like the under-pace-car flag above,
			// and the distance text starts empty.
			pluginManager.AddProperty("iRacing_SlowCarAhead", this.GetType(), false, null);
			pluginManager.AddProperty("iRacing_StoppedCarAhead", this.GetType(), false, null);
			pluginManager.AddProperty("iRacing_SlowStoppedCarAheadDistance", this.GetType(), "", null);

		}

	}
}
