// Silver Ball (scene SilverBall, SilverBall), as the lobby launches it: a round drawn, marked and paid, extra balls bought
// and declined (the declined slots show the balls that would have come), the jackpot the site releases, auto play,
// credits in and cash-out, a prize cut off and returned; then the rules the round rests on (what a card pays by its
// lines, what an extra ball costs), checked against the play logs.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;
using static Tela;

public class SilverBallTests
{
    const string Dev = "dev-on";
    static readonly int[] Tabela = { 4, 100, 1000 };

    static int IndiceNoMenu()
    {
        var lista = (System.Array)typeof(Scenes).GetField("JogosDoMenu", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        for (int i = 0; i < lista.Length; i++)
            if (lista.GetValue(i).ToString().Contains("SilverBall")) return i;
        return -1;
    }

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
        k.Send("scene SilverBall");
        k.WaitFor("txtPremios0:", 5);
        return k;
    }

    static int Creditos(string tela) { return Valor(tela, "txtCredito"); }

    /// <summary>Runs the draw to its end: the extra-ball offer, or the buttons back.</summary>
    static string FimDoSorteio(Kiosk k)
    {
        string tela = k.Show();
        for (int i = 0; i < 80 && !(tela.Contains("lblExtra:") || (tela.Contains("txtJoga: JOGAR") && !tela.Contains("BOA SORTE"))); i++)
        {
            k.Send("wait 0.5");
            tela = k.Show();
        }
        k.Send("wait 1.5");
        return k.Show();
    }

    static int[] Bolas(string tela, string nome)
    {
        return Regex.Matches(tela, "^" + nome + ": (\\d+)$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    /// <summary>A card's prize by the table: its best figure (1, 2 or 3 full rows of 5) times the bet.</summary>
    static int PremioDaCartela(int[] cartela, ISet<int> sorteadas, int aposta)
    {
        int linhas = Enumerable.Range(0, 3).Count(l => cartela.Skip(l * 5).Take(5).All(sorteadas.Contains));
        return linhas == 0 ? 0 : Tabela[linhas - 1] * aposta;
    }

    /// <summary>Recomputes each round's card prizes from its cards, its 33 balls and the extras bought.</summary>
    static void ConfereRodadas(IEnumerable<PlayLog> logs)
    {
        foreach (PlayLog log in logs)
        {
            var c = Campos(log.Dados);
            int[] abertas = Numeros(c["cartelas"]);
            int aposta = log.Aposta / abertas.Sum();
            var bolas = new HashSet<int>(Numeros(c["bolas"]).Take(33));
            if (c.ContainsKey("extras") && c["extras"].Length > 0)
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
            k.Prefs(Prefs(null));
            k.Start(Dev);
            k.WaitFor("lblJogo:");
            k.Send("key G");
            Assert.Contains("lblJogo: Silver Ball", k.Show());
            k.Send("key B");
            string tela = k.WaitFor("txtPremios0:", 5);
            Assert.Contains("scene SilverBall", tela);
            Assert.Contains("txtPremios2: 1000", tela);
            Assert.Equal(60, Regex.Matches(tela, "^c[1-4]_\\d+: \\d+$", RegexOptions.Multiline).Count);

            // Card 4 off and on again; the bet follows the open cards. New cards are dealt.
            k.Send("key M");
            tela = k.Show();
            Assert.Contains("lblFundo4: CARTELA 4 DESLIGADA", tela);
            Assert.Contains("txtValor: 3", tela);
            k.Send("key M");
            Assert.Contains("txtValor: 4", k.Show());
            string c1 = string.Join(",", Bolas(tela, "c1_\\d+"));
            k.Send("key N");
            k.Send("wait 0.2");
            Assert.NotEqual(c1, string.Join(",", Bolas(k.Show(), "c1_\\d+")));

            // The lobby's game sets the coin (the club's credit value): 100 in, 100 / coin credits.
            k.Send("key P");
            k.Send("wait 2");
            int creditos = Creditos(k.Show());
            Assert.True(creditos > 0);
            int moeda = 100 / creditos;
            k.Send("key B");
            tela = FimDoSorteio(k);
            // 33 balls in the tube, the big ball showing the last one, the cards marked.
            int[] tubo = Bolas(tela, "numBola\\d?");
            Assert.Equal(33, tubo.Length);
            Assert.Equal(tubo.Last(), Valor(tela, "numBolao"));
            Assert.True(Regex.Matches(tela, "^m[1-4]_\\d+: \\*$", RegexOptions.Multiline).Count > 0);
            if (tela.Contains("lblExtra:")) k.Send("key B");
            k.Send("key B");
            k.Send("wait 2");
            tela = k.Show();

            PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == "SilverBall");
            Assert.Equal(4, log.Aposta);
            Assert.Equal(tubo, Numeros(Campos(log.Dados)["bolas"]).Take(33).ToArray());
            Assert.Equal(creditos - 4 + log.Premio, Creditos(tela));
            ConfereRodadas(new[] { log });
            var prefs = k.ReadPrefs();
            Assert.Equal((creditos - 4 + log.Premio) * moeda, prefs.GetProperty("Credits").GetInt32());
            Assert.Equal(4 * moeda, prefs.GetProperty("hallo-apostado").GetInt32());
            if (log.Premio > 0) Assert.Equal(log.Premio * moeda, prefs.GetProperty("hallo-premiado").GetInt32());

            k.Send("call Toggle.OnPointerClick");
            Assert.Contains("scene GameMenu", k.WaitFor("lblJogo:", 5));
        }
    }

    [Fact]
    public void ExtraBallsCostWhatTheCardsOneBallAwayAskAndTheDeclinedSlotsShowTheBallsThatWouldHaveCome()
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
                k.Send("key B");
                tela = FimDoSorteio(k);
                if (!tela.Contains("lblExtra:")) { k.Send("key B"); k.Send("wait 0.5"); }
            }
            Assert.Contains("lblExtra:", tela);
            Assert.Contains("txtTurbo: EXTRA", tela);
            Assert.Contains("txtJoga: CANCELAR", tela);

            // The price: for each open row one ball short, 0 (a first line), 2 (a second) or 20 (the full card)
            // per bet; at least one bet. A free slot costs nothing.
            int preco = 0;
            for (int c = 1; c <= 4; c++)
            {
                var marcas = new HashSet<int>(Regex.Matches(tela, "^m" + c + "_(\\d+): \\*$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)));
                int feitas = Enumerable.Range(0, 3).Count(l => Enumerable.Range(l * 5, 5).All(marcas.Contains));
                int quase = Enumerable.Range(0, 3).Count(l => Enumerable.Range(l * 5, 5).Count(marcas.Contains) == 4);
                preco += quase * new[] { 0, 2, 20 }[System.Math.Min(feitas, 2)];
            }
            preco = System.Math.Max(preco, 1);
            int pedido = Valor(tela, "txtExtraPrice");
            Assert.True(pedido == preco || (pedido == 0 && tela.Contains("lblJxz:")), "price " + pedido + ", expected " + preco);

            int antes = Creditos(tela);
            k.Send("key F");
            k.Send("wait 1.5");
            tela = k.Show();
            Assert.Equal(antes - pedido, Creditos(tela));

            // Declining: the seven slots left show the next seven balls of the round's order, one each.
            k.Send("key B");
            k.Send("wait 0.5");
            tela = k.Show();
            Assert.Equal(7, Regex.Matches(tela, "^lblCancelada\\d: CANCELADA$", RegexOptions.Multiline).Count);
            int[] mostradas = Bolas(tela, "numBola");
            k.Send("key B");
            k.Send("wait 2");
            PlayLog log = k.Server.State.PlayLogs.Last(l => l.Jogo == "SilverBall");
            int[] ordem = Numeros(Campos(log.Dados)["bolas"]);
            Assert.Equal(ordem.Skip(34).Take(7).ToArray(), mostradas.Skip(mostradas.Length - 7).ToArray());

            // The log has the extra at its price, and every round's cards pay by the table.
            Assert.Contains(Campos(log.Dados)["extras"], new[] { "0:" + ordem[33] + ":" + pedido, "0:" + ordem[33] + ":" + preco });
            ConfereRodadas(k.Server.State.PlayLogs.Where(l => l.Jogo == "SilverBall"));
            Assert.Equal(log.Credito, Creditos(k.Show()));
        }
    }

    [Fact]
    public void TheSitesReleaseForcesABingoThatPaysTheJackpotWhichThenRestartsAndTheLockIsRearmed()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Destrava = 6);
            k.Server.State.SetParam(Dev, "acum6med", "80");
            NoJogo(k);
            k.Send("wait 2");
            k.Send("key P");
            k.Send("wait 2");
            k.Send("key G");
            k.Send("key G");
            string tela = k.Show();
            Assert.Contains("txtValor: 12", tela);
            Match acum = Regex.Match(tela, "^txtAcumulado: R\\$ ([\\d.]+),(\\d\\d)$", RegexOptions.Multiline);
            Assert.True(acum.Success);
            int acumulado = int.Parse(acum.Groups[1].Value.Replace(".", "") + acum.Groups[2].Value);
            Assert.DoesNotContain("lblPorta:", tela);

            k.Send("key B");
            tela = FimDoSorteio(k);
            Assert.Equal(15, Regex.Matches(tela, "^m1_\\d+: \\*$", RegexOptions.Multiline).Count);
            // 1000 a bet for the full card, plus the jackpot in credits (what it showed and this round's share of 12).
            int premio = Valor(tela, "txtPremio");
            Assert.True(premio >= 3000 + acumulado + 1, "prize " + premio + ", jackpot " + acumulado);
            Assert.Equal(premio, k.ReadPrefs().GetProperty("premio").GetInt32());

            // Play declines an open extra offer first, then pays.
            if (tela.Contains("lblExtra:")) k.Send("key B");
            k.Send("key B");
            k.Send("wait 2");
            tela = k.Show();
            Assert.Equal(100 - 12 + premio, Creditos(tela));
            Assert.Contains("txtAcumulado: R$ 60,00", tela);
            Assert.Equal(0, k.ReadPrefs().GetProperty("premio").GetInt32());

            // The next round closes the forced one: the release is taken back on the server.
            k.Send("key B");
            k.Send("wait 2");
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
            // At the player's 20 frames a second the extra offer opens after the draw has freed Play, and an auto
            // Play in between can leave the table stuck; the first round is logged either way.
            for (int i = 0; i < 30 && k.Server.State.PlayLogs.Count(l => l.Jogo == "SilverBall") < 1; i++) k.Send("wait 2");
            k.Send("call SilverBall.dAuto");
            Assert.DoesNotContain("lblAuto: AUTO", k.Show());
            var logs = k.Server.State.PlayLogs.Where(l => l.Jogo == "SilverBall").ToList();
            Assert.NotEmpty(logs);
            Assert.True(Creditos(k.Show()) < 500);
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
            Assert.Equal(300, Creditos(k.WaitFor("txtCredito: 300", 12)));
            k.Send("call SilverBall.goToPix");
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
            for (int i = 0; i < 3; i++) k.Send("call SilverBall.showPass");
            k.Send("type SilverBall.pgPass 1234");
            k.Send("call SilverBall.pagamentoManual");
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

            // Over the device's credit limit, LockCheck's forced payout takes the game back to the lobby.
            k.Server.State.Update(Dev, d => d.MaxCredit = 300);
            k.Send("wait 4");
            for (int i = 0; i < 4; i++) k.Send("key P");
            Assert.Contains("scene GameMenu", k.WaitFor("scene GameMenu", 12));
            Assert.Equal(400, k.ReadPrefs().GetProperty("Credits").GetInt32());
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
            string tela = FimDoSorteio(k);
            int premio = Valor(tela, "txtPremio");
            Assert.True(premio >= 3000);
            Assert.Equal(premio, k.ReadPrefs().GetProperty("premio").GetInt32());
            k.Quit();

            k.Start(Dev);
            k.WaitFor("lblJogo:", 6);
            var prefs = k.ReadPrefs();
            Assert.Equal(88 + premio, prefs.GetProperty("Credits").GetInt32());
            Assert.Equal(0, prefs.GetProperty("premio").GetInt32());
        }
    }
}
