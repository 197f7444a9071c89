using UnityEngine;
using UnityEngine.UI;

namespace Panico
{
    /// <summary>A conta das tres aboboras piscando ("2x5=10"), e some depois de tempo segundos.</summary>
    public class BlinkPrizeText : MonoBehaviour
    {
        public Text txt;
        public float tempo = 1.2f;

        public void ShowText(string valor)
        {
            if (txt == null) txt = GetComponent<Text>();
            if (txt != null) txt.text = valor;
            gameObject.SetActive(true);
            Destroy(gameObject, tempo);
        }
    }
}
