// Hot Bingo (scene HotBingo), as the lobby launches it: a round drawn, marked and paid, extra balls bought and declined,
// the jackpot the site releases, auto play, credits in and cash-out, a prize cut off and returned; then the rules the
// round rests on (what a card pays by its figure: corners, line, two lines, full card), checked against the play logs.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;
using static Tela;

public class HotBingoTests
{
    const string Dev = "dev-on";
    // per bet: the four corners, a line, two lines, the full card
    static readonly int[] Tabela = { 1, 4, 100, 1000 };

    static int IndiceNoMenu() { return Kiosk.LobbyScenes().IndexOf("HotBingo"); }

    static Dictionary<string, object> PrefsDoKiosk()
    {
        return new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } };
    }

    static Kiosk NoJogo(Kiosk k)
    {
        k.Prefs(PrefsDoKiosk());
        k.Start(Dev);
        k.WaitFor("lblJogo:", 6);
        k.Send("scene HotBingo");
        k.WaitFor("apostaCartela4:", 5);
        k.Send("wait 0.5");
        return k;
    }

    static int Creditos(string tela) { return Valor(tela, "txtCredito"); }

    static int Logs(Kiosk k) { return k.Server.State.PlayLogs.Count(l => l.Jogo == "HotBingo"); }

    /// <summary>Plays B and runs the draw to its end: the extra-ball offer, or the round settled and paid.</summary>
    static string Joga(Kiosk k)
    {
        int antes = Logs(k);
        k.Send("key B");
        string tela = k.Show();
        for (int i = 0; i < 80 && !tela.Contains("lblExtra:") && Logs(k) == antes; i++)
        {
            k.Send("wait 0.5");
            tela = k.Show();
            if (tela.Contains("txtJoga: PARAR")) k.Send("key B");
        }
        if (!tela.Contains("lblExtra:")) { k.Send("wait 4"); tela = k.Show(); }
        return tela;
    }

    /// <summary>A card's prize by the table: its best figure times the bet (rows of 5, in ascending order).</summary>
    static int PremioDaCartela(int[] cartela, ISet<int> sorteadas, int aposta)
    {
        int linhas = Enumerable.Range(0, 3).Count(l => cartela.Skip(l * 5).Take(5).All(sorteadas.Contains));
        bool cantos = new[] { 0, 4, 10, 14 }.All(i => sorteadas.Contains(cartela[i]));
        int figura = linhas == 3 ? 4 : linhas == 2 ? 3 : linhas == 1 ? 2 : cantos ? 1 : 0;
        return figura == 0 ? 0 : Tabela[figura - 1] * aposta;
    }

    /// <summary>Recomputes each round's card prizes from its cards, its 33 balls and the extras bought.</summary>
    static void ConfereRodadas(IEnumerable<PlayLog> logs) { Tela.ConfereRodadas(logs, 33, PremioDaCartela); }

    [Fact]
    public void TheLobbyLaunchesTheGameARoundDrawsMarksAndPaysAndTheMenuReturns()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0, IndiceNoMenu() });
            k.Prefs(PrefsDoKiosk());
            k.Start(Dev);
            k.WaitFor("lblJogo:");
            k.Send("key G");
            Assert.Contains("lblJogo: Hot Bingo", k.Show());
            k.Send("key B");
            string tela = k.WaitFor("apostaCartela4:", 5);
            Assert.Contains("scene HotBingo", tela);
            Assert.Equal(60, Regex.Matches(tela, "^c[1-4]_\\d+: \\d+$", RegexOptions.Multiline).Count);

            // Card 4 off and on again: the bet follows the open cards; the bet steps up and shows the table.
            k.Send("key M");
            tela = k.Show();
            Assert.Contains("lblFundo4: CARTELA 4 DESLIGADA", tela);
            Assert.Contains("txtAposta: 3", tela);
            Assert.Contains("txtCanto: 1", tela);
            k.Send("key M");
            k.Send("key G");
            tela = k.Show();
            Assert.Contains("txtAposta: 8", tela);
            Assert.Contains("txtBingo: 2000", tela);
            Assert.Contains("txtDupla: 200", tela);
            Assert.Contains("txtLinha: 8", tela);
            for (int i = 0; i < 19; i++) k.Send("key G");
            Assert.Contains("txtAposta: 4", k.Show());
            string c1 = string.Join(",", Regex.Matches(tela, "^c1_\\d+: (\\d+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
            k.Send("key N");
            k.Send("wait 0.2");
            string novo = string.Join(",", Regex.Matches(k.Show(), "^c1_\\d+: (\\d+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
            Assert.NotEqual(c1, novo);

            k.Send("key P");
            k.Send("wait 2");
            int creditos = Creditos(k.Show());
            Assert.True(creditos > 0);
            int moeda = 100 / creditos;
            tela = Joga(k);
            Assert.True(Regex.Matches(tela, "^m[1-4]_\\d+: \\*$", RegexOptions.Multiline).Count > 0);
            Assert.Equal(33, Regex.Matches(tela, "^bolaNum: \\d+$", RegexOptions.Multiline).Count);
            if (tela.Contains("lblExtra:")) { k.Send("key B"); k.Send("wait 4"); }
            tela = k.Show();

            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == "HotBingo");
            Assert.Equal(4, log.Aposta);
            ConfereRodadas(new[] { log });
            // A spinner, if one came, paid the bet times one of its multipliers beside the cards' prize.
            var prefs = k.ReadPrefs();
            int piao = (prefs.TryGetProperty("hallo-premiado", out var p) ? p.GetInt32() : 0) / moeda - log.Premio;
            Assert.Contains(piao, new[] { 0, 8, 12, 20, 40, 80, 200 });
            Assert.Equal(creditos - 4 + log.Premio + piao, Creditos(tela));
            Assert.Equal((creditos - 4 + log.Premio + piao) * moeda, prefs.GetProperty("Credits").GetInt32());
            Assert.Equal(4 * moeda, prefs.GetProperty("hallo-apostado").GetInt32());

            k.Send("call Toggle.OnPointerClick");
            Assert.Contains("scene GameMenu", k.WaitFor("lblJogo:", 5));
        }
    }

    [Fact]
    public void ExtraBallsCostWhatTheCardsOneBallAwayAskAndTheUnboughtOnesShowTheirOwnBalls()
    {
        using (var k = new Kiosk())
        {
            NoJogo(k);
            for (int i = 0; i < 3; i++) k.Send("key P");
            k.Send("wait 2");
            string tela = "";
            for (int r = 0; r < 15 && !tela.Contains("lblExtra:"); r++)
            {
                tela = Joga(k);
                if (!tela.Contains("lblExtra:")) { k.Send("key B"); k.Send("wait 0.3"); }
            }
            Assert.Contains("lblExtra:", tela);
            // the price shows half a second after the offer
            k.Send("wait 1");
            tela = k.Show();
            Assert.Contains("txtTurbo: EXTRA", tela);
            Assert.Contains("txtJoga: CANCELAR", tela);

            // The price: for each card, the weight of the best figure one ball would make (corners 0, line 0,
            // two lines 2, full card 20) times the bet; at least one bet.
            int preco = 0;
            for (int c = 1; c <= 4; c++)
            {
                var marcas = new HashSet<int>(Regex.Matches(tela, "^m" + c + "_(\\d+): \\*$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)));
                System.Func<HashSet<int>, int> figura = ms =>
                {
                    int l = Enumerable.Range(0, 3).Count(x => Enumerable.Range(x * 5, 5).All(ms.Contains));
                    return l == 3 ? 4 : l == 2 ? 3 : l == 1 ? 2 : new[] { 0, 4, 10, 14 }.All(ms.Contains) ? 1 : 0;
                };
                int agora = figura(marcas);
                int melhor = Enumerable.Range(0, 15).Where(i => !marcas.Contains(i)).Select(i => figura(new HashSet<int>(marcas) { i })).DefaultIfEmpty(0).Max();
                if (melhor > agora) preco += new[] { 0, 0, 2, 20 }[melhor - 1];
            }
            preco = System.Math.Max(preco, 1);
            Assert.Equal(preco, Valor(tela, "txte_price"));

            int antes = Creditos(tela);
            k.Send("key F");
            k.Send("wait 1.5");
            tela = k.Show();
            Assert.Equal(antes - preco, Creditos(tela));

            // Declining shows the extras not bought: slot k holds the ball the k-th purchase would have drawn. (An offer
            // that the bought ball closed ends the round without them.)
            bool recusada = tela.Contains("lblExtra:");
            if (recusada) { k.Send("key B"); k.Send("wait 0.5"); }
            tela = k.Show();
            k.Send("wait 4");
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Last(l => l.Jogo == "HotBingo");
            var campos = Campos(log.Dados);
            int[] ordem = Numeros(campos["bolas"]);
            string[] extras = campos["extras"].Split(',');
            Assert.Equal("0:" + ordem[33] + ":" + preco, extras[0]);
            for (int s = extras.Length + 1; recusada && s <= 9; s++)
                Assert.Contains("extraNum" + s + ": " + ordem[32 + s], tela);
            ConfereRodadas(k.Server.State.PlayLogs.Where(l => l.Jogo == "HotBingo"));
        }
    }

    [Fact]
    public void TheSitesReleaseForcesABingoThatPaysTheJackpotWhichThenRestartsAndTheLockIsRearmed()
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
            Match acum = Regex.Match(tela, "^txtAcumulado: R\\$ ([\\d.]+),(\\d\\d)$", RegexOptions.Multiline);
            Assert.True(acum.Success);
            int acumulado = int.Parse(acum.Groups[1].Value.Replace(".", "") + acum.Groups[2].Value);

            int antes = Logs(k);
            k.Send("key B");
            for (int i = 0; i < 60 && !Regex.IsMatch(k.Show(), "^txtBola: $|^lblExtra:", RegexOptions.Multiline) && k.Show().Contains("txtBola: "); i++) k.Send("wait 0.5");
            k.Send("wait 1");
            tela = k.Show();
            Assert.Equal(15, Regex.Matches(tela, "^m1_\\d+: \\*$", RegexOptions.Multiline).Count);
            if (tela.Contains("lblExtra:")) k.Send("key B");
            k.WaitUntil(() => Logs(k) > antes, 10);
            k.Send("wait 4");
            tela = k.Show();

            // 1000 a bet for the full card, plus the jackpot in credits (what it showed, grown by this round's share).
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Last(l => l.Jogo == "HotBingo");
            int premio1 = Numeros(Campos(log.Dados)["premios"])[0];
            Assert.True(premio1 >= 3000 + acumulado, "card 1 " + premio1 + ", jackpot " + acumulado);
            int piao = k.ReadPrefs().GetProperty("hallo-premiado").GetInt32() - log.Premio;
            Assert.Equal(100 - 12 + log.Premio + piao, Creditos(tela));
            Assert.DoesNotContain("txtAcumulado: " + acum.Groups[0].Value.Substring(14), tela);
            Assert.Equal(0, k.ReadPrefs().GetProperty("premio").GetInt32());

            // The forced round is closed: the release is taken back on the server.
            k.WaitUntil(() => k.Server.State.Travas.Contains(Dev));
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
            ConfereRodadas(Auto(k, "HotBingo", "HotBingo", 4, 120));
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
            k.Server.State.AddSiteCredit(Dev, 2);
            for (int i = 0; i < 24 && Creditos(k.Show()) == 100; i++) k.Send("wait 0.5");
            int site = Creditos(k.Show());
            Assert.True(site > 100);
            k.Send("call HotBingo.goToPix");
            k.Send("call PixManager.PixRecebido 30");
            k.Send("wait 0.2");
            Assert.True(Creditos(k.Show()) > site);
            int total = Creditos(k.Show());

            Caixa.Saem(k, "HotBingo", "txtCredito", total);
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
            for (int i = 0; i < 60 && Regex.Matches(k.Show(), "^m1_\\d+: \\*$", RegexOptions.Multiline).Count < 15; i++) k.Send("wait 0.5");
            k.Send("wait 0.5");
            int premio = k.ReadPrefs().GetProperty("premio").GetInt32();
            int creditos = k.ReadPrefs().GetProperty("Credits").GetInt32();
            Assert.True(premio >= 3000);
            k.Quit();

            k.Start(Dev);
            k.WaitFor("lblJogo:", 6);
            var prefs = k.ReadPrefs();
            Assert.Equal(creditos + premio, prefs.GetProperty("Credits").GetInt32());
            Assert.Equal(0, prefs.GetProperty("premio").GetInt32());
        }
    }
}
