// Show Ball (scene ShowBall3), as the lobby launches it: a round drawn, marked and paid, extra balls bought and declined,
// the jackpot the site releases, auto play, credits in and cash-out, a prize cut off and returned; then the rule the
// round rests on (what a card pays by its best figure), checked against the play logs.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;
using static Tela;

public class ShowBall3Tests
{
    const string Dev = "dev-on";
    // prize a bet unit, figure by figure, and the cells (0..14, row by row) of each figure's shapes
    static readonly int[] Tabela = { 3, 3, 8, 10, 40, 40, 100, 100, 200, 500, 750, 1500 };
    static readonly int[][][] Figuras =
    {
        new[] { new[] { 0, 4, 10, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4 }, new[] { 5, 6, 7, 8, 9 }, new[] { 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 6, 12, 8, 4 } },
        new[] { new[] { 10, 6, 2, 8, 14 } },
        new[] { new[] { 0, 4, 6, 7, 8, 10, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, new[] { 0, 1, 2, 3, 4, 10, 11, 12, 13, 14 }, new[] { 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 5, 10, 11, 12, 13, 14, 9, 4 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 9, 10, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 9, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 6, 7, 8, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 6, 8, 9, 10, 11, 12, 13, 14 } },
        new[] { Enumerable.Range(0, 15).ToArray() },
    };

    static int IndiceNoMenu()
    {
        var lista = (System.Array)typeof(Scenes).GetField("JogosDoMenu", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        for (int i = 0; i < lista.Length; i++)
            if (lista.GetValue(i).ToString().Contains("ShowBall3")) return i;
        return -1;
    }

    static Kiosk Inicia(Kiosk k)
    {
        k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } });
        k.Start(Dev);
        k.WaitFor("lblJogo:", 6);
        return k;
    }

    static Kiosk NoJogo(Kiosk k)
    {
        Inicia(k);
        k.Send("scene ShowBall3");
        k.WaitFor("txtPremios11:", 5);
        k.Send("wait 1.2");
        return k;
    }

    static int Creditos(string tela) { return Valor(tela, "txtCreditos"); }

    /// <summary>Runs the draw to its 30th ball and the pause after it: the extra-ball offer, or the round over.</summary>
    static string FimDoSorteio(Kiosk k)
    {
        string tela = k.Show();
        for (int i = 0; i < 60 && Valor(tela, "txtBolas") < 30; i++)
        {
            k.Send("wait 0.5");
            tela = k.Show();
        }
        k.Send("wait 2.5");
        return k.Show();
    }

    /// <summary>A card's prize by the table: its best figure times the bet (without the jackpot).</summary>
    static int PremioDaCartela(int[] cartela, ISet<int> sorteadas, int aposta)
    {
        for (int f = Figuras.Length - 1; f >= 0; f--)
            if (Figuras[f].Any(forma => forma.All(c => sorteadas.Contains(cartela[c])))) return Tabela[f] * aposta;
        return 0;
    }

    /// <summary>Recomputes each round's card prizes from its cards, its 30 balls and the extras bought.</summary>
    static void ConfereRodadas(IEnumerable<PlayLog> logs)
    {
        foreach (PlayLog log in logs)
        {
            var c = Campos(log.Dados);
            int[] abertas = Numeros(c["cartelas"]);
            int aposta = log.Aposta / abertas.Sum();
            var bolas = new HashSet<int>(Numeros(c["bolas"]).Take(30));
            if (c.ContainsKey("extras"))
                foreach (string e in c["extras"].Split(',')) bolas.Add(int.Parse(e.Split(':')[1]));
            int[] premios = Numeros(c["premios"]);
            for (int i = 0; i < 4; i++)
            {
                int esperado = abertas[i] == 1 ? PremioDaCartela(Numeros(c["c" + (i + 1)]), bolas, aposta) : 0;
                Assert.Equal(esperado, premios[i]);
            }
            Assert.Equal(premios.Sum(), log.Premio);
        }
    }

    [Fact]
    public void TheLobbyLaunchesTheGameARoundDrawsMarksAndPaysAndTheMenuReturns()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0, IndiceNoMenu() });
            Inicia(k);
            k.Send("key G");
            Assert.Contains("lblJogo: Show Ball", k.Show());
            k.Send("key B");
            string tela = k.WaitFor("txtPremios11:", 5);
            Assert.Contains("scene ShowBall3", tela);
            Assert.Contains("txtPremios11: 1500", tela);
            k.Send("wait 1.2");
            Assert.Equal(60, Regex.Matches(k.Show(), "^c[1-4]_\\d+: \\d+$", RegexOptions.Multiline).Count);

            // Card 4 off and on again; the bet follows the open cards; the bet steps up; new cards are dealt.
            k.Send("key M");
            tela = k.Show();
            Assert.Contains("lblFundo4: CARTELA 4 DESLIGADA", tela);
            Assert.Contains("txtAposta: 3", tela);
            k.Send("key M");
            Assert.Contains("txtAposta: 4", k.Show());
            k.Send("key G");
            tela = k.Show();
            Assert.Contains("txtAposta: 8", tela);
            Assert.Contains("txtPremios11: 3000", tela);
            string c1 = string.Join(",", Regex.Matches(tela, "^c1_\\d+: (\\d+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
            k.Send("key N");
            k.Send("wait 0.2");
            string novo = string.Join(",", Regex.Matches(k.Show(), "^c1_\\d+: (\\d+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
            Assert.NotEqual(c1, novo);

            for (int i = 0; i < 5; i++) k.Send("key P");
            k.Send("wait 2");
            int creditos = Creditos(k.Show());
            Assert.True(creditos > 0);
            int moeda = 500 / creditos;
            // The first round closes without a log unless it paid (the game skips its first reset's log): rounds are
            // played until one is logged.
            int rodadas = 0;
            for (; rodadas < 4 && !k.Server.State.PlayLogs.Any(l => l.Jogo == "ShowBall"); rodadas++)
            {
                k.Send("key B");
                tela = FimDoSorteio(k);
                Assert.True(Regex.Matches(tela, "^m[1-4]_\\d+: \\*$", RegexOptions.Multiline).Count > 0);
                k.Send("key B");
                for (int i = 0; i < 12 && Valor(k.Show(), "txtBolas") != 0; i++) k.Send("wait 0.5");
                k.Send("wait 1");
            }
            tela = k.Show();

            PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == "ShowBall");
            Assert.Equal(8, log.Aposta);
            Assert.Equal(log.Credito, Creditos(tela));
            ConfereRodadas(new[] { log });
            var prefs = k.ReadPrefs();
            Assert.Equal(Creditos(tela) * moeda, prefs.GetProperty("Credits").GetInt32());
            Assert.Equal(8 * rodadas * moeda, prefs.GetProperty("hallo-apostado").GetInt32());

            k.Send("call Toggle.OnPointerClick");
            Assert.Contains("scene GameMenu", k.WaitFor("lblJogo:", 5));
        }
    }

    /// <summary>What a card's extra ball costs: a tenth of what its best figure one ball away pays (better than the one it has).</summary>
    static int PrecoDaCartela(ISet<int> marcas, int aposta)
    {
        int feita = -1;
        for (int f = Figuras.Length - 1; f >= 0 && feita < 0; f--)
            if (Figuras[f].Any(forma => forma.All(marcas.Contains))) feita = f;
        int ganho = feita >= 0 ? Tabela[feita] : 0;
        for (int f = Figuras.Length - 1; f > feita; f--)
            if (Tabela[f] > ganho && Figuras[f].Any(forma => forma.Count(c => !marcas.Contains(c)) == 1)) return Tabela[f] * aposta / 10;
        return 0;
    }

    [Fact]
    public void AnExtraBallCostsWhatTheCardsOneBallAwayAskAndADeclinedOfferShowsTheBallsThatWouldHaveCome()
    {
        using (var k = new Kiosk())
        {
            NoJogo(k);
            for (int i = 0; i < 3; i++) k.Send("key P");
            k.Send("wait 2");
            // A first round, closed (its log is the one the game skips), then rounds until the offer shows.
            k.Send("key B");
            FimDoSorteio(k);
            k.Send("key B");
            k.Send("wait 5");
            string tela = "";
            for (int r = 0; r < 10 && !tela.Contains("lblExtra:"); r++)
            {
                k.Send("key B");
                tela = FimDoSorteio(k);
                if (!tela.Contains("lblExtra:")) { k.Send("key B"); k.Send("wait 4"); }
            }
            Assert.Contains("lblExtra:", tela);

            int preco = 0;
            for (int c = 1; c <= 4; c++)
                preco += PrecoDaCartela(new HashSet<int>(Regex.Matches(tela, "^m" + c + "_(\\d+): \\*$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value))), 1);
            preco = System.Math.Max(preco, 1);
            int pedido = Valor(tela, "txtEprice");
            Assert.True(pedido == preco || (pedido == 0 && tela.Contains("lblJxw:")), "price " + pedido + ", expected " + preco);

            // One extra bought (a card one ball from the bingo reveals it step by step).
            int antes = Creditos(tela);
            k.Send("key F");
            k.Send("wait 0.2");
            if (k.Show().Contains("lblFilar:"))
                for (int i = 0; i < 11; i++) { k.Send("key F"); k.Send("wait 0.2"); }
            k.Send("wait 1.5");
            tela = k.Show();
            Assert.Equal(antes - pedido, Creditos(tela));

            if (tela.Contains("lblExtra:"))
            {
                // Declined: the slots after the one bought show the balls that would have come next.
                k.Send("key B");
                k.Send("wait 0.5");
                tela = k.Show();
                Assert.Contains("lblExtraOff:", tela);
                k.Send("wait 5");
                PlayLog aberto = k.Server.State.PlayLogs.Last(l => l.Jogo == "ShowBall");
                int[] ordem = Numeros(Campos(aberto.Dados)["bolas"]);
                int[] mostradas = Regex.Matches(tela, "^bolaExtra3Num: (\\d+)$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToArray();
                int extrasCompradas = Campos(aberto.Dados)["extras"].Split(',').Length;
                Assert.Equal(ordem.Skip(30 + extrasCompradas).Take(10 - extrasCompradas), mostradas);
            }
            k.Send("wait 5");
            PlayLog log = k.Server.State.PlayLogs.Last(l => l.Jogo == "ShowBall" && Campos(l.Dados).ContainsKey("extras"));
            var extras = Campos(log.Dados)["extras"].Split(',');
            Assert.EndsWith(":" + pedido, extras[0]);
            Assert.Equal(Numeros(Campos(log.Dados)["bolas"])[30], int.Parse(extras[0].Split(':')[1]));
            ConfereRodadas(k.Server.State.PlayLogs.Where(l => l.Jogo == "ShowBall"));
            Assert.Equal(log.Credito, Creditos(k.Show()));
        }
    }

    [Fact]
    public void TheSitesReleaseForcesABingoThatPaysTheJackpotAndTheLockIsRearmed()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Destrava = 6);
            NoJogo(k);
            k.Send("wait 2");
            k.Send("key P");
            k.Send("wait 2");
            k.Send("key G");
            k.Send("key G");
            string tela = k.Show();
            Assert.Contains("txtAposta: 12", tela);
            Assert.DoesNotContain("lblTampa:", tela);
            int acumulado = Valor(tela, "txtAcumCartela1");

            k.Send("key B");
            tela = FimDoSorteio(k);
            Assert.Equal(15, Regex.Matches(tela, "^m1_\\d+: \\*$", RegexOptions.Multiline).Count);
            // 1500 a bet unit for the full card, plus the jackpot in credits (what it showed and this round's share).
            int premio = k.ReadPrefs().GetProperty("premio").GetInt32();
            Assert.True(premio >= 4500 + acumulado, "prize " + premio + ", jackpot " + acumulado);

            k.Send("key B");
            for (int i = 0; i < 30 && !k.Server.State.PlayLogs.Any(l => l.Jogo == "ShowBall"); i++) k.Send("wait 0.5");
            k.Send("wait 5");
            tela = k.Show();
            PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == "ShowBall");
            int[] premios = Numeros(Campos(log.Dados)["premios"]);
            Assert.True(premios[0] >= 4500 + acumulado);
            Assert.Equal(log.Credito, Creditos(tela));
            Assert.Equal(0, k.ReadPrefs().GetProperty("premio").GetInt32());
            Assert.Contains(Dev, k.Server.State.Travas);
            Assert.Equal(0, k.Server.State.GetDevice(Dev).Destrava);
        }
    }

    [Fact]
    public void AutoPlayBuysTheChosenExtrasAndEveryRoundPaysByTheTable()
    {
        using (var k = new Kiosk())
        {
            NoJogo(k);
            for (int i = 0; i < 5; i++) k.Send("key P");
            k.Send("wait 2");
            k.Send("key V");
            k.Send("key G");
            k.Send("key V");
            Assert.Contains("lblAuto: AUTO", k.Show());
            for (int i = 0; i < 60 && k.Server.State.PlayLogs.Count(l => l.Jogo == "ShowBall") < 3; i++) k.Send("wait 2");
            k.Send("call ShowBall3.dAuto");
            Assert.DoesNotContain("lblAuto: AUTO", k.Show());
            var logs = k.Server.State.PlayLogs.Where(l => l.Jogo == "ShowBall").ToList();
            Assert.True(logs.Count >= 3);
            Assert.All(logs, l => Assert.True(l.Auto));
            Assert.All(logs, l => Assert.True(!l.Dados.Contains(";extras=") || Campos(l.Dados)["extras"].Split(',').Length == 1));
            ConfereRodadas(logs);
        }
    }

    [Fact]
    public void CreditsComeInFromTheKeyboardTheSiteAndPixAndGoOutByClicksKeyPasswordAndSite()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.SetParam(Dev, "pix_habilitado", "1");
            NoJogo(k);
            k.Send("key P");
            k.Send("wait 2");
            Assert.Equal(100, Creditos(k.Show()));
            // The site's 2,00 at 10 cents a bingo credit.
            k.Server.State.AddSiteCredit(Dev, 2);
            for (int i = 0; i < 24 && Creditos(k.Show()) != 300; i++) k.Send("wait 0.5");
            Assert.Equal(300, Creditos(k.Show()));
            k.Send("call PixManager.PixRecebido 30");
            k.Send("wait 0.2");
            Assert.Equal(330, Creditos(k.Show()));

            // Three clicks on COBRAR open the pay screen, key R pays.
            for (int i = 0; i < 3; i++) k.Send("call Button.OnSubmit");
            Assert.Contains("pgtCredito: Créditos: 330", k.Show());
            k.Send("key R");
            k.Send("wait 1");
            Assert.Equal(0, Creditos(k.Show()));
            Assert.Equal(0, k.ReadPrefs().GetProperty("Credits").GetInt32());
            Assert.Equal(new[] { 0, 1 }, k.Server.State.Cobrancas.Where(c => c.DeviceId == Dev).Select(c => c.Tipo).ToArray());

            // The manual password pays with the screen open.
            k.Send("key P");
            k.Send("wait 2");
            k.Send("key R");
            for (int i = 0; i < 3; i++) k.Send("call ShowBall3.showPass");
            k.Send("type ShowBall3.pgPass 1234");
            k.Send("call ShowBall3.pagamentoManual");
            Assert.Equal(0, Creditos(k.Show()));

            // The site's -7 opens the pay screen; R pays.
            k.Send("key P");
            k.Send("wait 2");
            k.Server.State.AddSiteCredit(Dev, -7);
            Assert.Contains("pgtCredito: Créditos: 100", k.WaitFor("pgtCredito:", 12));
            k.Send("key R");
            k.Send("wait 1");
            Assert.Equal(0, Creditos(k.Show()));
            Assert.Equal(6, k.Server.State.Cobrancas.Count(c => c.DeviceId == Dev));
        }
    }

    [Fact]
    public void APrizeCutOffBeforeItIsPaidIsKeptAndReturnedOnTheNextStart()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Destrava = 6);
            NoJogo(k);
            k.Send("wait 2");
            k.Send("key P");
            k.Send("wait 2");
            k.Send("key G");
            k.Send("key G");
            k.Send("key B");
            FimDoSorteio(k);
            int premio = k.ReadPrefs().GetProperty("premio").GetInt32();
            Assert.True(premio >= 4500);
            k.Quit();

            k.Start(Dev);
            k.WaitFor("lblJogo:", 6);
            var prefs = k.ReadPrefs();
            Assert.Equal(88 + premio, prefs.GetProperty("Credits").GetInt32());
            Assert.True(!prefs.TryGetProperty("premio", out var resto) || resto.GetInt32() == 0);
        }
    }
}
