/*
 * Plays the tiger's animator states by name. The timed animations raise their end event after a
 * fixed delay rather than when the animation itself ends. The static instance field holds the most
 * recently awakened instance.
 */
using System;
using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// O tigre: as animacoes (parado, provocacao, ganho, entrada do bonus) e os avisos do seu fim.
    /// </summary>
    public class AvatarCtl : MonoBehaviour
    {
        public static AvatarCtl instance;
        public Animator anim;
        public float tempoInicioBonus = 1f;
        public float tempoIdle = 2f;
        public float tempoGanho = 1.5f;

        public event Action onEndCollectWild;
        public event Action endRndIdle;
        public event Action onWinEnd;
        public event Action onEndStartBonus;

        void Awake()
        {
            instance = this;
        }

        void Toca(string estado)
        {
            // With no Animator assigned, states are skipped, but the timed events still fire.
            if (anim != null) anim.Play(estado);
        }

        public void PlayIdle() { Toca("idle"); }
        public void playIdleBonus() { Toca("idle_bonus"); }
        public void provoca() { Toca("provoca"); }
        public void sai_provoca() { Toca("sai_provoca"); }
        public void playBonusWinIdle() { Toca("bonus_win_idle"); }
        public void playBonusWinExite() { Toca("bonus_win_sai"); }

        public void playStartBonus()
        {
            Toca("start_bonus");
            Invoke("FimInicioBonus", tempoInicioBonus);
        }

        public void playRandomIdle()
        {
            // The int upper bound of Range is exclusive, so this picks idle_1 to idle_3.
            Toca("idle_" + UnityEngine.Random.Range(1, 4));
            Invoke("FimIdle", tempoIdle);
        }

        public void playWin(int tipo)
        {
            // A tipo of 0 plays win; any other value plays big_win.
            Toca(tipo == 0 ? "win" : "big_win");
            Invoke("FimGanho", tempoGanho);
        }

        public void CollectWild()
        {
            Toca("collect_wild");
            // onEndCollectWild fires immediately, in the same call that starts the animation.
            if (onEndCollectWild != null) onEndCollectWild();
        }

        /// <summary>
        /// Invoke finds these methods by name, so renaming them stops the timed events.
        /// </summary>
        void FimInicioBonus() { if (onEndStartBonus != null) onEndStartBonus(); }
        void FimIdle() { if (endRndIdle != null) endRndIdle(); }
        void FimGanho() { if (onWinEnd != null) onWinEnd(); }
    }
}
