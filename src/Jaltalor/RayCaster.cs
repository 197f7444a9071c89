using UnityEngine;
using UnityEngine.UI;

namespace Jaltalor
{
    /// <summary>
    /// Uma casa visivel de um rolo. ID e o icone que esta nela; Spos e a linha da tela (0 = em cima).
    /// A imagem mostra o sprite do icone.
    /// </summary>
    public class RayCaster : MonoBehaviour
    {
        public int Spos;
        public Image img;
        private int id = -1;
        private Sprite sprite;

        public int ID
        {
            get { return id; }
            set
            {
                id = value;
                SlotGroupBehavior grupo = GetComponentInParent<SlotGroupBehavior>();
                if (grupo != null)
                    Mostra(grupo.IconSprite(id));
            }
        }

        internal void Mostra(Sprite s)
        {
            sprite = s;
            if (img != null)
                img.sprite = s;
        }

        public SlotSymbol GetSymbol()
        {
            return new SlotSymbol(id, sprite);
        }
    }
}
