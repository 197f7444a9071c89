/*
 * Plays the Champion IV sound effects through one AudioSource, published in the static instance
 * between Awake and OnDestroy; the sounds kept in lists go through Da, which turns any index into
 * a valid slot.
 */
using UnityEngine;

/// <summary>Sons do Champion IV, tocados pelo jogo por nome.</summary>
public class AudioManagerCHIV : MonoBehaviour
{
    public static AudioManagerCHIV instance;

    public AudioSource fonte;
    public AudioClip somJogar;
    public AudioClip somSemCreditos;
    public AudioClip[] somVelocidade;   // lento, normal, turbo
    public AudioClip somAposta;
    public AudioClip[] somBolas;        // um por bola (0 a 5)
    public AudioClip[] somPremios;      // pelo tamanho da sequencia paga (1 a 5)
    public AudioClip somPagando;
    public AudioClip somTelaPagamento;

    void Awake()
    {
        instance = this;
        if (fonte == null) fonte = GetComponent<AudioSource>();
        if (fonte == null) fonte = gameObject.AddComponent<AudioSource>();
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    void Tocar(AudioClip clip)
    {
        if (clip != null && fonte != null) fonte.PlayOneShot(clip);
    }

    static AudioClip Da(AudioClip[] lista, int i)
    {
        // A null or empty list gives no clip, which Tocar then skips, so nothing plays.
        if (lista == null || lista.Length == 0) return null;
        // Out-of-range indexes clamp to the ends: with three ball clips, ball 5 plays the third
        // and ball -1 the first.
        return lista[Mathf.Clamp(i, 0, lista.Length - 1)];
    }

    public void PlayPlaySound() { Tocar(somJogar); }

    public void PlaySemCreditos() { Tocar(somSemCreditos); }

    public void PlaySpeedChange(int velocidade) { Tocar(Da(somVelocidade, velocidade)); }

    public void PlayBetChange() { Tocar(somAposta); }

    public void PlayBallSound(int bola) { Tocar(Da(somBolas, bola)); }

    /// <summary>
    /// Levels start at 1 while the array starts at 0: level 1 plays element 0, and level 0 clamps
    /// to element 0 as well.
    /// </summary>
    public void PlayPrize(int nivel) { Tocar(Da(somPremios, nivel - 1)); }

    public void PlayPayCredits() { Tocar(somPagando); }

    public void PlayTelaPagamento() { Tocar(somTelaPagamento); }
}
