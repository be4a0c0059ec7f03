// Stand-in for SimHub's game data types that the plugins read. It is not SimHub's code: plain
// data that a host fills for each update, and the lap-time format a dash shows.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GameReaderCommon
{
    /// <summary>
    /// GameData pairs this update's status (NewData) with the one before it (OldData); every member
    /// is a settable property with no checks, and ToShortForm is the only code with logic.
    /// </summary>
    public class GameData
    {
        public string GameName { get; set; }
        public bool GameRunning { get; set; }
        public bool GameReplay { get; set; }
        public StatusDataBase NewData { get; set; }
        public StatusDataBase OldData { get; set; }
    }

    public class StatusDataBase
    {
        // The game's own sample (for iRacing an IRacingReader.DataSampleEx); set by the host.
        [JsonIgnore]
        public object RawData { get; set; }

        public object GetRawDataObject() => RawData;

        public List<Opponent> Opponents { get; set; } = new List<Opponent>();
        public List<Opponent> OpponentsPlayerClass { get; set; } = new List<Opponent>();
        public List<Opponent> OpponentsAheadOnTrack { get; set; } = new List<Opponent>();
        public List<Opponent> OpponentsBehindOnTrack { get; set; } = new List<Opponent>();
        public List<Opponent> OpponentsAheadOnTrackPlayerClass { get; set; } = new List<Opponent>();
        public List<Opponent> OpponentsBehindOnTrackPlayerClass { get; set; } = new List<Opponent>();
        public string SessionTypeName { get; set; }
        public string TrackName { get; set; }
        public double TrackLength { get; set; }
        public int IsInPitLane { get; set; }
        public int IsInPit { get; set; }
        public int CurrentLap { get; set; }
        public int TotalLaps { get; set; }
        public TimeSpan LastLapTime { get; set; }
        public TimeSpan BestLapTime { get; set; }
        public TimeSpan CurrentLapTime { get; set; }
        public double SpeedKmh { get; set; }
        public double Throttle { get; set; }
        public double Handbrake { get; set; }
        public double Fuel { get; set; }
        public double MaxFuel { get; set; }
        public string FuelUnit { get; set; }
        public double RoadTemperature { get; set; }
        public double AirTemperature { get; set; }
        public string CarModel { get; set; }
        public string PlayerName { get; set; }
    }

    public class Opponent
    {
        public TimeSpan BestLapTime { get; set; }
        public string CarName { get; set; }
        public string CarNumber { get; set; }
        public int CurrentLap { get; set; }
        public double? GaptoPlayer { get; set; }
        public long? IRacing_IRating { get; set; }
        public string Initials { get; set; }
        public bool IsCarInPit { get; set; }
        public bool IsCarInPitLane { get; set; }
        public bool IsConnected { get; set; }
        public TimeSpan LastLapTime { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public int PositionInClass { get; set; }
        public double? RelativeDistanceToPlayer { get; set; }
        public double? RelativeGapToPlayer { get; set; }
        public double? Speed { get; set; }
        public double? TrackPositionPercent { get; set; }
    }

    public static class Extensions
    {
        // A lap time as a dash shows it: 83.456 s gives "1:23.456". A zero time (no lap yet)
        // gives "" unless emptyWhenZero is false.
        public static string ToShortForm(this TimeSpan time, bool emptyWhenZero = true)
        {
            if (emptyWhenZero && time == TimeSpan.Zero) return "";
            // TotalMinutes is truncated, so whole hours stay in the minutes: 3725.5 s gives
            // "62:05.500", with seconds and milliseconds zero-padded.
            return $"{(int)time.TotalMinutes}:{time:ss\\.fff}";
        }
    }
}
