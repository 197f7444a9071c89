using UnityEngine.UI;

namespace Panico
{
    /// <summary>
    /// A janela das rodadas gratis dadas pela casa: mostra o ganho (ou so o aviso, no inicio) e fecha
    /// sozinha tempoFechar segundos depois do Init.
    /// </summary>
    public class FreeSpinScr : PopUpsController
    {
        public Text txtValor;
        public float tempoMostra = 2f;

        public void Init(int valor, bool inicio)
        {
            if (txtValor != null) txtValor.text = inicio ? "10 RODADAS GRATIS" : valor.ToString();
            CancelInvoke("CloseWindow");
            Invoke("CloseWindow", tempoMostra);
        }
    }
}
