using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// O globo do Big Bingo: mostra no bolao o numero de cada bola sorteada e das extras, e faz o
/// "filar" da extra que pode fechar um premio grande: o numero fica escondido e aparece aos
/// poucos, um passo a cada toque do jogador (onStep libera o toque seguinte, onEndFilar avisa
/// que o numero apareceu).
/// </summary>
public class SorteadorBigBingo : MonoBehaviour
{
    public Text txtBolao;
    public GameObject globoAnimado;
    public GameObject painelFilar;
    public Text txtFilar;

    // passos do filar ate o numero aparecer
    public int passosFilar = 3;
    // tempo da animacao de cada passo e do bolao da extra
    public float tempoPasso = 0.3f;

    // a extra ja esta no bolao e a bola pode ser lancada
    public bool preparado;
    // um filar em andamento (o jogo manda os toques para filar())
    public bool filando;
    // a extra do filar ja foi paga e sorteada; falta so revelar
    public bool preparadoFilar;

    public event Action onEndFilar;
    public event Action onStep;

    int numeroFilar;
    int passo;
    bool animando;

    /// <summary>Bola do sorteio principal no bolao.</summary>
    public void showBolao(int numero)
    {
        MostraGlobo(false);
        Escreve(numero.ToString());
    }

    /// <summary>Extra no bolao; preparado fica true quando a animacao termina.</summary>
    public void showBolaoExtra(int numero, bool porBola)
    {
        preparado = false;
        MostraGlobo(false);
        if (painelFilar != null)
            painelFilar.SetActive(false);
        Escreve(numero.ToString());
        if (isActiveAndEnabled)
            StartCoroutine(Prepara());
        else
            preparado = true;
    }

    IEnumerator Prepara()
    {
        yield return new WaitForSeconds(tempoPasso);
        preparado = true;
    }

    /// <summary>O globo girando, esperando a proxima bola.</summary>
    public void showGloboAnimado()
    {
        preparado = false;
        MostraGlobo(true);
        Escreve(string.Empty);
    }

    /// <summary>A ultima das extras reveladas quando o jogador fecha a compra.</summary>
    public void showUltimaExtra(int numero)
    {
        MostraGlobo(false);
        Escreve(numero.ToString());
    }

    /// <summary>Comeca o filar da extra ja sorteada: o numero fica escondido.</summary>
    public void showFilar(int numero)
    {
        numeroFilar = numero;
        passo = 0;
        filando = true;
        preparadoFilar = true;
        preparado = false;
        MostraGlobo(false);
        Escreve("?");
        if (painelFilar != null)
            painelFilar.SetActive(true);
        MostraPasso();
        StartCoroutine(Passo());
    }

    /// <summary>Um toque do jogador: mais um passo; no ultimo o numero aparece.</summary>
    public void filar()
    {
        if (!filando || animando)
            return;
        passo++;
        MostraPasso();
        StartCoroutine(Passo());
    }

    IEnumerator Passo()
    {
        animando = true;
        yield return new WaitForSeconds(tempoPasso);
        animando = false;
        if (passo < passosFilar)
        {
            if (onStep != null)
                onStep();
            yield break;
        }
        filando = false;
        preparadoFilar = false;
        if (painelFilar != null)
            painelFilar.SetActive(false);
        Escreve(numeroFilar.ToString());
        if (onEndFilar != null)
            onEndFilar();
    }

    void MostraPasso()
    {
        if (txtFilar != null)
            txtFilar.text = "FILAR " + passo + "/" + passosFilar;
    }

    void MostraGlobo(bool girando)
    {
        if (globoAnimado != null)
            globoAnimado.SetActive(girando);
    }

    void Escreve(string texto)
    {
        if (txtBolao != null)
            txtBolao.text = texto;
    }
}
