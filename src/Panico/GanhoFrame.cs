using UnityEngine;
using UnityEngine.UI;

namespace Panico
{
    /// <summary>
    /// A faixa de mensagens do Panico: a mensagem da rodada (ganho, boa sorte) e a linha auxiliar
    /// (a rodada gratis em curso).
    /// </summary>
    public class GanhoFrame : MonoBehaviour
    {
        public Text txtValor;
        public Text txtAux;

        public void ShowValue(string valor)
        {
            if (txtValor != null)
                txtValor.text = valor;
        }

        public void ShowAux(string valor)
        {
            if (txtAux != null)
                txtAux.text = valor;
        }
    }
}
