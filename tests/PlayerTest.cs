/*
 * Runs a game server on a free loopback port over a temporary copy of the bundled server data and
 * removes both afterwards; derived tests reboot the Player against that data and find scene
 * objects by path.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>The Player's scenes against the game server stand-in, on a fresh copy of its data.</summary>
public abstract class PlayerTest : EngineTest
{
    /// <summary>
    /// A new Guid per test instance keeps parallel tests from sharing files.
    /// </summary>
    protected readonly string serverData = Path.Combine(Path.GetTempPath(), "game-tests", "server-" + Guid.NewGuid().ToString("N"));
    readonly HttpListener server;

    protected PlayerTest()
    {
        // File.Copy does not create folders, so the files subfolder must exist first.
        Directory.CreateDirectory(Path.Combine(serverData, "files"));
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "serverdata"), "*", SearchOption.AllDirectories))
            File.Copy(file, Path.Combine(serverData, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "serverdata"), file)));
        // Binding to port 0 lets the system pick a free port, which is released and handed to the
        // server.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = GameServer.Start(port, serverData);
        Environment.SetEnvironmentVariable("UNITY_SERVER", "http://127.0.0.1:" + port);
    }

    public override void Dispose()
    {
        // The server stops before its data folder is deleted.
        server.Stop();
        base.Dispose();
        Directory.Delete(serverData, true);
    }

    /// <summary>Starts the Player anew (same data folder) and runs its commands.</summary>
    protected void Boot(params string[] commands)
    {
        Host.Reset();
        Player.Start();
        Run(commands);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string c in commands) Player.Run(c);
    }

    protected static GameObject Find(string path)
    {
        // Only the first segment is looked up by root name; the rest is a child path, and a
        // missing child gives null.
        string[] parts = path.Split('/', 2);
        Transform t = GameObject.Find(parts[0]).transform;
        return (parts.Length == 1 ? t : t.Find(parts[1]))?.gameObject;
    }

    /// <summary>
    /// Each call starts from the bundled file, so repeated calls don't stack; the escaped quotes
    /// match text inside a JSON string embedded in the file.
    /// </summary>
    protected void SetVersion(string version, int mustUpdate) =>
        File.WriteAllText(Path.Combine(serverData, "initdata.json"), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "serverdata", "initdata.json"))
            .Replace("\\\"1.1\\\"", "\\\"" + version + "\\\"").Replace("\\\"isMustUpdate\\\": 0", "\\\"isMustUpdate\\\": " + mustUpdate));
}
