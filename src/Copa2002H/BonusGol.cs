using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Copa2002H
{
    /// <summary>
    /// Bonus do penalti (garrafa 2): cinco cobrancas; o jogador chuta num canto (0 esquerda, 1 meio,
    /// 2 direita) e o goleiro pula num canto ao acaso. Cada gol soma o valor da cobranca (tabela
    /// valores, em creditos). O progresso fica em PlayerPrefs (chutes, total) para um bonus
    /// interrompido continuar de onde parou. No fim avisa EndPenalty com o total em creditos.
    /// </summary>
    public class BonusGol : MonoBehaviour
    {
        public event Action<int> EndPenalty;

        public Text txtTotal;
        public Text txtChutes;
        public Text txtLance;
        public int[] valores = new int[] { 10, 15, 20, 30, 50 };
        public float tempoChute = 10f;
        public float tempoFim = 2f;
        public int chutes;
        public int total;
        public int gols;
        private bool demo;
        private bool acabou;
        private string jogo = string.Empty;

        public void InitBonus(bool replay, bool demo)
        {
            this.demo = demo;
            Copa copa = UnityEngine.Object.FindObjectOfType<Copa>();
            if (copa != null) jogo = copa.GameName;
            chutes = 0;
            total = 0;
            if (replay && !demo)
            {
                chutes = PlayerPrefs.GetInt(jogo + "chutes", 0);
                total = PlayerPrefs.GetInt(jogo + "total", 0);
            }
            PlayerPrefs.SetInt(jogo + "time", 0);
            gameObject.SetActive(true);
            Atualiza();
            Invoke("chuteSozinho", demo ? 2f : tempoChute);
        }

        void chuteSozinho()
        {
            Chutar(UnityEngine.Random.Range(0, 3));
        }

        public void Chutar(int canto)
        {
            if (acabou || chutes >= valores.Length) return;
            CancelInvoke("chuteSozinho");
            int goleiro = UnityEngine.Random.Range(0, 3);
            bool gol = goleiro != canto;
            if (gol)
            {
                total += valores[chutes];
                gols++;
            }
            txtLance.text = gol ? "GOL" : "DEFENDEU";
            chutes++;
            if (!demo)
            {
                PlayerPrefs.SetInt(jogo + "multiplicador", gol ? valores[chutes - 1] : 0);
                PlayerPrefs.SetInt(jogo + "chutes", chutes);
                PlayerPrefs.SetInt(jogo + "total", total);
                PlayerPrefs.Save();
            }
            Atualiza();
            if (chutes >= valores.Length)
            {
                acabou = true;
                StartCoroutine(Fim());
            }
            else
            {
                Invoke("chuteSozinho", demo ? 2f : tempoChute);
            }
        }

        void Atualiza()
        {
            txtTotal.text = total.ToString();
            txtChutes.text = chutes + "/" + valores.Length;
        }

        IEnumerator Fim()
        {
            yield return new WaitForSeconds(tempoFim);
            if (EndPenalty != null) EndPenalty(total);
            Destroy(gameObject);
        }
    }
}
