using System;
using UnityEngine;

/// <summary>
/// A caixa da Magic Ball: InitMagic abre a caixa (o jogador escolhe o numero), Reveal mostra a
/// bola e, terminada a revelacao, avisa quem espera (OnRevealEvent).
/// </summary>
public class MagicBallPlus3 : MonoBehaviour
{
    public float tempoRevelacao = 0.6f;

    public event Action OnRevealEvent;

    public void InitMagic()
    {
        gameObject.SetActive(true);
        CancelInvoke("Revelada");
    }

    public void Reveal()
    {
        gameObject.SetActive(true);
        CancelInvoke("Revelada");
        Invoke("Revelada", tempoRevelacao);
    }

    void Revelada()
    {
        if (OnRevealEvent != null) {
            OnRevealEvent();
        }
    }
}
