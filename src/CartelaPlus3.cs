using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma cartela do Plus 3: 15 numeros (3 linhas de 5), as marcas das bolas que sairam, a melhor
/// figura feita (Plus3Math) e o que ela paga com a aposta da cartela. O bingo feito dentro das
/// 30 bolas do sorteio, com o acumulado ativo, paga tambem o acumulado. A cartela a uma bola de
/// uma figura melhor ("melada") pede bola extra: o preco dela e o que as figuras meladas pagam,
/// dividido pelas bolas que ainda estao no globo (arredondado para cima).
/// </summary>
public class CartelaPlus3 : MonoBehaviour
{
    const int BolasDoSorteio = 30;
    const int BolasDoGlobo = 90;

    public Text[] txtNumeros = new Text[15];
    public GameObject[] marcas = new GameObject[15];
    public GameObject[] quase = new GameObject[15];
    public Text txtGanho;
    public Text txtAposta;
    public Text txtAcumulado;
    public GameObject objAcumulado;
    public AudioSource sndGanho;

    public bool pagouAcumulado;
    public int extraPrice;

    int[] numeros = new int[15];
    bool[] marcadas = new bool[15];
    int aposta = 1;
    int acumulado;
    int acumuladoGanho;
    bool acumuladoAtivo;
    int figura = -1;
    int bolasVistas;
    bool emExtra;
    bool mostrandoGanho;
    float somAte;
    List<MeladoP3> melados = new List<MeladoP3>();

    public void setNum(int idx, int num)
    {
        numeros[idx] = num;
        if (txtNumeros[idx] != null) {
            txtNumeros[idx].text = num.ToString();
        }
    }

    public int[] GetNumeros()
    {
        return (int[])numeros.Clone();
    }

    public void setAposta(int a)
    {
        aposta = a;
        if (txtAposta != null) {
            txtAposta.text = a.ToString();
        }
    }

    public void setAcumulado(int a)
    {
        acumulado = a;
        if (txtAcumulado != null) {
            txtAcumulado.text = a.ToString();
        }
    }

    // true: a aposta da direito ao acumulado (4 cartelas, aposta 3 ou mais, bolas do sorteio)
    public void desativaAcumulado(bool ativo)
    {
        acumuladoAtivo = ativo;
        if (objAcumulado != null) {
            objAcumulado.SetActive(ativo);
        }
    }

    /// <summary>Marca a bola, se ela esta na cartela, e refaz a figura, o ganho e as meladas.</summary>
    public void check(int bola)
    {
        bolasVistas++;
        int idx = Array.IndexOf(numeros, bola);
        if (idx < 0 || marcadas[idx]) {
            PrecoAntesDasExtras();
            return;
        }
        marcadas[idx] = true;
        if (marcas[idx] != null) {
            marcas[idx].SetActive(true);
        }
        int nova = Plus3Math.MelhorFigura(marcadas);
        if (nova > figura) {
            figura = nova;
            // bingo dentro do sorteio com o acumulado em jogo: o acumulado vai junto
            if (figura == Plus3Math.Premios.Length - 1 && acumuladoAtivo && bolasVistas <= BolasDoSorteio) {
                pagouAcumulado = true;
                acumuladoGanho = acumulado;
            }
            somAte = Time.time + 0.5f;
            if (sndGanho != null) {
                sndGanho.Play();
            }
        }
        AtualizaMelados();
        PrecoAntesDasExtras();
        MostraGanho();
    }

    // Ate a primeira extra o preco acompanha cada bola; depois, so calculaAdicional o refaz.
    void PrecoAntesDasExtras()
    {
        if (!emExtra) {
            extraPrice = PrecoDosMelados();
        }
    }

    public int Ganho()
    {
        int g = figura < 0 ? 0 : Plus3Math.Premios[figura] * aposta;
        return pagouAcumulado ? g + acumuladoGanho : g;
    }

    /// <summary>O maior premio a uma bola de sair.</summary>
    public int posPremio()
    {
        int maior = 0;
        foreach (MeladoP3 m in melados) {
            maior = Math.Max(maior, m.creditos);
        }
        return maior;
    }

    // As figuras melhores que a feita a que falta um numero so.
    void AtualizaMelados()
    {
        melados.Clear();
        for (int f = figura + 1; f < Plus3Math.Figuras.Length; f++) {
            foreach (int[] padrao in Plus3Math.Figuras[f]) {
                int falta = -1;
                int faltam = 0;
                foreach (int p in padrao) {
                    if (!marcadas[p]) {
                        faltam++;
                        falta = p;
                    }
                }
                if (faltam == 1) {
                    melados.Add(new MeladoP3 { pedra = falta, numero = numeros[falta], creditos = Plus3Math.Premios[f] * aposta, id = f });
                }
            }
        }
        for (int i = 0; i < quase.Length; i++) {
            if (quase[i] != null) {
                quase[i].SetActive(emExtra && melados.Exists(m => m.pedra == i));
            }
        }
    }

    // O preco da extra: o que cada numero melado acrescenta ao ganho, dividido pelas bolas que restam.
    int PrecoDosMelados()
    {
        Dictionary<int, int> ganhoPorNumero = new Dictionary<int, int>();
        int atual = figura < 0 ? 0 : Plus3Math.Premios[figura] * aposta;
        foreach (MeladoP3 m in melados) {
            int g = m.creditos - atual;
            int antes;
            if (!ganhoPorNumero.TryGetValue(m.numero, out antes) || g > antes) {
                ganhoPorNumero[m.numero] = g;
            }
        }
        int soma = 0;
        foreach (int g in ganhoPorNumero.Values) {
            soma += g;
        }
        if (soma <= 0) {
            return 0;
        }
        int restantes = Math.Max(1, BolasDoGlobo - bolasVistas);
        return (soma + restantes - 1) / restantes;
    }

    public bool temExtra()
    {
        return melados.Count > 0;
    }

    public void setToExtra()
    {
        emExtra = true;
        AtualizaMelados();
    }

    /// <summary>Depois de cada extra comprada o preco e refeito com as meladas de agora.</summary>
    public void calculaAdicional()
    {
        extraPrice = PrecoDosMelados();
    }

    /// <summary>A figura melada que mais paga, para a Magic Ball.</summary>
    public MeladoP3 BestMagic()
    {
        MeladoP3 melhor = null;
        foreach (MeladoP3 m in melados) {
            if (melhor == null || m.creditos > melhor.creditos) {
                melhor = m;
            }
        }
        return melhor;
    }

    /// <summary>A uma bola de um premio grande (MW ou mais): suspense.</summary>
    public bool filar()
    {
        foreach (MeladoP3 m in melados) {
            if (m.id >= 8) {
                return true;
            }
        }
        return false;
    }

    public bool piscaG()
    {
        return mostrandoGanho && Ganho() > 0;
    }

    public bool anySound()
    {
        return Time.time < somAte;
    }

    public void MostraGanhos()
    {
        mostrandoGanho = true;
        MostraGanho();
    }

    void MostraGanho()
    {
        if (txtGanho == null) {
            return;
        }
        txtGanho.text = figura < 0 ? string.Empty : Plus3Math.NomesDosPremios[figura] + " " + Ganho();
    }

    public void limpaCor()
    {
        mostrandoGanho = false;
        for (int i = 0; i < quase.Length; i++) {
            if (quase[i] != null) {
                quase[i].SetActive(false);
            }
        }
    }

    public void Reset()
    {
        for (int i = 0; i < marcadas.Length; i++) {
            marcadas[i] = false;
            if (marcas[i] != null) {
                marcas[i].SetActive(false);
            }
        }
        figura = -1;
        bolasVistas = 0;
        pagouAcumulado = false;
        acumuladoGanho = 0;
        extraPrice = 0;
        emExtra = false;
        melados.Clear();
        limpaCor();
        if (txtGanho != null) {
            txtGanho.text = string.Empty;
        }
    }
}
