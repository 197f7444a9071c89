using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Copa2002H
{
    /// <summary>
    /// Jackpot liberado pelo servidor ou pelo caixa da maquina: mostra o pote do nivel pedido (0 Grand,
    /// 1 Major, 2 Minor, 3 Mini) acendendo e paga o pote em creditos. No fim avisa EndBonus com o credito
    /// final (em centavos), o tipo 0, o pote e o premio em creditos.
    /// </summary>
    public class FakeJackpot : MonoBehaviour
    {
        public event Action<string, int, int, int, int> EndBonus;

        public Text txtPremio;
        public GameObject[] luzPotes;
        public float tempoShow = 4f;

        public void init(int creditos, int coin, int[] potes, bool replay, int nivel)
        {
            gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(Mostra(creditos, coin, potes[nivel], nivel));
        }

        IEnumerator Mostra(int creditos, int coin, int ganho, int nivel)
        {
            for (int i = 0; i < luzPotes.Length; i++) luzPotes[i].SetActive(i == nivel);
            txtPremio.text = ganho.ToString();
            yield return new WaitForSeconds(tempoShow);
            gameObject.SetActive(false);
            if (EndBonus != null) EndBonus("fake", creditos + ganho * coin, 0, nivel, ganho);
        }
    }
}
