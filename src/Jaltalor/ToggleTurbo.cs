using UnityEngine;
using UnityEngine.UI;

namespace Jaltalor
{
    /// <summary>
    /// Botao do turbo: liga e desliga o giro rapido da slot.
    /// </summary>
    public class ToggleTurbo : MonoBehaviour
    {
        public bool ligado;
        public Text txtTurbo;

        public void ToggleState()
        {
            ligado = !ligado;
            if (txtTurbo != null)
                txtTurbo.text = ligado ? "TURBO ON" : "TURBO OFF";
            if (SlotController.CurrentSlot != null)
                SlotController.CurrentSlot.ToggleTurbo(ligado);
        }
    }
}
