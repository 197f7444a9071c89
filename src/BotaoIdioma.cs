using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cada idioma é um botão (com uma imagem do seu país, definida no Inspector). Ao ser
/// clicado, troca o idioma do app (Idioma.SetLanguage). Se um "contorno" for atribuído
/// (ex.: uma moldura ao redor do botão), ele ativa apenas quando este é o idioma atual.
/// </summary>
[RequireComponent(typeof(Button))]
public class BotaoIdioma : MonoBehaviour
{
    [Tooltip("0 = Português (Brasil), 1 = Inglês (EUA), 2 = Espanhol (Espanha)")]
    public int idioma;

    [Tooltip("Opcional: moldura/contorno mostrado só quando este idioma está ativo.")]
    public GameObject contorno;

    void Awake()
    {
        // Registered in Awake, so it happens once per object even if the button is toggled on and
        // off.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            Debug.Log("[BotaoIdioma] clique -> idioma " + idioma);
            Idioma.SetLanguage(idioma);
        });
    }

    void OnEnable()
    {
        // Applied on enable so the outline is right even if the language changed while this was
        // disabled.
        AplicarContorno();
        Idioma.OnLanguageChanged += AplicarContorno;
    }

    void OnDisable()
    {
        // Unsubscribing avoids callbacks into a disabled or destroyed button.
        Idioma.OnLanguageChanged -= AplicarContorno;
    }

    void AplicarContorno()
    {
        if (contorno != null)
            contorno.SetActive(Idioma.LangID == idioma);
    }
}
