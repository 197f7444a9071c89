// The roulette (scene RoletaB, RouletteGame) as the lobby launches it: rounds from the roulette server's stand-in,
// bets on the cloth paid by their odds, repeat/double/clear, the replay of an interrupted round, credits in and cash-out.
using System.Collections.Generic;
using System.Linq;
using StubServer;
using Xunit;

public class RouletteTests
{
    const string Dev = "dev-on";

    static Kiosk Roleta(Kiosk k, int credits, bool fromLobby = true, int tempo = 10)
    {
        // two games, the roulette first: a single game would be launched by the lobby at once
        k.Server.State.Update(Dev, d => d.Games = new List<int> { 4, 5 });
        k.Server.State.RoletaTempo = tempo;
        // pendulums on numbers the tests do not bet on, unless a test sets its own
        k.Server.State.RoletaPendulos(new[] { 1, 2, 3, 4, 5 }, new[] { 100, 100, 100, 100, 100 });
        k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 }, { "Credits", credits } });
        k.Start(Dev);
        // the filter (key G) that lists the roulette alone: "Outros"
        string lobby = k.WaitFor("lblJogo:");
        for (int i = 0; i < 4 && !(lobby.Contains("lblJogo: Roleta Twister") && lobby.Split("lblJogo:").Length == 2); i++)
        {
            k.Send("key G");
            lobby = k.Show();
        }
        Assert.Contains("lblJogo: Roleta Twister", lobby);
        if (fromLobby) k.Send("key B");
        else k.Send("scene RoletaB");
        // the bets open once the round (txtTempo) and the coin value (txtAposta) have come from the servers
        string screen = k.WaitFor("txtAposta: 1,00", 30);
        Assert.Contains("scene RoletaB", screen);
        Assert.Contains("txtTempo:", k.WaitFor("txtTempo:", 10));
        return k;
    }

    // Waits for the round's number in the history and for the message that betting is open again.
    static string NextRound(Kiosk k, int rodada)
    {
        k.WaitFor("txtRodada: " + rodada, 60);
        return k.WaitFor("txtMsg: FAÇA SUA APOSTA", 30);
    }

    static int Credits(Kiosk k) { return k.ReadPrefs().GetProperty("Credits").GetInt32(); }

    [Fact]
    public void ARoundFromTheLobbyPaysEachWinningBetByItsOddsAndLogsThePlay()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.RoletaSortear(17);
            Roleta(k, 10000);
            k.Send("call RouletteGame.addBet 17");
            k.Send("call RouletteGame.addPretos");
            k.Send("wait 0.5");
            k.Send("call RouletteGame.addPar");
            k.Send("wait 0.5");
            string screen = k.Show();
            Assert.Contains("txtVBet: R$ 11,00", screen);
            Assert.Contains("txtDinheiro: R$ 89,00", screen);

            // 17, black and odd: the straight pays 30 times, black twice, even nothing
            screen = NextRound(k, 2);
            Assert.Contains("numnumeroSorteado: 17", screen);
            Assert.Contains("txtDinheiro: R$ 129,00", screen);
            Assert.Contains("numnQuenteFrio: 17", screen);
            k.WaitUntil(k.LastPlayLogReceived);
            k.Quit();
            Assert.Equal(12900, Credits(k));
            PlayLog log = Assert.Single(k.Server.State.PlayLogs, p => p.Tipo == "roleta");
            Assert.Equal(10000, log.CreditoInicial);
            Assert.Equal(1100, log.Aposta);
            Assert.Equal(4000, log.Premio);
            Assert.Equal(12900, log.Credito);
            Assert.Contains("sorteado=17", log.Dados);
        }
    }

    [Fact]
    public void RepeatDoubleAndClearTheBetsAndARepeatedBetIsChargedAndPaidOnce()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.RoletaSortear(20, 17);
            Roleta(k, 10000);
            k.Send("call RouletteGame.addBet 17");
            k.Send("call RouletteGame.addPretos");
            k.Send("wait 0.5");
            NextRound(k, 2);
            // 20 is black: 1 + 5 staked, 10 back
            Assert.Contains("txtDinheiro: R$ 104,00", k.Show());

            k.Send("call RouletteGame.repete");
            k.Send("wait 0.5");
            Assert.Contains("txtVBet: R$ 6,00", k.Show());
            k.Send("call RouletteGame.dobra");
            string screen = k.Show();
            Assert.Contains("txtVBet: R$ 12,00", screen);
            Assert.Contains("txtDinheiro: R$ 92,00", screen);
            k.Send("call RouletteGame.clearAll");
            screen = k.Show();
            Assert.Contains("txtVBet: R$ 0,00", screen);
            Assert.Contains("txtDinheiro: R$ 104,00", screen);
            k.Send("call RouletteGame.repete");
            k.Send("wait 0.5");
            Assert.Contains("txtDinheiro: R$ 98,00", k.Show());

            // 17: the repeated straight (30) and black (10) are paid once each
            screen = NextRound(k, 3);
            Assert.Contains("txtDinheiro: R$ 138,00", screen);

            // after three rounds the realtime poll still runs once every 5 s
            int antes = k.Polls();
            k.Send("wait 15");
            Assert.InRange(k.Polls() - antes, 1, 4);
        }
    }

    [Fact]
    public void ZeroPaysNoEvenChanceAndAPendulumNumberPaysItsMultiplier()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.RoletaSortear(0, 8);
            Roleta(k, 10000);
            // round 2 opens with 8 as a pendulum of 200 times
            k.Server.State.RoletaPendulos(new[] { 8, 2, 3, 4, 5 }, new[] { 200, 100, 100, 100, 100 });
            foreach (string bet in new[] { "addPar", "addImpar", "addVermelhos", "addPretos", "addMenores", "addMaiores" })
            {
                k.Send("call RouletteGame." + bet);
                k.Send("wait 0.5");
            }
            Assert.Contains("txtVBet: R$ 30,00", k.Show());
            Assert.Contains("txtDinheiro: R$ 70,00", NextRound(k, 2));
            k.Send("call RouletteGame.addBet 8");
            k.Send("call RouletteGame.addBet 9");
            Assert.Contains("txtDinheiro: R$ 68,00", k.Show());
            Assert.Contains("txtDinheiro: R$ 268,00", NextRound(k, 3));

            // a split takes 40 chips at most: with credit to spare, the fifth chip of 10 shows the chip limit
            k.Send("call RouletteGame.setChip 2");
            for (int i = 0; i < 5; i++) k.Send("call RouletteGame.addDivider 0");
            string screen = k.Show();
            Assert.Contains("txtMsg: LIMITE DE 40 FICHAS NESTA APOSTA", screen);
            Assert.Contains("txtVBet: R$ 40,00", screen);
        }
    }

    [Fact]
    public void ChipsAddedToASplitUseTheCreditTheOtherChipsLeftAndStakeOneBet()
    {
        using (var k = new Kiosk())
        {
            Roleta(k, 300);
            for (int i = 0; i < 3; i++) k.Send("call RouletteGame.addDivider 0");
            string screen = k.Show();
            Assert.Contains("txtVBet: R$ 3,00", screen);
            Assert.Contains("txtDinheiro: R$ 0,00", screen);

            // a chip of 100 on the split (40 at most) with 3,00: one bet of three coins, doubled once with a ticket of 7,00
            k.Send("call RouletteGame.clearAll");
            k.Send("call RouletteGame.setChip 5");
            k.Send("call RouletteGame.addDivider 0");
            Assert.Contains("txtVBet: R$ 3,00", k.Show());
            k.Send("call CreditsCodePopup.Abre");
            k.Send("type CreditsCodePopup.txtCodigo 700");
            k.Send("call CreditsCodePopup.Aceita");
            k.Send("call RouletteGame.dobra");
            screen = k.Show();
            Assert.Contains("txtVBet: R$ 6,00", screen);
            Assert.Contains("txtDinheiro: R$ 4,00", screen);
        }
    }

    [Fact]
    public void AnInterruptedRoundIsReplayedOnTheNextStart()
    {
        using (var k = new Kiosk())
        {
            Roleta(k, 10000, false);
            k.Send("call RouletteGame.addBet 17");
            k.Send("call RouletteGame.addVermelhos");
            k.Send("wait 0.5");
            Assert.Contains("txtDinheiro: R$ 94,00", k.Show());
            k.Quit();
            Assert.Equal("1", k.ReadPrefs().GetProperty("CurRound").GetString());

            k.Server.State.RoletaSortear(17);
            k.Start(Dev);
            k.WaitFor("lblJogo:");
            k.Send("scene RoletaB");
            Assert.Contains("lblReplay: REPETINDO A RODADA INTERROMPIDA", k.WaitFor("lblReplay", 10));
            string screen = k.WaitFor("txtDinheiro: R$ 124,00", 40);
            Assert.Contains("txtDinheiro: R$ 124,00", screen);
            Assert.Equal(17, k.Server.State.RoletaNumero(1));
            k.Quit();
            Assert.Equal("no_round", k.ReadPrefs().GetProperty("CurRound").GetString());
            Assert.Equal(12400, Credits(k));
        }
    }

    [Fact]
    public void APixTakenWithBetsOnTheClothIsShownKeptThroughTheRoundAndPaidOut()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.SetParam(Dev, "pix_habilitado", "1");
            k.Server.State.RoletaSortear(20);
            Roleta(k, 200);
            k.Send("call RouletteGame.addBet 17");
            k.Send("call RouletteGame.goToPix");
            k.Send("call PixManager.PixRecebido 500");
            Assert.Contains("txtDinheiro: R$ 6,00", k.Show());
            Assert.Contains("txtDinheiro: R$ 6,00", NextRound(k, 2));

            k.Send("key R");
            Assert.Contains("pgt_Credito: CRÉDITOS: 600", k.Show());
            k.Send("key R");
            Assert.True(k.WaitUntil(() => k.Server.State.CreditNotes.Any(n => n.Tipo == 9)));
            Assert.Contains(k.Server.State.CreditNotes, n => n.Tipo == 3 && n.Valor == 500);
            Assert.Contains(k.Server.State.CreditNotes, n => n.Tipo == 9 && n.Valor == 600);
        }
    }

    [Fact]
    public void CreditsComeInByKeyboardTicketAndSiteAndArePaidOutByKeyPasswordAndSite()
    {
        using (var k = new Kiosk())
        {
            // a long round: no spin (which holds the payout) while credits come and go
            Roleta(k, 1000, true, 600);
            // the keyboard's credit key of interface mode 0 (P) adds 1,00, once the keys have settled
            k.Send("key P");
            k.Send("wait 4");
            Assert.Contains("txtDinheiro: R$ 11,00", k.Show());
            k.Send("call CreditsCodePopup.Abre");
            k.Send("type CreditsCodePopup.txtCodigo 250");
            k.Send("call CreditsCodePopup.Aceita");
            Assert.Contains("txtDinheiro: R$ 13,50", k.Show());
            k.Server.State.AddSiteCredit(Dev, 2);
            Assert.Contains("txtDinheiro: R$ 15,50", k.WaitFor("R$ 15,50", 12));

            // key R shows the payout screen, a second R pays
            k.Send("key R");
            Assert.Contains("pgt_Credito: CRÉDITOS: 1550", k.Show());
            k.Send("key R");
            k.Send("wait 1");
            Assert.Contains("txtDinheiro: R$ 0,00", k.Show());
            k.WaitUntil(() => k.Server.State.Cobrancas.Count >= 2);
            Assert.Equal(new[] { 0, 1 }, k.Server.State.Cobrancas.Select(c => c.Tipo).ToArray());

            // the manual payment with the password
            k.Send("key P");
            k.Send("wait 4");
            k.Send("key R");
            for (int i = 0; i < 3; i++) k.Send("call RouletteGame.showPass");
            k.Send("type RouletteGame.pgPass 1234");
            k.Send("call RouletteGame.pagamentoManual");
            Assert.Contains("txtDinheiro: R$ 0,00", k.Show());

            // the site's -7 pays out too
            k.Server.State.AddSiteCredit(Dev, 3);
            k.WaitFor("R$ 3,00", 12);
            k.Server.State.AddSiteCredit(Dev, -7);
            Assert.Contains("pgt_Credito: CRÉDITOS: 300", k.WaitFor("pgt_Credito", 12));

            k.Send("call RouletteGame.onMenu");
            k.Send("wait 1");
            Assert.Contains("lblJogo:", k.Show());
            k.Quit();
            Assert.Equal(300, Credits(k));
        }
    }
}
