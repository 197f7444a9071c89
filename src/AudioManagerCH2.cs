/*
 * Plays the Champion 2 sound effects through one shared AudioSource: Awake publishes the component
 * in the static instance and finds or adds the source, each Play method hands its clip to Tocar,
 * and OnDestroy withdraws instance.
 */
using UnityEngine;

/// <summary>Sons do Champion 2, tocados pelo jogo por nome.</summary>
public class AudioManagerCH2 : MonoBehaviour
{
    public static AudioManagerCH2 instance;

    public AudioSource fonte;
    public AudioClip somTurboAuto;
    public AudioClip somJogar;
    public AudioClip somSemCreditos;
    public AudioClip somApostaMais;
    public AudioClip somApostaMenos;
    public AudioClip somMagicBall;
    public AudioClip somBolaExtra;
    public AudioClip somBola;
    public AudioClip somBolaTurbo;
    public AudioClip somNumeros;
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
        // Clears only when this is still the published one, so a newer instance that replaced it
        // in its own Awake keeps its place.
        if (instance == this) instance = null;
    }

    void Tocar(AudioClip clip)
    {
        // A missing clip or source is skipped silently; PlayOneShot lets clips overlap instead of
        // cutting off the one playing.
        if (clip != null && fonte != null) fonte.PlayOneShot(clip);
    }

    public void PlayTurboAuto() { Tocar(somTurboAuto); }

    public void PlayJogar() { Tocar(somJogar); }

    public void PlaySemCreditos() { Tocar(somSemCreditos); }

    public void PlayBetPlus() { Tocar(somApostaMais); }

    public void PlayBetMinus() { Tocar(somApostaMenos); }

    public void PlayMagicBallIntro() { Tocar(somMagicBall); }

    public void PlayExtraBall() { Tocar(somBolaExtra); }

    /// <summary>
    /// With no turbo clip set, a turbo ball falls back to the normal ball clip.
    /// </summary>
    public void PlayBall(bool turbo) { Tocar(turbo && somBolaTurbo != null ? somBolaTurbo : somBola); }

    public void PlayCardNumbers() { Tocar(somNumeros); }

    public void PlayPayCredits() { Tocar(somPagando); }

    public void PlayTelaPagamento() { Tocar(somTelaPagamento); }
}
