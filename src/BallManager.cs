using UnityEngine;

/// <summary>
/// Bola da roda (Wheel): StartSpin solta a bola, que gira em volta do centro da roda perdendo
/// velocidade ate parar.
/// </summary>
public class BallManager : MonoBehaviour
{
    public float velocidadeInicial = 12f;   // graus por quadro
    public float atrito = 0.02f;
    public bool girando;

    float velocidade;

    public void StartSpin()
    {
        velocidade = velocidadeInicial;
        girando = true;
    }

    void Update()
    {
        if (!girando) return;
        transform.Rotate(Vector3.forward * velocidade);
        velocidade -= atrito;
        if (velocidade <= 0f)
        {
            velocidade = 0f;
            girando = false;
        }
    }
}
