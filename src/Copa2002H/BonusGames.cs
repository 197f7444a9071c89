using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Copa2002H
{
    /// <summary>
    /// Bonus do mariachi (a variante da garrafa 1 com useMariachi): cinco violoes na tela. O caldeirao e o
    /// morango sao o mesmo bonus com outros itens e outra tabela.
    /// O jogador escolhe um dos itens (Escolher), ou o primeiro e aberto sozinho depois de tempoEscolha;
    /// cada item esconde um premio em creditos da tabela, embaralhada a cada bonus. No fim avisa EndBonus
    /// com o credito final (em centavos), o tipo 1 e o premio em creditos.
    /// </summary>
    public class BonusGames : MonoBehaviour
    {
        public event Action<string, int, int, int, int> EndBonus;

        public BigWinRoleta bigWin;
        public Text txtPremio;
        public GameObject[] itens;
        public int[] premios = new int[] { 10, 20, 40, 70, 150 };
        public float tempoEscolha = 15f;
        public float tempoFim = 3f;
        public int escolhido = -1;
        private int creditos;
        private int moeda;
        private bool aberto;

        // o nome que EndBonus leva
        protected virtual string nome { get { return "mariachi"; } }

        public void init(int creditos, int coin, bool replay)
        {
            this.creditos = creditos;
            moeda = coin;
            escolhido = -1;
            aberto = true;
            for (int i = premios.Length - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                int t = premios[i];
                premios[i] = premios[j];
                premios[j] = t;
            }
            txtPremio.text = string.Empty;
            gameObject.SetActive(true);
            foreach (GameObject item in itens) item.SetActive(true);
            CancelInvoke();
            Invoke("escolheSozinho", tempoEscolha);
        }

        void escolheSozinho()
        {
            Escolher(0);
        }

        public void Escolher(int item)
        {
            if (!aberto || item < 0 || item >= premios.Length) return;
            aberto = false;
            CancelInvoke("escolheSozinho");
            escolhido = item;
            txtPremio.text = premios[item].ToString();
            bigWin.showBigWin(null, premios[item].ToString());
            StartCoroutine(Fim(premios[item]));
        }

        IEnumerator Fim(int ganho)
        {
            yield return new WaitForSeconds(tempoFim);
            bigWin.gameObject.SetActive(false);
            gameObject.SetActive(false);
            if (EndBonus != null) EndBonus(nome, creditos + ganho * moeda, 1, 0, ganho);
        }
    }
}
