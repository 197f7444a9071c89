using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A fita girando de um rolo do Brinde: enquanto o rolo gira, troca a imagem pelas figuras da
/// fita; ao parar, some e deixa ver as casas (SlotBrinde) com o resultado.
/// </summary>
public class RollBrinde : MonoBehaviour
{
    // intervalo entre as figuras da fita, em segundos
    const float INTERVALO = 0.05f;

    public Sprite[] fita;
    public Image imagem;

    int indice;
    Coroutine giro;

    public bool Girando
    {
        get { return giro != null; }
    }

    void Awake()
    {
        if (imagem == null) imagem = GetComponent<Image>();
        if (imagem != null) imagem.enabled = false;
    }

    public void StartAnimation()
    {
        if (giro != null) StopCoroutine(giro);
        if (imagem != null) imagem.enabled = true;
        indice = fita != null && fita.Length > 0 ? Random.Range(0, fita.Length) : 0;
        giro = StartCoroutine(Gira());
    }

    IEnumerator Gira()
    {
        while (true)
        {
            if (imagem != null && fita != null && fita.Length > 0)
            {
                imagem.sprite = fita[indice];
                indice = (indice + 1) % fita.Length;
            }
            yield return new WaitForSeconds(INTERVALO);
        }
    }

    /// <summary>Para o rolo; parar um rolo ja parado (as teclas de parada e o fim do giro) nao faz nada.</summary>
    public void StopAnimation()
    {
        if (giro == null) return;
        StopCoroutine(giro);
        giro = null;
        if (imagem != null) imagem.enabled = false;
    }
}
