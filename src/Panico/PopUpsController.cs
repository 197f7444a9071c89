using UnityEngine;

namespace Panico
{
    /// <summary>
    /// Base das janelas do Panico (bonus, dobra, tabela, cortina, premios), abertas pela GuiController
    /// a partir de um prefab. description e o nome pelo qual a janela aberta e achada
    /// (GetPopUpWindowByDescription); uma janela com tempoFechar maior que zero fecha sozinha.
    /// </summary>
    public class PopUpsController : MonoBehaviour
    {
        public string description;
        public float tempoFechar = 0f;

        protected virtual void OnEnable()
        {
            if (tempoFechar > 0f)
                Invoke("CloseWindow", tempoFechar);
        }

        public virtual void RefreshWindow()
        {
        }

        public void CloseWindow()
        {
            CancelInvoke("CloseWindow");
            Destroy(gameObject);
        }
    }
}
