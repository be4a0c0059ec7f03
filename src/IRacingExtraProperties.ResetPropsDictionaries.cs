/*
 * Resets the plugin's per-slot state to its default_ values so that nothing from earlier data
 * stays in the lBSLB_, lBDriver_ and lBClass_ collections. Reset_SLBPropsDictionnaries clears
 * slots 0 to 20 of the 21 lBSLB_ collections. Reset_PropsDictionnaries calls it first, then clears
 * slots 0 to 64 of the 39 lBDriver_ and 39 lBClass_ collections. It ends by writing defaults at
 * DefaultCarIdx in every collection of all three groups. All state is shared fields of the partial
 * IRacingExtraProperties class; both methods are public and take no arguments.
 */
using System.Windows;
using GameReaderCommon;
using Zenmetix.iRacingExtraProperties.Settings;
using SimHub.Plugins;

namespace Zenmetix.iRacingExtraProperties
{
    public partial class IRacingExtraProperties : IPlugin, IDataPlugin, IWPFSettings
    {
        /// <summary>
        /// Writes the matching default_ field into each lBSLB_ collection for keys 0 through 20 and
        /// touches no other group. It can be called on its own, and Reset_PropsDictionnaries also
        /// calls it. A slot above 20 or a negative slot is left as it was, apart from the
        /// DefaultCarIdx slot, which only Reset_PropsDictionnaries clears.
        /// </summary>
        public void Reset_SLBPropsDictionnaries()
        {
            // The bound 21 fixes the SLB slot range at 0 to 20. For example, i = 20 is the last
            // slot written. A slot 21 written elsewhere keeps its old value after this reset
            // unless DefaultCarIdx equals 21.
            for (int i = 0; i < 21; i++)
            {
                // The same default_ field feeds the SLB, Driver and Class groups, so changing one
                // default_ value changes what all three groups hold after a reset.
                lBSLB_IRGainEstimation[i] = default_IRGainEstimation;
                lBSLB_ClassColor[i] = default_ClassColor;
                lBSLB_LicColor[i] = default_LicColor;
                lBSLB_LicTextColor[i] = default_LicTextColor;
                lBSLB_LicString[i] = default_LicString;
                lBSLB_LastLapTime[i] = default_LastLapTime;
                lBSLB_CarNumber[i] = default_CarNumber;
                lBSLB_Name[i] = default_Name;
                lBSLB_IsInPit[i] = default_IsInPit;
                lBSLB_BestLapTime[i] = default_BestLapTime;
                lBSLB_DeltaToBest[i] = default_DeltaToBest;
                lBSLB_GapChangeLastLap[i] = default_GapChangeLastLap;
                lBSLB_StintLength[i] = default_StintLength;
                lBSLB_GapToLeaderString[i] = default_GapToLeaderString;
                lBSLB_PositionInClassDisplayed[i] = default_PositionInClassDisplayed;
                lBSLB_PositionInClassGain[i] = default_PositionInClassGain;
                lBSLB_PositionInClassGainColor[i] = default_PositionInClassGainColor;
                lBSLB_Interval[i] = default_Interval;
                lBSLB_CarLogoPath[i] = default_CarLogoPath;
                lBSLB_LastPitStopDuration[i] = default_LastPitStopDuration;
                // LastLapColor is reset only in the SLB group, here and at DefaultCarIdx. The
                // Driver and Class groups hold no LastLapColor entry in this file.
                lBSLB_LastLapColor[i] = default_LastLapColor;
            }
        }

        /// <summary>
        /// Performs a full reset of all three groups. The SLB group is cleared first through
        /// Reset_SLBPropsDictionnaries. Next, slots 0 to 64 of every Driver and Class collection
        /// are cleared in one shared loop. Finally, the DefaultCarIdx slot of all 99 collections
        /// (39 + 39 + 21) is written explicitly. If DefaultCarIdx lies in 0 to 64, the Driver and
        /// Class writes repeat what the loop did. Outside that range, they are the only reset that
        /// slot gets.
        /// </summary>
        public void Reset_PropsDictionnaries()
        {
            // The SLB reset runs before the Driver and Class loop and before the final
            // DefaultCarIdx writes. Those later writes therefore win for the DefaultCarIdx slot
            // whatever the SLB loop wrote there.
            this.Reset_SLBPropsDictionnaries();

            // The bound 65 covers slots 0 to 64, which is a wider range than the 21 SLB slots. For
            // i = 64, both lBDriver_CarNumber[64] and lBClass_CarNumber[64] get default_CarNumber,
            // but no SLB entry at 64 is touched.
            for (int i = 0; i < 65; i++)
            {
                // Each pass assigns the 39 lBDriver_ entries for slot i and then the 39 lBClass_
                // entries for the same slot.
                lBDriver_CurrentLap[i] = default_CurrentLap;
                lBDriver_IRGainEstimation[i] = default_IRGainEstimation;
                lBDriver_CarClassEstLapTime[i] = default_CarClassEstLapTime;
                lBDriver_ClassColor[i] = default_ClassColor;
                lBDriver_ClassName[i] = default_ClassName;
                lBDriver_LicColor[i] = default_LicColor;
                lBDriver_LicTextColor[i] = default_LicTextColor;
                lBDriver_LicString[i] = default_LicString;
                lBDriver_SafetyRating[i] = default_SafetyRating;
                lBDriver_ClassArrayIndex[i] = default_ClassArrayIndex;
                lBDriver_IRating[i] = default_IRating;
                lBDriver_CarName[i] = default_CarName;
                lBDriver_LastLapTime[i] = default_LastLapTime;
                lBDriver_GapToLeader[i] = default_GapToLeader;
                lBDriver_NonRelativeGapToLeader[i] = default_NonRelativeGapToLeader;
                lBDriver_CarNumber[i] = default_CarNumber;
                lBDriver_Name[i] = default_Name;
                // TeamName, AbbrevName and Initials have no default_ field of their own here and
                // take default_Name. After a reset, those three and Name hold the same value for
                // each slot.
                lBDriver_TeamName[i] = default_Name;
                lBDriver_AbbrevName[i] = default_Name;
                lBDriver_Initials[i] = default_Name;
                lBDriver_IsInPit[i] = default_IsInPit;
                lBDriver_IsConnected[i] = default_IsConnected;
                lBDriver_TrackPositionPercent[i] = default_TrackPositionPercent;
                lBDriver_BestLapTime[i] = default_BestLapTime;
                lBDriver_DeltaToBest[i] = default_DeltaToBest;
                lBDriver_GapChangeLastLap[i] = default_GapChangeLastLap;
                lBDriver_StintLength[i] = default_StintLength;
                lBDriver_ClubName[i] = default_ClubName;
                lBDriver_LapDifference[i] = default_LapDifference;
                lBDriver_GapToLeaderString[i] = default_GapToLeaderString;
                lBDriver_Position[i] = default_Position;
                lBDriver_PositionInClass[i] = default_PositionInClass;
                lBDriver_PositionInClassDisplayed[i] = default_PositionInClassDisplayed;
                lBDriver_PositionInClassGain[i] = default_PositionInClassGain;
                lBDriver_PositionInClassGainColor[i] = default_PositionInClassGainColor;
                lBDriver_Interval[i] = default_Interval;
                lBDriver_CarLogoPath[i] = default_CarLogoPath;
                lBDriver_CarClassID[i] = default_CarClassID;
                lBDriver_LastPitStopDuration[i] = default_LastPitStopDuration;

                // The Class block lists the same 39 properties in the same order as the Driver
                // block, each with the same default_ source. After this loop, lBClass_X[i] and
                // lBDriver_X[i] hold equal defaults for every slot i from 0 to 64. Any property
                // added to one block needs a matching line in the other, and in the DefaultCarIdx
                // section below, to keep the groups aligned.
                lBClass_CurrentLap[i] = default_CurrentLap;
                lBClass_IRGainEstimation[i] = default_IRGainEstimation;
                lBClass_CarClassEstLapTime[i] = default_CarClassEstLapTime;
                lBClass_ClassColor[i] = default_ClassColor;
                lBClass_ClassName[i] = default_ClassName;
                lBClass_LicColor[i] = default_LicColor;
                lBClass_LicTextColor[i] = default_LicTextColor;
                lBClass_LicString[i] = default_LicString;
                lBClass_SafetyRating[i] = default_SafetyRating;
                lBClass_ClassArrayIndex[i] = default_ClassArrayIndex;
                lBClass_IRating[i] = default_IRating;
                lBClass_CarName[i] = default_CarName;
                lBClass_LastLapTime[i] = default_LastLapTime;
                lBClass_GapToLeader[i] = default_GapToLeader;
                lBClass_NonRelativeGapToLeader[i] = default_NonRelativeGapToLeader;
                lBClass_CarNumber[i] = default_CarNumber;
                lBClass_Name[i] = default_Name;
                // As in the Driver block, TeamName, AbbrevName and Initials reuse default_Name.
                lBClass_TeamName[i] = default_Name;
                lBClass_AbbrevName[i] = default_Name;
                lBClass_Initials[i] = default_Name;
                lBClass_IsInPit[i] = default_IsInPit;
                lBClass_IsConnected[i] = default_IsConnected;
                lBClass_TrackPositionPercent[i] = default_TrackPositionPercent;
                lBClass_BestLapTime[i] = default_BestLapTime;
                lBClass_DeltaToBest[i] = default_DeltaToBest;
                lBClass_GapChangeLastLap[i] = default_GapChangeLastLap;
                lBClass_StintLength[i] = default_StintLength;
                lBClass_ClubName[i] = default_ClubName;
                lBClass_LapDifference[i] = default_LapDifference;
                lBClass_GapToLeaderString[i] = default_GapToLeaderString;
                lBClass_Position[i] = default_Position;
                lBClass_PositionInClass[i] = default_PositionInClass;
                lBClass_PositionInClassDisplayed[i] = default_PositionInClassDisplayed;
                lBClass_PositionInClassGain[i] = default_PositionInClassGain;
                lBClass_PositionInClassGainColor[i] = default_PositionInClassGainColor;
                lBClass_Interval[i] = default_Interval;
                lBClass_CarLogoPath[i] = default_CarLogoPath;
                lBClass_CarClassID[i] = default_CarClassID;
                lBClass_LastPitStopDuration[i] = default_LastPitStopDuration;
            }

            // Repeats all 39 Driver assignments at the single index DefaultCarIdx. This covers
            // that slot even when its value falls outside 0 to 64, which the loop above cannot
            // reach. A property reset in the loop but left out here would keep a stale value at
            // DefaultCarIdx whenever that index is outside the loop range.
            lBDriver_CurrentLap[DefaultCarIdx] = default_CurrentLap;
            lBDriver_IRGainEstimation[DefaultCarIdx] = default_IRGainEstimation;
            lBDriver_CarClassEstLapTime[DefaultCarIdx] = default_CarClassEstLapTime;
            lBDriver_ClassColor[DefaultCarIdx] = default_ClassColor;
            lBDriver_ClassName[DefaultCarIdx] = default_ClassName;
            lBDriver_LicColor[DefaultCarIdx] = default_LicColor;
            lBDriver_LicTextColor[DefaultCarIdx] = default_LicTextColor;
            lBDriver_LicString[DefaultCarIdx] = default_LicString;
            lBDriver_SafetyRating[DefaultCarIdx] = default_SafetyRating;
            lBDriver_ClassArrayIndex[DefaultCarIdx] = default_ClassArrayIndex;
            lBDriver_IRating[DefaultCarIdx] = default_IRating;
            lBDriver_CarName[DefaultCarIdx] = default_CarName;
            lBDriver_LastLapTime[DefaultCarIdx] = default_LastLapTime;
            lBDriver_GapToLeader[DefaultCarIdx] = default_GapToLeader;
            lBDriver_NonRelativeGapToLeader[DefaultCarIdx] = default_NonRelativeGapToLeader;
            lBDriver_CarNumber[DefaultCarIdx] = default_CarNumber;
            lBDriver_Name[DefaultCarIdx] = default_Name;
            lBDriver_TeamName[DefaultCarIdx] = default_Name;
            lBDriver_AbbrevName[DefaultCarIdx] = default_Name;
            lBDriver_Initials[DefaultCarIdx] = default_Name;
            lBDriver_IsInPit[DefaultCarIdx] = default_IsInPit;
            lBDriver_IsConnected[DefaultCarIdx] = default_IsConnected;
            lBDriver_TrackPositionPercent[DefaultCarIdx] = default_TrackPositionPercent;
            lBDriver_BestLapTime[DefaultCarIdx] = default_BestLapTime;
            lBDriver_DeltaToBest[DefaultCarIdx] = default_DeltaToBest;
            lBDriver_GapChangeLastLap[DefaultCarIdx] = default_GapChangeLastLap;
            lBDriver_StintLength[DefaultCarIdx] = default_StintLength;
            lBDriver_ClubName[DefaultCarIdx] = default_ClubName;
            lBDriver_LapDifference[DefaultCarIdx] = default_LapDifference;
            lBDriver_GapToLeaderString[DefaultCarIdx] = default_GapToLeaderString;
            lBDriver_Position[DefaultCarIdx] = default_Position;
            lBDriver_PositionInClass[DefaultCarIdx] = default_PositionInClass;
            lBDriver_PositionInClassDisplayed[DefaultCarIdx] = default_PositionInClassDisplayed;
            lBDriver_PositionInClassGain[DefaultCarIdx] = default_PositionInClassGain;
            lBDriver_PositionInClassGainColor[DefaultCarIdx] = default_PositionInClassGainColor;
            lBDriver_Interval[DefaultCarIdx] = default_Interval;
            lBDriver_CarLogoPath[DefaultCarIdx] = default_CarLogoPath;
            lBDriver_CarClassID[DefaultCarIdx] = default_CarClassID;
            lBDriver_LastPitStopDuration[DefaultCarIdx] = default_LastPitStopDuration;

            // Same 39 assignments for the Class group at DefaultCarIdx, in the same order and with
            // the same defaults as the Driver lines above.
            lBClass_CurrentLap[DefaultCarIdx] = default_CurrentLap;
            lBClass_IRGainEstimation[DefaultCarIdx] = default_IRGainEstimation;
            lBClass_CarClassEstLapTime[DefaultCarIdx] = default_CarClassEstLapTime;
            lBClass_ClassColor[DefaultCarIdx] = default_ClassColor;
            lBClass_ClassName[DefaultCarIdx] = default_ClassName;
            lBClass_LicColor[DefaultCarIdx] = default_LicColor;
            lBClass_LicTextColor[DefaultCarIdx] = default_LicTextColor;
            lBClass_LicString[DefaultCarIdx] = default_LicString;
            lBClass_SafetyRating[DefaultCarIdx] = default_SafetyRating;
            lBClass_ClassArrayIndex[DefaultCarIdx] = default_ClassArrayIndex;
            lBClass_IRating[DefaultCarIdx] = default_IRating;
            lBClass_CarName[DefaultCarIdx] = default_CarName;
            lBClass_LastLapTime[DefaultCarIdx] = default_LastLapTime;
            lBClass_GapToLeader[DefaultCarIdx] = default_GapToLeader;
            lBClass_NonRelativeGapToLeader[DefaultCarIdx] = default_NonRelativeGapToLeader;
            lBClass_CarNumber[DefaultCarIdx] = default_CarNumber;
            lBClass_Name[DefaultCarIdx] = default_Name;
            lBClass_TeamName[DefaultCarIdx] = default_Name;
            lBClass_AbbrevName[DefaultCarIdx] = default_Name;
            lBClass_Initials[DefaultCarIdx] = default_Name;
            lBClass_IsInPit[DefaultCarIdx] = default_IsInPit;
            lBClass_IsConnected[DefaultCarIdx] = default_IsConnected;
            lBClass_TrackPositionPercent[DefaultCarIdx] = default_TrackPositionPercent;
            lBClass_BestLapTime[DefaultCarIdx] = default_BestLapTime;
            lBClass_DeltaToBest[DefaultCarIdx] = default_DeltaToBest;
            lBClass_GapChangeLastLap[DefaultCarIdx] = default_GapChangeLastLap;
            lBClass_StintLength[DefaultCarIdx] = default_StintLength;
            lBClass_ClubName[DefaultCarIdx] = default_ClubName;
            lBClass_LapDifference[DefaultCarIdx] = default_LapDifference;
            lBClass_GapToLeaderString[DefaultCarIdx] = default_GapToLeaderString;
            lBClass_Position[DefaultCarIdx] = default_Position;
            lBClass_PositionInClass[DefaultCarIdx] = default_PositionInClass;
            lBClass_PositionInClassDisplayed[DefaultCarIdx] = default_PositionInClassDisplayed;
            lBClass_PositionInClassGain[DefaultCarIdx] = default_PositionInClassGain;
            lBClass_PositionInClassGainColor[DefaultCarIdx] = default_PositionInClassGainColor;
            lBClass_Interval[DefaultCarIdx] = default_Interval;
            lBClass_CarLogoPath[DefaultCarIdx] = default_CarLogoPath;
            lBClass_CarClassID[DefaultCarIdx] = default_CarClassID;
            lBClass_LastPitStopDuration[DefaultCarIdx] = default_LastPitStopDuration;

            // The 21 SLB assignments at DefaultCarIdx mirror those in Reset_SLBPropsDictionnaries.
            // This slot is cleared only through this method; calling Reset_SLBPropsDictionnaries
            // alone leaves DefaultCarIdx untouched when it lies outside 0 to 20.
            lBSLB_IRGainEstimation[DefaultCarIdx] = default_IRGainEstimation;
            lBSLB_ClassColor[DefaultCarIdx] = default_ClassColor;
            lBSLB_LicColor[DefaultCarIdx] = default_LicColor;
            lBSLB_LicTextColor[DefaultCarIdx] = default_LicTextColor;
            lBSLB_LicString[DefaultCarIdx] = default_LicString;
            lBSLB_LastLapTime[DefaultCarIdx] = default_LastLapTime;
            lBSLB_CarNumber[DefaultCarIdx] = default_CarNumber;
            lBSLB_Name[DefaultCarIdx] = default_Name;
            lBSLB_IsInPit[DefaultCarIdx] = default_IsInPit;
            lBSLB_BestLapTime[DefaultCarIdx] = default_BestLapTime;
            lBSLB_DeltaToBest[DefaultCarIdx] = default_DeltaToBest;
            lBSLB_GapChangeLastLap[DefaultCarIdx] = default_GapChangeLastLap;
            lBSLB_StintLength[DefaultCarIdx] = default_StintLength;
            lBSLB_GapToLeaderString[DefaultCarIdx] = default_GapToLeaderString;
            lBSLB_PositionInClassDisplayed[DefaultCarIdx] = default_PositionInClassDisplayed;
            lBSLB_PositionInClassGain[DefaultCarIdx] = default_PositionInClassGain;
            lBSLB_PositionInClassGainColor[DefaultCarIdx] = default_PositionInClassGainColor;
            lBSLB_Interval[DefaultCarIdx] = default_Interval;
            lBSLB_CarLogoPath[DefaultCarIdx] = default_CarLogoPath;
            lBSLB_LastPitStopDuration[DefaultCarIdx] = default_LastPitStopDuration;
            lBSLB_LastLapColor[DefaultCarIdx] = default_LastLapColor;
        }
    }
}
