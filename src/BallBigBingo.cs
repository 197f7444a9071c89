using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma bola do Big Bingo: rola do globo ate a sua casa com a velocidade dada e avisa que chegou
/// (terminou). Mostra o numero; as extras nao compradas ficam com a cor escura.
/// </summary>
public class BallBigBingo : MonoBehaviour
{
    public Text txtNum;
    public Image imgBola;

    // casas por segundo: com 4 a bola chega em 0,25 s
    public float Velocidade = 4f;

    // true quando a bola chegou na casa
    public bool terminou;

    public int numero;

    float percurso;

    public void setNum(int n)
    {
        numero = n;
        percurso = 0f;
        terminou = false;
        if (txtNum != null)
            txtNum.text = n.ToString();
    }

    public void setSprColor(Color32 cor)
    {
        if (imgBola != null)
            imgBola.color = cor;
    }

    void Update()
    {
        if (terminou || numero == 0)
            return;
        percurso += Velocidade * Time.deltaTime;
        if (percurso >= 1f)
            terminou = true;
    }
}
