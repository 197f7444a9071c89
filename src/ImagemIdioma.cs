using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coloque num componente <see cref="Image"/> para trocar o SPRITE conforme o idioma,
/// SEM mexer no texto (nao usa chave de localizacao - e so o visual muda).
///
/// Configura-se no Inspector, na ordem dos sprites:
///     0 = PT (Brasil), 1 = EN (EUA), 2 = ES (Espanha)
/// Troca automatica quando o idioma muda.
/// Se nao houver sprite atribuido pro idioma atual, nao faz nada (mantem o que esta na cena).
/// </summary>
[RequireComponent(typeof(Image))]
public class ImagemIdioma : MonoBehaviour
{
    [Tooltip("Sprites por idioma, na ordem: 0=PT (Brasil), 1=EN (EUA), 2=ES (Espanha)")]
    public Sprite[] porIdioma = new Sprite[3];

    Image alvo;

    void Awake()    { alvo = GetComponent<Image>(); }
    /// <summary>
    /// Applying on enable catches language changes made while disabled. The subscription is paired
    /// with the removal in OnDisable.
    /// </summary>
    void OnEnable() { AplicarSprite(); Idioma.OnLanguageChanged += AplicarSprite; }
    void OnDisable(){ Idioma.OnLanguageChanged -= AplicarSprite; }

    void AplicarSprite()
    {
        if (alvo == null) return;
        int i = Idioma.LangID;
        // An out-of-range index or empty slot leaves the current sprite untouched.
        if (porIdioma != null && i >= 0 && i < porIdioma.Length && porIdioma[i] != null)
            alvo.sprite = porIdioma[i];
    }
}
