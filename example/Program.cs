// Runs both plugins on a frames file: dotnet run --project example -- example/sample.json
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;

public static class Program
{
    public static void Main(string[] args)
    {
        // Sets the invariant culture for this thread and any new ones, so formats such as "0.0" in
        // published strings use a dot whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var input = JObject.Parse(File.ReadAllText(args[0]));
        var host = new Host((JObject)input["Host"]);
        foreach (JObject frame in input["Frames"])
        {
            host.Play(frame);
            foreach (var name in frame["Print"] ?? new JArray())
                Console.WriteLine($"{name} = {Text(host.Value((string)name))}");
        }
        host.End();
        // Prints all properties of both plugins, sorted ordinally, after End.
        foreach (var name in host.PropertyNames())
            Console.WriteLine($"{name} = {Text(host.Value(name))}");
    }

    /// <summary>
    /// Convert.ToString turns a null value into an empty string.
    /// </summary>
    private static string Text(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);
}
