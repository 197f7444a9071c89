// The links that run beside every game (scene Links): ServerGame, ServerCreditManager, CreditsSender,
// LeituraSender, LogSaver, LogJogada and Rtp, each answered by the server stand-in.
using System.Collections.Generic;
using System.Linq;
using StubServer;
using Xunit;

public class LinksTests
{
    // A kiosk that has run before, started until the lobby (scene Kiosky), then in scene Links.
    static Kiosk InLinks(Kiosk k)
    {
        // The saved "dispositivo" matches the id given to Start, so the kiosk runs as the
        // registered dev-on rather than Start's default dev-new.
        k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", "dev-on" }, { "lang", 0 } });
        k.Start("dev-on");
        k.WaitFor("scene Kiosky");
        // The lobby is reached first. Links is then loaded by command and given a second of game
        // time for its first requests.
        k.Send("scene Links");
        k.Send("wait 1");
        return k;
    }

    // A kiosk that has run before, started until the lobby (scene Kiosky), where its senders run beside GlobalDatabase.
    static Kiosk InLobby(Kiosk k)
    {
        k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", "dev-on" }, { "lang", 0 } });
        return Again(k);
    }

    // Starts the kiosk again (after Quit) with the same data, back to the lobby.
    static Kiosk Again(Kiosk k)
    {
        k.Start("dev-on");
        // WaitFor does not fail when its time runs out, so a lobby that never appears only shows
        // up as a failure in later assertions.
        k.WaitFor("lblJogo:");
        return k;
    }

    [Fact]
    public void ParametersAreSyncedAndTheJackpotLockIsHandedBack()
    {
        using (var k = new Kiosk())
        {
            // The test expects lastversion 4 to reach the prefs and acum10med 1500 to be stored as
            // GrandHM 150000, a factor of 100.
            k.Server.State.SetParam("dev-on", "lastversion", "4");
            k.Server.State.SetParam("dev-on", "acum10med", "1500");
            k.Server.State.SetParam("dev-on", "creditoteclado", "0");
            k.Server.State.Update("dev-on", d => d.Destrava = 1);
            InLinks(k);
            Assert.DoesNotContain("COBRAR", k.Show());

            // What a game does once it has paid the released jackpot.
            k.Send("call ServerGame.TravarAgora");
            // TravarAgora must add dev-on to the server's Travas and bring its Destrava back from
            // 1 to 0.
            Assert.True(k.WaitUntil(() => k.Server.State.Travas.Contains("dev-on")));
            Assert.Equal(0, k.Server.State.GetDevice("dev-on").Destrava);
            k.Send("wait 1");
            k.Quit();
            // ReadPrefs runs only after Quit has waited up to 20 s for the process to exit.
            var prefs = k.ReadPrefs();
            Assert.Equal(4, prefs.GetProperty("lastversion").GetInt32());
            Assert.Equal(150000, prefs.GetProperty("GrandHM").GetInt32());
            // The test never sets hallo-dificul or hallo-centavosbingo, yet expects them at 70 and
            // 10.
            Assert.Equal(70, prefs.GetProperty("hallo-dificul").GetInt32());
            Assert.Equal(10, prefs.GetProperty("hallo-centavosbingo").GetInt32());
            Assert.Equal(0, prefs.GetProperty("hallo-destrava").GetInt32());
        }
    }

    [Fact]
    public void ACreditNoteIsKeptWhileTheServerIsSilentAndSentAfterARestart()
    {
        using (var k = new Kiosk())
        {
            // With add_creditos_novo.php silent, the 500 note for Alpha3 cannot arrive. The prefs
            // must instead hold slastLogCreditk 1 and a slogCreditk0 entry naming that endpoint.
            k.Server.State.SetSilent("add_creditos_novo.php", true);
            InLobby(k);
            k.Send("key Alpha3");
            k.Send("wait 3");
            Assert.Empty(k.Server.State.CreditNotes);
            k.Quit();
            var prefs = k.ReadPrefs();
            Assert.Equal(1, prefs.GetProperty("slastLogCreditk").GetInt32());
            Assert.Contains("add_creditos_novo.php", prefs.GetProperty("slogCreditk0").GetString());

            k.Server.State.SetSilent("add_creditos_novo.php", false);
            // Again reuses the same DataDir, so the queued note is read back and sent. The test
            // then expects one note of 500 and slastLogCreditk back at -1.
            Again(k);
            Assert.True(k.WaitUntil(() => k.Server.State.CreditNotes.Count == 1));
            Assert.Equal(500, k.Server.State.CreditNotes[0].Valor);
            k.Send("wait 1");
            k.Quit();
            Assert.Equal(-1, k.ReadPrefs().GetProperty("slastLogCreditk").GetInt32());
        }
    }

    [Fact]
    public void AReadingIsSentAndThePendingOneIsSentAgainAfterARestart()
    {
        using (var k = new Kiosk())
        {
            InLobby(k);
            k.Send("key Alpha3");
            Assert.True(k.WaitUntil(() => k.Server.State.Readings.Any(r => r.DeviceId == "dev-on" && r.Entrada == 500)));

            k.Server.State.SetSilent("sendleiturarealtime.php", true);
            // Alpha3 adds 500 and each Alpha1 adds 100, so three presses reach 800 (R$ 8,00). With
            // the endpoint silent, that reading stays in leituraPendente.
            k.Send("key Alpha1");
            k.Send("key Alpha1");
            k.Send("key Alpha1");
            k.WaitFor("R$ 8,00");
            k.Send("wait 2");
            k.Quit();
            Assert.Contains("entrada=800", k.ReadPrefs().GetProperty("leituraPendente").GetString());

            k.Server.State.SetSilent("sendleiturarealtime.php", false);
            Again(k);
            // After the restart the pending reading must arrive with Entrada and EntradaVirtual
            // both at 800.
            Assert.True(k.WaitUntil(() => k.Server.State.Readings.Any(r => r.Entrada == 800 && r.EntradaVirtual == 800)));
        }
    }

    [Fact]
    public void TheServersRequestToZeroTheVirtualReadingsIsAnsweredByAZeroedReading()
    {
        using (var k = new Kiosk())
        {
            k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", "dev-on" }, { "lang", 0 },
                { "clearedVirtualOnUpgrade_v1", 1 }, { "EntradaVirtual", 500 }, { "SaidaVirtual", 200 } });
            k.Start("dev-on");
            k.WaitFor("scene Kiosky");
            // The flag is raised only once the lobby is up, so Links finds it on entry. Links must
            // move on to GameMenu within 10 s, and the server's flag must be cleared.
            k.Server.State.Update("dev-on", d => d.ZerarLeituraVirtual = true);
            k.Send("scene Links");
            Assert.Contains("scene GameMenu", k.WaitFor("scene GameMenu", 10));
            Assert.True(k.WaitUntil(() => !k.Server.State.GetDevice("dev-on").ZerarLeituraVirtual));
            // A second visit, with the flag already cleared, must stay in Links for 10 s.
            k.Send("scene Links");
            k.Send("wait 10");
            Assert.Contains("scene Links", k.Show());
        }
    }

    [Fact]
    public void TheCheckpointIsSignedAndStoredByTheServer()
    {
        using (var k = new Kiosk())
        {
            InLobby(k);
            k.Send("key Alpha3");
            // Checkpoints are stored only when their signature checks.
            Assert.True(k.WaitUntil(() => k.Server.State.Checkpoints.Any(c => c.DeviceId == "dev-on" && c.Credito == 500)));
        }
    }

    [Fact]
    public void AnExceptionPostsTheLogToTheServer()
    {
        using (var k = new Kiosk())
        {
            // A difficulty the site left blank makes the parameter sync fail.
            k.Server.State.SetParam("dev-on", "dificuldade", "");
            InLinks(k);
            Assert.True(k.WaitUntil(() => k.Server.State.CrashLogs.Count > 0));
            CrashLog crash = k.Server.State.CrashLogs[0];
            // The crash log must carry the device and version "1.5.0" and name the exception type.
            // The player must end on scene Exception.
            Assert.Equal(("dev-on", "1.5.0"), (crash.DeviceId, crash.Version));
            Assert.Contains("Type: Exception", crash.Text);
            Assert.Contains("FormatException", crash.Text);
            Assert.Contains("scene Exception", k.Show());
        }
    }
}
