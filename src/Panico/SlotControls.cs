using System;
using UnityEngine;
using UnityEngine.UI;
using Jaltalor;

namespace Panico
{
    /// <summary>
    /// Os controles do Panico: a aposta (aposta de linha vezes as linhas jogadas, de 1 a 13), o auto,
    /// as rodadas gratis e o hold; mostra aposta, linhas, ganho, auto e o premio do jackpot.
    /// </summary>
    public class SlotControls : MonoBehaviour
    {
        public int[] lineBets = new int[] { 1, 2, 3, 4, 5, 10 };
        public int betIndex;
        public int linhas = 13;
        public int giroAuto = 50;
        public HoldFeature Hold;
        public bool UseHold = true;
        public bool AutoPlayFreeSpins = true;
        public Button[] botoes;
        public Button btAuto;

        public Text txtAposta, txtApostaLinha, txtLinhas, txtGanho, txtAuto, txtJackpotGanho;

        public bool Auto { get; private set; }
        public int AutoSpinCount { get; private set; }
        public int AutoSpinsCounter { get; private set; }
        public int FreeSpins { get; private set; }

        /// <summary>Avisa as rodadas gratis que faltam (-1 quando acabam).</summary>
        public Action<int> ChangeFreeSpinsEvent;

        private SlotPlayer MPlayer { get { return SlotPlayer.Instance; } }
        private SlotController inscrito;

        void Start()
        {
            betIndex = Mathf.Clamp(PlayerPrefs.GetInt("panico_bet", betIndex), 0, lineBets.Length - 1);
            linhas = Mathf.Clamp(PlayerPrefs.GetInt("panico_linhas", linhas), 1, TotalLinhas);
            MarcaLinhas();
        }

        void Update()
        {
            // conta os giros do auto a cada giro comecado
            if (inscrito == null && SlotController.CurrentSlot != null)
            {
                inscrito = SlotController.CurrentSlot;
                inscrito.StartSpinEvent += () => { if (Auto && FreeSpins == 0) AutoSpinsCounter++; };
            }
            if (txtAposta != null) txtAposta.text = TotalBet.ToString();
            if (txtApostaLinha != null) txtApostaLinha.text = LineBet.ToString();
            if (txtLinhas != null) txtLinhas.text = SelectedLinesCount.ToString();
            if (MPlayer != null && txtGanho != null) txtGanho.text = MPlayer.WinCoins.ToString();
            if (txtAuto != null) txtAuto.text = Auto ? "AUTO " + AutoSpinsCounter + "/" + AutoSpinCount : "";
        }

        #region aposta e linhas
        int TotalLinhas
        {
            get { return MPlayer != null && MPlayer.linesController != null ? MPlayer.linesController.Lines.Count : 13; }
        }

        void MarcaLinhas()
        {
            if (MPlayer == null || MPlayer.linesController == null) return;
            for (int i = 0; i < MPlayer.linesController.Lines.Count; i++)
                MPlayer.linesController.Lines[i].IsSelected = i < linhas;
        }

        void Grava()
        {
            PlayerPrefs.SetInt("panico_bet", betIndex);
            PlayerPrefs.SetInt("panico_linhas", linhas);
            PlayerPrefs.Save();
        }

        public int LineBet
        {
            get { return lineBets[betIndex]; }
        }

        public int SelectedLinesCount
        {
            get { return Mathf.Clamp(linhas, 0, TotalLinhas); }
        }

        public bool AnyLineSelected
        {
            get { return SelectedLinesCount > 0; }
        }

        public int TotalBet
        {
            get { return LineBet * SelectedLinesCount; }
        }

        /// <summary>Poe a aposta de linha no valor da tabela mais proximo por baixo.</summary>
        public void SetLineBet(int valor)
        {
            int idx = 0;
            for (int i = 0; i < lineBets.Length; i++)
                if (lineBets[i] <= valor) idx = i;
            betIndex = idx;
            Grava();
        }

        /// <summary>Proxima aposta de linha, voltando a menor depois da maior.</summary>
        public void ApostaLinhaCircular()
        {
            betIndex = (betIndex + 1) % lineBets.Length;
            Grava();
        }

        /// <summary>Aposta maxima: todas as linhas e a maior aposta de linha.</summary>
        public void MaxBet_Click()
        {
            betIndex = lineBets.Length - 1;
            linhas = TotalLinhas;
            MarcaLinhas();
            Grava();
        }

        /// <summary>Mais uma linha, voltando a uma depois de todas.</summary>
        public void LinesPlus_Click()
        {
            linhas = linhas >= TotalLinhas ? 1 : linhas + 1;
            MarcaLinhas();
            Grava();
        }

        public void LinesMinus_Click()
        {
            if (linhas > 1) linhas--;
            MarcaLinhas();
            Grava();
        }
        #endregion

        #region auto e rodadas gratis
        /// <summary>Liga o auto (giroAuto giros) e gira.</summary>
        public void AutoSpin_Click()
        {
            if (Auto)
            {
                ResetAutoSpinsMode();
                return;
            }
            Auto = true;
            AutoSpinCount = giroAuto;
            AutoSpinsCounter = 0;
            if (SlotController.CurrentSlot != null)
                SlotController.CurrentSlot.SpinPress();
        }

        public void ResetAutoSpinsMode()
        {
            Auto = false;
            AutoSpinsCounter = 0;
        }

        public bool HasFreeSpin
        {
            get { return FreeSpins > 0; }
        }

        public void AddFreeSpins(int giros)
        {
            if (giros > 0) FreeSpins += giros;
        }

        /// <summary>Usa uma rodada gratis, se houver.</summary>
        public bool ApplyFreeSpin()
        {
            if (FreeSpins <= 0)
            {
                if (ChangeFreeSpinsEvent != null) ChangeFreeSpinsEvent(-1);
                return false;
            }
            FreeSpins--;
            if (ChangeFreeSpinsEvent != null) ChangeFreeSpinsEvent(FreeSpins);
            return true;
        }
        #endregion

        #region jackpot da slot
        // O Panico nao usa o jackpot por quantidade de simbolos (os acumulados vem das linhas):
        // so o tipo None, que vale zero.
        public int GetJackPotCoins(JackPotType tipo)
        {
            return 0;
        }

        public void SetJackPotCount(int count, JackPotType tipo)
        {
        }

        /// <summary>Mostra o premio do jackpot.</summary>
        public void JPWinShow(int coins, JackPotType tipo)
        {
            if (txtJackpotGanho == null) return;
            txtJackpotGanho.text = tipo.ToString().ToUpper() + " " + coins;
            txtJackpotGanho.gameObject.SetActive(true);
        }

        /// <summary>Esconde o premio do jackpot.</summary>
        public void JPWinCancel()
        {
            if (txtJackpotGanho != null)
                txtJackpotGanho.gameObject.SetActive(false);
        }
        #endregion

        public void SetControlActivity(bool ativo, bool autoAtivo)
        {
            if (botoes != null)
                foreach (Button b in botoes)
                    if (b != null) b.interactable = ativo;
            if (btAuto != null)
                btAuto.interactable = autoAtivo;
        }
    }
}
