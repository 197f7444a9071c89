using UnityEngine.UI;

namespace Panico
{
    /// <summary>A janela do grande premio (ou do total das rodadas gratis); fecha sozinha (tempoFechar).</summary>
    public class BigPrize : PopUpsController
    {
        public Text txtValor;

        public void Init(int valor)
        {
            if (txtValor != null) txtValor.text = valor.ToString();
        }
    }
}
