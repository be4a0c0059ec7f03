/*
 * Builds the test data and the per-test setup. Race.Frame returns one JSON frame whose keys follow
 * the stub types: SimHub game data, iRacing telemetry, session info and host values. Tests then
 * play smaller patches on top of it. PluginTest gives each test a new host, redirects the console
 * into Output, and removes settings and learned pit-point files before and after the test. Tests
 * run one at a time because Console.SetOut and those files are shared by the whole process.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Frames of a race in progress on lap 3 at a 4000 m track, built for the tests: car i (CarIdx i,
// number i + 1, "Driver i") runs P(i + 1) at 0.80 - 0.02 i of the lap, in class i % classes;
// the player is car `player` at 150 km/h with 10 l of fuel.
public static class Race
{
    /// <summary>
    /// With the defaults of 3 cars and player 1, the cars sit at 0.80, 0.78 and 0.76, with the
    /// player between Driver 0 ahead and Driver 2 behind. With more than one class, cars share
    /// classes by index modulo classes, so with 2 classes cars 0 and 2 are in class 0.
    /// </summary>
    public static JObject Frame(int cars = 3, int player = 1, int classes = 1)
    {
        // Rounding to four places keeps binary floating-point error out of the frame, so test
        // arithmetic on values such as 0.78 or 0.74 matches exactly.
        Func<int, double> pct = i => Math.Round(0.80 - 0.02 * i, 4);
        var all = Enumerable.Range(0, cars).ToArray();
        // Relative distance is negative for a car ahead: Driver 0 against player 1 gives (0.80 -
        // 0.78) × -4000 = -80 m. The gap (0.78 - 0.80) × 90 = -1.8 s uses a 90 s lap.
        // PositionInClass uses integer division, so with 2 classes cars 0 and 1 are both P1 in
        // their classes.
        Func<int, JObject> opponent = i => new JObject
        {
            ["Name"] = "Driver " + i, ["CarNumber"] = (i + 1).ToString(), ["Initials"] = "D" + i, ["CarName"] = "Car " + i % classes,
            ["IRacing_IRating"] = 2000 + 100 * i, ["Position"] = i + 1, ["PositionInClass"] = i / classes + 1,
            ["CurrentLap"] = 3, ["TrackPositionPercent"] = pct(i), ["IsConnected"] = true, ["Speed"] = 150,
            ["RelativeDistanceToPlayer"] = (pct(i) - pct(player)) * -4000, ["RelativeGapToPlayer"] = (pct(player) - pct(i)) * 90,
            ["LastLapTime"] = TimeSpan.FromSeconds(92 + i).ToString(), ["BestLapTime"] = TimeSpan.FromSeconds(91 + i).ToString(),
        };
        // Lists keep car-index order, which is also position order here.
        Func<Func<int, bool>, JArray> list = which => new JArray(all.Where(which).Select(opponent));
        // A car is in the player's class when its index modulo classes matches the player's.
        Func<int, bool> inClass = i => i % classes == player % classes;
        // The ahead-on-track lists are reversed so the nearest car comes first: player 2 of 5
        // gives Driver 1, then Driver 0. SessionNum 1 points at the second session, the race. The
        // first session lists ResultsPositions in reverse, with ClassPosition counting later cars
        // of the same class, so cars 0 and 1 of 3 get 2 and 1. The pit box sits at 0.1 of the lap,
        // and the sectors start at 0, 0.33 and 0.66.
        return new JObject
        {
            ["GameName"] = "IRacing", ["GameRunning"] = true, ["GameReplay"] = false, ["Updates"] = 2,
            ["AllTimeBest"] = "00:01:30",
            ["Values"] = new JObject
            {
                ["PersistantTrackerPlugin.AllTimeBest"] = "00:01:30",
                ["DataCorePlugin.Computed.Fuel_LitersPerLap"] = 2.5,
                ["DataCorePlugin.Computed.Fuel_LastLapConsumption"] = 2.6,
                ["DataCorePlugin.Computed.Fuel_RemainingLaps"] = 3.6,
            },
            ["NewData"] = new JObject
            {
                ["SessionTypeName"] = "Race", ["TrackName"] = "test track", ["TrackLength"] = 4000, ["PlayerName"] = "Driver " + player,
                ["IsInPitLane"] = 0, ["IsInPit"] = 0, ["CurrentLap"] = 3, ["TotalLaps"] = 10, ["SpeedKmh"] = 150, ["Throttle"] = 100,
                ["Fuel"] = 10, ["MaxFuel"] = 100, ["FuelUnit"] = "Liters", ["RoadTemperature"] = 30, ["AirTemperature"] = 20,
                ["LastLapTime"] = "00:01:32", ["BestLapTime"] = "00:01:31",
                ["Opponents"] = list(i => true),
                ["OpponentsPlayerClass"] = list(inClass),
                ["OpponentsAheadOnTrack"] = new JArray(all.Where(i => i < player).Reverse().Select(opponent)),
                ["OpponentsBehindOnTrack"] = list(i => i > player),
                ["OpponentsAheadOnTrackPlayerClass"] = new JArray(all.Where(i => i < player && inClass(i)).Reverse().Select(opponent)),
                ["OpponentsBehindOnTrackPlayerClass"] = list(i => i > player && inClass(i)),
            },
            ["SessionData"] = new JObject
            {
                ["InfoUpdate"] = 1,
                ["WeekendInfo"] = new JObject { ["Category"] = "Road", ["TrackPitSpeedLimit"] = "60.00 kph" },
                ["SessionInfo"] = new JObject
                {
                    ["Sessions"] = new JArray(
                        new JObject
                        {
                            ["SessionType"] = "Lone Qualify",
                            ["ResultsPositions"] = new JArray(all.Select(i => new JObject
                            { ["CarIdx"] = i, ["Position"] = cars - i, ["ClassPosition"] = all.Count(j => j > i && j % classes == i % classes) })),
                        },
                        new JObject { ["SessionType"] = "Race", ["IsLimitedSessionLaps"] = true, ["ResultsNumLeadChanges"] = 2 }),
                },
                ["DriverInfo"] = new JObject
                {
                    ["DriverPitTrkPct"] = 0.1, ["DriverCarFuelKgPerLtr"] = 0.75, ["DriverCarEstLapTime"] = 90,
                    ["Drivers"] = new JArray(all.Select(i => new JObject
                    {
                        ["CarIdx"] = i, ["UserName"] = "Driver " + i, ["AbbrevName"] = "D., " + i, ["TeamName"] = "Team " + i,
                        ["CarNumber"] = (i + 1).ToString(), ["CarScreenName"] = "Car " + i % classes, ["CarClassID"] = 100 + i % classes,
                        ["CarClassShortName"] = "C" + i % classes, ["CarClassColor"] = "0xff000" + i % classes, ["CarClassEstLapTime"] = 90,
                        ["IRating"] = 2000 + 100 * i, ["LicString"] = "B 2.50", ["LicColor"] = "0x00c702", ["ClubName"] = "Club",
                    })),
                },
                ["SplitTimeInfo"] = new JObject
                {
                    ["Sectors"] = new JArray(new JObject { ["SectorNum"] = 0, ["SectorStartPct"] = 0 },
                        new JObject { ["SectorNum"] = 1, ["SectorStartPct"] = 0.33 }, new JObject { ["SectorNum"] = 2, ["SectorStartPct"] = 0.66 }),
                },
            },
            ["Telemetry"] = new JObject
            {
                ["SessionNum"] = 1, ["SessionState"] = 4, ["SessionFlags"] = "green", ["SessionTime"] = 600.0, ["EnterExitReset"] = 2,
                ["LapDistPct"] = pct(player), ["PlayerCarTeamIncidentCount"] = 0, ["SessionTimeRemain"] = 604800, ["SessionLapsRemainEx"] = 7,
                ["PitsOpen"] = true, ["dpFuelFill"] = 0, ["PitSvFuel"] = 0,
                ["CarIdxTrackSurface"] = new JArray(all.Select(i => 3)), ["CarIdxEstTime"] = new JArray(all.Select(i => pct(i) * 90)),
                ["CarIdxLapDistPct"] = new JArray(all.Select(pct)), ["CarIdxP2P_Count"] = new JArray(all.Select(i => 5)),
                ["CarIdxP2P_Status"] = new JArray(all.Select(i => false)),
            },
        };
    }
}

// A fresh host, PluginManager and both plugins per test, with no settings or learned pit points
// left from another test; chat and log lines are collected in Output.
public abstract class PluginTest : IDisposable
{
    /// <summary>
    /// Replaced by each Start, so a test that calls Start again drops the earlier host and its
    /// plugins.
    /// </summary>
    protected Host host;
    protected readonly StringWriter Output = new StringWriter();
    /// <summary>
    /// Holds the console from before the redirection; Dispose puts it back so the runner writes to
    /// it again.
    /// </summary>
    private readonly TextWriter console = Console.Out;

    /// <summary>
    /// The invariant culture makes numbers format and parse with a dot, which string asserts such
    /// as "+2.5" rely on. Files are deleted before the first host starts, so its Init reads default
    /// settings rather than ones saved by an earlier test.
    /// </summary>
    protected PluginTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        DeleteFiles();
        Console.SetOut(Output);
        Start();
    }

    /// <summary>
    /// hostValues is JSON for the Host, such as a SimHub version or AAA.LogPluginPerformance.
    /// </summary>
    protected void Start(string hostValues = "{}")
    {
        host = new Host(JObject.Parse(hostValues)) { RealTime = false };
    }

    public void Dispose()
    {
        Console.SetOut(console);
        DeleteFiles();
    }

    /// <summary>
    /// Removes JSON files in the base directory whose path contains "pitE", where learned pit
    /// points are kept, and the whole PluginsData tree that SaveCommonSettings writes into.
    /// </summary>
    public static void DeleteFiles()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        foreach (var file in Directory.GetFiles(dir, "*.json").Where(f => f.Contains("pitE")))
            File.Delete(file);
        if (Directory.Exists(Path.Combine(dir, "PluginsData")))
            Directory.Delete(Path.Combine(dir, "PluginsData"), true);
    }

    protected void Play(JObject frame) => host.Play(frame);

    // Single quotes are fine: {'NewData': {'SpeedKmh': 0}}
    protected void Play(string frame) => host.Play(JObject.Parse(frame));

    /// <summary>
    /// The stub keys properties by plugin type name and property name, so this prefix reads the
    /// newer plugin's values.
    /// </summary>
    protected object V(string name) => host.Value("IRacingExtraProperties." + name);

    protected object Old(string name) => host.Value("iRacingExtraProperties." + name);

    /// <summary>
    /// A real sleep, for the tests that time stops, stints and acceleration by the wall clock.
    /// </summary>
    protected static void Wait(int ms) => Thread.Sleep(ms);
}
