using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Motor do sorteio das bolas do Plus 3 (e do Champion 2), guiado por um retorno alvo (RTP).
/// - StartRaffle embaralha o globo de 90 bolas: as DecisionWindow primeiras sao o sorteio da
///   rodada, a partir de ExtraStartIndex vem as extras, na ordem em que sairiam;
/// - o perfil da rodada (SetRoundTargetProfile) da a chance de cada nivel de premio por rodada;
///   sorteado um nivel que o caixa comporta, os numeros da figura (NumerosDoNivel) sao trazidos
///   para dentro do sorteio;
/// - sem nivel sorteado, um sorteio que pagaria mais que o caixa comporta e embaralhado de novo
///   (ate TentativasMaximas vezes, ficando o que paga menos);
/// - RaffleExtra entrega a proxima extra; se ela pagaria mais que o caixa, troca por uma que nao
///   paga; a Magic Ball so oferece numeros que o caixa comporta;
/// - o bingo forcado (o destrava do site) traz a figura do ultimo nivel (o bingo) ao sorteio;
/// - FinishGame fecha a rodada na contabilidade (apostado e premiado), guardada pelo jogo.
/// O caixa e o que o retorno alvo deixa pagar: rtp x apostado - premiado.
/// </summary>
public class Plus3RaffleSystem
{
    const int TotalBolas = 90;
    const int TentativasMaximas = 20;

    /// <summary>Quanto uma cartela paga: (numeros da cartela, sorteados por numero, bola do ultimo acerto contada de 1, preco da cartela).</summary>
    public Func<int[], bool[], int, int, int> CardPayoutEvaluator;

    /// <summary>Os numeros que fazem a figura do nivel numa cartela aberta (null: nivel sem figura).</summary>
    public Func<int, List<int>> NumerosDoNivel;

    /// <summary>Bolas do sorteio principal, em que o motor decide o premio da rodada.</summary>
    public int DecisionWindow = 30;

    /// <summary>Posicao da primeira bola extra na ordem do globo.</summary>
    public int ExtraStartIndex = 30;

    /// <summary>Valor atual do acumulado.</summary>
    public int AccumulatedReward { get; set; }

    /// <summary>A aposta atual da direito ao acumulado.</summary>
    public bool AccumulatedActive { get; set; }

    /// <summary>O proximo sorteio (ou o atual) traz o bingo.</summary>
    public bool BingoForcado { get; private set; }

    /// <summary>Totais de apostado e premiado, somados com os que o jogo guardou.</summary>
    public long TelemetryTotalBid { get; private set; }
    public long TelemetryTotalGain { get; private set; }

    float rtpAlvo = 0.7f;
    int intervaloRelatorio = 50;
    float folgaAbaixo = 0.03f;
    float folgaAcima = 0.03f;
    float reforco = 0.15f;

    float[] pesos = new float[0];
    float[] premiosDoNivel = new float[0];
    List<List<int>> cartelas = new List<List<int>>();
    List<int> ativas = new List<int>();
    List<int> ordem = new List<int>();
    int proximaExtra;
    int precoCartela;
    bool rodadaAberta;
    int rodadas;

    public void ConfigureEconomy(float rtp, int reportInterval, float toleranciaAbaixo, float toleranciaAcima, float reforcoAbaixo)
    {
        rtpAlvo = Mathf.Clamp01(rtp);
        intervaloRelatorio = reportInterval;
        folgaAbaixo = toleranciaAbaixo;
        folgaAcima = toleranciaAcima;
        reforco = reforcoAbaixo;
    }

    public void SyncPersistentTotals(long apostado, long premiado)
    {
        TelemetryTotalBid = Math.Max(0, apostado);
        TelemetryTotalGain = Math.Max(0, premiado);
    }

    public void SetCards(List<List<int>> cards)
    {
        cartelas = new List<List<int>>();
        if (cards == null) return;
        foreach (List<int> c in cards)
            cartelas.Add(c != null ? new List<int>(c) : new List<int>());
    }

    public void SetActiveCardIndexes(List<int> indices)
    {
        ativas = indices != null ? new List<int>(indices) : new List<int>();
    }

    /// <summary>Chance por rodada de cada nivel e o premio dele, em apostas da cartela.</summary>
    public void SetRoundTargetProfile(float[] frequencias, float[] premios)
    {
        pesos = frequencias ?? new float[0];
        premiosDoNivel = premios ?? new float[0];
    }

    public void ForcarBingo()
    {
        BingoForcado = true;
    }

    public void PararDeForcarBingo()
    {
        BingoForcado = false;
    }

    /// <summary>O que o retorno alvo ainda deixa pagar.</summary>
    public double Caixa
    {
        get { return rtpAlvo * TelemetryTotalBid - TelemetryTotalGain; }
    }

    double RtpAtual
    {
        get { return TelemetryTotalBid > 0 ? (double)TelemetryTotalGain / TelemetryTotalBid : rtpAlvo; }
    }

    /// <summary>Sorteia a rodada: devolve a ordem completa do globo (sorteio e, depois, as extras).</summary>
    public IEnumerable<int> StartRaffle(int bet, int cards)
    {
        precoCartela = bet / Math.Max(1, cards);
        TelemetryTotalBid += bet;
        rodadaAberta = true;
        ordem = Embaralha();

        int nivel = EscolheNivel(bet);
        List<int> figura = nivel >= 0 && NumerosDoNivel != null ? NumerosDoNivel(nivel) : null;
        if (figura != null && figura.Count > 0 && figura.Count <= DecisionWindow) {
            TrazParaOSorteio(figura);
        } else if (!BingoForcado) {
            // sem premio escolhido: o sorteio nao passa do que o caixa comporta
            double limite = Math.Max(0d, Caixa) + bet;
            int paga = Pagamento(ordem, DecisionWindow);
            List<int> melhor = ordem;
            for (int t = 0; t < TentativasMaximas && paga > limite; t++) {
                List<int> outra = Embaralha();
                int p = Pagamento(outra, DecisionWindow);
                if (p < paga) {
                    paga = p;
                    melhor = outra;
                }
            }
            ordem = melhor;
        }
        proximaExtra = Mathf.Clamp(ExtraStartIndex, 0, ordem.Count);
        return new List<int>(ordem);
    }

    // O nivel de premio da rodada: o bingo forcado, ou o mais alto que sair nas chances do
    // perfil e couber no caixa. Abaixo do alvo as chances crescem; acima, nenhum nivel sai.
    int EscolheNivel(int bet)
    {
        if (BingoForcado) {
            return pesos.Length > 0 ? pesos.Length - 1 : -1;
        }
        float fator = 1f;
        if (RtpAtual < rtpAlvo - folgaAbaixo) {
            fator = 1f + reforco;
        } else if (RtpAtual > rtpAlvo + folgaAcima) {
            fator = 0f;
        }
        double caixa = Caixa + bet;
        for (int n = pesos.Length - 1; n >= 0; n--) {
            float premio = n < premiosDoNivel.Length ? premiosDoNivel[n] : 0f;
            if (premio * precoCartela > caixa) continue;
            if (UnityEngine.Random.value < pesos[n] * fator) {
                return n;
            }
        }
        return -1;
    }

    List<int> Embaralha()
    {
        List<int> o = new List<int>(TotalBolas);
        for (int b = 1; b <= TotalBolas; b++) o.Add(b);
        for (int i = 0; i < o.Count; i++) {
            int r = UnityEngine.Random.Range(i, o.Count);
            int t = o[i];
            o[i] = o[r];
            o[r] = t;
        }
        return o;
    }

    // Troca cada numero da figura que esta fora do sorteio com uma bola do sorteio que nao e da figura.
    void TrazParaOSorteio(List<int> figura)
    {
        int limite = Mathf.Min(DecisionWindow, ordem.Count);
        foreach (int numero in figura) {
            int pos = ordem.IndexOf(numero);
            if (pos < 0 || pos < limite) continue;
            for (int tent = 0; tent < limite * 2; tent++) {
                int i = UnityEngine.Random.Range(0, limite);
                if (!figura.Contains(ordem[i])) {
                    ordem[pos] = ordem[i];
                    ordem[i] = numero;
                    break;
                }
            }
        }
    }

    /// <summary>Quanto as cartelas abertas pagam com as 'quantas' primeiras bolas da ordem.</summary>
    int Pagamento(List<int> seq, int quantas)
    {
        if (CardPayoutEvaluator == null) return 0;
        bool[] sorteados = new bool[TotalBolas + 1];
        int[] posicao = new int[TotalBolas + 1];
        int n = Mathf.Min(quantas, seq.Count);
        for (int i = 0; i < n; i++) {
            int b = seq[i];
            if (b > 0 && b <= TotalBolas) {
                sorteados[b] = true;
                posicao[b] = i + 1;
            }
        }
        int total = 0;
        foreach (int c in ativas) {
            if (c < 0 || c >= cartelas.Count) continue;
            int[] numeros = cartelas[c].ToArray();
            int ultimo = 0;
            foreach (int x in numeros) {
                if (x > 0 && x <= TotalBolas && sorteados[x] && posicao[x] > ultimo) ultimo = posicao[x];
            }
            total += CardPayoutEvaluator(numeros, sorteados, ultimo, precoCartela);
        }
        return total;
    }

    /// <summary>A ordem completa desta rodada.</summary>
    public IEnumerable<int> GetAllRaffledNumbers()
    {
        return new List<int>(ordem);
    }

    /// <summary>A bola da posicao dada (0 fora da ordem).</summary>
    public int GetNumber(int indice)
    {
        return indice >= 0 && indice < ordem.Count ? ordem[indice] : 0;
    }

    /// <summary>O preco de uma extra entra no apostado.</summary>
    public void AddExtraBid(int preco)
    {
        TelemetryTotalBid += Math.Max(0, preco);
    }

    /// <summary>
    /// A proxima bola extra. Se o que ela acrescenta ao premio passa do caixa (mais o preco
    /// dela), vai no lugar dela a primeira das seguintes que nao acrescenta nada.
    /// </summary>
    public int RaffleExtra(int preco)
    {
        if (proximaExtra >= ordem.Count) return 0;
        int antes = Pagamento(ordem, proximaExtra);
        double limite = Math.Max(0d, Caixa) + preco;
        if (Pagamento(ordem, proximaExtra + 1) - antes > limite) {
            for (int j = proximaExtra + 1; j < ordem.Count; j++) {
                Troca(proximaExtra, j);
                if (Pagamento(ordem, proximaExtra + 1) - antes <= limite) break;
                Troca(proximaExtra, j);
            }
        }
        return ordem[proximaExtra++];
    }

    void Troca(int a, int b)
    {
        int t = ordem[a];
        ordem[a] = ordem[b];
        ordem[b] = t;
    }

    /// <summary>Os candidatos da Magic Ball na posicao dada: os que ainda nao sairam e que o caixa comporta.</summary>
    public List<int> GetMagicCandidates(int indice, List<int> candidatos)
    {
        List<int> ok = new List<int>();
        if (candidatos == null) return ok;
        foreach (int n in candidatos) {
            if (PodeEscolher(indice, n, Math.Max(DecisionWindow, indice + 1))) ok.Add(n);
        }
        return ok;
    }

    /// <summary>Poe o numero escolhido na posicao dada, se ele nao saiu e o caixa comporta o que ele paga nas 'janela' primeiras bolas.</summary>
    public bool ApplyMagicChoice(int indice, int numero, int janela)
    {
        if (!PodeEscolher(indice, numero, Math.Max(janela, indice + 1))) return false;
        Troca(indice, ordem.IndexOf(numero));
        return true;
    }

    bool PodeEscolher(int indice, int numero, int janela)
    {
        if (indice < 0 || indice >= ordem.Count) return false;
        int pos = ordem.IndexOf(numero);
        if (pos < indice) return false;
        if (BingoForcado) return true;
        int antes = Pagamento(ordem, janela);
        Troca(indice, pos);
        int depois = Pagamento(ordem, janela);
        Troca(indice, pos);
        return depois - antes <= Math.Max(0d, Caixa);
    }

    /// <summary>Fecha a rodada sem premio.</summary>
    public void FinishGame()
    {
        FinishGame(0);
    }

    /// <summary>Fecha a rodada com o premio pago; cada rodada conta uma vez.</summary>
    public void FinishGame(int premio)
    {
        if (!rodadaAberta) return;
        rodadaAberta = false;
        TelemetryTotalGain += Math.Max(0, premio);
        rodadas++;
        if (intervaloRelatorio > 0 && rodadas % intervaloRelatorio == 0) {
            Debug.Log("Plus3RaffleSystem: " + rodadas + " rodadas, apostado " + TelemetryTotalBid + ", premiado " + TelemetryTotalGain + ", retorno " + RtpAtual.ToString("0.000"));
        }
    }
}
