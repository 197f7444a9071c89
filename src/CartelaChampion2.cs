using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma cartela do Champion 2: 25 pedras (PedraCH2) com numeros de 1 a 90, as marcas das bolas que
/// sairam, a melhor figura feita (Champion2Math) e o que ela paga com a aposta da cartela. A
/// cartela cheia feita com o acumulado ligado (as quatro cartelas abertas, nas 50 bolas da rodada)
/// paga tambem a parte do acumulado da aposta. A cartela a uma bola de uma figura melhor
/// ("melada") pede bola extra: o preco dela e o que os numeros melados acrescentam ao ganho,
/// dividido pelas bolas que ainda estao no globo (arredondado para cima).
/// </summary>
public class CartelaChampion2 : MonoBehaviour
{
    const int BolasDoGlobo = 90;

    public PedraCH2[] pedras = new PedraCH2[25];

    public Text txtGanho;

    public Text txtAposta;

    public Text txtAcumulado;

    public GameObject objAcumulado;

    public GameObject tampa;

    public AudioSource sndGanho;

    public bool isOpen = true;

    public bool pagouAcumulado;

    public int extraPrice;

    private bool[] marcadas = new bool[25];

    private int aposta = 1;

    private int acumulado;

    private int acumuladoGanho;

    private bool acumuladoAtivo;

    private int figura = -1;

    private int bolasVistas;

    private float somAte;

    private List<MeladoCH2> melados = new List<MeladoCH2>();

    public int[] GetNumeros()
    {
        int[] numeros = new int[pedras.Length];
        for (int i = 0; i < pedras.Length; i++)
        {
            numeros[i] = pedras[i] != null ? pedras[i].numero : 0;
        }
        return numeros;
    }

    public void setBet(int a, int poteCreditos)
    {
        aposta = a;
        if (txtAposta != null)
        {
            txtAposta.text = a.ToString();
        }
        setAcumulado(poteCreditos);
    }

    public void setAcumulado(int a)
    {
        acumulado = a;
        if (txtAcumulado != null)
        {
            txtAcumulado.text = a.ToString();
        }
    }

    // Liga o acumulado nesta cartela (as quatro abertas, durante as bolas da rodada).
    public void enableJackpot(bool ativo)
    {
        acumuladoAtivo = ativo;
        if (objAcumulado != null)
        {
            objAcumulado.SetActive(ativo);
        }
    }

    public void Toggle(bool value)
    {
        isOpen = value;
        if (tampa != null)
        {
            tampa.SetActive(!value);
        }
    }

    /// <summary>Marca a bola, se ela esta na cartela, e refaz a figura, o ganho, as meladas e o preco da extra.</summary>
    public void Check(int bola)
    {
        if (!isOpen)
        {
            return;
        }
        bolasVistas++;
        for (int i = 0; i < pedras.Length; i++)
        {
            if (pedras[i] != null && pedras[i].numero == bola && !marcadas[i])
            {
                marcadas[i] = true;
                pedras[i].Marcar(true);
                int nova = Champion2Math.MelhorFigura(marcadas);
                if (nova > figura)
                {
                    figura = nova;
                    // cartela cheia com o acumulado ligado: o acumulado vai junto
                    if (figura == Champion2Math.FiguraCheia && acumuladoAtivo)
                    {
                        pagouAcumulado = true;
                        acumuladoGanho = acumulado;
                    }
                    somAte = Time.time + 0.5f;
                    if (sndGanho != null)
                    {
                        sndGanho.Play();
                    }
                }
                break;
            }
        }
        AtualizaMelados();
        extraPrice = PrecoDosMelados();
        MostraGanho();
    }

    private int PremioDaTabela()
    {
        return figura < 0 ? 0 : Champion2Math.Premios[figura] * aposta;
    }

    public int getFinalPrize()
    {
        if (!isOpen)
        {
            return 0;
        }
        return pagouAcumulado ? PremioDaTabela() + acumuladoGanho : PremioDaTabela();
    }

    /// <summary>O que a cartela pagou do acumulado, alem da tabela.</summary>
    public int AcumuladoExcedente()
    {
        return pagouAcumulado ? acumuladoGanho : 0;
    }

    // As pedras que, marcadas, fazem uma figura melhor que a feita.
    private void AtualizaMelados()
    {
        melados.Clear();
        if (figura >= Champion2Math.FiguraCheia)
        {
            return;
        }
        for (int i = 0; i < marcadas.Length; i++)
        {
            if (marcadas[i] || pedras[i] == null)
            {
                continue;
            }
            marcadas[i] = true;
            int f = Champion2Math.MelhorFigura(marcadas);
            marcadas[i] = false;
            if (f > figura)
            {
                melados.Add(new MeladoCH2 { numero = pedras[i].numero, creditos = Champion2Math.Premios[f] * aposta, id = f, pedraCls = pedras[i] });
            }
        }
    }

    // O preco da extra: o que cada numero melado acrescenta ao ganho, dividido pelas bolas que restam.
    private int PrecoDosMelados()
    {
        int atual = PremioDaTabela();
        int soma = 0;
        foreach (MeladoCH2 m in melados)
        {
            soma += Math.Max(0, m.creditos - atual);
        }
        if (soma <= 0)
        {
            return 0;
        }
        int restantes = Math.Max(1, BolasDoGlobo - bolasVistas);
        return (soma + restantes - 1) / restantes;
    }

    public bool temExtra()
    {
        return isOpen && melados.Count > 0;
    }

    /// <summary>A figura melada que mais paga, sugerida para a Magic Ball.</summary>
    public MeladoCH2 BestMagic()
    {
        MeladoCH2 melhor = null;
        foreach (MeladoCH2 m in melados)
        {
            if (melhor == null || m.creditos > melhor.creditos)
            {
                melhor = m;
            }
        }
        return melhor;
    }

    public bool anySound()
    {
        return Time.time < somAte;
    }

    public void showWinDisplay()
    {
        MostraGanho();
    }

    private void MostraGanho()
    {
        if (txtGanho == null)
        {
            return;
        }
        txtGanho.text = (figura < 0 || !isOpen) ? string.Empty : Champion2Math.NomesDosPremios[figura] + " " + getFinalPrize();
    }

    public void ResetCartela()
    {
        for (int i = 0; i < marcadas.Length; i++)
        {
            marcadas[i] = false;
            if (pedras[i] != null)
            {
                pedras[i].Marcar(false);
                pedras[i].showBestMagicNumber(false);
            }
        }
        figura = -1;
        bolasVistas = 0;
        pagouAcumulado = false;
        acumuladoGanho = 0;
        extraPrice = 0;
        melados.Clear();
        if (txtGanho != null)
        {
            txtGanho.text = string.Empty;
        }
    }
}
