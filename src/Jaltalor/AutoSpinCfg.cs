/*
 * Auto-spin panel. An index into opcoes picks the spin count shown in the text. StartAuto passes
 * that count to the controls, closes the panel and starts the first spin on the current slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jaltalor
{
    /// <summary>
    /// Painel do auto: escolhe quantos giros e comeca o auto.
    /// </summary>
    public class AutoSpinCfg : MonoBehaviour
    {
        public SlotControls controls;
        public int[] opcoes = new int[] { 10, 25, 50, 100 };
        public int escolha;
        public Text txtGiros;

        void OnEnable()
        {
            Mostra();
        }

        public void Escolher(int i)
        {
            // Clamping keeps escolha a valid index for Mostra and StartAuto.
            escolha = Mathf.Clamp(i, 0, opcoes.Length - 1);
            Mostra();
        }

        void Mostra()
        {
            if (txtGiros != null)
                txtGiros.text = "AUTO " + opcoes[escolha];
        }

        public void StartAuto()
        {
            controls.StartAuto(opcoes[escolha]);
            gameObject.SetActive(false);
            if (SlotController.CurrentSlot != null)
                SlotController.CurrentSlot.SpinPress();
        }
    }
}
