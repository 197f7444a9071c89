// Plus 3 (scene Plus3, Plus3Main), as the lobby launches it: a round drawn, marked and paid, extra balls bought and
// declined, the jackpot the site releases, auto play, credits in and cash-out, a prize cut off and returned; then the
// rules the round rests on (what each card's best figure pays by the table, what an extra costs), checked against
// the play logs.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;
using static Tela;

/// <summary>
/// Tests either launch the game from the lobby or jump to its scene with NoJogo, read the screen
/// text, and recheck payouts against the play logs that the stub server receives.
/// </summary>
public class Plus3Tests
{
    /// <summary>
    /// One device id ties together the "dispositivo" pref, the argument to Start and the stub
    /// server's per-device state.
    /// </summary>
    const string Dev = "dev-on";

    // The table, by figure, in card bets; a card pays its best figure. Positions 0..14, three rows of five.
    static readonly int[] Tabela = { 2, 3, 5, 8, 10, 15, 25, 40, 100, 200, 400, 1000 };
    /// <summary>
    /// Figuras[f] lists every variant of the figure that pays Tabela[f], as card positions, from
    /// lowest to highest; for example the cross (f = 2) pays 5 bets and bingo (f = 11, all 15
    /// positions) pays 1000.
    /// </summary>
    static readonly int[][][] Figuras =
    {
        new[] { R(0, 1, 2, 3, 4), R(5, 6, 7, 8, 9), R(10, 11, 12, 13, 14) },                       // linha
        new[] { R(0, 5, 10, 11, 12), R(4, 9, 14, 13, 12) },                                            // L
        new[] { R(2, 6, 7, 8, 12) },                                                                   // cruz
        new[] { R(10, 11, 12, 13, 14, 7), R(0, 1, 2, 3, 4, 7) },                                       // triangulo
        new[] { R(0, 6, 12, 8, 4), R(10, 6, 2, 8, 14) },                                               // V
        new[] { R(1, 2, 3, 6, 8, 11, 12, 13), R(0, 2, 4, 6, 8, 10, 12, 14) },                           // quadrado, duplo V
        new[] { R(0, 5, 10, 4, 9, 14, 6, 12, 8), R(0, 5, 10, 4, 9, 14, 11, 7, 13), R(0, 5, 10, 11, 12, 13, 14, 9, 4) }, // M, W, U
        new[] { R(0, 1, 2, 3, 4, 5, 6, 7, 8, 9), R(0, 1, 2, 3, 4, 10, 11, 12, 13, 14), R(5, 6, 7, 8, 9, 10, 11, 12, 13, 14) }, // duas linhas
        new[] { R(0, 5, 10, 4, 9, 14, 6, 12, 8, 11, 7, 13) },                                          // MW
        new[] { R(0, 1, 2, 3, 4, 7, 10, 11, 12, 13, 14) },                                             // duplo triangulo
        new[] { R(0, 1, 2, 3, 4, 5, 9, 10, 11, 12, 13, 14) },                                          // perimetro
        new[] { Enumerable.Range(0, 15).ToArray() },                                                   // bingo
    };

    /// <summary>
    /// Builds an int array from its arguments so that the table above stays readable.
    /// </summary>
    static int[] R(params int[] p) { return p; }

    /// <summary>
    /// The game's index in the lobby list, used as the device's game entry on the server.
    /// </summary>
    static int IndiceNoMenu() { return Kiosk.LobbyScenes().IndexOf("Plus3"); }

    /// <summary>
    /// Entries in extra overwrite the default prefs with the same key; the method waits for the
    /// lobby, switches to the scene, waits for the prize table, pauses 1.2 s and returns the same
    /// Kiosk.
    /// </summary>
    static Kiosk NoJogo(Kiosk k, Dictionary<string, object> extra = null)
    {
        var prefs = new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } };
        if (extra != null) foreach (var p in extra) prefs[p.Key] = p.Value;
        k.Prefs(prefs);
        k.Start(Dev);
        k.WaitFor("lblJogo:", 6);
        k.Send("scene Plus3");
        k.WaitFor("txtPremios0:", 5);
        k.Send("wait 1.2");
        return k;
    }

    static int Creditos(string tela) { return Valor(tela, "txtCreditos"); }

    /// <summary>
    /// Counts only whole lines "numBola: &lt;digits&gt;", with Multiline making ^ and $ match each
    /// line.
    /// </summary>
    static int Bolas(string tela) { return Regex.Matches(tela, "^numBola: \\d+$", RegexOptions.Multiline).Count; }

    /// <summary>Runs the draw to its end (a Magic Ball left to pick itself): the extra offer, or the buttons back.</summary>
    static string FimDoSorteio(Kiosk k)
    {
        string tela = k.Show();
        // Stops at the extra offer, or at 30 balls with no Magic Ball pick on screen; at most 120
        // half-second waits, then 2.5 s more for the screen to settle.
        for (int i = 0; i < 120 && !(tela.Contains("lblExtra:") || (Valor(tela, "txtBolas") == 30 && !tela.Contains("lblMagic:"))); i++)
        {
            k.Send("wait 0.5");
            tela = k.Show();
        }
        k.Send("wait 2.5");
        return k.Show();
    }

    /// <summary>A card's prize by the table: its best figure times the card's bet.</summary>
    static int PremioDaCartela(int[] cartela, ISet<int> sorteadas, int aposta)
    {
        // Scanning from the highest figure down makes the first match the best one; a variant
        // counts when the number at each of its positions was drawn, so a full card with a bet of
        // 2 returns 1000 × 2.
        for (int f = Figuras.Length - 1; f >= 0; f--)
            if (Figuras[f].Any(fig => fig.All(p => sorteadas.Contains(cartela[p])))) return Tabela[f] * aposta;
        return 0;
    }

    /// <summary>Recomputes each round's card prizes from its cards, its 30 balls and the extras bought (the jackpot aside).</summary>
    static void ConfereRodadas(IEnumerable<PlayLog> logs) { Tela.ConfereRodadas(logs, 30, PremioDaCartela); }

    [Fact]
    public void TheLobbyLaunchesTheGameARoundDrawsMarksAndPaysByTheTableAndTheMenuReturns()
    {
        using (var k = new Kiosk())
        {
            // The device's game list on the server is set to entry 0 and Plus 3 before start, so
            // that the lobby offers the game.
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0, IndiceNoMenu() });
            k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } });
            k.Start(Dev);
            k.WaitFor("lblJogo:", 6);
            k.Send("key G");
            Assert.Contains("lblJogo: Plus 3", k.Show());
            k.Send("key B");
            string tela = k.WaitFor("txtPremios11:", 5);
            Assert.Contains("scene Plus3", tela);
            Assert.Contains("txtPremios11: 1000", tela);
            // 4 cards × 15 positions give 60 numbered cells c1 to c4.
            Assert.Equal(60, Regex.Matches(tela, "^c[1-4]_\\d+: \\d+$", RegexOptions.Multiline).Count);
            k.Send("wait 1.2");

            // Card 4 off and on; the bet follows the open cards and the bet per card; new cards are dealt.
            k.Send("key M");
            tela = k.Show();
            Assert.Contains("lblTampa4: CARTELA 4 DESLIGADA", tela);
            Assert.Equal(3, Valor(tela, "txtAposta"));
            k.Send("key M");
            k.Send("key G");
            tela = k.Show();
            Assert.Equal(8, Valor(tela, "txtAposta"));
            Assert.Contains("txtPremios11: 2000", tela);
            // Card 1's numbers, joined in screen order, must differ after N deals new cards.
            string c1 = string.Join(",", Regex.Matches(tela, "^c1_\\d+: (\\d+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
            k.Send("key N");
            k.Send("wait 0.2");
            string novo = string.Join(",", Regex.Matches(k.Show(), "^c1_\\d+: (\\d+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
            Assert.NotEqual(c1, novo);

            k.Send("key P");
            k.Send("wait 2");
            int creditos = Creditos(k.Show());
            Assert.True(creditos > 0);
            // Integer ratio of 100 to the credits shown after key P; the prefs below are kept in
            // credits times this, e.g. 100 credits give 1.
            int moeda = 100 / creditos;
            k.Send("key B");
            tela = FimDoSorteio(k);
            Assert.Equal(30, Bolas(tela));
            Assert.True(Regex.Matches(tela, "^m[1-4]_\\d+: \\*$", RegexOptions.Multiline).Count > 0);
            // At the end of the draw only the bet is taken: 8 credits less, with the prize not yet
            // added.
            Assert.Equal(creditos - 8, Creditos(tela));
            k.Send("key B");
            k.Send("wait 8");
            tela = k.Show();

            // Waits until the server has the round's play log; Single also requires exactly one
            // Plus3 log.
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == "Plus3");
            Assert.Equal(8, log.Aposta);
            Assert.Equal(creditos - 8 + log.Premio, Creditos(tela));
            ConfereRodadas(new[] { log });
            var prefs = k.ReadPrefs();
            Assert.Equal((creditos - 8 + log.Premio) * moeda, prefs.GetProperty("Credits").GetInt32());
            Assert.Equal(8 * moeda, prefs.GetProperty("hallo-apostado").GetInt32());
            // The prize counter is only checked when the round paid something.
            if (log.Premio > 0) Assert.Equal(log.Premio * moeda, prefs.GetProperty("hallo-premiado").GetInt32());
            Assert.Equal(0, Bolas(tela));

            k.Send("call Plus3Main.Menu");
            Assert.Contains("scene GameMenu", k.WaitFor("lblJogo:", 5));
        }
    }

    [Fact]
    public void ExtrasCostWhatTheFiguresOneBallAwayAddAndADeclinedOfferShowsTheBallsThatWouldHaveCome()
    {
        using (var k = new Kiosk())
        {
            NoJogo(k);
            // Three P presses fund up to 12 rounds; a round without an extra offer is closed with
            // B and 6 seconds.
            for (int i = 0; i < 3; i++) k.Send("key P");
            k.Send("wait 2");
            string tela = "";
            for (int r = 0; r < 12 && !tela.Contains("lblExtra:"); r++)
            {
                k.Send("key B");
                tela = FimDoSorteio(k);
                if (!tela.Contains("lblExtra:")) { k.Send("key B"); k.Send("wait 6"); }
            }
            Assert.Contains("lblExtra:", tela);

            // The price: on each card, what every number one ball short adds to its best figure, over the balls
            // left in the globe (60), rounded up; at least 1.
            int preco = 0;
            for (int c = 1; c <= 4; c++)
            {
                var marcas = new HashSet<int>(Regex.Matches(tela, "^m" + c + "_(\\d+): \\*$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)));
                int feita = -1;
                // Scanning upward keeps the highest figure already made, and −1 means none, so
                // atual is 0.
                for (int f = 0; f < Figuras.Length; f++) if (Figuras[f].Any(fig => fig.All(marcas.Contains))) feita = f;
                int atual = feita < 0 ? 0 : Tabela[feita];
                var ganhoPorPedra = new Dictionary<int, int>();
                for (int f = feita + 1; f < Figuras.Length; f++)
                    foreach (int[] fig in Figuras[f])
                    {
                        var faltam = fig.Where(p => !marcas.Contains(p)).ToList();
                        if (faltam.Count == 1)
                            ganhoPorPedra[faltam[0]] = System.Math.Max(ganhoPorPedra.GetValueOrDefault(faltam[0]), Tabela[f] - atual);
                    }
                int soma = ganhoPorPedra.Values.Sum();
                preco += (soma + 59) / 60;
            }
            preco = System.Math.Max(preco, 1);
            Assert.Equal(preco, Valor(tela, "txtEprice"));

            // The pending prize is read before buying; key F buys, and the loop waits up to 30 s
            // for the 31st ball.
            int antes = Creditos(tela), pendente = k.ReadPrefs().GetProperty("premio").GetInt32();
            k.Send("key F");
            for (int i = 0; i < 60 && Bolas(tela) < 31; i++) { k.Send("wait 0.5"); tela = k.Show(); }
            k.Send("wait 1");
            tela = k.Show();
            Assert.Equal(31, Bolas(tela));
            // a prize pending pays for the extra first, then the credits
            Assert.Equal(antes - System.Math.Max(0, preco - pendente), Creditos(tela));

            // Declining shows the nine extras that would have come, in the globe's order, and closes the round.
            k.Send("key B");
            k.Send("wait 1");
            tela = k.Show();
            k.Send("wait 8");
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Last(l => l.Jogo == "Plus3");
            var c2 = Campos(log.Dados);
            int[] ordem = Numeros(c2["bolas"]);
            string[] extras = c2["extras"].Split(',');
            Assert.Single(extras);
            var mostradas = Regex.Matches(tela, "^numBola: (\\d+)$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToList();
            // The log holds one extra, written as ball index 30, the 31st ball's number and the
            // price paid.
            Assert.Equal("30:" + mostradas[30] + ":" + preco, extras[0]);
            // 31 balls drawn plus the 9 shown on declining make 40, all different.
            Assert.Equal(40, mostradas.Count);
            Assert.Equal(40, mostradas.Distinct().Count());
            // with no Magic Ball and no extra exchanged by the engine, they are the globe's next nine
            if (ordem.Take(40).Distinct().Count() == 40 && mostradas[30] == ordem[30])
                Assert.Equal(ordem.Skip(31).Take(9), mostradas.Skip(31));
            ConfereRodadas(k.Server.State.PlayLogs.Where(l => l.Jogo == "Plus3"));
            // The credit reported in the last log must match the credit on screen.
            Assert.Equal(log.Credito, Creditos(k.Show()));
        }
    }

    [Fact]
    public void TheSitesReleaseForcesABingoThatPaysTheJackpotWhichThenRestartsAndTheLockIsRearmed()
    {
        using (var k = new Kiosk())
        {
            // With Destrava 6 on the server the next round is expected to fill exactly one card.
            k.Server.State.Update(Dev, d => d.Destrava = 6);
            NoJogo(k);
            k.Send("key P");
            k.Send("wait 2");
            k.Send("key G");
            k.Send("key G");
            string tela = k.Show();
            // Two G presses raise the bet to 12 (4 cards × 3), so the full card alone is worth
            // 1000 × 3 = 3000.
            Assert.Equal(12, Valor(tela, "txtAposta"));
            Assert.DoesNotContain("lblPorta:", tela);
            Match acum = Regex.Match(tela, "^txtAcumulado: R\\$ ([\\d.]+),(\\d\\d)$", RegexOptions.Multiline);
            Assert.True(acum.Success);
            // "R$ 1.234,56" becomes 123456: the thousands dots are dropped and the two decimal
            // digits appended.
            int acumulado = int.Parse(acum.Groups[1].Value.Replace(".", "") + acum.Groups[2].Value);

            k.Send("key B");
            tela = FimDoSorteio(k);
            int cheia = Enumerable.Range(1, 4).Count(c => Regex.Matches(tela, "^m" + c + "_\\d+: \\*$", RegexOptions.Multiline).Count == 15);
            Assert.Equal(1, cheia);
            // 1000 a bet for the full card, plus the jackpot in credits (what it showed and this round's share).
            int premio = k.ReadPrefs().GetProperty("premio").GetInt32();
            Assert.True(premio >= 3000 + acumulado, "prize " + premio + ", jackpot " + acumulado);

            k.Send("key B");
            k.Send("wait 8");
            tela = k.Show();
            // If an extra is offered it is declined, so that the round closes before the credits
            // are read.
            if (tela.Contains("lblExtra:")) { k.Send("key B"); k.Send("wait 8"); tela = k.Show(); }
            // 100 credits from key P, minus the bet of 12, plus the prize; the pending prize is
            // then cleared.
            Assert.Equal(100 - 12 + premio, Creditos(tela));
            Assert.Equal(0, k.ReadPrefs().GetProperty("premio").GetInt32());
            Match depois = Regex.Match(tela, "^txtAcumulado: R\\$ ([\\d.]+),(\\d\\d)$", RegexOptions.Multiline);
            Assert.True(int.Parse(depois.Groups[1].Value.Replace(".", "") + depois.Groups[2].Value) < acumulado);
            // After paying, the jackpot restarts lower, the server records the device as locked
            // again and its Destrava is reset to 0.
            k.WaitUntil(() => k.Server.State.Travas.Contains(Dev));
            Assert.Contains(Dev, k.Server.State.Travas);
            Assert.Equal(0, k.Server.State.GetDevice(Dev).Destrava);
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == "Plus3");
            Assert.Equal(premio, log.Premio);
        }
    }

    [Fact]
    public void AutoPlayBuysTheChosenExtrasAndEveryRoundPaysByTheTable()
    {
        using (var k = new Kiosk())
        {
            NoJogo(k);
            ConfereRodadas(Auto(k, "Plus3", "Plus3Main", 3, 120));
        }
    }

    [Fact]
    public void CreditsComeInFromTheKeyboardTheSiteAndPixAndGoOutByClicksKeyPasswordAndSite()
    {
        using (var k = new Kiosk())
        {
            // Pix is enabled for the device before start, so that entry path is offered along with
            // the keyboard and the site.
            k.Server.State.SetParam(Dev, "pix_habilitado", "1");
            NoJogo(k);
            Caixa.Entram(k, "Plus3Main", "txtCreditos", "txtCreditos: 300");

            Caixa.Saem(k, "Plus3Main", "txtCreditos", 330);
        }
    }

    [Fact]
    public void APrizeCutOffBeforeItIsPaidIsKeptAndReturnedOnTheNextStart()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Destrava = 6);
            NoJogo(k);
            k.Send("key P");
            k.Send("wait 2");
            k.Send("key G");
            k.Send("key G");
            k.Send("key B");
            // Quit comes right after the draw, while the prize is still only pending in the prefs.
            FimDoSorteio(k);
            int premio = k.ReadPrefs().GetProperty("premio").GetInt32();
            Assert.True(premio >= 3000);
            k.Quit();

            k.Start(Dev);
            k.WaitFor("lblJogo:", 6);
            var prefs = k.ReadPrefs();
            // On the next start the pending prize is added to the 88 credits left after the bet
            // (100 − 12) and the pending value goes back to 0.
            Assert.Equal(88 + premio, prefs.GetProperty("Credits").GetInt32());
            Assert.Equal(0, prefs.GetProperty("premio").GetInt32());
        }
    }
}
