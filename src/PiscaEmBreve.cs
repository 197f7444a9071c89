using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Faz o aviso "EM BREVE" de um jogo sem cena piscar: o texto apaga e acende a cada meio segundo.
/// </summary>
public class PiscaEmBreve : MonoBehaviour
{
    public float intervalo = 0.5f;
    float tempo;
    bool apagado;
    Text texto;

    void Awake()
    {
        texto = GetComponentInChildren<Text>();
    }

    void Update()
    {
        tempo += Time.unscaledDeltaTime;
        if (tempo < intervalo || texto == null) return;
        tempo = 0f;
        apagado = !apagado;
        Color cor = texto.color;
        cor.a = apagado ? 0.25f : 1f;
        texto.color = cor;
    }
}
