/*
 * Plays looping background music on its own AudioSource and effects on a pool of AudioSources
 * added to this object as needed. PlayClip reuses the first idle pool source and adds a new one
 * only when all are busy, so the pool grows to the most effects ever playing at once and never
 * shrinks. StopClips and StopAllClip touch only the pool and leave the music playing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Panico
{
    /// <summary>
    /// Sons do Panico: a musica de fundo e os efeitos, cada um num AudioSource proprio. SlotOn marca a
    /// musica da rodada (os rolos girando).
    /// </summary>
    public class SoundMaster : MonoBehaviour
    {
        public static SoundMaster Instance { get; private set; }

        public AudioSource musica;
        public AudioClip somGiro;
        public bool SlotOn;

        private List<AudioSource> efeitos = new List<AudioSource>();

        void Awake()
        {
            Instance = this;
        }

        public void PlayCurrentMusic()
        {
            // Starts only when silent, so calling this every round does not restart the track.
            if (musica != null && !musica.isPlaying)
            {
                musica.loop = true;
                musica.Play();
            }
        }

        public void SoundPlayRun(float delay)
        {
            PlayClip(delay, somGiro);
        }

        public void PlayClip(float delay, AudioClip clip)
        {
            PlayClip(delay, false, clip);
        }

        public void PlayClip(float delay, bool isLoop, AudioClip clip)
        {
            if (clip == null) return;
            AudioSource s = null;
            // Looping effects stay busy until stopped, so each one keeps its source out of reuse.
            foreach (AudioSource e in efeitos)
                if (!e.isPlaying) { s = e; break; }
            if (s == null)
            {
                s = gameObject.AddComponent<AudioSource>();
                efeitos.Add(s);
            }
            s.clip = clip;
            s.loop = isLoop;
            // A delay of zero or less plays immediately.
            if (delay > 0f) s.PlayDelayed(delay); else s.Play();
        }

        public void StopClips(AudioClip clip)
        {
            // Matches by clip, so every pool source holding that clip is stopped.
            foreach (AudioSource e in efeitos)
                if (e.clip == clip) e.Stop();
        }

        public void StopAllClip()
        {
            foreach (AudioSource e in efeitos)
                e.Stop();
        }
    }
}
