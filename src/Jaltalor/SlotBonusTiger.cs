using UnityEngine;
using UnityEngine.UI;

namespace Jaltalor
{
    /// <summary>
    /// Uma casa da grade do bonus (ou a faixa de todas as linhas): mostra o simbolo do bonus.
    /// figures segue a ordem dos simbolos do bonus (rID).
    /// </summary>
    public class SlotBonusTiger : MonoBehaviour
    {
        public Image fig;
        public Sprite[] figures;

        /// <summary>Mostra a figura de nome nome (o nome do simbolo do bonus).</summary>
        public void setFigure(string nome)
        {
            if (figures == null || fig == null) return;
            foreach (Sprite s in figures)
            {
                if (s != null && s.name == nome)
                {
                    fig.sprite = s;
                    return;
                }
            }
        }
    }
}
