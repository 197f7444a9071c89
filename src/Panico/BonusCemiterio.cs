using UnityEngine;
using UnityEngine.UI;

namespace Panico
{
    /// <summary>
    /// O bonus do cemiterio (tres ou mais Caveiras numa linha): o premio da linha mais o que sai de tres
    /// tumulos abertos, um a cada giro (OnSpinByButton, a tecla de girar). Cada tumulo da um dos valores
    /// da tabela que ainda caiba no orcamento (por aposta de linha); o total e pago vezes a aposta de linha.
    /// </summary>
    public class BonusCemiterio : PopUpsController
    {
        public Text txtPremio;
        public Text txtGiros;
        public Text[] txtTumulos;
        public GameObject resultMsg;
        public int giros = 3;
        public int[] valores = new int[] { 10, 20, 30, 50, 100 };

        private int totalBonus;
        private int aberto;
        private bool pronto;

        private SlotPlayer MPlayer { get { return SlotPlayer.Instance; } }

        public void SetupBonus(int premio)
        {
            totalBonus = premio;
            aberto = 0;
            pronto = true;
            Mostra();
        }

        public void OnSpinByButton()
        {
            if (!pronto || aberto >= giros) return;
            int v = Sorteia();
            totalBonus += v;
            if (txtTumulos != null && aberto < txtTumulos.Length && txtTumulos[aberto] != null)
                txtTumulos[aberto].text = "+" + v;
            aberto++;
            Mostra();
            if (aberto >= giros)
            {
                pronto = false;
                Invoke("Resultado", 1f);
            }
        }

        /// <summary>Um valor da tabela que caiba no orcamento com o que ja saiu; o menor se nenhum couber.</summary>
        int Sorteia()
        {
            int lineBet = MPlayer.controls.LineBet;
            System.Collections.Generic.List<int> cabem = new System.Collections.Generic.List<int>();
            foreach (int v in valores)
                if (MPlayer.database.PodePagarBonus((totalBonus + v) * lineBet))
                    cabem.Add(v);
            if (cabem.Count == 0) return valores[0];
            return cabem[Random.Range(0, cabem.Count)];
        }

        void Mostra()
        {
            if (txtPremio != null) txtPremio.text = totalBonus.ToString();
            if (txtGiros != null) txtGiros.text = (giros - aberto).ToString();
        }

        void Resultado()
        {
            GameObject rsl = Instantiate(resultMsg, transform);
            rsl.GetComponent<ResultMsg>().finishMsg += CloseWindow;
            rsl.GetComponent<ResultMsg>().ShowMsg(MPlayer.controls.LineBet, totalBonus);
        }
    }
}
