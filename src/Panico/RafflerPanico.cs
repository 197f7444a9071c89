/*
 * Builds the 3×5 symbol grid for each spin of a five-column, three-row slot game and decides which
 * win that grid carries. StartNew counts the round in PlayerPrefs and calls Raffle. Raffle either
 * places an affordable line prize up front, or redraws random reels until the line win passes the
 * payout checks and no active line holds five jackpot symbols. After that, Raffle may overwrite
 * the grid with an admin-unlocked jackpot or bonus, a jackpot whose accumulator reached its stored
 * target, a bonus every 30th round, or a small three-symbol prize. Every placement writes the flat
 * tabela array, and ApplyTable then copies it into Current, which callers read directly or as
 * integers through sResult.
 */
using System;
using System.Collections;

using UnityEngine;

namespace Panico
{
    /// <summary>
    /// A MonoBehaviour, so it lives on a scene object. Its state lasts only as long as the
    /// instance, except the round number and the jackpot targets, which are kept in PlayerPrefs.
    /// </summary>
    public class RafflerPanico : MonoBehaviour
    {
        /// <summary>
        /// The numeric values 0..13 are what sResult exposes. FillRandomTable casts only 0..11, so
        /// Vela and Calice never appear as filler symbols.
        /// </summary>
        public enum Figure
        {
            Abobora,
            Casa,
            Caveira,
            Chapeu,
            Fantasma,
            Frank,
            Mao,
            Marreta,
            Morcego,
            Panico,
            Pirulito,
            Revolver,
            Vela,
            Calice
        }

        /// <summary>
        /// Each entry names a figure and how many of it are placed on one line. ForcePrize pairs
        /// each entry with a payout multiple of LineBet, from 5× for Prize4Pirulito up to 5000× for
        /// Prize4Calice.
        /// </summary>
        private enum Prize
        {
            Prize4Pirulito,
            Prize5Pirulito,
            Prize4Morcego,
            Prize5Morcego,
            Prize4Fantasma,
            Prize5Fantasma,
            Prize4Vela,
            Prize5Vela,
            Prize4Mao,
            Prize5Mao,
            Prize4Chapeu,
            Prize5Chapeu,
            Prize4Casa,
            Prize5Casa,
            Prize4Panico,
            Prize5Panico,
            Prize3Marreta,
            Prize4Marreta,
            Prize3Revolver,
            Prize4Revolver,
            Prize3Calice,
            Prize4Calice
        }

        private const float MaxPercent = 94f;

        /// <summary>
        /// Upper bound for GetRejogo in Raffle's non-RTP bonus check: replay for 800×LineBet must
        /// stay below 70 for the 30th-round bonus to fire.
        /// </summary>
        private const float MaxReplay = 70f;

        /// <summary>
        /// Per-line multipliers indexed by bonus option 0..2, which ForceBonus turns into Caveira,
        /// Frank and Abobora. BonusValue multiplies them by LineBet.
        /// </summary>
        private static readonly int[] BonusLineValues = new int[]{100, 100, 400};

        /// <summary>
        /// Stays true until StartNew or RefillBonusPool first seeds bonusPool.
        /// </summary>
        private bool firstStart = true;

        /// <summary>
        /// Holds the bonus option indices not yet drawn in the current cycle. Seeding removes one
        /// option at once, so a freshly seeded pool holds two.
        /// </summary>
        private ArrayList bonusPool = new ArrayList();

        /// <summary>
        /// Integer copy of the grid in [row, column] order, written by ApplyTable alongside
        /// Current.
        /// </summary>
        private int[,] slots = new int[3, 5];

        /// <summary>
        /// Thirteen paylines, each five tabela indices, where index/3 is the column and index%3 the
        /// row. For example, {1,4,7,10,13} is the middle row and {0,3,7,9,12} runs along the top
        /// but dips to the centre cell. The last four list cells from column 4 back to column 0, so
        /// a three-cell forced prize on them lands on the right-hand columns. A line counts as
        /// active when its index is below SelectedLinesCount.
        /// </summary>
        private int[,] Lines = new int[,]{{1, 4, 7, 10, 13}, {0, 3, 6, 9, 12}, {2, 5, 8, 11, 14}, {0, 3, 7, 9, 12}, {2, 5, 7, 11, 14}, {0, 4, 6, 10, 12}, {2, 4, 6, 10, 14}, {1, 5, 8, 11, 13}, {1, 3, 6, 9, 13}, {13, 9, 7, 3, 1}, {13, 11, 7, 5, 1}, {12, 10, 6, 4, 0}, {14, 10, 8, 4, 2}};

        /// <summary>
        /// Published grid in [row, column] order; StartNew replaces it with a fresh array on every
        /// spin.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Figure[,] current;

        /// <summary>
        /// This class only ever clears it, in StartNew.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool runLuckyWheel;

        /// <summary>
        /// Last bonus option drawn. Seeding and refilling set it, and the 30th-round bonus replaces
        /// it when an affordable option exists.
        /// </summary>
        private int selectedBonus;

        /// <summary>
        /// Once set, the admin jackpot unlock is ignored for the rest of this instance's life, even
        /// if GetDestrava keeps reporting it.
        /// </summary>
        private bool jackpotUnlockUsed;

        /// <summary>
        /// Same one-shot latch for the admin bonus unlock read from GetDestrava2.
        /// </summary>
        private bool bonusUnlockUsed;

        /// <summary>
        /// Counts Raffle calls that reach the end, from 0 up to 99. On the call where it equals 99,
        /// PickFigure uses its reversed symbol order, and the counter then resets to 0. Raffle
        /// calls that return early with a forced prize don't advance it.
        /// </summary>
        private int spinCounter;

        /// <summary>
        /// One random roll per row, overwritten for each column just before PickFigure reads it.
        /// </summary>
        private int[] reelRolls = new int[3];

        /// <summary>
        /// Working grid of 15 cells laid out column by column (index = column*3 + row). Every
        /// placement path writes here, and nothing reaches Current until ApplyTable runs.
        /// </summary>
        private Figure[] tabela = new Figure[15];

        /// <summary>
        /// Every bet, line-count and budget lookup in this class goes through this singleton.
        /// </summary>
        private SlotPlayer MPlayer
        {
            get
            {
                return SlotPlayer.Instance;
            }
        }


        public Figure[,] Current
        {
            get
            {
                return this.current;
            }
            protected set
            {
                this.current = value;
            }
        }

        public bool RunLuckyWheel
        {
            get
            {
                return this.runLuckyWheel;
            }
            protected set
            {
                this.runLuckyWheel = value;
            }
        }

        /// <summary>
        /// The float is truncated to int before the lookup, e.g. 12.9 becomes 12; ForcePrize only
        /// passes whole amounts.
        /// </summary>
        protected float GetPercent(float value)
        {
            return MPlayer.database.getPerce((int)value);
        }

        protected float GetPercentInt(int value = 0)
        {
            return MPlayer.database.getPerce(value);
        }
        /// <summary>
        /// The cast truncates PerceConf, so ForcePrize compares against a whole-number percent.
        /// </summary>
        protected int GetConfiguredPercent()
        {
            return (int)MPlayer.database.PerceConf;
        }

        protected int GetBalance()
        {
            return MPlayer.database.GetSaldo();
        }

        protected float GetReplay(int value = 0)
        {
            return MPlayer.database.GetRejogo(value);
        }


        // Mapeia o valor de destrava para o jackpot que ela paga: 0=Cálice, 1=Revólver, 2=Bomba(Marreta).
        // -1 = destrava desligada ou valor fora do esperado.
        private static int JackpotFromUnlock(int unlock)
        {
            if (unlock == 4) return 0;
            if (unlock == 3) return 1;
            if (unlock == 2) return 2;
            return -1;
        }

    // Acumulado correspondente ao jackpot (0=Cálice, 1=Revólver, 2=Bomba).
    private static int AccumulatorForJackpot(int jackpot)
    {
        // For example, jackpot 0 (Calice) reads accumulator 2, the acum3 fields, and jackpot 2
        // (Marreta) reads accumulator 0, the acum1 fields. Any value other than 0 or 1 maps to 0.
        return jackpot == 0 ? 2 : jackpot == 1 ? 1 : 0;
    }

        // Meta (alvo do acumulado) do jackpot: fica entre 75% da janela e o teto.
        // Sorteado uma vez (PlayerPrefs) e reutilizado enquanto continuar dentro da janela.
    private double GetJackpotTarget(int jackpot)
    {
        Database db = MPlayer.database.dbase;
        int acumuladoId = AccumulatorForJackpot(jackpot);
        // topo is the accumulator's ceiling and ini its starting value, both read from the
        // database for the mapped accumulator.
        double topo = acumuladoId == 0 ? db.acum1max : acumuladoId == 1 ? db.acum2max : db.acum3max;
        double ini  = acumuladoId == 0 ? db.acum1ini : acumuladoId == 1 ? db.acum2ini : db.acum3ini;
        // Returning MaxValue means Raffle's accumulator-reached-target test can never pass for
        // this jackpot.
        if (topo <= 0d) return double.MaxValue; // janela desativada (max = 0)
        // Example: ini 100 and topo 1000 give baseMin = min(120, 900) = 120 and baseMax = 120 +
        // 0.75×880 = 780, so the target falls in [780, 1000]. With ini 1000 and topo 1000, baseMin
        // is 900 and baseMax is 975.
        double baseMin = Math.Min(ini * 1.2, topo * 0.9);
        if (baseMin < 0d) baseMin = 0d;
        double baseMax = baseMin + 0.75 * (topo - baseMin);
        // The key uses the jackpot index, not the accumulator index.
        string chave = "AlvoAcum_Panico_" + jackpot;
        double alvo = UnityEngine.PlayerPrefs.GetFloat(chave, 0f);
        // The default 0 read for a missing key is below baseMax, which forces a first draw. A
        // stored target left outside [baseMax, topo] after the limits change is also redrawn.
        if (alvo < baseMax || alvo > topo)
        {
            // Random.value lies in [0, 1], so the new target lies between baseMax and topo
            // inclusive.
            alvo = baseMax + UnityEngine.Random.value * (topo - baseMax);
            UnityEngine.PlayerPrefs.SetFloat(chave, (float)alvo);
            // Save writes the target out at once, so it survives a restart.
            UnityEngine.PlayerPrefs.Save();
        }
        return alvo;
    }

    // Jackpot pago: zera o alvo anterior e sorteia um novo.
    private void ResetJackpotTarget(int jackpot)
    {
        // After the delete, GetJackpotTarget reads the default 0, which is below baseMax, so it
        // draws and persists a new target immediately.
        UnityEngine.PlayerPrefs.DeleteKey("AlvoAcum_Panico_" + jackpot);
        GetJackpotTarget(jackpot);
    }

        /// <summary>
        /// Entry point for each spin; freeSpin is passed through to Raffle unchanged.
        /// </summary>
        public void StartNew(bool freeSpin)
        {
            // Only the first call seeds the bonus pool, which sets the initial selectedBonus and
            // leaves two options in the pool.
            if (this.firstStart)
            {
                this.bonusPool.AddRange(new int[]
                {
                    0,
                    1,
                    2
                });
                this.firstStart = false;
                int num3 = UnityEngine.Random.Range(0, 3);
                if (num3 > 2)
                {
                    num3 = 2;
                }
                this.selectedBonus = (int)this.bonusPool[num3];
                this.bonusPool.RemoveAt(num3);
            }
            // A new array each spin, so an array taken from the previous spin is no longer written
            // to.
            this.Current = new Figure[3, 5];
            this.RunLuckyWheel = false;
            // The round is incremented before Raffle runs, so Raffle's modulo checks see the new
            // number; the first round ever recorded is 1.
            PlayerPrefs.SetInt("Rodada", PlayerPrefs.GetInt("Rodada", 0) + 1);
            this.Raffle(freeSpin);
        }

        /// <summary>
        /// Returns the figures as their enum integers in [row, column] order, in a new array the
        /// caller may keep.
        /// </summary>
        public int[,] sResult()
        {
            int[,] array = new int[3, 5];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    array[i, j] = (int)this.Current[i, j];
                }
            }
            return array;
        }

        /// <summary>
        /// Same seeding as StartNew: it restores all three options, takes one as selectedBonus and
        /// leaves two. Raffle calls it only when the pool is empty at a 30th-round bonus.
        /// </summary>
        private void RefillBonusPool()
        {
            this.bonusPool.Clear();
            this.bonusPool.AddRange(new int[]
            {
                0,
                1,
                2
            });
            this.firstStart = false;
            int num3 = UnityEngine.Random.Range(0, 3);
            if (num3 > 2)
            {
                num3 = 2;
            }
            this.selectedBonus = (int)this.bonusPool[num3];
            this.bonusPool.RemoveAt(num3);
        }
        private void Raffle(bool freeSpin)
        {
            // The round number StartNew has just incremented.
            int rodada = PlayerPrefs.GetInt("Rodada", 0);
            int win = 0;

            // This fires on multiples of 5 that aren't multiples of 30 (5, 10, 15, 20, 25, 35…).
            // When ForcePrize places a prize, Raffle returns at once, skipping the admin unlocks,
            // the natural jackpot and the spinCounter update.
            if ((MPlayer.database.PrecisaBonus() && (rodada % 5) == 0) && (rodada % 30) != 0) {
                if (ForcePrize()) {
                    Debug.LogError("Forcou Especial");
                    this.ApplyTable();
                    return;
                }
            }
            // Free spins try a forced prize whenever PrecisaBonus holds. If ForcePrize finds
            // nothing affordable, it returns false and the normal draw follows.
            if (MPlayer.database.PrecisaBonus() && freeSpin == true) {
                if (ForcePrize()) {
                    Debug.LogError("Forcou Free");
                    this.ApplyTable();
                    return;
                }
            }

            // The only exit is the break below. Both the continue and a failed final check loop
            // back, so reels are redrawn until one grid passes every check.
            do
            {
                // Each of these five loops fills one column. The offset is column*3 and each row
                // gets its own roll. The roll ranges are 107, 108, 109, 108 and 107, with
                // thresholds to match; for example, column 2's first threshold of 4 gives Calice 4
                // rolls out of 109.
                for (int i = 0; i < 3; i++)
                {
                    this.reelRolls[i] = UnityEngine.Random.Range(0, 107);
                    this.PickFigure(i, 0, 2, 9, 18, 20, 25, 29, 42, 57, 74, 85, 94, 101, 103, 105);
                }
                for (int j = 0; j < 3; j++)
                {
                    this.reelRolls[j] = UnityEngine.Random.Range(0, 108);
                    this.PickFigure(j, 3, 3, 10, 19, 23, 27, 30, 43, 58, 75, 86, 95, 102, 104, 106);
                }
                for (int k = 0; k < 3; k++)
                {
                    this.reelRolls[k] = UnityEngine.Random.Range(0, 109);
                    this.PickFigure(k, 6, 4, 11, 20, 25, 28, 31, 44, 59, 76, 87, 96, 103, 105, 107);
                }
                for (int l = 0; l < 3; l++)
                {
                    this.reelRolls[l] = UnityEngine.Random.Range(0, 108);
                    this.PickFigure(l, 9, 3, 10, 19, 24, 27, 30, 43, 58, 75, 86, 95, 102, 104, 106);
                }
                for (int m = 0; m < 3; m++)
                {
                    this.reelRolls[m] = UnityEngine.Random.Range(0, 107);
                    this.PickFigure(m, 12, 2, 9, 18, 23, 28, 29, 42, 57, 74, 85, 94, 101, 103, 105);
                }
                // Current must be updated before winingTable is built, because the copy below
                // reads Current, not tabela.
                this.ApplyTable();

                // Laid out as [column][row], transposed from Current's [row, column], which is the
                // shape passed to CalculateWinPanico.
                int[][] winingTable = new int[5][];

                int ctr = 0;

                // The foreach only steps through the five slots; assigning elements by index
                // during it is allowed for arrays.
                foreach (int[] line in winingTable)
                {
                    winingTable[ctr] = new int[3];
                    ctr++;
                }

                for (int k = 0; k < 3; k++)
                {
                    for (int l = 0; l < 5; l++)
                    {
                        winingTable[l][k] = (int)this.Current[k, l];
                    }
                }

                win = MPlayer.calc.CalculateWinPanico(winingTable);

                // A win above the total bet is kept only if PodePagarBonus accepts it; a win at or
                // below the total bet skips this check.
                if (win > MPlayer.controls.TotalBet && !MPlayer.database.PodePagarBonus(win))
                {
                    continue;
                }

                // Rejects any grid with five Calice, Revolver or Marreta on an active line, so
                // jackpots come only from the explicit paths below. Rtp.PodePagar receives the win
                // scaled by MoedaDoJogo.
                if (CountJackpotLines(0) == 0 && CountJackpotLines(1) == 0 && CountJackpotLines(2) == 0 && Rtp.PodePagar(win * FT_Database.MoedaDoJogo()))
                {
                    break;
                }
            } while (true);            

            // Destrava (ajuda do admin): paga o jackpot nesta rodada,
            // sobrescrevendo o resultado calculado acima. Dispara uma vez por sessão.
            bool travouAcumulado = false;
            // Destrava: qual jackpot o admin mandou pagar. 0=Cálice, 1=Revólver, 2=Bomba.
            int destravaJackpot = JackpotFromUnlock(MPlayer.database.dbase.GetDestrava());
            // ForceJackpot refills the whole board, discarding the grid the loop accepted. win
            // still holds the loop's value and is not recomputed.
            if (destravaJackpot >= 0 && !jackpotUnlockUsed)
            {
                Debug.LogError("Acumulado destravado pelo administrador — pagando nesta rodada. destrava=" + MPlayer.database.dbase.GetDestrava() + " jackpot=" + destravaJackpot + " valor=" + MPlayer.database.dbase.GetAcumulado(AccumulatorForJackpot(destravaJackpot)));
                ForceJackpot(destravaJackpot);
                jackpotUnlockUsed = true; // sessão atual = dispara uma vez
                travouAcumulado = true;
            }
            // Destrava 2: bonus forcado pelo administrador.
            // Posicoes 1..3 -> Caveira, Frank, Abobora.
            if (!travouAcumulado && !bonusUnlockUsed)
            {
                // Values 0 and below are ignored silently; values above 3 are only logged.
                int d2 = MPlayer.database.dbase.GetDestrava2();
                if (d2 >= 1 && d2 <= 3)
                {
                    Debug.LogError("[destrava2] bonus " + d2 + " forcado pelo administrador");
                    bonusUnlockUsed = true;
                    ForceBonus(d2 - 1);
                    travouAcumulado = true;
                    // Runs only after the admin bonus has actually been forced.
                    TravaBonus.Rearmar(MPlayer.database.dbase, GlobalDatabase.Instance.DeviceID);
                }
                else if (d2 > 3)
                {
                    Debug.LogWarning("[destrava2] bonus " + d2 + " nao existe neste jogo (tem 1..3)");
                }
            }
             // Natural jackpots are checked only on paid spins with no earlier override. The order
             // is Calice, then Revolver, then Marreta, and the break means at most one jackpot is
             // paid per spin.
             if(!travouAcumulado && !freeSpin) {				
				 for(int i = 0; i < 3; i++) {
            // Jackpot natural: se o acumulado atingiu o alvo sorteado, paga e sorteia um novo alvo.
            double acum = MPlayer.database.dbase.GetAcumulado(AccumulatorForJackpot(i));
            // For example, a target of 850 and an accumulator of 860 pays this jackpot.
            if (acum >= GetJackpotTarget(i)) {
                Debug.LogError("Acumulado natural no ponto: jId=" + i + " pote=" + acum);
                ForceJackpot(i);
                // The target is reset right after forcing, so the next comparison for this jackpot
                // uses a freshly drawn target.
                ResetJackpotTarget(i);
                travouAcumulado = true;
				break;
                }
				}
             }
             // The forced bonus needs a multiple-of-30 round, a paid spin and no earlier override.
             // With Rtp on, it checks the budget for 100×LineBet. Otherwise the percent for
             // 800×LineBet must be at most PerceConf and the replay for that amount must be below
             // MaxReplay.
             if ((Rtp.Ligado ? MPlayer.database.PodePagarBonus(100 * MPlayer.controls.LineBet) : MPlayer.database.getPerce(800 * MPlayer.controls.LineBet) <= MPlayer.database.PerceConf && MPlayer.database.GetRejogo(800 * MPlayer.controls.LineBet) < MaxReplay) && !travouAcumulado && (rodada % 30) == 0 && !freeSpin)
			{
				Debug.LogError("Bonus forcado");
				// The pool is refilled before filtering, so an empty pool never on its own stops
				// the bonus.
				if (this.bonusPool.Count == 0)
				{
					this.RefillBonusPool();
				}
				// so bonus cabiveis no orcamento atual; sem opcao cabivel, nao forca.
				ArrayList cabiveis = new ArrayList();
				// Keeps only options whose BonusValue passes PodePagarBonus; with LineBet 1 those
				// values are 100, 100 and 400.
				foreach (int bonus in this.bonusPool)
				{
					if (this.CanPayBonus(bonus)) cabiveis.Add(bonus);
				}
				if (cabiveis.Count == 0)
				{
					Debug.LogError("[BONUS] nenhum bonus cabe no orcamento agora");
				}
				else
				{
					// Picks uniformly among the affordable options and removes the pick from the
					// pool, so it won't come up again until a refill. When nothing is affordable,
					// both the pool and selectedBonus are left as they were.
					this.selectedBonus = (int)cabiveis[UnityEngine.Random.Range(0, cabiveis.Count)];
					this.bonusPool.Remove(this.selectedBonus);
					Debug.LogError("[BONUS] saiu bonus " + this.selectedBonus + " valor=" + this.BonusValue(this.selectedBonus));
					this.ForceBonus(this.selectedBonus);
				}
			}
            else if (MPlayer.database.PodePagarBonus(10 * MPlayer.controls.LineBet) && !travouAcumulado && UnityEngine.Random.Range(0, 100) > 70 && win == 0 && (rodada % 3) == 0)
			{
				// This is an else branch, so it is tried only when the bonus condition as a whole
				// is false; a 30th round where no bonus was affordable still gets no small prize.
				// It also needs win == 0, a round divisible by 3, a random draw of 71..99 (29
				// chances in 100), and room in the budget for 10×LineBet.
				this.ForceSmallPrize();
			}
            // Needed because the override paths above write only to tabela.
            this.ApplyTable();
            // The counter climbs to 99 and the following call resets it, so one completed Raffle
            // call in every hundred draws with the reversed order.
            if (this.spinCounter < 99)
            {
                this.spinCounter++;
                return;
            }
            this.spinCounter = 0;
        }

        /// <summary>
        /// Maps tabela[column*3 + row] to Current[row, column] and to slots, e.g. tabela[7] goes to
        /// Current[1, 2], the centre cell.
        /// </summary>
        private void ApplyTable()
		{
            this.Current[0, 0] = this.tabela[0];
            this.Current[1, 0] = this.tabela[1];
            this.Current[2, 0] = this.tabela[2];
            this.Current[0, 1] = this.tabela[3];
            this.Current[1, 1] = this.tabela[4];
            this.Current[2, 1] = this.tabela[5];
            this.Current[0, 2] = this.tabela[6];
            this.Current[1, 2] = this.tabela[7];
            this.Current[2, 2] = this.tabela[8];
            this.Current[0, 3] = this.tabela[9];
            this.Current[1, 3] = this.tabela[10];
            this.Current[2, 3] = this.tabela[11];
            this.Current[0, 4] = this.tabela[12];
            this.Current[1, 4] = this.tabela[13];
            this.Current[2, 4] = this.tabela[14];

            this.slots[0, 0] = (int)this.tabela[0];
            this.slots[1, 0] = (int)this.tabela[1];
            this.slots[2, 0] = (int)this.tabela[2];
            this.slots[0, 1] = (int)this.tabela[3];
            this.slots[1, 1] = (int)this.tabela[4];
            this.slots[2, 1] = (int)this.tabela[5];
            this.slots[0, 2] = (int)this.tabela[6];
            this.slots[1, 2] = (int)this.tabela[7];
            this.slots[2, 2] = (int)this.tabela[8];
            this.slots[0, 3] = (int)this.tabela[9];
            this.slots[1, 3] = (int)this.tabela[10];
            this.slots[2, 3] = (int)this.tabela[11];
            this.slots[0, 4] = (int)this.tabela[12];
            this.slots[1, 4] = (int)this.tabela[13];
            this.slots[2, 4] = (int)this.tabela[14];
        }

        /// <summary>
        /// The thresholds ascend, and the first one above the roll decides the figure. In normal
        /// mode, column 0 with roll 50 skips every band below 42 and lands under 57 as Casa.
        /// </summary>
        private void PickFigure(int row, int offset, int t1, int t2, int t3, int t4, int t5, int t6, int t7, int t8, int t9, int t10, int t11, int t12, int t13, int t14)
        {
            // spinCounter doesn't change during the redraw loop, so every redraw in a given Raffle
            // call uses the same mode.
            if (this.spinCounter < 99)
            {
                if (this.reelRolls[row] < t1)
                {
                    this.tabela[row + offset] = Figure.Calice;
                    return;
                }
                if (this.reelRolls[row] < t2)
                {
                    this.tabela[row + offset] = Figure.Revolver;
                    return;
                }
                if (this.reelRolls[row] < t3)
                {
                    this.tabela[row + offset] = Figure.Marreta;
                    return;
                }
                if (this.reelRolls[row] < t4)
                {
                    this.tabela[row + offset] = Figure.Caveira;
                    return;
                }
                if (this.reelRolls[row] < t5)
                {
                    this.tabela[row + offset] = Figure.Frank;
                    return;
                }
                if (this.reelRolls[row] < t6)
                {
                    this.tabela[row + offset] = Figure.Abobora;
                    return;
                }
                if (this.reelRolls[row] < t7)
                {
                    this.tabela[row + offset] = Figure.Panico;
                    return;
                }
                if (this.reelRolls[row] < t8)
                {
                    this.tabela[row + offset] = Figure.Casa;
                    return;
                }
                if (this.reelRolls[row] < t9)
                {
                    this.tabela[row + offset] = Figure.Chapeu;
                    return;
                }
                if (this.reelRolls[row] < t10)
                {
                    this.tabela[row + offset] = Figure.Mao;
                    return;
                }
                if (this.reelRolls[row] < t11)
                {
                    this.tabela[row + offset] = Figure.Vela;
                    return;
                }
                if (this.reelRolls[row] < t12)
                {
                    this.tabela[row + offset] = Figure.Fantasma;
                    return;
                }
                if (this.reelRolls[row] < t13)
                {
                    this.tabela[row + offset] = Figure.Morcego;
                    return;
                }
                if (this.reelRolls[row] < t14)
                {
                    this.tabela[row + offset] = Figure.Pirulito;
                    return;
                }
                // Rolls at or above t14 become Pirulito too; in column 0 those are 105 and 106.
                this.tabela[row + offset] = Figure.Pirulito;
            }
            else
            {
                // Reversed mode keeps the same bands with the figure order flipped, so column 0
                // with roll 50 lands under 57 as Panico, and the band below t14 becomes Calice.
                if (this.reelRolls[row] < t1)
                {
                    this.tabela[row + offset] = Figure.Pirulito;
                    return;
                }
                if (this.reelRolls[row] < t2)
                {
                    this.tabela[row + offset] = Figure.Morcego;
                    return;
                }
                if (this.reelRolls[row] < t3)
                {
                    this.tabela[row + offset] = Figure.Fantasma;
                    return;
                }
                if (this.reelRolls[row] < t4)
                {
                    this.tabela[row + offset] = Figure.Vela;
                    return;
                }
                if (this.reelRolls[row] < t5)
                {
                    this.tabela[row + offset] = Figure.Mao;
                    return;
                }
                if (this.reelRolls[row] < t6)
                {
                    this.tabela[row + offset] = Figure.Chapeu;
                    return;
                }
                if (this.reelRolls[row] < t7)
                {
                    this.tabela[row + offset] = Figure.Casa;
                    return;
                }
                if (this.reelRolls[row] < t8)
                {
                    this.tabela[row + offset] = Figure.Panico;
                    return;
                }
                if (this.reelRolls[row] < t9)
                {
                    this.tabela[row + offset] = Figure.Abobora;
                    return;
                }
                if (this.reelRolls[row] < t10)
                {
                    this.tabela[row + offset] = Figure.Frank;
                    return;
                }
                if (this.reelRolls[row] < t11)
                {
                    this.tabela[row + offset] = Figure.Caveira;
                    return;
                }
                if (this.reelRolls[row] < t12)
                {
                    this.tabela[row + offset] = Figure.Marreta;
                    return;
                }
                if (this.reelRolls[row] < t13)
                {
                    this.tabela[row + offset] = Figure.Revolver;
                    return;
                }
                if (this.reelRolls[row] < t14)
                {
                    this.tabela[row + offset] = Figure.Calice;
                    return;
                }
                this.tabela[row + offset] = Figure.Pirulito;
            }
        }


        private void PickFigureAlt(int row, int offset, int t1, int t2, int t3, int t4, int t5, int t6, int t7, int t8, int t9, int t10, int t11, int t12, int t13, int t14)
        {
            if (this.spinCounter < 99)
            {
                if (this.reelRolls[row] < t1)
                {
                    this.tabela[row + offset] = Figure.Calice;
                    return;
                }
                if (this.reelRolls[row] < t2)
                {
                    this.tabela[row + offset] = Figure.Revolver;
                    return;
                }
                if (this.reelRolls[row] < t3)
                {
                    this.tabela[row + offset] = Figure.Marreta;
                    return;
                }
                if (this.reelRolls[row] < t4)
                {
                    this.tabela[row + offset] = Figure.Panico;
                    return;
                }
                if (this.reelRolls[row] < t5)
                {
                    this.tabela[row + offset] = Figure.Caveira;
                    return;
                }
                if (this.reelRolls[row] < t6)
                {
                    this.tabela[row + offset] = Figure.Frank;
                    return;
                }
                if (this.reelRolls[row] < t7)
                {
                    this.tabela[row + offset] = Figure.Abobora;
                    return;
                }
                if (this.reelRolls[row] < t8)
                {
                    this.tabela[row + offset] = Figure.Casa;
                    return;
                }
                if (this.reelRolls[row] < t9)
                {
                    this.tabela[row + offset] = Figure.Chapeu;
                    return;
                }
                if (this.reelRolls[row] < t10)
                {
                    this.tabela[row + offset] = Figure.Mao;
                    return;
                }
                if (this.reelRolls[row] < t11)
                {
                    this.tabela[row + offset] = Figure.Vela;
                    return;
                }
                if (this.reelRolls[row] < t12)
                {
                    this.tabela[row + offset] = Figure.Fantasma;
                    return;
                }
                if (this.reelRolls[row] < t13)
                {
                    this.tabela[row + offset] = Figure.Morcego;
                    return;
                }
                if (this.reelRolls[row] < t14)
                {
                    this.tabela[row + offset] = Figure.Pirulito;
                    return;
                }
            }
            else
            {
                if (this.reelRolls[row] < t1)
                {
                    this.tabela[row + offset] = Figure.Calice;
                    return;
                }
                if (this.reelRolls[row] < t2)
                {
                    this.tabela[row + offset] = Figure.Revolver;
                    return;
                }
                if (this.reelRolls[row] < t3)
                {
                    this.tabela[row + offset] = Figure.Marreta;
                    return;
                }
                if (this.reelRolls[row] < t4)
                {
                    this.tabela[row + offset] = Figure.Panico;
                    return;
                }
                if (this.reelRolls[row] < t5)
                {
                    this.tabela[row + offset] = Figure.Caveira;
                    return;
                }
                if (this.reelRolls[row] < t6)
                {
                    this.tabela[row + offset] = Figure.Frank;
                    return;
                }
                if (this.reelRolls[row] < t7)
                {
                    this.tabela[row + offset] = Figure.Abobora;
                    return;
                }
                if (this.reelRolls[row] < t8)
                {
                    this.tabela[row + offset] = Figure.Mao;
                    return;
                }
                if (this.reelRolls[row] < t9)
                {
                    this.tabela[row + offset] = Figure.Chapeu;
                    return;
                }
                if (this.reelRolls[row] < t10)
                {
                    this.tabela[row + offset] = Figure.Casa;
                    return;
                }
                if (this.reelRolls[row] < t11)
                {
                    this.tabela[row + offset] = Figure.Panico;
                    return;
                }
                if (this.reelRolls[row] < t12)
                {
                    this.tabela[row + offset] = Figure.Abobora;
                    return;
                }
                if (this.reelRolls[row] < t13)
                {
                    this.tabela[row + offset] = Figure.Frank;
                    return;
                }
                if (this.reelRolls[row] < t14)
                {
                    this.tabela[row + offset] = Figure.Caveira;
                }
            }
        }

        /// <summary>
        /// Picks a random active line, refills the board without the prize figure, then writes
        /// count cells from the start of that line's index list. Any count other than 3 or 4 fills
        /// all five cells. The resulting win is not recalculated here.
        /// </summary>
        private void PlaceLinePrize(Figure figure, int count)
        {
            int num = UnityEngine.Random.Range(0, this.MPlayer.controls.SelectedLinesCount);
            this.FillRandomTable(figure);
            if (count == 3)
            {
                this.tabela[this.Lines[num, 0]] = figure;
                this.tabela[this.Lines[num, 1]] = figure;
                this.tabela[this.Lines[num, 2]] = figure;
                return;
            }
            if (count == 4)
            {
                this.tabela[this.Lines[num, 0]] = figure;
                this.tabela[this.Lines[num, 1]] = figure;
                this.tabela[this.Lines[num, 2]] = figure;
                this.tabela[this.Lines[num, 3]] = figure;
                return;
            }
            this.tabela[this.Lines[num, 0]] = figure;
            this.tabela[this.Lines[num, 1]] = figure;
            this.tabela[this.Lines[num, 2]] = figure;
            this.tabela[this.Lines[num, 3]] = figure;
            this.tabela[this.Lines[num, 4]] = figure;
        }

        /// <summary>
        /// Each of the 22 prizes is paired with an amount equal to a multiple of LineBet. With Rtp
        /// on, a prize is a candidate when PodePagarBonus accepts its amount; otherwise GetPercent
        /// for that amount must be strictly below the configured percent. Returns true after
        /// placing one candidate, and false with tabela untouched when there are no candidates.
        /// </summary>
        private bool ForcePrize()
        {
            ArrayList arrayList = new ArrayList();
            // Example: LineBet 2 gives d5 = 10 for Prize4Pirulito and d5000t = 10000 for
            // Prize4Calice. Names with a t suffix repeat a multiple used by an earlier name.
            int d5 = 5 * MPlayer.controls.LineBet;
            int d20 = 20 * MPlayer.controls.LineBet;
            int d10 = 10 * MPlayer.controls.LineBet;
            int d50 = 50 * MPlayer.controls.LineBet;
            int d20t = 20 * MPlayer.controls.LineBet;
            int d100 = 100 * MPlayer.controls.LineBet;
            int d30 = 30 * MPlayer.controls.LineBet;
            int d150 = 150 * MPlayer.controls.LineBet;
            int d50t = 50 * MPlayer.controls.LineBet;
            int d300 = 300 * MPlayer.controls.LineBet;
            int d70 = 70 * MPlayer.controls.LineBet;
            int d500 = 500 * MPlayer.controls.LineBet;
            int d100t = 100 * MPlayer.controls.LineBet;
            int d1000 = 1000 * MPlayer.controls.LineBet;
            int d500t = 500 * MPlayer.controls.LineBet;
            int d5000 = 5000 * MPlayer.controls.LineBet;
            int d1000t = 1000 * MPlayer.controls.LineBet;
            int d1500 = 1500 * MPlayer.controls.LineBet;
            int d1250 = 1250 * MPlayer.controls.LineBet;
            int d2500 = 2500 * MPlayer.controls.LineBet;
            int d2500t = 2500 * MPlayer.controls.LineBet;
            int d5000t = 5000 * MPlayer.controls.LineBet;

            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d5) : GetPercent(d5) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize4Pirulito);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d20) : GetPercent(d20) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize5Pirulito);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d10) : GetPercent(d10) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize4Morcego);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d50) : GetPercent(d50) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize5Morcego);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d20t) : GetPercent(d20t) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize4Fantasma);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d100) : GetPercent(d100) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize5Fantasma);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d30) : GetPercent(d30) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize4Vela);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d150) : GetPercent(d150) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize5Vela);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d50t) : GetPercent(d50t) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize4Mao);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d300) : GetPercent(d300) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize5Mao);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d70) : GetPercent(d70) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize4Chapeu);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d500) : GetPercent(d500) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize5Chapeu);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d100t) : GetPercent(d100t) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize4Casa);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d1000) : GetPercent(d1000) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize5Casa);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d500t) : GetPercent(d500t) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize4Panico);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d5000) : GetPercent(d5000) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize5Panico);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d1000t) : GetPercent(d1000t) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize3Marreta);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d1500) : GetPercent(d1500) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize4Marreta);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d1250) : GetPercent(d1250) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize3Revolver);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d2500) : GetPercent(d2500) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize4Revolver);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d2500t) : GetPercent(d2500t) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize3Calice);
            }
            if (Rtp.Ligado ? MPlayer.database.PodePagarBonus(d5000t) : GetPercent(d5000t) < GetConfiguredPercent())
            {
                arrayList.Add(Prize.Prize4Calice);
            }
            // With an empty list, nothing is placed and the method falls through to return false.
            if (arrayList.Count > 0)
            {
                // The pick is uniform, so once a cheap prize and an expensive prize both fit, each
                // is equally likely.
                int index = UnityEngine.Random.Range(0, arrayList.Count);
                if ((Prize)arrayList[index] == Prize.Prize4Pirulito)
                {
                    this.PlaceLinePrize(Figure.Pirulito, 4);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize5Pirulito)
                {
                    this.PlaceLinePrize(Figure.Pirulito, 5);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize4Morcego)
                {
                    this.PlaceLinePrize(Figure.Morcego, 4);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize5Morcego)
                {
                    this.PlaceLinePrize(Figure.Morcego, 5);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize4Fantasma)
                {
                    this.PlaceLinePrize(Figure.Fantasma, 4);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize5Fantasma)
                {
                    this.PlaceLinePrize(Figure.Fantasma, 5);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize4Vela)
                {
                    this.PlaceLinePrize(Figure.Vela, 4);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize5Vela)
                {
                    this.PlaceLinePrize(Figure.Vela, 5);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize4Mao)
                {
                    this.PlaceLinePrize(Figure.Mao, 4);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize5Mao)
                {
                    this.PlaceLinePrize(Figure.Mao, 5);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize4Chapeu)
                {
                    this.PlaceLinePrize(Figure.Chapeu, 4);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize5Chapeu)
                {
                    this.PlaceLinePrize(Figure.Chapeu, 5);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize4Casa)
                {
                    this.PlaceLinePrize(Figure.Casa, 4);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize5Casa)
                {
                    this.PlaceLinePrize(Figure.Casa, 5);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize4Panico)
                {
                    this.PlaceLinePrize(Figure.Panico, 4);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize5Panico)
                {
                    this.PlaceLinePrize(Figure.Panico, 5);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize3Marreta)
                {
                    this.PlaceLinePrize(Figure.Marreta, 3);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize4Marreta)
                {
                    this.PlaceLinePrize(Figure.Marreta, 4);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize3Revolver)
                {
                    this.PlaceLinePrize(Figure.Revolver, 3);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize4Revolver)
                {
                    this.PlaceLinePrize(Figure.Revolver, 4);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize3Calice)
                {
                    this.PlaceLinePrize(Figure.Calice, 3);
                    return true;
                }
                if ((Prize)arrayList[index] == Prize.Prize4Calice)
                {
                    this.PlaceLinePrize(Figure.Calice, 4);
                    return true;
                }
            }
            return false;
        }

        // valor do bonus por linha, no formato que PodePagarBonus espera
        private int BonusValue(int index)
        {
            // For example, option 2 with LineBet 5 gives 400×5 = 2000. An index outside 0..2
            // throws.
            return BonusLineValues[index] * MPlayer.controls.LineBet;
        }

        private bool CanPayBonus(int index)
        {
            return MPlayer.database.PodePagarBonus(BonusValue(index));
        }

        private void ForceBonus(int option)
        {
            // forca um bonus: 0 -> Caveira, 1 -> Frank, outro -> Abobora.
            Figure fig;
            if (option == 0) fig = Figure.Caveira;
            else if (option == 1) fig = Figure.Frank;
            else fig = Figure.Abobora;
            int rand = UnityEngine.Random.Range(0, this.MPlayer.controls.SelectedLinesCount);
            this.FillRandomTable(fig);
            for (int i2 = 0; i2 < 3; i2++)
            {
                this.tabela[this.Lines[rand, i2]] = fig;
            }
        }

        private void ForceSmallPrize()
        {
            Figure fig;
            // Range(0, 5) yields 0..4, selecting Pirulito, Morcego, Fantasma, Vela or Mao.
            int num = UnityEngine.Random.Range(0, 5);
            if (num > 5)
            {
                num = 5;
            }
            if (num == 0)
            {
                fig = Figure.Pirulito;
            }
            else if (num == 1)
            {
                fig = Figure.Morcego;
            }
            else if (num == 2)
            {
                fig = Figure.Fantasma;
            }
            else if (num == 3)
            {
                fig = Figure.Vela;
            }
            else if (num == 4)
            {
                fig = Figure.Mao;
            }
            else
            {
                fig = Figure.Chapeu;
            }
            // Chooses among the first eight line patterns, whatever SelectedLinesCount is.
            int rand = UnityEngine.Random.Range(0, 8);
            this.FillRandomTable(fig);
            for (int i2 = 0; i2 < 3; i2++)
            {
                this.tabela[this.Lines[rand, i2]] = fig;
            }
        }

        private void ForceJackpot(int jackpot)
        {
            // Monta uma tela de jackpot: 0 o Calice, 1 o Revolver, 2 a Marreta.
            // Escolhe uma linha ativa e preenche suas 5 posicoes com o icone do jackpot.
            Figure fig;
            if (jackpot == 0)
            {
                fig = Figure.Calice;
            }
            else if (jackpot == 1)
            {
                fig = Figure.Revolver;
            }
            else
            {
                fig = Figure.Marreta;
            }
            // All five cells of an active line get the jackpot figure. The redraw loop's
            // CountJackpotLines check has already run by this point, so nothing rejects this grid.
            int rand = UnityEngine.Random.Range(0, this.MPlayer.controls.SelectedLinesCount);
            this.FillRandomTable(fig);
            for (int i2 = 0; i2 < 5; i2++)
            {
                this.tabela[this.Lines[rand, i2]] = fig;
            }
        }

        /// <summary>
        /// Returns how many active lines hold five of the jackpot's figure (Calice for 0, Revolver
        /// for 1, Marreta otherwise).
        /// </summary>
        private int CountJackpotLines(int jackpot)
        {
            int result = 0;

            Figure Winninglot;

            if (jackpot == 0)
            {
                Winninglot = Figure.Calice;
            }
            else if (jackpot == 1)
            {
                Winninglot = Figure.Revolver;
            }
            else
            {
                Winninglot = Figure.Marreta;
            }

            for (int l = 0; l < 13; l++)
            {
                int num2 = 0;
                for (int k = 0; k < 5; k++)
                {
                    if (tabela[Lines[l, k]] == Winninglot)
                    {
                        // Matches on inactive lines never add to num2, so those lines can never
                        // count.
                        if (MPlayer.controls.SelectedLinesCount >= (l + 1))
                        {
                            num2++;
                        }
                    }
                }
                if (num2 >= 5)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Fills all 15 cells with figures other than excluded, using each at most twice. The pool
        /// holds figures 0..11 minus excluded, plus four random extra copies, and cells are drawn
        /// from it without replacement.
        /// </summary>
        private void FillRandomTable(Figure excluded)
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < 12; i++)
            {
                arrayList.Add((Figure)i);
            }
            // When excluded is outside 0..11, such as Calice, nothing is removed: 12 + 4 = 16
            // entries, leaving one undrawn.
            arrayList.Remove(excluded);
            ArrayList arrayList2 = new ArrayList(arrayList);
            // Trims the copy to four figures, chosen at random, which become the duplicates.
            while (arrayList2.Count > 4)
            {
                int index = UnityEngine.Random.Range(0, arrayList2.Count);
                arrayList2.RemoveAt(index);
            }
            arrayList.AddRange(arrayList2);
            // Example with Pirulito excluded: 11 + 4 = 15 entries, so all 15 are consumed, one per
            // cell.
            for (int i = 0; i < 15; i++)
            {
                int index2 = UnityEngine.Random.Range(0, arrayList.Count);
                Figure figure = (Figure)arrayList[index2];
                this.tabela[i] = figure;
                arrayList.RemoveAt(index2);
            }
        }
    }
}
