using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma bola do Show Ball: sai do globo e corre o caminho ate a sua casa na velocidade dada
/// (speed, em casas por segundo divididas por 10: 1 lenta, 5 normal, 9 rapida, 30 turbo) e avisa
/// que chegou (terminou). setCor mostra o numero e pinta a bola pela dezena dele.
/// </summary>
public class myPathShowBall : MonoBehaviour
{
    public Text txtNum;
    public Image imgBola;

    public float speed = 5f;
    public bool terminou;
    public int numero;

    float percurso;

    // uma cor por dezena: 1-10, 11-20, ... 81-90
    static readonly Color32[] cores =
    {
        new Color32(220, 40, 40, 255), new Color32(240, 140, 20, 255), new Color32(230, 210, 30, 255),
        new Color32(60, 170, 60, 255), new Color32(30, 160, 200, 255), new Color32(40, 70, 200, 255),
        new Color32(140, 60, 190, 255), new Color32(210, 70, 150, 255), new Color32(120, 120, 120, 255)
    };

    public void setCor(int n)
    {
        numero = n;
        percurso = 0f;
        if (txtNum != null)
            txtNum.text = n.ToString();
        if (imgBola != null && n > 0)
            imgBola.color = cores[Mathf.Clamp((n - 1) / 10, 0, cores.Length - 1)];
    }

    void Update()
    {
        if (terminou || numero == 0)
            return;
        percurso += speed / 10f * Time.deltaTime;
        if (percurso >= 1f)
            terminou = true;
    }
}
