using UnityEngine;
using UnityEngine.UI;

namespace Jaltalor
{
    /// <summary>
    /// Botoes do menu da slot (tabela, regras, voltar), liberados so com os rolos parados.
    /// </summary>
    public class SlotMenuController : MonoBehaviour
    {
        public Button[] botoes;

        public void SetControlActivity(bool ativo)
        {
            if (botoes == null) return;
            foreach (Button b in botoes)
                if (b != null) b.interactable = ativo;
        }
    }
}
