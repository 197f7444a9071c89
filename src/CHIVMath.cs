using System;
using UnityEngine;

/// <summary>
/// Matematica do Champion IV. Cada rodada sorteia 6 bolas (digitos 0 a 9, podem repetir) e cada
/// cartela tem 5 digitos. A cartela acerta uma sequencia quando os seus digitos, em ordem a partir do
/// primeiro, saem em bolas seguidas: a sequencia que comeca na primeira bola paga a tabela principal
/// (PremiosPrim), a que comeca numa bola seguinte paga a tabela "any" (PremiosAny). Os 5 digitos em
/// sequencia (de qualquer bola) fazem a linha: com as quatro cartelas abertas ela paga o acumulado.
/// </summary>
public static class CHIVMath
{
    public const int QtdBolas = 6;
    public const int DigitosCartela = 5;

    // Premio (vezes a aposta da cartela) da sequencia que comeca na primeira bola:
    // indice 0 = 1 acerto ... indice 4 = 5 acertos (a linha; o rotulo dela mostra o acumulado).
    public static readonly int[] PremiosPrim = new int[] { 2, 10, 100, 1000, 5000 };

    // Premio (vezes a aposta da cartela) da sequencia que comeca numa bola seguinte:
    // indice 0 = 2 acertos ... indice 2 = 4 acertos (5 acertos e a linha, da tabela principal).
    public static readonly int[] PremiosAny = new int[] { 3, 30, 300 };

    /// <summary>Parte do acumulado (em %) que a aposta por cartela concorre: 5% por ponto, 100% na aposta 20.</summary>
    public static int PercentualDoPote(int aposta)
    {
        return Mathf.Clamp(aposta * 5, 5, 100);
    }

    /// <summary>O acumulado (em centavos) na parte da aposta, em creditos da moeda do jogo.</summary>
    public static int PoteEmCreditos(double pote, int moeda, int percentual)
    {
        return (int)(pote * percentual / 100d / Math.Max(1, moeda));
    }

    /// <summary>Nivel do acumulado pela aposta: 1 ate 6, 2 ate 13, 3 acima (o titulo "Accum1".."Accum3").</summary>
    public static int NivelDoJackpot(int aposta)
    {
        if (aposta <= 6) return 1;
        if (aposta <= 13) return 2;
        return 3;
    }

    /// <summary>
    /// Sorteia a bola colorida: o multiplicador vem de sorteio; so um multiplicador maior que 1 colore
    /// uma das 6 bolas (indice); sem bola colorida o indice e -1 e o multiplicador 1.
    /// </summary>
    public static void EscolherBolaColorida(Func<int> sorteio, out int multiplicador, out int indice)
    {
        multiplicador = sorteio != null ? sorteio() : 1;
        if (multiplicador > 1)
        {
            indice = UnityEngine.Random.Range(0, QtdBolas);
        }
        else
        {
            multiplicador = 1;
            indice = -1;
        }
    }

    /// <summary>Tamanho da sequencia que comeca na bola inicio (digitos da cartela em ordem, desde o primeiro).</summary>
    public static int SequenciaEm(int[] cartela, int[] bolas, int inicio)
    {
        int n = 0;
        while (n < cartela.Length && inicio + n < bolas.Length && cartela[n] == bolas[inicio + n]) n++;
        return n;
    }

    /// <summary>A maior sequencia da cartela nas bolas, de qualquer bola.</summary>
    public static int Consecutivos(int[] cartela, int[] bolas)
    {
        int inicio;
        return MaiorSequencia(cartela, bolas, out inicio);
    }

    /// <summary>A maior sequencia e a bola onde comeca (a primeira bola vence o empate).</summary>
    public static int MaiorSequencia(int[] cartela, int[] bolas, out int inicio)
    {
        int melhor = 0;
        inicio = -1;
        if (cartela == null || bolas == null) return 0;
        for (int i = 0; i < bolas.Length; i++)
        {
            int n = SequenciaEm(cartela, bolas, i);
            if (n > melhor)
            {
                melhor = n;
                inicio = i;
            }
        }
        return melhor;
    }

    /// <summary>Premio (vezes a aposta) de uma sequencia de tamanho n que comeca na bola inicio.</summary>
    public static int Premio(int n, int inicio)
    {
        if (n <= 0) return 0;
        if (n >= DigitosCartela) return PremiosPrim[DigitosCartela - 1];
        if (inicio == 0) return PremiosPrim[n - 1];
        if (n >= 2) return PremiosAny[n - 2];
        return 0;
    }

    /// <summary>
    /// A sequencia que mais paga na cartela: o premio (vezes a aposta), o tamanho e a bola onde comeca;
    /// 0 e tamanho 0 quando nenhuma paga.
    /// </summary>
    public static int MelhorPremio(int[] cartela, int[] bolas, out int tamanho, out int inicio)
    {
        int melhor = 0;
        tamanho = 0;
        inicio = -1;
        if (cartela == null || bolas == null) return 0;
        for (int i = 0; i < bolas.Length; i++)
        {
            int n = SequenciaEm(cartela, bolas, i);
            int p = Premio(n, i);
            if (p > melhor)
            {
                melhor = p;
                tamanho = n;
                inicio = i;
            }
        }
        return melhor;
    }
}
