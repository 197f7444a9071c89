// The gift slot of Brinde (scene Brinde) as the lobby launches it: a round, its bonus screens, auto play, credits in and
// cash-out; then the rule its jackpot payment rests on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class BrindeTests
{
    const string Dev = "dev-on";

    // The lobby with only this game enabled, which then launches it.
    static Kiosk Game(Kiosk k)
    {
        k.Server.State.Update(Dev, d => d.Games = new List<int> { Kiosk.LobbyScenes().IndexOf("Brinde") });
        if (!System.IO.File.Exists(System.IO.Path.Combine(k.DataDir, "playerprefs.json")))
            k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } });
        k.Start(Dev);
        k.WaitFor("scene Brinde", 15);           // with one game enabled the lobby launches it by itself
        k.Send("wait 2");
        return k;
    }

    // Site credit (whole units of money) through the game's realtime poll: 10 cents a point.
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
        Match m = Regex.Match(screen, "(?m)^" + Regex.Escape(name) + ": .*?(-?\\d+)\\s*$");
        Assert.True(m.Success, name + " not on screen:\n" + screen);
        return int.Parse(m.Groups[1].Value);
    }

    // Collects a prize waiting on the screen (the next key B pays it into the credits).
    static int Seq(Kiosk k) { return k.ReadPrefs().TryGetProperty("LottoSeq", out var s) ? s.GetInt32() : 0; }

    static void Coleta(Kiosk k)
    {
        if (Label(Screen(k), "TextPremio") > 0) { k.Send("key B"); k.Send("wait 1"); }
    }

    [Fact]
    public void ARoundDebitsTheBetShowsTheWinningLinesLogsThePlayAndPaysTheWinIn()
    {
        using (var k = new Kiosk())
        {
            Game(k);
            SiteCredit(k, 20);                                // 20,00: 200 points at 10 cents
            string screen = Screen(k);
            Assert.Equal(200, Label(screen, "TextCredito"));
            Assert.Equal(60, Label(screen, "TextAposta"));    // 2 a line on the 30 lines
            Assert.Equal("2000 4000 6000 8000", string.Join(" ", Enumerable.Range(1, 4).Select(i => Label(screen, "TextAcum_" + i)).OrderBy(v => v)));

            k.Send("key G");                                  // 3 a line
            k.Send("key Y");                                  // 1 line
            screen = Screen(k);
            Assert.Equal((3, 1), (Label(screen, "TextAposta"), Label(screen, "TextLinha")));
            int premio = 0, credito = 200, rodadas = 0;
            for (; rodadas < 8 && premio == 0; rodadas++)
            {
                k.Send("key B");
                k.Send("wait 3");
                screen = Screen(k);
                credito -= 3;
                premio = Label(screen, "TextPremio");
                Assert.Equal(credito, Label(screen, "TextCredito"));
                k.WaitUntil(k.LastPlayLogReceived);
                var log = k.Server.State.PlayLogs.Last();
                Assert.Equal((Dev, 3, 1, premio), (log.DeviceId, log.Aposta, log.Linhas, log.Premio));
            }
            Assert.Equal(rodadas, k.Server.State.PlayLogs.Count);
            Assert.Equal(rodadas, k.ReadPrefs().GetProperty("LottoSeq").GetInt32());
            if (premio > 0)
            {
                // the winning cells of the middle line blink ([N]); the next key B collects the prize
                Assert.Matches(@"figura_1: \[\d\]", screen);
                k.Send("key B");
                k.Send("wait 1");
                screen = Screen(k);
                Assert.Equal((credito + premio, 0), (Label(screen, "TextCredito"), Label(screen, "TextPremio")));
                Assert.Equal("PAGO: " + premio, Regex.Match(screen, "TextPago: (.*)").Groups[1].Value.Trim().ToUpper());
            }
            Assert.Equal(Label(Screen(k), "TextCredito") * 10, Credits(k));
        }
    }

    // Forces bonus 'tipo' (destrava2) on the next spin and waits for its screen; the spin before clears the last
    // forced bonus (the game re-arms only after seeing destrava2 back at 0).
    static string ForcaBonus(Kiosk k, int tipo, string rotulo)
    {
        k.Server.State.Update(Dev, d => d.Destrava2 = 0);
        k.WaitForPoll();
        k.Send("wait 6");
        // a bonus leaves its payment scheduled: the first B may only collect it; a spin (LottoSeq) must see the 0
        int seq = Seq(k);
        for (int i = 0; i < 4 && (i < 2 || Seq(k) == seq); i++)
        {
            k.Send("key B");
            k.Send("wait 3");
            Coleta(k);
        }
        k.Server.State.Update(Dev, d => d.Destrava2 = tipo);
        k.WaitForPoll();
        k.Send("wait 6");
        k.Send("key B");
        return k.WaitFor(rotulo, 10);
    }

    [Fact]
    public void TheBonusScreensOpenFromTheirFiguresAndPayBackIntoTheGame()
    {
        int pendente, credito;
        string dados;
        using (var k = new Kiosk())
        {
            Game(k);
            SiteCredit(k, 50);
            k.Send("key Y");                                  // 1 line, 2 a line

            // The pay table at the current bet, closed by T.
            k.Send("key T");
            string screen = k.WaitFor("txtTabela_5", 3);
            Assert.Contains("txtTabela_5: 5: 3=40 4=200 5=1000", screen);
            k.Send("key T");
            k.Send("wait 0.5");
            Assert.DoesNotContain("txtTabela_5", Screen(k));

            // Strawberries: open until the loser; each prize x bet 2 adds up and is paid into the game.
            screen = ForcaBonus(k, 1, "txtBonusMorango");
            k.WaitUntil(() => k.Server.State.Travas.Contains(Dev));
            Assert.Contains(Dev, k.Server.State.Travas);
            int antes = Label(screen, "TextPremio");
            int bonus = 0;
            for (int i = 0; i < 12 && Screen(k).Contains("txtBonusMorango"); i++)
            {
                screen = Screen(k);
                bonus = Label(screen, "txtBonusMorango");
                k.Send("key B");
                k.Send("key J");
            }
            Assert.True(bonus >= 2 * 2, "the strawberries paid " + bonus);
            k.Send("wait 3");
            screen = Screen(k);
            Assert.DoesNotContain("txtBonusMorango", screen);
            Assert.Equal(antes + bonus, Label(screen, "TextPremio"));

            // Dice: both dice land, and pay their sum x bet x the bonus count.
            screen = ForcaBonus(k, 4, "txtDado1");
            Assert.Contains("txtDado1: -", screen);
            antes = Label(screen, "txtPremioDados");
            k.Send("wait 0.5");
            k.Send("key B");
            k.Send("wait 1");
            screen = Screen(k);
            int soma = Label(screen, "txtDado1") + Label(screen, "txtDado2");
            Assert.InRange(soma, 2, 12);
            Assert.Matches(@"dado_0: \[face" + Label(screen, "txtDado1") + @"\]", screen);
            k.Send("wait 3");
            screen = Screen(k);
            Assert.DoesNotContain("txtDado1", screen);
            Assert.Equal(antes + soma * 2, Label(screen, "TextPremio"));
            credito = Label(screen, "TextCredito");
            k.Send("key B");
            k.Send("wait 1");
            Assert.Equal(credito + antes + soma * 2, Label(Screen(k), "TextCredito"));

            // Roulette: multiplies the round's prize by the slot it stops on (B stops it), then closes.
            screen = ForcaBonus(k, 3, "txtPremioRoleta");
            int base_ = Label(screen, "txtPremioRoleta");
            k.Send("key B");
            k.Send("wait 0.5");
            int vezes = Label(Screen(k), "txtMultiplicadorRoleta");
            k.Send("wait 3");
            screen = Screen(k);
            Assert.DoesNotContain("txtPremioRoleta", screen);
            Assert.InRange(vezes, 1, 24);
            Assert.Equal(base_ * vezes, Label(screen, "TextPremio"));

            // Cauldrons: a multiplier x bet x count, or the pumpkin, whose scene (caldeirao) pays and closes back.
            bool abobora = false, multiplicador = false;
            for (int vez = 0; vez < 4 && !(abobora && multiplicador); vez++)
            {
                screen = ForcaBonus(k, 2, "txtCaldeirao_0");
                antes = Label(screen, "TextPremio");
                k.Send("key Y");
                screen = Screen(k);
                string escolhido = Regex.Match(screen, "txtCaldeirao_0: (.*)").Groups[1].Value.Trim();
                k.Send("wait 3");
                if (escolhido == "ABOBORA")
                {
                    abobora = true;
                    screen = k.WaitFor("txtBonusCaldeirao", 3);
                    Assert.Contains("txtBonusCaldeirao: 2", screen);   // bet 2 x one bonus
                    k.Send("key Y");
                    k.Send("wait 5");
                    screen = Screen(k);
                    Assert.DoesNotContain("txtBonusCaldeirao", screen);
                    int ganho = Label(screen, "TextPremio") - antes;
                    Assert.Contains(ganho / 2, scriptCaldeira.MULTIPLICADOR_ABOBORA);
                }
                else
                {
                    multiplicador = true;
                    Assert.Equal(antes + int.Parse(escolhido.TrimStart('x')) * 2, Label(Screen(k), "TextPremio"));
                }
                Assert.DoesNotContain("txtCaldeirao_0", Screen(k));
            }
            Assert.True(multiplicador);

            // The prize left pending when the program is cut off comes back as credit on the next start.
            pendente = Label(Screen(k), "TextPremio");
            credito = Label(Screen(k), "TextCredito");
            dados = k.DataDir;
        }
        Assert.True(pendente > 0);
        using (var k = new Kiosk(null, dados))
        {
            Game(k);
            Assert.Equal(credito + pendente, Label(Screen(k), "TextCredito"));
            Assert.Equal(0, Label(Screen(k), "TextPremio"));
            Assert.Equal(0, k.ReadPrefs().GetProperty("premio").GetInt32());
        }
    }

    [Fact]
    public void AutoPlayLowersABetAboveTheCreditAndSpinsRoundAfterRoundUntilPressedAgain()
    {
        using (var k = new Kiosk())
        {
            Game(k);
            SiteCredit(k, 20);                                // 200 points
            k.Send("key F");                                  // the top bet: 40 a line on the 30 lines, 1200 > 200: refused
            k.Send("wait 1");
            string screen = Screen(k);
            Assert.Equal((1200, 200), (Label(screen, "TextAposta"), Label(screen, "TextCredito")));
            Assert.Empty(k.Server.State.PlayLogs);

            k.Send("key V");                                  // auto play lowers the bet a line until it fits: 6 x 30
            k.WaitUntil(() => k.Server.State.PlayLogs.Count >= 2, 30);
            k.Send("key V");
            k.Send("wait 3");
            k.WaitUntil(k.LastPlayLogReceived);
            var logs = k.Server.State.PlayLogs;
            Assert.True(logs.Count >= 2, logs.Count + " rounds");
            Assert.Equal((6, 30), (logs[0].Aposta, logs[0].Linhas));
            Coleta(k);
            k.Send("wait 3");
            k.WaitUntil(k.LastPlayLogReceived);
            Assert.Equal(logs.Count, k.Server.State.PlayLogs.Count);   // stopped
            Assert.Equal(200 - logs.Sum(l => l.Aposta * l.Linhas) + logs.Sum(l => l.Premio), Label(Screen(k), "TextCredito"));
        }
    }

    [Fact]
    public void CreditsComeInByKeyboardSiteAndPixAndGoOutByClicksPasswordSiteAndTheForcedPayout()
    {
        var server = StubServer.GameServer.Start();
        string dados = System.IO.Directory.CreateTempSubdirectory("kiosk").FullName;
        using (var k = new Kiosk(server, dados))
        {
            server.State.SetParam(Dev, "pix_habilitado", "1");
            Game(k);
            k.Send("key P");                                  // keyboard: 1,00
            k.Send("wait 1");
            Assert.Equal(10, Label(Screen(k), "TextCredito"));
            SiteCredit(k, 2);
            Assert.Equal(30, Label(Screen(k), "TextCredito"));
            k.Send("call Brinde.goToPix");
            Assert.Contains("lblPix", Screen(k));
            k.Send("call PixManager.PixRecebido 500");
            k.Send("wait 1");
            Assert.Equal(80, Label(Screen(k), "TextCredito"));

            // Three clicks show the payout screen (in points), key R pays.
            for (int i = 0; i < 3; i++) k.Send("call Brinde.pagamentoClick");
            Assert.Matches("pgt_Credito: .*: 80", Screen(k));
            k.Send("wait 0.5");
            k.Send("key R");
            k.Send("wait 2");
            Assert.Equal(0, Label(Screen(k), "TextCredito"));
            Assert.Equal(0, Credits(k));
            k.WaitUntil(() => server.State.Cobrancas.Count >= 2);
            Assert.Equal(new[] { 0, 1 }, server.State.Cobrancas.Select(c => c.Tipo).ToArray());

            // The manual password: a wrong one leaves the screen, pgtPass pays.
            SiteCredit(k, 3);
            k.Send("key R");
            for (int i = 0; i < 3; i++) k.Send("call Brinde.showPass");
            k.Send("type Brinde.pgPass 9999");
            k.Send("call Brinde.pagamentoManual");
            Assert.Matches("pgt_Credito: .*: 30", Screen(k));
            k.Send("type Brinde.pgPass 1234");
            k.Send("call Brinde.pagamentoManual");
            k.Send("wait 2");
            Assert.DoesNotContain("pgt_Credito", Screen(k));
            Assert.Equal(0, Label(Screen(k), "TextCredito"));
            k.WaitUntil(() => server.State.CreditNotes.Any(n => n.Tipo == 9 && n.Valor == 300));
            Assert.Contains(server.State.CreditNotes, n => n.Tipo == 9 && n.Valor == 300 && n.Origem == "senha");

            // The site's -7 cashes out.
            SiteCredit(k, 4);
            server.State.AddSiteCredit(Dev, -7);
            k.Send("wait 6");
            Assert.Matches("pgt_Credito: .*: 40", Screen(k));
            k.Send("key R");
            k.Send("wait 2");
            Assert.Equal(0, Label(Screen(k), "TextCredito"));
            k.WaitUntil(() => server.State.CreditNotes.Any(n => n.Tipo == 9 && n.Valor == 400));
            Assert.Contains(server.State.CreditNotes, n => n.Tipo == 9 && n.Valor == 400 && n.Origem == "site");

            // Credit above the automatic payout limit: LockCheck's forced payout takes the credit back to the lobby (with
            // two games enabled, the lobby stays instead of launching the game again).
            server.State.Update(Dev, d => { d.MaxCredit = 500; d.Games.Add(0); });
            k.Send("wait 6");
            SiteCredit(k, 60);
            string screen = k.WaitFor("scene GameMenu", 8);
            Assert.Contains("txtGanho: R$ 60,00", screen);
        }
    }
}
