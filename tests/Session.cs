// Drives the example's levels through the engine stand-in as the typed commands do, from a fresh
// engine and a fresh PlayerPrefs file, and keeps what the game printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Session : IDisposable
{
    static readonly TextWriter Console0 = Console.Out;
    readonly StringWriter output = new StringWriter();
    public readonly string Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    // proxy: where the game's requests go; by default a closed port, so they fail at once.
    public Session(Dictionary<string, object> prefs = null, string proxy = "http://127.0.0.1:9")
    {
        Environment.SetEnvironmentVariable("http_proxy", proxy);
        GameCtrl.UserSN = 0;
        GameCtrl.UserAuthCode = string.Empty;
        GameCtrl.NickName = null;
        GameCtrl.NationType = "Unknown";
        GameCtrl.DeviceID = null;
        if (prefs != null)
            File.WriteAllText(Prefs, JsonSerializer.Serialize(prefs));
        Console.SetOut(output);
        Program.Start(Prefs);
    }

    // Runs command lines as typed; returns what they printed.
    public string Run(params string[] lines)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string line in lines)
            Program.Execute(line);
        return output.ToString().Substring(from);
    }

    public string Text { get { return output.ToString(); } }

    // The game server stand-in on a free port with this data file; proxy: where the game's requests go.
    public static GameServer.Server Serve(string dataFile, out string proxy)
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        proxy = "http://127.0.0.1:" + port;
        return GameServer.Server.Start(port, dataFile);
    }

    public void Dispose()
    {
        Console.SetOut(Console0);
        File.Delete(Prefs);
    }
}
