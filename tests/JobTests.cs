/*
 * Drives both plugins through a Host the way SimHub would, one test per job. Each test starts from
 * the race frame that Race.Frame builds, then plays small JSON patches that name only what
 * changes, and reads the published properties back by name. V reads the newer plugin's values
 * under "IRacingExtraProperties.", and Old reads the older plugin's under
 * "iRacingExtraProperties.". Chat and log lines land in Output, because the stubs print them to
 * the console that PluginTest redirects. Wall-clock behaviour is driven with Wait, so those
 * asserts check ranges rather than exact times.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

// One test a job of shared/jobs.md, driven the way SimHub drives the plugins.
public class JobTests : PluginTest
{
    [Fact]
    public void Init_declares_properties_actions_and_delegates_from_a_reset_state()
    {
        // Start replaces the host built by the constructor, here with one that reports SimHub
        // 8.0.0. The plugin declares its properties in Init, so they can be read before any frame
        // is played; the pit box distance has no value at all until then.
        Start("{'SimHubVersion': '8.0.0'}");
        Assert.Equal("2.0.0", V("PluginVersion"));
        Assert.Equal(true, V("SimHubUpdateRequired"));
        Assert.Equal(true, V("PluginRunning"));
        Assert.Null(V("iRacing_DistanceToPitBox"));
        Assert.Equal("0", V("iRacing_FuelToAdd"));
        Assert.Equal("", V("iRacing_Leaderboard_Driver_00_Name"));
        // A second Start with 9.4.0 builds a new plugin whose update flag is false, so the flag
        // follows the reported version and is not carried over from the first host.
        Start("{'SimHubVersion': '9.4.0'}");
        Assert.Equal(false, V("SimHubUpdateRequired"));
    }

    [Fact]
    public void Pit_chat_actions_type_their_line()
    {
        // Actions are triggered by full name: plugin type name, a dot and the action name, which
        // is how the stub PluginManager stores them. A name that matches nothing does nothing
        // there, so a misspelt name fails only at the Contains checks.
        Play(Race.Frame());
        host.PluginManager.TriggerAction("IRacingExtraProperties.Pit_Request_Tires_All");
        host.PluginManager.TriggerAction("IRacingExtraProperties.Pit_Clear_Fuel");
        Assert.Contains("chat: #t\n", Output.ToString());
        Assert.Contains("chat: #-fuel\n", Output.ToString());
    }

    [Fact]
    public void Fuel_calculator_publishes_the_amount_and_requests_it()
    {
        Play(Race.Frame());
        // 10 laps - lap 3 - 0.78 of this one = 6.22 laps at 2.5 l, less 10 l in the tank, plus 1 l.
        Assert.Equal(6.55, (double)V("iRacing_FuelToAdd"), 3);
        // Kilograms use the frame's DriverCarFuelKgPerLtr of 0.75, so 6.55 l gives 4.9125 kg.
        Assert.Equal(6.55 * 0.75, (double)V("iRacing_FuelToAddKg"), 2);
        // The maximum per lap is the host's Fuel_LastLapConsumption of 2.6, above the
        // Fuel_LitersPerLap of 2.5 that the plain amount uses.
        Assert.Equal(2.6, (double)V("iRacing_FuelMaxFuelPerLap"), 3);
        // Pushing uses that 2.6 over the same 6.22 laps, with the same 10 l in the tank less the 1
        // l margin: 16.172 - 9 = 7.172 l.
        Assert.Equal(6.22 * 2.6 - 9, (double)V("iRacing_FuelToAddPushing"), 3);
        // Laps remaining follows the telemetry's SessionLapsRemainEx of 7 and reads as a double.
        Assert.Equal(7.0, V("iRacing_LapsRemaining"));
        Assert.Equal(true, V("iRacing_PitWindowIsOpen"));
        // Both FuelCalc actions put the same fuel figure, 8l in this frame, into their chat line;
        // the second also carries the #t request that Tires_All types alone.
        host.PluginManager.TriggerAction("IRacingExtraProperties.Pit_Request_Fuel(FuelCalc)");
        host.PluginManager.TriggerAction("IRacingExtraProperties.Pit_Request_All(FuelCalc)");
        Assert.Contains("chat: #fuel 8l\n", Output.ToString());
        Assert.Contains("chat: #t ws fr8l\n", Output.ToString());
    }

    [Fact]
    public void Settings_are_published_for_dashes_on_the_first_frame()
    {
        // Settings are changed on the plugin before any frame, and the asserts show that the first
        // frame publishes them. With device 0 off and device 2 on, the texture index is 1; with
        // FuelToAddMode_0 off, the mode is 1; the wheel name ends up inside a library path.
        host.Plugin.Settings.WheelImageName = "Formula";
        host.Plugin.Settings.USDFIDevice_0 = false;
        host.Plugin.Settings.USDFIDevice_2 = true;
        host.Plugin.Settings.FuelToAddMode_0 = false;
        Play(Race.Frame());
        // This test does not set the opacity, so the 66 comes from the plugin's settings as
        // created.
        Assert.Equal(66, V("iRacing_LeaderboardLayout_BackgroundOpacity"));
        Assert.Equal(1, V("USDFIDashTexture"));
        Assert.Equal(1, V("FuelToAddMode"));
        Assert.Equal("GraphicalDashPlugin.VOCORE_NextScreen", V("USDFINextScreenActionName"));
        Assert.Equal("library:Zenmetix\\Steering Wheels\\Formula.png", V("WheelImagePath"));
    }

    [Fact]
    public void Dash_page_moves_on_ActionA_and_back_on_ActionB()
    {
        // The page starts at 1, and each Inputs list is one frame's button presses: ActionA moves
        // to page 2 and ActionB back to 1.
        Play(Race.Frame());
        Assert.Equal(1, V("USDFIDashCurrentPage"));
        Play("{'Inputs': ['ActionA']}");
        Assert.Equal(2, V("USDFIDashCurrentPage"));
        Play("{'Inputs': ['ActionB']}");
        Assert.Equal(1, V("USDFIDashCurrentPage"));
    }

    [Fact]
    public void A_button_press_flips_the_leaderboard_and_top_display_toggles()
    {
        // The toggles are read from host values named InputStatus.GraphicalDashPlugin.*, which a
        // frame's Values object sets. Setting both to true in one frame flips both properties away
        // from false.
        Play(Race.Frame());
        Assert.Equal(false, V("LeaderboardClassToggle"));
        Play("{'Values': {'InputStatus.GraphicalDashPlugin.LeaderboardClassToggle': true, 'InputStatus.GraphicalDashPlugin.USDFI LEDs/RPM Toggle Button': true}}");
        Assert.Equal(true, V("LeaderboardClassToggle"));
        Assert.Equal(true, V("USDFITopDisplayToggle"));
    }

    [Fact]
    public void Flags_are_republished_when_they_change()
    {
        // SessionFlags are given as flag names that the Telemetry stub parses with Enum.Parse, so
        // "yellow, blue" has two bits set. AllActiveFlags matches the enum's own comma-separated
        // form of that value.
        Play(Race.Frame());
        Play("{'Telemetry': {'SessionFlags': 'yellow, blue'}}");
        Assert.Equal("yellow, blue", V("iRacing_Flags_AllActiveFlags"));
        Assert.Equal(true, V("iRacing_Flags_Yellow"));
        Assert.Equal(true, V("iRacing_Flags_Blue"));
        Assert.Equal(false, V("iRacing_Flags_Green"));
        // Going back to green alone must clear yellow, so each flag property has to be recomputed
        // on change, not only set.
        Play("{'Telemetry': {'SessionFlags': 'green'}}");
        Assert.Equal(true, V("iRacing_Flags_Green"));
        Assert.Equal(false, V("iRacing_Flags_Yellow"));
    }

    [Fact]
    public void Pit_box_distance_and_a_learned_pit_entry()
    {
        Play(Race.Frame());
        // Box at 0.10, car at 0.78 of 4000 m: the distance wraps past the line.
        Assert.Equal(1280, (double)V("iRacing_DistanceToPitBox"), 1);
        // No pit entry has been seen yet, so its distance stays null until the car is found
        // entering the pit lane.
        Assert.Null(V("iRacing_DistanceToPitEntry"));
        // The car enters the pit lane at 0.95, and the next frame puts it at 0.90. That is 0.05 of
        // 4000 m before the learned entry, so the entry is 200 m ahead. PluginTest deletes the
        // learned points, so none leak in from another test.
        Play("{'NewData': {'IsInPitLane': 1}, 'Telemetry': {'LapDistPct': 0.95}}");
        Play("{'Telemetry': {'LapDistPct': 0.90}}");
        Assert.Equal(200, (double)V("iRacing_DistanceToPitEntry"), 1);
    }

    [Fact]
    public void Sector_times_are_measured_between_crossings()
    {
        // The race frame has SessionTime 600 s with the player at 0.78, in the last of the sectors
        // that start at 0, 0.33 and 0.66. The next frame crosses the line at 602 s, and the one
        // after crosses 0.33 at 632 s.
        Play(Race.Frame());
        Play("{'Telemetry': {'SessionTime': 602.0, 'LapDistPct': 0.02}}");
        Play("{'Telemetry': {'SessionTime': 632.0, 'LapDistPct': 0.34}}");
        // Each crossing is placed inside its frame by distance: 602 s - 1/12 of 2 s to 632 s - 1/32 of 30 s.
        Assert.Equal(29.228, ((TimeSpan)V("Sector_01_LastTime")).TotalSeconds, 2);
        // The plugin joined in sector 3, so that partial sector gives no time.
        Assert.Equal(TimeSpan.Zero, V("Sector_03_LastTime"));
        // Sector indexes here count from 1: at 0.34 the car is in the second sector, and the one
        // just finished is the first.
        Assert.Equal(2, V("CurrentSector_Index"));
        Assert.Equal(1, V("PreviousSector_00_Index"));
    }

    [Fact]
    public void Stints_and_the_pit_stop_are_timed()
    {
        // The CarIdxTrackSurface arrays change only the entry of the player's car, index 1, while
        // the others stay at 3. Thread.Sleep waits at least as long as asked, so the timed spans
        // include the waits, and each upper bound leaves room for a slow run.
        Play(Race.Frame());
        Play("{'Telemetry': {'CarIdxTrackSurface': [3, 1, 3]}}");
        Play("{'Telemetry': {'CarIdxTrackSurface': [3, 2, 3]}}");
        Wait(200);
        Play("{'Telemetry': {'CarIdxTrackSurface': [3, 1, 3]}}");
        Wait(300);
        Play("{'NewData': {'IsInPit': 1}}");
        Assert.InRange(((TimeSpan)V("iRacing_Player_LastPitStopDuration")).TotalSeconds, 0.3, 1);
        Play("{'Telemetry': {'CarIdxTrackSurface': [3, 2, 3]}}");
        Assert.InRange(((TimeSpan)V("Stint_Previous_00_Duration")).TotalSeconds, 0.2, 0.45);
        // Only one stint has ended, so the slot before it is still zero.
        Assert.Equal(TimeSpan.Zero, V("Stint_Previous_01_Duration"));
        Wait(100);
        Assert.InRange(((TimeSpan)V("Stint_Current_Duration")).TotalSeconds, 0.1, 1);
    }

    [Fact]
    public void Acceleration_from_a_standstill_is_timed()
    {
        // Speed climbs from 0 through 30, 50, 80 and 120 km/h with a 300 ms wait on the way, so
        // each time must be at least 0.3 s. 120 km/h passes 100 km/h, 60 mph (about 96.6 km/h) and
        // the frame's 60 kph pit limit, so all three times get set.
        Play(Race.Frame());
        Play("{'NewData': {'SpeedKmh': 0}}");
        Play("{'NewData': {'SpeedKmh': 30}}");
        Wait(300);
        Play("{'NewData': {'SpeedKmh': 50}}");
        Play("{'NewData': {'SpeedKmh': 80}}");
        Play("{'NewData': {'SpeedKmh': 120}}");
        Assert.InRange((double)V("iRacing_Last0to100KphTime"), 0.3, 1);
        Assert.InRange((double)V("iRacing_Last0to60MphTime"), 0.3, 1);
        Assert.InRange((double)V("iRacing_Last0toPitSpeedTime"), 0.3, 1);
    }

    [Fact]
    public void A_clean_lap_becomes_the_session_best_clean_lap()
    {
        // A LastLapTime that differs from the race frame's 1:32 counts as a finished lap, and this
        // one becomes the session best clean lap.
        Play(Race.Frame());
        Play("{'NewData': {'LastLapTime': '00:01:30.500'}}");
        Assert.Equal(TimeSpan.Parse("00:01:30.500"), V("iRacing_Player_SessionBestCleanLapTime"));
        Assert.Equal(true, V("iRacing_Player_CurrentLapIsClean"));
    }

    [Fact]
    public void Session_info_is_published_when_it_is_updated()
    {
        // The first frame's InfoUpdate of 1 leaves this value false. Raising it to 2 publishes
        // session 1, which SessionNum points at: the race entry, with IsLimitedSessionLaps true
        // and two lead changes, kept as a long, hence 2L.
        Play(Race.Frame());
        Assert.Equal(false, V("iRacing_CurrentSession_IsLimitedSessionLaps"));
        Play("{'SessionData': {'InfoUpdate': 2}}");
        Assert.Equal(true, V("iRacing_CurrentSession_IsLimitedSessionLaps"));
        Assert.Equal(2L, V("iRacing_CurrentSession_ResultsNumLeadChanges"));
    }

    [Fact]
    public void Hybrid_charge_and_deploy_and_their_value_at_the_line()
    {
        // Battery and deploy fractions are published as percentages, so 0.5 gives 50.0. The
        // last-lap charge stays 0 until LapDistPct wraps from 0.99 to 0.01, then holds the charge
        // of the frame after the line, 40.0.
        Play(Race.Frame());
        Play("{'Telemetry': {'EnergyERSBatteryPct': 0.5, 'EnergyMGU_KLapDeployPct': 0.25, 'LapDistPct': 0.99}}");
        Assert.Equal(50.0, V("Hybrid_SoC"));
        Assert.Equal(25.0, V("Hybrid_Deploy"));
        Assert.Equal(0, V("Hybrid_LastLap_SoC"));
        Play("{'Telemetry': {'EnergyERSBatteryPct': 0.4, 'LapDistPct': 0.01}}");
        Assert.Equal(40.0, V("Hybrid_LastLap_SoC"));
    }

    [Fact]
    public void A_slow_car_ahead_is_reported_with_its_distance()
    {
        // Opponent 0 is Driver 0 at 0.80, 0.02 ahead of the player at 0.78, so its relative
        // distance is 0.02 × -4000 = -80 m. At 20 km/h it counts as slow but not stopped.
        var frame = Race.Frame();
        frame["NewData"]["Opponents"][0]["Speed"] = 20;
        Play(frame);
        Assert.Equal(true, V("iRacing_SlowCarAhead"));
        Assert.Equal(false, V("iRacing_StoppedCarAhead"));
        Assert.Equal(-80, (double)V("iRacing_SlowStoppedCarAheadDistance"), 1);

        // A stopped car listed before a nearer slow one: stopped, at the nearer distance.
        Start();
        // The player, car 2, sits at 0.76, so the stopped Driver 0 is at -160 m and the slow
        // Driver 1 at -80 m.
        frame = Race.Frame(cars: 3, player: 2);
        frame["NewData"]["Opponents"][0]["Speed"] = 0;
        frame["NewData"]["Opponents"][1]["Speed"] = 20;
        Play(frame);
        Assert.Equal(true, V("iRacing_StoppedCarAhead"));
        Assert.Equal(-80, (double)V("iRacing_SlowStoppedCarAheadDistance"), 1);
    }

    [Fact]
    public void Push_to_pass_count_and_state_of_the_player()
    {
        // The CarIdx arrays are indexed by car, so the player's car 1 reads count 3 and status
        // true from the middle entries. The 250 ms wait before the frame is longer than a fifth of
        // a second; the End test's log names a 5FPS push-to-pass section.
        Play(Race.Frame());
        Wait(250);
        Play("{'Telemetry': {'CarIdxP2P_Count': [5, 3, 5], 'CarIdxP2P_Status': [false, true, false]}}");
        Assert.Equal(3, V("iRacing_PushToPassCount"));
        Assert.Equal(true, V("iRacing_PushToPassActive"));
        Assert.Equal(true, V("iRacing_PushToPassAllowed"));
    }

    [Fact]
    public void Small_player_values()
    {
        // With five cars and the player as car 2 at 0.76, Drivers 1 and 0 are 80 m and 160 m
        // ahead, and Drivers 3 and 4 the same distances behind.
        var frame = Race.Frame(cars: 5, player: 2);
        frame["NewData"]["TrackName"] = "spa combined";
        frame["NewData"]["Handbrake"] = 10;
        frame["Telemetry"]["UnderPaceCar"] = true;
        Play(frame);
        Assert.Equal(true, V("iRacing_UnderPaceCar"));
        Assert.Equal(true, V("SpaIsPastBlanchimont"));
        Assert.Equal(true, V("iRacing_HandbrakeInputVisible"));
        Assert.Equal(-80, (double)V("iRacing_DriverAhead_00_Distance"), 1);
        Assert.Equal(80, (double)V("iRacing_DriverBehind_00_Distance"), 1);
        Assert.Equal(-160, (double)V("iRacing_DriverAhead_01_Distance"), 1);
        Assert.Equal(160, (double)V("iRacing_DriverBehind_01_Distance"), 1);
        // The temperature changes are checked only after more than a second has passed. Against
        // the race frame's 30 and 20 degrees, 32.5 and 19 give "+2.5" and "-1.0", signed with one
        // decimal under the invariant culture.
        Wait(1100);
        Play("{'NewData': {'RoadTemperature': 32.5, 'AirTemperature': 19}}");
        Assert.Equal("+2.5", V("iRacing_TrackTemperatureChange"));
        Assert.Equal("-1.0", V("iRacing_AirTemperatureChange"));
    }

    [Fact]
    public void Driver_data_of_the_player_and_the_class_strength()
    {
        // The player is car 1, with IRating 2100 and licence "B 2.50"; the published licence keeps
        // the letter and shows the rating in thousands, "B 2.1k". The class colour 0xff0000 gains
        // an FF prefix as "#FFff0000". Ratings of 2000, 2100 and 2200 give a strength of field of
        // 2099, just under their plain mean of 2100.
        Play(Race.Frame());
        Assert.Equal(2100.0, V("iRacing_Player_iRating"));
        Assert.Equal("B 2.1k", V("iRacing_Player_LicenceString"));
        Assert.Equal("#FFff0000", V("iRacing_Player_ClassColor"));
        Assert.Equal("2", V("iRacing_Player_CarNumber"));
        Assert.Equal("Team 1", V("iRacing_Player_TeamName"));
        Assert.Equal(2, V("iRacing_Player_PositionInClass"));
        Assert.Equal(2099.0, V("iRacing_Class_SOF"));
        Assert.Equal("2.1k", V("iRacing_Class_SOFK"));
    }

    [Fact]
    public void Leaderboards_fill_their_rows()
    {
        // Leaderboard and class leaderboard rows count from 00 in position order, so Driver 0, who
        // is P1, fills row 00, while the SLB and RLB names count from 01. With one class, the
        // class-relative names cover all three cars.
        Play(Race.Frame());
        Assert.Equal("Driver 0", V("iRacing_Leaderboard_Driver_00_Name"));
        Assert.Equal("Team 0", V("iRacing_Leaderboard_Driver_00_TeamName"));
        Assert.Equal("D., 2", V("iRacing_Leaderboard_Driver_02_AbbrevName"));
        Assert.Equal("D1", V("iRacing_ClassLeaderboard_Driver_01_Initials"));
        Assert.Equal("Driver 0", V("SLB_Name_01"));
        Assert.Equal("Driver 0", V("RLB_Ahead_Name_01"));
        Assert.Equal("Driver 2", V("iRacing_DriverBehindInClass_00_Name"));
        Assert.Equal("Driver 0", V("iRacing_NonRelativeDriverAheadInClass_00_Name"));
    }

    [Fact]
    public void Game_stop_puts_the_values_back_to_their_start()
    {
        // Stopping the game also restores the type of each start value. The iRating read 2100.0 as
        // a double during the race and reads as the int 0 after the stop, and fuel to add goes
        // back to the string "0".
        Play(Race.Frame());
        Play("{'GameRunning': false}");
        Assert.Equal("0", V("iRacing_FuelToAdd"));
        Assert.Equal(0, V("iRacing_Player_iRating"));
        Assert.Equal(0, V("iRacing_Class_SOF"));
        Assert.Equal("", V("iRacing_Player_TeamName"));
        Assert.Equal("", V("iRacing_NonRelativeDriverAheadInClass_00_TeamName"));
        Assert.Equal("", V("iRacing_Leaderboard_Driver_00_Name"));
    }

    [Fact]
    public void End_logs_the_performance_and_saves_the_settings()
    {
        // The host value AAA.LogPluginPerformance turns on the performance log that End writes to
        // Output. End also saves the settings, which the stub writes under PluginsData/Common,
        // named by plugin type and settings name.
        Start("{'AAA.LogPluginPerformance': true}");
        Play(Race.Frame());
        host.End();
        Assert.Contains("Zenmetix.iRacingExtraProperties - Section:            dataUpdate", Output.ToString());
        Assert.Contains("Zenmetix.iRacingExtraProperties - Section:            5FPS - Push To Pass", Output.ToString());
        Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginsData", "Common", "IRacingExtraProperties.GeneralSettings.json")));
    }

    [Fact]
    public void Older_plugin_Init_declares_its_properties()
    {
        // The older plugin's type name starts with a lowercase i, and its Init alone declares
        // these values.
        Assert.Equal("1.54", Old("UniversalSimHubDashforiRacing_CurrentVersion"));
        Assert.Equal(true, Old("PluginRunning"));
        Assert.Equal("", Old("iRacing_DriverAhead_04_Name"));
        Assert.Equal(0, Old("iRacing_PushToPassCount"));
    }

    [Fact]
    public void Older_plugin_DataUpdate_publishes_slots_player_flags_and_push_to_pass()
    {
        // The green flag is asserted only after a second, empty frame, and the other values after
        // a third frame that changes the flags to yellow.
        Play(Race.Frame());
        Play("{}");
        Assert.Equal(true, Old("iRacing_Flags_Green"));
        Play("{'Telemetry': {'SessionFlags': 'yellow'}}");
        Assert.Equal("Driver 0", Old("iRacing_DriverAhead_00_Name"));
        Assert.Equal("Car 0", Old("iRacing_DriverBehind_00_CarName"));
        // Unlike the newer plugin, the older one publishes the class colour as the raw "0xff0000"
        // and the iRating as a long.
        Assert.Equal("0xff0000", Old("iRacing_Player_ClassColor"));
        Assert.Equal(2100L, Old("iRacing_Player_IRating"));
        Assert.Equal(2, Old("iRacing_Player_PositionInClass"));
        Assert.Equal(true, Old("iRacing_Flags_Yellow"));
        Assert.Equal(10, Old("iRacing_PushToPassCount"));
        Assert.Equal(true, Old("iRacing_PushToPassAllowed"));
    }

    [Fact]
    public void Older_plugin_resets_on_game_stop_and_saves_settings_at_End()
    {
        // After the stop clears the slots, setting GameRunning back to true with nothing else
        // changed brings the green flag back. The settings file End then saves is named after the
        // older type.
        Play(Race.Frame());
        Play("{'GameRunning': false}");
        Assert.Equal(0, Old("iRacing_Player_IRating"));
        Assert.Equal("", Old("iRacing_DriverAhead_00_Name"));
        Play("{'GameRunning': true}");
        Assert.Equal(true, Old("iRacing_Flags_Green"));
        host.End();
        Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginsData", "Common", "iRacingExtraProperties.GeneralSettings.json")));
    }
}
