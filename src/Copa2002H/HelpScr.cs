/*
 * Shows one help screen from telas at a time. Screens advance through the button methods or, in
 * demo mode, through a coroutine that waits tempoDemo seconds on each screen, then hides the
 * object and raises endHelp. The demo flag stops OnEnable from jumping back to the first screen
 * while a demo is running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Copa2002H
{
    /// <summary>
    /// Telas de ajuda (tabela de premios, bonus, garrafas): avanca com btNext; no modo demonstracao
    /// passa as telas sozinha e avisa endHelp no fim.
    /// </summary>
    public class HelpScr : MonoBehaviour
    {
        public delegate void OnEndHelp();
        public event OnEndHelp endHelp;

        public GameObject[] telas;
        public Button btNext;
        public float tempoDemo = 4f;
        public int atual;
        private bool demo;

        void OnEnable()
        {
            if (!demo) Mostra(0);
        }

        void Mostra(int indice)
        {
            atual = indice;
            for (int i = 0; i < telas.Length; i++) telas[i].SetActive(i == indice);
            // The next button turns off on the last screen; with three screens it can be pressed
            // only on screens 0 and 1.
            btNext.interactable = indice < telas.Length - 1;
        }

        public void nextScr()
        {
            if (atual < telas.Length - 1) Mostra(atual + 1);
        }

        public void nextScrLoop()
        {
            // Unlike nextScr, pressing this on the last screen closes the panel instead of doing
            // nothing.
            if (atual < telas.Length - 1) Mostra(atual + 1);
            else gameObject.SetActive(false);
        }

        public void startDemo()
        {
            demo = true;
            gameObject.SetActive(true);
            Mostra(0);
            StopAllCoroutines();
            StartCoroutine(Demo());
        }

        IEnumerator Demo()
        {
            for (int i = 0; i < telas.Length; i++)
            {
                Mostra(i);
                yield return new WaitForSeconds(tempoDemo);
            }
            demo = false;
            gameObject.SetActive(false);
            if (endHelp != null) endHelp();
        }

        public void deInit()
        {
            StopAllCoroutines();
            demo = false;
            // This removes every subscriber, so a later demo ends with no notice unless someone
            // subscribes again.
            endHelp = null;
            gameObject.SetActive(false);
        }
    }
}
