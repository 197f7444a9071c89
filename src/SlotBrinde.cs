using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma casa dos rolos do Brinde (slot_0 a slot_14): mostra a figura sorteada (setFig) e pisca
/// quando faz parte de uma linha premiada.
/// </summary>
public class SlotBrinde : MonoBehaviour
{
    public Sprite[] figuras;            // uma figura por simbolo (0 a 9)
    public Image imagem;
    public Animator animator;
    public Text txtFigura;              // rotulo da figura, quando a cena tem um

    public int figura;
    bool ganhando;

    public bool Ganhando
    {
        get { return ganhando; }
    }

    /// <summary>Poe a figura 'fig' na casa.</summary>
    public void setFig(int fig)
    {
        figura = fig;
        Mostra();
    }

    public void StartWinAnimation()
    {
        ganhando = true;
        if (animator != null) animator.SetBool("win", true);
        Mostra();
    }

    public void StopWinAnimation()
    {
        ganhando = false;
        if (animator != null) animator.SetBool("win", false);
        Mostra();
    }

    void Mostra()
    {
        if (imagem != null && figuras != null && figura >= 0 && figura < figuras.Length)
            imagem.sprite = figuras[figura];
        if (txtFigura != null)
            txtFigura.text = ganhando ? "[" + figura + "]" : figura.ToString();
    }
}
