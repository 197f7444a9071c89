/*
 * Cycles the coin value through nomes, shows the current label and tells onChangeCoin the new
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Copa2002H
{
    /// <summary>Valor da moeda do jogo (10, 25, 50 centavos ou 1 real); troca em rodizio e avisa onChangeCoin.</summary>
    public class coinVal : MonoBehaviour
    {
        public delegate void OnChangeCoin(int indice);
        public event OnChangeCoin onChangeCoin;

        public Text txtCoin;
        public string[] nomes = new string[] { "0,10", "0,25", "0,50", "1,00" };
        private int indice;

        public int coinIndex
        {
            get { return indice; }
            // The setter clamps its value, so an out-of-range index becomes the first or the last
            // name.
            set { indice = Mathf.Clamp(value, 0, nomes.Length - 1); }
        }

        public void changeCoin()
        {
            // Wraps to 0 after the last name; with four names, index 3 becomes 0.
            coinIndex = (indice + 1) % nomes.Length;
            updateCoins();
            if (onChangeCoin != null)
            {
                onChangeCoin(indice);
            }
        }

        public void updateCoins()
        {
            txtCoin.text = nomes[indice];
        }
    }
}
