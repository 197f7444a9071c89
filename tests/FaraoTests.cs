// Pharaos (scene Pharaos, Farao), as the lobby launches it: a round drawn, marked and paid, extra balls, the jackpot
// the site releases, auto play, credits in and cash-out (with the site's credit and -7 and LockCheck's forced payout,
// which reach the game through its server poll), a prize cut off and returned; then the rules the round rests on
// (what a card pays by its figures, what an extra ball costs), checked against the play logs.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class FaraoTests : NinetyBallBingoTests
{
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

    protected override string Cena => "Pharaos";
    protected override string NoLobby => "Pharaos";
    protected override string Classe => "Farao";
    protected override string TabelaNaTela => "premioCheia:";
    protected override string LinhaDaTabela => "premioPiramide: 30";
    protected override string ExtraGratis => "lblGratis";
    // The site's credit reaches the game through its server poll.
    protected override string CreditoNaTela(int creditos) { return "Créditos: " + creditos; }
    protected override int MinimoDaRodadaNoAcumulado => 0;

    /// <summary>A card's prize by the table: its best figure made, times the bet.</summary>
    static int PremioDaCartela(ISet<int> marcadas, int aposta)
    {
        int melhor = 0;
        for (int f = 0; f < Figuras.Length; f++)
            if (Figuras[f].All(marcadas.Contains)) melhor = System.Math.Max(melhor, Premio[f]);
        return melhor * aposta;
    }

    /// <summary>What an extra ball costs a card, per bet: each figure one ball short that would pay more.</summary>
    protected override int PrecoDaCartela(ISet<int> marcadas)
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

    protected override int PremioDaCartela(int[] cartela, ISet<int> sorteadas, int aposta)
    {
        return PremioDaCartela(Marcadas(cartela, sorteadas), aposta);
    }

    // The bet per card moves the table.
    protected override string ConfereAApostaPorCartela(Kiosk k, string tela)
    {
        k.Send("key G");
        tela = k.Show();
        Assert.Contains("txtValor: 8", tela);
        Assert.Contains("premioCheia: 2000", tela);
        Assert.Contains("apMarca2: APOSTA 2", tela);
        Assert.DoesNotContain("apMarca1:", tela);
        for (int i = 0; i < 9; i++) k.Send("key G");
        return tela;
    }

    protected override void ConfereOSorteio(string tela)
    {
        Assert.Equal(33, Regex.Matches(tela, "^bola[23]?Num: \\d+$", RegexOptions.Multiline).Count);
    }

    // The jackpot starts again below what it was.
    protected override void ConfereOAcumuladoReiniciado(string tela, int antes)
    {
        Assert.True(EmCentavos(Acumulado(tela)) < antes);
    }

    [Fact]
    public void ExtraBallsCostWhatTheCardsOneBallAwayAskAndADeclinedOfferEndsTheRound()
    {
        using (var k = new Kiosk()) ExtraCompradaEOfertaRecusada(k, ";extras=");
    }

    [Fact]
    public void CreditKeyedInWithThePayScreenOpenClosesItAndCobrarStillWorks()
    {
        using (var k = new Kiosk())
        {
            NoJogo(k);
            k.Send("key P");
            k.Send("wait 2");
            for (int i = 0; i < 3; i++) k.Send("call Button.OnSubmit");
            Assert.Contains("pgtCredito: Créditos: 100", k.Show());
            // a coin, as the acceptor's pulses bring it
            k.Send("call Farao.poeCredito 100");
            k.Send("wait 2");
            Assert.DoesNotContain("pgtCredito:", k.Show());
            for (int i = 0; i < 3; i++) k.Send("call Button.OnSubmit");
            Assert.Contains("pgtCredito: Créditos: 200", k.Show());
        }
    }

    [Fact]
    public void CreditsComeInFromTheKeyboardTheSiteAndPixAndGoOutByClicksKeyPasswordSiteAndLockCheck()
    {
        using (var k = new Kiosk())
        {
            CreditosEntramESaem(k);
            // Credit above the device's limit: LockCheck forces its payout, which leaves the game for the lobby with the
            // credit kept.
            PagamentoForcadoPeloLockCheck(k, 6);
        }
    }
}
