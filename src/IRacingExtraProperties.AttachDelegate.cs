/*
 * Publishes the plugin's computed values to the host by registering one getter delegate per
 * property name. The properties fall into groups: single values, 64 full-leaderboard and 64
 * class-leaderboard slots, 21 SLB rows, and five relative slots each way in several groups.
 * Getters only read fields and arrays, so whatever code writes those decides every published
 * value, and each array must be allocated before the host reads a property. Some slots index their
 * arrays directly by slot number. Others first look up a car index, such as
 * opponentsAheadCarIdx[j], and then read per-car leaderboard arrays. The leaderboard and template
 * groups return raw values, while the SLB and RLB groups build display strings at read time.
 */
using GameReaderCommon;
using iRacingSDK;
using Newtonsoft.Json;
using SimHub.Plugins;
using System;
using System.Windows;

namespace Zenmetix.iRacingExtraProperties
{
    public partial class IRacingExtraProperties : IPlugin, IDataPlugin, IWPFSettings
    {
        /// <summary>
        /// Registers every property this plugin publishes to the host. Each delegate is a getter
        /// that the host calls whenever it reads the property, so the value is always read from the
        /// current state of the backing field or array, never captured once at registration. Arrays
        /// indexed inside these lambdas must therefore stay allocated and at least as long as the
        /// highest index used here for as long as the plugin is attached, or reading the property
        /// throws.
        /// </summary>
        public void AttachDelegate(PluginManager pluginManager)
        {
            // This property is passed hideHiddenProps as its calculated flag, so it follows that
            // setting rather than always being published as a plain property like the race data
            // below.
            pluginManager.AttachDelegate("DataUpdateFrametime", GetType(), new Func<double>(() => lastExecutionTime), isCalculatedProperty: hideHiddenProps);

            // The three pit distances are nullable, so a dash can tell "no value" apart from a
            // distance of zero.
            pluginManager.AttachDelegate("iRacing_DistanceToPitBox", GetType(), new Func<double?>(() => distanceToPitBox), isCalculatedProperty: false);
            // Pit entry distance is read the same way as the pit box distance: a double? taken
            // from its field each time the host asks, so a null field reaches the host as null.
            pluginManager.AttachDelegate("iRacing_DistanceToPitEntry", GetType(), new Func<double?>(() => distanceToPitEntry), isCalculatedProperty: false);
            // All three pit distances pass isCalculatedProperty false, unlike DataUpdateFrametime
            // above, so they do not depend on hideHiddenProps.
            pluginManager.AttachDelegate("iRacing_DistanceToPitExit", GetType(), new Func<double?>(() => distanceToPitExit), isCalculatedProperty: false);

            // The temperature changes are published as strings, so any sign or formatting is
            // decided where trackTempDelta and airTempDelta are assigned, not here.
            pluginManager.AttachDelegate("iRacing_TrackTemperatureChange", GetType(), new Func<string>(() => trackTempDelta), isCalculatedProperty: false);
            // The air change mirrors the track change: a string field returned as is, so a null
            // field makes the getter return null rather than an empty string.
            pluginManager.AttachDelegate("iRacing_AirTemperatureChange", GetType(), new Func<string>(() => airTempDelta), isCalculatedProperty: false);
            // The current sector time is a non-nullable TimeSpan, so unlike the pit distances this
            // property can never return null.
            pluginManager.AttachDelegate("CurrentSector_Time", GetType(), new Func<TimeSpan>(() => currentSectorTime), isCalculatedProperty: false);

            // Push-to-pass state, count and permission are read straight from fields, so dashes
            // see whatever the update code last wrote.
            pluginManager.AttachDelegate("iRacing_PushToPassActive", GetType(), new Func<bool>(() => myP2PStatus), isCalculatedProperty: false);
            // The count is a plain int, so it cannot signal that there is no data; a dash sees
            // only the number last stored in myP2PCount.
            pluginManager.AttachDelegate("iRacing_PushToPassCount", GetType(), new Func<int>(() => myP2PCount), isCalculatedProperty: false);
            // PushToPassAllowed is read each time the host asks, so the host gets whatever it
            // returns at that moment; nothing is cached here.
            pluginManager.AttachDelegate("iRacing_PushToPassAllowed", GetType(), new Func<bool>(() => PushToPassAllowed), isCalculatedProperty: false);

            // The player properties index the per-car leaderboard arrays with myCarIdx at read
            // time. myCarIdx must be a valid index into those arrays whenever the host reads these
            // properties, including before a session has set it.
            pluginManager.AttachDelegate("iRacing_Player_iRGainEstimation", GetType(), new Func<string>(() => leaderboardIRGainEstimation[myCarIdx]), isCalculatedProperty: false);
            // Laps since last pit is int?, so if the player's entry in leaderboardStintLength is
            // null, the property returns null rather than zero.
            pluginManager.AttachDelegate("iRacing_Player_LapsSinceLastPit", GetType(), new Func<int?>(() => leaderboardStintLength[myCarIdx]), isCalculatedProperty: false);
            // The player's position is read from leaderboardPositionInClassDisplayed, the same
            // array the ahead and behind groups index through their car-index arrays. It therefore
            // matches what an opponent slot would show for the same car index.
            pluginManager.AttachDelegate("iRacing_Player_PositionInClass", GetType(), new Func<int>(() => leaderboardPositionInClassDisplayed[myCarIdx]), isCalculatedProperty: false);
            // Initials come from leaderboardInitials, the per-car array the relative groups also
            // read, indexed here by the player's own car.
            pluginManager.AttachDelegate("iRacing_Player_Initials", GetType(), new Func<string>(() => leaderboardInitials[myCarIdx]), isCalculatedProperty: false);

            // Only two gap distances each way are published here, so driverAhead_Distance and
            // driverBehind_Distance need at least two elements.
            pluginManager.AttachDelegate("iRacing_DriverAhead_00_Distance", GetType(), new Func<double?>(() => driverAhead_Distance[0]), isCalculatedProperty: false);
            // Slot 01 is the second element of driverAhead_Distance; both ahead slots are double?,
            // so a null element reaches the host unchanged.
            pluginManager.AttachDelegate("iRacing_DriverAhead_01_Distance", GetType(), new Func<double?>(() => driverAhead_Distance[1]), isCalculatedProperty: false);
            // The behind distances have their own array, so behind slot 00 is the first element of
            // driverBehind_Distance, independent of the ahead array.
            pluginManager.AttachDelegate("iRacing_DriverBehind_00_Distance", GetType(), new Func<double?>(() => driverBehind_Distance[0]), isCalculatedProperty: false);
            // As on the ahead side, the slot number in the name equals the array index, for
            // example _01 reads element 1.
            pluginManager.AttachDelegate("iRacing_DriverBehind_01_Distance", GetType(), new Func<double?>(() => driverBehind_Distance[1]), isCalculatedProperty: false);

            // Registers 64 full-leaderboard slots and 64 class-leaderboard slots. Every lBDriver_
            // and lBClass_ array read below must have at least 64 elements, because slot 63 is
            // read directly. Slot numbers are zero-padded to two digits, for example 7 becomes
            // "07", so the names sort in order.
            for (int i = 0; i < 64; i++)
            {
                // https://stackoverflow.com/questions/5048439/anonymous-delegate-capturing-unintended-variables
                int capturedIterator = i;

                //Leaderboard
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_ClassColor", GetType(), new Func<string>(() => lBDriver_ClassColor[capturedIterator]), isCalculatedProperty: false);
                // All per-slot properties in this loop follow the same pattern: the lambda reads
                // element capturedIterator, never i. Using i would make every slot read index 64
                // once the loop finished.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_LicenceColor", GetType(), new Func<string>(() => lBDriver_LicColor[capturedIterator]), isCalculatedProperty: false);
                // Safety rating is published as a string, so its text is decided wherever
                // lBDriver_SafetyRating is written, not here.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_SafetyRating", GetType(), new Func<string>(() => lBDriver_SafetyRating[capturedIterator]), isCalculatedProperty: false);
                // iRating is a non-nullable double, so a slot with no car shows whatever number
                // its element holds instead of null.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_iRating", GetType(), new Func<double>(() => lBDriver_IRating[capturedIterator]), isCalculatedProperty: false);
                // Licence string and licence colour come from separate arrays read independently,
                // so they describe the same car only if both are written for the same slot.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_LicenceString", GetType(), new Func<string>(() => lBDriver_LicString[capturedIterator]), isCalculatedProperty: false);
                // Every lBDriver_ array is read at the same slot index, so all of them must be
                // ordered the same way for one slot to describe one car.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_CarName", GetType(), new Func<string>(() => lBDriver_CarName[capturedIterator]), isCalculatedProperty: false);
                // Lap times are published as TimeSpan values, so formatting is left to the dash.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_LastLapTime", GetType(), new Func<TimeSpan>(() => lBDriver_LastLapTime[capturedIterator]), isCalculatedProperty: false);
                // The car number is published raw, without the "#" that the SLB and RLB groups put
                // in front.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_CarNumber", GetType(), new Func<string>(() => lBDriver_CarNumber[capturedIterator]), isCalculatedProperty: false);
                // The name is returned as stored; unlike SLB_Name, a null element is not turned
                // into an empty string.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_Name", GetType(), new Func<string>(() => lBDriver_Name[capturedIterator]), isCalculatedProperty: false);
                // IsInPit and IsConnected are plain bools, so they have no null state; an unused
                // slot shows whatever its element holds.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_IsInPit", GetType(), new Func<bool>(() => lBDriver_IsInPit[capturedIterator]), isCalculatedProperty: false);
                // The connection flag has its own array, separate from IsInPit, so each flag
                // reflects only the last write to its own array.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_IsConnected", GetType(), new Func<bool>(() => lBDriver_IsConnected[capturedIterator]), isCalculatedProperty: false);
                // Best lap time is a raw TimeSpan like LastLapTime, while SLB_BestLapTime passes
                // the same kind of value through ToShortForm.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_BestLapTime", GetType(), new Func<TimeSpan>(() => lBDriver_BestLapTime[capturedIterator]), isCalculatedProperty: false);
                // The gap change stays a TimeSpan here; the SLB, RLB and iRacing_Driver groups
                // turn TotalSeconds into a one-decimal string instead.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_GapChangeLastLap", GetType(), new Func<TimeSpan>(() => lBDriver_GapChangeLastLap[capturedIterator]), isCalculatedProperty: false);
                // The class position is its own value, not the slot number: slot 00 publishes
                // whatever int lBDriver_PositionInClassDisplayed holds at index 0.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_PositionInClass", GetType(), new Func<int>(() => lBDriver_PositionInClassDisplayed[capturedIterator]), isCalculatedProperty: false);
                // Laps since last pit is nullable, so a car with no stint data can stay empty
                // rather than show zero.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_LapsSinceLastPit", GetType(), new Func<int?>(() => lBDriver_StintLength[capturedIterator]), isCalculatedProperty: false);
                // Club name is a plain string read at the same slot index as the other lBDriver_
                // values.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_ClubName", GetType(), new Func<string>(() => lBDriver_ClubName[capturedIterator]), isCalculatedProperty: false);
                // Lap difference, gap to leader and interval are nullable doubles. A slot with no
                // car can publish null instead of a misleading zero.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_LapDifference", GetType(), new Func<double?>(() => lBDriver_LapDifference[capturedIterator]), isCalculatedProperty: false);
                // Current lap is int?, so, like the lap difference above, a null element is
                // returned as null.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_CurrentLap", GetType(), new Func<int?>(() => lBDriver_CurrentLap[capturedIterator]), isCalculatedProperty: false);
                // Delta to best is a plain double, so it always publishes a number;
                // SLB_DeltaToBest shows the same kind of value as a three-decimal string.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_DeltaToBest", GetType(), new Func<double>(() => lBDriver_DeltaToBest[capturedIterator]), isCalculatedProperty: false);
                // Position gain and its colour are strings, so the update code decides the text
                // and colour name for each slot.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_PositionGain", GetType(), new Func<string>(() => lBDriver_PositionInClassGain[capturedIterator]), isCalculatedProperty: false);
                // The gain colour is read from a different array than the gain text, so the two
                // match only if both are written for the slot together.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_PositionGainColor", GetType(), new Func<string>(() => lBDriver_PositionInClassGainColor[capturedIterator]), isCalculatedProperty: false);
                // The iRating gain estimation is a string, so its sign and format are fixed where
                // lBDriver_IRGainEstimation is written.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_iRGainEstimation", GetType(), new Func<string>(() => lBDriver_IRGainEstimation[capturedIterator]), isCalculatedProperty: false);
                // The numeric gap to leader is double?, while the next property publishes a string
                // from another array, so a dash can bind either one.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_RelativeGapToLeader", GetType(), new Func<double?>(() => lBDriver_GapToLeader[capturedIterator]), isCalculatedProperty: false);
                // The gap string is not derived from the numeric gap at read time; each comes from
                // its own array and is only as current as its last write.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_GapToLeaderString", GetType(), new Func<string>(() => lBDriver_GapToLeaderString[capturedIterator]), isCalculatedProperty: false);
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_Interval", GetType(), new Func<double?>(() => lBDriver_Interval[capturedIterator]), isCalculatedProperty: false);
                // Last pit stop duration is double?, so a null element is returned as null instead
                // of zero.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_LastPitStopDuration", GetType(), new Func<double?>(() => lBDriver_LastPitStopDuration[capturedIterator]), isCalculatedProperty: false);
                // Team name, abbreviated name and initials are plain strings returned as stored,
                // each from its own lBDriver_ array.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_TeamName", GetType(), new Func<string>(() => lBDriver_TeamName[capturedIterator]), isCalculatedProperty: false);
                // The abbreviated name has no fallback, so a null element stays null for the dash.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_AbbrevName", GetType(), new Func<string>(() => lBDriver_AbbrevName[capturedIterator]), isCalculatedProperty: false);
                // Initials ends the full-leaderboard slot. There are 29 names per slot, so the
                // loop registers 1856 of them over 64 slots.
                pluginManager.AttachDelegate("iRacing_Leaderboard_Driver_" + capturedIterator.ToString("00") + "_Initials", GetType(), new Func<string>(() => lBDriver_Initials[capturedIterator]), isCalculatedProperty: false);

                //Class Leaderboard
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_ClassColor", GetType(), new Func<string>(() => lBClass_ClassColor[capturedIterator]), isCalculatedProperty: false);
                // The class leaderboard mirrors the full leaderboard field by field but reads the
                // lBClass_ arrays, so slot N here is the Nth row of the class list, not the Nth
                // row overall. It has no LapDifference or CurrentLap property, unlike the full
                // leaderboard.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_LicenceColor", GetType(), new Func<string>(() => lBClass_LicColor[capturedIterator]), isCalculatedProperty: false);
                // Safety rating for class row N reads lBClass_SafetyRating, so it follows
                // class-list order and not the order of lBDriver_SafetyRating.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_SafetyRating", GetType(), new Func<string>(() => lBClass_SafetyRating[capturedIterator]), isCalculatedProperty: false);
                // iRating is a non-nullable double, as in the full-leaderboard group.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_iRating", GetType(), new Func<double>(() => lBClass_IRating[capturedIterator]), isCalculatedProperty: false);
                // The licence string reads its own lBClass_ array, separate from the licence
                // colour above it.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_LicenceString", GetType(), new Func<string>(() => lBClass_LicString[capturedIterator]), isCalculatedProperty: false);
                // Car name is a plain string returned as stored.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_CarName", GetType(), new Func<string>(() => lBClass_CarName[capturedIterator]), isCalculatedProperty: false);
                // Last lap time is a raw TimeSpan, left for the dash to format.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_LastLapTime", GetType(), new Func<TimeSpan>(() => lBClass_LastLapTime[capturedIterator]), isCalculatedProperty: false);
                // The car number is published without the "#" that the SLB and RLB groups add.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_CarNumber", GetType(), new Func<string>(() => lBClass_CarNumber[capturedIterator]), isCalculatedProperty: false);
                // A null name is returned as null here; only the SLB group replaces it with an
                // empty string.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_Name", GetType(), new Func<string>(() => lBClass_Name[capturedIterator]), isCalculatedProperty: false);
                // The pit state is a plain bool with no null state.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_IsInPit", GetType(), new Func<bool>(() => lBClass_IsInPit[capturedIterator]), isCalculatedProperty: false);
                // The connection flag reads lBClass_IsConnected at the same class row as the pit
                // flag.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_IsConnected", GetType(), new Func<bool>(() => lBClass_IsConnected[capturedIterator]), isCalculatedProperty: false);
                // Best lap time is a raw TimeSpan, formatted by the dash rather than by
                // ToShortForm as in the SLB rows.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_BestLapTime", GetType(), new Func<TimeSpan>(() => lBClass_BestLapTime[capturedIterator]), isCalculatedProperty: false);
                // Gap change last lap is a raw TimeSpan, not the one-decimal string of the
                // relative groups.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_GapChangeLastLap", GetType(), new Func<TimeSpan>(() => lBClass_GapChangeLastLap[capturedIterator]), isCalculatedProperty: false);
                // Class position comes from lBClass_PositionInClassDisplayed, not from the row
                // number, so the two can differ.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_PositionInClass", GetType(), new Func<int>(() => lBClass_PositionInClassDisplayed[capturedIterator]), isCalculatedProperty: false);
                // Laps since last pit is int?, so a null element stays null.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_LapsSinceLastPit", GetType(), new Func<int?>(() => lBClass_StintLength[capturedIterator]), isCalculatedProperty: false);
                // Club name is a string read at the same class row.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_ClubName", GetType(), new Func<string>(() => lBClass_ClubName[capturedIterator]), isCalculatedProperty: false);
                // Delta to best is a plain double, so it always publishes a number.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_DeltaToBest", GetType(), new Func<double>(() => lBClass_DeltaToBest[capturedIterator]), isCalculatedProperty: false);
                // The gain text is returned as stored, with no ". " or sign added here.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_PositionGain", GetType(), new Func<string>(() => lBClass_PositionInClassGain[capturedIterator]), isCalculatedProperty: false);
                // The gain colour comes from its own array and is read independently of the gain
                // text.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_PositionGainColor", GetType(), new Func<string>(() => lBClass_PositionInClassGainColor[capturedIterator]), isCalculatedProperty: false);
                // The iRating gain estimation is a string whose format is set where
                // lBClass_IRGainEstimation is written.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_iRGainEstimation", GetType(), new Func<string>(() => lBClass_IRGainEstimation[capturedIterator]), isCalculatedProperty: false);
                // The numeric gap to leader is double?, so a null element passes through.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_RelativeGapToLeader", GetType(), new Func<double?>(() => lBClass_GapToLeader[capturedIterator]), isCalculatedProperty: false);
                // The gap string comes from a separate array and is not computed from the numeric
                // gap here.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_GapToLeaderString", GetType(), new Func<string>(() => lBClass_GapToLeaderString[capturedIterator]), isCalculatedProperty: false);
                // Interval is a raw double?, unlike the formatted SLB_Interval.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_Interval", GetType(), new Func<double?>(() => lBClass_Interval[capturedIterator]), isCalculatedProperty: false);
                // Last pit stop duration is double?, so a null element stays null.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_LastPitStopDuration", GetType(), new Func<double?>(() => lBClass_LastPitStopDuration[capturedIterator]), isCalculatedProperty: false);
                // Team name is returned as stored.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_TeamName", GetType(), new Func<string>(() => lBClass_TeamName[capturedIterator]), isCalculatedProperty: false);
                // The abbreviated name is returned as stored, with no null fallback.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_AbbrevName", GetType(), new Func<string>(() => lBClass_AbbrevName[capturedIterator]), isCalculatedProperty: false);
                // Initials ends the class row. There are 27 names per slot, two fewer than the
                // full leaderboard, so the loop registers 1728 over 64 slots.
                pluginManager.AttachDelegate("iRacing_ClassLeaderboard_Driver_" + capturedIterator.ToString("00") + "_Initials", GetType(), new Func<string>(() => lBClass_Initials[capturedIterator]), isCalculatedProperty: false);
            }

            // The SLB board has 21 rows: 15 merged top rows, one divider row and 5 leaderboard
            // rows, as the loop comment states. Each lBSLB_ array must hold at least 21 elements.
            // Every property in this loop passes hideHiddenProps as its calculated flag.
            for (int i = 0; i < 21; i++) // 15 merge lines + divider + 5 leaderboard lines
            {
                // https://stackoverflow.com/questions/5048439/anonymous-delegate-capturing-unintended-variables
                int capturedIterator = i;

                //15 + Player Leaderboard
                pluginManager.AttachDelegate("SLB_Top15DividerVisible", GetType(), new Func<bool>(() => SLB_Top15DividerVisible), null, hideHiddenProps, SupportStatus.Unknown);

                // Unlike the raw leaderboard, most SLB values are formatted as display strings
                // here, so a dash can bind them directly without its own formatting.
                pluginManager.AttachDelegate("SLB_ClassColor_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_ClassColor[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // The licence colour reads lBSLB_LicColor at the same row index as every other SLB
                // array, so the arrays must share one row order.
                pluginManager.AttachDelegate("SLB_LicenceColor_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_LicColor[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // The licence string is returned as stored, with no prefix or fallback.
                pluginManager.AttachDelegate("SLB_LicenceString_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_LicString[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // Both SLB_Ahead_CarLogoPath_ and SLB_CarLogoPath_ read the same array element, so
                // the two names always publish the same path.
                pluginManager.AttachDelegate("SLB_Ahead_CarLogoPath_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_CarLogoPath[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // ToShortForm turns the stored TimeSpan into the display string. The array element
                // is read fresh each time the property is read.
                pluginManager.AttachDelegate("SLB_LastLapTime_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_LastLapTime[capturedIterator].ToShortForm()), isCalculatedProperty: hideHiddenProps);
                // Last lap colour is a separate array and is not computed from LastLapTime here.
                pluginManager.AttachDelegate("SLB_LastLapColor_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_LastLapColor[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // A "#" is put before the car number, so a slot whose number is null still shows
                // "#".
                pluginManager.AttachDelegate("SLB_CarNumber_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => "#" + lBSLB_CarNumber[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // A null name is turned into an empty string, so empty rows show blank text.
                pluginManager.AttachDelegate("SLB_Name_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_Name[capturedIterator] ?? ""), isCalculatedProperty: hideHiddenProps);
                // Apart from LapsSinceLastPit and LastPitStopDuration, IsInPit is the only SLB row
                // value not published as a string.
                pluginManager.AttachDelegate("SLB_IsInPit_" + capturedIterator.ToString("00"), GetType(), new Func<bool>(() => lBSLB_IsInPit[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // Best lap goes through ToShortForm like LastLapTime, so both lap columns share
                // one display format.
                pluginManager.AttachDelegate("SLB_BestLapTime_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_BestLapTime[capturedIterator].ToShortForm()), isCalculatedProperty: hideHiddenProps);
                // The gap change is shown in seconds with one decimal. For example, a TimeSpan of
                // -1.26 s becomes "-1.3".
                pluginManager.AttachDelegate("SLB_GapChangeLastLap_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_GapChangeLastLap[capturedIterator].TotalSeconds.ToString("0.0")), isCalculatedProperty: hideHiddenProps);
                // A position of 3 becomes "3. ". The trailing dot and space are part of the value,
                // so a dash must not add its own.
                pluginManager.AttachDelegate("SLB_PositionInClass_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_PositionInClassDisplayed[capturedIterator].ToString() + ". "), isCalculatedProperty: hideHiddenProps);
                // Laps since last pit is left as int?, so a null element passes through instead of
                // being formatted.
                pluginManager.AttachDelegate("SLB_LapsSinceLastPit_" + capturedIterator.ToString("00"), GetType(), new Func<int?>(() => lBSLB_StintLength[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // The gain text is returned as stored, unlike the position, which gets ". "
                // appended.
                pluginManager.AttachDelegate("SLB_PositionGain_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_PositionInClassGain[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // The gain colour is its own array, read independently of the gain text.
                pluginManager.AttachDelegate("SLB_PositionGainColor_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_PositionInClassGainColor[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // The iRating gain estimation is a string returned as stored.
                pluginManager.AttachDelegate("SLB_iRGainEstimation_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_IRGainEstimation[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // Delta to best uses three decimals. For example, 0.4567 becomes "0.457".
                pluginManager.AttachDelegate("SLB_DeltaToBest_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_DeltaToBest[capturedIterator].ToString("0.000")), isCalculatedProperty: hideHiddenProps);
                // Licence text colour is published only for SLB and RLB rows; the leaderboard and
                // iRacing_Driver groups have no such property.
                pluginManager.AttachDelegate("SLB_LicenceTextColor_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_LicTextColor[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // This unprefixed name and SLB_Ahead_CarLogoPath_ above read the same element.
                pluginManager.AttachDelegate("SLB_CarLogoPath_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_CarLogoPath[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // Last pit stop duration stays double?, so null passes through.
                pluginManager.AttachDelegate("SLB_LastPitStopDuration_" + capturedIterator.ToString("00"), GetType(), new Func<double?>(() => lBSLB_LastPitStopDuration[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                // The gap string is published as stored, without the reformatting the interval
                // gets on the next line.
                pluginManager.AttachDelegate("SLB_GapToLeaderString_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => lBSLB_GapToLeaderString[capturedIterator]), isCalculatedProperty: hideHiddenProps);
                pluginManager.AttachDelegate("SLB_Interval_" + capturedIterator.ToString("00"), GetType(), new Func<string>(() => Convert.ToDouble(lBSLB_Interval[capturedIterator]).ToString("0.0")), isCalculatedProperty: hideHiddenProps);
            }

            // Registers five relative slots each way: RLB, ahead, behind, ahead in class and
            // behind in class. The RLB names are numbered from 01 using j + 1, while the
            // iRacing_Driver names are numbered from 00 using j. So RLB_Ahead_ClassColor_01 and
            // iRacing_DriverAhead_00_ClassColor belong to the same slot j = 0 but read different
            // car-index arrays.
            for (int i = 0; i < 5; i++)
            {
                // https://stackoverflow.com/questions/5048439/anonymous-delegate-capturing-unintended-variables
                int j = i;

                // Each RLB value looks up a car index first and then reads the per-car leaderboard
                // array at that index. Every index stored in RLBCurrentopponentsAheadCarIdx and
                // RLBCurrentopponentsBehindCarIdx must be valid for the leaderboard arrays, even
                // for empty slots.
                pluginManager.AttachDelegate("RLB_Ahead_ClassColor_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardClassColor[RLBCurrentopponentsAheadCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // Licence colour uses the same lookup as the class colour: first the car index
                // from RLBCurrentopponentsAheadCarIdx[j], then the per-car array.
                pluginManager.AttachDelegate("RLB_Ahead_LicenceColor_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardLicColor[RLBCurrentopponentsAheadCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // The licence string reads leaderboardLicString through the same car index.
                pluginManager.AttachDelegate("RLB_Ahead_LicenceString_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardLicString[RLBCurrentopponentsAheadCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // The licence text colour reads leaderboardLicTextColor through the same car
                // index, so it always belongs to the same car as the licence colour.
                pluginManager.AttachDelegate("RLB_Ahead_LicenceTextColor_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardLicTextColor[RLBCurrentopponentsAheadCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // The logo path comes from a per-car array here, while the SLB rows keep their own
                // row-ordered logo array.
                pluginManager.AttachDelegate("RLB_Ahead_CarLogoPath_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardCarLogoPath[RLBCurrentopponentsAheadCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // Last lap goes through ToShortForm, matching the SLB rows.
                pluginManager.AttachDelegate("RLB_Ahead_LastLapTime_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardLastLapTime[RLBCurrentopponentsAheadCarIdx[j]].ToShortForm()), isCalculatedProperty: hideHiddenProps);
                // The "#" is prepended, so a null car number still shows "#".
                pluginManager.AttachDelegate("RLB_Ahead_CarNumber_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => "#" + leaderboardCarNumber[RLBCurrentopponentsAheadCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // The name has no null fallback here, unlike SLB_Name, so a null entry is returned
                // as null.
                pluginManager.AttachDelegate("RLB_Ahead_Name_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardName[RLBCurrentopponentsAheadCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // The gap change is shown in seconds with one decimal; 2.04 s becomes "2.0".
                pluginManager.AttachDelegate("RLB_Ahead_GapChangeLastLap_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardGapChangeLastLap[RLBCurrentopponentsAheadCarIdx[j]].TotalSeconds.ToString("0.0")), isCalculatedProperty: hideHiddenProps);
                // The position becomes text with ". " appended; 12 gives "12. ".
                pluginManager.AttachDelegate("RLB_Ahead_PositionInClass_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => (leaderboardPositionInClassDisplayed[RLBCurrentopponentsAheadCarIdx[j]]).ToString() + ". "), isCalculatedProperty: hideHiddenProps);
                // The line colour compares lap difference with half a lap. For example, 0.7 gives
                // "Blue", -0.6 gives "Red", and 0.3 gives "Transparent". A null lap difference
                // fails both comparisons and gives "Transparent".
                pluginManager.AttachDelegate("RLB_Ahead_LineColor_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardLapDifference[RLBCurrentopponentsAheadCarIdx[j]] >= 0.5 ? "Blue" : (leaderboardLapDifference[RLBCurrentopponentsAheadCarIdx[j]] <= -0.5 ? "Red" : "Transparent")), isCalculatedProperty: hideHiddenProps);
                // The relative gap uses slot j directly, not a car index, so the gap arrays are
                // ordered by slot. Like the names, they follow the class toggle: the in-class
                // arrays when it is off. A null gap is shown as "0.0".
                pluginManager.AttachDelegate("RLB_Ahead_RelativeGapToPlayer_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => Convert.ToDouble(leaderboardClassToggleRelative ? relativeAheadGapToPlayer[j] : relativeAheadInClassGapToPlayer[j]).ToString("0.0")), isCalculatedProperty: hideHiddenProps);
                // With leaderboardClassToggleRelative true, the colour comes from
                // relativeAheadGapToPlayerColor, otherwise from the in-class array, so it always
                // pairs with the gap above.
                pluginManager.AttachDelegate("RLB_Ahead_RelativeGapToPlayerColor_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardClassToggleRelative ? relativeAheadGapToPlayerColor[j] : relativeAheadInClassGapToPlayerColor[j]), isCalculatedProperty: hideHiddenProps);

                // The behind rows mirror the ahead rows field by field, but read
                // RLBCurrentopponentsBehindCarIdx and the behind gap arrays.
                pluginManager.AttachDelegate("RLB_Behind_ClassColor_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardClassColor[RLBCurrentopponentsBehindCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // Licence colour is read through the behind car index, like the class colour
                // above.
                pluginManager.AttachDelegate("RLB_Behind_LicenceColor_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardLicColor[RLBCurrentopponentsBehindCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // The licence string uses the same RLBCurrentopponentsBehindCarIdx[j] lookup.
                pluginManager.AttachDelegate("RLB_Behind_LicenceString_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardLicString[RLBCurrentopponentsBehindCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // The licence text colour is read through the same behind car index as the licence
                // colour.
                pluginManager.AttachDelegate("RLB_Behind_LicenceTextColor_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardLicTextColor[RLBCurrentopponentsBehindCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // The logo path is read from the per-car array through the behind car index.
                pluginManager.AttachDelegate("RLB_Behind_CarLogoPath_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardCarLogoPath[RLBCurrentopponentsBehindCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // Last lap goes through ToShortForm, as in the ahead rows.
                pluginManager.AttachDelegate("RLB_Behind_LastLapTime_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardLastLapTime[RLBCurrentopponentsBehindCarIdx[j]].ToShortForm()), isCalculatedProperty: hideHiddenProps);
                // The "#" prefix is added here as well, so a null number shows "#".
                pluginManager.AttachDelegate("RLB_Behind_CarNumber_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => "#" + leaderboardCarNumber[RLBCurrentopponentsBehindCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // The name is returned without a null fallback.
                pluginManager.AttachDelegate("RLB_Behind_Name_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardName[RLBCurrentopponentsBehindCarIdx[j]]), isCalculatedProperty: hideHiddenProps);
                // The gap change is shown in seconds with one decimal; -0.84 s becomes "-0.8".
                pluginManager.AttachDelegate("RLB_Behind_GapChangeLastLap_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardGapChangeLastLap[RLBCurrentopponentsBehindCarIdx[j]].TotalSeconds.ToString("0.0")), isCalculatedProperty: hideHiddenProps);
                // The position gets ". " appended; 1 gives "1. ".
                pluginManager.AttachDelegate("RLB_Behind_PositionInClass_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => (leaderboardPositionInClassDisplayed[RLBCurrentopponentsBehindCarIdx[j]]).ToString() + ". "), isCalculatedProperty: hideHiddenProps);
                // The same half-lap rule applies as for the ahead rows: at least half a lap ahead
                // gives "Blue", at least half a lap behind gives "Red", and anything else,
                // including null, gives "Transparent".
                pluginManager.AttachDelegate("RLB_Behind_LineColor_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardLapDifference[RLBCurrentopponentsBehindCarIdx[j]] >= 0.5 ? "Blue" : (leaderboardLapDifference[RLBCurrentopponentsBehindCarIdx[j]] <= -0.5 ? "Red" : "Transparent")), isCalculatedProperty: hideHiddenProps);
                // With the toggle on, this reads relativeBehindGapToPlayer, otherwise
                // relativeBehindInClassGapToPlayer; both are indexed by slot j, so each needs at
                // least five elements.
                pluginManager.AttachDelegate("RLB_Behind_RelativeGapToPlayer_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => Convert.ToDouble(leaderboardClassToggleRelative ? relativeBehindGapToPlayer[j] : relativeBehindInClassGapToPlayer[j]).ToString("0.0")), isCalculatedProperty: hideHiddenProps);
                // The colour follows the same toggle as the behind gap above, so the two always
                // come from matching arrays.
                pluginManager.AttachDelegate("RLB_Behind_RelativeGapToPlayerColor_" + (j + 1).ToString("00"), GetType(), new Func<string>(() => leaderboardClassToggleRelative ? relativeBehindGapToPlayerColor[j] : relativeBehindInClassGapToPlayerColor[j]), isCalculatedProperty: hideHiddenProps);

                //Additional properties for use with Dash Templates.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_ClassColor", GetType(), new Func<string>(() => leaderboardClassColor[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // The template groups read per-car arrays through opponentsAheadCarIdx[j], not
                // RLBCurrentopponentsAheadCarIdx, so they can show a different car from the RLB
                // row of the same slot.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_LicenceColor", GetType(), new Func<string>(() => leaderboardLicColor[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // Safety rating is published in these template groups and the leaderboard groups,
                // but not in the RLB rows.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_SafetyRating", GetType(), new Func<string>(() => leaderboardSafetyRating[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // iRating is a plain double read through the ahead car index; opponentsAheadCarIdx
                // needs at least five entries because j runs from 0 to 4.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_iRating", GetType(), new Func<double>(() => leaderboardIRating[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // The licence string is returned as stored, through the same car index.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_LicenceString", GetType(), new Func<string>(() => leaderboardLicString[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // Car name appears here and in the leaderboard groups, but not in the RLB rows.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_CarName", GetType(), new Func<string>(() => leaderboardCarName[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // These are raw TimeSpan and nullable values, unlike the RLB strings, so the dash
                // template formats them itself.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_LastLapTime", GetType(), new Func<TimeSpan>(() => leaderboardLastLapTime[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // Best lap is a raw TimeSpan; the RLB rows publish no best lap at all.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_BestLapTime", GetType(), new Func<TimeSpan>(() => leaderboardBestLapTime[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // Lap difference is passed raw as double?, while the RLB rows turn the same value
                // into a Blue, Red or Transparent line colour.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_LapDifference", GetType(), new Func<double?>(() => leaderboardLapDifference[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // The car number is raw, with no "#" prefix.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_CarNumber", GetType(), new Func<string>(() => leaderboardCarNumber[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // The name is returned as stored, so null stays null.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_Name", GetType(), new Func<string>(() => leaderboardName[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // The gap change is the only field in these template groups that is pre-formatted:
                // it is shown in seconds with one decimal.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_GapChangeLastLap", GetType(), new Func<string>(() => leaderboardGapChangeLastLap[opponentsAheadCarIdx[j]].TotalSeconds.ToString("0.0")), isCalculatedProperty: false);
                // Position in class is an int here, while the RLB rows turn it into "N. " text.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_PositionInClass", GetType(), new Func<int>(() => leaderboardPositionInClassDisplayed[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // Club name is read through the ahead car index.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_ClubName", GetType(), new Func<string>(() => leaderboardClubName[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // Laps since last pit is int?, so a null stint passes through.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_LapsSinceLastPit", GetType(), new Func<int?>(() => leaderboardStintLength[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // Team name is a plain string from the per-car array.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_TeamName", GetType(), new Func<string>(() => leaderboardTeamName[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // The abbreviated name is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_AbbrevName", GetType(), new Func<string>(() => leaderboardAbbrevName[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // Initials come from leaderboardInitials, the array the player's initials also
                // use.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_Initials", GetType(), new Func<string>(() => leaderboardInitials[opponentsAheadCarIdx[j]]), isCalculatedProperty: false);
                // The relative gap and its colour use slot j rather than the car index, so the gap
                // arrays must be kept in the same order as opponentsAheadCarIdx.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_RelativeGapToPlayer", GetType(), new Func<double?>(() => relativeAheadGapToPlayer[j]), isCalculatedProperty: false);
                // The colour reads relativeAheadGapToPlayerColor only; unlike the RLB rows, these
                // properties ignore leaderboardClassToggleRelative.
                pluginManager.AttachDelegate("iRacing_DriverAhead_" + j.ToString("00") + "_RelativeGapToPlayerColor", GetType(), new Func<string>(() => relativeAheadGapToPlayerColor[j]), isCalculatedProperty: false);

                // The behind group uses opponentsBehindCarIdx, with the same field layout and
                // rules as the ahead group.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_ClassColor", GetType(), new Func<string>(() => leaderboardClassColor[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // Licence colour is read through opponentsBehindCarIdx[j], the behind counterpart
                // of the ahead lookup.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_LicenceColor", GetType(), new Func<string>(() => leaderboardLicColor[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // Safety rating is a string read through the behind car index.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_SafetyRating", GetType(), new Func<string>(() => leaderboardSafetyRating[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // iRating is a plain double; opponentsBehindCarIdx also needs at least five
                // entries.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_iRating", GetType(), new Func<double>(() => leaderboardIRating[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // The licence string is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_LicenceString", GetType(), new Func<string>(() => leaderboardLicString[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // Car name is read through the behind car index.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_CarName", GetType(), new Func<string>(() => leaderboardCarName[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // Last lap time is a raw TimeSpan.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_LastLapTime", GetType(), new Func<TimeSpan>(() => leaderboardLastLapTime[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // Best lap time is a raw TimeSpan.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_BestLapTime", GetType(), new Func<TimeSpan>(() => leaderboardBestLapTime[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // Lap difference is passed raw as double?.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_LapDifference", GetType(), new Func<double?>(() => leaderboardLapDifference[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // The car number has no "#" prefix here.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_CarNumber", GetType(), new Func<string>(() => leaderboardCarNumber[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // The name is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_Name", GetType(), new Func<string>(() => leaderboardName[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // The gap change is shown in seconds with one decimal; 1.96 s becomes "2.0".
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_GapChangeLastLap", GetType(), new Func<string>(() => leaderboardGapChangeLastLap[opponentsBehindCarIdx[j]].TotalSeconds.ToString("0.0")), isCalculatedProperty: false);
                // Position in class is a raw int.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_PositionInClass", GetType(), new Func<int>(() => leaderboardPositionInClassDisplayed[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // Club name is read through the behind car index.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_ClubName", GetType(), new Func<string>(() => leaderboardClubName[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // Laps since last pit is int?.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_LapsSinceLastPit", GetType(), new Func<int?>(() => leaderboardStintLength[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // Team name is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_TeamName", GetType(), new Func<string>(() => leaderboardTeamName[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // The abbreviated name is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_AbbrevName", GetType(), new Func<string>(() => leaderboardAbbrevName[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // Initials are read through the behind car index.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_Initials", GetType(), new Func<string>(() => leaderboardInitials[opponentsBehindCarIdx[j]]), isCalculatedProperty: false);
                // The gap reads relativeBehindGapToPlayer at slot j, so it must follow the order
                // of opponentsBehindCarIdx, and it ignores the class toggle.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_RelativeGapToPlayer", GetType(), new Func<double?>(() => relativeBehindGapToPlayer[j]), isCalculatedProperty: false);
                // The colour reads relativeBehindGapToPlayerColor at slot j, paired with the gap
                // above.
                pluginManager.AttachDelegate("iRacing_DriverBehind_" + j.ToString("00") + "_RelativeGapToPlayerColor", GetType(), new Func<string>(() => relativeBehindGapToPlayerColor[j]), isCalculatedProperty: false);

                // The in-class groups read opponentsAheadInClassCarIdx and
                // opponentsBehindInClassCarIdx, together with their own in-class gap arrays, so
                // they list only the player's class neighbours.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_ClassColor", GetType(), new Func<string>(() => leaderboardClassColor[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // Licence colour is read through opponentsAheadInClassCarIdx[j].
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_LicenceColor", GetType(), new Func<string>(() => leaderboardLicColor[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // Safety rating is read through the in-class ahead index.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_SafetyRating", GetType(), new Func<string>(() => leaderboardSafetyRating[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // iRating is a plain double; the in-class index array needs at least five entries.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_iRating", GetType(), new Func<double>(() => leaderboardIRating[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // The licence string is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_LicenceString", GetType(), new Func<string>(() => leaderboardLicString[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // Car name is read through the in-class index.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_CarName", GetType(), new Func<string>(() => leaderboardCarName[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // Last lap time is a raw TimeSpan.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_LastLapTime", GetType(), new Func<TimeSpan>(() => leaderboardLastLapTime[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // Best lap time is a raw TimeSpan.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_BestLapTime", GetType(), new Func<TimeSpan>(() => leaderboardBestLapTime[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // Lap difference is double?, passed raw.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_LapDifference", GetType(), new Func<double?>(() => leaderboardLapDifference[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // The car number has no "#".
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_CarNumber", GetType(), new Func<string>(() => leaderboardCarNumber[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // The name is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_Name", GetType(), new Func<string>(() => leaderboardName[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // The gap change is shown in seconds with one decimal.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_GapChangeLastLap", GetType(), new Func<string>(() => leaderboardGapChangeLastLap[opponentsAheadInClassCarIdx[j]].TotalSeconds.ToString("0.0")), isCalculatedProperty: false);
                // Position in class is a raw int.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_PositionInClass", GetType(), new Func<int>(() => leaderboardPositionInClassDisplayed[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // Club name is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_ClubName", GetType(), new Func<string>(() => leaderboardClubName[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // Laps since last pit is int?.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_LapsSinceLastPit", GetType(), new Func<int?>(() => leaderboardStintLength[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // Team name is a plain string.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_TeamName", GetType(), new Func<string>(() => leaderboardTeamName[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // The abbreviated name is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_AbbrevName", GetType(), new Func<string>(() => leaderboardAbbrevName[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // Initials are read through the in-class ahead index.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_Initials", GetType(), new Func<string>(() => leaderboardInitials[opponentsAheadInClassCarIdx[j]]), isCalculatedProperty: false);
                // The in-class gap reads relativeAheadInClassGapToPlayer, the same array the RLB
                // ahead rows use when leaderboardClassToggleRelative is false.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_RelativeGapToPlayer", GetType(), new Func<double?>(() => relativeAheadInClassGapToPlayer[j]), isCalculatedProperty: false);
                // The colour reads the in-class colour array at slot j, matching the gap above.
                pluginManager.AttachDelegate("iRacing_DriverAheadInClass_" + j.ToString("00") + "_RelativeGapToPlayerColor", GetType(), new Func<string>(() => relativeAheadInClassGapToPlayerColor[j]), isCalculatedProperty: false);

                // Every index in opponentsBehindInClassCarIdx must be valid for the leaderboard
                // arrays, because these lambdas index them without any check.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_ClassColor", GetType(), new Func<string>(() => leaderboardClassColor[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // Licence colour is read through the in-class behind car index.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_LicenceColor", GetType(), new Func<string>(() => leaderboardLicColor[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // Safety rating is read through the same index.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_SafetyRating", GetType(), new Func<string>(() => leaderboardSafetyRating[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // iRating is a plain double.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_iRating", GetType(), new Func<double>(() => leaderboardIRating[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // The licence string is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_LicenceString", GetType(), new Func<string>(() => leaderboardLicString[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // Car name is read through the in-class behind index.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_CarName", GetType(), new Func<string>(() => leaderboardCarName[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // Last lap time is a raw TimeSpan.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_LastLapTime", GetType(), new Func<TimeSpan>(() => leaderboardLastLapTime[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // Best lap time is a raw TimeSpan.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_BestLapTime", GetType(), new Func<TimeSpan>(() => leaderboardBestLapTime[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // Lap difference is double?.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_LapDifference", GetType(), new Func<double?>(() => leaderboardLapDifference[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // The car number has no "#".
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_CarNumber", GetType(), new Func<string>(() => leaderboardCarNumber[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // The name is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_Name", GetType(), new Func<string>(() => leaderboardName[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // The gap change is shown in seconds with one decimal.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_GapChangeLastLap", GetType(), new Func<string>(() => leaderboardGapChangeLastLap[opponentsBehindInClassCarIdx[j]].TotalSeconds.ToString("0.0")), isCalculatedProperty: false);
                // Position in class is a raw int.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_PositionInClass", GetType(), new Func<int>(() => leaderboardPositionInClassDisplayed[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // Club name is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_ClubName", GetType(), new Func<string>(() => leaderboardClubName[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // Laps since last pit is int?.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_LapsSinceLastPit", GetType(), new Func<int?>(() => leaderboardStintLength[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // Team name is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_TeamName", GetType(), new Func<string>(() => leaderboardTeamName[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // The abbreviated name is returned as stored.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_AbbrevName", GetType(), new Func<string>(() => leaderboardAbbrevName[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // Initials are read through the in-class behind index.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_Initials", GetType(), new Func<string>(() => leaderboardInitials[opponentsBehindInClassCarIdx[j]]), isCalculatedProperty: false);
                // The gap reads relativeBehindInClassGapToPlayer, the array the RLB behind rows
                // use when leaderboardClassToggleRelative is false.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_RelativeGapToPlayer", GetType(), new Func<double?>(() => relativeBehindInClassGapToPlayer[j]), isCalculatedProperty: false);
                // This closes the relative loop: 13 RLB names per side plus 20 per template group
                // make 106 names per slot, 530 over the five slots.
                pluginManager.AttachDelegate("iRacing_DriverBehindInClass_" + j.ToString("00") + "_RelativeGapToPlayerColor", GetType(), new Func<string>(() => relativeBehindInClassGapToPlayerColor[j]), isCalculatedProperty: false);
            }
        }
    }
}
