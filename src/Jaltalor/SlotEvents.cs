using System;
using System.Collections;
using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// Os prefabs das janelas da slot (bonus do tigre, big win, dobra) e os efeitos da rodada.
    /// </summary>
    public class SlotEvents : MonoBehaviour
    {
        public static SlotEvents Instance { get; private set; }

        public PopUpsController BonusDosJogaveis;
        public PopUpsController TiggerBigWin;
        public PopUpsController Dobra;
        public GameObject objJogado;
        public bool MiniGameStarted;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>Joga o efeito a partir da casa t (some depois de um segundo).</summary>
        public void jogaObj(Transform t)
        {
            if (objJogado == null) return;
            GameObject o = Instantiate(objJogado, t);
            o.SetActive(true);
            Destroy(o, 1f);
        }

        public void showDobra(Action onEnd)
        {
            StartCoroutine(Dobrar(onEnd));
        }

        IEnumerator Dobrar(Action onEnd)
        {
            MiniGameStarted = true;
            if (Dobra != null && GuiController.Instance != null)
            {
                PopUpsController p = GuiController.Instance.ShowPopUp(Dobra);
                while (p)
                    yield return null;
            }
            MiniGameStarted = false;
            if (onEnd != null) onEnd();
        }
    }
}
