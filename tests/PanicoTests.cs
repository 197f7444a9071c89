// The Halloween slot Panico (scene Panico, Panico.SlotController with RafflerPanico), as the lobby launches it: rounds
// bet, spun and paid by the 13-line table, the double-up, holds and auto play, the bonuses and the jackpot that the site
// forces, credits in and cash-out.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PanicoTests
{
    const string Dev = "dev-on";
    const string Cena = "Panico";
    const string Jogo = "PanicoAEC";

    // The pay per line bet for 3, 4 and 5 alike from the line's first cell. Marreta, Revolver and Calice pay the jackpot
    // with 5; Caveira, Frank and Abobora open their bonus with 3 or more.
    static readonly Dictionary<string, int[]> Tabela = new Dictionary<string, int[]>
    {
        { "Pirulito", new[] { 2, 5, 20 } }, { "Morcego", new[] { 3, 10, 50 } }, { "Fantasma", new[] { 4, 20, 100 } },
        { "Vela", new[] { 5, 30, 150 } }, { "Mao", new[] { 8, 50, 300 } }, { "Chapeu", new[] { 10, 70, 500 } },
        { "Casa", new[] { 0, 100, 1000 } }, { "Panico", new[] { 0, 500, 5000 } }, { "Marreta", new[] { 1000, 1500, 0 } },
        { "Revolver", new[] { 1250, 2500, 0 } }, { "Calice", new[] { 2500, 5000, 0 } }, { "Caveira", new[] { 100, 300, 900 } },
        { "Frank", new[] { 100, 300, 900 } }, { "Abobora", new[] { 400, 700, 900 } },
    };
    static readonly string[] Bonus = { "Caveira", "Frank", "Abobora" };
    static readonly string[] Acumulados = { "Calice", "Revolver", "Marreta" };
    // The 13 lines, cell = reel * 3 + row (row 0 at the top); lines 10 to 13 start on the last reel.
    static readonly int[][] Linhas =
    {
        new[] { 1, 4, 7, 10, 13 }, new[] { 0, 3, 6, 9, 12 }, new[] { 2, 5, 8, 11, 14 }, new[] { 0, 3, 7, 9, 12 },
        new[] { 2, 5, 7, 11, 14 }, new[] { 0, 4, 6, 10, 12 }, new[] { 2, 4, 6, 10, 14 }, new[] { 1, 5, 8, 11, 13 },
        new[] { 1, 3, 6, 9, 13 }, new[] { 13, 9, 7, 3, 1 }, new[] { 13, 11, 7, 5, 1 }, new[] { 12, 10, 6, 4, 0 },
        new[] { 14, 10, 8, 4, 2 },
    };

    static int IndiceNoMenu() { return Kiosk.LobbyScenes().IndexOf(Cena); }

    static Kiosk Registrado(Kiosk k, Dictionary<string, object> mais = null)
    {
        var prefs = new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } };
        if (mais != null) foreach (var p in mais) prefs[p.Key] = p.Value;
        k.Prefs(prefs);
        k.Start(Dev);
        k.WaitFor("lblJogo:", 20);
        return k;
    }

    static int Valor(string tela, string nome)
    {
        Match m = Regex.Match(tela, "^" + nome + ": (-?\\d+)", RegexOptions.Multiline);
        return m.Success ? int.Parse(m.Groups[1].Value) : 0;
    }

    static string[] LinhaDaTela(string tela, int[] linha)
    {
        return linha.Select(c => Regex.Match(tela, "^Rolo" + c / 3 + "Casa" + c % 3 + ": \\[(\\w+)\\]", RegexOptions.Multiline).Groups[1].Value).ToArray();
    }

    static int Sequencia(string[] l) { int n = 1; while (n < l.Length && l[n] == l[0]) n++; return n; }

    // What the screen pays by the table, per line bet, over the first `linhas` lines.
    static int PremioDaTela(string tela, int linhas = 13)
    {
        int total = 0;
        foreach (int[] linha in Linhas.Take(linhas))
        {
            string[] l = LinhaDaTela(tela, linha);
            int n = Sequencia(l);
            if (n >= 3) total += Tabela[l[0]][n - 3];
        }
        return total;
    }

    // A line that opens a bonus or pays a jackpot (their pay is not the table's).
    static bool TemEspecial(string tela)
    {
        foreach (int[] linha in Linhas)
        {
            string[] l = LinhaDaTela(tela, linha);
            int n = Sequencia(l);
            if ((n >= 3 && Bonus.Contains(l[0])) || (n == 5 && Acumulados.Contains(l[0]))) return true;
        }
        return false;
    }

    // Presses B and runs frames until the round has stopped (the message of a round's end and no popup).
    static string Rodada(Kiosk k, int seq, int segundos = 40)
    {
        k.Send("key B");
        string tela = "";
        for (int i = 0; i < segundos * 2; i++)
        {
            k.Send("wait 0.5");
            tela = k.Show();
            if (Valor(tela, "txtSeq") >= seq && Regex.IsMatch(tela, "^txtMensagemGanho: (VOCÊ GANHOU|APERTE JOGAR)", RegexOptions.Multiline)) break;
            // a bonus the draw opened is played with the spin key (G chooses the pumpkins)
            if (tela.Contains("BÔNUS! BOA SORTE")) k.Send(i % 2 == 0 || !tela.Contains("lblAboboras:") ? "key B" : "key G");
        }
        k.Send("wait 3");
        return k.Show();
    }

    [Fact]
    public void TheLobbyLaunchesTheSlotRoundsPayTheTableHoldAutoAndCashOut()
    {
        using (var k = new Kiosk())
        {
            int indice = IndiceNoMenu();
            Assert.True(indice >= 0);
            k.Server.State.JogosDoClube = System.Math.Max(k.Server.State.JogosDoClube, Kiosk.LobbyScenes().Count);
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0, indice });
            Registrado(k);
            string tela = k.Show();
            for (int i = 0; i < 3 && !tela.Contains("scene " + Cena); i++)
            {
                if (i > 0) k.Send("key N");
                k.Send("key B");
                tela = k.WaitFor("scene " + Cena, 8);
            }
            Assert.True(tela.Contains("txtAposta: 13") && tela.Contains("txtLinhas: 13"), tela);

            // Credits by keyboard (P: 100 cents each, 10 credits at the lobby's 10 cents a credit), then rounds at 13
            // lines and line bet 1, each paid by the table.
            for (int i = 0; i < 30; i++) k.Send("key P");
            tela = k.WaitFor("txtCreditos: 300", 10);
            Assert.Contains("txtCreditos: 300", tela);
            int credito = 300, seq = 0, pagos = 0;
            while (seq < 8 && pagos == 0 || seq < 3)
            {
                tela = Rodada(k, ++seq);
                if (TemEspecial(tela))
                {
                    // a bonus or a jackpot pays by its own rules (the tests below)
                    if (Valor(tela, "txtGanho") > 0) { k.Send("key F"); k.Send("wait 0.5"); }
                    credito = Valor(k.Show(), "txtCreditos");
                    continue;
                }
                int premio = Valor(tela, "txtGanho");
                Assert.Equal(PremioDaTela(tela), premio);
                Assert.True(credito - 13 == Valor(tela, "txtCreditos"), tela);
                credito -= 13;
                if (premio > 0)
                {
                    // A win waits for the double-up or its collection: F collects it.
                    Assert.Contains("lblDobra: DOBRAR?", tela);
                    k.Send("key F");
                    k.Send("wait 0.5");
                    tela = k.Show();
                    credito += premio;
                    pagos++;
                    k.WaitUntil(k.LastPlayLogReceived);
                    Assert.Equal(premio, k.Server.State.PlayLogs.Where(l => l.Jogo == Jogo).Last().Premio);
                }
                Assert.Equal(credito, Valor(tela, "txtCreditos"));
            }
            Assert.Equal(credito * 10, k.ReadPrefs().GetProperty("Credits").GetInt32());
            Assert.Equal(13 * seq * 10, k.ReadPrefs().GetProperty("hallo-apostado").GetInt32());

            // Line bet 2 (G) and 5 lines (Y cycles the lines): the bet is 10, and the prize counts the 5 lines only.
            k.Send("key G");
            for (int i = 0; i < 5; i++) k.Send("key Y");
            k.Send("wait 0.2");
            tela = k.Show();
            Assert.True(tela.Contains("txtAposta: 10") && tela.Contains("txtApostaLinha: 2"), tela);
            tela = Rodada(k, ++seq);
            credito -= 10;
            Assert.Equal(credito, Valor(tela, "txtCreditos"));
            if (!TemEspecial(tela)) Assert.Equal(PremioDaTela(tela, 5) * 2, Valor(tela, "txtGanho"));
            if (Valor(tela, "txtGanho") > 0) { credito += Valor(tela, "txtGanho"); k.Send("key F"); k.Send("wait 0.5"); }

            // A held reel does not turn: its cells stay through the next round.
            string rolo0 = string.Join("|", Regex.Matches(k.Show(), "^Rolo0Casa\\d: .*$", RegexOptions.Multiline).Select(m => m.Value));
            k.Send("call HoldFeature.ToggleHold 0");
            // The hold is taken only when the last round leaves nothing pending.
            if (k.Show().Contains("txtHold0: HELD"))
            {
                tela = Rodada(k, ++seq);
                Assert.Equal(rolo0, string.Join("|", Regex.Matches(tela, "^Rolo0Casa\\d: .*$", RegexOptions.Multiline).Select(m => m.Value)));
                if (Valor(tela, "txtGanho") > 0) { k.Send("key F"); k.Send("wait 0.5"); }
            }

            // Auto (V) plays rounds by itself; B stops it.
            if (Valor(k.Show(), "txtGanho") > 0) { k.Send("key F"); k.Send("wait 0.5"); }
            k.Send("key V");
            for (int i = 0; i < 30 && Valor(k.Show(), "txtSeq") < seq + 2; i++) k.Send("wait 0.5");
            Assert.True(Valor(k.Show(), "txtSeq") >= seq + 2);
            k.Send("key B");
            for (int i = 0; i < 40 && k.Show().Contains("txtAuto:"); i++) k.Send("wait 0.5");
            k.Send("wait 6");
            tela = k.Show();
            int parado = Valor(tela, "txtSeq");
            k.Send("wait 5");
            Assert.Equal(parado, Valor(k.Show(), "txtSeq"));
            if (Valor(tela, "txtGanho") > 0) { k.Send("key F"); k.Send("wait 0.5"); }

            // Cash-out: R shows the payout screen and asks the server, a second R pays.
            credito = Valor(k.Show(), "txtCreditos");
            k.Send("key R");
            k.Send("wait 0.5");
            tela = k.Show();
            Assert.Contains("pgt_Credito: Créditos: " + credito, tela);
            k.Send("key R");
            k.Send("wait 1");
            Assert.Contains("txtCreditos: 0", k.Show());
            Assert.Equal(credito * 10, k.ReadPrefs().GetProperty("lastPay").GetInt32());
            k.WaitUntil(() => k.Server.State.Cobrancas.Count(c => c.DeviceId == Dev) >= 2);
            Assert.Equal(new[] { 0, 1 }, k.Server.State.Cobrancas.Where(c => c.DeviceId == Dev).Select(c => c.Tipo).ToArray());

            // Back to the lobby (with more than one game enabled).
            k.Send("call Panico.SlotController.GotoMenu");
            Assert.Contains("scene GameMenu", k.WaitFor("scene GameMenu", 10));
        }
    }

    [Fact]
    public void CreditsComeFromTheKeyboardTheSiteAndPixAndGoOutByPasswordAndBySite()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.SetParam(Dev, "pix_habilitado", "1");
            Registrado(k);
            k.Send("scene " + Cena);
            k.Send("wait 1");
            k.Send("key P");
            string tela = k.WaitFor("txtCreditos: ", 5);
            int teclado = Valor(k.WaitFor("txtCreditos: 100", 5), "txtCreditos");
            Assert.Equal(100, teclado);
            // The site's credit (2, x100 cents) arrives by the realtime poll, once.
            k.Server.State.AddSiteCredit(Dev, 2);
            tela = k.WaitFor("txtCreditos: 300", 15);
            Assert.Contains("txtCreditos: 300", tela);
            k.Send("call Panico.SlotController.goToPix");
            k.Send("call PixManager.PixRecebido 150");
            k.Send("wait 0.5");
            Assert.Contains("txtCreditos: 450", k.Show());

            // The manual payment: R opens the payout screen, three clicks show the password, pgtPass pays.
            k.Send("key R");
            k.Send("wait 0.5");
            for (int i = 0; i < 3; i++) k.Send("call Panico.SlotController.showPass");
            k.Send("type Panico.SlotController.pgPass 1234");
            k.Send("call Panico.SlotController.pagamentoManual");
            k.Send("wait 1");
            Assert.Contains("txtCreditos: 0", k.Show());
            Assert.Equal(450, k.ReadPrefs().GetProperty("lastPay").GetInt32());

            // The site's -7 pays out what the machine holds.
            k.Send("key P");
            k.WaitFor("txtCreditos: 100", 5);
            k.Server.State.AddSiteCredit(Dev, -7);
            tela = k.WaitFor("pgt_Credito:", 15);
            Assert.Contains("pgt_Credito: Créditos: 100", tela);
            k.Send("key R");
            k.Send("wait 1");
            Assert.Contains("txtCreditos: 0", k.Show());
            k.WaitUntil(() => k.Server.State.Cobrancas.Count(c => c.DeviceId == Dev) >= 4);
            Assert.Equal(new[] { 0, 1, 0, 1 }, k.Server.State.Cobrancas.Where(c => c.DeviceId == Dev).Select(c => c.Tipo).ToArray());
        }
    }

    // Plays the forced bonus of the site's destrava2 (1 cemetery, 2 Frank, 3 pumpkins) with the spin key (and G for the
    // pumpkins' choice); returns the credits before and after the round, and the bonus's result.
    static int[] BonusForcado(Kiosk k, int destrava2, string titulo)
    {
        k.Server.State.Update(Dev, d => d.Destrava2 = destrava2);
        k.Send("scene " + Cena);
        k.Send("wait 1");
        for (int i = 0; i < 5; i++) k.Send("key P");
        string tela = k.WaitFor("txtCreditos: 500", 10);
        k.Send("wait 6");
        int antes = Valor(k.Show(), "txtCreditos");
        k.Send("key B");
        tela = k.WaitFor(titulo, 15);
        Assert.Contains(titulo, tela);
        int resultado = 0;
        for (int i = 0; i < 80 && resultado == 0; i++)
        {
            k.Send("wait 0.5");
            k.Send(i % 2 == 0 ? "key B" : (destrava2 == 3 ? "key G" : "wait 0.1"));
            Match m = Regex.Match(k.Show(), "^ResultMsg\\(Clone\\): BÔNUS! (\\d+)", RegexOptions.Multiline);
            if (m.Success) resultado = int.Parse(m.Groups[1].Value);
        }
        Assert.True(resultado > 0, "no bonus result");
        for (int i = 0; i < 40 && !Regex.IsMatch(k.Show(), "^txtMensagemGanho: (VOCÊ GANHOU|APERTE JOGAR)", RegexOptions.Multiline); i++) k.Send("wait 0.5");
        k.Send("wait 3");
        tela = k.Show();
        return new[] { antes, Valor(tela, "txtCreditos"), resultado, PremioDaTela(tela) };
    }

    [Fact]
    public void TheBonusesTheSiteForcesPayTheirResultInPlaceOfTheirLine()
    {
        using (var k = new Kiosk())
        {
            Registrado(k);
            // The cemetery: three graves opened with the spin key; the round pays the other lines plus the bonus's result
            // (which counts the bonus line's 100 a line bet), in place of the line.
            int[] r = BonusForcado(k, 1, "lblCemiterio: CEMITERIO");
            Assert.Equal(r[0] - 13 + r[3] - 100 + r[2], r[1]);
            Assert.True(r[2] >= 100 + 3 * 10, "cemetery " + r[2]);

            // Frank: three pumpkins thrown with the spin key.
            r = BonusForcado(k, 2, "lblFrank: FRANK");
            Assert.Equal(r[0] - 13 + r[3] - 100 + r[2], r[1]);
            Assert.True(r[2] >= 100 + 3 * 5, "frank " + r[2]);

            // The pumpkins at line bet 2: two rounds of three pumpkins; the result is (400 + both prizes) x the line bet (a prize "a op b": + joins the digits, x multiplies).
            k.Send("key G");
            r = BonusForcado(k, 3, "lblAboboras: ABOBORAS");
            Assert.Equal(r[0] - 26 + (r[3] - 400) * 2 + r[2], r[1]);
            Assert.True(r[2] % 2 == 0 && r[2] >= 2 * 400, "pumpkins " + r[2]);
        }
    }

    [Fact]
    public void TheDoubleUpDoublesOrLosesTheWinAndTheJackpotTheSiteUnlocksPaysThePot()
    {
        using (var k = new Kiosk())
        {
            // A machine that has paid less than its target (RTP account of the scene): the raffler forces a prize
            // every 5th round. (A float pref keeps its decimal point, as PlayerPrefs.SetFloat writes it.)
            Registrado(k, new Dictionary<string, object> { { "rtp-apostado|" + Cena, 20000.5f }, { "Rodada", 4 } });
            k.Send("scene " + Cena);
            k.Send("wait 1");
            for (int i = 0; i < 5; i++) k.Send("key P");
            string tela = k.WaitFor("txtCreditos: 500", 10);
            Assert.Contains("txtCreditos: 500", tela);

            // Rounds until one wins; G offers the double-up behind the curtain.
            int seq = 0, ganho = 0;
            while (ganho == 0 && seq < 40)
            {
                tela = Rodada(k, ++seq);
                ganho = TemEspecial(tela) ? 0 : Valor(tela, "txtGanho");
                if (TemEspecial(tela) && Valor(tela, "txtGanho") > 0) { k.Send("key F"); k.Send("wait 0.5"); }
            }
            Assert.True(ganho > 0, "no win in " + seq + " rounds");
            int credito = Valor(tela, "txtCreditos");
            k.Send("key G");
            tela = k.WaitFor("lblDobraPanico: DOBRA", 10);
            Assert.Contains("txtPremioDobra: " + ganho, tela);
            // Y opens the chosen door: a good doll doubles the win (B takes it), a bad one loses it.
            k.Send("key Y");
            k.Send("wait 5.5");
            tela = k.Show();
            bool ganhou = tela.Contains("txtPremioDobra: " + ganho * 2);
            Assert.True(ganhou || tela.Contains("txtPremioDobra: 0"), tela);
            if (ganhou) k.Send("key B");
            tela = k.WaitFor("txtMensagemGanho: FIM DO BÔNUS", 15);
            Assert.Contains("txtMensagemGanho: FIM DO BÔNUS", tela);
            // The win of the double-up waits as the round's prize: the spin key collects it.
            if (ganhou)
            {
                k.Send("key B");
                k.Send("wait 0.5");
            }
            tela = k.Show();
            Assert.True(credito + (ganhou ? ganho * 2 : 0) == Valor(tela, "txtCreditos"), credito + " " + ganho + " " + ganhou + "\n" + tela);
            // The play log keeps the doubled win, or the round's win when the double-up lost it (its loss in the bonus data).
            k.WaitUntil(k.LastPlayLogReceived);
            Assert.Equal(ganhou ? ganho * 2 : ganho, k.Server.State.PlayLogs.Where(l => l.Jogo == Jogo).Last().Premio);

            // The site unlocks the Calice jackpot (destrava 4): the next round has five Calices on a line and pays the
            // pot (x100 credits) besides the other lines; the pot goes back to its start and the server is asked to lock.
            tela = k.Show();
            int pote = int.Parse(Regex.Replace(Regex.Match(tela, "^txtAcum3: (.*)$", RegexOptions.Multiline).Groups[1].Value, "[^0-9]", ""));
            k.Server.State.Update(Dev, d => d.Destrava = 4);
            k.Send("wait 6");
            tela = k.Show();
            credito = Valor(tela, "txtCreditos");
            int aposta = Valor(tela, "txtAposta");
            k.Send("key B");
            tela = k.WaitFor("txtAcumuladoNome: ACUMULADO CALICE", 15);
            Assert.Contains("txtAcumuladoNome: ACUMULADO CALICE", tela);
            for (int i = 0; i < 40 && !Regex.IsMatch(k.Show(), "^txtMensagemGanho: (VOCÊ GANHOU|APERTE JOGAR)", RegexOptions.Multiline); i++) k.Send("wait 0.5");
            k.Send("wait 3");
            tela = k.Show();
            Assert.Contains(Linhas, l => LinhaDaTela(tela, l).All(f => f == "Calice"));
            Assert.Equal(credito - aposta + pote + PremioDaTela(tela) * aposta / 13, Valor(tela, "txtCreditos"));
            k.WaitUntil(() => k.Server.State.Travas.Contains(Dev));
            Assert.Contains(Dev, k.Server.State.Travas);
        }
    }
}
