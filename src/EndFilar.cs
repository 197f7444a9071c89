using UnityEngine;

/// <summary>
/// A tampa do funil da filada do Bahiti. O jogo liga filando quando a bola comprada entra no
/// funil e espera ela voltar a false: a animacao do funil, ao terminar, chama terminou(); sem o
/// evento, a tampa encerra sozinha depois da duracao da animacao.
/// </summary>
public class EndFilar : MonoBehaviour
{
    public bool filando;
    // duracao da animacao do funil, em segundos
    public float duracao = 1f;

    float ate = -1f;

    /// <summary>Evento do fim da animacao do funil.</summary>
    public void terminou()
    {
        filando = false;
        ate = -1f;
    }

    void Update()
    {
        if (!filando)
        {
            ate = -1f;
            return;
        }
        if (ate < 0f)
            ate = Time.time + duracao;
        else if (Time.time >= ate)
            terminou();
    }
}
