// Show Ball (scene ShowBall3), as the lobby launches it: a round drawn, marked and paid, extra balls bought and declined,
// the jackpot the site releases, auto play, credits in and cash-out, a prize cut off and returned; then the rule the
// round rests on (what a card pays by its best figure), checked against the play logs.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;
using static Tela;

public class ShowBall3Tests : ExtraBallBingoTests
{
    protected override string Cena => "ShowBall3";
    protected override string NoLobby => "Show Ball";
    protected override string NoLog => "ShowBall";
    protected override string DicaDoExtraGratis => "lblJxw:";
    protected override string BolaExtra => "bolaExtra3Num";
    protected override int ToquesAoFilar => 11;
    protected override string EsperaEntreToques => "0.2";
    protected override string EsperaAposFilar => "1.5";

    // Declined: the slots after the one bought show the balls that would have come next.
    protected override IEnumerable<int> BolasDaRecusa(PlayLog aberto, int[] ordem)
    {
        int extrasCompradas = Campos(aberto.Dados)["extras"].Split(',').Length;
        return ordem.Skip(30 + extrasCompradas).Take(10 - extrasCompradas);
    }

    [Fact]
    public void TheSitesReleaseForcesABingoThatPaysTheJackpotAndTheLockIsRearmed()
    {
        using (var k = new Kiosk())
        {
            NoJogoComDestrava(k);
            string tela = k.Show();
            Assert.Contains("txtAposta: 12", tela);
            Assert.DoesNotContain("lblTampa:", tela);
            int acumulado = Valor(tela, "txtAcumCartela1");

            k.Send("key B");
            tela = FimDoSorteio(k);
            Assert.Equal(15, Regex.Matches(tela, "^m1_\\d+: \\*$", RegexOptions.Multiline).Count);
            // 1500 a bet unit for the full card, plus the jackpot in credits (what it showed and this round's share).
            int premio = k.ReadPrefs().GetProperty("premio").GetInt32();
            Assert.True(premio >= 4500 + acumulado, "prize " + premio + ", jackpot " + acumulado);

            k.Send("key B");
            k.WaitUntil(() => k.Server.State.PlayLogs.Any(l => l.Jogo == NoLog), 15);
            k.Send("wait 5");
            tela = k.Show();
            k.WaitUntil(k.LastPlayLogReceived);
            PlayLog log = k.Server.State.PlayLogs.Single(l => l.Jogo == NoLog);
            int[] premios = Numeros(Campos(log.Dados)["premios"]);
            Assert.True(premios[0] >= 4500 + acumulado);
            Assert.Equal(log.Credito, Creditos(tela));
            Assert.Equal(0, k.ReadPrefs().GetProperty("premio").GetInt32());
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
            ConfereRodadas(Auto(k, NoLog, Cena, 3, 120));
        }
    }
}
