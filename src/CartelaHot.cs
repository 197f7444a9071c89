using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma cartela do Hot Bingo: 15 numeros de 1 a 90, em 3 linhas de 5, na ordem crescente (indice 0 a 4
/// a primeira linha, 5 a 9 a segunda, 10 a 14 a terceira). Paga a melhor figura feita, vezes a aposta,
/// pela tabela que o HotBingo mostra: canto (os 4 cantos) 1, linha 4, dupla (duas linhas) 100 e bingo
/// (a cartela cheia) 1000. O bingo feito enquanto o acumulado esta ligado (ate a bola 30, com as 4
/// cartelas e aposta acima de 2) paga tambem o acumulado, em creditos. Quando falta uma bola para uma
/// figura maior que a ja feita, a cartela pede bola extra e da o peso do preco dela.
/// </summary>
public class CartelaHot : MonoBehaviour
{
    // figuras: 0 nenhuma, 1 canto, 2 linha, 3 dupla, 4 bingo
    // premio por ponto de aposta: canto, linha, dupla, bingo
    public int[] premios = new int[4] { 1, 4, 100, 1000 };
    // peso do preco da bola extra, pela figura que ela completaria: canto, linha, dupla, bingo
    public int[] precosExtra = new int[4] { 0, 0, 2, 20 };

    // os cantos da cartela de 3 linhas de 5
    static readonly int[] cantos = { 0, 4, 10, 14 };

    public Text[] txtNumeros = new Text[15];
    public GameObject[] marcas = new GameObject[15];
    public GameObject objAcumulado;
    public Text txtAcumulado;
    public Text txtGanho;
    public Text txtAposta;
    public AudioSource sndMarca;
    public AudioSource sndPremio;

    public bool pagouAcumulado;

    int[] numeros = new int[15];
    bool[] marcado = new bool[15];
    bool acumuladoAtivo;
    int valorAcumulado;
    int acumuladoGanho;
    int aposta = 1;

    /// <summary>Liga (true) ou desliga o acumulado nesta cartela: so com ele ligado o bingo paga o acumulado.</summary>
    public bool isAcumulado
    {
        get { return acumuladoAtivo; }
        set
        {
            acumuladoAtivo = value;
            if (objAcumulado != null) objAcumulado.SetActive(value);
        }
    }

    public void setNum(int idx, int num)
    {
        numeros[idx] = num;
        if (idx < txtNumeros.Length && txtNumeros[idx] != null)
        {
            txtNumeros[idx].text = num.ToString();
        }
    }

    /// <summary>Limpa as marcas, o premio e os avisos de falta uma; os numeros ficam.</summary>
    public void reset()
    {
        for (int i = 0; i < marcado.Length; i++)
        {
            marcado[i] = false;
            if (i < marcas.Length && marcas[i] != null) marcas[i].SetActive(false);
        }
        pagouAcumulado = false;
        acumuladoGanho = 0;
        varcolorHot.piscacanto = false;
        varcolorHot.piscalinha = false;
        varcolorHot.piscadupla = false;
        varcolorHot.piscabingo = false;
        mostraGanho(0);
    }

    public void setAposta(int valor)
    {
        aposta = valor;
        if (txtAposta != null) txtAposta.text = valor.ToString();
    }

    /// <summary>Valor do acumulado, em creditos.</summary>
    public void setAcumulado(int valor)
    {
        valorAcumulado = valor;
        if (txtAcumulado != null) txtAcumulado.text = valor.ToString();
    }

    /// <summary>
    /// Marca a bola se ela esta na cartela. Cartela desligada (o objeto inativo) nao joga. A bola que
    /// fecha a cartela enquanto o acumulado esta ligado ganha o acumulado.
    /// </summary>
    public void check(int bola)
    {
        if (!gameObject.activeInHierarchy) return;
        for (int i = 0; i < numeros.Length; i++)
        {
            if (numeros[i] != bola || marcado[i]) continue;

            int antes = figura();
            marcado[i] = true;
            if (i < marcas.Length && marcas[i] != null) marcas[i].SetActive(true);
            int depois = figura();

            if (depois == 4 && acumuladoAtivo && !pagouAcumulado)
            {
                pagouAcumulado = true;
                acumuladoGanho = valorAcumulado;
            }
            if (depois > antes && sndPremio != null) sndPremio.Play();
            else if (sndMarca != null) sndMarca.Play();
            avisaFaltaUma();
            return;
        }
    }

    /// <summary>Premio da cartela: a melhor figura vezes a aposta, mais o acumulado se ele saiu nela.</summary>
    public int Ganho(int aposta)
    {
        int f = figura();
        int valor = f > 0 ? premios[f - 1] * aposta : 0;
        if (pagouAcumulado) valor += acumuladoGanho;
        mostraGanho(valor);
        return valor;
    }

    /// <summary>Falta uma bola para uma figura maior que a feita.</summary>
    public bool temExtra()
    {
        if (!gameObject.activeInHierarchy) return false;
        return comUmaBola() > figura();
    }

    /// <summary>Peso do preco da bola extra: o da maior figura que uma bola completaria.</summary>
    public int valorExtra()
    {
        if (!temExtra()) return 0;
        return precosExtra[comUmaBola() - 1];
    }

    // a maior figura que uma bola a mais faria
    int comUmaBola()
    {
        int melhor = figura();
        for (int i = 0; i < marcado.Length; i++)
        {
            if (marcado[i]) continue;
            marcado[i] = true;
            melhor = Mathf.Max(melhor, figura());
            marcado[i] = false;
        }
        return melhor;
    }

    int figura()
    {
        int linhas = 0;
        for (int l = 0; l < 3; l++)
        {
            if (faltam(l) == 0) linhas++;
        }
        if (linhas == 3) return 4;
        if (linhas == 2) return 3;
        if (linhas == 1) return 2;
        foreach (int c in cantos)
        {
            if (!marcado[c]) return 0;
        }
        return 1;
    }

    int faltam(int linha)
    {
        int n = 0;
        for (int c = 0; c < 5; c++)
        {
            if (!marcado[linha * 5 + c]) n++;
        }
        return n;
    }

    // acende o aviso da figura a que falta uma bola nesta cartela (o HostPiscaLinha pisca o da linha)
    void avisaFaltaUma()
    {
        int f = comUmaBola();
        if (f <= figura()) return;
        if (f == 1) varcolorHot.piscacanto = true;
        else if (f == 2) varcolorHot.piscalinha = true;
        else if (f == 3) varcolorHot.piscadupla = true;
        else varcolorHot.piscabingo = true;
    }

    void mostraGanho(int valor)
    {
        if (txtGanho != null) txtGanho.text = valor > 0 ? valor.ToString() : string.Empty;
    }
}
