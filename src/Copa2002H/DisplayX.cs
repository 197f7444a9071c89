/*
 * Lights the current free-round multiplier: piscaMult first clears every light through resetAll,
 * then turns on the chosen one and calls pisca every 0.3 s to toggle it on and off, until resetAll
 * stops the blinking and turns all the lights off.
 */
using UnityEngine;

namespace Copa2002H
{
    /// <summary>Luzes dos multiplicadores da rodada gratis (0 = 5X, 1 = 3X, 2 = 2X, 3 = 1X); a da vez pisca.</summary>
    public class DisplayX : MonoBehaviour
    {
        public GameObject[] luzes;
        public int piscando = -1;

        public void resetAll()
        {
            CancelInvoke("pisca");
            piscando = -1;
            foreach (GameObject luz in luzes) luz.SetActive(false);
        }

        public void piscaMult(int indice)
        {
            resetAll();
            piscando = indice;
            // An index at or past luzes.Length is still stored in piscando, but no light turns on
            // and no blinking starts.
            if (indice < luzes.Length)
            {
                luzes[indice].SetActive(true);
                InvokeRepeating("pisca", 0.3f, 0.3f);
            }
        }

        void pisca()
        {
            if (piscando > -1 && piscando < luzes.Length) luzes[piscando].SetActive(!luzes[piscando].activeSelf);
        }
    }
}
