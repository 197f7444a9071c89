// Runs the player as a process beside a server stand-in of the test's own, and talks to it with typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using StubServer;

public sealed class Kiosk : IDisposable
{
    public readonly GameServer Server;
    public readonly string DataDir;
    Process process;

    public Kiosk(GameServer server = null, string dataDir = null)
    {
        Server = server ?? GameServer.Start();
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("kiosk").FullName;
    }

    /// <summary>The scenes of the lobby's game list (the player's Scenes.JogosDoMenu), in its order: a game's index is
    /// what a device's Games enables.</summary>
    public static List<string> LobbyScenes()
    {
        return ((Array)typeof(Scenes).GetField("JogosDoMenu", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
            .Cast<object>().Select(j => (string)j.GetType().GetField("Item2").GetValue(j)).ToList();
    }

    /// <summary>PlayerPrefs written before the start, as a kiosk that has run before keeps them.</summary>
    public void Prefs(Dictionary<string, object> prefs)
    {
        File.WriteAllText(Path.Combine(DataDir, "playerprefs.json"), JsonSerializer.Serialize(prefs));
    }

    public JsonElement ReadPrefs()
    {
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(DataDir, "playerprefs.json"))).RootElement;
    }

    public Kiosk Start(string deviceId = "dev-new")
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["SECURITY_SERVER"] = Server.ClubUrl;
        info.Environment["SECURITY_DATA"] = DataDir;
        info.Environment["SECURITY_DEVICE"] = deviceId;
        info.Environment["SECURITY_LOG"] = Path.Combine(DataDir, "player.log");
        process = Process.Start(info);
        process.ErrorDataReceived += (s, e) => { };
        process.BeginErrorReadLine();
        return this;
    }

    /// <summary>Sends one command and returns what the player printed for it.</summary>
    public string Send(string command)
    {
        process.StandardInput.WriteLine(command);
        process.StandardInput.Flush();
        var output = new StringBuilder();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null)
        {
            if (line == "ok" || line == "quit") break;
            if (line.StartsWith("error:")) throw new InvalidOperationException(command + ": " + line);
            output.AppendLine(line);
        }
        return output.ToString();
    }

    public string Show() { return Send("show"); }

    /// <summary>Waits in game time until the screen shows the text, up to the given seconds.</summary>
    public string WaitFor(string text, float seconds = 20f)
    {
        string screen = Show();
        for (float t = 0; t < seconds && !screen.Contains(text); t += 0.5f)
        {
            Send("wait 0.5");
            screen = Show();
        }
        return screen;
    }

    /// <summary>Waits in game time, up to the given seconds, until the condition holds (what the server stand-in
    /// received, a record that is still in flight after the screen changed); true when it does.</summary>
    public bool WaitUntil(Func<bool> condition, float seconds = 20f)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.5f) Send("wait 0.5");
        return condition();
    }

    /// <summary>Waits in game time, bounded, until a realtime poll of the program (verificar_realtime_novo.php) has reached
    /// the server since the call, and a second more for its answer: the server's state as it is now has reached the game.</summary>
    public void WaitForPoll(float seconds = 20f)
    {
        int antes = Polls();
        WaitUntil(() => Polls() > antes, seconds);
        Send("wait 1");
    }

    /// <summary>The realtime polls (verificar_realtime_novo.php) the server stand-in has received.</summary>
    public int Polls()
    {
        return Server.State.Requests.Count(r => r.StartsWith("/verificar_realtime_novo.php"));
    }

    /// <summary>True when the server holds the program's last play log (the sequence LogJogada keeps in PlayerPrefs).</summary>
    public bool LastPlayLogReceived()
    {
        JsonElement seq;
        if (!File.Exists(Path.Combine(DataDir, "playerprefs.json")) || !ReadPrefs().TryGetProperty("logJogadaSeq", out seq)) return true;
        int n = seq.GetInt32();
        return Server.State.PlayLogs.Any(l => l.Seq == n);
    }

    public void Quit()
    {
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Close();
        process.WaitForExit(20000);
    }

    /// <summary>True when the program quits by itself within the time.</summary>
    public bool WaitForExit()
    {
        return process.WaitForExit(20000);
    }

    public void Dispose()
    {
        if (process != null && !process.HasExited) { try { process.Kill(); } catch { } }
        Server.Dispose();
    }
}
