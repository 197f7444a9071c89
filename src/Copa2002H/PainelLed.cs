/*
 * Shows a number as text and can blink it by toggling the Text component on a repeating Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Copa2002H
{
    /// <summary>Painel de numeros em led: mostra um valor e pode piscar (aposta selecionada).</summary>
    public class PainelLed : MonoBehaviour
    {
        public Text txtNum;
        public string valor = "0";
        public bool piscando;

        public void setNum(string num)
        {
            valor = num;
            txtNum.text = num;
            txtNum.enabled = true;
        }

        public void enableBlink(bool ligado)
        {
            piscando = ligado;
            CancelInvoke("pisca");
            // The text is turned back on first, so stopping the blink never leaves the number
            // hidden halfway through a blink.
            txtNum.enabled = true;
            if (ligado)
            {
                InvokeRepeating("pisca", 0.3f, 0.3f);
            }
        }

        void pisca()
        {
            txtNum.enabled = !txtNum.enabled;
        }
    }
}
