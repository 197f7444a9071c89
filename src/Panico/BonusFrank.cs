using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Panico
{
    /// <summary>
    /// O bonus do Frank (tres ou mais Frank numa linha): o premio da linha mais o que o Frank acerta
    /// jogando aboboras, um arremesso a cada toque (ThrowPumpkinsByButton, a tecla de girar), ate acabarem
    /// as aboboras. Cada acerto da um dos valores da tabela que ainda caiba no orcamento; o total e pago
    /// vezes a aposta de linha.
    /// </summary>
    public class BonusFrank : PopUpsController
    {
        public Text txtPremio;
        public Text txtAboboras;
        public Animator frank;
        public GameObject resultMsg;
        public int aboboras = 3;
        public float tempoArremesso = 0.8f;
        public int[] valores = new int[] { 5, 10, 20, 50 };

        private int totalBonus;
        private int jogadas;
        private bool podeJogar;

        private SlotPlayer MPlayer { get { return SlotPlayer.Instance; } }

        public void SetupBonus(int premio)
        {
            totalBonus = premio;
            jogadas = 0;
            podeJogar = true;
            Mostra();
        }

        public void ThrowPumpkinsByButton()
        {
            if (!podeJogar || jogadas >= aboboras) return;
            podeJogar = false;
            if (frank != null) frank.Play("Throw");
            Invoke("Acerto", tempoArremesso);
        }

        void Acerto()
        {
            int lineBet = MPlayer.controls.LineBet;
            List<int> cabem = new List<int>();
            foreach (int v in valores)
                if (MPlayer.database.PodePagarBonus((totalBonus + v) * lineBet))
                    cabem.Add(v);
            totalBonus += cabem.Count == 0 ? valores[0] : cabem[Random.Range(0, cabem.Count)];
            jogadas++;
            Mostra();
            if (jogadas >= aboboras)
                Invoke("Resultado", 1f);
            else
                podeJogar = true;
        }

        void Mostra()
        {
            if (txtPremio != null) txtPremio.text = totalBonus.ToString();
            if (txtAboboras != null) txtAboboras.text = (aboboras - jogadas).ToString();
        }

        void Resultado()
        {
            GameObject rsl = Instantiate(resultMsg, transform);
            rsl.GetComponent<ResultMsg>().finishMsg += CloseWindow;
            rsl.GetComponent<ResultMsg>().ShowMsg(MPlayer.controls.LineBet, totalBonus);
        }
    }
}
