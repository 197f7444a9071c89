using UnityEngine;
using UnityEngine.UI;

namespace Copa2002H
{
    /// <summary>
    /// Uma casa da roleta de luz: a figura (betId = a aposta 0..7 que ela paga, Mult = quantas vezes a
    /// aposta) ou um bonus (isBonus; Mult = o bonus 0 jackpot, 1 caldeirao, 2 penalti, 3 rodada gratis).
    /// Acende quando a luz passa e fica piscando onde a roleta para.
    /// </summary>
    public class OnOffSimbol : MonoBehaviour
    {
        public bool isBonus;
        public int Mult;
        public int betId;
        public Image simbolImg;
        public GameObject luz;
        public bool aceso;
        public bool parado;

        public void setOn()
        {
            aceso = true;
            luz.SetActive(true);
        }

        public void setOff()
        {
            aceso = false;
            parado = false;
            CancelInvoke("pisca");
            luz.SetActive(false);
        }

        /// <summary>A roleta parou aqui: a luz fica piscando ate o proximo giro.</summary>
        public void setStoped()
        {
            parado = true;
            aceso = true;
            luz.SetActive(true);
            CancelInvoke("pisca");
            InvokeRepeating("pisca", 0.25f, 0.25f);
        }

        void pisca()
        {
            luz.SetActive(!luz.activeSelf);
        }
    }
}
