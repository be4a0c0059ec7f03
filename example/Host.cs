// The example host: a stand-in for SimHub's part, not SimHub's code. It creates both plugins,
// feeds them frames of iRacing and SimHub data at SimHub's pace, raises the host's events,
// triggers actions, and reads back what the plugins publish.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GameReaderCommon;
using IRacingReader;
using iRacingSDK;
using Newtonsoft.Json.Linq;
using SimHub.Plugins;
using SimHub.Plugins.Configuration;
using SimHub.Plugins.DataPlugins.PersistantTracker;
using Zenmetix.iRacingExtraProperties;

public class Host
{
    // Keys of a frame that are about that frame alone and do not carry over to the next one.
    private static readonly string[] FrameOnly = { "Inputs", "Actions", "Updates", "Print" };

    public readonly PluginManager PluginManager = new PluginManager();
    public readonly IRacingExtraProperties Plugin = new IRacingExtraProperties();
    public readonly iRacingExtraProperties OlderPlugin = new iRacingExtraProperties();
    // Plays each update about 1/60 s after the one before, as SimHub does.
    public bool RealTime = true;

    private readonly JObject state = new JObject();
    private StatusDataBase previous;
    private bool running;

    // Host values read at Init (AAA.ShowAllProps, AAA.LogPluginPerformance, ...) and the SimHub
    // version it reports ("SimHubVersion").
    public Host(JObject hostValues)
    {
        foreach (var value in hostValues?.Properties() ?? Enumerable.Empty<JProperty>())
        {
            if (value.Name == "SimHubVersion") SimHubVersion.CurrentVersion = (string)value.Value;
            else PluginManager.SetHostValue(value.Name, value.Value.ToObject<object>());
        }
        foreach (IPlugin plugin in new IPlugin[] { Plugin, OlderPlugin })
        {
            plugin.PluginManager = PluginManager;
            plugin.Init(PluginManager);
        }
    }

    // Merges the frame into what the frames before it gave, then plays it.
    public void Play(JObject frame)
    {
        state.Merge(frame, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
        var data = new GameData
        {
            GameName = (string)state["GameName"],
            GameRunning = (bool?)state["GameRunning"] ?? false,
            GameReplay = (bool?)state["GameReplay"] ?? false,
            NewData = state["NewData"]?.ToObject<StatusDataBase>(),
        };
        if (data.NewData != null)
        {
            var sample = new DataSampleEx { SessionData = state["SessionData"]?.ToObject<SessionData>() ?? new SessionData() };
            foreach (var entry in (state["Telemetry"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                sample.Telemetry[entry.Name] = TelemetryValue(entry.Value);
            data.NewData.RawData = sample;
            PluginManager.SetHostValue("DataCorePlugin.GameData.SpeedKmh", data.NewData.SpeedKmh);
            PluginManager.SetHostValue("DataCorePlugin.GameData.Speedmph", data.NewData.SpeedKmh / 1.609344);
            foreach (SessionFlags flag in Enum.GetValues(typeof(SessionFlags)))
                PluginManager.SetHostValue("DataCorePlugin.GameRawData.Telemetry.SessionFlagsDetails.Is" + flag, sample.Telemetry.SessionFlags.HasFlag(flag));
        }
        foreach (var value in (state["Values"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
            PluginManager.SetHostValue(value.Name, value.Value.ToObject<object>());
        if (state["AllTimeBest"] != null)
            PersistantTrackerPlugin.AllTimeBestRecord.LapTime = TimeSpan.Parse((string)state["AllTimeBest"]);

        if (data.GameRunning != running)
        {
            running = data.GameRunning;
            PluginManager.RaiseGameStateChanged(running);
        }
        foreach (var input in state["Inputs"] ?? new JArray())
            PluginManager.RaiseInputToActionTriggered((string)input, (string)input);

        int updates = (int?)state["Updates"] ?? 1;
        var clock = Stopwatch.StartNew();
        for (int i = 0; i < updates; i++)
        {
            if (RealTime) Thread.Sleep(Math.Max(0, (int)(i * 1000 / 60 - clock.ElapsedMilliseconds)));
            data.OldData = previous;
            Plugin.DataUpdate(PluginManager, ref data);
            OlderPlugin.DataUpdate(PluginManager, ref data);
            previous = data.NewData;
        }

        foreach (var action in state["Actions"] ?? new JArray())
            PluginManager.TriggerAction((string)action);
        foreach (var key in FrameOnly)
            state.Remove(key);
    }

    public void End()
    {
        Plugin.End(PluginManager);
        OlderPlugin.End(PluginManager);
    }

    // A published value by its full name, e.g. "IRacingExtraProperties.iRacing_Class_SOF".
    public object Value(string name) => PluginManager.GetPropertyValue(name);

    public IEnumerable<string> PropertyNames() =>
        PluginManager.PropertyNames(Plugin.GetType()).Concat(PluginManager.PropertyNames(OlderPlugin.GetType())).OrderBy(n => n, StringComparer.Ordinal);

    // iRacing gives arrays of whole numbers, flags or floats; JSON numbers keep their own kind.
    private static object TelemetryValue(JToken token)
    {
        if (!(token is JArray array)) return token.ToObject<object>();
        if (array.All(t => t.Type == JTokenType.Boolean)) return array.ToObject<bool[]>();
        if (array.All(t => t.Type == JTokenType.Integer)) return array.ToObject<int[]>();
        return array.ToObject<float[]>();
    }
}
