// Pharaos (scene Pharaos, Farao), as the lobby launches it: a round drawn, marked and paid, extra balls, the jackpot
// the site releases, auto play, credits in and cash-out (with the site's credit and -7 and LockCheck's forced payout,
// which reach the game through its server poll), a prize cut off and returned; then the rules the round rests on
// (what a card pays by its figures, what an extra ball costs), checked against the play logs.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;
using static Tela;

public class FaraoTests
{
    const string Dev = "dev-on";

    // The card's figures on its 3 rows of 5 (index 0-4 the first row), their prize and extra-ball price per bet:
    // the four corners, a row, the pyramid, two rows, the full card.
    static readonly int[][] Figuras =
    {
        new[] { 0, 4, 10, 14 },
        new[] { 0, 1, 2, 3, 4 }, new[] { 5, 6, 7, 8, 9 }, new[] { 10, 11, 12, 13, 14 },
        new[] { 2, 6, 7, 8, 10, 11, 12, 13, 14 },
        Enumerable.Range(0, 10).ToArray(), new[] { 0, 1, 2, 3, 4, 10, 11, 12, 13, 14 }, Enumerable.Range(5, 10).ToArray(),
        Enumerable.Range(0, 15).ToArray(),
    };
    static readonly int[] Premio = { 2, 5, 5, 5, 30, 100, 100, 100, 1000 };
    static readonly int[] Preco = { 0, 0, 0, 0, 1, 2, 2, 2, 20 };

    static int IndiceNoMenu()
    {
        var lista = (System.Array)typeof(Scenes).GetField("JogosDoMenu", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        for (int i = 0; i < lista.Length; i++)
            if (lista.GetValue(i).ToString().Contains("Pharaos")) return i;
        return -1;
    }

    static Kiosk NoLobby(Kiosk k)
    {
        k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } });
        k.Start(Dev);
        k.WaitFor("lblJogo:", 6);
        return k;
    }

    static Kiosk NoJogo(Kiosk k)
    {
        NoLobby(k);
        k.Send("scene Pharaos");
        k.WaitFor("premioCheia:", 5);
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
        k.Send("wait 1");
        return tela;
    }

    /// <summary>A card's prize by the table: its best figure made, times the bet.</summary>
    static int PremioDaCartela(ISet<int> marcadas, int aposta)
    {
        int melhor = 0;
        for (int f = 0; f < Figuras.Length; f++)
            if (Figuras[f].All(marcadas.Contains)) melhor = System.Math.Max(melhor, Premio[f]);
        return melhor * aposta;
    }

    /// <summary>What an extra ball costs a card, per bet: each figure one ball short that would pay more.</summary>
    static int PrecoDaCartela(ISet<int> marcadas)
    {
        int melhor = PremioDaCartela(marcadas, 1), preco = 0;
        for (int f = 0; f < Figuras.Length; f++)
            if (Figuras[f].Count(c => !marcadas.Contains(c)) == 1 && Premio[f] > melhor) preco += Preco[f];
        return preco;
    }

    static ISet<int> Marcadas(int[] cartela, ISet<int> bolas)
    {
        return new HashSet<int>(Enumerable.Range(0, 15).Where(i => bolas.Contains(cartela[i])));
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
            if (c.ContainsKey("extras"))
                foreach (string e in c["extras"].Split(',')) bolas.Add(int.Parse(e.Split(':')[1]));
            int[] premios = Numeros(c["premios"]);
            for (int i = 0; i < 4; i++)
            {
                int esperado = abertas[i] == 1 ? PremioDaCartela(Marcadas(Numeros(c["c" + (i + 1)]), bolas), aposta) : 0;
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
            NoLobby(k);
            k.Send("key G");
            Assert.Contains("lblJogo: Pharaos", k.Show());
            k.Send("key B");
            string tela = k.WaitFor("premioCheia:", 5);
            Assert.Contains("scene Pharaos", tela);
            Assert.Contains("premioPiramide: 30", tela);
            Assert.Equal(60, Regex.Matches(tela, "^c[1-4]_\\d+: \\d+$", RegexOptions.Multiline).Count);

            // Card 4 off and on again; the bet follows the open cards. The bet per card moves the table. New cards.
            k.Send("key M");
            tela = k.Show();
            Assert.Contains("lblFundo4: CARTELA 4 DESLIGADA", tela);
            Assert.Contains("txtValor: 3", tela);
            k.Send("key M");
            k.Send("key G");
            tela = k.Show();
            Assert.Contains("txtValor: 8", tela);
            Assert.Contains("premioCheia: 2000", tela);
            Assert.Contains("apMarca2: APOSTA 2", tela);
            Assert.DoesNotContain("apMarca1:", tela);
            for (int i = 0; i < 9; i++) k.Send("key G");
            Assert.Contains("txtValor: 4", k.Show());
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
            k.Send("key B");
            tela = FimDoSorteio(k);
            Assert.Equal(33, Regex.Matches(tela, "^bola[23]?Num: \\d+$", RegexOptions.Multiline).Count);
            Assert.True(Regex.Matches(tela, "^m[1-4]_\\d+: \\*$", RegexOptions.Multiline).Count > 0);
            if (tela.Contains("lblExtra:")) k.Send("key B");
            k.Send("wait 2");
            tela = k.Show();
            int depois = Creditos(tela);
            var prefs = k.ReadPrefs();
            Assert.Equal(depois * moeda, prefs.GetProperty("Credits").GetInt32());
            Assert.Equal(4 * moeda, prefs.GetProperty("hallo-apostado").GetInt32());

            // A round that paid nothing is logged when the next one starts (its Reset closes it).
            if (!k.Server.State.PlayLogs.Any(l => l.Jogo == "Pharaos")) { k.Send("key B"); k.Send("wait 1"); }
            PlayLog log = k.Server.State.PlayLogs.First(l => l.Jogo == "Pharaos");
            Assert.Equal(4, log.Aposta);
            Assert.Equal(creditos - 4 + log.Premio, depois);
            ConfereRodadas(new[] { log });

            k.Send("call Toggle.OnPointerClick");
            Assert.Contains("scene GameMenu", k.WaitFor("lblJogo:", 5));
        }
    }

    [Fact]
    public void ExtraBallsCostWhatTheCardsOneBallAwayAskAndADeclinedOfferEndsTheRound()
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
            Assert.Contains("txtAposta: BOLA EXTRA", tela);

            // The price: for each figure one ball short that pays more than the best made, its price per bet; at
            // least one bet. A free slot costs nothing.
            int preco = 0;
            for (int c = 1; c <= 4; c++)
                preco += PrecoDaCartela(new HashSet<int>(Regex.Matches(tela, "^m" + c + "_(\\d+): \\*$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value))));
            preco = System.Math.Max(preco, 1);
            int pedido = Valor(tela, "txtValor");
            Assert.True(pedido == preco || (pedido == 0 && tela.Contains("lblGratis")), "price " + pedido + ", expected " + preco);

            int antes = Creditos(tela);
            k.Send("key F");
            k.Send("wait 1");
            tela = k.Show();
            Assert.Equal(antes - pedido, Creditos(tela));

            // Declining ends the round: the log has the extra, and its cards pay by the table.
            if (tela.Contains("lblExtra:")) k.Send("key B");
            k.Send("wait 2");
            PlayLog log = k.Server.State.PlayLogs.Last(l => l.Jogo == "Pharaos");
            Assert.Contains(";extras=", log.Dados);
            Assert.Contains(":" + pedido, Campos(log.Dados)["extras"]);
            ConfereRodadas(k.Server.State.PlayLogs.Where(l => l.Jogo == "Pharaos"));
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
            // 1000 a bet for the full card, plus the jackpot in credits (what it showed and this round's share).
            int premio = Valor(tela, "txtPremio");
            Assert.True(premio >= 3000 + acumulado, "prize " + premio + ", jackpot " + acumulado);
            Assert.Equal(premio, k.ReadPrefs().GetProperty("premio").GetInt32());

            k.Send("key B");
            k.Send("wait 2");
            tela = k.Show();
            Assert.Equal(100 - 12 + premio, Creditos(tela));
            Match depois = Regex.Match(tela, "^txtAcumulado: R\\$ ([\\d.]+),(\\d\\d)$", RegexOptions.Multiline);
            Assert.True(int.Parse(depois.Groups[1].Value.Replace(".", "") + depois.Groups[2].Value) < acumulado);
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
            for (int i = 0; i < 40 && k.Server.State.PlayLogs.Count(l => l.Jogo == "Pharaos") < 4; i++) k.Send("wait 2");
            k.Send("call Farao.dAuto");
            Assert.DoesNotContain("lblAuto: AUTO", k.Show());
            var logs = k.Server.State.PlayLogs.Where(l => l.Jogo == "Pharaos").ToList();
            Assert.True(logs.Count >= 4);
            Assert.All(logs, l => Assert.True(l.Auto));
            Assert.All(logs, l => Assert.True(!l.Dados.Contains(";extras=") || Campos(l.Dados)["extras"].Split(',').Length == 1));
            ConfereRodadas(logs);
        }
    }

    [Fact]
    public void CreditsComeInFromTheKeyboardTheSiteAndPixAndGoOutByClicksKeyPasswordSiteAndLockCheck()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.SetParam(Dev, "pix_habilitado", "1");
            NoJogo(k);
            k.Send("key P");
            k.Send("wait 2");
            Assert.Equal(100, Creditos(k.Show()));
            // The site's credit reaches the game through its server poll.
            k.Server.State.AddSiteCredit(Dev, 2);
            Assert.Equal(300, Creditos(k.WaitFor("Créditos: 300", 12)));
            k.Send("call Farao.goToPix");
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
            for (int i = 0; i < 3; i++) k.Send("call Farao.showPass");
            k.Send("type Farao.pgPass 1234");
            k.Send("call Farao.pagamentoManual");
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

            // Credit above the device's limit: LockCheck forces its payout, which leaves the game for the lobby with the
            // credit kept.
            k.Server.State.Update(Dev, d => d.MaxCredit = 300);
            k.Send("wait 6");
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
