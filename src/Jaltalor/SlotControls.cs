/*
 * Keeps the bet, the auto-play and free-spin counters, and three jackpot values, and writes
 * credit, bet, win, spins and jackpots to the texts every frame. The bet is lineBets[betIndex]
 * times the number of selected lines. The bet index and the jackpots are kept in PlayerPrefs and
 * reloaded in Start. A paid spin goes through CheckMoneyForSpin, which takes the bet only when
 * there is enough credit. A free spin goes through ApplyFreeSpin, which uses up one granted spin.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jaltalor
{
    /// <summary>
    /// Os controles da slot: a aposta (aposta de linha vezes as linhas), o auto, os giros gratis,
    /// o hold e os jackpots mini/maxi/mega; mostra credito, aposta, ganho e giros.
    /// </summary>
    public class SlotControls : MonoBehaviour
    {
        /// <summary>
        /// betIndex indexes this array, and Start clamps it to 0..Length-1.
        /// </summary>
        public int[] lineBets = new int[] { 10, 20, 50, 100, 200 };
        public int betIndex;
        public HoldFeature Hold;
        public bool UseHold = true;
        public bool AutoPlayFreeSpins = true;
        /// <summary>
        /// SetControlActivity switches all of these together and sets btAuto on its own.
        /// </summary>
        public Button[] botoes;
        public Button btAuto;

        public Text txtCredito, txtAposta, txtGanho, txtGiros, txtAuto;
        public Text txtMini, txtMaxi, txtMega, txtJackpotGanho;

        /// <summary>
        /// Default values on the first run, and the floor that SetJackPotCount applies after a
        /// payout.
        /// </summary>
        public int MiniJackPotStart = 1000;
        public int MaxiJackPotStart = 5000;
        public int MegaJackPotStart = 20000;

        private int miniJackPot, maxiJackPot, megaJackPot;

        public bool Auto { get; private set; }
        public int AutoSpinCount { get; private set; }
        public int AutoSpinsCounter { get; private set; }
        public int FreeSpins { get; private set; }

        /// <summary>
        /// Looked up on each access, so it is null until a player instance exists; Update checks
        /// for that.
        /// </summary>
        private SlotPlayer MPlayer { get { return SlotPlayer.Instance; } }

        void Start()
        {
            // Saved values take precedence; a start value is used only when its key is absent.
            miniJackPot = PlayerPrefs.GetInt("slot_mini", MiniJackPotStart);
            maxiJackPot = PlayerPrefs.GetInt("slot_maxi", MaxiJackPotStart);
            megaJackPot = PlayerPrefs.GetInt("slot_mega", MegaJackPotStart);
            // Clamps a saved index that is out of range: a saved 7 with five bets becomes 4.
            betIndex = Mathf.Clamp(PlayerPrefs.GetInt("slot_bet", betIndex), 0, lineBets.Length - 1);
        }

        void Update()
        {
            if (MPlayer == null) return;
            if (txtCredito != null) txtCredito.text = MPlayer.Coins.ToString();
            if (txtAposta != null) txtAposta.text = TotalBet.ToString();
            if (txtGanho != null) txtGanho.text = MPlayer.WinCoins.ToString();
            // Empty when there are no free spins; with three it reads "FREE 3".
            if (txtGiros != null) txtGiros.text = FreeSpins > 0 ? "FREE " + FreeSpins : "";
            // After two of ten auto spins it reads "AUTO 2/10".
            if (txtAuto != null) txtAuto.text = Auto ? "AUTO " + AutoSpinsCounter + "/" + AutoSpinCount : "";
            if (txtMini != null) txtMini.text = miniJackPot.ToString();
            if (txtMaxi != null) txtMaxi.text = maxiJackPot.ToString();
            if (txtMega != null) txtMega.text = megaJackPot.ToString();
        }

        #region aposta
        public int LineBet
        {
            get { return lineBets[betIndex]; }
        }

        public int SelectedLinesCount
        {
            get
            {
                // Without a player or lines controller this reports 5 lines, so a line bet of 20
                // gives a TotalBet of 100.
                if (MPlayer == null || MPlayer.linesController == null) return 5;
                int n = 0;
                foreach (LineBehavior l in MPlayer.linesController.Lines)
                    if (l.IsSelected) n++;
                return n;
            }
        }

        public bool AnyLineSelected
        {
            get { return SelectedLinesCount > 0; }
        }

        public int TotalBet
        {
            // With betIndex 2 (50) and 5 selected lines, the total bet is 250; with no lines
            // selected it is 0.
            get { return LineBet * SelectedLinesCount; }
        }

        void GravaAposta()
        {
            // Save writes the value to storage on every bet change.
            PlayerPrefs.SetInt("slot_bet", betIndex);
            PlayerPrefs.Save();
        }

        /// <summary>Proxima aposta, voltando a menor depois da maior.</summary>
        public void CircularBet()
        {
            // With five bets, index 4 wraps to 0.
            betIndex = (betIndex + 1) % lineBets.Length;
            GravaAposta();
        }

        public void BetUp()
        {
            // At the top bet the index stays the same but is still saved.
            if (betIndex < lineBets.Length - 1) betIndex++;
            GravaAposta();
        }

        public void BetDownTiger()
        {
            if (betIndex > 0) betIndex--;
            GravaAposta();
        }

        public bool canReduceBet()
        {
            return betIndex > 0;
        }

        public bool canDoMinimumBet()
        {
            // This is the cheapest line bet times the current number of selected lines.
            return MPlayer.HasMoneyForBet(lineBets[0] * SelectedLinesCount);
        }

        /// <summary>Com credito para a aposta, desconta a aposta (conta no apostado) e devolve true.</summary>
        public bool CheckMoneyForSpin()
        {
            int aposta = TotalBet;
            // On false, neither the credit nor the wagered total has changed.
            if (!MPlayer.HasMoneyForBet(aposta)) return false;
            // The debit is a negative AddCoins, and the same amount is added to the database's
            // wagered total.
            MPlayer.AddCoins(-aposta);
            MPlayer.database.IncApostado(aposta);
            return true;
        }

        /// <summary>O jackpot so vale com todas as linhas.</summary>
        public bool JackpotIsOn()
        {
            // Also true when there is no lines controller.
            return MPlayer.linesController == null || SelectedLinesCount == MPlayer.linesController.Lines.Count;
        }
        #endregion

        #region auto e giros gratis
        public void StartAuto(int giros)
        {
            Auto = true;
            AutoSpinCount = giros;
            AutoSpinsCounter = 0;
        }

        public void ResetAutoSpinsMode()
        {
            // AutoSpinCount is kept; StartAuto overwrites it.
            Auto = false;
            AutoSpinsCounter = 0;
        }

        public void IncAutoSpinsCounter()
        {
            AutoSpinsCounter++;
        }

        public bool HasFreeSpin
        {
            get { return FreeSpins > 0; }
        }

        public void AddFreeSpins(int giros)
        {
            // Zero or negative amounts are ignored, so only ApplyFreeSpin lowers the count.
            if (giros > 0) FreeSpins += giros;
        }

        /// <summary>Usa um giro gratis, se houver.</summary>
        public bool ApplyFreeSpin()
        {
            // With no spins left, it returns false and the count does not change.
            if (FreeSpins <= 0) return false;
            FreeSpins--;
            return true;
        }
        #endregion

        #region jackpots
        /// <summary>
        /// These add v and store the new value under the same keys; they do not call
        /// PlayerPrefs.Save.
        /// </summary>
        public void AddMiniJackPot(int v) { miniJackPot += v; PlayerPrefs.SetInt("slot_mini", miniJackPot); }
        public void AddMaxiJackPot(int v) { maxiJackPot += v; PlayerPrefs.SetInt("slot_maxi", maxiJackPot); }
        public void AddMegaJackPot(int v) { megaJackPot += v; PlayerPrefs.SetInt("slot_mega", megaJackPot); }

        public int GetJackPotCoins(JackPotType tipo)
        {
            switch (tipo)
            {
                case JackPotType.Mini: return miniJackPot;
                case JackPotType.Maxi: return maxiJackPot;
                case JackPotType.Mega: return megaJackPot;
            }
            // None, or any other value, gives 0.
            return 0;
        }

        /// <summary>Poe o jackpot em count; depois de pago (count 0) volta ao valor inicial.</summary>
        public void SetJackPotCount(int count, JackPotType tipo)
        {
            switch (tipo)
            {
                // The Max floors the pot at its start value: count 0 resets mini to 1000, and
                // count 1500 is kept.
                case JackPotType.Mini: miniJackPot = Mathf.Max(count, MiniJackPotStart); PlayerPrefs.SetInt("slot_mini", miniJackPot); break;
                case JackPotType.Maxi: maxiJackPot = Mathf.Max(count, MaxiJackPotStart); PlayerPrefs.SetInt("slot_maxi", maxiJackPot); break;
                case JackPotType.Mega: megaJackPot = Mathf.Max(count, MegaJackPotStart); PlayerPrefs.SetInt("slot_mega", megaJackPot); break;
            }
            PlayerPrefs.Save();
        }

        public void ShowJackPotWin(int coins, JackPotType tipo)
        {
            if (txtJackpotGanho == null) return;
            // For example, "MINI 1200".
            txtJackpotGanho.text = tipo.ToString().ToUpper() + " " + coins;
            txtJackpotGanho.gameObject.SetActive(true);
        }

        public void DisableAllMultiPlierHighlights()
        {
            // Hides the text that ShowJackPotWin shows.
            if (txtJackpotGanho != null)
                txtJackpotGanho.gameObject.SetActive(false);
        }
        #endregion

        public void SetControlActivity(bool ativo, bool autoAtivo)
        {
            // btAuto is left out of this loop, so auto can stay usable while the other buttons are
            // locked.
            if (botoes != null)
                foreach (Button b in botoes)
                    if (b != null) b.interactable = ativo;
            if (btAuto != null)
                btAuto.interactable = autoAtivo;
        }
    }
}
