using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma cartela do Pharaos (Farao): 15 numeros de 1 a 90, em 3 linhas de 5 (indice 0 a 4 a primeira
/// linha, 5 a 9 a segunda, 10 a 14 a terceira). Paga a melhor figura feita, vezes a aposta, pela tabela
/// premios: os quatro cantos, uma linha, a piramide (a base inteira, as tres do meio da segunda linha e
/// o topo), duas linhas e a cartela cheia (bingo). O bingo feito enquanto o acumulado esta ativo (ate a
/// bola 30, com as 4 cartelas e aposta acima de 2) paga tambem o acumulado, em creditos. Quando falta
/// uma bola para uma figura que paga mais que a ja feita, a cartela pede bola extra e da o preco dela.
/// </summary>
public class cartelaFarao : MonoBehaviour
{
    public const int CANTOS = 0, LINHA = 1, PIRAMIDE = 2, DUAS_LINHAS = 3, CHEIA = 4;

    // premio por ponto de aposta: cantos, linha, piramide, duas linhas, cartela cheia
    public int[] premios = new int[5] { 2, 5, 30, 100, 1000 };
    // preco da bola extra por ponto de aposta, pela figura que ela completaria (mesma ordem)
    public int[] precosExtra = new int[5] { 0, 0, 1, 2, 20 };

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

    public Text[] txtNumeros = new Text[15];
    public GameObject[] marcas = new GameObject[15];
    public GameObject objAcumulado;
    public Text txtAcumulado;
    public Text txtGanho;

    public AudioSource sndMarca;
    public AudioSource sndFalta;
    public AudioSource sndPremio;
    // quanto tempo o sorteio espera por um som da cartela, quando o som nao tem clip
    public float duracaoSom = 1f;

    public bool pagouAcumulado;

    int[] numeros = new int[15];
    bool[] marcado = new bool[15];
    bool acumuladoAtivo;
    int valorAcumulado;
    int acumuladoGanho;
    float somAte;

    public void setNum(int idx, int num)
    {
        numeros[idx] = num;
        if (idx < txtNumeros.Length && txtNumeros[idx] != null)
        {
            txtNumeros[idx].text = num.ToString();
        }
    }

    /// <summary>Limpa as marcas e o premio; os numeros ficam.</summary>
    public void Reset()
    {
        for (int i = 0; i < marcado.Length; i++)
        {
            marcado[i] = false;
            if (i < marcas.Length && marcas[i] != null) marcas[i].SetActive(false);
        }
        pagouAcumulado = false;
        acumuladoGanho = 0;
        somAte = 0;
        mostraGanho(0);
    }

    /// <summary>
    /// Marca a bola se ela esta na cartela. Cartela desligada (o objeto inativo) nao joga. A bola que
    /// fecha a cartela enquanto o acumulado esta ativo ganha o acumulado.
    /// </summary>
    public void check(int bola)
    {
        if (!gameObject.activeInHierarchy) return;
        for (int i = 0; i < numeros.Length; i++)
        {
            if (numeros[i] != bola || marcado[i]) continue;

            int antes = melhorPremio();
            marcado[i] = true;
            if (i < marcas.Length && marcas[i] != null) marcas[i].SetActive(true);
            int depois = melhorPremio();

            if (feita(casas.Length - 1) && acumuladoAtivo && !pagouAcumulado)
            {
                pagouAcumulado = true;
                acumuladoGanho = valorAcumulado;
            }

            // o sorteio espera pelo som de figura feita e pelo de falta uma; o da marca nao o segura
            if (depois > antes) toca(sndPremio);
            else if (temExtra()) toca(sndFalta);
            else if (sndMarca != null) sndMarca.Play();
            return;
        }
    }

    /// <summary>Premio da cartela: a melhor figura vezes a aposta, mais o acumulado se ele saiu nela.</summary>
    public int Ganho(int aposta)
    {
        int valor = melhorPremio() * aposta;
        if (pagouAcumulado) valor += acumuladoGanho;
        mostraGanho(valor);
        return valor;
    }

    /// <summary>Liga (true) ou desliga o acumulado nesta cartela: so com ele ligado o bingo paga o acumulado.</summary>
    public void desativaAcumulado(bool ativo)
    {
        acumuladoAtivo = ativo;
        if (objAcumulado != null) objAcumulado.SetActive(ativo);
    }

    /// <summary>Valor do acumulado, em creditos.</summary>
    public void setAcumulado(int valor)
    {
        valorAcumulado = valor;
        if (txtAcumulado != null) txtAcumulado.text = valor.ToString();
    }

    /// <summary>Enquanto toca um som de figura feita ou de falta uma, o sorteio espera.</summary>
    public bool anySound()
    {
        return Time.time < somAte;
    }

    /// <summary>Falta uma bola numa figura que pagaria mais que a melhor ja feita.</summary>
    public bool temExtra()
    {
        if (!gameObject.activeInHierarchy) return false;
        int melhor = melhorPremio();
        for (int f = 0; f < casas.Length; f++)
        {
            if (faltam(f) == 1 && premios[figuraDe[f]] > melhor) return true;
        }
        return false;
    }

    /// <summary>
    /// Preco da bola extra por ponto de aposta: para cada figura a que falta uma bola e que pagaria mais
    /// que a melhor ja feita, o preco dessa figura.
    /// </summary>
    public int valorExtra()
    {
        if (!gameObject.activeInHierarchy) return 0;
        int melhor = melhorPremio();
        int valor = 0;
        for (int f = 0; f < casas.Length; f++)
        {
            if (faltam(f) == 1 && premios[figuraDe[f]] > melhor) valor += precosExtra[figuraDe[f]];
        }
        return valor;
    }

    // premio por ponto de aposta da melhor figura feita (0 sem figura)
    int melhorPremio()
    {
        int melhor = 0;
        for (int f = 0; f < casas.Length; f++)
        {
            if (feita(f)) melhor = Mathf.Max(melhor, premios[figuraDe[f]]);
        }
        return melhor;
    }

    bool feita(int f)
    {
        return faltam(f) == 0;
    }

    int faltam(int f)
    {
        int n = 0;
        foreach (int c in casas[f])
        {
            if (!marcado[c]) n++;
        }
        return n;
    }

    void toca(AudioSource som)
    {
        float dur = duracaoSom;
        if (som != null)
        {
            som.Play();
            if (som.clip != null && som.clip.length > 0) dur = som.clip.length;
        }
        somAte = Time.time + dur;
    }

    void mostraGanho(int valor)
    {
        if (txtGanho != null) txtGanho.text = valor > 0 ? valor.ToString() : string.Empty;
    }
}
