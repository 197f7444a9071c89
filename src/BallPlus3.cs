using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma bola do Plus 3 lancada na tela: mostra o numero e corre ate a sua casa no tempo dado. As
/// extras nao compradas ficam com a cor escura (imgBall).
/// </summary>
public class BallPlus3 : MonoBehaviour
{
    public Text txtNum;
    public Image imgBall;

    public int numero;

    Vector3 origem;
    Vector3 destino;
    float duracao;
    float decorrido;
    bool movendo;

    public void SetBall(int n)
    {
        numero = n;
        if (txtNum != null) {
            txtNum.text = n.ToString();
        }
    }

    public void doMove(Vector3 alvo, float segundos)
    {
        origem = transform.position;
        destino = alvo;
        duracao = Mathf.Max(0.0001f, segundos);
        decorrido = 0f;
        movendo = true;
    }

    void Update()
    {
        if (!movendo) {
            return;
        }
        decorrido += Time.deltaTime;
        float t = Mathf.Clamp01(decorrido / duracao);
        transform.position = Vector3.Lerp(origem, destino, t);
        if (t >= 1f) {
            movendo = false;
        }
    }
}
