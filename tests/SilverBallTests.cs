// Silver Ball (scene SilverBall, SilverBall), as the lobby launches it: a round drawn, marked and paid, extra balls bought
// and declined (the declined slots show the balls that would have come), the jackpot the site releases, auto play,
// credits in and cash-out, a prize cut off and returned; then the rules the round rests on (what a card pays by its
// lines, what an extra ball costs), checked against the play logs.
using System.Linq;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;
using static Tela;

public class SilverBallTests : NinetyBallBingoTests
{
    protected override string Cena => "SilverBall";
    protected override string NoLobby => "Silver Ball";
    protected override string Classe => "SilverBall";
    protected override string TabelaNaTela => "txtPremios0:";
    protected override string LinhaDaTabela => "txtPremios2: 1000";
    protected override string CreditoNaTela(int creditos) { return "txtCredito: " + creditos; }
    protected override string[] OfertaDeExtra => new[] { "txtTurbo: EXTRA", "txtJoga: CANCELAR" };
    protected override string PrecoDaExtra => "txtExtraPrice";
    protected override string ExtraGratis => "lblJxz:";
    protected override string EsperaDaCompra => "1.5";
    // The extra offer can open after the draw has freed Play, and an auto Play in between can leave the table
    // stuck; the first round is logged either way.
    protected override int RodadasDoAuto => 1;
    protected override int EsperasDoAuto => 30;

    protected override string FimDoSorteio(Kiosk k)
    {
        EsperaOSorteio(k);
        k.Send("wait 1.5");
        return k.Show();
    }

    // 33 balls in the tube, the big ball showing the last one, the cards marked.
    protected override void ConfereOSorteio(string tela)
    {
        int[] tubo = Bolas(tela, "numBola\\d?");
        Assert.Equal(33, tubo.Length);
        Assert.Equal(tubo.Last(), Valor(tela, "numBolao"));
    }

    protected override void ConfereARodada(Kiosk k, string tela, int creditos, int moeda)
    {
        int[] tubo = Bolas(tela, "numBola\\d?");
        if (tela.Contains("lblExtra:")) k.Send("key B");
        k.Send("key B");
        k.Send("wait 2");
        tela = k.Show();

        k.WaitUntil(k.LastPlayLogReceived);
        PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == NoLog);
        Assert.Equal(4, log.Aposta);
        Assert.Equal(tubo, Numeros(Campos(log.Dados)["bolas"]).Take(33).ToArray());
        Assert.Equal(creditos - 4 + log.Premio, Creditos(tela));
        ConfereRodadas(new[] { log });
        var prefs = k.ReadPrefs();
        Assert.Equal((creditos - 4 + log.Premio) * moeda, prefs.GetProperty("Credits").GetInt32());
        Assert.Equal(4 * moeda, prefs.GetProperty("hallo-apostado").GetInt32());
        if (log.Premio > 0) Assert.Equal(log.Premio * moeda, prefs.GetProperty("hallo-premiado").GetInt32());
    }

    // Play declines an open extra offer first, then pays.
    protected override void PagaOPremio(Kiosk k, string tela)
    {
        if (tela.Contains("lblExtra:")) k.Send("key B");
        k.Send("key B");
    }

    [Fact]
    public void ExtraBallsCostWhatTheCardsOneBallAwayAskAndTheDeclinedSlotsShowTheBallsThatWouldHaveCome()
    {
        using (var k = new Kiosk())
        {
            var extra = CompraUmaExtra(k);

            // Declining: the seven slots left show the next seven balls of the round's order, one each. (An offer that
            // the bought ball closed ends the round without them.)
            bool recusada = extra.tela.Contains("lblExtra:");
            if (recusada) { k.Send("key B"); k.Send("wait 0.5"); }
            string tela = k.Show();
            int[] mostradas = Bolas(tela, "numBola");
            if (recusada) Assert.Equal(7, Regex.Matches(tela, "^lblCancelada\\d: CANCELADA$", RegexOptions.Multiline).Count);
            k.Send("key B");
            k.Send("wait 2");
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Last(l => l.Jogo == NoLog);
            int[] ordem = Numeros(Campos(log.Dados)["bolas"]);
            if (recusada) Assert.Equal(ordem.Skip(34).Take(7).ToArray(), mostradas.Skip(mostradas.Length - 7).ToArray());

            // The log has the extra at its price, and every round's cards pay by the table.
            Assert.Contains(Campos(log.Dados)["extras"], new[] { "0:" + ordem[33] + ":" + extra.pedido, "0:" + ordem[33] + ":" + extra.preco });
            ConfereRodadas(k.Server.State.PlayLogs.Where(l => l.Jogo == NoLog));
            Assert.Equal(log.Credito, Creditos(k.Show()));
        }
    }

    [Fact]
    public void CreditsComeInFromTheKeyboardTheSiteAndPixAndGoOutByClicksKeyPasswordAndSite()
    {
        using (var k = new Kiosk())
        {
            CreditosEntramESaem(k);
            // Over the device's credit limit, LockCheck's forced payout takes the game back to the lobby.
            PagamentoForcadoPeloLockCheck(k, 4);
        }
    }
}
