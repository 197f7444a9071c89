using UnityEngine;
using UnityEngine.UI;

namespace Panico
{
    /// <summary>
    /// A janela do acumulado ganho: o valor (em dinheiro) e qual acumulado (0 Calice, 1 Revolver,
    /// 2 Marreta); fecha sozinha (tempoFechar).
    /// </summary>
    public class BigWinJackpot : PopUpsController
    {
        public Text txtValor;
        public Text txtNome;
        public string[] nomes = new string[] { "CALICE", "REVOLVER", "MARRETA" };

        public void Init(int valor, int indice)
        {
            if (txtValor != null) txtValor.text = valor.ToString();
            if (txtNome != null && indice >= 0 && indice < nomes.Length) txtNome.text = "ACUMULADO " + nomes[indice];
        }
    }
}
