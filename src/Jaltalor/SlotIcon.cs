using System;
using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// Um simbolo do rolo: o sprite, cujo nome e o nome do simbolo nas linhas e no log.
    /// </summary>
    [Serializable]
    public class SlotIcon
    {
        public Sprite iconSprite;
    }
}
