/*
 * Plays looping background music on one dedicated source and effect clips on a pool of
 * AudioSources added to this GameObject, growing the pool only when every pooled source is busy.
 * Clips can start after a delay, and a coroutine can run a completion callback once the clip
 * should have ended. Stopping works per clip or across the whole pool, with the music optional.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// Sons da slot: a musica de fundo e os efeitos, cada um num AudioSource proprio.
    /// </summary>
    public class SoundMaster : MonoBehaviour
    {
        public static SoundMaster Instance { get; private set; }

        public AudioSource musica;
        public AudioClip somGiro;

        private List<AudioSource> efeitos = new List<AudioSource>();

        void Awake()
        {
            Instance = this;
        }

        public void PlayCurrentMusic()
        {
            // The isPlaying check makes repeated calls leave a running track alone instead of
            // restarting it.
            if (musica != null && !musica.isPlaying)
            {
                musica.loop = true;
                musica.Play();
            }
        }

        public void SoundPlayRun(float delay, Action completeCallBack)
        {
            PlayClip(delay, somGiro, completeCallBack);
        }

        public void PlayClip(float delay, AudioClip clip)
        {
            PlayClip(delay, false, clip);
        }

        public void PlayClip(float delay, AudioClip clip, Action completeCallBack)
        {
            PlayClip(delay, false, clip);
            // The callback waits delay plus clip length, e.g. 0.5 s delay and a 2 s clip gives 2.5
            // s; with a null clip nothing plays but the callback still fires after the delay
            // alone.
            if (completeCallBack != null)
                StartCoroutine(Depois(delay + (clip != null ? clip.length : 0f), completeCallBack));
        }

        public void PlayClip(float delay, bool loop, AudioClip clip)
        {
            if (clip == null) return;
            // Reuses the first idle pooled source; a new one is added only when all are playing.
            AudioSource s = null;
            foreach (AudioSource e in efeitos)
                if (!e.isPlaying) { s = e; break; }
            if (s == null)
            {
                s = gameObject.AddComponent<AudioSource>();
                efeitos.Add(s);
            }
            s.clip = clip;
            s.loop = loop;
            if (delay > 0f) s.PlayDelayed(delay); else s.Play();
        }

        public void StopClips(AudioClip clip)
        {
            // Matches on the clip last assigned to each source.
            foreach (AudioSource e in efeitos)
                if (e.clip == clip) e.Stop();
        }

        public void StopAllClip(bool stopMusic)
        {
            foreach (AudioSource e in efeitos)
                e.Stop();
            if (stopMusic && musica != null)
                musica.Stop();
        }

        IEnumerator Depois(float t, Action a)
        {
            yield return new WaitForSeconds(t);
            a();
        }
    }
}
