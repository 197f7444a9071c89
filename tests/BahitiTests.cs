// Bahiti (scene Bahiti), as the lobby launches it: a round drawn, marked and paid, extra balls bought and declined,
// credits in and cash-out, the jackpot the site releases with the pause one ball from the bingo, a prize cut off and
// returned; then the rule the round rests on (what a card pays by its best figure), checked against the play logs.
using System.Collections.Generic;
using System.Linq;
using StubServer;

public class BahitiTests : ExtraBallBingoTests
{
    protected override string Cena => "Bahiti";
    protected override string NoLobby => "Bahiti";
    protected override string NoLog => "Bahiti";
    protected override string DicaDoExtraGratis => "lblEg:";
    protected override string BolaExtra => "bolaExtraNum";
    protected override int ToquesAoFilar => 4;
    protected override string EsperaEntreToques => "0.3";
    protected override string EsperaAposFilar => "2.5";
    protected override bool ParaUmaBolaDoBingo => true;

    // Declined: the bought extra and, in the slots after it, the balls that would have come next, in the draw's order.
    protected override IEnumerable<int> BolasDaRecusa(PlayLog aberto, int[] ordem)
    {
        return ordem.Skip(30).Take(10);
    }
}
