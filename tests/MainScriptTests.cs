// The 5x3 video slot of MainScript (scene Halloween) as the lobby launches it: a round, the locks, cash-out,
// the forced bonus with its scene; then the rules the round rests on (the pay table and lines of GeneratorNew2).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MainScriptTests
{
    const string Dev = "dev-on";

    // The lobby with only this game enabled, which then launches it.
    static Kiosk Game(Kiosk k)
    {
        int indice = Kiosk.LobbyScenes().IndexOf("Halloween");
        k.Server.State.Update(Dev, d => d.Games = new List<int> { indice });
        k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } });
        k.Start(Dev);
        k.WaitFor("lblJogo: Halloween");
        k.WaitFor("scene Halloween", 10);           // with one game enabled the lobby launches it by itself
        k.Send("wait 2");
        return k;
    }

    // Site credit (whole units of money) through the game's realtime poll: 10 cents a credit.
    static void SiteCredit(Kiosk k, int reais)
    {
        k.Server.State.AddSiteCredit(Dev, reais);
        k.Send("wait 6");
    }

    // The screen; on the Exception scene, the player's log instead.
    static string Screen(Kiosk k)
    {
        string screen = k.Show();
        if (screen.Contains("scene Exception"))
            throw new Xunit.Sdk.XunitException(string.Join("\n", System.IO.File.ReadAllLines(System.IO.Path.Combine(k.DataDir, "player.log"))
                .Where(l => !l.Contains("intruso")).Select(l => l.Length > 300 ? l.Substring(0, 300) : l)));
        return screen;
    }

    static int Credits(Kiosk k) { return k.ReadPrefs().GetProperty("Credits").GetInt32(); }

    static int Label(string screen, string name)
    {
        Match m = Regex.Match(screen, "(?m)^" + Regex.Escape(name) + ": (-?\\d+)");
        Assert.True(m.Success, name + " not on screen:\n" + screen);
        return int.Parse(m.Groups[1].Value);
    }

    [Fact]
    public void ARoundDebitsTheBetLogsThePlayPaysOutAndIsRefusedWhileBlocked()
    {
        using (var k = new Kiosk())
        {
            Game(k);
            SiteCredit(k, 20);                            // 20,00: 200 credits at 10 cents
            string screen = Screen(k);
            Assert.Equal(200, Label(screen, "TextCredito"));
            k.Send("key P");                              // the game's own keyboard credit: 1,00
            k.Send("wait 2");
            screen = Screen(k);
            Assert.Equal(210, Label(screen, "TextCredito"));
            Assert.Equal(40, Label(screen, "TextAposta"));    // 2 a line on the 20 lines

            k.Send("key Y");                             // 1 line: a bet of 2
            Assert.Equal(2, Label(Screen(k), "TextAposta"));
            k.Send("key B");
            k.Send("wait 3");
            screen = Screen(k);
            int premio = Label(screen, "TextPremio");
            Assert.Equal(208, Label(screen, "TextCredito"));
            k.WaitUntil(k.LastPlayLogReceived);
            var log = k.Server.State.PlayLogs.Last();
            Assert.Equal(Dev, log.DeviceId);
            Assert.Equal((2, 1, premio), (log.Aposta, log.Linhas, log.Premio));
            for (int i = 0; i < 15; i++) Assert.Matches("simbolo_" + i + @": \[?\d\]?", screen);

            // A prize is collected into the credits by the next key B.
            if (premio > 0)
            {
                k.Send("key B");
                k.Send("wait 1");
            }
            int credito = Label(Screen(k), "TextCredito");
            Assert.Equal(208 + premio, credito);
            Assert.Equal(0, Label(Screen(k), "TextPremio"));

            // Blocked by the server's checkpoint: the spin is refused.
            k.Server.State.Update(Dev, d => d.CreditoBloqueado = true);
            k.Send("wait 16");
            k.Send("key B");
            k.Send("wait 3");
            Assert.Equal(credito, Label(Screen(k), "TextCredito"));

            // Cash-out: key R shows the payout screen, a second key R pays.
            k.Send("key R");
            screen = k.WaitFor("pgt_Credito", 5);
            Assert.Matches("pgt_Credito: .*" + credito, screen);
            k.Send("key R");
            k.Send("wait 2");
            Assert.Equal(0, Label(Screen(k), "TextCredito"));
            Assert.Equal(0, Credits(k));
            k.WaitUntil(() => k.Server.State.Cobrancas.Count >= 2);
            Assert.Equal(new[] { 0, 1 }, k.Server.State.Cobrancas.Select(c => c.Tipo).ToArray());
        }
    }

    [Fact]
    public void PlayIsRefusedAfterFiveMinutesWithoutTheDevicesNetwork()
    {
        using (var k = new Kiosk())
        {
            Game(k);
            SiteCredit(k, 20);
            k.Send("network off");
            k.Send("wait 305");
            k.Send("key B");
            k.Send("wait 3");
            Assert.Equal(200, Label(Screen(k), "TextCredito"));
        }
    }

    [Fact]
    public void TheSitesForcedBonusOpensTheStrawberriesAndTheirPrizeIsPaidIntoTheGame()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Destrava2 = 1);
            Game(k);
            SiteCredit(k, 20);
            k.Send("key B");
            k.WaitFor("txtBonusMorango", 10);
            k.Server.State.Update(Dev, d => d.Destrava2 = 0);
            string screen = Screen(k);
            Assert.Contains("txtBonusMorango: 0", screen);
            k.WaitUntil(() => k.Server.State.Travas.Contains(Dev));
            Assert.Contains(Dev, k.Server.State.Travas);

            // Open strawberries until the loser ends the round (the first pick never loses).
            int abertos = 0;
            for (int i = 0; i < 12 && Screen(k).Contains("txtBonusMorango"); i++)
            {
                k.Send("key B");
                k.Send("wait 1.5");
                k.Send("key J");
                abertos++;
            }
            screen = k.WaitFor("TextPago", 5);
            for (int t = 0; t < 10 && screen.Contains("txtBonusMorango"); t++) { k.Send("wait 1"); screen = Screen(k); }
            Assert.DoesNotContain("txtBonusMorango", screen);
            int premio = Label(screen, "TextPremio");
            Assert.True(premio >= 2 * 2, "the strawberries paid " + premio);   // at least the smallest prize x bet 2

            k.Send("key B");                                 // collects it
            k.Send("wait 1");
            Assert.Equal(160 + premio, Label(Screen(k), "TextCredito"));
            Assert.Equal((160 + premio) * 10, Credits(k));
        }
    }

    // Forces bonus 'tipo' (destrava2) on the next spin of 1 line and waits for its scene; the spin before clears
    // the last forced bonus (the game re-arms only after seeing destrava2 back at 0).
    static string ForcaBonus(Kiosk k, int tipo, string rotulo)
    {
        k.Server.State.Update(Dev, d => d.Destrava2 = 0);
        k.Send("wait 6");
        if (Label(Screen(k), "TextPremio") > 0) { k.Send("key B"); k.Send("wait 1"); }
        k.Send("key B");
        k.Send("wait 3");
        if (Label(Screen(k), "TextPremio") > 0) { k.Send("key B"); k.Send("wait 1"); }
        k.Server.State.Update(Dev, d => d.Destrava2 = tipo);
        k.Send("wait 6");
        k.Send("key B");
        return k.WaitFor(rotulo, 10);
    }

    [Fact]
    public void ThePayTableDiceCauldronAndRouletteScenesCloseBackIntoTheGameWithTheirPrize()
    {
        using (var k = new Kiosk())
        {
            Game(k);
            SiteCredit(k, 20);
            k.Send("key Y");                                  // 1 line, 2 a line

            // The pay table at the current bet, closing by itself.
            k.Send("key T");
            string screen = k.WaitFor("txtTabela_5", 3);
            Assert.Contains("txtTabela_5: 5: 3=40 4=200 5=1000", screen);
            k.Send("wait 6");
            Assert.DoesNotContain("txtTabela_5", Screen(k));

            // Dice: the sum of the two dice x bet x the bonus count.
            screen = ForcaBonus(k, 4, "txtDado1");
            Assert.Contains("txtDado1: -", screen);
            int antes = Label(screen, "txtPremioDados");
            k.Send("key B");
            screen = Screen(k);
            int soma = Label(screen, "txtDado1") + Label(screen, "txtDado2");
            k.Send("wait 3");
            screen = Screen(k);
            Assert.DoesNotContain("txtDado1", screen);
            Assert.Equal(antes + soma * 2, Label(screen, "TextPremio"));
            int credito = Label(screen, "TextCredito");
            k.Send("key B");
            k.Send("wait 1");
            Assert.Equal(credito + antes + soma * 2, Label(Screen(k), "TextCredito"));

            // Cauldron (and, when it holds the pumpkin, the pumpkin round): back in the game with a prize.
            screen = ForcaBonus(k, 2, "txtBonusCaldeirao");
            for (int i = 0; i < 8 && Screen(k).Contains("txtBonusCaldeirao"); i++)
            {
                k.Send("key Y");
                k.Send("wait 2");
            }
            k.Send("wait 2");
            screen = Screen(k);
            Assert.DoesNotContain("txtBonusCaldeirao", screen);
            Assert.True(Label(screen, "TextPremio") >= 5 * 2, screen);

            // Roulette: multiplies the round's prize by the slot it stops on (B stops it), then closes.
            screen = ForcaBonus(k, 3, "TextPremio (2)");
            int base_ = Label(screen, "TextPremio (2)");
            k.Send("key B");
            k.Send("wait 4");
            screen = Screen(k);
            Assert.DoesNotContain("TextPremio (2)", screen);
            int pago = Label(screen, "TextPremio");
            Assert.True(base_ == 0 ? pago == 0 : pago % base_ == 0 && pago / base_ >= 1 && pago / base_ <= 24, screen);
        }
    }

    [Fact]
    public void ThePayTablePaysLinesColumnsBonusesAndJackpotsAsPrinted()
    {
        GeneratorNew2 gen = GeneratorNew2.GetInstance();
        gen.gameLines = 25;
        int[,] Grade(params int[][] rolos)
        {
            int[,] g = new int[5, 3];
            for (int r = 0; r < 5; r++) for (int l = 0; l < 3; l++) g[r, l] = rolos[r][l];
            return g;
        }

        // Four 4s on the middle line (line 0) with bet 3 a line: 50 x 3; nothing else lines up.
        gen.slotVal = Grade(new[] { 0, 4, 1 }, new[] { 2, 4, 3 }, new[] { 1, 4, 0 }, new[] { 3, 4, 2 }, new[] { 0, 1, 3 });
        gen.Avalia(3, 20);
        Assert.Equal(new[] { (0, 4, 150) }, gen.premios.Select(p => (p.linha, p.valor, p.pago)).ToArray());
        Assert.Equal(150, gen.nBonus);

        // Four 4s that do not start on reel 0 pay nothing.
        gen.slotVal = Grade(new[] { 0, 5, 1 }, new[] { 2, 4, 3 }, new[] { 1, 4, 0 }, new[] { 3, 4, 2 }, new[] { 0, 4, 3 });
        gen.Avalia(1, 20);
        Assert.Empty(gen.premios);

        // A full reel (line 20 + reel) pays as three of a kind, only on the 25/30-line bets that include it.
        gen.slotVal = Grade(new[] { 3, 3, 3 }, new[] { 2, 4, 1 }, new[] { 1, 0, 0 }, new[] { 0, 4, 2 }, new[] { 0, 1, 2 });
        gen.Avalia(2, 25);
        Assert.Contains(gen.premios, p => p.linha == 20 && p.pago == 4);
        gen.Avalia(2, 20);
        Assert.DoesNotContain(gen.premios, p => p.linha == 20);

        // Three strawberries call the morango bonus once; five dice symbols on a line count 3; bonus lines pay no credits.
        gen.slotVal = Grade(new[] { 0, 6, 9 }, new[] { 1, 6, 9 }, new[] { 2, 6, 9 }, new[] { 3, 0, 9 }, new[] { 4, 1, 9 });
        gen.Avalia(1, 3);
        Assert.Equal(1, gen.ctrba);
        Assert.Equal(3, gen.ctrbd);
        Assert.Equal(0, gen.nBonus);

        // Five 5s: the top jackpot on any game; five 0s: the fourth jackpot only on the 30-line games.
        gen.slotVal = Grade(new[] { 5, 5, 0 }, new[] { 1, 5, 0 }, new[] { 2, 5, 0 }, new[] { 3, 5, 0 }, new[] { 4, 5, 0 });
        gen.Avalia(1, 3);
        Assert.True(gen.saiuac1);
        Assert.False(gen.saiuac4);
        Assert.Equal(500 + 50, gen.nBonus);
        gen.gameLines = 30;
        gen.Avalia(1, 3);
        Assert.True(gen.saiuac4);

        // The forced bonus puts its three symbols on the middle line.
        Assert.True(gen.ForcarBonus(3));
        Assert.Equal(1, gen.ctrbc);
        Assert.False(gen.ForcarBonus(5));
    }
}
