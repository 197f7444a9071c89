// Nine Balls (scene NineBalls, NineBals), as the lobby launches it: a round drawn, marked and paid, extra balls, the
// jackpot the site releases, auto play, credits in and cash-out, a prize cut off and returned; then the rules the
// round rests on (what a card pays by its lines, what an extra ball costs), checked against the play logs.
using Xunit;

public class NineBalsTests : NinetyBallBingoTests
{
    protected override string Cena => "NineBalls";
    protected override string NoLobby => "Nine Balls";
    protected override string Classe => "NineBals";
    protected override string TabelaNaTela => "txtPremios0:";
    protected override string LinhaDaTabela => "txtPremios2: 4";
    protected override string ExtraGratis => "lblJwi:";
    protected override string CreditoNaTela(int creditos) { return "CRÉDITO " + creditos; }

    [Fact]
    public void ExtraBallsCostWhatTheCardsOneBallAwayAskAndADeclinedOfferEndsTheRound()
    {
        using (var k = new Kiosk()) ExtraCompradaEOfertaRecusada(k, ";extras=0:");
    }

    [Fact]
    public void CreditsComeInFromTheKeyboardTheSiteAndPixAndGoOutByClicksKeyPasswordAndSite()
    {
        using (var k = new Kiosk()) CreditosEntramESaem(k);
    }

    [Fact]
    public void KeyRDuringADrawNeitherOpensThePayScreenNorPays()
    {
        using (var k = new Kiosk())
        {
            NoJogo(k);
            k.Send("key P");
            k.Send("wait 2");
            k.Send("key B");
            k.Send("wait 0.2");
            k.Send("key R");
            k.Send("key R");
            string tela = k.Show();
            Assert.DoesNotContain("pgtCredito:", tela);
            Assert.Contains(CreditoNaTela(96), tela);
        }
    }
}
