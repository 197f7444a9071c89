/*
 * Gives the free-spin round its multiplier turns. Spin shows the object, waits tempoGiro seconds,
 * then adds 3 to 6 turns to the four counters, updates their texts and raises EndSpin. Turns add
 * up across Spin calls, and only startSlot sets them back to zero. Callers spend turns one at a
 * time through the Get methods and can read TotalCounter to see how many are left.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Copa2002H
{
    /// <summary>
    /// Slot da rodada gratis: cada giro da de 3 a 6 rodadas, cada uma com o multiplicador sorteado
    /// (1X 55%, 2X 25%, 3X 13%, 5X 7%). As rodadas sao gastas da maior para a menor; EndSpin avisa o fim
    /// do giro.
    /// </summary>
    public class SlotMult : MonoBehaviour
    {
        public delegate void OnEndSpin();
        public event OnEndSpin EndSpin;

        public Text txt1X;
        public Text txt2X;
        public Text txt3X;
        public Text txt5X;
        public float tempoGiro = 2f;

        public int Turns1X { get; set; }
        public int Turns2X { get; set; }
        public int Turns3X { get; set; }
        public int Turns5X { get; set; }

        public int TotalCounter
        {
            get { return Turns1X + Turns2X + Turns3X + Turns5X; }
        }

        public void updateCounters()
        {
            txt1X.text = Turns1X.ToString();
            txt2X.text = Turns2X.ToString();
            txt3X.text = Turns3X.ToString();
            txt5X.text = Turns5X.ToString();
        }

        public void startSlot()
        {
            Turns1X = Turns2X = Turns3X = Turns5X = 0;
            updateCounters();
            Spin();
        }

        public void Spin()
        {
            gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(Gira());
        }

        IEnumerator Gira()
        {
            yield return new WaitForSeconds(tempoGiro);
            // Random.Range with int arguments excludes the upper bound, so this gives 3, 4, 5 or 6
            // turns.
            int rodadas = Random.Range(3, 7);
            for (int i = 0; i < rodadas; i++)
            {
                // A roll from 0 to 99 maps 0-54 to 1X, 55-79 to 2X, 80-92 to 3X and 93-99 to 5X;
                // for example, a roll of 85 adds one 3X turn.
                int sorteio = Random.Range(0, 100);
                if (sorteio < 55) Turns1X++;
                else if (sorteio < 80) Turns2X++;
                else if (sorteio < 93) Turns3X++;
                else Turns5X++;
            }
            updateCounters();
            if (EndSpin != null) EndSpin();
        }

        /// <summary>
        /// Each Get spends one turn of its multiplier and returns true, or returns false and leaves
        /// the counters unchanged when none is left.
        /// </summary>
        public bool Get5X() { if (Turns5X < 1) return false; Turns5X--; updateCounters(); return true; }
        public bool Get3X() { if (Turns3X < 1) return false; Turns3X--; updateCounters(); return true; }
        public bool Get2X() { if (Turns2X < 1) return false; Turns2X--; updateCounters(); return true; }
        public bool Get1X() { if (Turns1X < 1) return false; Turns1X--; updateCounters(); return true; }
    }
}
