using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma cartela do Turbo90: 15 numeros de 1 a 90, em 3 linhas de 5, na ordem crescente (indice 0 a 4 a
/// primeira linha, 5 a 9 a segunda, 10 a 14 a terceira). Paga a melhor figura feita, vezes a aposta,
/// pela tabela que o TurboScript mostra: os quatro cantos (1), uma linha (4), duas linhas (100) ou a
/// cartela cheia, o bingo (1000). O bingo feito enquanto a cartela esta no acumulado (isAcumulado: ate a
/// bola 30, com as 4 cartelas e aposta acima de 2) paga tambem o acumulado, em creditos. Quando falta uma
/// bola para uma figura maior que a ja feita, a cartela pede bola extra e da o preco dela.
/// </summary>
public class CartelaTurbo : MonoBehaviour
{
    // figuras: 1 cantos, 2 linha, 3 duas linhas, 4 bingo
    const int CANTOS = 1, LINHA = 2, DUPLA = 3, BINGO = 4;
    static readonly int[] cantos = { 0, 4, 10, 14 };

    // premio por ponto de aposta: cantos, linha, duas linhas, cartela cheia
    public int[] premios = new int[4] { 1, 4, 100, 1000 };
    // preco da bola extra por ponto de aposta, pela figura que ela completaria: cantos, linha, duas linhas, cheia
    public int[] precosExtra = new int[4] { 0, 1, 2, 20 };

    public Text[] txtNumeros = new Text[15];
    public GameObject[] marcas = new GameObject[15];
    public Text txtAcumulado;
    public Text txtGanho;
    public Text txtAposta;

    public bool pagouAcumulado;
    public bool isAcumulado;

    int[] numeros = new int[15];
    bool[] marcado = new bool[15];
    int aposta = 1;
    int valorAcumulado;
    int acumuladoGanho;

    public void setNum(int idx, int num)
    {
        numeros[idx] = num;
        if (idx < txtNumeros.Length && txtNumeros[idx] != null)
            txtNumeros[idx].text = num.ToString();
    }

    /// <summary>Aposta por cartela, mostrada nela.</summary>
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

    /// <summary>Limpa as marcas e o premio; os numeros ficam.</summary>
    public void reset()
    {
        for (int i = 0; i < marcado.Length; i++)
        {
            marcado[i] = false;
            if (i < marcas.Length && marcas[i] != null) marcas[i].SetActive(false);
        }
        pagouAcumulado = false;
        acumuladoGanho = 0;
        mostraGanho(0);
    }

    /// <summary>Marca a bola se ela esta na cartela. A bola que fecha a cartela no acumulado ganha o acumulado.</summary>
    public void check(int bola)
    {
        for (int i = 0; i < numeros.Length; i++)
        {
            if (numeros[i] != bola || marcado[i]) continue;
            marcado[i] = true;
            if (i < marcas.Length && marcas[i] != null) marcas[i].SetActive(true);
            if (figura() == BINGO && isAcumulado && !pagouAcumulado)
            {
                pagouAcumulado = true;
                acumuladoGanho = valorAcumulado;
            }
            return;
        }
    }

    /// <summary>Mostra na cartela o que ela ganha agora (depois de uma bola extra).</summary>
    public void sync()
    {
        Ganho(aposta);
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

    /// <summary>Falta uma bola para uma figura maior que a de agora.</summary>
    public bool temExtra()
    {
        return quase().Length > 0;
    }

    /// <summary>
    /// Preco da bola extra por ponto de aposta: a soma dos precos das figuras maiores que a de agora a que
    /// falta uma bola (os cantos, e cada linha a que falta uma).
    /// </summary>
    public int valorExtra()
    {
        int valor = 0;
        foreach (int f in quase()) valor += precosExtra[f - 1];
        return valor;
    }

    // as figuras, maiores que a feita, que uma bola completaria (uma por linha a que falta uma)
    int[] quase()
    {
        int feita = figura();
        int linhas = linhasFeitas();
        System.Collections.Generic.List<int> lista = new System.Collections.Generic.List<int>();
        if (feita < CANTOS && faltamCantos() == 1) lista.Add(CANTOS);
        int proxima = linhas == 0 ? LINHA : linhas == 1 ? DUPLA : BINGO;
        if (proxima > feita)
        {
            for (int l = 0; l < 3; l++)
                if (faltam(l) == 1) lista.Add(proxima);
        }
        return lista.ToArray();
    }

    // a melhor figura feita: 0 nenhuma, 1 cantos, 2 linha, 3 duas linhas, 4 bingo
    int figura()
    {
        int linhas = linhasFeitas();
        if (linhas == 3) return BINGO;
        if (linhas == 2) return DUPLA;
        if (linhas == 1) return LINHA;
        return faltamCantos() == 0 ? CANTOS : 0;
    }

    int linhasFeitas()
    {
        int feitas = 0;
        for (int l = 0; l < 3; l++)
            if (faltam(l) == 0) feitas++;
        return feitas;
    }

    int faltam(int linha)
    {
        int n = 0;
        for (int c = 0; c < 5; c++)
            if (!marcado[linha * 5 + c]) n++;
        return n;
    }

    int faltamCantos()
    {
        int n = 0;
        foreach (int i in cantos)
            if (!marcado[i]) n++;
        return n;
    }

    void mostraGanho(int valor)
    {
        if (txtGanho != null) txtGanho.text = valor > 0 ? valor.ToString() : string.Empty;
    }
}
