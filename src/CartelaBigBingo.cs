using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma cartela do Big Bingo: 15 numeros em 3 linhas de 5 (em ordem crescente), marcados a cada
/// bola conferida. A cartela paga o maior padrao que completar, em vezes a aposta, pela tabela
/// do jogo (3, 3, 8, 10, 40, 40, 100, 100, 200, 500, 750, 1500). A cartela cheia (bingo) dentro
/// das 30 primeiras bolas, com o acumulado ativo, leva tambem o acumulado.
/// Depois do sorteio, a cartela que esta a um numero de um padrao maior que o seu ("falta uma")
/// pede bola extra (temExtra) e da o preco dela; falta uma para um dos tres maiores premios e a
/// extra sai no filar (isFilar).
/// </summary>
public class CartelaBigBingo : MonoBehaviour
{
    // premio de cada padrao, em vezes a aposta (a mesma tabela do jogo)
    public static readonly int[] premios = { 3, 3, 8, 10, 40, 40, 100, 100, 200, 500, 750, 1500 };

    public static readonly string[] nomes =
    {
        "LINHA", "CANTOS", "V", "V INVERTIDO", "X", "T", "DUAS LINHAS", "U", "MOLDURA",
        "MOLDURA E CENTRO", "CHEIA SEM CENTRO", "BINGO"
    };

    // Casas de cada padrao, linha a linha (0-4 em cima, 5-9 no meio, 10-14 embaixo). Um padrao
    // com mais de uma forma (a linha, as duas linhas) vale com qualquer uma delas.
    static readonly int[][][] padroes =
    {
        new[] { new[] { 0, 1, 2, 3, 4 }, new[] { 5, 6, 7, 8, 9 }, new[] { 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 4, 10, 14 } },
        new[] { new[] { 0, 4, 6, 8, 12 } },
        new[] { new[] { 2, 6, 8, 10, 14 } },
        new[] { new[] { 0, 4, 6, 7, 8, 10, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 7, 12 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, new[] { 0, 1, 2, 3, 4, 10, 11, 12, 13, 14 }, new[] { 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 4, 5, 9, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 9, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 7, 9, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 6, 8, 9, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 } },
    };

    const int BINGO = 11;
    // a partir deste padrao (500) a extra que fecha o premio sai no filar
    const int PADRAO_FILAR = 9;
    // o acumulado so sai no bingo dentro destas bolas
    const int BOLAS_ACUMULADO = 30;
    const int TOTAL_BOLAS = 90;

    // os 15 numeros, na ordem das casas
    public int[] numeros = new int[15];

    public Text[] txtNumeros;
    public Text txtPremio;
    public Text txtFaltaUma;
    public Text txtAcumulado;
    public TampaCartelaBig tampa;
    public AudioSource sndCtl;
    public AudioClip sndPremio;

    // fim de cada pausa em andamento (comemoracao de um premio grande); o jogo espera acabarem
    public List<float> pausas = new List<float>();

    public bool temExtra;
    public bool isFilar;
    public bool pagouAcumulado;

    bool[] marcados = new bool[15];
    int aposta = 1;
    int acumulado;
    // acumulado liberado pela aposta (ativaAcumulado) e ativo nesta rodada
    bool acumuladoLiberado;
    bool acumuladoAtivo;
    // a ultima bola conferida foi a 30a: desativaAcumulado agora so fecha a rodada
    bool fimJanela;
    int bolasNaRodada;
    int padrao = -1;
    int premio;
    int acumuladoPago;
    bool modoExtra;

    public void setNum(int casa, int numero)
    {
        numeros[casa] = numero;
        Mostra();
    }

    public void Reset()
    {
        marcados = new bool[15];
        padrao = -1;
        premio = 0;
        acumuladoPago = 0;
        pagouAcumulado = false;
        temExtra = false;
        isFilar = false;
        modoExtra = false;
        bolasNaRodada = 0;
        fimJanela = false;
        pausas.Clear();
        acumuladoAtivo = acumuladoLiberado;
        Mostra();
    }

    /// <summary>Confere uma bola: marca o numero se estiver na cartela e recalcula o premio.</summary>
    public void check(int numero)
    {
        bolasNaRodada++;
        fimJanela = bolasNaRodada == BOLAS_ACUMULADO;
        int casa = Array.IndexOf(numeros, numero);
        if (casa >= 0 && !marcados[casa])
        {
            marcados[casa] = true;
        }
        Calcula();
        Mostra();
    }

    public void calculaPremio()
    {
        Calcula();
    }

    /// <summary>Premio da cartela em creditos, com o acumulado quando ganhou.</summary>
    public int getPremio()
    {
        return premio;
    }

    /// <summary>O que a cartela ganhou na rodada (vai para o log da jogada).</summary>
    public int Ganho()
    {
        return premio;
    }

    /// <summary>Falta uma para o bingo.</summary>
    public bool Melada()
    {
        return FaltaUmaPara(BINGO);
    }

    /// <summary>
    /// Preco da proxima extra para esta cartela: o que ela pode ganhar com a proxima bola, isto e,
    /// a soma do que cada numero que falta acrescenta ao premio, dividida pelas bolas que ainda
    /// podem sair; arredondado para cima. Sem "falta uma" a cartela nao cobra nada.
    /// </summary>
    public int ExtraPrice()
    {
        if (!temExtra)
            return 0;
        int atual = padrao >= 0 ? premios[padrao] : 0;
        int soma = 0;
        for (int casa = 0; casa < 15; casa++)
        {
            if (marcados[casa])
                continue;
            marcados[casa] = true;
            int novo = MaiorPadrao();
            marcados[casa] = false;
            if (novo >= 0 && premios[novo] > atual)
                soma += (premios[novo] - atual) * aposta;
        }
        int restantes = Math.Max(1, TOTAL_BOLAS - bolasNaRodada);
        return (soma + restantes - 1) / restantes;
    }

    /// <summary>Atualiza a cartela na tela depois de uma extra (o premio e os "falta uma").</summary>
    public void sync()
    {
        Mostra();
    }

    /// <summary>Fim do sorteio: a cartela entra na fase de extras.</summary>
    public void setToExtra()
    {
        modoExtra = true;
        Calcula();
        Mostra();
    }

    public void setAcumulado(int valor)
    {
        acumulado = valor;
        Mostra();
    }

    public void setAposta(int valor)
    {
        aposta = valor;
        fimJanela = false;
        Calcula();
        Mostra();
    }

    public void ativaAcumulado()
    {
        acumuladoLiberado = true;
        acumuladoAtivo = true;
        Mostra();
    }

    /// <summary>
    /// Tira o acumulado. Chamado logo depois da 30a bola, so fecha a janela desta rodada: a
    /// proxima volta com o acumulado que a aposta liberou.
    /// </summary>
    public void desativaAcumulado()
    {
        acumuladoAtivo = false;
        if (!fimJanela)
            acumuladoLiberado = false;
        Mostra();
    }

    public bool inPause()
    {
        pausas.RemoveAll(fim => fim <= Time.time);
        return pausas.Count > 0;
    }

    void Update()
    {
        if (pausas.Count > 0)
            pausas.RemoveAll(fim => fim <= Time.time);
    }

    void Calcula()
    {
        int novo = MaiorPadrao();
        if (novo > padrao)
        {
            padrao = novo;
            if (padrao >= 8)
                Pausa(1f);
            if (sndCtl != null)
                sndCtl.PlayOneShot(sndPremio);
        }
        if (padrao == BINGO && acumuladoAtivo && !pagouAcumulado && bolasNaRodada <= BOLAS_ACUMULADO)
        {
            pagouAcumulado = true;
            acumuladoPago = acumulado;
            Pausa(2f);
        }
        premio = (padrao >= 0 ? premios[padrao] * aposta : 0) + acumuladoPago;

        temExtra = false;
        isFilar = false;
        for (int p = padrao + 1; p < premios.Length; p++)
        {
            if (FaltaUmaPara(p))
            {
                temExtra = true;
                if (p >= PADRAO_FILAR)
                    isFilar = true;
            }
        }
    }

    void Pausa(float segundos)
    {
        pausas.Add(Time.time + segundos);
    }

    int MaiorPadrao()
    {
        for (int p = premios.Length - 1; p >= 0; p--)
        {
            foreach (int[] forma in padroes[p])
            {
                if (Faltam(forma) == 0)
                    return p;
            }
        }
        return -1;
    }

    bool FaltaUmaPara(int p)
    {
        foreach (int[] forma in padroes[p])
        {
            if (Faltam(forma) == 1)
                return true;
        }
        return false;
    }

    int Faltam(int[] forma)
    {
        int n = 0;
        foreach (int casa in forma)
        {
            if (!marcados[casa])
                n++;
        }
        return n;
    }

    // numeros que fecham um padrao maior que o atual
    List<int> NumerosQueFaltam()
    {
        List<int> lista = new List<int>();
        for (int p = padrao + 1; p < premios.Length; p++)
        {
            foreach (int[] forma in padroes[p])
            {
                if (Faltam(forma) != 1)
                    continue;
                foreach (int casa in forma)
                {
                    if (!marcados[casa] && !lista.Contains(numeros[casa]))
                        lista.Add(numeros[casa]);
                }
            }
        }
        lista.Sort();
        return lista;
    }

    void Mostra()
    {
        if (txtNumeros != null)
        {
            for (int i = 0; i < txtNumeros.Length && i < numeros.Length; i++)
            {
                if (txtNumeros[i] != null)
                    txtNumeros[i].text = marcados[i] ? "[" + numeros[i] + "]" : numeros[i].ToString();
            }
        }
        if (txtPremio != null)
            txtPremio.text = padrao >= 0 ? nomes[padrao] + " " + premio : string.Empty;
        if (txtAcumulado != null)
            txtAcumulado.text = acumuladoAtivo ? "ACUMULADO " + acumulado : string.Empty;
        if (txtFaltaUma != null)
        {
            string faltam = string.Empty;
            if (modoExtra && temExtra)
                faltam = "FALTA UMA: " + string.Join(" ", NumerosQueFaltam());
            txtFaltaUma.text = faltam;
        }
    }
}
