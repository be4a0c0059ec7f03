/*
 * Drives the plugin through the PluginTest base with JSON-like frames and waits, then checks
 * published properties and the chat text written to Output. Several facts call Start part-way to
 * run a second case, and some check what carries across it, such as a learned pit entry or a
 * changed setting. Count counts chat lines in that output, so a chat check counts every matching
 * line since the output began, not only those from the latest frame.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The rules and branches the jobs rest on, related cases grouped.
public class RuleTests : PluginTest
{
    /// <summary>
    /// Regex.Escape makes '#', '!' and '(' match literally, and the trailing "\n" makes the text
    /// end the line, so "chat: #t" does not match "chat: #tires" and "chat: #fuel" does not match
    /// "chat: #!fuel".
    /// </summary>
    private int Count(string line) => Regex.Matches(Output.ToString(), Regex.Escape(line) + "\n").Count;

    [Fact]
    public void Toggle_flips_on_a_press_counts_a_held_button_once_and_its_default_setting_inverts_it()
    {
        const string press = "{'Values': {'InputStatus.GraphicalDashPlugin.LeaderboardPositionToggle': true}}";
        const string release = "{'Values': {'InputStatus.GraphicalDashPlugin.LeaderboardPositionToggle': false}}";
        Play(Race.Frame());
        Assert.Equal(false, V("LeaderboardPositionToggle"));
        // Two presses with no release between them flip the toggle only once, so it reads true
        // rather than false again.
        Play(press);
        Play(press);
        Assert.Equal(true, V("LeaderboardPositionToggle"));
        // A release alone leaves the value alone; only the next press flips it back to false.
        Play(release);
        Assert.Equal(true, V("LeaderboardPositionToggle"));
        Play(press);
        Assert.Equal(false, V("LeaderboardPositionToggle"));

        Start();
        // The setting is changed after Start and before the first frame, and the fresh toggle then
        // reads true, the inverse of the false seen with the default.
        host.Plugin.Settings.IRacingOP_LeaderboardDefaultPositionFocus_0 = false;
        Play(Race.Frame());
        Assert.Equal(true, V("LeaderboardPositionToggle"));
    }

    [Fact]
    public void Refuel_button_fires_once_a_press_and_chat_actions_need_iRacing_running()
    {
        host.Plugin.Settings.Refuelbutton.Name = "Refuel";
        Play(Race.Frame());
        Wait(20);
        Play("{'Values': {'InputStatus.Refuel': true}}");
        Wait(20);
        // A second true frame without a release in between must not send another request, hence
        // exactly one "#fuel 8l".
        Play("{'Values': {'InputStatus.Refuel': true}}");
        Assert.Equal(1, Count("chat: #fuel 8l"));
        // With refuel on, the same button clears the fuel request.
        Wait(20);
        // The release clears the held state and dpFuelFill 1 turns refuel on, so the next press
        // sends the clearing command instead.
        Play("{'Values': {'InputStatus.Refuel': false}, 'Telemetry': {'dpFuelFill': 1}}");
        Wait(20);
        Play("{'Values': {'InputStatus.Refuel': true}}");
        Assert.Equal(1, Count("chat: #!fuel"));

        // With the game not running, neither action writes chat: no "#t" line appears and the
        // "#!fuel" count stays at the one from the button.
        Play("{'GameRunning': false}");
        host.PluginManager.TriggerAction("IRacingExtraProperties.Pit_Request_Tires_All");
        host.PluginManager.TriggerAction("IRacingExtraProperties.Pit_Toggle_Fuel(FuelCalc)");
        Assert.Equal(0, Count("chat: #t"));
        Assert.Equal(1, Count("chat: #!fuel"));
    }

    [Fact]
    public void Fuel_for_a_timed_race_before_lap_2_with_the_window_closed_and_in_gallons()
    {
        var frame = Race.Frame();
        frame["Telemetry"]["SessionLapsRemainEx"] = 32767;
        frame["Telemetry"]["SessionTimeRemain"] = 900;
        Play(frame);
        // 900 s at the 91 s best lap: fuel for 9.89 laps; 10.39 laps rounded is 10 left, 13 in all.
        Assert.Equal(900 / 91.0 * 2.5 - 9, (double)V("iRacing_FuelToAdd"), 3);
        Assert.Equal(10.0, V("iRacing_LapsRemaining"));
        Assert.Equal(13.0, V("iRacing_TotalLaps"));

        Start();
        frame = Race.Frame();
        // On lap 1 the fuel to add is not worked out and shows "N/A".
        frame["NewData"]["CurrentLap"] = 1;
        Play(frame);
        Assert.Equal("N/A", V("iRacing_FuelToAdd"));
        Assert.Equal(false, V("iRacing_PitWindowIsOpen"));

        Start();
        frame = Race.Frame();
        // With 95 of fuel aboard the window stays closed and the target type reads "Finish".
        frame["NewData"]["Fuel"] = 95;
        Play(frame);
        Assert.Equal(false, V("iRacing_PitWindowIsOpen"));
        Assert.Equal("Finish", V("iRacing_FuelPerLapTargetType"));

        Start();
        frame = Race.Frame();
        frame["NewData"]["FuelUnit"] = "Gallons";
        Play(frame);
        // One gallon's worth of margin instead of 1 l; the request is the amount in the unit, plus 1.
        Assert.Equal(6.22 * 2.5 - 10 + 0.264172, (double)V("iRacing_FuelToAdd"), 3);
        host.PluginManager.TriggerAction("IRacingExtraProperties.Pit_Request_Fuel(FuelCalc)");
        Assert.Equal(1, Count("chat: #fuel 23l"));
    }

    [Fact]
    public void Pit_distances_wrap_and_an_entry_is_learned_only_when_entering_while_moving_live()
    {
        Play(Race.Frame());
        Play("{'Telemetry': {'LapDistPct': 0.05}}");
        // 0.05 of a lap gives 200 m, so with the 4000 m lap used below the box sits at 0.10: at
        // 0.12 it is 0.02 × 4000 = 80 m behind, hence −80.
        Assert.Equal(200, (double)V("iRacing_DistanceToPitBox"), 1);
        Play("{'Telemetry': {'LapDistPct': 0.12}}");
        Assert.Equal(-80, (double)V("iRacing_DistanceToPitBox"), 1);

        // Each of these entries must be ignored: one in a replay, one made at 0 km/h. The null
        // result shows none was learned.
        Play("{'GameReplay': true, 'NewData': {'IsInPitLane': 1}, 'Telemetry': {'LapDistPct': 0.95}}");
        Play("{'GameReplay': false, 'NewData': {'IsInPitLane': 0}}");
        Play("{'NewData': {'SpeedKmh': 0}}");
        Play("{'NewData': {'IsInPitLane': 1}}");
        Play("{}");
        Assert.Null(V("iRacing_DistanceToPitEntry"));

        // A live entry at 80 km/h, with LapDistPct still 0.95, is the one learned, and the
        // assertion after Start shows it survives into the next run.
        Play("{'NewData': {'IsInPitLane': 0, 'SpeedKmh': 80}}");
        Play("{'NewData': {'IsInPitLane': 1}}");
        Start();
        Play(Race.Frame());
        Assert.Equal((0.95 - 0.78) * 4000, (double)V("iRacing_DistanceToPitEntry"), 1);
    }

    [Fact]
    public void A_sector_spoilt_by_a_furled_flag_an_incident_or_a_reset_is_zero_and_sets_no_best()
    {
        // Each spoiler is tried in a fresh run, landing between the frame at 0.02 and the crossing
        // of 0.34, so sector 1 gets neither a last time nor a best.
        foreach (var spoil in new[] { "{'Telemetry': {'SessionFlags': 'furled'}}", "{'Telemetry': {'PlayerCarTeamIncidentCount': 1}}", "{'Telemetry': {'EnterExitReset': 1}}" })
        {
            Start();
            Play(Race.Frame());
            Play("{'Telemetry': {'SessionTime': 602.0, 'LapDistPct': 0.02}}");
            Play(spoil);
            Play("{'Telemetry': {'SessionTime': 632.0, 'LapDistPct': 0.34}}");
            Assert.Equal(TimeSpan.Zero, V("Sector_01_LastTime"));
            Assert.Equal(TimeSpan.Zero, V("Sector_01_BestTime"));
        }
    }

    [Fact]
    public void Sector_bests_and_the_optimal_lap_over_two_laps()
    {
        Play(Race.Frame());
        // Frames 30 s apart cross 0.34 and 0.67 and then wrap past the line to 0.01, completing
        // one full lap of three sectors.
        foreach (var (time, pct) in new[] { (602.0, 0.02), (632.0, 0.34), (662.0, 0.67), (692.0, 0.01) })
            Play($"{{'Telemetry': {{'SessionTime': {time}, 'LapDistPct': {pct}}}}}");
        // Read before the second lap's sector 1 so it holds the first lap's time.
        var firstLap = (TimeSpan)V("Sector_01_LastTime");
        Play("{'Telemetry': {'SessionTime': 720.0, 'LapDistPct': 0.34}}");
        var best = Enumerable.Range(1, 3).Select(i => (TimeSpan)V($"Sector_{i:00}_BestTime")).ToArray();
        Assert.Equal(28.034, best[0].TotalSeconds, 2);
        // The assertion fixes the sign: the delta equals the best minus the first lap's sector
        // time, so a slower first lap shows as negative.
        Assert.Equal(firstLap - best[0], -(TimeSpan)V("Sector_01_DeltaLastToBest"));
        // The optimal lap is exactly the sum of the three sector bests, about 88.09 s here.
        Assert.Equal(best[0] + best[1] + best[2], V("OptimalLapTime"));
        Assert.Equal(88.09, best.Sum(b => b.TotalSeconds), 1);
    }

    [Fact]
    public void An_incident_spoils_the_lap_and_the_best_clean_lap_is_kept()
    {
        Play(Race.Frame());
        Play("{'NewData': {'LastLapTime': '00:01:30.500'}}");
        // The incident comes after the 1:30.5 lap has been recorded, so it spoils the lap under
        // way.
        Play("{'Telemetry': {'PlayerCarTeamIncidentCount': 2}}");
        Assert.Equal(false, V("iRacing_Player_CurrentLapIsClean"));
        // The 1:29 lap is the spoiled one, so the faster time is not taken and the best clean lap
        // stays 1:30.5; the empty frame after it shows the new lap counted as clean again.
        Play("{'NewData': {'LastLapTime': '00:01:29'}}");
        Play("{}");
        Assert.Equal(TimeSpan.Parse("00:01:30.500"), V("iRacing_Player_SessionBestCleanLapTime"));
        Assert.Equal(true, V("iRacing_Player_CurrentLapIsClean"));
    }

    [Fact]
    public void Acceleration_is_not_timed_from_a_rolling_start()
    {
        Play(Race.Frame());
        // The first moving frame is already at 50 km/h, so reaching 120 km/h 100 ms later gives no
        // 0–100 time and the value stays 0.
        Play("{'NewData': {'SpeedKmh': 50}}");
        Wait(100);
        Play("{'NewData': {'SpeedKmh': 120}}");
        Assert.Equal(0, V("iRacing_Last0to100KphTime"));
    }

    [Fact]
    public void Two_class_race_live_positions_gains_strength_estimate_and_interval()
    {
        host.Plugin.Settings.DisplayLiveClassPosition = true;
        // Car 5, last on the grid of the player's class, runs ahead of car 1 on the same lap.
        var frame = Race.Frame(cars: 6, player: 3, classes: 2);
        frame["NewData"]["Opponents"][5]["TrackPositionPercent"] = 0.85;
        frame["Telemetry"]["CarIdxLapDistPct"][5] = 0.85;
        frame["Telemetry"]["CarIdxEstTime"][5] = 0.85 * 90;
        Play(frame);
        Wait(1100);
        Play("{}");
        // Car 5 at 0.85 leads its class ahead of cars 1 and 3 on the same lap, and also leads the
        // overall board.
        Assert.Equal(new[] { "Driver 5", "Driver 1", "Driver 3" }, Enumerable.Range(0, 3).Select(i => V($"iRacing_ClassLeaderboard_Driver_{i:00}_Name")));
        Assert.Equal("Driver 5", V("iRacing_Leaderboard_Driver_00_Name"));
        Assert.Equal(3, V("iRacing_Player_PositionInClass"));
        // Qualified 3rd, 1st and 2nd in class.
        Assert.Equal(new[] { "=", "+1", "-1" }, Enumerable.Range(0, 3).Select(i => V($"iRacing_ClassLeaderboard_Driver_{i:00}_PositionGain")));
        Assert.Equal(2294.0, V("iRacing_Class_SOF"));
        // The lowest rating leads the class and gains; the highest runs last and loses.
        Assert.StartsWith("-", (string)V("iRacing_ClassLeaderboard_Driver_00_iRGainEstimation"));
        Assert.StartsWith("+", (string)V("iRacing_ClassLeaderboard_Driver_01_iRGainEstimation"));
        // 0.07 and 0.11 of a 90 s lap behind the class leader: 3.6 s to the car ahead.
        Assert.Equal(6.3, (double)V("iRacing_ClassLeaderboard_Driver_01_Interval"), 1);
        // 0.11 × 90 = 9.9 s behind the leader less car 1's 0.07 × 90 = 6.3 s gives 3.6 s.
        Assert.Equal(3.6, (double)V("iRacing_ClassLeaderboard_Driver_02_Interval"), 1);
    }

    [Fact]
    public void Two_class_race_lapped_interval_relative_in_class_gaps_and_non_relative_gap_colours()
    {
        // The other class (cars 0, 2, 4) laps in 100 s; its car 4 runs 2.53 laps behind car 0.
        var frame = Race.Frame(cars: 6, player: 3, classes: 2);
        foreach (var i in new[] { 0, 2, 4 })
            frame["SessionData"]["DriverInfo"]["Drivers"][i]["CarClassEstLapTime"] = 100;
        frame["NewData"]["Opponents"][4]["CurrentLap"] = 1;
        frame["NewData"]["Opponents"][4]["TrackPositionPercent"] = 0.27;
        frame["Telemetry"]["CarIdxLapDistPct"][4] = 0.27;
        frame["Telemetry"]["CarIdxEstTime"][4] = 27;
        Play(frame);
        Wait(1100);
        Play("{}");
        // 2 whole laps of 100 s and 45 s into the lap, less car 2's 3.6 s.
        Assert.Equal(241.4, (double)V("iRacing_Leaderboard_Driver_05_Interval"), 1);
        // The relative shows the player's class: car 1 ahead and car 5 behind, 3.6 s each.
        Assert.Equal("Driver 1", V("RLB_Ahead_Name_01"));
        // Gaps are formatted strings; ahead is positive and behind carries a minus sign.
        Assert.Equal("3.6", V("RLB_Ahead_RelativeGapToPlayer_01"));
        Assert.Equal("-3.6", V("RLB_Behind_RelativeGapToPlayer_01"));

        // Car 5 closes in while car 1 keeps its gap, once the player's first position change
        // no longer hides the colours.
        Wait(600);
        // Car 5 moves from 0.85 to 0.71, nearer the player, while car 1's position is left
        // unchanged.
        frame["NewData"]["Opponents"][5]["TrackPositionPercent"] = 0.71;
        frame["Telemetry"]["CarIdxLapDistPct"][5] = 0.71;
        frame["Telemetry"]["CarIdxEstTime"][5] = 0.71 * 90;
        Play(frame);
        Assert.Equal("Transparent", V("iRacing_NonRelativeDriverAheadInClass_00_GapToPlayerColor"));
        // The closing car gets a colour string instead of "Transparent".
        Assert.Equal("#FFB40800", V("iRacing_NonRelativeDriverBehindInClass_00_GapToPlayerColor"));
    }

    [Fact]
    public void Full_and_class_rows_follow_positions_worked_out_between_two_10_FPS_passes()
    {
        var frame = Race.Frame();
        Play(frame);
        // The player passes car 0 on a 10 FPS pass, a 1 FPS pass alone orders the cars again,
        // and the next 10 FPS pass fills the rows.
        Wait(960);
        frame["NewData"]["Opponents"][1]["TrackPositionPercent"] = 0.82;
        // The frame is played again with opponent 1 moved to 0.82 and "Updates" set to 1.
        frame["Updates"] = 1;
        Play(frame);
        Wait(70);
        Play("{}");
        Wait(110);
        Play("{}");
        // Driver 1 heads both the full and the class rows only after the later passes, not on the
        // frame that moved it.
        Assert.Equal("Driver 1", V("iRacing_Leaderboard_Driver_00_Name"));
        Assert.Equal("Driver 1", V("iRacing_ClassLeaderboard_Driver_00_Name"));
    }

    [Fact]
    public void Short_leaderboard_keeps_the_top_five_and_a_window_around_a_player_below_P13()
    {
        host.Plugin.Settings.IRacingOP_LeaderboardDefaultPositionFocus_0 = false;
        Play(Race.Frame(cars: 24, player: 17));
        // Slots 1–5 hold the top five, Drivers 0 to 4, so slot 5 is Driver 4.
        Assert.Equal("Driver 4", V("SLB_Name_05"));
        // The window then runs from Driver 9 in slot 6 to Driver 23 in slot 20, fifteen slots,
        // with the player, Driver 17, in slot 14: 9 + (14 − 6) = 17.
        Assert.Equal("Driver 9", V("SLB_Name_06"));
        Assert.Equal("Driver 17", V("SLB_Name_14"));
        Assert.Equal("Driver 23", V("SLB_Name_20"));
        Assert.Equal(true, V("SLB_Top15DividerVisible"));
    }

    [Fact]
    public void Dash_pages_wrap_at_both_ends_and_skip_disabled_pages()
    {
        host.Plugin.Settings.USDFIPageEnabled2 = false;
        Play(Race.Frame());
        // With page 2 disabled, ActionB from page 1 wraps to page 10, ActionA from 10 wraps to 1,
        // and ActionA from 1 skips to 3.
        Play("{'Inputs': ['ActionB']}");
        Assert.Equal(10, V("USDFIDashCurrentPage"));
        Play("{'Inputs': ['ActionA']}");
        Assert.Equal(1, V("USDFIDashCurrentPage"));
        Play("{'Inputs': ['ActionA']}");
        Assert.Equal(3, V("USDFIDashCurrentPage"));

        // Another game stopped before the first iRacing frame.
        Start();
        Play("{'GameRunning': true}");
        Play("{'GameRunning': false}");
        Play(Race.Frame());
        Play("{'Inputs': ['ActionA']}");
        // After another game's start and stop, paging still works and ActionA from page 1 lands on
        // page 2.
        Assert.Equal(2, V("USDFIDashCurrentPage"));
    }

    [Fact]
    public void Older_plugin_reads_green_after_other_flags_red_as_a_word_and_yellow_not_from_yellowWaving()
    {
        Play(Race.Frame());
        // A combined flag string sets both white and green.
        Play("{'Telemetry': {'SessionFlags': 'white, green'}}");
        Assert.Equal(true, Old("iRacing_Flags_White"));
        Assert.Equal(true, Old("iRacing_Flags_Green"));
        Play("{'Telemetry': {'SessionFlags': 'checkered'}}");
        // Checkered alone leaves red false; only the word "red" sets it.
        Assert.Equal(false, Old("iRacing_Flags_Red"));
        Play("{'Telemetry': {'SessionFlags': 'red'}}");
        Assert.Equal(true, Old("iRacing_Flags_Red"));
        Play("{'Telemetry': {'SessionFlags': 'green'}}");
        Assert.Equal(true, Old("iRacing_Flags_Green"));
        Play("{'Telemetry': {'SessionFlags': 'yellowWaving'}}");
        // "yellowWaving" sets only the waving flag, not the plain yellow one.
        Assert.Equal(false, Old("iRacing_Flags_Yellow"));
        Assert.Equal(true, Old("iRacing_Flags_Yellowwaving"));
    }

    [Fact]
    public void Older_plugin_counts_push_to_pass_down_in_a_race_up_outside_and_is_off_outside_Road()
    {
        Play(Race.Frame());
        Play("{'Telemetry': {'PushToPass': true}}");
        // In the race a press counts down to 9 and is active until throttle drops to 50.
        Assert.Equal(9, Old("iRacing_PushToPassCount"));
        Assert.Equal(true, Old("iRacing_PushToPassActive"));
        Play("{'NewData': {'Throttle': 50}}");
        Assert.Equal(false, Old("iRacing_PushToPassActive"));

        Play("{'NewData': {'SessionTypeName': 'Practice', 'Throttle': 100}, 'Telemetry': {'PushToPass': false}}");
        Play("{'Telemetry': {'PushToPass': true}}");
        // In practice the same press counts up to 1.
        Assert.Equal(1, Old("iRacing_PushToPassCount"));
        Assert.Equal(true, Old("iRacing_PushToPassActive"));

        Play("{'SessionData': {'WeekendInfo': {'Category': 'Oval'}}}");
        // An Oval category turns push to pass off: the count reads "Off" and it is not allowed.
        Assert.Equal("Off", Old("iRacing_PushToPassCount"));
        Assert.Equal(false, Old("iRacing_PushToPassAllowed"));
    }

    [Fact]
    public void Older_plugin_clears_the_slot_of_a_car_that_left()
    {
        Play(Race.Frame());
        Assert.Equal("Driver 0", Old("iRacing_DriverAhead_00_Name"));
        // An empty list of cars ahead clears slot 0's name to an empty string instead of keeping
        // Driver 0.
        Play("{'NewData': {'OpponentsAheadOnTrack': []}}");
        Assert.Equal("", Old("iRacing_DriverAhead_00_Name"));
    }

    [Fact]
    public void Settings_written_at_End_are_read_back_by_the_next_Init()
    {
        host.Plugin.Settings.LBBackgroundOpacity = 40;
        host.Plugin.Settings.Refuelbutton.Name = "Refuel";
        // End is called before Start, so the next run reads these values back, both on the layout
        // property and on the settings object.
        host.End();
        Start();
        Play(Race.Frame());
        Assert.Equal(40, V("iRacing_LeaderboardLayout_BackgroundOpacity"));
        Assert.Equal("Refuel", host.Plugin.Settings.Refuelbutton.Name);
    }
}
