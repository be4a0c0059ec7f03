/*
 * Plain options object that the plugin loads in Init under the key "GeneralSettings" and saves
 * again in End, and whose properties the settings screen binds its inputs to. Property
 * initialisers give a new object its defaults. No option here checks or limits its own value.
 */
using GameReaderCommon;
using SimHub.Plugins;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using iRacingSDK;
using Zenmetix.iRacingExtraProperties.Settings;

namespace Zenmetix.iRacingExtraProperties
{
    /// <summary>
    /// Holds the plugin's user options. In each choice the code reads through one option, that
    /// option is on by default.
    /// </summary>
    public class IRacingExtraPropertiesSettings
    {
        /// <summary>
        /// The body does nothing. The property initialisers below run before it, so a new object
        /// already holds every default.
        /// </summary>
        public IRacingExtraPropertiesSettings()
        {

        }

        /// <summary>
        /// Neither FPS threshold has an initialiser, so both start at 0 until a saved value is
        /// loaded.
        /// </summary>
        public int FPS_Yellow { get; set; }
        public int FPS_Red { get; set; }
        /// <summary>
        /// This is the only numeric option with a non-zero default, 66.
        /// </summary>
        public int LBBackgroundOpacity { get; set; } = 66;
        public double FuelCalcMarginLapSessionLaps { get; set; }
        public double FuelCalcMarginTimeSessionLaps { get; set; }
        public bool FuelToAddMode_0 { get; set; } = true;
        public bool AlignSLBRight { get; set; }
        public bool DisplayLiveClassPosition { get; set; }
        public bool IRacingOP_EnableCarTracker { get; set; }
        public bool IRacingOP_TrackInfoFlagLightsEnabled { get; set; }
        public bool IRacingOP_LeaderboardDefaultClass_0 { get; set; } = true;
        public bool IRacingOP_LeaderboardDefaultClassRelative_0 { get; set; } = true;
        public bool IRacingOP_LeaderboardDefaultPositionFocus_0 { get; set; } = true;
        /// <summary>
        /// Each button gets its own InputButton object with an empty Name, so on a new settings
        /// object Name is never null.
        /// </summary>
        public InputButton IRacingOP_LeaderboardToggleClassFocusButton { get; set; } = new InputButton();
        public InputButton IRacingOP_LeaderboardToggleClassFocusButtonRelative { get; set; } = new InputButton();
        public InputButton IRacingOP_LeaderboardTogglePositionFocusButton { get; set; } = new InputButton();
        public InputButton Refuelbutton { get; set; } = new InputButton();
        public bool USDFIDashBestLapMode_0 { get; set; } = true;
        public bool USDFIDashFlagLights { get; set; }
        /// <summary>
        /// In a numbered group such as _0 and _1, only the _0 option starts on here.
        /// </summary>
        public bool USDFIDashLeftDisplayMode_0 { get; set; } = true;
        public bool USDFIDashLeftDisplayMode_1 { get; set; }
        public bool USDFIDashScreenChangeAutomation { get; set; }
        public bool USDFIDashTexture_1 { get; set; } = true;
        public bool USDFIDashTopDisplayMode_1 { get; set; } = true;
        /// <summary>
        /// Of the three device options, only _0 starts on.
        /// </summary>
        public bool USDFIDevice_0 { get; set; } = true;
        public bool USDFIDevice_1 { get; set; }
        public bool USDFIDevice_2 { get; set; }
        /// <summary>
        /// All ten page flags start on, so nothing is switched off until the user clears one.
        /// </summary>
        public bool USDFIPageEnabled1 { get; set; } = true;
        public bool USDFIPageEnabled2 { get; set; } = true;
        public bool USDFIPageEnabled3 { get; set; } = true;
        public bool USDFIPageEnabled4 { get; set; } = true;
        public bool USDFIPageEnabled5 { get; set; } = true;
        public bool USDFIPageEnabled6 { get; set; } = true;
        public bool USDFIPageEnabled7 { get; set; } = true;
        public bool USDFIPageEnabled8 { get; set; } = true;
        public bool USDFIPageEnabled9 { get; set; } = true;
        public bool USDFIPageEnabled10 { get; set; } = true;
        /// <summary>
        /// Both image strings start empty rather than null.
        /// </summary>
        public string WheelImageName { get; set; } = "";
        public string WheelImagePath { get; set; } = "";
    }
}

namespace Zenmetix.iRacingExtraProperties.Settings
{
    /// <summary>
    /// A button the user maps to an action: Name is the input, read as "InputStatus." + Name.
    /// </summary>
    public class InputButton
    {
        public string Name { get; set; } = "";
    }
}
