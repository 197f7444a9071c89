/*
 * Plays game sounds on two sources. Short clips go to sound, where each new clip replaces whatever
 * is playing. The payout count loop goes to loop, so it can keep running under the other clips.
 * Every request stores its name in ultimo even when its clip is not assigned, and in that case
 * nothing plays.
 */
using UnityEngine;

namespace Copa2002H
{
    /// <summary>Sons do jogo: premio, premio grande, contagem do pagamento, garrafas, bonus e erro.</summary>
    public class SoundCTL : MonoBehaviour
    {
        public AudioSource sound;
        public AudioSource loop;
        public AudioClip sndbigWin;
        public AudioClip sndbigWin2;
        public AudioClip sndPay;
        public AudioClip sndError;
        public AudioClip[] sndPrize;
        public AudioClip sndJackpot;
        public AudioClip sndCald;
        public AudioClip sndMorango;
        public AudioClip sndGratis;
        public AudioClip sndBottle;
        public AudioClip sndPayLoop;
        public AudioClip[] sndBet;
        public string ultimo = string.Empty;

        void Toca(AudioClip clip, string nome)
        {
            ultimo = nome;
            if (clip != null)
            {
                sound.clip = clip;
                sound.Play();
            }
        }

        public void error() { Toca(sndError, "error"); }
        /// <summary>
        /// Type 0 picks sndbigWin, and any other value picks sndbigWin2.
        /// </summary>
        public void bigWin(int tipo) { Toca(tipo == 0 ? sndbigWin : sndbigWin2, "bigWin" + tipo); }
        /// <summary>
        /// An index past the end of sndPrize plays nothing, but the name is still stored.
        /// </summary>
        public void playPrize(int tipo) { Toca(tipo < sndPrize.Length ? sndPrize[tipo] : null, "prize" + tipo); }
        public void playStartJackpot() { Toca(sndJackpot, "jackpot"); }
        public void startCald() { Toca(sndCald, "caldeirao"); }
        public void startMorango() { Toca(sndMorango, "morango"); }
        public void startGratis() { Toca(sndGratis, "gratis"); }
        public void incBottle() { Toca(sndBottle, "garrafa"); }
        public void PaySound() { Toca(sndPay, "pay"); }

        public void payLoop()
        {
            loop.clip = sndPayLoop;
            // The loop repeats until payStop is called.
            loop.loop = true;
            loop.Play();
        }

        public void payStop()
        {
            loop.Stop();
        }

        public void setBet(int aposta)
        {
            // The bet index is clamped to the array, so bet 10 with eight clips plays the last
            // clip, while the stored name keeps the unclamped value, for example bet10.
            Toca(sndBet.Length > 0 ? sndBet[Mathf.Clamp(aposta, 0, sndBet.Length - 1)] : null, "bet" + aposta);
        }
    }
}
