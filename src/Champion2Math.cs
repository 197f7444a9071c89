using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Matematica do Champion 2. A cartela tem 25 numeros (1 a 90) em 5 linhas de 5 (posicoes 0 a 24,
/// linha a linha):
///
///     0  1  2  3  4
///     5  6  7  8  9
///    10 11 12 13 14
///    15 16 17 18 19
///    20 21 22 23 24
///
/// Cada cartela paga so a sua melhor figura completa, vezes a aposta da cartela (Premios, na ordem
/// da tabela do jogo). A cartela cheia, com as quatro cartelas abertas e dentro das 50 bolas da
/// rodada, paga tambem a parte do acumulado que cabe a aposta.
/// </summary>
public static class Champion2Math
{
    /// <summary>Premio de cada figura, em apostas da cartela (a mesma tabela que o jogo mostra).</summary>
    public static readonly int[] Premios = { 1, 1, 5, 10, 60, 250, 750, 1000 };

    /// <summary>Nome de cada figura da tabela.</summary>
    public static readonly string[] NomesDosPremios = {
        "CANTOS", "LINHA", "DUAS LINHAS", "X", "TRES LINHAS", "PERIMETRO", "QUATRO LINHAS", "CARTELA CHEIA"
    };

    public const int FiguraCheia = 7;

    /// <summary>As 5 linhas (horizontais) da cartela.</summary>
    public static readonly int[][] Linhas = {
        new int[] { 0, 1, 2, 3, 4 },
        new int[] { 5, 6, 7, 8, 9 },
        new int[] { 10, 11, 12, 13, 14 },
        new int[] { 15, 16, 17, 18, 19 },
        new int[] { 20, 21, 22, 23, 24 },
    };

    public static readonly int[] CantosPattern = { 0, 4, 20, 24 };

    // as duas diagonais
    public static readonly int[] XPattern = { 0, 6, 12, 18, 24, 4, 8, 16, 20 };

    // a moldura: primeira e ultima linha, primeira e ultima coluna
    public static readonly int[] PerimetroPattern = { 0, 1, 2, 3, 4, 5, 9, 10, 14, 15, 19, 20, 21, 22, 23, 24 };

    public static readonly int[] FullPattern = {
        0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24
    };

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

    /// <summary>Todas as posicoes do padrao estao marcadas.</summary>
    public static bool Completa(bool[] marcadas, IEnumerable<int> padrao)
    {
        foreach (int i in padrao)
        {
            if (i < 0 || i >= marcadas.Length || !marcadas[i]) return false;
        }
        return true;
    }

    static int LinhasCompletas(bool[] marcadas)
    {
        int n = 0;
        foreach (int[] linha in Linhas)
        {
            if (Completa(marcadas, linha)) n++;
        }
        return n;
    }

    /// <summary>A melhor figura completa (indice em Premios), ou -1 sem figura.</summary>
    public static int MelhorFigura(bool[] marcadas)
    {
        int linhas = LinhasCompletas(marcadas);
        if (Completa(marcadas, FullPattern)) return FiguraCheia;
        if (linhas >= 4) return 6;
        if (Completa(marcadas, PerimetroPattern)) return 5;
        if (linhas >= 3) return 4;
        if (Completa(marcadas, XPattern)) return 3;
        if (linhas >= 2) return 2;
        if (linhas >= 1) return 1;
        if (Completa(marcadas, CantosPattern)) return 0;
        return -1;
    }

    /// <summary>Marca (no buffer marcadas) as posicoes da cartela cujos numeros ja sairam (sorteados indexado pelo numero).</summary>
    public static void Marcar(int[] numeros, bool[] sorteados, bool[] marcadas)
    {
        for (int i = 0; i < marcadas.Length; i++)
        {
            int n = i < numeros.Length ? numeros[i] : 0;
            marcadas[i] = n > 0 && n < sorteados.Length && sorteados[n];
        }
    }

    /// <summary>
    /// Quanto a cartela paga: a melhor figura vezes o preco da cartela; a cartela cheia com o
    /// acumulado em jogo (combo) paga tambem o pote.
    /// </summary>
    public static int PagamentoDaCartela(bool[] marcadas, int preco, int pote, bool combo)
    {
        int f = MelhorFigura(marcadas);
        if (f < 0) return 0;
        int premio = Premios[f] * preco;
        if (f == FiguraCheia && combo) premio += Math.Max(0, pote);
        return premio;
    }
}
