using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// O simbolo que um RayCaster ve: o id do icone e o seu sprite.
    /// </summary>
    public class SlotSymbol
    {
        public int iconID;
        private Sprite sprite;

        public SlotSymbol(int iconID, Sprite sprite)
        {
            this.iconID = iconID;
            this.sprite = sprite;
        }

        /// <summary>O sprite do icone (o nome do sprite e o nome do simbolo).</summary>
        public Sprite GetSprite()
        {
            return sprite;
        }
    }
}
