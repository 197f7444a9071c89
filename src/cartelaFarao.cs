using UnityEngine;

/// <summary>
/// Uma cartela do Pharaos (Farao): 15 numeros de 1 a 90, em 3 linhas de 5 (indice 0 a 4 a primeira
/// linha, 5 a 9 a segunda, 10 a 14 a terceira). Paga a melhor figura feita, vezes a aposta, pela tabela
/// premios: os quatro cantos, uma linha, a piramide (a base inteira, as tres do meio da segunda linha e
/// o topo), duas linhas e a cartela cheia (bingo). O bingo feito enquanto o acumulado esta ativo (ate a
/// bola 30, com as 4 cartelas e aposta acima de 2) paga tambem o acumulado, em creditos. Quando falta
/// uma bola para uma figura que paga mais que a ja feita, a cartela pede bola extra e da o preco dela.
/// A marcacao, o acumulado e os sons sao os da cartela do NineBalls (cartelaNine); as figuras sao estas.
/// </summary>
public class cartelaFarao : cartelaNine
{
    public const int CANTOS = 0, LINHA = 1, PIRAMIDE = 2, DUAS_LINHAS = 3, CHEIA = 4;

    // as casas de cada figura e a figura de cada uma (ha tres linhas e tres pares de linhas)
    static readonly int[][] casas = new int[][] {
        new int[] { 0, 4, 10, 14 },
        new int[] { 0, 1, 2, 3, 4 },
        new int[] { 5, 6, 7, 8, 9 },
        new int[] { 10, 11, 12, 13, 14 },
        new int[] { 2, 6, 7, 8, 10, 11, 12, 13, 14 },
        new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 },
        new int[] { 0, 1, 2, 3, 4, 10, 11, 12, 13, 14 },
        new int[] { 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 },
        new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 },
    };
    static readonly int[] figuraDe = new int[] { CANTOS, LINHA, LINHA, LINHA, PIRAMIDE, DUAS_LINHAS, DUAS_LINHAS, DUAS_LINHAS, CHEIA };

    public cartelaFarao()
    {
        // premio por ponto de aposta: cantos, linha, piramide, duas linhas, cartela cheia
        premios = new int[5] { 2, 5, 30, 100, 1000 };
        // preco da bola extra por ponto de aposta, pela figura que ela completaria (mesma ordem)
        precosExtra = new int[5] { 0, 0, 1, 2, 20 };
    }

    /// <summary>Falta uma bola numa figura que pagaria mais que a melhor ja feita.</summary>
    public override bool temExtra()
    {
        if (!gameObject.activeInHierarchy) return false;
        int melhor = valorDaFigura();
        for (int f = 0; f < casas.Length; f++)
        {
            if (faltamNaFigura(f) == 1 && premios[figuraDe[f]] > melhor) return true;
        }
        return false;
    }

    /// <summary>
    /// Preco da bola extra por ponto de aposta: para cada figura a que falta uma bola e que pagaria mais
    /// que a melhor ja feita, o preco dessa figura.
    /// </summary>
    public override int valorExtra()
    {
        if (!gameObject.activeInHierarchy) return 0;
        int melhor = valorDaFigura();
        int valor = 0;
        for (int f = 0; f < casas.Length; f++)
        {
            if (faltamNaFigura(f) == 1 && premios[figuraDe[f]] > melhor) valor += precosExtra[figuraDe[f]];
        }
        return valor;
    }

    // premio por ponto de aposta da melhor figura feita (0 sem figura)
    protected override int valorDaFigura()
    {
        int melhor = 0;
        for (int f = 0; f < casas.Length; f++)
        {
            if (faltamNaFigura(f) == 0) melhor = Mathf.Max(melhor, premios[figuraDe[f]]);
        }
        return melhor;
    }

    int faltamNaFigura(int f)
    {
        int n = 0;
        foreach (int c in casas[f])
        {
            if (!marcado[c]) n++;
        }
        return n;
    }
}
