using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma casa dos rolos do slot (slot_0 a slot_14): mostra o simbolo da casa e pisca quando faz
/// parte de uma linha premiada.
/// </summary>
public class Slot : MonoBehaviour
{
    public Sprite[] sprites;            // um sprite por simbolo
    public SpriteRenderer render;
    public Animator animator;
    public Text txtSimbolo;             // rotulo do simbolo, quando a cena tem um

    int spriteIndex;
    bool ganhando;

    public int SpriteIndex
    {
        get { return spriteIndex; }
        set
        {
            spriteIndex = value;
            Mostra();
        }
    }

    public bool Ganhando
    {
        get { return ganhando; }
    }

    void Awake()
    {
        if (render == null) render = GetComponent<SpriteRenderer>();
        if (animator == null) animator = GetComponent<Animator>();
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
        if (render != null && sprites != null && spriteIndex >= 0 && spriteIndex < sprites.Length)
            render.sprite = sprites[spriteIndex];
        if (txtSimbolo != null)
            txtSimbolo.text = ganhando ? "[" + spriteIndex + "]" : spriteIndex.ToString();
    }
}
