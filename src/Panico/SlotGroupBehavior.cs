using System;
using System.Collections.Generic;
using UnityEngine;

namespace Panico
{
    /// <summary>
    /// Um rolo do Panico: o rolo da slot (ordem dos simbolos, casas visiveis com RayCasters[0] embaixo, giro)
    /// com os nomes que a SlotController do Panico chama.
    /// </summary>
    public class SlotGroupBehavior : Jaltalor.SlotGroupBehavior
    {
        public void SetSlotGroup(Jaltalor.SlotIcon[] slotIcons, int tilesCount, GameObject tilePrefab)
        {
            Initialize(slotIcons, tilesCount, tilePrefab);
        }

        public void Rotate(Jaltalor.EaseAnim mainRotType, Jaltalor.EaseAnim inRotType, Jaltalor.EaseAnim outRotType, float mainRotTime, float mainRotTimeRandomize,
            float inRotTime, float outRotTime, float inRotAngle, float outRotAngle, int nextOrderPosition, Action rotCallBack)
        {
            Begin(mainRotType, inRotType, outRotType, mainRotTime, mainRotTimeRandomize, inRotTime, outRotTime, inRotAngle, outRotAngle, nextOrderPosition, rotCallBack);
        }

        /// <summary>Frequencia de cada icone neste rolo (0 a 1), na ordem dos icones.</summary>
        public IEnumerable<float> GetApearanceProbability(Jaltalor.SlotIcon[] slotIcons)
        {
            return GetSlotProperties(slotIcons);
        }
    }
}
