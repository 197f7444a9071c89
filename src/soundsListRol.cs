using UnityEngine;

/// <summary>
/// Sons da roleta (fim das apostas, o numero sorteado falado, o estouro do pendulo) e o idioma atual da roleta,
/// que escolhe a voz e os textos (0 portugues, 1 ingles, 2 espanhol).
/// </summary>
public class soundsListRol : MonoBehaviour
{
    public static soundsListRol instance;

    public AudioSource fonte;
    public AudioClip endBet;
    public AudioClip boom;
    // um audio por numero (0 a 36) em cada idioma
    public AudioClip[] numerosPt;
    public AudioClip[] numerosEn;
    public AudioClip[] numerosEs;

    int langID;

    public int LangID
    {
        get { return langID; }
        set { langID = Mathf.Clamp(value, 0, 2); }
    }

    void Awake()
    {
        instance = this;
        LangID = PlayerPrefs.GetInt("rolang", Idioma.LangID);
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public void playEndBet()
    {
        Toca(endBet);
    }

    public void playNum(int n)
    {
        AudioClip[] numeros = langID == 1 ? numerosEn : langID == 2 ? numerosEs : numerosPt;
        if (numeros != null && n >= 0 && n < numeros.Length)
        {
            Toca(numeros[n]);
        }
    }

    public void playBoom()
    {
        Toca(boom);
    }

    void Toca(AudioClip som)
    {
        if (fonte != null && som != null)
        {
            fonte.PlayOneShot(som);
        }
    }
}
