/*
 * Reads the stopped screen as ids[reel][row] from each reel group's ray casters and scores it: per
 * selected line the best matching pay-table entry, plus the best scatter entry by count anywhere
 * on screen. SearchWin stores the totals and the WinData list that the getters, FindWin,
 * ShowWinLines and MostraGanhos read, so it must run before them on each spin, and ResetWinShow
 * clears that state. FindBonus and FindWin check bonus symbols and jackpot counts on the same
 * screen separately. The Calc path runs the same scoring without a list and keeps line and scatter
 * parts apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// Acha os ganhos da tela parada: em cada linha selecionada a combinacao da tabela (com wilds)
    /// que mais paga, o scatter, os simbolos de bonus (Bonus[k] = rolos com o simbolo, ou -1) e o
    /// jackpot pela quantidade do simbolo do jackpot; mostra as linhas ganhadoras.
    /// </summary>
    public class WinController : MonoBehaviour
    {
        public LinesController linesController;
        /// <summary>Simbolo de cada bonus (-1 = sem); o bonus sai com o simbolo em todos os rolos.</summary>
        public int[] bonusSymbols = new int[] { -1, -1, -1, -1 };
        /// <summary>
        /// Filled by FindBonus: the reel count when bonus k hit, else -1; HasBonus reads it.
        /// </summary>
        public int[] Bonus = new int[] { -1, -1, -1, -1 };
        /// <summary>Simbolo que e jogado para fora depois do giro (-1 = nenhum).</summary>
        public int aboboraId = -1;
        /// <summary>
        /// Filled by getAboboras with every ray caster showing aboboraId.
        /// </summary>
        public List<RayCaster> lstAboboras = new List<RayCaster>();
        public WinData scatterWin;
        public float tempoPorLinha = 0.2f;

        private List<WinData> ganhos = new List<WinData>();
        /// <summary>
        /// payMult starts at 1 because wins multiply into it.
        /// </summary>
        private int winCoins, winSpins, payMult = 1;
        private int lineCoinsCalc, lineSpinsCalc, lineMultCalc = 1, scatterCoinsCalc, scatterSpinsCalc, scatterMultCalc = 1;

        private SlotController Slot { get { return SlotController.CurrentSlot; } }

        #region regras
        /// <summary>
        /// Linear scan by sprite name; the first match wins and -1 means no icon has that name.
        /// </summary>
        internal static int IdDoNome(SlotController sc, string nome)
        {
            for (int i = 0; i < sc.slotIcons.Length; i++)
                if (sc.slotIcons[i] != null && sc.slotIcons[i].iconSprite != null && sc.slotIcons[i].iconSprite.name == nome)
                    return i;
            return -1;
        }

        static string Nome(SlotController sc, int id)
        {
            // Falls back to the number as text when the id is out of range or has no sprite.
            return id >= 0 && id < sc.slotIcons.Length && sc.slotIcons[id].iconSprite != null ? sc.slotIcons[id].iconSprite.name : id.ToString();
        }

        /// <summary>
        /// Avalia a tela ids[rolo][linha da tela]: moedas por aposta de linha (linhas mais scatter),
        /// giros gratis e o multiplicador. Os ganhos vao para lista, se dada.
        /// </summary>
        internal static void Avalia(SlotController sc, LinesController lc, int[][] ids, out int moedas, out int giros, out int mult, List<WinData> lista)
        {
            int lm, lg, lx, sm, sg, sx;
            AvaliaPartes(sc, lc, ids, lista, out lm, out lg, out lx, out sm, out sg, out sx);
            // Coins and spins add across lines and scatter while multipliers multiply, e.g. line
            // multiplier 2 and scatter multiplier 3 give 6.
            moedas = lm + sm;
            giros = lg + sg;
            mult = lx * sx;
        }

        static void AvaliaPartes(SlotController sc, LinesController lc, int[][] ids, List<WinData> lista,
            out int lineCoins, out int lineSpins, out int lineMult, out int scatCoins, out int scatSpins, out int scatMult)
        {
            lineCoins = 0; lineSpins = 0; lineMult = 1; scatCoins = 0; scatSpins = 0; scatMult = 1;
            // Without a pay table every part stays at its neutral value, scatter included.
            if (sc.payTableFull == null) return;
            if (lc != null)
            {
                for (int li = 0; li < lc.Lines.Count; li++)
                {
                    LineBehavior l = lc.Lines[li];
                    if (!l.IsSelected) continue;
                    int[] linha = new int[l.rayCasters.Length];
                    // linha[r] is the symbol on reel r at the row that line's r-th ray caster
                    // points to.
                    for (int r = 0; r < linha.Length; r++)
                        linha[r] = ids[r][l.rayCasters[r].Spos];
                    PayLine melhor = null;
                    // The strict > keeps the earlier table entry on equal pay.
                    foreach (PayLine p in sc.payTableFull)
                        if (p.Casa(linha) && (melhor == null || p.pay > melhor.pay))
                            melhor = p;
                    if (melhor == null) continue;
                    lineCoins += melhor.pay;
                    lineSpins += melhor.freeSpins;
                    // A payMult of 0 or less counts as 1; two lines paying x2 and x3 give 6.
                    lineMult *= Mathf.Max(1, melhor.payMult);
                    if (lista != null)
                    {
                        string[] nomes = new string[linha.Length];
                        for (int r = 0; r < linha.Length; r++) nomes[r] = Nome(sc, linha[r]);
                        // The line index stored is the position in lc.Lines, which ShowWinLines
                        // and MostraGanhos compare against.
                        lista.Add(new WinData(li, melhor.pay, melhor.freeSpins, Mathf.Max(1, melhor.payMult), nomes));
                    }
                }
            }
            if (sc.useScatter && sc.scatterPayTable != null)
            {
                int n = Conta(ids, sc.scatter_id);
                ScatterPay melhor = null;
                foreach (ScatterPay s in sc.scatterPayTable)
                    if (s != null && n >= s.scatsCount && s.scatsCount > 0 && (melhor == null || s.scatsCount > melhor.scatsCount))
                        melhor = s;
                if (melhor != null)
                {
                    scatCoins = melhor.pay;
                    scatSpins = melhor.freeSpins;
                    scatMult = Mathf.Max(1, melhor.payMult);
                    if (lista != null)
                        lista.Add(new WinData(-1, melhor.pay, melhor.freeSpins, scatMult, new string[] { Nome(sc, sc.scatter_id) + " x" + n }));
                }
            }
        }

        static int Conta(int[][] ids, int id)
        {
            int n = 0;
            foreach (int[] rolo in ids)
                foreach (int i in rolo)
                    if (i == id) n++;
            return n;
        }

        int[][] Tela()
        {
            SlotGroupBehavior[] g = Slot.slotGroupsBeh;
            int[][] ids = new int[g.Length][];
            for (int r = 0; r < g.Length; r++)
            {
                // Each ray caster writes at its own Spos, so rows follow Spos and not array order;
                // a row no caster covers stays 0.
                ids[r] = new int[g[r].RayCasters.Length];
                foreach (RayCaster rc in g[r].RayCasters)
                    ids[r][rc.Spos] = rc.ID;
            }
            return ids;
        }
        #endregion

        #region busca
        public void SearchWin()
        {
            ganhos.Clear();
            scatterWin = null;
            Avalia(Slot, linesController, Tela(), out winCoins, out winSpins, out payMult, ganhos);
            foreach (WinData w in ganhos)
                if (w.line < 0) scatterWin = w;
        }

        public void FindBonus()
        {
            int[][] ids = Tela();
            for (int k = 0; k < Bonus.Length && k < bonusSymbols.Length; k++)
            {
                Bonus[k] = -1;
                if (bonusSymbols[k] < 0) continue;
                int rolos = 0;
                foreach (int[] rolo in ids)
                    if (Array.IndexOf(rolo, bonusSymbols[k]) >= 0) rolos++;
                // A bonus needs its symbol on every reel; with 5 reels and the symbol on 4,
                // Bonus[k] stays -1.
                if (rolos == ids.Length)
                    Bonus[k] = rolos;
            }
        }

        /// <summary>Ha ganho (linhas, scatter, bonus ou jackpot)? jp recebe o jackpot da tela.</summary>
        public bool FindWin(ref bool linhas, ref bool scatter, ref JackPotType jp)
        {
            SlotController sc = Slot;
            jp = JackPotType.None;
            if (sc.jp_symbol_id >= 0)
            {
                int n = Conta(Tela(), sc.jp_symbol_id);
                // Mega is tested first, so the highest enabled tier whose count is reached wins;
                // with counts 3/4/5 for mini/maxi/mega and n = 4, Maxi.
                if (sc.useMegaJacPot && n >= sc.megaJackPotCount) jp = JackPotType.Mega;
                else if (sc.useMaxiJacPot && n >= sc.maxiJackPotCount) jp = JackPotType.Maxi;
                else if (sc.useMiniJacPot && n >= sc.miniJackPotCount) jp = JackPotType.Mini;
            }
            // linhas, scatter and winCoins come from the last SearchWin, and HasBonus from the
            // last FindBonus.
            linhas = GetWinLinesCount() > 0;
            scatter = scatterWin != null;
            return winCoins > 0 || winSpins > 0 || jp != JackPotType.None || HasBonus();
        }

        public void getAboboras()
        {
            lstAboboras.Clear();
            if (aboboraId < 0) return;
            foreach (SlotGroupBehavior g in Slot.slotGroupsBeh)
                foreach (RayCaster rc in g.RayCasters)
                    if (rc.ID == aboboraId) lstAboboras.Add(rc);
        }
        #endregion

        #region resultados
        public int GetWinCoins() { return winCoins; }
        public int GetPayMultiplier() { return payMult; }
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

        public void ResetWinShow()
        {
            // Stops a running MostraGanhos so no display callback fires after the reset.
            StopAllCoroutines();
            ganhos.Clear();
            scatterWin = null;
            winCoins = 0; winSpins = 0; payMult = 1;
            ShowWinLines(false, false);
        }
        #endregion

        #region mostrar
        public void ShowWinLines(bool todas, bool particulas)
        {
            if (linesController == null) return;
            for (int i = 0; i < linesController.Lines.Count; i++)
            {
                bool ganhou = false;
                // With both flags false the search is skipped and every line is hidden.
                if (todas || particulas)
                    foreach (WinData w in ganhos) if (w.line == i) ganhou = true;
                linesController.Lines[i].ShowLine(ganhou);
            }
        }

        public void ClearFrameHighlights()
        {
            ShowWinLines(false, false);
        }

        public void ClearSymbolHighlights()
        {
        }

        /// <summary>Mostra cada ganho (uma linha de cada vez, ou todas) e chama fim no fim.</summary>
        public void PlayWinEvents(WinLineFlashing modo, Action<WinData> aoMostrarLinha, Action aoMostrarMoedas, Action aoMostrarGiros, Action fim)
        {
            StartCoroutine(MostraGanhos(modo, aoMostrarLinha, aoMostrarMoedas, aoMostrarGiros, fim));
        }

        IEnumerator MostraGanhos(WinLineFlashing modo, Action<WinData> aoMostrarLinha, Action aoMostrarMoedas, Action aoMostrarGiros, Action fim)
        {
            // Iterates a copy so callbacks that change the list don't break the loop.
            foreach (WinData w in ganhos.ToArray())
            {
                // Only the current line shows; for the scatter entry (-1) no line shows.
                if (modo == WinLineFlashing.Sequenced && linesController != null)
                    for (int i = 0; i < linesController.Lines.Count; i++)
                        linesController.Lines[i].ShowLine(i == w.line);
                if (aoMostrarLinha != null) aoMostrarLinha(w);
                yield return new WaitForSeconds(tempoPorLinha);
            }
            // Coin and spin callbacks run once after all entries were shown, then fim.
            if (winCoins > 0 && aoMostrarMoedas != null) aoMostrarMoedas();
            if (winSpins > 0 && aoMostrarGiros != null) aoMostrarGiros();
            if (fim != null) fim();
        }

        public void StartLineEvents()
        {
            foreach (WinData w in ganhos.ToArray())
                if (w.line >= 0 && w.WinEvent != null) w.WinEvent();
        }
        #endregion

        #region calculo (tabela completa)
        public void PrepareFullScreeenCalc()
        {
            // Falls back to the player's lines controller when none was assigned.
            if (linesController == null)
                linesController = SlotPlayer.Instance != null ? SlotPlayer.Instance.linesController : null;
        }

        public void SearchWinCalc()
        {
            // Passing a null list leaves the shown wins and SearchWin totals untouched.
            AvaliaPartes(Slot, linesController, Tela(), null, out lineCoinsCalc, out lineSpinsCalc, out lineMultCalc, out scatterCoinsCalc, out scatterSpinsCalc, out scatterMultCalc);
        }

        public int GetLineWinSpinsCalc() { return lineSpinsCalc; }
        public int GetLineWinCoinsCalc() { return lineCoinsCalc; }
        public int GetLinePayMultiplierCalc() { return lineMultCalc; }
        public int GetScatterWinSpinsCalc() { return scatterSpinsCalc; }
        public int GetScatterWinCoinsCalc() { return scatterCoinsCalc; }
        public int GetScatterPayMultiplierCalc() { return scatterMultCalc; }
        #endregion
    }
}
