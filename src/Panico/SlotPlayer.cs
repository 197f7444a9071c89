using UnityEngine;

namespace Panico
{
    /// <summary>
    /// O jogador do Panico: as moedas do jogador (contadas a parte; o credito da maquina e o da base, que a
    /// SlotController le e grava), o ganho da rodada, o ganho dos bonus, os controles, a conta do premio e a base.
    /// </summary>
    public class SlotPlayer : MonoBehaviour
    {
        public static SlotPlayer Instance { get; private set; }

        public SlotControls controls;
        public Jaltalor.LinesController linesController;
        public string nomeBase = "hallo";
        public SlotCalc calc = new SlotCalc();
        public SlotDatabase database;
        public float LevelProgress;

        public int WinCoins { get; private set; }
        /// <summary>O premio de um bonus ou da dobra, escrito pela janela quando ela termina.</summary>
        public int WinCoinsBonus { get; set; }

        private int coins;

        void Awake()
        {
            Instance = this;
            if (database == null || database.dbase == null)
                database = new SlotDatabase(new Database(nomeBase));
            coins = database.dbase.GetCredito() / variaveis.CurrentGameCoin;
        }

        public int Coins
        {
            get { return coins; }
        }

        public void AddCoins(int valor)
        {
            coins += valor;
        }

        public void AddWinCoins(int valor)
        {
            WinCoins += valor;
        }

        public void SetWinCoinsCount(int valor)
        {
            WinCoins = valor;
        }

        public void AddLevelProgress(float progresso)
        {
            LevelProgress += progresso;
        }

        /// <summary>Paga todo o credito (a saida fica na base).</summary>
        public void cobrar()
        {
            database.dbase.CashOut();
            coins = 0;
        }
    }
}
