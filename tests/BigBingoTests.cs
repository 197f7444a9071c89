// Big Bingo as the lobby launches it: the round (bet, draw, the cards marked and paid), the extra balls, the jackpot the
// site releases, auto play, credits in and cash-out, the prize kept when a round is cut off, and the demo.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Drives the BigBingo scene end to end through a Kiosk and the stub server. Lobby registers the
/// device and opens the lobby, Jogo adds 50 credits and launches the game, and each test then sends
/// keys and waits and reads the screen dump. Num and Premios pull numbers out of that dump line by
/// line, so the asserts can weigh credits against the bet and the prizes the cards show. Sorteio
/// plays the draw and Recebe then ends the round, in that order. After Quit, the saved prefs and
/// the server's play logs, charges, credit notes and locks are checked against what the screen
/// showed.
/// </summary>
public class BigBingoTests
{
    /// <summary>
    /// Seeds the server's device and is saved as the kiosk's 'dispositivo', so server lookups by
    /// DeviceId find this kiosk's logs and locks.
    /// </summary>
    const string Dev = "dev-on";

    /// <summary>A registered kiosk whose club lists Classico and Big Bingo; R$ 5,00 in (50 credits of 10 cents), then the game.</summary>
    // A registered kiosk with the lobby and BigBingo enabled, started to the lobby.
    static Kiosk Lobby(Kiosk k, Action<StubServer.Device> device = null)
    {
        // The optional action runs inside the same device update, so a test can also set fields
        // such as Destrava before the kiosk starts.
        k.Server.State.Update(Dev, d => { d.Games = new List<int> { 0, 1 }; device?.Invoke(d); });
        k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } });
        k.Start(Dev);
        // Returning only once the lobby's label shows means the keys sent next reach the lobby.
        k.WaitFor("lblJogo:");
        return k;
    }

    static Kiosk Jogo(Kiosk k, Action<StubServer.Device> device = null)
    {
        Lobby(k, device);
        // Alpha3 credits 50 (asserted below), then G and B in the lobby open BigBingo; the credit
        // must be on screen within 10 s of the scene appearing.
        k.Send("key Alpha3");
        k.Send("key G");
        k.Send("key B");
        Assert.Contains("txtCreditos: 50", k.WaitFor("scene BigBingo", 10));
        // A second's pause lets the scene settle before the test's first key.
        k.Send("wait 1");
        return k;
    }

    static int Num(string screen, string name)
    {
        // Anchored at a line start with Multiline and allowing a minus sign, so 'txtCreditos: 42'
        // gives 42; name is not escaped, so it can carry text, as with 'txtMsg2: BOLA EXTRA'.
        Match m = Regex.Match(screen, "^" + name + ": (-?\\d+)", RegexOptions.Multiline);
        Assert.True(m.Success, name + " not on screen:\n" + screen);
        return int.Parse(m.Groups[1].Value);
    }

    /// <summary>What the four cards show they pay ("c1premio: LINHA 6" ...).</summary>
    static int[] Premios(string screen)
    {
        return Enumerable.Range(1, 4).Select(c =>
        {
            // Greedy .* leaves the last number on the line: 'c1premio: LINHA 6' gives 6; a card
            // with no prize line counts 0, so the sum is the round's total.
            Match m = Regex.Match(screen, "^c" + c + "premio: .* (\\d+)$", RegexOptions.Multiline);
            return m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }).ToArray();
    }

    /// <summary>Plays until the draw of 30 balls is over; true when extra balls are on offer.</summary>
    static bool Sorteio(Kiosk k)
    {
        k.Send("key B");
        // Thirty balls mark the end of the draw; the Contains check fails the test if that is not
        // reached within 30 s.
        string screen = k.WaitFor("txtBolas: 30", 30);
        Assert.Contains("txtBolas: 30", screen);
        // The extra-ball offer is read three seconds after the last ball.
        k.Send("wait 3");
        return k.Show().Contains("lblExtra: BOLA EXTRA");
    }

    /// <summary>Ends the round: declining the extras, or play with a prize on the table, pays it.</summary>
    static void Recebe(Kiosk k, bool extras, int ganho)
    {
        // With no extras on offer and nothing won, nothing is sent, as the round is treated as
        // over; otherwise B declines or collects and four seconds let the payout finish.
        if (extras || ganho > 0)
        {
            k.Send("key B");
            k.Send("wait 4");
        }
    }

    /// <summary>
    /// Asserts compare this with the screen's credits times 10, e.g. 30 on screen is 300 saved.
    /// </summary>
    static int Credits(Kiosk k) { return k.ReadPrefs().GetProperty("Credits").GetInt32(); }

    [Fact]
    public void ARoundDebitsTheBetMarksTheCardsPaysWhatTheyShowAndLogsThePlay()
    {
        using (var k = Jogo(new Kiosk()))
        {
            // One G raises the bet from the opening 4 to 8, the four cards at x2; at this bet the
            // pay table shows 6 for the first prize and 3000 for the twelfth.
            k.Send("key G");
            string screen = k.Show();
            Assert.Contains("txtAposta: 8", screen);
            Assert.Contains("premio1: 6", screen);
            Assert.Contains("premio12: 3000", screen);

            bool extras = Sorteio(k);
            screen = k.Show();
            // 50 credits less the bet of 8 gives 42, before any prize is paid.
            Assert.Equal(42, Num(screen, "txtCreditos"));
            // A marked number shows in brackets, e.g. 'c1n3: [17]'.
            Assert.Matches("c1n\\d+: \\[\\d+\\]", screen);
            int[] premios = Premios(screen);
            Assert.Equal(premios.Sum(), Num(screen, "txtGanho"));
            Recebe(k, extras, premios.Sum());
            screen = k.Show();
            Assert.Equal(42 + premios.Sum(), Num(screen, "txtCreditos"));
            Assert.Contains("txtJoga: JOGAR", screen);

            // A second round.
            extras = Sorteio(k);
            int[] premios2 = Premios(k.Show());
            Recebe(k, extras, premios2.Sum());
            int credito = Num(k.Show(), "txtCreditos");
            // Worked: prizes of 6 and then 0 give 42 + 6 - 8 + 0 = 40.
            Assert.Equal(42 + premios.Sum() - 8 + premios2.Sum(), credito);

            // The menu button pays and goes back to the lobby; the round's log reaches the server.
            k.Send("wait 2");
            // btMenu is called directly; only once GameMenu shows is the last round's play log
            // awaited.
            k.Send("call BigBingo.btMenu");
            Assert.Contains("scene GameMenu", k.WaitFor("scene GameMenu", 10));
            k.WaitUntil(k.LastPlayLogReceived);
            StubServer.PlayLog log = k.Server.State.PlayLogs.Last(p => p.DeviceId == Dev);
            Assert.Equal("BigBingo", log.Jogo);
            Assert.Equal(8, log.Aposta);
            // The log holds the last round only, so its prize is the second round's.
            Assert.Equal(premios2.Sum(), log.Premio);
            Assert.Equal(credito, log.Credito);
            k.Quit();
            Assert.Equal(credito * 10, Credits(k));
            // Ten times the two bets of 8 is 160.
            Assert.Equal(160, k.ReadPrefs().GetProperty("hallo-apostado").GetInt32());
            // When nothing was won the key may be missing, which counts as 0.
            Assert.Equal((premios.Sum() + premios2.Sum()) * 10, k.ReadPrefs().TryGetProperty("hallo-premiado", out var p) ? p.GetInt32() : 0);
        }
    }

    [Fact]
    public void AnExtraBallCostsItsPriceTakenFromThePrizeFirstAndDecliningRevealsTheRest()
    {
        using (var k = Jogo(new Kiosk()))
        {
            bool extras = false;
            // Up to six rounds until one ends with the extra-ball offer; a round without it is
            // closed with B so the next Sorteio starts a fresh one.
            for (int rodada = 0; rodada < 6 && !extras; rodada++)
            {
                extras = Sorteio(k);
                if (!extras) { k.Send("key B"); k.Send("wait 3"); }
            }
            Assert.True(extras, "no extra ball offered in six rounds");
            string screen = k.Show();
            int credito = Num(screen, "txtCreditos");
            int ganho = Num(screen, "txtGanho");
            // The price is the number after 'txtMsg2: BOLA EXTRA: '.
            int preco = Num(screen, "txtMsg2: BOLA EXTRA");
            Assert.Equal(Premios(screen).Sum(), ganho);

            k.Send("key F");
            k.Send("wait 4");
            screen = k.Show();
            Assert.Single(Regex.Matches(screen, "^extra: \\d+", RegexOptions.Multiline));
            // The prize on the table pays for the extra first: a price of 5 with a win of 3 takes
            // 2 credits, a win of 10 takes none.
            Assert.Equal(credito - Math.Max(0, preco - ganho), Num(screen, "txtCreditos"));
            int[] premios = Premios(screen);

            k.Send("key B");
            // Declining with B reveals ten more balls, eleven extra lines in all.
            Assert.Equal(11, Regex.Matches(k.Show(), "^extra: \\d+", RegexOptions.Multiline).Count);
            k.Send("wait 6");
            screen = k.Show();
            // Net effect once the round ends: credito 30, price 5 and prizes of 3 give 28.
            Assert.Equal(credito - preco + premios.Sum(), Num(screen, "txtCreditos"));
            Assert.Contains("txtJoga: JOGAR", screen);
        }
    }

    /// <summary>Bet x5 on the four cards (the jackpot's minimum): the plate that hides the jackpot goes.</summary>
    static void ApostaDoAcumulado(Kiosk k)
    {
        // From the opening bet of 4, four G presses step it to 8, 12, 16 and 20.
        for (int i = 0; i < 4; i++) k.Send("key G");
        string screen = k.Show();
        Assert.Contains("txtAposta: 20", screen);
        Assert.DoesNotContain("placaAcumulado", screen);
    }

    /// <summary>The jackpot on screen ("R$ 120,00"), in credits of 10 cents once the bet's share (2% of 20 credits) is in.</summary>
    static int AcumuladoEmCreditos(string screen)
    {
        Match m = Regex.Match(screen, "^txtJackpot: R\\$ ([\\d.]+),(\\d\\d)$", RegexOptions.Multiline);
        Assert.True(m.Success, screen);
        // Thousands dots are dropped: 'R$ 1.234,56' gives 123456 cents.
        int centavos = int.Parse(m.Groups[1].Value.Replace(".", "")) * 100 + int.Parse(m.Groups[2].Value);
        // Adds 4 cents, the 2% share of a 20-credit bet at 10 cents a credit, then truncates to
        // credits: R$ 120,00 is 12000 cents, so (12000 + 4) / 10 = 1200.
        return (centavos + 4) / 10;
    }

    [Fact]
    public void TheSitesReleaseForcesABingoWithTheJackpotKeptWhenCutOffAndResetOncePaid()
    {
        // Destrava = 6 is set on the device before start; this test expects it to force a bingo on
        // card 1.
        using (var k = Jogo(new Kiosk(), d => d.Destrava = 6))
        {
            ApostaDoAcumulado(k);
            int acumulado = AcumuladoEmCreditos(k.Show());
            Sorteio(k);
            string screen = k.Show();
            // A bingo pays 1500 at bet x5 plus the whole jackpot.
            Assert.Contains("c1premio: BINGO " + (1500 * 5 + acumulado), screen);
            int ganho = Num(screen, "txtGanho");
            Assert.Equal(Premios(screen).Sum(), ganho);

            // Cut off with the prize on the table: it is kept, and the next start puts it in the credit.
            k.Send("wait 1");
            // The unpaid win is already saved under 'premio' a second after the draw, before Quit
            // cuts the round off.
            Assert.Equal(ganho, k.ReadPrefs().GetProperty("premio").GetInt32());
            k.Quit();
            // 50 less the bet of 20 leaves 30 credits, saved as 300.
            Assert.Equal(300, Credits(k));
            // Restarts with no new prefs; the saved ones still register the kiosk.
            k.Start(Dev);
            k.WaitFor("lblJogo:");
            k.Send("key G");
            k.Send("key B");
            screen = k.WaitFor("scene BigBingo", 10);
            // The next start adds the saved prize to the credit and clears 'premio'.
            Assert.Equal(30 + ganho, Num(screen, "txtCreditos"));
            Assert.Equal(0, k.ReadPrefs().GetProperty("premio").GetInt32());

            // The release was not used up: the next round at x5 is a bingo again; once paid the jackpot restarts and is locked again.
            ApostaDoAcumulado(k);
            acumulado = AcumuladoEmCreditos(k.Show());
            bool extras = Sorteio(k);
            screen = k.Show();
            Assert.Contains("c1premio: BINGO " + (1500 * 5 + acumulado), screen);
            int ganho2 = Num(screen, "txtGanho");
            k.Send("key B");
            // The payout waits longer when the extras offer has to be declined first.
            k.Send("wait " + (extras ? 8 : 5));
            screen = k.Show();
            // Worked: 30 + ganho, less 20 for the second bet, plus ganho2.
            Assert.Equal(30 + ganho - 20 + ganho2, Num(screen, "txtCreditos"));
            // Once paid, the jackpot restarts from R$ 60.
            Assert.Contains("txtJackpot: R$ 60,", screen);
            // The server records the lock for Dev and Destrava is back at 0, so the release is
            // used up only by the paid bingo.
            k.WaitUntil(() => k.Server.State.Travas.Contains(Dev));
            Assert.Contains(Dev, k.Server.State.Travas);
            Assert.Equal(0, k.Server.State.GetDevice(Dev).Destrava);
        }
    }

    [Fact]
    public void CreditsComeInByKeyAndSiteAndGoOutByThreeClicksThePasswordAndTheSite()
    {
        using (var k = Jogo(new Kiosk()))
        {
            // Key P adds 10 credits; the site's 3 adds 30, at 10 cents a credit, and the test
            // allows 12 s for it to show.
            k.Send("key P");
            Assert.Contains("txtCreditos: 60", k.WaitFor("txtCreditos: 60", 2));
            k.Server.State.AddSiteCredit(Dev, 3);
            Assert.Contains("txtCreditos: 90", k.WaitFor("txtCreditos: 90", 12));

            k.Send("call BigBingo.pagamentoClick");
            k.Send("call BigBingo.pagamentoClick");
            // Two clicks do not open the payout screen; the third does.
            Assert.DoesNotContain("pgt_Credito", k.Show());
            k.Send("call BigBingo.pagamentoClick");
            Assert.Contains("pgt_Credito: Créditos: 90", k.WaitFor("pgt_Credito"));
            // Three showPass calls come before typing; 0000 is refused and leaves the screen open,
            // 1234 pays out all 90.
            for (int i = 0; i < 3; i++) k.Send("call BigBingo.showPass");
            k.Send("type BigBingo.pgPass 0000");
            k.Send("call BigBingo.pagamentoManual");
            Assert.Contains("pgt_Credito", k.Show());
            k.Send("type BigBingo.pgPass 1234");
            k.Send("call BigBingo.pagamentoManual");
            k.Send("wait 2");
            string screen = k.Show();
            Assert.Contains("txtCreditos: 0", screen);
            Assert.DoesNotContain("pgt_Credito", screen);
            k.WaitUntil(() => k.Server.State.Cobrancas.Count >= 2 && k.Server.State.CreditNotes.Any(n => n.Tipo == 9));
            // The payout leaves two charges on the server, types 0 then 1, and the password payout
            // a credit note of type 9 worth 900, the 90 credits times 10.
            Assert.Equal(new[] { 0, 1 }, k.Server.State.Cobrancas.Select(c => c.Tipo).ToArray());
            Assert.Contains(k.Server.State.CreditNotes, n => n.Tipo == 9 && n.Valor == 900);

            // The site's -7 opens the payout (the keys wait while it is open); a second -7 pays.
            k.Send("key P");
            k.Server.State.AddSiteCredit(Dev, -7);
            Assert.Contains("pgt_Credito: Créditos: 10", k.WaitFor("pgt_Credito", 12));
            // Key R does not pay while the site's payout is open, so 10 credits remain.
            k.Send("key R");
            Assert.Contains("txtCreditos: 10", k.Show());
            k.Server.State.AddSiteCredit(Dev, -7);
            Assert.Contains("txtCreditos: 0", k.WaitFor("txtCreditos: 0", 12));
            k.WaitUntil(() => k.Server.State.Cobrancas.Count >= 4);
            // The second payout adds another 0, 1 pair of charges.
            Assert.Equal(new[] { 0, 1, 0, 1 }, k.Server.State.Cobrancas.Select(c => c.Tipo).ToArray());
            k.Quit();
            Assert.Equal(0, Credits(k));
        }
    }

    [Fact]
    public void AutoPlayRunsRoundsBuyingTheChosenExtrasUntilCancelled()
    {
        using (var k = Jogo(new Kiosk()))
        {
            // V opens the auto settings; setCompra and btConfirma start auto play, shown by
            // lblAuto.
            k.Send("key V");
            k.Send("call AutoSet.setCompra");
            k.Send("call AutoSet.btConfirma");
            Assert.Contains("lblAuto: AUTO", k.Show());
            k.WaitUntil(() => k.Server.State.PlayLogs.Count(p => p.DeviceId == Dev) >= 2, 40);
            StubServer.PlayLog[] logs = k.Server.State.PlayLogs.Where(p => p.DeviceId == Dev).ToArray();
            Assert.True(logs.Length >= 2, "rounds logged: " + logs.Length);
            // Every auto round is logged as auto at the opening bet of 4.
            Assert.All(logs, l => { Assert.True(l.Auto); Assert.Equal(4, l.Aposta); });
            // V again cancels; after six seconds for the running round to end, credit unchanged
            // over five more seconds shows no further round started.
            k.Send("key V");
            k.Send("wait 6");
            string screen = k.Show();
            Assert.DoesNotContain("lblAuto", screen);
            int credito = Num(screen, "txtCreditos");
            k.Send("wait 5");
            Assert.Equal(credito, Num(k.Show(), "txtCreditos"));
        }
    }

    [Fact]
    public void WithoutCreditTheCardsCloseAndTheDemoPlaysByItselfThenHandsBack()
    {
        using (var k = Lobby(new Kiosk()))
        {
            k.Send("key G");
            k.Send("key B");
            Assert.Contains("txtCreditos: 0", k.WaitFor("scene BigBingo", 10));
            // With 0 credits the no-credit message and closed cards appear; the demo starts within
            // 40 s and logs no play to the server.
            string screen = k.WaitFor("txtNoCredit", 10);
            Assert.Contains("txtNoCredit: SEM CRÉDITOS", screen);
            Assert.Contains("c1fechada: FECHADA", screen);

            screen = k.WaitFor("lblDemo: DEMO", 40);
            Assert.Contains("lblDemo: DEMO", screen);
            screen = k.WaitFor("demoBola:", 10);
            Assert.Matches("demoBola: \\d+", screen);
            Assert.DoesNotContain(k.Server.State.PlayLogs, p => p.DeviceId == Dev);

            // Sixty seconds later the demo has handed back; 10 credits by key P reopen the cards.
            k.Send("wait 60");
            screen = k.Show();
            Assert.DoesNotContain("lblDemo", screen);
            Assert.Contains("txtCreditos: 0", screen);
            k.Send("key P");
            Assert.Contains("txtCreditos: 10", k.WaitFor("txtCreditos: 10", 3));
            k.Send("wait 2");
            screen = k.Show();
            Assert.DoesNotContain("txtNoCredit", screen);
            Assert.DoesNotContain("c1fechada", screen);
        }
    }

    [Fact]
    public void CreditReopensTheClosedCardsAndTheRoundIsChargedForTheFour()
    {
        using (var k = Lobby(new Kiosk()))
        {
            k.Send("key G");
            k.Send("key B");
            Assert.Contains("c4fechada: FECHADA", k.WaitFor("c4fechada", 15));
            // Card 4 alone opened at bet x2, then credit in: the four cards open at x2.
            k.Send("key M");
            k.Send("key G");
            Assert.Contains("txtAposta: 2", k.Show());
            k.Send("key P");
            k.Send("wait 2");
            k.Send("key B");
            k.Send("wait 0.5");
            string screen = k.Show();
            // After the credit, the round charges the four cards at x2: bet 8, leaving 10 - 8 = 2.
            Assert.Contains("txtAposta: 8", screen);
            Assert.Contains("txtCreditos: 2", screen);
        }
    }

    [Fact]
    public void ARoundStakingTheLastCreditsIsDrawnToTheEndBeforeTheNoCreditScreen()
    {
        using (var k = Lobby(new Kiosk()))
        {
            // Alpha2 twice gives 40 credits (asserted below).
            k.Send("key Alpha2");
            k.Send("key Alpha2");
            k.Send("key G");
            k.Send("key B");
            Assert.Contains("txtCreditos: 40", k.WaitFor("scene BigBingo", 10));
            k.Send("wait 1");
            // ApostaMaxima stakes all 40; no B is sent, and the loop polls every 0.5 s, up to 20
            // s, for the 30th ball.
            k.Send("call BigBingo.ApostaMaxima");
            Assert.Contains("txtAposta: 40", k.Show());
            string screen = k.Show();
            for (int i = 0; i < 40 && !screen.Contains("txtBolas: 30"); i++)
            {
                k.Send("wait 0.5");
                screen = k.Show();
                // The cards must not close mid-round although the credit is now 0.
                Assert.DoesNotContain("FECHADA", screen);
            }
            k.Send("wait 1.5");
            screen = k.Show();
            Assert.DoesNotContain("FECHADA", screen);
            Assert.Equal(Premios(screen).Sum(), Num(screen, "txtGanho"));
            // All 30 balls are shown and the prizes match the win before any no-credit screen.
            Assert.Equal(30, Regex.Matches(screen, "^bola: \\d+", RegexOptions.Multiline).Count);
        }
    }
}

