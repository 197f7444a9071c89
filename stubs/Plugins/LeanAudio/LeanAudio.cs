// Stands in for LeanTween's LeanAudio: a sound clip made from a volume curve and a frequency curve, and its playing.
using UnityEngine;

public class LeanAudioOptions
{
    public Vector3[] vibrato;
    public int frequencyRate = 44100;

    public LeanAudioOptions setVibrato(Vector3[] vibrato) { this.vibrato = vibrato; return this; }
    public LeanAudioOptions setFrequency(int frequencyRate) { this.frequencyRate = frequencyRate; return this; }
}

public static class LeanAudio
{
    public static LeanAudioOptions options() { return new LeanAudioOptions(); }

    /// <summary>The clip lasts as long as the volume curve's last key.</summary>
    public static AudioClip createAudio(AnimationCurve volume, AnimationCurve frequency, LeanAudioOptions options)
    {
        float length = volume.length > 0 ? volume.keys[volume.length - 1].time : 0f;
        return new AudioClip { name = "LeanAudio", length = length };
    }

    public static AudioSource play(AudioClip clip)
    {
        GameObject go = new GameObject("LeanAudio");
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.Play();
        Object.Destroy(go, clip.length);
        return source;
    }
}
