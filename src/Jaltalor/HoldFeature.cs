using UnityEngine;
using UnityEngine.UI;

namespace Jaltalor
{
    /// <summary>
    /// Segurar rolos: depois de um giro sem premio o jogador pode segurar rolos para o giro seguinte.
    /// Um rolo segurado fica na posicao em que esta por um giro.
    /// </summary>
    public class HoldFeature : MonoBehaviour
    {
        public bool canHold;
        public Text[] txtHolds;
        private bool[] segurados = new bool[3];
        private bool[] liberados = new bool[3];

        public int Length
        {
            get { return segurados.Length; }
        }

        public void SetReels(int n)
        {
            segurados = new bool[n];
            liberados = new bool[n];
        }

        /// <summary>O botao HOLD do rolo: segura ou solta.</summary>
        public void ToggleHold(int reel)
        {
            if (!canHold || reel < 0 || reel >= Length || !liberados[reel]) return;
            segurados[reel] = !segurados[reel];
            Mostra();
        }

        public void enableAllHolds()
        {
            for (int i = 0; i < Length; i++) liberados[i] = true;
            Mostra();
        }

        public void disableAllHolds()
        {
            for (int i = 0; i < Length; i++) { liberados[i] = false; segurados[i] = false; }
            Mostra();
        }

        public void disableReelHold(int reel)
        {
            if (reel < 0 || reel >= Length) return;
            liberados[reel] = false;
            segurados[reel] = false;
            Mostra();
        }

        /// <summary>Os rolos segurados neste giro; o hold vale um giro e e solto aqui.</summary>
        public bool[] GetHoldReels()
        {
            bool[] r = (bool[])segurados.Clone();
            for (int i = 0; i < Length; i++) segurados[i] = false;
            Mostra();
            return r;
        }

        void Mostra()
        {
            if (txtHolds == null) return;
            for (int i = 0; i < txtHolds.Length && i < Length; i++)
                if (txtHolds[i] != null)
                    txtHolds[i].text = segurados[i] ? "HELD" : (liberados[i] ? "HOLD" : "");
        }
    }
}
