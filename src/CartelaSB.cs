using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma cartela do Show Ball: 15 numeros de 1 a 90 em 3 linhas de 5, na ordem crescente (indice 0
/// a 4 a primeira linha, 5 a 9 a segunda, 10 a 14 a terceira). Paga a melhor figura feita, vezes
/// a aposta (em pontos, setAposta), pela tabela premios, a mesma que o ShowBall3 mostra:
///  0 cantos (3), 1 uma linha (3), 2 V (8), 3 piramide (10), 4 X (40), 5 duas linhas (40),
///  6 U (100), 7 U invertido (100), 8 moldura (200), 9 ampulheta (500), 10 cheia menos o centro
///  (750), 11 bingo, a cartela cheia (1500).
/// O bingo feito ate a bola 30 enquanto o acumulado esta ativo (4 cartelas e aposta acima de 2)
/// paga tambem o acumulado, em creditos. Quando falta uma bola para uma figura maior que a ja
/// feita, a cartela pede bola extra e da o preco dela; a falta de uma para o bingo e a "filada".
/// </summary>
public class CartelaSB : MonoBehaviour
{
    // premio por ponto de aposta, figura a figura (a ordem das figuras abaixo)
    public int[] premios = { 3, 3, 8, 10, 40, 40, 100, 100, 200, 500, 750, 1500 };

    // cada figura: as formas que a fazem (as casas, de 0 a 14, que precisam estar marcadas)
    static readonly int[][][] figuras =
    {
        new[] { new[] { 0, 4, 10, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4 }, new[] { 5, 6, 7, 8, 9 }, new[] { 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 6, 12, 8, 4 } },
        new[] { new[] { 10, 6, 2, 8, 14 } },
        new[] { new[] { 0, 4, 6, 7, 8, 10, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, new[] { 0, 1, 2, 3, 4, 10, 11, 12, 13, 14 }, new[] { 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 5, 10, 11, 12, 13, 14, 9, 4 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 9, 10, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 9, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 6, 7, 8, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 6, 8, 9, 10, 11, 12, 13, 14 } },
        new[] { new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 } },
    };

    const int BINGO = 11;
    // o bingo so paga o acumulado ate esta bola
    const int BOLAS_ACUMULADO = 30;
    // a bola extra custa esta fracao (1/10) do premio que ela pode dar
    const int DIVISOR_PRECO = 10;

    public Text[] txtNumeros = new Text[15];
    public GameObject[] marcas = new GameObject[15];
    public GameObject objAcumulado;
    public Text txtAcumulado;
    public Text txtGanho;
    public Text txtAposta;

    public AudioSource sndMarca;
    public AudioSource sndFalta;
    public AudioSource sndPremio;
    // quanto tempo o sorteio espera por um som da cartela, quando o som nao tem clip
    public float duracaoSom = 0.3f;

    public Color corNormal = Color.white;
    public Color corFalta = Color.yellow;

    public bool pagouAcumulado;
    // preco da bola extra desta cartela, em creditos (0 se ela nao pede extra)
    public int extraPrice;

    int[] numeros = new int[15];
    bool[] marcado = new bool[15];
    int aposta = 1;
    int bolasVistas;
    int adicional;
    bool acumuladoAtivo;
    int valorAcumulado;
    int acumuladoGanho;
    float somAte;

    public void setNum(int idx, int num)
    {
        numeros[idx] = num;
        if (idx < txtNumeros.Length && txtNumeros[idx] != null)
            txtNumeros[idx].text = num.ToString();
    }

    public void setAposta(int a)
    {
        aposta = a;
        if (txtAposta != null) txtAposta.text = a.ToString();
        atualizaPreco();
    }

    /// <summary>Limpa as marcas, o premio e o preco da extra; os numeros e a aposta ficam.</summary>
    public virtual void Reset()
    {
        for (int i = 0; i < marcado.Length; i++)
        {
            marcado[i] = false;
            if (i < marcas.Length && marcas[i] != null) marcas[i].SetActive(false);
        }
        pagouAcumulado = false;
        acumuladoGanho = 0;
        bolasVistas = 0;
        adicional = 0;
        extraPrice = 0;
        somAte = 0;
        limpaCor();
        mostraGanho(0);
    }

    /// <summary>Tira o destaque dos numeros que faltam.</summary>
    public void limpaCor()
    {
        for (int i = 0; i < txtNumeros.Length; i++)
        {
            if (txtNumeros[i] != null) txtNumeros[i].color = corNormal;
        }
    }

    /// <summary>
    /// Marca a bola se ela esta na cartela. Cartela desligada (o objeto inativo) nao joga. A bola
    /// que fecha o bingo ate a bola 30, com o acumulado ativo, ganha o acumulado.
    /// </summary>
    public virtual void check(int bola)
    {
        if (!gameObject.activeInHierarchy) return;
        bolasVistas++;
        for (int i = 0; i < numeros.Length; i++)
        {
            if (numeros[i] != bola || marcado[i]) continue;

            int antes = figura();
            marcado[i] = true;
            if (i < marcas.Length && marcas[i] != null) marcas[i].SetActive(true);
            int depois = figura();

            if (depois == BINGO && acumuladoAtivo && !pagouAcumulado && bolasVistas <= BOLAS_ACUMULADO)
            {
                pagouAcumulado = true;
                acumuladoGanho = valorAcumulado;
            }

            atualizaPreco();
            destacaFaltas();
            // o sorteio espera pelo som de figura feita e pelo de falta uma para o bingo; o da marca nao o segura
            if (depois > antes) toca(sndPremio);
            else if (filar()) toca(sndFalta);
            else if (sndMarca != null) sndMarca.Play();
            return;
        }
    }

    /// <summary>Premio da cartela: a melhor figura vezes a aposta, mais o acumulado se ele saiu nela.</summary>
    public int Ganho()
    {
        int f = figura();
        int valor = f >= 0 ? premios[f] * aposta : 0;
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

    /// <summary>Enquanto toca um som de figura feita ou de falta uma para o bingo, o sorteio espera.</summary>
    public bool anySound()
    {
        return Time.time < somAte;
    }

    /// <summary>A cartela tem premio: o valor dela pisca no painel.</summary>
    public bool piscaG()
    {
        return gameObject.activeInHierarchy && figura() >= 0;
    }

    /// <summary>Falta uma bola para uma figura que paga mais que a ja feita.</summary>
    public bool temExtra()
    {
        return melhorPossivel() >= 0;
    }

    /// <summary>Falta uma bola para o bingo: a extra dela sai com a filada.</summary>
    public bool filar()
    {
        return gameObject.activeInHierarchy && figura() < BINGO && faltam(figuras[BINGO][0]) == 1;
    }

    /// <summary>O que a cartela passa a pagar se sair a bola que falta (0 se nao falta uma).</summary>
    public int posPremio()
    {
        int f = melhorPossivel();
        return f >= 0 ? premios[f] * aposta : 0;
    }

    /// <summary>
    /// Da terceira bola extra em diante, cada compra encarece a extra desta cartela em um ponto de
    /// aposta.
    /// </summary>
    public void calculaAdicional()
    {
        if (temExtra()) adicional += aposta;
        atualizaPreco();
    }

    // preco da extra: 1/10 do premio que a bola que falta pode dar, mais o adicional
    void atualizaPreco()
    {
        int f = melhorPossivel();
        extraPrice = f >= 0 ? premios[f] * aposta / DIVISOR_PRECO + adicional : 0;
    }

    // a melhor figura feita (indice na tabela), ou -1
    int figura()
    {
        for (int f = figuras.Length - 1; f >= 0; f--)
        {
            foreach (int[] forma in figuras[f])
            {
                if (faltam(forma) == 0) return f;
            }
        }
        return -1;
    }

    // a melhor figura a que falta uma bola e que paga mais que a feita, ou -1
    int melhorPossivel()
    {
        if (!gameObject.activeInHierarchy) return -1;
        int feita = figura();
        int ganhoFeito = feita >= 0 ? premios[feita] : 0;
        for (int f = figuras.Length - 1; f > feita; f--)
        {
            if (premios[f] <= ganhoFeito) continue;
            foreach (int[] forma in figuras[f])
            {
                if (faltam(forma) == 1) return f;
            }
        }
        return -1;
    }

    int faltam(int[] forma)
    {
        int n = 0;
        foreach (int casa in forma)
        {
            if (!marcado[casa]) n++;
        }
        return n;
    }

    // pinta o numero que falta para a melhor figura possivel
    void destacaFaltas()
    {
        limpaCor();
        int f = melhorPossivel();
        if (f < 0) return;
        foreach (int[] forma in figuras[f])
        {
            if (faltam(forma) != 1) continue;
            foreach (int casa in forma)
            {
                if (!marcado[casa] && casa < txtNumeros.Length && txtNumeros[casa] != null)
                    txtNumeros[casa].color = corFalta;
            }
        }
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
