using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jaltalor;

namespace Panico
{
    /// <summary>
    /// Acha os ganhos da tela parada do Panico. Cada linha jogada paga pela sequencia de figuras iguais
    /// a partir do primeiro rolo (a melhor combinacao da tabela). Tres ou mais Caveiras, Frank ou Aboboras
    /// numa linha abrem o bonus (Bonus[0] = 0..2 o cemiterio, Bonus[1] = 3..5 o Frank, Bonus[2] = 6..8 as
    /// aboboras, pela quantidade 3, 4 ou 5); cinco Calices, Revolveres ou Marretas numa linha dao o
    /// acumulado (jackBonus[0..2]), no lugar do premio da linha.
    /// </summary>
    public class WinController : MonoBehaviour
    {
        public LinesController linesController;
        /// <summary>Figuras dos bonus: cemiterio (Caveira), Frank, aboboras (Abobora).</summary>
        public int[] bonusSymbols = new int[] { 2, 5, 0 };
        /// <summary>Figuras dos acumulados: Calice, Revolver, Marreta.</summary>
        public int[] jackpotSymbols = new int[] { 13, 11, 7 };
        public int[] Bonus = new int[] { -1, -1, -1 };
        public int[] jackBonus = new int[] { -1, -1, -1 };
        public WinData scatterWin;
        public float tempoPorLinha = 0.3f;

        private List<WinData> ganhos = new List<WinData>();
        private int winCoins, winSpins;
        private int lineCoinsCalc, lineSpinsCalc;

        private SlotController Slot { get { return SlotController.CurrentSlot; } }

        #region regras
        static string Nome(SlotController sc, int id)
        {
            return id >= 0 && id < sc.slotIcons.Length && sc.slotIcons[id].iconSprite != null ? sc.slotIcons[id].iconSprite.name : id.ToString();
        }

        /// <summary>Figuras iguais seguidas a partir do primeiro rolo.</summary>
        internal static int Sequencia(int[] linha)
        {
            int n = 1;
            while (n < linha.Length && linha[n] == linha[0]) n++;
            return n;
        }

        /// <summary>
        /// Avalia a tela[rolo][linha da tela]: moedas por aposta de linha das linhas jogadas. Os ganhos vao
        /// para lista, se dada; bonus e acumulados, se dados, recebem o que a tela abre.
        /// </summary>
        internal static int Avalia(SlotController sc, LinesController lc, int[][] tela, List<WinData> lista, int[] bonusSymbols = null, int[] jackpotSymbols = null, int[] bonus = null, int[] jack = null)
        {
            if (bonusSymbols == null) bonusSymbols = new int[] { 2, 5, 0 };
            if (jackpotSymbols == null) jackpotSymbols = new int[] { 13, 11, 7 };
            int moedas = 0;
            if (sc.payTableFull == null || lc == null) return 0;
            for (int li = 0; li < lc.Lines.Count; li++)
            {
                LineBehavior l = lc.Lines[li];
                if (!l.IsSelected) continue;
                // a linha na ordem das suas casas (as linhas 10 a 13 comecam no ultimo rolo)
                int[] linha = new int[l.rayCasters.Length];
                for (int r = 0; r < linha.Length; r++)
                    linha[r] = tela[Rolo(l.rayCasters[r], r)][l.rayCasters[r].Spos];
                int seq = Sequencia(linha);
                int jk = Array.IndexOf(jackpotSymbols, linha[0]);
                if (jk >= 0 && seq == linha.Length)
                {
                    // linha cheia do simbolo do acumulado: paga o acumulado, nao a linha
                    if (jack != null) jack[jk] = 1;
                    if (lista != null) lista.Add(new WinData(li, 0, 0, 1, new string[] { seq + "x " + Nome(sc, linha[0]) + " ACUMULADO" }));
                    continue;
                }
                PayLine melhor = null;
                foreach (PayLine p in sc.payTableFull)
                    if (p.Casa(linha) && (melhor == null || p.pay > melhor.pay))
                        melhor = p;
                if (melhor == null) continue;
                moedas += melhor.pay;
                int bk = Array.IndexOf(bonusSymbols, linha[0]);
                if (bonus != null && bk >= 0 && seq >= 3)
                    bonus[bk] = Mathf.Max(bonus[bk], bk * 3 + Mathf.Min(seq, 5) - 3);
                if (lista != null)
                    lista.Add(new WinData(li, melhor.pay, melhor.freeSpins, 1, new string[] { seq + "x " + Nome(sc, linha[0]) }));
            }
            return moedas;
        }

        /// <summary>O rolo da casa (o reelID do rolo que a contem).</summary>
        static int Rolo(RayCaster rc, int padrao)
        {
            Jaltalor.SlotGroupBehavior g = rc.GetComponentInParent<Jaltalor.SlotGroupBehavior>();
            return g != null ? g.reelID : padrao;
        }

        int[][] Tela()
        {
            SlotGroupBehavior[] g = Slot.slotGroupsBeh;
            int[][] ids = new int[g.Length][];
            for (int r = 0; r < g.Length; r++)
            {
                ids[r] = new int[g[r].RayCasters.Length];
                foreach (RayCaster rc in g[r].RayCasters)
                    ids[r][rc.Spos] = rc.ID;
            }
            return ids;
        }
        #endregion

        #region busca
        /// <summary>Procura os ganhos da tela.</summary>
        public void SearchWinSymbols()
        {
            ganhos.Clear();
            scatterWin = null;
            for (int k = 0; k < jackBonus.Length; k++) jackBonus[k] = -1;
            int[] b = new int[] { -1, -1, -1 };
            winCoins = Avalia(Slot, linesController, Tela(), ganhos, bonusSymbols, jackpotSymbols, b, jackBonus);
            winSpins = 0;
            foreach (WinData w in ganhos) winSpins += w.freeSpins;
        }

        public void FindBonus()
        {
            int[] b = new int[] { -1, -1, -1 };
            int[] j = new int[] { -1, -1, -1 };
            Avalia(Slot, linesController, Tela(), null, bonusSymbols, jackpotSymbols, b, j);
            for (int k = 0; k < Bonus.Length && k < b.Length; k++) Bonus[k] = b[k];
        }

        /// <summary>Ha ganho (linhas, bonus ou acumulado)?</summary>
        public bool HasAnyWin(ref bool isJackpot, ref bool isAcumulado, ref JackPotType jp)
        {
            jp = JackPotType.None;
            isAcumulado = false;
            foreach (int j in jackBonus) if (j > 0) isAcumulado = true;
            isJackpot = isAcumulado;
            return winCoins > 0 || winSpins > 0 || isAcumulado || HasBonus();
        }
        #endregion

        #region resultados
        public int GetWinCoins() { return winCoins; }
        public int GetWinSpins() { return winSpins; }
        public int GetFreeSpinsMultiplier() { return 1; }

        public int GetWinLinesCount()
        {
            int n = 0;
            foreach (WinData w in ganhos) if (w.line >= 0) n++;
            return n;
        }

        public bool HasBonus()
        {
            foreach (int b in Bonus) if (b > -1) return true;
            return false;
        }

        public void ClearAllBonus()
        {
            for (int k = 0; k < Bonus.Length; k++) Bonus[k] = -1;
        }
        #endregion

        #region mostrar
        /// <summary>Acende as linhas ganhadoras.</summary>
        public void WinEffectsShow(bool todas, bool particulas)
        {
            if (linesController == null) return;
            for (int i = 0; i < linesController.Lines.Count; i++)
            {
                bool ganhou = false;
                if (todas || particulas)
                    foreach (WinData w in ganhos) if (w.line == i) ganhou = true;
                linesController.Lines[i].ShowLine(ganhou);
            }
        }

        /// <summary>Para a mostra dos ganhos.</summary>
        public void WinShowCancel()
        {
            StopAllCoroutines();
        }

        /// <summary>Esquece os ganhos da rodada anterior.</summary>
        public void ResetLineWinning()
        {
            ganhos.Clear();
            scatterWin = null;
            winCoins = 0;
            winSpins = 0;
        }

        /// <summary>Apaga todas as linhas.</summary>
        public void HideAllLines()
        {
            if (linesController == null) return;
            foreach (LineBehavior l in linesController.Lines) l.ShowLine(false);
        }

        /// <summary>Mostra cada ganho (uma linha de cada vez, ou todas) e chama fim no fim.</summary>
        public void WinSymbolShow(WinLineFlashing modo, Action<WinData> aoMostrarLinha, Action aoMostrarMoedas, Action aoMostrarGiros, Action fim)
        {
            StartCoroutine(MostraGanhos(modo, aoMostrarLinha, aoMostrarMoedas, aoMostrarGiros, fim));
        }

        IEnumerator MostraGanhos(WinLineFlashing modo, Action<WinData> aoMostrarLinha, Action aoMostrarMoedas, Action aoMostrarGiros, Action fim)
        {
            foreach (WinData w in ganhos.ToArray())
            {
                if (modo == WinLineFlashing.Sequenced && linesController != null)
                    for (int i = 0; i < linesController.Lines.Count; i++)
                        linesController.Lines[i].ShowLine(i == w.line);
                if (aoMostrarLinha != null) aoMostrarLinha(w);
                yield return new WaitForSeconds(tempoPorLinha);
            }
            WinEffectsShow(true, false);
            if (winCoins > 0 && aoMostrarMoedas != null) aoMostrarMoedas();
            if (winSpins > 0 && aoMostrarGiros != null) aoMostrarGiros();
            if (fim != null) fim();
        }

        public void StartLineEvents()
        {
            foreach (WinData w in ganhos.ToArray())
                if (w.line >= 0 && w.WinEvent != null) w.WinEvent();
        }

        /// <summary>Os ganhos da rodada, um por linha ("linha N: ...").</summary>
        public string Descreve()
        {
            List<string> s = new List<string>();
            foreach (WinData w in ganhos) s.Add(w.ToString());
            return string.Join("; ", s);
        }
        #endregion

        #region calculo (tabela completa)
        /// <summary>Prepara o calculo da tela inteira (dev).</summary>
        public void PrepareFullScreenCalc()
        {
            if (linesController == null && SlotPlayer.Instance != null)
                linesController = SlotPlayer.Instance.linesController;
        }

        /// <summary>Calcula a tela sem mostrar.</summary>
        public void SearchWinCalc()
        {
            List<WinData> l = new List<WinData>();
            lineCoinsCalc = Avalia(Slot, linesController, Tela(), l, bonusSymbols, jackpotSymbols);
            lineSpinsCalc = 0;
            foreach (WinData w in l) lineSpinsCalc += w.freeSpins;
        }

        public int GetLineWinSpinsCalc() { return lineSpinsCalc; }
        public int GetLineWinCoinsCalc() { return lineCoinsCalc; }
        public int GetLinePayMultiplierCalc() { return 1; }
        public int GetScatterWinSpinsCalc() { return 0; }
        public int GetScatterWinCoinsCalc() { return 0; }
        public int GetScatterPayMultiplierCalc() { return 1; }
        #endregion
    }
}
