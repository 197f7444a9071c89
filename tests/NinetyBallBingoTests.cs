// What Nine Balls, Silver Ball and Pharaos share, built on the same 90-ball game code: the helpers and the tests all
// three run. Each game's class names its scene, labels and play logs, and gives the rules and steps that differ.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;
using static Tela;

public abstract class NinetyBallBingoTests
{
    protected const string Dev = "dev-on";
    // What 1, 2 or 3 full rows pay per bet, unless a game's own rule says otherwise.
    static readonly int[] Tabela = { 4, 100, 1000 };

    /// <summary>The game's scene, also what finds it among the menu's entries.</summary>
    protected abstract string Cena { get; }
    /// <summary>The game's name on the lobby's label.</summary>
    protected abstract string NoLobby { get; }
    /// <summary>The game's name in its play logs.</summary>
    protected virtual string NoLog => Cena;
    /// <summary>The name of the game's script class (as in "call NineBals.showPass").</summary>
    protected abstract string Classe { get; }
    /// <summary>A label of the prize table, shown once the game is open.</summary>
    protected abstract string TabelaNaTela { get; }
    /// <summary>A line of the prize table as the game opens.</summary>
    protected abstract string LinhaDaTabela { get; }
    /// <summary>How the screen shows so many credits (what a wait for the site's credit looks for).</summary>
    protected abstract string CreditoNaTela(int creditos);

    // The extra-ball offer: what the screen shows with it open (besides lblExtra), the label of its price, the hint
    // that the slot is free, and the wait after key F buys the ball.
    protected virtual string[] OfertaDeExtra => new[] { "txtAposta: BOLA EXTRA" };
    protected virtual string PrecoDaExtra => "txtValor";
    protected abstract string ExtraGratis { get; }
    protected virtual string EsperaDaCompra => "1";

    // Auto play: the rounds the test waits for, 2 seconds a try, at most so many tries.
    protected virtual int RodadasDoAuto => 4;
    protected virtual int EsperasDoAuto => 40;

    /// <summary>The least this round's share adds to the jackpot a forced bingo pays, in credits.</summary>
    protected virtual int MinimoDaRodadaNoAcumulado => 1;

    int IndiceNoMenu() { return Kiosk.LobbyScenes().IndexOf(Cena); }

    /// <summary>A registered kiosk started, in the lobby.</summary>
    protected static Kiosk Inicia(Kiosk k)
    {
        k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } });
        k.Start(Dev);
        k.WaitFor("lblJogo:", 6);
        return k;
    }

    protected Kiosk NoJogo(Kiosk k)
    {
        Inicia(k);
        k.Send("scene " + Cena);
        k.WaitFor(TabelaNaTela, 5);
        return k;
    }

    /// <summary>The game open with 100 credits in and the bet raised twice: 3 a card, 12 in all.</summary>
    protected Kiosk NoJogoA12(Kiosk k)
    {
        NoJogo(k);
        k.Send("wait 2");
        k.Send("key P");
        k.Send("wait 2");
        k.Send("key G");
        k.Send("key G");
        return k;
    }

    protected static int Creditos(string tela) { return Valor(tela, "txtCredito"); }

    /// <summary>The numbers shown by the labels whose names match.</summary>
    protected static int[] Bolas(string tela, string nome)
    {
        return Regex.Matches(tela, "^" + nome + ": (\\d+)$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    /// <summary>The jackpot shown (R$ and cents); EmCentavos reads it in cents.</summary>
    protected static Match Acumulado(string tela)
    {
        return Regex.Match(tela, "^txtAcumulado: R\\$ ([\\d.]+),(\\d\\d)$", RegexOptions.Multiline);
    }

    protected static int EmCentavos(Match acumulado)
    {
        return int.Parse(acumulado.Groups[1].Value.Replace(".", "") + acumulado.Groups[2].Value);
    }

    /// <summary>Waits until the draw ends: the extra-ball offer, or the buttons back. Returns that screen.</summary>
    protected static string EsperaOSorteio(Kiosk k)
    {
        string tela = k.Show();
        for (int i = 0; i < 80 && !(tela.Contains("lblExtra:") || (tela.Contains("txtJoga: JOGAR") && !tela.Contains("BOA SORTE"))); i++)
        {
            k.Send("wait 0.5");
            tela = k.Show();
        }
        return tela;
    }

    /// <summary>Runs the draw to its end: the extra-ball offer, or the buttons back.</summary>
    protected virtual string FimDoSorteio(Kiosk k)
    {
        string tela = EsperaOSorteio(k);
        // the draw frees the play button half a second after its last ball
        k.Send("wait 1");
        return tela;
    }

    /// <summary>A card's prize by the table: its best figure (1, 2 or 3 full rows of 5) times the bet.</summary>
    protected virtual int PremioDaCartela(int[] cartela, ISet<int> sorteadas, int aposta)
    {
        int linhas = Enumerable.Range(0, 3).Count(l => cartela.Skip(l * 5).Take(5).All(sorteadas.Contains));
        return linhas == 0 ? 0 : Tabela[linhas - 1] * aposta;
    }

    /// <summary>What an extra ball costs a card (its marked places 0-14), per bet: for each open row one ball short,
    /// 0 (a first line), 2 (a second) or 20 (the full card).</summary>
    protected virtual int PrecoDaCartela(ISet<int> marcadas)
    {
        int feitas = Enumerable.Range(0, 3).Count(l => Enumerable.Range(l * 5, 5).All(marcadas.Contains));
        int quase = Enumerable.Range(0, 3).Count(l => Enumerable.Range(l * 5, 5).Count(marcadas.Contains) == 4);
        return quase * new[] { 0, 2, 20 }[System.Math.Min(feitas, 2)];
    }

    /// <summary>Recomputes each round's card prizes from its cards, its 33 balls and the extras bought.</summary>
    protected void ConfereRodadas(IEnumerable<PlayLog> logs) { Tela.ConfereRodadas(logs, 33, PremioDaCartela); }

    /// <summary>With the four cards open again: a game's own check of the bet per card. Returns the screen last read.</summary>
    protected virtual string ConfereAApostaPorCartela(Kiosk k, string tela) { return tela; }

    /// <summary>A game's own check of the screen a draw ends on.</summary>
    protected virtual void ConfereOSorteio(string tela) { }

    /// <summary>Whether Play has something to close once the draw has ended: an open extra-ball offer, or a prize the
    /// draw left waiting (Play pays it).</summary>
    protected static bool PlayTemOQueFechar(Kiosk k, string tela)
    {
        return tela.Contains("lblExtra:") || (k.ReadPrefs().TryGetProperty("premio", out var p) && p.GetInt32() > 0);
    }

    /// <summary>Closes the round the lobby's test drew at 4 and checks the credits, the device's totals and the log.</summary>
    protected virtual void ConfereARodada(Kiosk k, string tela, int creditos, int moeda)
    {
        if (PlayTemOQueFechar(k, tela)) k.Send("key B");
        k.Send("wait 2");
        tela = k.Show();
        int depois = Creditos(tela);
        var prefs = k.ReadPrefs();
        Assert.Equal(depois * moeda, prefs.GetProperty("Credits").GetInt32());
        Assert.Equal(4 * moeda, prefs.GetProperty("hallo-apostado").GetInt32());

        // A round that paid nothing is logged when the next one starts (its Reset closes it).
        k.WaitUntil(k.LastPlayLogReceived);
        if (!k.Server.State.PlayLogs.Any(l => l.Jogo == NoLog)) { k.Send("key B"); k.Send("wait 1"); }
        k.WaitUntil(k.LastPlayLogReceived);
        PlayLog log = k.Server.State.PlayLogs.First(l => l.Jogo == NoLog);
        Assert.Equal(4, log.Aposta);
        Assert.Equal(creditos - 4 + log.Premio, depois);
        ConfereRodadas(new[] { log });
    }

    /// <summary>Play pays the prize a draw left.</summary>
    protected virtual void PagaOPremio(Kiosk k, string tela) { k.Send("key B"); }

    /// <summary>After a jackpot is paid it starts again from R$ 60,00.</summary>
    protected virtual void ConfereOAcumuladoReiniciado(string tela, int antes)
    {
        Assert.Contains("txtAcumulado: R$ 60,00", tela);
    }

    /// <summary>Plays rounds at 200 credits until one ends on an extra-ball offer, checks its price against the cards,
    /// buys the ball with key F and checks what it took. Returns the screen after, the cards' price and the price asked.</summary>
    protected (string tela, int preco, int pedido) CompraUmaExtra(Kiosk k)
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
        // the game shows the price from its next frame on
        tela = k.Show();
        Assert.Contains("lblExtra:", tela);
        foreach (string linha in OfertaDeExtra) Assert.Contains(linha, tela);

        // The price: what each card one ball short of a better prize asks per bet (PrecoDaCartela); at least one
        // bet. A free slot costs nothing.
        int preco = 0;
        for (int c = 1; c <= 4; c++)
            preco += PrecoDaCartela(new HashSet<int>(Regex.Matches(tela, "^m" + c + "_(\\d+): \\*$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value))));
        preco = System.Math.Max(preco, 1);
        int pedido = Valor(tela, PrecoDaExtra);
        Assert.True(pedido == preco || (pedido == 0 && tela.Contains(ExtraGratis)), "price " + pedido + ", expected " + preco);

        int antes = Creditos(tela);
        k.Send("key F");
        k.Send("wait " + EsperaDaCompra);
        tela = k.Show();
        Assert.Equal(antes - pedido, Creditos(tela));
        return (tela, preco, pedido);
    }

    /// <summary>The extra-ball test of a game where declining the offer ends the round: the log has the extra bought
    /// (its extras field as given) at the price asked, and every round's cards pay by the table.</summary>
    protected void ExtraCompradaEOfertaRecusada(Kiosk k, string extrasNoLog)
    {
        var extra = CompraUmaExtra(k);

        // Declining ends the round: the log has the extra, and its cards pay by the table. (The next offer can show
        // a little after the purchase.)
        if (k.WaitFor("lblExtra:", 5).Contains("lblExtra:")) k.Send("key B");
        k.Send("wait 2");
        // the round's log, with its extra, once it has reached the server
        k.WaitUntil(() => k.Server.State.PlayLogs.Any(l => l.Jogo == NoLog && l.Dados.Contains(extrasNoLog)) && k.LastPlayLogReceived());
        PlayLog log = k.Server.State.PlayLogs.Last(l => l.Jogo == NoLog);
        Assert.Contains(extrasNoLog, log.Dados);
        Assert.Contains(":" + extra.pedido, Campos(log.Dados)["extras"]);
        ConfereRodadas(k.Server.State.PlayLogs.Where(l => l.Jogo == NoLog));
        Assert.Equal(log.Credito, Creditos(k.Show()));
    }

    /// <summary>Credits in from the keyboard, the site and Pix; out by three clicks and key R, by the manual password,
    /// and by the site's -7.</summary>
    protected void CreditosEntramESaem(Kiosk k)
    {
        k.Server.State.SetParam(Dev, "pix_habilitado", "1");
        NoJogo(k);
        Caixa.Entram(k, Classe, "txtCredito", CreditoNaTela(300));

        Caixa.Saem(k, Classe, "txtCredito", 330);
    }

    /// <summary>A credit limit of 300 set on the server, the game given the seconds to see it, then 400 credits in:
    /// LockCheck's forced payout takes the game back to the lobby with the credit kept.</summary>
    protected static void PagamentoForcadoPeloLockCheck(Kiosk k, int segundos)
    {
        k.Server.State.Update(Dev, d => d.MaxCredit = 300);
        k.Send("wait " + segundos);
        for (int i = 0; i < 4; i++) k.Send("key P");
        Assert.Contains("scene GameMenu", k.WaitFor("scene GameMenu", 12));
        Assert.Equal(400, k.ReadPrefs().GetProperty("Credits").GetInt32());
    }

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
            string tela = k.WaitFor(TabelaNaTela, 5);
            Assert.Contains("scene " + Cena, tela);
            Assert.Contains(LinhaDaTabela, tela);
            Assert.Equal(60, Regex.Matches(tela, "^c[1-4]_\\d+: \\d+$", RegexOptions.Multiline).Count);

            // Card 4 off and on again; the bet follows the open cards. New cards are dealt.
            k.Send("key M");
            tela = k.Show();
            Assert.Contains("lblFundo4: CARTELA 4 DESLIGADA", tela);
            Assert.Contains("txtValor: 3", tela);
            k.Send("key M");
            tela = ConfereAApostaPorCartela(k, tela);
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
            ConfereOSorteio(tela);
            Assert.True(Regex.Matches(tela, "^m[1-4]_\\d+: \\*$", RegexOptions.Multiline).Count > 0);
            ConfereARodada(k, tela, creditos, moeda);

            k.Send("call Toggle.OnPointerClick");
            Assert.Contains("scene GameMenu", k.WaitFor("lblJogo:", 5));
        }
    }

    [Fact]
    public void TheSitesReleaseForcesABingoThatPaysTheJackpotWhichThenRestartsAndTheLockIsRearmed()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Destrava = 6);
            k.Server.State.SetParam(Dev, "acum6med", "80");
            NoJogoA12(k);
            string tela = k.Show();
            Assert.Contains("txtValor: 12", tela);
            Match acum = Acumulado(tela);
            Assert.True(acum.Success);
            int acumulado = EmCentavos(acum);
            Assert.DoesNotContain("lblPorta:", tela);

            k.Send("key B");
            tela = FimDoSorteio(k);
            Assert.Equal(15, Regex.Matches(tela, "^m1_\\d+: \\*$", RegexOptions.Multiline).Count);
            // 1000 a bet for the full card, plus the jackpot in credits (what it showed and this round's share of 12).
            int premio = Valor(tela, "txtPremio");
            Assert.True(premio >= 3000 + acumulado + MinimoDaRodadaNoAcumulado, "prize " + premio + ", jackpot " + acumulado);
            Assert.Equal(premio, k.ReadPrefs().GetProperty("premio").GetInt32());

            PagaOPremio(k, tela);
            k.Send("wait 2");
            tela = k.Show();
            Assert.Equal(100 - 12 + premio, Creditos(tela));
            ConfereOAcumuladoReiniciado(tela, acumulado);
            Assert.Equal(0, k.ReadPrefs().GetProperty("premio").GetInt32());

            // The next round closes the forced one: the release is taken back on the server.
            k.Send("key B");
            k.Send("wait 2");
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
            ConfereRodadas(Auto(k, NoLog, Classe, RodadasDoAuto, EsperasDoAuto * 2));
        }
    }

    [Fact]
    public void APrizeCutOffBeforeItIsPaidIsKeptAndReturnedOnTheNextStart()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.Update(Dev, d => d.Destrava = 6);
            NoJogoA12(k);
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
