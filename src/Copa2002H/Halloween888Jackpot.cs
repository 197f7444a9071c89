using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Copa2002H
{
    /// <summary>
    /// Bonus do jackpot (garrafa 0): a luz corre os quatro potes (0 Grand, 1 Major, 2 Minor, 3 Mini) e
    /// para num deles, sorteado com peso 5, 10, 25 e 60; paga o pote em creditos. No fim avisa EndBonus
    /// com o credito final (em centavos), o tipo 0, o pote ganho e o premio em creditos.
    /// </summary>
    public class Halloween888Jackpot : MonoBehaviour
    {
        public event Action<string, int, int, int, int> EndBonus;

        public BigWinRoleta bigWin;
        public Text txtPremio;
        public GameObject[] luzPotes;
        public int[] pesos = new int[] { 5, 10, 25, 60 };
        public float tempoGiro = 3f;
        public float tempoFim = 3f;
        public int poteGanho = -1;

        public void init(int creditos, int coin, int[] potesCreditos, bool replay)
        {
            poteGanho = -1;
            txtPremio.text = string.Empty;
            gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(Gira(creditos, coin, (int[])potesCreditos.Clone()));
        }

        public int SorteiaPote()
        {
            int total = 0;
            foreach (int p in pesos) total += p;
            int sorteio = UnityEngine.Random.Range(0, total);
            for (int i = 0; i < pesos.Length; i++)
            {
                if (sorteio < pesos[i]) return i;
                sorteio -= pesos[i];
            }
            return pesos.Length - 1;
        }

        IEnumerator Gira(int creditos, int coin, int[] potes)
        {
            int pote = SorteiaPote();
            float passo = 0.1f;
            for (float t = 0f; t < tempoGiro; t += passo)
            {
                int luz = (int)(t / passo) % luzPotes.Length;
                for (int i = 0; i < luzPotes.Length; i++) luzPotes[i].SetActive(i == luz);
                yield return new WaitForSeconds(passo);
            }
            for (int i = 0; i < luzPotes.Length; i++) luzPotes[i].SetActive(i == pote);
            poteGanho = pote;
            int ganho = potes[pote];
            txtPremio.text = ganho.ToString();
            bigWin.showBigWin(null, ganho.ToString());
            yield return new WaitForSeconds(tempoFim);
            bigWin.gameObject.SetActive(false);
            gameObject.SetActive(false);
            if (EndBonus != null) EndBonus("jackpot", creditos + ganho * coin, 0, pote, ganho);
        }
    }
}
