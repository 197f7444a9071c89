using UnityEngine;
using UnityEngine.UI;

namespace Jaltalor
{
    /// <summary>
    /// A faixa do ganho da rodada.
    /// </summary>
    public class GanhoFrame : MonoBehaviour
    {
        public GameObject ui;
        public Text txtValor;

        public void ShowValue(string valor, bool mostrar)
        {
            if (txtValor != null)
                txtValor.text = valor;
            ui.SetActive(mostrar);
        }
    }
}
