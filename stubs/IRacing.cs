// Stand-in for the parts of iRacing's data reader and of iRacing itself that the plugins call.
// It is not their code: a telemetry sample is a dictionary of named values (its typed members
// read the same entries), the session info is plain data, and the chat bridge prints the line
// it would type into the iRacing window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IRacingReader
{
    public class DataSampleEx
    {
        public iRacingSDK.Telemetry Telemetry { get; set; } = new iRacingSDK.Telemetry();
        public iRacingSDK.SessionData SessionData { get; set; } = new iRacingSDK.SessionData();
    }
}

namespace iRacingSDK
{
    [Flags]
    public enum SessionFlags
    {
        checkered = 1 << 0, white = 1 << 1, green = 1 << 2, yellow = 1 << 3, red = 1 << 4, blue = 1 << 5,
        debris = 1 << 6, crossed = 1 << 7, yellowWaving = 1 << 8, oneLapToGreen = 1 << 9, greenHeld = 1 << 10,
        tenToGo = 1 << 11, fiveToGo = 1 << 12, randomWaving = 1 << 13, caution = 1 << 14, cautionWaving = 1 << 15,
        black = 1 << 16, disqualify = 1 << 17, servicible = 1 << 18, furled = 1 << 19, repair = 1 << 20,
        startHidden = 1 << 21, startReady = 1 << 22, startSet = 1 << 23, startGo = 1 << 24,
    }

    // One telemetry sample: iRacing's variables by name. Whole numbers may stand where the
    // typed members give floating-point values; CarIdx arrays are indexed by car index.
    public class Telemetry : Dictionary<string, object>
    {
        private object Entry(string name) => TryGetValue(name, out var value) ? value : null;

        private T[] Array<T>(string name) =>
            ((IEnumerable)Entry(name) ?? new T[0]).Cast<object>().Select(v => (T)Convert.ChangeType(v, typeof(T))).ToArray();

        public int SessionNum => Convert.ToInt32(Entry("SessionNum"));
        // Names or a number; prints as iRacing's flag names, e.g. "green, yellowWaving".
        public SessionFlags SessionFlags => (SessionFlags)Enum.Parse(typeof(SessionFlags), Convert.ToString(Entry("SessionFlags") ?? 0));
        public float LapDistPct => Convert.ToSingle(Entry("LapDistPct"));
        public double SessionTime => Convert.ToDouble(Entry("SessionTime"));
        public int[] CarIdxTrackSurface => Array<int>("CarIdxTrackSurface");
        public float[] CarIdxEstTime => Array<float>("CarIdxEstTime");
        public float[] CarIdxLapDistPct => Array<float>("CarIdxLapDistPct");
        public float PitSvFuel => Convert.ToSingle(Entry("PitSvFuel"));
        public bool UnderPaceCar => Convert.ToBoolean(Entry("UnderPaceCar"));
    }

    public class SessionData
    {
        public int InfoUpdate { get; set; }
        public _WeekendInfo WeekendInfo { get; set; } = new _WeekendInfo();
        public _SessionInfo SessionInfo { get; set; } = new _SessionInfo();
        public _DriverInfo DriverInfo { get; set; } = new _DriverInfo();
        public _SplitTimeInfo SplitTimeInfo { get; set; } = new _SplitTimeInfo();

        public class _WeekendInfo
        {
            public string Category { get; set; } = "";
            public string TrackPitSpeedLimit { get; set; } = "0 kph";
        }

        public class _SessionInfo
        {
            public _Sessions[] Sessions { get; set; } = new _Sessions[0];

            public class _Sessions
            {
                public string SessionType { get; set; } = "";
                public bool IsLimitedSessionLaps { get; set; }
                public bool IsLimitedTime { get; set; }
                public long ResultsNumLeadChanges { get; set; }
                public long ResultsNumCautionFlags { get; set; }
                public long ResultsNumCautionLaps { get; set; }
                public string SessionTrackRubberState { get; set; } = "";
                public _ResultsPositions[] ResultsPositions { get; set; } = new _ResultsPositions[0];

                public class _ResultsPositions
                {
                    public long CarIdx { get; set; }
                    public long Position { get; set; }
                    public long ClassPosition { get; set; }
                }
            }
        }

        public class _DriverInfo
        {
            public double DriverPitTrkPct { get; set; }
            public double DriverCarFuelKgPerLtr { get; set; }
            public double DriverCarEstLapTime { get; set; }
            // Listed in car-index order, so Drivers[n] is the car whose CarIdx is n.
            public _Drivers[] Drivers { get; set; } = new _Drivers[0];
            public _Drivers[] CompetingDrivers => Drivers;

            public class _Drivers
            {
                public long CarIdx { get; set; }
                public string UserName { get; set; } = "";
                public string AbbrevName { get; set; } = "";
                public string TeamName { get; set; } = "";
                public string CarNumber { get; set; } = "";
                public string CarScreenName { get; set; } = "";
                public long CarIsAI { get; set; }
                public long CarClassID { get; set; }
                public string CarClassShortName { get; set; } = "";
                public string CarClassColor { get; set; } = "0xffffff";
                public double CarClassEstLapTime { get; set; }
                public long IRating { get; set; }
                public string LicString { get; set; } = "R 0.00";
                public string LicColor { get; set; } = "";
                public string ClubName { get; set; } = "";
            }
        }

        public class _SplitTimeInfo
        {
            public _Sectors[] Sectors { get; set; } = new _Sectors[0];

            public class _Sectors
            {
                public long SectorNum { get; set; }
                public double SectorStartPct { get; set; }
            }
        }
    }
}

namespace iRacingSDK.Support
{
    public static class WindowHook
    {
        // The real bridge types the line into the iRacing window's chat; here it is printed.
        public static void SendToChat(string message) => Console.WriteLine("chat: " + message);
    }
}
