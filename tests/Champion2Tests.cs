// Champion 2 (scene Champion2), as the lobby launches it: a round drawn, marked and paid by the table, extra balls
// priced, bought and declined, the jackpot of the full card, auto play through its settings panel, credits in and
// cash-out; then the rules the round rests on (what each card's best figure pays, what an extra costs, what the full
// card pays with the jackpot), checked against the screen and the play logs.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;
using static Tela;

public class Champion2Tests
{
    const string Dev = "dev-on";

    // The table, in card bets, by figure: corners, one line, two lines, X, three lines, perimeter, four lines, full card.
    // A card pays its best figure. Positions 0..24, five rows of five; lines are the rows.
    static readonly int[] Tabela = { 1, 1, 5, 10, 60, 250, 750, 1000 };
    static readonly int[] Cantos = { 0, 4, 20, 24 };
    static readonly int[] X = { 0, 6, 12, 18, 24, 4, 8, 16, 20 };
    static readonly int[] Perimetro = { 0, 1, 2, 3, 4, 5, 9, 10, 14, 15, 19, 20, 21, 22, 23, 24 };

    static int Figura(ISet<int> marcas)
    {
        int linhas = Enumerable.Range(0, 5).Count(l => Enumerable.Range(l * 5, 5).All(marcas.Contains));
        if (marcas.Count == 25) return 7;
        if (linhas >= 4) return 6;
        if (Perimetro.All(marcas.Contains)) return 5;
        if (linhas == 3) return 4;
        if (X.All(marcas.Contains)) return 3;
        if (linhas == 2) return 2;
        if (linhas == 1) return 1;
        return Cantos.All(marcas.Contains) ? 0 : -1;
    }

    static int Paga(ISet<int> marcas, int aposta)
    {
        int f = Figura(marcas);
        return f < 0 ? 0 : Tabela[f] * aposta;
    }

    static int IndiceNoMenu() { return Kiosk.LobbyScenes().IndexOf("Champion2"); }

    static Dictionary<string, object> PrefsBase()
    {
        return new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } };
    }

    static Kiosk NoJogo(Kiosk k, Dictionary<string, object> extra = null)
    {
        var prefs = PrefsBase();
        if (extra != null) foreach (var p in extra) prefs[p.Key] = p.Value;
        k.Prefs(prefs);
        k.Start(Dev);
        k.WaitFor("lblJogo:", 6);
        k.Send("scene Champion2");
        k.WaitFor("txtPremios7:", 5);
        k.Send("wait 1.5");
        return k;
    }

    static int Creditos(string tela) { return Valor(tela, "txtCreditos"); }

    static int Bolas(string tela) { return Regex.Matches(tela, "^numBola: \\d+$", RegexOptions.Multiline).Count; }

    static HashSet<int> Marcas(string tela, int cartela)
    {
        return new HashSet<int>(Regex.Matches(tela, "^m" + cartela + "_(\\d+): \\*$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)));
    }

    /// <summary>Runs the draw to its end (a Magic Ball picked at once): the extra offer, or the round over.</summary>
    static string Espera(Kiosk k)
    {
        string tela = k.Show();
        for (int i = 0; i < 80; i++)
        {
            if (tela.Contains("lblMagic:")) k.Send("call Champion2.Jogar");
            else if (Regex.IsMatch(tela, "^txtInf: BOLA EXTRA \\d+$", RegexOptions.Multiline) || tela.Contains("txtInf: APERTE JOGAR")) break;
            k.Send("wait 0.5");
            tela = k.Show();
        }
        return tela;
    }

    /// <summary>Recomputes each round's card prizes from its cards, its 50 balls and the extras bought (the jackpot aside).</summary>
    static void ConfereRodadas(IEnumerable<PlayLog> logs)
    {
        foreach (PlayLog log in logs)
        {
            var c = Campos(log.Dados);
            int[] abertas = Numeros(c["cartelas"]);
            int aposta = log.Aposta / abertas.Sum();
            var bolas = new HashSet<int>(Numeros(c["bolas"]));
            Assert.Equal(50, bolas.Count);
            if (c.ContainsKey("extras"))
                foreach (string e in c["extras"].Split(',')) bolas.Add(int.Parse(e.Split(':')[1]));
            int[] premios = Numeros(c["premios"]);
            for (int i = 0; i < 4; i++)
            {
                int[] cartela = Numeros(c["c" + (i + 1)]);
                var marcas = new HashSet<int>(Enumerable.Range(0, 25).Where(p => bolas.Contains(cartela[p])));
                Assert.Equal(abertas[i] == 1 ? Paga(marcas, aposta) : 0, premios[i]);
            }
            Assert.Equal(premios.Sum(), log.Premio);
        }
    }

    [Fact]
    public void TheLobbyLaunchesTheGameARoundIsDrawnAnExtraIsPricedBoughtAndDeclinedAndTheTablePays()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0, IndiceNoMenu() });
            k.Prefs(PrefsBase());
            k.Start(Dev);
            k.WaitFor("lblJogo:", 6);
            k.Send("key G");
            Assert.Contains("lblJogo: Champion 2", k.Show());
            k.Send("key B");
            string tela = k.WaitFor("txtPremios7:", 5);
            Assert.Contains("scene Champion2", tela);
            Assert.Contains("txtPremios7: 1000", tela);
            Assert.Equal(100, Regex.Matches(tela, "^c[1-4]_\\d+: \\d+$", RegexOptions.Multiline).Count);
            k.Send("wait 1.5");

            // Card 4 off; the bet per card up to 2 (the table follows); new cards are dealt.
            k.Send("key M");
            k.Send("key G");
            tela = k.Show();
            Assert.Contains("lblTampa4: CARTELA 4 DESLIGADA", tela);
            Assert.Equal(2, Valor(tela, "txtAposta"));
            Assert.Contains("txtPremios4: 120", tela);
            string c1 = string.Join(",", Regex.Matches(tela, "^c1_\\d+: (\\d+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
            k.Send("key N");
            Assert.NotEqual(c1, string.Join(",", Regex.Matches(k.Show(), "^c1_\\d+: (\\d+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value)));

            // The lobby sets the game's coin (the club's credit value): each key P is 100 cents.
            for (int i = 0; i < 10; i++) k.Send("key P");
            k.Send("wait 1");
            int creditos = Creditos(k.Show());
            int moeda = 1000 / creditos;
            Assert.Equal(1000, creditos * moeda);

            // Rounds of 6 (three cards at 2) until an extra is offered.
            int rodadas = 0;
            tela = "";
            while (rodadas < 4 && !tela.Contains("lblExtra:"))
            {
                k.Send("key B");
                rodadas++;
                tela = Espera(k);
            }
            Assert.Contains("lblExtra:", tela);
            Assert.Equal(50, Bolas(tela));
            Assert.Empty(Marcas(tela, 4));

            // The price: on each open card, what every stone one ball short adds to its best figure, over the 40
            // balls left in the globe, rounded up; at least 1.
            int preco = 0;
            for (int c = 1; c <= 3; c++)
            {
                var marcas = Marcas(tela, c);
                int atual = Paga(marcas, 2), soma = 0;
                foreach (int p in Enumerable.Range(0, 25).Where(p => !marcas.Contains(p)))
                    soma += System.Math.Max(0, Paga(new HashSet<int>(marcas) { p }, 2) - atual);
                preco += (soma + 39) / 40;
            }
            preco = System.Math.Max(preco, 1);
            Assert.Equal("txtInf: BOLA EXTRA " + preco, Regex.Match(tela, "^txtInf: .*$", RegexOptions.Multiline).Value);
            int antes = Creditos(tela);
            k.Send("call Champion2.compraExtra");
            Assert.Equal(antes - preco, Creditos(k.Show()));
            k.Send("wait 1");
            tela = Espera(k);
            Assert.Equal(51, Bolas(tela));
            if (tela.Contains("lblExtra:")) k.Send("call Champion2.cancelarExtra");
            k.Send("wait 3");
            tela = Espera(k);
            Assert.Contains("txtInf: APERTE JOGAR", tela);

            k.WaitUntil(k.LastPlayLogReceived);
            var logs = k.Server.State.PlayLogs.Where(l => l.Jogo == "Champion2").ToList();
            Assert.Equal(rodadas, logs.Count);
            PlayLog log = logs.Last();
            Assert.Equal(6, log.Aposta);
            Assert.Equal("1,1,1,0", Campos(log.Dados)["cartelas"]);
            Assert.StartsWith("0:", Campos(log.Dados)["extras"]);
            Assert.EndsWith(":" + preco, Campos(log.Dados)["extras"]);
            ConfereRodadas(logs);
            int pago = logs.Sum(l => l.Premio);
            Assert.Equal(creditos - 6 * rodadas - preco + pago, Creditos(tela));
            var prefs = k.ReadPrefs();
            Assert.Equal((creditos - 6 * rodadas - preco + pago) * moeda, prefs.GetProperty("Credits").GetInt32());
            Assert.Equal((6 * rodadas + preco) * moeda, prefs.GetProperty("hallo-apostado").GetInt32());
            if (pago > 0) Assert.Equal(pago * moeda, prefs.GetProperty("hallo-premiado").GetInt32());

            // The next round clears the balls; the menu goes back to the lobby.
            k.Send("call Champion2.Menu");
            Assert.Contains("scene GameMenu", k.WaitFor("lblJogo:", 5));
        }
    }

    [Fact]
    public void TheFullCardWithAllCardsOpenPaysTheTableAndTheBetsShareOfThePotWhichThenRestarts()
    {
        using (var k = new Kiosk())
        {
            // The pot at its ceiling (R$ 200), which is then the target; a long history leaves room to pay.
            k.Server.State.SetParam(Dev, "acum6med", "200");
            k.Server.State.SetParam(Dev, "acum6min", "100");
            k.Server.State.SetParam(Dev, "acum6max", "200");
            NoJogo(k, new Dictionary<string, object> { { "ch2_rtp_apostado", 1000000 } });
            k.Send("key P");
            k.Send("wait 1");
            string tela = k.Show();
            Assert.Contains("txtJackpot: R$ 10,00", tela);   // 5% of the pot at bet 1

            k.Send("key B");
            tela = Espera(k);
            if (tela.Contains("lblExtra:")) { k.Send("call Champion2.cancelarExtra"); k.Send("wait 3"); tela = Espera(k); }
            int cheia = Enumerable.Range(1, 4).Count(c => Marcas(tela, c).Count == 25);
            Assert.True(cheia >= 1);
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == "Champion2");
            int[] premios = Numeros(Campos(log.Dados)["premios"]);
            // the full card: 1000 a bet plus the bet's 5% of the pot (10000 cents at coin 1)
            Assert.Contains(2000, premios);
            Assert.Equal(100 - 4 + log.Premio, Creditos(tela));
            // the pot restarts at its minimum; the readings leave the jackpot out of the prize paid
            Assert.Contains("txtJackpot: R$ 5,00", tela);
            Assert.Equal(log.Premio - 1000, k.ReadPrefs().GetProperty("hallo-premiado").GetInt32());
        }
    }

    [Fact]
    public void AutoPlayStartsFromItsSettingsPanelBuysUpToTheChosenExtrasAndStops()
    {
        using (var k = new Kiosk())
        {
            NoJogo(k);
            for (int i = 0; i < 5; i++) k.Send("key P");
            k.Send("wait 1");
            k.Send("key V");
            string tela = k.Show();
            Assert.Contains("txtQtdExtras: EXTRAS: 3", tela);
            k.Send("call AutoConfigCH2.MenosExtras");
            k.Send("call AutoConfigCH2.MenosExtras");
            Assert.Contains("txtQtdExtras: EXTRAS: 1", k.Show());
            k.Send("call AutoConfigCH2.Confirmar");
            Assert.Contains("lblAuto: AUTO", k.Show());
            for (int i = 0; i < 60 && k.Server.State.PlayLogs.Count(l => l.Jogo == "Champion2") < 3; i++)
            {
                k.Send("wait 2");
                if (k.Show().Contains("lblMagic:")) k.Send("wait 8");
            }
            k.Send("key V");
            Assert.DoesNotContain("lblAuto: AUTO", k.Show());
            k.WaitUntil(k.LastPlayLogReceived);
            var logs = k.Server.State.PlayLogs.Where(l => l.Jogo == "Champion2").ToList();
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
            k.Send("wait 1");
            Assert.Equal(100, Creditos(k.Show()));
            k.Server.State.AddSiteCredit(Dev, 2);
            Assert.Equal(300, Creditos(k.WaitFor("txtCreditos: 300", 12)));
            k.Send("call Champion2.goToPix");
            k.Send("call PixManager.PixRecebido 30");
            k.Send("wait 0.2");
            Assert.Equal(330, Creditos(k.Show()));

            // Three clicks on COBRAR open the pay screen, key R pays; the button works again after.
            for (int round = 0; round < 2; round++)
            {
                if (round == 1) { k.Send("key P"); k.Send("wait 1"); }
                for (int i = 0; i < 3; i++) k.Send("call Champion2.pagamentoClick");
                k.Send("wait 0.5");
                Assert.Contains("pgt_Credito: CRÉDITOS: " + (round == 0 ? 330 : 100), k.Show());
                k.Send("key R");
                k.Send("wait 0.5");
                Assert.Equal(0, Creditos(k.Show()));
                Assert.DoesNotContain("pgt_Credito:", k.Show());
            }
            Assert.Equal(0, k.ReadPrefs().GetProperty("Credits").GetInt32());

            // The manual password pays with the screen open.
            k.Send("key P");
            k.Send("wait 1");
            k.Send("key R");
            for (int i = 0; i < 3; i++) k.Send("call Champion2.showPass");
            k.Send("type Champion2.pgPass 1234");
            k.Send("call Champion2.pagamentoManual");
            k.Send("wait 0.5");
            Assert.Equal(0, Creditos(k.Show()));

            // The site's -7 opens the pay screen; R pays.
            k.Send("key P");
            k.Send("wait 1");
            k.Server.State.AddSiteCredit(Dev, -7);
            Assert.Contains("pgt_Credito: CRÉDITOS: 100", k.WaitFor("pgt_Credito:", 12));
            k.Send("key R");
            k.Send("wait 0.5");
            Assert.Equal(0, Creditos(k.Show()));
            k.WaitUntil(() => k.Server.State.Cobrancas.Count(c => c.DeviceId == Dev) >= 4);
            Assert.Equal(new[] { 0, 0, 0, 0 }, k.Server.State.Cobrancas.Where(c => c.DeviceId == Dev).Select(c => c.Tipo).ToArray());
        }
    }
}
