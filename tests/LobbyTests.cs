// The lobby (GameList) as a registered kiosk reaches it from Start: the game list, credits in, cash-out and the locks.
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Dev must match both the "dispositivo" pref and the id passed to Start.
    /// </summary>
    const string Dev = "dev-on";

    static Kiosk Lobby(Kiosk k)
    {
        k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } });
        k.Start(Dev);
        k.WaitFor("lblJogo:");
        return k;
    }

    /// <summary>
    /// Credits reads the prefs file, so callers use it only after Quit.
    /// </summary>
    static int Credits(Kiosk k) { return k.ReadPrefs().GetProperty("Credits").GetInt32(); }

    [Fact]
    public void TheMenuComesFromTheServersListAndFromTheCacheWhenTheServerIsSilent()
    {
        using (var k = new Kiosk())
        {
            // Games enables three games. The menu opens on Classico, and each key G steps to the
            // next enabled game, with Big Bingo never shown.
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0, 2, 4 });
            Lobby(k);
            string screen = k.Show();
            Assert.Contains("lblJogo: Classico", screen);
            k.Send("key G");
            screen = k.Show();
            Assert.Contains("lblJogo: Nine Balls", screen);
            Assert.DoesNotContain("lblJogo: Big Bingo", screen);
            k.Send("key G");
            screen = k.Show();
            Assert.Contains("lblJogo: Roleta Twister", screen);
            k.Quit();
            // A successful load leaves the list in menuCfgCache, starting with "[{" as a JSON
            // array of objects.
            Assert.StartsWith("[{", k.ReadPrefs().GetProperty("menuCfgCache").GetString());

            k.Server.State.Update(Dev, d => d.Games = new List<int> { 1 });
            // The server now enables only game 1 but stays silent. The menu must therefore come
            // from the cache, still showing Classico and not Big Bingo.
            k.Server.State.SetSilent("get_jogos_habilitados.php", true);
            k.Start(Dev);
            screen = k.WaitFor("lblJogo:");
            Assert.Contains("lblJogo: Classico", screen);
            Assert.DoesNotContain("lblJogo: Big Bingo", screen);
        }
    }

    [Fact]
    public void AGameWhoseSceneIsNotInTheBuildStaysComingSoon()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0 });
            Lobby(k);
            Assert.Contains("EmBreveTexto: EM BREVE", k.Show());
            // Game 0 shows EM BREVE, and key B leaves the player in scene Kiosky instead of
            // loading a game.
            k.Send("key B");
            k.Send("wait 1");
            Assert.Contains("scene Kiosky", k.Show());
        }
    }

    [Fact]
    public void KeyboardTicketAndSiteCreditsRaiseTheCreditAndQueueCreditNotes()
    {
        using (var k = new Kiosk())
        {
            Lobby(k);
            // Keyboard credit from Alpha3 is 500 cents, shown as R$ 5,00.
            k.Send("key Alpha3");
            Assert.Contains("txtGanho: R$ 5,00", k.Show());

            k.Send("call CreditsCodePopup.Abre");
            // This Alpha3, sent while the code popup is open, must add nothing. The total only
            // moves from R$ 5,00 to R$ 7,50 with the 250 code.
            k.Send("key Alpha3");
            k.Send("type CreditsCodePopup.txtCodigo abc");
            k.Send("call CreditsCodePopup.Aceita");
            // A non-numeric code is refused with Código inválido and leaves the credit unchanged.
            Assert.Contains("txtMsgCodigo: Código inválido", k.Show());
            k.Send("type CreditsCodePopup.txtCodigo 250");
            k.Send("call CreditsCodePopup.Aceita");
            Assert.Contains("txtGanho: R$ 7,50", k.Show());

            // Site credit is given in whole reais: 2 becomes 200 cents, so 750 + 200 = 950, shown
            // as R$ 9,50 within 12 s.
            k.Server.State.AddSiteCredit(Dev, 2);
            Assert.Contains("txtGanho: R$ 9,50", k.WaitFor("R$ 9,50", 12));
            k.Send("wait 2");
            k.WaitUntil(() => k.Server.State.CreditNotes.Count(n => n.DeviceId == Dev) >= 3);
            var notes = k.Server.State.CreditNotes.Where(n => n.DeviceId == Dev).Select(n => n.Valor + "/" + n.Tipo).ToArray();
            // Notes arrive in order as value/type: keyboard 500 type 1, code 250 type 4, site 200
            // type 2.
            Assert.Equal(new[] { "500/1", "250/4", "200/2" }, notes);
            k.Quit();
            // The saved Credits equal the cents shown: R$ 9,50 is 950.
            Assert.Equal(950, Credits(k));
        }
    }

    [Fact]
    public void APixIsTakenOnlyWhileThePixScreenIsOpen()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.SetParam(Dev, "pix_habilitado", "1");
            Lobby(k);
            k.Send("call GameList.showPix");
            // The 100 Pix counts only because showPix opened the Pix screen first.
            k.Send("call PixManager.PixRecebido 100");
            Assert.Contains("txtGanho: R$ 1,00", k.WaitFor("txtGanho: R$ 1,00", 3));
            // the payment closed the Pix screen: a second one is refused
            k.Send("call PixManager.PixRecebido 500");
            k.Send("key Alpha3");
            // R$ 6,00 is the 100 from the Pix plus 500 from Alpha3. The refused 500 Pix adds
            // nothing and leaves no note.
            Assert.Contains("txtGanho: R$ 6,00", k.Show());
            Assert.True(k.WaitUntil(() => k.Server.State.CreditNotes.Any(n => n.Tipo == 1)));
            Assert.Equal(new[] { "100/3", "500/1" }, k.Server.State.CreditNotes.Where(n => n.DeviceId == Dev).Select(n => n.Valor + "/" + n.Tipo).ToArray());
        }
    }

    [Fact]
    public void ThreeClicksOnPayShowThePayoutAndTheSecondPayCashesOutWithTheServer()
    {
        using (var k = new Kiosk())
        {
            Lobby(k);
            k.Send("key Alpha3");
            k.Send("call GameList.clickPGT");
            k.Send("call GameList.clickPGT");
            // Two clicks open nothing; the third shows the payout with 500 credits.
            Assert.DoesNotContain("pgt_Credito", k.Show());
            k.Send("call GameList.clickPGT");
            string screen = k.WaitFor("pgt_Credito");
            Assert.Contains("pgt_Credito: Créditos: 500", screen);
            k.Send("wait 1");
            // The second key R pays. The credit drops to R$ 0,00, the server gets Cobrancas of
            // types 0 then 1, and a type 9 note of 500 is sent.
            k.Send("key R");
            k.Send("wait 2");
            screen = k.Show();
            Assert.Contains("txtGanho: R$ 0,00", screen);
            Assert.DoesNotContain("pgt_Credito", screen);
            k.WaitUntil(() => k.Server.State.Cobrancas.Count >= 2 && k.Server.State.CreditNotes.Any(n => n.Tipo == 9));
            Assert.Equal(new[] { 0, 1 }, k.Server.State.Cobrancas.Select(c => c.Tipo).ToArray());
            Assert.Contains(k.Server.State.CreditNotes, n => n.Tipo == 9 && n.Valor == 500);

            // Clicks on pay with no credit open nothing and leave it working once credit comes in.
            for (int i = 0; i < 3; i++) k.Send("call GameList.clickPGT");
            Assert.DoesNotContain("pgt_Credito", k.Show());
            k.Send("key Alpha3");
            // The loop stops once the payout shows, so it only requires the payout to open within
            // three clicks after credit returns.
            for (int i = 0; i < 3 && !k.Show().Contains("pgt_Credito"); i++) k.Send("call GameList.clickPGT");
            Assert.Contains("pgt_Credito: Créditos: 500", k.WaitFor("pgt_Credito"));
        }
    }

    [Fact]
    public void AClubWithFewerGamesThanTheLobbyHasStillGetsItsMenu()
    {
        using (var k = new Kiosk())
        {
            // JogosDoClube 3 sets fewer games for the club than the lobby lists, yet the menu
            // still shows Classico.
            k.Server.State.JogosDoClube = 3;
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0, 2 });
            string screen = Lobby(k).Show();
            Assert.Contains("lblJogo: Classico", screen);
        }
    }

    [Fact]
    public void TheManualPaymentRefusesAWrongPasswordAndPaysWithTheRightOne()
    {
        using (var k = new Kiosk())
        {
            Lobby(k);
            k.Send("key Alpha3");
            k.Send("key R");
            k.WaitFor("pgt_Credito");
            // With the payout open from key R, showPass is called three times before a password is
            // typed. A wrong one leaves the payout at 500; the device's password pays with Origem
            // "senha".
            for (int i = 0; i < 3; i++) k.Send("call GameList.showPass");
            k.Send("type GameList.pgPass 9999");
            k.Send("call GameList.pagamentoManual");
            Assert.Contains("pgt_Credito: Créditos: 500", k.Show());
            k.Send("type GameList.pgPass 1234");
            k.Send("call GameList.pagamentoManual");
            string screen = k.Show();
            Assert.Contains("txtGanho: R$ 0,00", screen);
            Assert.DoesNotContain("pgt_Credito", screen);
            k.Send("wait 2");
            k.WaitUntil(() => k.Server.State.CreditNotes.Any(n => n.Tipo == 9));
            Assert.Contains(k.Server.State.CreditNotes, n => n.Tipo == 9 && n.Valor == 500 && n.Origem == "senha");
        }
    }

    [Fact]
    public void TheNegativeLimitLocksUntilTheReleaseCode()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => { d.Limit = 100; d.Password = "4321"; });
            // Saida exceeds Entrada by 1000, more than the Limit of 100 set on the server. After
            // Alpha3 the lock label must appear within 8 s.
            k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 }, { "Entrada", 1000 }, { "Saida", 2000 } });
            k.Start(Dev);
            k.WaitFor("lblJogo:");
            k.Send("wait 6");
            k.Send("key Alpha3");
            string screen = k.WaitFor("lblLock", 8);
            Assert.Contains("lblLock: MAQUINA TRAVADA", screen);
            k.Send("type LockCheck.inputPass 0000");
            // A wrong code keeps the lock, while the server's Password for the device removes it.
            k.Send("call LockCheck.onEnterPass");
            Assert.Contains("lblLock", k.Show());
            k.Send("type LockCheck.inputPass 4321");
            k.Send("call LockCheck.onEnterPass");
            Assert.DoesNotContain("lblLock", k.Show());
        }
    }

    [Fact]
    public void CreditAboveMaxForcesThePayoutWhichPaysAndKeepsTheLobby()
    {
        using (var k = new Kiosk())
        {
            // The 500 from Alpha3 is above MaxCredit 300, so txtCreditos appears without any pay
            // click. Key R pays, and the lobby then stays at R$ 0,00.
            k.Server.State.Update(Dev, d => d.MaxCredit = 300);
            Lobby(k);
            k.Send("key Alpha3");
            Assert.Contains("txtCreditos: Créditos: 500", k.WaitFor("txtCreditos", 8));
            k.Send("key R");
            Assert.True(k.WaitUntil(() => k.Server.State.Readings.Any(r => r.Saida == 500)
                && k.Server.State.CreditNotes.Any(n => n.Tipo == 9 && n.Valor == 500)));
            string screen = k.Show();
            Assert.Contains("lblJogo:", screen);
            Assert.Contains("txtGanho: R$ 0,00", screen);
            Assert.DoesNotContain("txtCreditos", screen);
        }
    }

    [Fact]
    public void TheServersRequestToZeroTheVirtualReadingsEndsWithAZeroedReadingAndTheLobbyStays()
    {
        using (var k = new Kiosk())
        {
            Lobby(k);
            k.Send("key Alpha3");
            k.Send("key R");
            k.Send("wait 1");
            // Alpha3 and then two key R presses a second apart pay out 500, giving a reading with
            // both virtual values at 500.
            k.Send("key R");
            Assert.True(k.WaitUntil(() => k.Server.State.Readings.Any(r => r.EntradaVirtual == 500 && r.SaidaVirtual == 500)));
            k.Server.State.Update(Dev, d => d.ZerarLeituraVirtual = true);
            // The lobby must clear the server's flag and send a reading that keeps Entrada 500
            // with both virtual values at 0.
            Assert.True(k.WaitUntil(() => !k.Server.State.GetDevice(Dev).ZerarLeituraVirtual));
            Assert.Contains(k.Server.State.Readings, r => r.Entrada == 500 && r.EntradaVirtual == 0 && r.SaidaVirtual == 0);
            // the lobby's poll sends its own reading (no sequence) only while it clears: none once the request ended
            int sent = k.Server.State.Readings.Count(r => r.Seq == null);
            k.Send("wait 10");
            Assert.Equal(sent, k.Server.State.Readings.Count(r => r.Seq == null));
            Assert.Contains("lblJogo:", k.Show());
        }
    }

    [Fact]
    public void TheServerTurningTheDeviceOffLoadsBloqueado()
    {
        using (var k = new Kiosk())
        {
            Lobby(k);
            k.Server.State.SetStatus(Dev, "OFF");
            // Status OFF on the server must make the lobby load Bloqueado within 12 s of game
            // time.
            Assert.Contains("scene Bloqueado", k.WaitFor("scene Bloqueado", 12));
        }
    }
}
