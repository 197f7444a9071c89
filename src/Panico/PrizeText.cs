using UnityEngine;
using UnityEngine.UI;

namespace Panico
{
    /// <summary>O valor que sobe da abobora aberta ("+25"), e some depois de tempo segundos.</summary>
    public class PrizeText : MonoBehaviour
    {
        public Text txt;
        public float tempo = 1f;

        public void ShowText(string valor)
        {
            if (txt == null) txt = GetComponent<Text>();
            if (txt != null) txt.text = valor;
            gameObject.SetActive(true);
            Destroy(gameObject, tempo);
        }
    }
}
