// Turbo90 (scene Turbo90, TurboScript), as the lobby launches it: a round drawn, marked and paid, extra balls bought or
// declined, the jackpot the site releases, auto play, credits in and cash-out, a prize cut off and returned, the menu;
// then the rules the round rests on (what a card pays by its corners and lines), checked against the play logs.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;
using static Tela;

public class TurboTests
{
    const string Dev = "dev-on";
    // per bet: the four corners, a line, two lines, the full card
    static readonly int[] Tabela = { 1, 4, 100, 1000 };

    static int IndiceNoMenu() { return Kiosk.LobbyScenes().IndexOf("Turbo90"); }

    static Dictionary<string, object> Prefs(Dictionary<string, object> extra)
    {
        var prefs = new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } };
        if (extra != null) foreach (var p in extra) prefs[p.Key] = p.Value;
        return prefs;
    }

    static Kiosk NoJogo(Kiosk k, Dictionary<string, object> extra = null)
    {
        k.Prefs(Prefs(extra));
        k.Start(Dev);
        k.WaitFor("lblJogo:", 6);
        k.Send("scene Turbo90");
        k.WaitFor("txtBingo:", 5);
        k.Send("wait 0.5");
        return k;
    }

    static int Creditos(string tela) { return Valor(tela, "txtCredito"); }

    /// <summary>A money label (R$ 1.234,56) in cents.</summary>
    static long Dinheiro(string tela, string nome)
    {
        Match m = Regex.Match(tela, "^" + nome + ": (.*)$", RegexOptions.Multiline);
        return m.Success ? long.Parse(Regex.Replace(m.Groups[1].Value, "\\D", "")) : 0;
    }

    /// <summary>Runs the draw to its end: the extra-ball offer, or the round settled and paid.</summary>
    static string FimDoSorteio(Kiosk k)
    {
        string tela = k.Show();
        for (int i = 0; i < 80 && !(tela.Contains("lblExtra:") || tela.Contains("txtInfo: APERTE JOGAR")); i++)
        {
            k.Send("wait 0.5");
            tela = k.Show();
        }
        return tela;
    }

    /// <summary>Declines an offer if there is one and waits for the prize's count-up to end.</summary>
    static string Encerra(Kiosk k, string tela)
    {
        if (tela.Contains("lblExtra:")) k.Send("key B");
        k.Send("wait 0.5");
        return FimDoSorteio(k);
    }

    /// <summary>
    /// A card's prize by the table: its best figure times the bet. The card is 3 rows of 5 in ascending order; the
    /// corners are its first and last numbers of the first and last rows.
    /// </summary>
    static int PremioDaCartela(int[] cartela, ISet<int> sorteadas, int aposta)
    {
        int linhas = Enumerable.Range(0, 3).Count(l => cartela.Skip(l * 5).Take(5).All(sorteadas.Contains));
        if (linhas > 0) return Tabela[linhas] * aposta;
        bool cantos = new[] { 0, 4, 10, 14 }.All(i => sorteadas.Contains(cartela[i]));
        return cantos ? Tabela[0] * aposta : 0;
    }

    /// <summary>Recomputes each round's card prizes from its cards, its 33 balls and the extras bought.</summary>
    static void ConfereRodadas(IEnumerable<PlayLog> logs) { Tela.ConfereRodadas(logs, 33, PremioDaCartela); }

    [Fact]
    public void TheLobbyLaunchesTheGameARoundDrawsMarksAndPaysAndTheMenuReturns()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0, IndiceNoMenu() });
            k.Prefs(Prefs(null));
            k.Start(Dev);
            k.WaitFor("lblJogo:", 6);
            k.Send("key G");
            Assert.Contains("lblJogo: Turbo 90", k.Show());
            k.Send("key B");
            string tela = k.WaitFor("txtBingo:", 5);
            Assert.Contains("scene Turbo90", tela);
            Assert.Equal(60, Regex.Matches(tela, "^c[1-4]_\\d+: \\d+$", RegexOptions.Multiline).Count);

            // Card 4 off and on again; the bet follows the open cards and the table the bet. New cards are dealt.
            k.Send("key M");
            tela = k.Show();
            Assert.Contains("lblFundo4: CARTELA 4 DESLIGADA", tela);
            Assert.Contains("txtAposta: 3", tela);
            k.Send("key M");
            k.Send("key G");
            tela = k.Show();
            Assert.Contains("txtAposta: 8", tela);
            Assert.Contains("txtBingo: 2000", tela);
            Assert.Contains("txtCanto: 2", tela);
            for (int i = 0; i < 19; i++) k.Send("key G");
            Assert.Contains("txtAposta: 4", k.Show());
            string c1 = string.Join(",", Regex.Matches(tela, "^c1_\\d+: (\\d+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
            k.Send("key N");
            k.Send("wait 0.2");
            string novo = string.Join(",", Regex.Matches(k.Show(), "^c1_\\d+: (\\d+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
            Assert.NotEqual(c1, novo);

            // The lobby's game sets the coin: 100 in, 100 / coin credits. A round played with Turbo (key F).
            k.Send("key P");
            k.Send("wait 2");
            int creditos = Creditos(k.Show());
            Assert.True(creditos > 0);
            int moeda = 100 / creditos;
            k.Send("key F");
            tela = FimDoSorteio(k);
            Assert.True(Regex.Matches(tela, "^m[1-4]_\\d+: \\*$", RegexOptions.Multiline).Count > 0);
            tela = Encerra(k, tela);
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == "Turbo90");
            Assert.Equal(4, log.Aposta);
            ConfereRodadas(new[] { log });
            Assert.Equal(creditos - 4 + log.Premio, Creditos(tela));
            Assert.Equal(log.Credito, Creditos(tela));
            var prefs = k.ReadPrefs();
            Assert.Equal((creditos - 4 + log.Premio) * moeda, prefs.GetProperty("Credits").GetInt32());
            Assert.Equal(4 * moeda, prefs.GetProperty("hallo-apostado").GetInt32());
            if (log.Premio > 0) Assert.Equal(log.Premio * moeda, prefs.GetProperty("hallo-premiado").GetInt32());

            k.Send("call Toggle.OnPointerClick");
            Assert.Contains("scene GameMenu", k.WaitFor("lblJogo:", 5));
            k.WaitUntil(k.LastPlayLogReceived);
            Assert.Single(k.Server.State.PlayLogs);
        }
    }

    [Fact]
    public void AnExtraBallCostsWhatTheCardsOneBallAwayAskAndADeclinedOfferEndsTheRound()
    {
        using (var k = new Kiosk())
        {
            NoJogo(k);
            k.Send("key P");
            k.Send("key P");
            k.Send("wait 2");
            string tela = "";
            for (int r = 0; r < 12 && !tela.Contains("lblExtra:"); r++)
            {
                if (r > 0) k.Send("key B");
                k.Send("key B");
                tela = FimDoSorteio(k);
            }
            Assert.Contains("lblExtra:", tela);
            Assert.Contains("txtTurbo: EXTRA", tela);

            // The price: for each card, each figure bigger than the one it has that one ball would make: the corners 0,
            // a line 1, two lines 2, the full card 20, per bet; at least one bet.
            int preco = 0;
            for (int c = 1; c <= 4; c++)
            {
                var marcas = new HashSet<int>(Regex.Matches(tela, "^m" + c + "_(\\d+): \\*$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)));
                int feitas = Enumerable.Range(0, 3).Count(l => Enumerable.Range(l * 5, 5).All(marcas.Contains));
                int quase = Enumerable.Range(0, 3).Count(l => Enumerable.Range(l * 5, 5).Count(marcas.Contains) == 4);
                preco += quase * new[] { 1, 2, 20 }[feitas];
            }
            preco = System.Math.Max(preco, 1);
            int antes = Creditos(tela);
            k.Send("key F");
            k.Send("wait 1");
            tela = k.Show();
            Assert.Equal(antes - preco, Creditos(tela));
            Assert.Equal(antes - preco, k.ReadPrefs().GetProperty("Credits").GetInt32());

            // Declining ends the round: the balls that would have come are shown (slot k the draw's ball 32 + k), the log
            // has the extra bought, and its cards pay by the table. (The next offer can show a little after the purchase.)
            tela = Encerra(k, k.WaitFor("lblExtra:", 5));
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Last(l => l.Jogo == "Turbo90");
            int[] ordem = Numeros(Campos(log.Dados)["bolas"]);
            Assert.Equal("0:" + ordem[33] + ":" + preco, Campos(log.Dados)["extras"].Split(',')[0]);
            Assert.Contains("extra2Num: " + ordem[34], tela);
            Assert.Contains("extra3Num: " + ordem[35], tela);
            ConfereRodadas(k.Server.State.PlayLogs.Where(l => l.Jogo == "Turbo90"));
            Assert.Equal(log.Credito, Creditos(tela));
        }
    }

    [Fact]
    public void TheSitesReleaseForcesABingoThatPaysTheJackpotWhichRestartsAndALaterCutOffPrizeReturnsOnTheNextStart()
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
            Assert.Contains("txtBingo: 3000", tela);
            Assert.DoesNotContain("lblTampa:", tela);
            long mostrado = Dinheiro(tela, "txtAcumulado");

            k.Send("key B");
            tela = FimDoSorteio(k);
            Assert.Equal(15, Regex.Matches(tela, "^m1_\\d+: \\*$", RegexOptions.Multiline).Count);
            // the bet grew the jackpot by the site's 2% of 12 (0.24 cents), which the cards show rounded up, in credits
            int acumulado = Valor(tela, "acumCartela1");
            Assert.Equal(mostrado + 1, acumulado);
            tela = Encerra(k, tela);
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == "Turbo90");
            int[] premios = Numeros(Campos(log.Dados)["premios"]);
            // 1000 a bet for the full card, plus the jackpot in credits; the jackpot starts again from its initial value.
            Assert.Equal(3000 + acumulado, premios[0]);
            Assert.Equal(100 - 12 + log.Premio, Creditos(tela));
            Assert.True(Dinheiro(tela, "txtAcumulado") < mostrado, "jackpot " + Dinheiro(tela, "txtAcumulado") + " after " + mostrado);
            k.Send("wait 1");
            k.WaitUntil(() => k.Server.State.Travas.Contains(Dev));
            Assert.Contains(Dev, k.Server.State.Travas);
            Assert.Equal(0, k.Server.State.GetDevice(Dev).Destrava);

            // Leaving with the paid round still on the board neither pays it again nor leaves it pending.
            var prefs = k.ReadPrefs();
            int premiado = prefs.GetProperty("hallo-premiado").GetInt32();
            Assert.Equal(log.Premio, premiado);
            k.Send("call Toggle.OnPointerClick");
            Assert.Contains("scene GameMenu", k.WaitFor("lblJogo:", 5));
            k.Send("wait 3");
            prefs = k.ReadPrefs();
            Assert.Equal(0, prefs.GetProperty("premio").GetInt32());
            Assert.Equal(premiado, prefs.GetProperty("hallo-premiado").GetInt32());
            Assert.Equal(Creditos(tela), prefs.GetProperty("Credits").GetInt32());

            // A prize cut off before its count-up is kept and returned on the next start.
            k.Server.State.Update(Dev, d => d.Destrava = 6);
            k.Send("scene Turbo90");
            k.WaitFor("txtBingo:", 5);
            k.Send("wait 2");
            k.Send("key G");
            k.Send("key G");
            k.Send("key B");
            tela = k.Show();
            for (int i = 0; i < 80 && !(tela.Contains("lblExtra:") || tela.Contains("txtInfo: PRÊMIO:")); i++)
            {
                k.Send("wait 0.5");
                tela = k.Show();
            }
            if (tela.Contains("lblExtra:"))
            {
                k.Send("key B");
                tela = k.Show();
            }
            int credito = Creditos(tela);
            int premio = Valor(tela, "txtInfo");
            Assert.True(premio >= 3000);
            Assert.Equal(premio, k.ReadPrefs().GetProperty("premio").GetInt32());
            k.Quit();

            k.Start(Dev);
            k.WaitFor("lblJogo:", 6);
            prefs = k.ReadPrefs();
            Assert.Equal(credito + premio, prefs.GetProperty("Credits").GetInt32());
            Assert.Equal(0, prefs.GetProperty("premio").GetInt32());
        }
    }

    [Fact]
    public void AutoPlayBuysTheChosenExtrasAndEveryRoundPaysByTheTable()
    {
        using (var k = new Kiosk())
        {
            NoJogo(k);
            ConfereRodadas(Auto(k, "Turbo90", "TurboScript", 4, 80));
        }
    }

    [Fact]
    public void CreditsComeInFromTheKeyboardTheSiteAndPixAndGoOutByClicksKeyPasswordAndSite()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.SetParam(Dev, "pix_habilitado", "1");
            NoJogo(k);
            Caixa.Entram(k, "TurboScript", "txtCredito", "CRÉDITO 300");

            Caixa.Saem(k, "TurboScript", "txtCredito", 330);
        }
    }
}
