using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Matematica do Plus 3. A cartela tem 15 numeros em 3 linhas de 5 (posicoes 0 a 14, linha a
/// linha):
///
///     0  1  2  3  4
///     5  6  7  8  9
///    10 11 12 13 14
///
/// Cada cartela paga so a sua melhor figura completa, vezes a aposta da cartela. A tabela
/// (Premios) vai da figura mais simples (uma linha) ao bingo (a cartela inteira); o bingo nas
/// bolas do sorteio, com o acumulado ativo, paga tambem o acumulado (isso fica na cartela).
/// </summary>
public static class Plus3Math
{
    /// <summary>Premio de cada figura, em apostas da cartela, na ordem de Figuras.</summary>
    public static readonly int[] Premios = { 2, 3, 5, 8, 10, 15, 25, 40, 100, 200, 400, 1000 };

    /// <summary>Nome de cada figura da tabela.</summary>
    public static readonly string[] NomesDosPremios = {
        "LINHA", "L", "CRUZ", "TRIANGULO", "V", "QUADRADO", "LETRA", "DUAS LINHAS", "MW", "DUPLO TRIANGULO", "PERIMETRO", "BINGO"
    };

    public static readonly int[] Linha1 = { 0, 1, 2, 3, 4 };
    public static readonly int[] Linha2 = { 5, 6, 7, 8, 9 };
    public static readonly int[] Linha3 = { 10, 11, 12, 13, 14 };
    // L: a coluna da ponta e a metade de baixo
    public static readonly int[] L1Pattern = { 0, 5, 10, 11, 12 };
    public static readonly int[] L2Pattern = { 4, 9, 14, 13, 12 };
    // cruz: o centro e os seus quatro vizinhos
    public static readonly int[] CruzPattern = { 2, 6, 7, 8, 12 };
    // triangulos: a linha de baixo (ou de cima) com o ponto do meio
    public static readonly int[] TrianguloPattern = { 10, 11, 12, 13, 14, 7 };
    public static readonly int[] Triangulo2Pattern = { 0, 1, 2, 3, 4, 7 };
    // V: das pontas de cima ao meio de baixo, e o V invertido
    public static readonly int[] VPattern = { 0, 6, 12, 8, 4 };
    public static readonly int[] V2Pattern = { 10, 6, 2, 8, 14 };
    // quadrado: a moldura do meio da cartela
    public static readonly int[] QuadradoPattern = { 1, 2, 3, 6, 8, 11, 12, 13 };
    // letras: as duas colunas das pontas e o miolo
    public static readonly int[] MPattern = { 0, 5, 10, 4, 9, 14, 6, 12, 8 };
    public static readonly int[] WPattern = { 0, 5, 10, 4, 9, 14, 11, 7, 13 };
    public static readonly int[] MWPattern = Juntar(new int[][] { MPattern, WPattern });
    public static readonly int[] DuploTrianguloPattern = Juntar(new int[][] { TrianguloPattern, Triangulo2Pattern });
    public static readonly int[] PerimetroPattern = { 0, 1, 2, 3, 4, 5, 9, 10, 11, 12, 13, 14 };
    public static readonly int[] FullPattern = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };

    /// <summary>As formas de fazer cada figura da tabela (qualquer uma delas vale a figura).</summary>
    public static readonly int[][][] Figuras = {
        new int[][] { Linha1, Linha2, Linha3 },
        new int[][] { L1Pattern, L2Pattern },
        new int[][] { CruzPattern },
        new int[][] { TrianguloPattern, Triangulo2Pattern },
        new int[][] { VPattern, V2Pattern },
        new int[][] { QuadradoPattern, Juntar(new int[][] { VPattern, V2Pattern }) },
        new int[][] { MPattern, WPattern, Juntar(new int[][] { L1Pattern, L2Pattern }) },
        new int[][] { Juntar(new int[][] { Linha1, Linha2 }), Juntar(new int[][] { Linha1, Linha3 }), Juntar(new int[][] { Linha2, Linha3 }) },
        new int[][] { MWPattern },
        new int[][] { DuploTrianguloPattern },
        new int[][] { PerimetroPattern },
        new int[][] { FullPattern },
    };

    /// <summary>Une as posicoes de varias figuras, sem repetir, em ordem.</summary>
    public static int[] Juntar(int[][] partes)
    {
        SortedSet<int> todas = new SortedSet<int>();
        foreach (int[] p in partes) {
            foreach (int i in p) {
                todas.Add(i);
            }
        }
        return todas.ToArray();
    }

    /// <summary>Todas as posicoes do padrao estao marcadas.</summary>
    public static bool Completa(bool[] marcadas, int[] padrao)
    {
        foreach (int i in padrao) {
            if (i < 0 || i >= marcadas.Length || !marcadas[i]) {
                return false;
            }
        }
        return true;
    }

    /// <summary>A melhor figura completa (indice em Premios), ou -1 sem figura.</summary>
    public static int MelhorFigura(bool[] marcadas)
    {
        for (int f = Figuras.Length - 1; f >= 0; f--) {
            foreach (int[] padrao in Figuras[f]) {
                if (Completa(marcadas, padrao)) {
                    return f;
                }
            }
        }
        return -1;
    }

    /// <summary>Marca as posicoes da cartela cujos numeros ja sairam (sorteados indexado pelo numero).</summary>
    public static bool[] Marcar(int[] numeros, bool[] sorteados)
    {
        bool[] marcadas = new bool[numeros.Length];
        for (int i = 0; i < numeros.Length; i++) {
            int n = numeros[i];
            marcadas[i] = n > 0 && n < sorteados.Length && sorteados[n];
        }
        return marcadas;
    }

    /// <summary>
    /// Quanto a cartela paga com as bolas sorteadas: a sua melhor figura vezes o preco da
    /// cartela. ultimoAcerto (a bola, contada de 1, que fez a ultima marca) nao muda a tabela: o
    /// acumulado do bingo e pago pela cartela, nao pela tabela.
    /// </summary>
    public static int PagamentoDaCartela(int[] numeros, bool[] sorteados, int ultimoAcerto, int precoCartela)
    {
        int f = MelhorFigura(Marcar(numeros, sorteados));
        return f < 0 ? 0 : Premios[f] * precoCartela;
    }
}
