using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// O jogador da slot: as moedas (o credito da maquina, em centavos), o ganho da rodada, os
    /// controles, a conta do premio e a base. AddCoins grava o credito; um credito mudado por
    /// fora (pix, pagamento do site, trava) e lido de volta a cada quadro.
    /// </summary>
    public class SlotPlayer : MonoBehaviour
    {
        public static SlotPlayer Instance { get; private set; }

        public SlotControls controls;
        public LinesController linesController;
        public string nomeBase = "hallo";
        public SlotCalc calc = new SlotCalc();
        public SlotDatabase database;
        public float LevelProgress;

        private int coins;
        private int creditoVisto;

        public int WinCoins { get; private set; }
        public int WinCoinsBonus { get; set; }

        void Awake()
        {
            Instance = this;
            if (database == null || database.dbase == null)
                database = new SlotDatabase(new Database(nomeBase));
            coins = database.dbase.GetCredito();
            creditoVisto = coins;
        }

        void Update()
        {
            int credito = database.dbase.GetCredito();
            if (credito != creditoVisto)
            {
                coins += credito - creditoVisto;
                creditoVisto = credito;
            }
        }

        public int Coins
        {
            get { return coins; }
        }

        public void AddCoins(int valor)
        {
            coins += valor;
            database.SetCreditos(coins);
            creditoVisto = coins;
        }

        public void SetWinCoinsCount(int valor)
        {
            WinCoins = valor;
        }

        public bool HasMoneyForBet(int aposta)
        {
            return coins >= aposta;
        }

        public void AddLevelProgress(float progresso)
        {
            LevelProgress += progresso;
        }

        /// <summary>Paga todo o credito (a saida fica na base e na maquina).</summary>
        public void cobrar()
        {
            database.dbase.CashOut();
            coins = database.dbase.GetCredito();
            creditoVisto = coins;
        }
    }
}
