// The operator's screens: the readings panel (AdmScreen), the settings password and factory reset (Security),
// the machine parameters (ScriptParametros) and the raffle settings (RaffleSettings).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// Drives the operator screens of a kiosk running against a stub server. Each test starts a kiosk
/// on device dev-on in language 0 with only the prefs it checks. It then sends scene, key, type and
/// call commands and reads three things: the screen text, the prefs saved after Quit, and what the
/// server recorded. Screen makes money text comparable with plain spaces. PanelOnServer reads the
/// readings flag the kiosk reported, and the panel tests poll it because the report reaches the
/// server some time after the screen changes.
/// </summary>
public class OperatorTests
{
    static Kiosk Start(Dictionary<string, object> prefs)
    {
        var k = new Kiosk();
        // Overwrites any dispositivo or lang the caller gave, and changes the caller's dictionary
        // in place. The kiosk is returned started but not waited on; callers dispose it with
        // using.
        prefs["dispositivo"] = "dev-on";
        prefs["lang"] = 0;
        k.Prefs(prefs);
        k.Start("dev-on");
        return k;
    }

    // pt-BR money has a no-break space after R$.
    static string Screen(Kiosk k, string command = "show")
    {
        // Only the default show is used here; every no-break space becomes a plain space so an
        // assert can write "R$ 50,00".
        return k.Send(command).Replace('\u00A0', ' ');
    }

    static bool PanelOnServer(Kiosk k)
    {
        // Comes from the stub server's device record, so it reflects what the kiosk reported, not
        // what its screen shows.
        return k.Server.State.GetDevice("dev-on").EnviarLeitura;
    }

    [Fact]
    public void KeyFourTogglesThePanelWithItsFiguresAndReportsItToTheServer()
    {
        using (var k = Start(new Dictionary<string, object> { { "Entrada", 20000 }, { "Saida", 15000 } }))
        {
            k.Send("scene Operador");
            Assert.DoesNotContain("LEITURA", k.Show());

            k.Send("call AdmScreen.showAdm");
            string screen = Screen(k);
            Assert.Contains("txtID: ID: dev-on", screen);
            // Entrada 20000 and Saida 15000 are cents: 20000 − 15000 = 5000, shown as R$ 50,00,
            // and 15000 / 20000 = 75% paid.
            Assert.Contains("SaldoGeral: R$ 50,00 (%Pgto: 75%)", screen);
            k.WaitUntil(() => PanelOnServer(k));
            Assert.True(PanelOnServer(k));

            // a credit of R$ 10,00 from the keyboard, then its payout
            k.Send("call Database.InsertCreditsFromExternal 1000 1");
            k.Send("call Database.CashOut");
            screen = Screen(k);
            // The R$ 10,00 (1000 cents) in and out adds to both totals: 21000 and 16000. The
            // partial balance counts only that 1000 in and 1000 out, so it is 0,00 at 100%.
            Assert.Contains("EntradaTotal: R$ 210,00", screen);
            Assert.Contains("SaidaTotal: R$ 160,00", screen);
            Assert.Contains("SaldoParcial: R$ 0,00 (%Pgto: 100%)", screen);

            // A second showAdm closes the panel, and the server's flag is expected to drop back to
            // false.
            k.Send("call AdmScreen.showAdm");
            Assert.DoesNotContain("LEITURA", k.Show());
            k.WaitUntil(() => !PanelOnServer(k));
            Assert.False(PanelOnServer(k));
        }
    }

    [Fact]
    public void KeyLInTheLobbyTogglesThePanel()
    {
        using (var k = new Kiosk())
        {
            // Built without Start because reaching the lobby label needs a saved club and user;
            // lang stays unset here.
            k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", "dev-on" } });
            k.Start("dev-on");
            k.WaitFor("lblJogo:");
            k.Send("key L");
            Assert.Contains("lblLeitura: LEITURA", k.Show());
            k.Send("key L");
            Assert.DoesNotContain("LEITURA", k.Show());
        }
    }

    [Fact]
    public void TheServerShowsOrHidesThePanelOnlyAfterTheLocalChangesWindowAndIsNotEchoed()
    {
        using (var k = Start(new Dictionary<string, object>()))
        {
            k.Send("scene Operador");
            k.Send("call AdmScreen.showAdm");
            k.WaitUntil(() => PanelOnServer(k));

            // within 20 s of the operator's own change the server's state is ignored
            k.Send("call AdmScreen.SyncServidor 0");
            Assert.Contains("LEITURA", k.Show());

            // Waiting 21 s moves past the 20 s window, so the same server value 0 now hides the
            // panel.
            k.Send("wait 21");
            k.Send("call AdmScreen.SyncServidor 0");
            k.Send("wait 1");
            Assert.DoesNotContain("LEITURA", k.Show());
            // Exactly one set_leitura.php request: the operator's own toggle. Hiding the panel on
            // the server's word sends nothing back.
            Assert.Single(k.Server.State.Requests, r => r.Contains("set_leitura.php"));
        }
    }

    [Fact]
    public void TheSettingsPasswordRefusesAWrongOneAndTakesTheStoredOne()
    {
        using (var k = Start(new Dictionary<string, object> { { "ConfigurationPassword", "segredo" }, { "Credits", 300 } }))
        {
            k.Send("scene Operador");
            k.Send("call Security.showLogin 1");
            Assert.Contains("titulo: DIGITE SUA SENHA DE PARAMETROS PARA ALTERAR CONFIGURAÇÕES", k.Show());

            k.Send("type Security.senha aaa");
            k.Send("call Security.validarSenha");
            Assert.Contains("erro: SENHA INVÁLIDA!", k.Show());

            k.Send("type Security.senha segredo");
            k.Send("call Security.validarSenha");
            string screen = k.Show();
            Assert.DoesNotContain("SENHA INVÁLIDA", screen);
            Assert.Contains("scene Operador", screen);
            // Prefs are read after Quit. Entering the right password leaves the 300 credits as
            // they were.
            k.Quit();
            Assert.Equal(300, k.ReadPrefs().GetProperty("Credits").GetInt32());
        }
    }

    [Fact]
    public void FactoryResetWipesThePrefsButKeepsTheCreditSequenceAndInstallId()
    {
        using (var k = Start(new Dictionary<string, object>
        {
            { "username", "demo" }, { "Entrada", 5000 }, { "Saida", 2000 }, { "Credits", 300 },
            { "CredSeq", 41 }, { "InstallId", "inst01" },
        }))
        {
            k.Send("scene Operador");
            k.Send("call Security.showLogin 2");
            k.Send("type Security.senha aaa");
            k.Send("call Security.validarSenha");
            // Kiosky on screen marks the reset. The test waits for at least one credit note at the
            // server before quitting, so the first note has gone out.
            Assert.Contains("Kiosky", k.Show());
            k.WaitUntil(() => k.Server.State.CreditNotes.Count >= 1);
            k.Quit();

            // the totals go out as notes 91 and 92 before they are zeroed: the first is sent at once, the second
            // waits in the queue that the reset keeps
            var notes = k.Server.State.CreditNotes;
            // CredSeq 41 means the next note takes seq 42. Type 91 carries Entrada, 5000.
            Assert.Equal((42, 91, 5000), notes.Select(n => (n.Seq, n.Tipo, n.Valor)).First());
            Assert.All(notes, n => Assert.Equal("inst01", n.Inst));
            JsonElement prefs = k.ReadPrefs();
            // Joins queue slots slogCreditk0 and slogCreditk1, with a missing slot as empty. The
            // type-92 note is then found whether it was sent or is still queued.
            string fila = string.Join(" ", Enumerable.Range(0, 2).Select(i => prefs.TryGetProperty("slogCreditk" + i, out var u) ? u.GetString() : ""));
            // The second note carries Saida, 2000, at seq 43.
            Assert.True(notes.Any(n => n.Tipo == 92 && n.Seq == 43 && n.Valor == 2000) || fila.Contains("valor=2000&tipo=92&seq=43"));

            // CredSeq ends at 43, the last seq used, so later notes keep counting on.
            Assert.Equal(43, prefs.GetProperty("CredSeq").GetInt32());
            Assert.Equal("inst01", prefs.GetProperty("InstallId").GetString());
            Assert.Equal(1, prefs.GetProperty("SendZeros").GetInt32());
            Assert.False(prefs.TryGetProperty("username", out _));
            Assert.False(prefs.TryGetProperty("Credits", out _));
        }
    }

    [Fact]
    public void MachineParametersAreSavedWithNReloadedWithYAndLeftWithB()
    {
        // hallo-dificul 85 shows as a 15% return (100 − 85), and hallo-acupor 2.5 shows with two
        // decimals.
        using (var k = Start(new Dictionary<string, object> { { "hallo-dificul", 85 }, { "hallo-acupor", 2.5 } }))
        {
            k.Send("scene Parametros");
            string screen = k.Show();
            Assert.Contains("TextSigla: HALLO", screen);
            Assert.Contains("TextRet: 15%", screen);
            Assert.Contains("TextPerAcu: 2.50", screen);

            k.Send("type ScriptParametros.txtAcu1Min 150");
            k.Send("type ScriptParametros.txtAcu1Atu 200");
            k.Send("type ScriptParametros.txtAcu3Max 999.5");
            // Key N saves the typed fields. The 7 typed after it is unsaved, and key Y reloads, so
            // 150.00 is back.
            k.Send("key N");
            k.Send("type ScriptParametros.txtAcu1Min 7");
            k.Send("key Y");
            Assert.Contains("TextAcum1MinText: 150.00", k.Show());

            // Reopening the scene reads the saved values, always shown with two decimals: 999.5
            // becomes 999.50.
            k.Send("scene Parametros");
            screen = k.Show();
            Assert.Contains("TextAcum1MinText: 150.00", screen);
            Assert.Contains("TextAcum1AtuText: 200.00", screen);
            Assert.Contains("TextAcum3MaxText: 999.50", screen);
            Assert.Contains("TextRet: 15%", screen);

            // Key B leaves the screen, so its labels are gone.
            k.Send("key B");
            k.Send("wait 0.5");
            Assert.DoesNotContain("TextSigla", k.Show());
        }
    }

    [Fact]
    public void RaffleSettingsAreSavedUnderTheKeysTheyAreReadFrom()
    {
        using (var k = Start(new Dictionary<string, object> { { "Credits", 100 } }))
        {
            k.Send("scene RaffleSettings");
            string screen = k.Show();
            // With nothing saved, maxRate shows 85 and credits shows the Credits pref, 100.
            Assert.Contains("maxRateText: 85", screen);
            Assert.Contains("creditsText: 100", screen);

            k.Send("type RaffleSettings.maxRate 90");
            k.Send("type RaffleSettings.credits 2500");
            k.Send("type RaffleSettings.accumulatedReward 123456");
            k.Send("call RaffleSettings.SaveAndPlayButton");

            k.Send("scene RaffleSettings");
            screen = k.Show();
            Assert.Contains("maxRateText: 90", screen);
            Assert.Contains("creditsText: 2500", screen);
            Assert.Contains("accumulatedRewardText: 123456", screen);

            // the machine parameters read the same first jackpot
            k.Send("scene Parametros");
            // The accumulatedReward saved here is what the parameters screen shows as the first
            // jackpot's minimum.
            Assert.Contains("TextAcum1MinText: 123456.00", k.Show());

            k.Send("scene RaffleSettings");
            // Clearing restores maxRate to 85, but credits keeps 2500, the value now in the
            // Credits pref.
            k.Send("call RaffleSettings.ClearDataButton");
            screen = k.Show();
            Assert.Contains("maxRateText: 85", screen);
            Assert.Contains("creditsText: 2500", screen);

            // an empty field: nothing is changed and the screen stays
            k.Send("type RaffleSettings.credits 3000");
            // Typing with no value leaves maxPrizesRange empty, and the save is expected to
            // refuse.
            k.Send("type RaffleSettings.maxPrizesRange");
            k.Send("call RaffleSettings.SaveAndPlayButton");
            Assert.Contains("scene RaffleSettings", k.Show());
            k.Quit();
            // Credits is still 2500, so the 3000 typed before the refused save was not stored.
            Assert.Equal(2500, k.ReadPrefs().GetProperty("Credits").GetInt32());
        }
    }

    [Fact]
    public void TheExtrasPickerCountsUpToItsMaximumAndTheVersionLabelsShow()
    {
        using (var k = Start(new Dictionary<string, object>()))
        {
            k.Send("scene Operador");
            // Six presses stop at 5, the picker's maximum.
            for (int i = 0; i < 6; i++) k.Send("call CfgAutoGen.cUp");
            Assert.Contains("txtQntBolasExtras: 5", k.Show());
            // one down turns "all" off without that toggle resetting the count
            k.Send("call CfgAutoGen.cDn");
            string screen = k.Show();
            Assert.Contains("txtQntBolasExtras: 4", screen);
            // one more down with "all" already off, then "all" ticked: the count goes to the maximum
            k.Send("call CfgAutoGen.cDn");
            k.Send("call CfgAutoGen.togleMax True");
            Assert.Contains("txtQntBolasExtras: 5", k.Show());
            // The version labels are checked on the screen read after the first cDn.
            Assert.Contains("txtVer: 1.5.0-", screen);
            Assert.DoesNotContain("txtVersao", screen);
            Assert.DoesNotContain("TVM", screen);
        }
    }
}
