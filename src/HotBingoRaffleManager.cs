using UnityEngine;

/// <summary>
/// Sorteio do Hot Bingo: globo de 90 bolas, 33 no sorteio principal (30 e mais 3 atrasadas); as
/// extras saem da mesma ordem, da bola 34 em diante. O acumulado so sai com bingo ate a bola 30
/// (da 31 em diante as cartelas o desligam), entao o bingo forcado cabe nas 30 primeiras.
/// Tambem decide o piao (o bonus que para o sorteio e paga a aposta vezes o multiplicador onde o
/// jogador o para) e conta o que ele pagou.
/// </summary>
public class HotBingoRaffleManager : RaffleManager
{
    // uma rodada em ChancePiao traz o piao
    public int ChancePiao = 10;
    // o piao aparece entre estas bolas do sorteio (antes da 30, enquanto o sorteio ainda espera por ele)
    public int PrimeiraBolaPiao = 10;
    public int UltimaBolaPiao = 25;

    protected override int TotalBolas
    {
        get { return 90; }
    }

    protected override int BolasSorteio
    {
        get { return 33; }
    }

    protected override int BolasAcumulado
    {
        get { return 30; }
    }

    /// <summary>Ha uma rodada sorteada e ainda nao fechada (FinishGame).</summary>
    public bool RodadaAberta
    {
        get { return rodadaAberta; }
    }

    /// <summary>
    /// Diz se a rodada aberta traz o piao: a bola do sorteio em que ele aparece, ou -1 sem piao.
    /// </summary>
    public int SorteiaPiao()
    {
        if (!rodadaAberta || ChancePiao <= 0) return -1;
        if (Random.Range(0, ChancePiao) != 0) return -1;
        return Random.Range(PrimeiraBolaPiao, UltimaBolaPiao + 1);
    }

    /// <summary>O premio do piao, pago fora do premio das cartelas, entra na conta do que a maquina pagou.</summary>
    public void PagouPiao(int premio)
    {
        if (premio > 0) TotalPago += premio;
    }
}
