using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Painel das bolas extras do Big Bingo: os botoes de compra (um por posicao de extra) e o aviso
/// de "filar". O jogo desliga os botoes enquanto uma extra e sorteada e liga de novo quando pode
/// comprar a proxima.
/// </summary>
public class pnExtraBigBingo : MonoBehaviour
{
    // botoes de compra; o jogo le btns[0].interactable para saber se a compra esta liberada
    public Button[] btns;

    // aviso "FILAR": a proxima extra pode fechar um premio grande e sai devagar, a cada toque
    public GameObject avisoFilar;

    void OnEnable()
    {
        ativaBotoesExtras();
    }

    public void desativaBotoesExtras()
    {
        Liga(false);
    }

    public void ativaBotoesExtras()
    {
        if (avisoFilar != null)
            avisoFilar.SetActive(false);
        Liga(true);
    }

    /// <summary>Libera o proximo toque do filar: botoes ligados e o aviso na tela.</summary>
    public void ativaFilar()
    {
        if (avisoFilar != null)
            avisoFilar.SetActive(true);
        Liga(true);
    }

    void Liga(bool ligado)
    {
        if (btns == null)
            return;
        foreach (Button b in btns)
        {
            if (b != null)
                b.interactable = ligado;
        }
    }
}
