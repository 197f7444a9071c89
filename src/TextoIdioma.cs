using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Texto traduzido: poe no Text do objeto o texto da chave no idioma atual (Idioma) e o troca
/// quando o idioma muda.
/// </summary>
[RequireComponent(typeof(Text))]
public class TextoIdioma : MonoBehaviour
{
    public string chave;
    public bool maiusculas;

    void OnEnable()
    {
        Aplica();
        Idioma.OnLanguageChanged += Aplica;
    }

    void OnDisable()
    {
        Idioma.OnLanguageChanged -= Aplica;
    }

    public void Aplica()
    {
        Text txt = GetComponent<Text>();
        if (txt == null || string.IsNullOrEmpty(chave)) return;
        string texto = Idioma.Get(chave);
        txt.text = maiusculas ? texto.ToUpper() : texto;
    }
}
