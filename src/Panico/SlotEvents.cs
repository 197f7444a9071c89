using System;
using System.Collections;
using UnityEngine;

namespace Panico
{
    /// <summary>
    /// Os prefabs das janelas do Panico (cortinas, bonus do cemiterio, do Frank e das aboboras, premios,
    /// rodada gratis, dobra e tabela) e as janelas que abrem e esperam fechar (tabela, dobra).
    /// </summary>
    public class SlotEvents : MonoBehaviour
    {
        public static SlotEvents Instance { get; private set; }

        public PopUpsController BigWinJackpot;
        public PopUpsController Cemiterio;
        public PopUpsController Curtain;
        public PopUpsController CurtainMuted;
        public PopUpsController Frank;
        public PopUpsController Abobora;
        public PopUpsController BigPrize;
        public PopUpsController FreeSpinPopup;
        public PopUpsController Dobra;
        public PopUpsController Tabela;
        public bool MiniGameStarted;

        void Awake()
        {
            Instance = this;
        }

        public void showTable(Action onEnd)
        {
            StartCoroutine(Abre(Tabela, onEnd));
        }

        public void showDobra(Action onEnd)
        {
            StartCoroutine(Abre(Dobra, onEnd));
        }

        IEnumerator Abre(PopUpsController prefab, Action onEnd)
        {
            MiniGameStarted = true;
            if (prefab != null && GuiController.Instance != null)
            {
                PopUpsController p = GuiController.Instance.ShowPopUp(prefab);
                while (p)
                    yield return null;
            }
            MiniGameStarted = false;
            if (onEnd != null) onEnd();
        }
    }
}
