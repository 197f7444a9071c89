// What Bahiti and Show Ball share, built on the same game code: the helpers and the tests both games run. Each game's
// class names its scene, labels and play logs, and gives the few steps and checks that differ.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;
using static Tela;

public abstract class ExtraBallBingoTests
{
    protected const string Dev = "dev-on";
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

    /// <summary>The game's scene, also the name of its script's class (as in "call Bahiti.showPass").</summary>
    protected abstract string Cena { get; }
    /// <summary>The game's name on the lobby's label.</summary>
    protected abstract string NoLobby { get; }
    /// <summary>The game's name in its play logs.</summary>
    protected abstract string NoLog { get; }
    /// <summary>The label of the hint that the extra's slot is free.</summary>
    protected abstract string DicaDoExtraGratis { get; }
    /// <summary>The text that shows an extra slot's ball.</summary>
    protected abstract string BolaExtra { get; }
    // The F presses, the wait after each and the wait after them that reveal a bought extra step by step.
    protected abstract int ToquesAoFilar { get; }
    protected abstract string EsperaEntreToques { get; }
    protected abstract string EsperaAposFilar { get; }
    /// <summary>Whether a card one ball from the bingo stops the draw until the turbo button is pressed.</summary>
    protected virtual bool ParaUmaBolaDoBingo => false;

    /// <summary>The balls a declined offer shows, from the open round's log and its balls in the draw's order.</summary>
    protected abstract IEnumerable<int> BolasDaRecusa(PlayLog aberto, int[] ordem);

    int IndiceNoMenu() { return Kiosk.LobbyScenes().IndexOf(Cena); }

    protected static Kiosk Inicia(Kiosk k, Dictionary<string, object> extra = null)
    {
        var prefs = new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } };
        if (extra != null) foreach (var kv in extra) prefs[kv.Key] = kv.Value;
        k.Prefs(prefs);
        k.Start(Dev);
        k.WaitFor("lblJogo:", 6);
        return k;
    }

    protected Kiosk NoJogo(Kiosk k, Dictionary<string, object> extra = null)
    {
        Inicia(k, extra);
        k.Send("scene " + Cena);
        k.WaitFor("txtPremios11:", 5);
        k.Send("wait 1.2");
        return k;
    }

    /// <summary>
    /// In the game with the site's jackpot release set (Destrava 6, a bingo), credits in and the bet raised twice, to
    /// 12, a bet the jackpot is paid at: the next draw is a forced bingo.
    /// </summary>
    protected Kiosk NoJogoComDestrava(Kiosk k)
    {
        k.Server.State.Update(Dev, d => d.Destrava = 6);
        NoJogo(k);
        k.Send("wait 2");
        k.Send("key P");
        k.Send("wait 2");
        k.Send("key G");
        k.Send("key G");
        return k;
    }

    protected static int Creditos(string tela) { return Valor(tela, "txtCreditos"); }

    /// <summary>
    /// Runs the draw to its 30th ball and the pause after it: the extra-ball offer, or the round over. Where a card one
    /// ball from the bingo stops the draw, the turbo button is pressed.
    /// </summary>
    protected string FimDoSorteio(Kiosk k)
    {
        string tela = k.Show();
        int antes = -1;
        for (int i = 0; i < 60 && Valor(tela, "txtBolas") < 30; i++)
        {
            antes = Valor(tela, "txtBolas");
            k.Send("wait 0.5");
            tela = k.Show();
            if (ParaUmaBolaDoBingo && Valor(tela, "txtBolas") == antes && antes > 0 && antes < 30) { k.Send("key F"); tela = k.Show(); }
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
    protected static void ConfereRodadas(IEnumerable<PlayLog> logs) { Tela.ConfereRodadas(logs, 30, PremioDaCartela); }

    [Fact]
    public void TheLobbyLaunchesTheGameARoundDrawsMarksAndPaysAndTheMenuReturns()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0, IndiceNoMenu() });
            Inicia(k);
            k.Send("key G");
            Assert.Contains("lblJogo: " + NoLobby, k.Show());
            k.Send("key B");
            string tela = k.WaitFor("txtPremios11:", 5);
            Assert.Contains("scene " + Cena, tela);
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
            for (; rodadas < 4 && !k.Server.State.PlayLogs.Any(l => l.Jogo == NoLog); rodadas++)
            {
                k.Send("key B");
                tela = FimDoSorteio(k);
                Assert.True(Regex.Matches(tela, "^m[1-4]_\\d+: \\*$", RegexOptions.Multiline).Count > 0);
                k.Send("key B");
                for (int i = 0; i < 12 && Valor(k.Show(), "txtBolas") != 0; i++) k.Send("wait 0.5");
                k.Send("wait 1");
                k.WaitUntil(k.LastPlayLogReceived);
            }
            tela = k.Show();

            PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == NoLog);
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
            Assert.True(pedido == preco || (pedido == 0 && tela.Contains(DicaDoExtraGratis)), "price " + pedido + ", expected " + preco);

            // One extra bought (a card one ball from the bingo reveals it step by step).
            int antes = Creditos(tela);
            k.Send("key F");
            k.Send("wait 0.2");
            if (k.Show().Contains("lblFilar:"))
                for (int i = 0; i < ToquesAoFilar; i++) { k.Send("key F"); k.Send("wait " + EsperaEntreToques); }
            k.Send("wait " + EsperaAposFilar);
            tela = k.Show();
            Assert.Equal(antes - pedido, Creditos(tela));

            if (tela.Contains("lblExtra:"))
            {
                // Declined: the extra slots show the balls that would have come next.
                k.Send("key B");
                k.Send("wait 0.5");
                tela = k.WaitFor("lblExtraOff:", 5);
                Assert.Contains("lblExtraOff:", tela);
                k.Send("wait 5");
                k.WaitUntil(k.LastPlayLogReceived);
                PlayLog aberto = k.Server.State.PlayLogs.Last(l => l.Jogo == NoLog);
                int[] ordem = Numeros(Campos(aberto.Dados)["bolas"]);
                int[] mostradas = Regex.Matches(tela, "^" + BolaExtra + ": (\\d+)$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToArray();
                Assert.Equal(BolasDaRecusa(aberto, ordem), mostradas);
            }
            k.Send("wait 5");
            // the last round logged with extras: the draw can take a branch that logs a round without them
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Last(l => l.Jogo == NoLog && Campos(l.Dados).ContainsKey("extras"));
            var extras = Campos(log.Dados)["extras"].Split(',');
            Assert.EndsWith(":" + pedido, extras[0]);
            Assert.Equal(Numeros(Campos(log.Dados)["bolas"])[30], int.Parse(extras[0].Split(':')[1]));
            ConfereRodadas(k.Server.State.PlayLogs.Where(l => l.Jogo == NoLog));
            Assert.Equal(log.Credito, Creditos(k.Show()));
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
            k.Send("call " + Cena + ".goToPix");
            k.Send("call PixManager.PixRecebido 30");
            k.Send("wait 0.2");
            Assert.Equal(330, Creditos(k.Show()));

            Caixa.Saem(k, Cena, "txtCreditos", 330);
        }
    }

    [Fact]
    public void ACreditBelowOneCoinStaysStoredThroughARound()
    {
        using (var k = new Kiosk())
        {
            // 10,05 at 10 cents a credit: 100 credits and 5 cents
            NoJogo(k, new Dictionary<string, object> { { "Credits", 1005 }, { "CurrentGameCoin", 10 } });
            Assert.Equal(100, Creditos(k.Show()));
            k.Send("key B");
            FimDoSorteio(k);
            k.Send("key B");
            for (int i = 0; i < 12 && Valor(k.Show(), "txtBolas") != 0; i++) k.Send("wait 0.5");
            k.Send("wait 1");
            Assert.Equal(Creditos(k.Show()) * 10 + 5, k.ReadPrefs().GetProperty("Credits").GetInt32());
        }
    }

    [Fact]
    public void APrizeCutOffBeforeItIsPaidIsKeptAndReturnedOnTheNextStart()
    {
        using (var k = new Kiosk())
        {
            NoJogoComDestrava(k);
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
