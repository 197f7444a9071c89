using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma cartela do NineBalls: 15 numeros de 1 a 90, em 3 linhas de 5, na ordem crescente (indice 0 a 4
/// a primeira linha, 5 a 9 a segunda, 10 a 14 a terceira). Paga a melhor figura feita, vezes a aposta:
/// uma linha, duas linhas ou a cartela cheia (bingo), pela tabela premios (4, 100 e 1000, a mesma que o
/// NineBals mostra). O bingo feito enquanto o acumulado esta ativo (ate a bola 30, com as 4 cartelas e
/// aposta acima de 2) paga tambem o acumulado, em creditos. Quando falta uma bola para uma figura maior
/// que a ja feita, a cartela pede bola extra e da o preco dela.
/// </summary>
public class cartelaNine : MonoBehaviour
{
    // premio por ponto de aposta: uma linha, duas linhas, cartela cheia
    public int[] premios = new int[3] { 4, 100, 1000 };
    // preco da bola extra por ponto de aposta, pela figura que ela completaria: linha, duas linhas, cheia
    public int[] precosExtra = new int[3] { 0, 2, 20 };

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
    protected bool[] marcado = new bool[15];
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
        mostraCasas();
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

            int antes = valorDaFigura();
            marcado[i] = true;
            if (i < marcas.Length && marcas[i] != null) marcas[i].SetActive(true);
            int depois = valorDaFigura();

            if (figura() == 3 && acumuladoAtivo && !pagouAcumulado)
            {
                pagouAcumulado = true;
                acumuladoGanho = valorAcumulado;
            }
            mostraCasas();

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
        int valor = valorDaFigura() * aposta;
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

    /// <summary>Falta uma bola numa linha: essa bola faria uma figura maior que a de agora.</summary>
    public virtual bool temExtra()
    {
        if (!gameObject.activeInHierarchy) return false;
        for (int l = 0; l < 3; l++)
        {
            if (faltam(l) == 1) return true;
        }
        return false;
    }

    /// <summary>
    /// Preco da bola extra por ponto de aposta: para cada linha a que falta uma bola, o preco da figura
    /// que ela faria (linhas feitas mais uma).
    /// </summary>
    public virtual int valorExtra()
    {
        if (!gameObject.activeInHierarchy) return 0;
        int feitas = figura();
        int valor = 0;
        for (int l = 0; l < 3; l++)
        {
            if (faltam(l) == 1) valor += precosExtra[Mathf.Min(feitas, 2)];
        }
        return valor;
    }

    // premio por ponto de aposta da melhor figura feita (0 sem figura)
    protected virtual int valorDaFigura()
    {
        int f = figura();
        return f > 0 ? premios[f - 1] : 0;
    }

    // linhas completas: 0 a 3 (3 = cartela cheia)
    int figura()
    {
        int feitas = 0;
        for (int l = 0; l < 3; l++)
        {
            if (faltam(l) == 0) feitas++;
        }
        return feitas;
    }

    protected int faltam(int linha)
    {
        int n = 0;
        for (int c = 0; c < 5; c++)
        {
            if (!marcado[linha * 5 + c]) n++;
        }
        return n;
    }

    // a cartela que mostra o estado de cada casa o atualiza aqui, depois de cada marca e da limpeza
    protected virtual void mostraCasas() { }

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
