// The tiger slot (scene FortuneTiger, Jaltalor.SlotController), as the lobby launches it: rounds bet, spun and paid by
// the line table that the screen shows, holds, auto play, the tiger bonus, credits in and cash-out.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SlotsTests
{
    const string Dev = "dev-on";
    const string Jogo = "FortuneTiger";

    static readonly string[] Simbolos = { "laranja", "foguetes", "envelope", "saco", "amuleto", "lingoteB", "wild" };
    static readonly int[] Pagamentos = { 3, 5, 8, 10, 25, 100, 250 };
    // The 5 lines: the row (0 at the top) on each reel.
    static readonly int[][] Linhas = { new[] { 1, 1, 1 }, new[] { 0, 0, 0 }, new[] { 2, 2, 2 }, new[] { 0, 1, 2 }, new[] { 2, 1, 0 } };

    static int IndiceNoMenu() { return Kiosk.LobbyScenes().IndexOf(Jogo); }

    static Kiosk Registrado(Kiosk k, string espera = "lblJogo:")
    {
        k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } });
        k.Start(Dev);
        k.WaitFor(espera, 20);
        return k;
    }

    static int Valor(string tela, string nome)
    {
        Match m = Regex.Match(tela, "^" + nome + ": (-?\\d+)", RegexOptions.Multiline);
        return m.Success ? int.Parse(m.Groups[1].Value) : 0;
    }

    static int Rodadas(Kiosk k) { return k.Server.State.PlayLogs.Count(l => l.Jogo == Jogo); }

    // Runs frames until the n-th play log of the game reaches the server (the round's end), then lets the screen settle.
    static string AteRodada(Kiosk k, int n, int segundos = 30)
    {
        k.WaitUntil(() => Rodadas(k) >= n, segundos);
        Assert.True(Rodadas(k) >= n, "round " + n + " did not end");
        k.Send("wait 1.5");
        return k.Show();
    }

    // What the screen's reels pay by the table: three of a symbol on a line (the wild stands for any), per line bet.
    static int PremioDaTela(string tela, int apostaLinha)
    {
        int total = 0;
        foreach (int[] linha in Linhas)
        {
            string[] nomes = Enumerable.Range(0, 3).Select(r => Regex.Match(tela, "^Reel" + r + "Casa" + linha[r] + ": \\[(\\w+)\\]", RegexOptions.Multiline).Groups[1].Value).ToArray();
            string[] fixos = nomes.Where(n => n != "wild").Distinct().ToArray();
            if (fixos.Length == 0) total += Pagamentos[6];
            else if (fixos.Length == 1) total += Pagamentos[System.Array.IndexOf(Simbolos, fixos[0])];
        }
        return total * apostaLinha;
    }

    [Fact]
    public void TheLobbyLaunchesTheSlotRoundsPayTheScreensLinesAutoAndHoldPlayAndCashOutReturnsTheCredit()
    {
        using (var k = new Kiosk())
        {
            int indice = IndiceNoMenu();
            k.Server.State.JogosDoClube = System.Math.Max(k.Server.State.JogosDoClube, Kiosk.LobbyScenes().Count);
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0, indice });
            Registrado(k);
            // N moves to the next game of the list, B launches the selected one.
            string tela = k.Show();
            for (int i = 0; i < 3 && !tela.Contains("scene " + Jogo); i++)
            {
                if (i > 0) k.Send("key N");
                k.Send("key B");
                tela = k.WaitFor("scene " + Jogo, 8);
            }
            Assert.True(tela.Contains("txtAposta: 50"), tela);

            for (int i = 0; i < 10; i++) k.Send("key P");
            tela = k.WaitFor("txtCredito: 1000", 10);

            // Two rounds at bet 50 (line bet 10), then two at bet 100 (line bet 20).
            int credito = 1000, rodada = 0;
            foreach (int aposta in new[] { 50, 50, 100, 100 })
            {
                if (aposta != Valor(tela, "txtAposta")) { k.Send("key G"); k.Send("wait 0.2"); string t = k.Show(); Assert.True(t.Contains("txtAposta: " + aposta), t); }
                k.Send("key B");
                tela = AteRodada(k, ++rodada);
                int premio = PremioDaTela(tela, aposta / 5);
                Assert.Equal(premio, Valor(tela, "txtGanho"));
                credito = credito - aposta + premio;
                Assert.Equal(credito, Valor(tela, "txtCredito"));
                Assert.Equal(rodada, Valor(tela, "txtSeq"));
                Assert.Equal(premio, k.Server.State.PlayLogs.Where(l => l.Jogo == Jogo).Last().Premio);
            }
            var prefs = k.ReadPrefs();
            Assert.Equal(300, prefs.GetProperty("hallo-apostado").GetInt32());
            Assert.Equal(credito, prefs.GetProperty("Credits").GetInt32());

            // A held reel keeps its symbols through the next round (after a round without a prize).
            if (Valor(tela, "txtGanho") == 0)
            {
                string rolo0 = string.Join("|", Regex.Matches(tela, "^Reel0Casa\\d: .*$", RegexOptions.Multiline).Select(m => m.Value));
                k.Send("call HoldFeature.ToggleHold 0");
                Assert.Contains("txtHold0: HELD", k.Show());
                k.Send("key B");
                tela = AteRodada(k, ++rodada);
                Assert.Equal(rolo0, string.Join("|", Regex.Matches(tela, "^Reel0Casa\\d: .*$", RegexOptions.Multiline).Select(m => m.Value)));
                credito = Valor(tela, "txtCredito");
            }

            // Auto: V opens the panel, B starts 10 rounds, B again stops them.
            k.Send("key V");
            k.Send("wait 0.2");
            Assert.Contains("txtGirosAuto: AUTO 10", k.Show());
            k.Send("key B");
            tela = AteRodada(k, rodada + 2);
            Assert.Contains("txtAuto: AUTO", tela);
            k.Send("key B");
            for (int i = 0; i < 20 && k.Show().Contains("txtAuto:"); i++) k.Send("wait 0.5");
            k.Send("wait 6");
            k.WaitUntil(k.LastPlayLogReceived);
            int antes = Rodadas(k);
            k.Send("wait 8");
            Assert.Equal(antes, Rodadas(k));
            credito = Valor(k.Show(), "txtCredito");
            Assert.True(credito > 0);

            // Cash-out: R shows the payout screen and asks the server; a second R pays.
            k.Send("key R");
            k.Send("wait 0.2");
            tela = k.Show();
            Assert.Contains("pgt_Credito: Créditos: " + credito, tela);
            k.Send("key R");
            k.Send("wait 1");
            Assert.Contains("txtCredito: 0", k.Show());
            Assert.Equal(credito, k.ReadPrefs().GetProperty("lastPay").GetInt32());
            k.WaitUntil(() => k.Server.State.Cobrancas.Count(c => c.DeviceId == Dev) >= 2);
            Assert.Equal(new[] { 0, 1 }, k.Server.State.Cobrancas.Where(c => c.DeviceId == Dev).Select(c => c.Tipo).ToArray());

            k.Send("call Jaltalor.SlotController.GotoMenu");
            string menu = k.WaitFor("scene GameMenu", 10);
            Assert.True(menu.Contains("scene GameMenu"), menu);
        }
    }

    [Fact]
    public void TheTigerBonusForcedByTheSitePaysItsLinesAndTheSitesCreditAndCashOutReachTheGame()
    {
        using (var k = new Kiosk())
        {
            Registrado(k);
            k.Server.State.Update(Dev, d => d.Destrava2 = 1);
            k.Send("scene " + Jogo);
            k.Server.State.AddSiteCredit(Dev, 5);
            string tela = k.WaitFor("txtCredito: 500", 15);

            k.Send("key B");
            tela = k.WaitFor("simbolox10:", 10);
            AteRodada(k, 1, 40);
            int premio = k.Server.State.PlayLogs.Where(l => l.Jogo == Jogo).Last().Premio;
            tela = k.WaitFor("txtCredito: " + (450 + premio), 10);
            // The bonus pays the symbol's multiplier x 10 per line won, per line bet (10 at bet 50): a multiple of 30.
            int[] multiplos = { 3, 5, 8, 10, 25, 100, 250 };
            Assert.True(premio == 0 || multiplos.Any(m => premio % (m * 100) == 0 && premio / (m * 100) <= 5), "bonus prize " + premio);
            Assert.Equal(500 - 50 + premio, Valor(tela, "txtCredito"));
            k.WaitUntil(() => k.Server.State.Travas.Contains(Dev));
            Assert.Contains(Dev, k.Server.State.Travas);

            // After the bonus the round is over: R opens the payout screen.
            k.Send("key R");
            k.Send("wait 0.2");
            Assert.Contains("pgt_Credito: Créditos: " + (450 + premio), k.Show());
            k.Send("key R");
            k.Send("wait 1");

            // The site's credit, then its cash-out (-7).
            k.Server.State.AddSiteCredit(Dev, 3);
            k.WaitFor("txtCredito: 300", 15);
            k.Server.State.AddSiteCredit(Dev, -7);
            k.WaitFor("pgt_Credito: Créditos: 300", 15);
            k.Send("key R");
            k.Send("wait 1");
            Assert.Contains("txtCredito: 0", k.Show());

            // Credit coming in closes the payout that three clicks opened; three clicks open it again.
            k.Send("call Jaltalor.SlotController.poeCredito 100");
            k.WaitFor("txtCredito: 100", 5);
            for (int i = 0; i < 3; i++) k.Send("call Jaltalor.SlotController.pagamentoClick");
            Assert.Contains("pgt_Credito: Créditos: 100", k.Show());
            k.Send("wait 2");
            k.Send("call Jaltalor.SlotController.poeCredito 100");
            k.WaitFor("txtCredito: 200", 5);
            Assert.DoesNotContain("pgt_Credito:", k.Show());
            for (int i = 0; i < 3; i++) k.Send("call Jaltalor.SlotController.pagamentoClick");
            Assert.Contains("pgt_Credito: Créditos: 200", k.Show());
        }
    }
}
