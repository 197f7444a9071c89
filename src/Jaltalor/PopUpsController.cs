using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// Base das janelas da slot (bonus, big win), abertas pela GuiController a partir de um prefab.
    /// Uma janela com tempoFechar maior que zero fecha sozinha depois desse tempo.
    /// </summary>
    public class PopUpsController : MonoBehaviour
    {
        public float tempoFechar = 0f;

        void OnEnable()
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
