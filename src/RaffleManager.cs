using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Motor do sorteio das bolas dos bingos. Cada jogo tem o seu (NineBallsRaffleManager,
/// ShowBallRaffleManager, PharaosRaffleManager...), que diz quantas bolas o globo tem e quantas
/// saem no sorteio principal; aqui fica o que e comum a todos:
/// - StartRaffle embaralha o globo inteiro: as primeiras bolas sao o sorteio, as seguintes sao as
///   bolas extras, na ordem em que sairiam (GetAllRaffledNumbers devolve essa ordem completa);
/// - RaffleExtra entrega a proxima bola extra dessa mesma ordem;
/// - com o bingo forcado (liberacao do acumulado pelo site) os numeros da primeira cartela aberta
///   sao trazidos para dentro do sorteio principal;
/// - FinishGame fecha a contabilidade da rodada (apostado e premiado).
/// </summary>
public abstract class RaffleManager
{
    /// <summary>Valor atual do acumulado, em creditos.</summary>
    public int AccumulatedReward { get; set; }

    /// <summary>A aposta atual da direito ao acumulado.</summary>
    public bool AccumulatedActive { get; set; }

    /// <summary>O proximo sorteio (ou o atual) da o bingo na primeira cartela aberta.</summary>
    public bool BingoForcado { get; private set; }

    /// <summary>Quantidade de bolas do globo (numeradas de 1 ate este valor).</summary>
    protected abstract int TotalBolas { get; }

    /// <summary>Quantidade de bolas do sorteio principal, antes das extras.</summary>
    protected abstract int BolasSorteio { get; }

    protected List<List<int>> cartelas = new List<List<int>>();
    protected List<int> ordem = new List<int>();
    protected int proximaExtra;
    protected int apostaRodada;
    protected int extrasRodada;
    protected bool rodadaAberta;

    // contabilidade das rodadas desta sessao
    public long TotalApostado { get; protected set; }
    public long TotalPago { get; protected set; }
    public int Rodadas { get; protected set; }

    public void SetCards(List<List<int>> cards)
    {
        cartelas = new List<List<int>>();
        if (cards == null) return;
        foreach (List<int> c in cards)
            cartelas.Add(c != null ? new List<int>(c) : new List<int>());
    }

    public void ForcarBingo()
    {
        BingoForcado = true;
    }

    public void PararDeForcarBingo()
    {
        BingoForcado = false;
    }

    /// <summary>
    /// Embaralha o globo para uma rodada de 'cards' cartelas a 'bet' cada. Devolve a ordem
    /// completa das bolas: as BolasSorteio primeiras saem no sorteio, as demais sao as extras.
    /// </summary>
    public List<int> StartRaffle(int bet, int cards)
    {
        ordem = new List<int>(TotalBolas);
        for (int b = 1; b <= TotalBolas; b++) ordem.Add(b);
        for (int i = 0; i < ordem.Count; i++)
        {
            int r = Random.Range(i, ordem.Count);
            int t = ordem[i];
            ordem[i] = ordem[r];
            ordem[r] = t;
        }
        if (BingoForcado) TrazCartelaParaOSorteio(cards);

        proximaExtra = Mathf.Min(BolasSorteio, ordem.Count);
        apostaRodada = bet * cards;
        extrasRodada = 0;
        rodadaAberta = true;
        return new List<int>(ordem);
    }

    // Coloca todos os numeros da primeira cartela aberta dentro do sorteio principal, trocando-os
    // de lugar com bolas que nao sao dela.
    void TrazCartelaParaOSorteio(int cards)
    {
        if (cartelas.Count == 0 || cards <= 0) return;
        List<int> alvo = cartelas[0];
        int limite = Mathf.Min(BolasAcumulado, ordem.Count);
        if (alvo.Count > limite) return;
        foreach (int numero in alvo)
        {
            int pos = ordem.IndexOf(numero);
            if (pos < 0 || pos < limite) continue;
            for (int i = 0; i < limite; i++)
            {
                if (!alvo.Contains(ordem[i]))
                {
                    ordem[pos] = ordem[i];
                    ordem[i] = numero;
                    break;
                }
            }
        }
    }

    /// <summary>A ordem completa desta rodada: o sorteio e, depois, as extras.</summary>
    public List<int> GetAllRaffledNumbers()
    {
        return new List<int>(ordem);
    }

    /// <summary>Proxima bola extra, comprada por 'price'.</summary>
    public int RaffleExtra(int price)
    {
        if (proximaExtra >= ordem.Count) return 0;
        extrasRodada += price;
        return ordem[proximaExtra++];
    }

    /// <summary>Fecha a rodada sem premio (saida do jogo, rodada cancelada).</summary>
    public void FinishGame()
    {
        FinishGame(0);
    }

    /// <summary>Fecha a rodada com o premio pago. Uma rodada so e contada uma vez.</summary>
    public void FinishGame(int premio)
    {
        if (!rodadaAberta) return;
        rodadaAberta = false;
        TotalApostado += apostaRodada + extrasRodada;
        TotalPago += premio;
        Rodadas++;
    }

    /// <summary>Bolas em que o bingo ainda paga o acumulado: o bingo forcado cabe nelas.</summary>
    protected virtual int BolasAcumulado
    {
        get { return BolasSorteio; }
    }
}
