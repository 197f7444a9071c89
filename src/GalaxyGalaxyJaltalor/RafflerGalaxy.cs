/*
 * Draws one 3×5 slot grid per spin and scores it. StartNew bumps the persisted "Rodada" counter
 * and calls Raffle. Raffle keeps redrawing the flat tabela array cell by cell through PickFigure
 * until the CalculateWin payout passes the database percentage and replay checks and no
 * five-Foguete line appears. Raffle may then lay a forced jackpot, bonus or small prize over
 * tabela. ApplyTable copies tabela into Current and slots, which GetLineFigures and sResult read.
 * tabela is column-major (index = column × 3 + row), and Lines stores its paylines as such
 * indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Jaltalor;
using UnityEngine;

namespace GalaxyGalaxyJaltalor
{
	public class RafflerGalaxy : MonoBehaviour
	{
		/// <summary>
		/// Figure values double as payTable keys and as the ints compared in CalculateWin and
		/// CountMatches, so renumbering them changes scoring.
		/// </summary>
		public enum Figure
		{
			Foguete = 0,
			Alien1 = 1,
			Alien2 = 2,
			Alien3 = 3,
			Planeta = 4,
			Cometa = 5,
			Bonus1 = 6,
			Bonus2 = 7,
			FreePlay = 8,
			Wild = 9
		}

		private enum PrizeType
		{
			Prize4Pirulito = 0,
			Prize5Pirulito = 1,
			Prize4FreePlay = 2,
			Prize5FreePlay = 3,
			Prize4Planeta = 4,
			Prize5Planeta = 5,
			Prize4Vela = 6,
			Prize5Vela = 7,
			Prize4Bonus1 = 8,
			Prize5Bonus1 = 9,
			Prize4Alien3 = 10,
			Prize5Alien3 = 11,
			Prize4Alien1 = 12,
			Prize5Alien1 = 13,
			Prize4Wild = 14,
			Prize5Wild = 15,
			Prize3Bonus2 = 16,
			Prize4Bonus2 = 17,
			Prize3Revolver = 18,
			Prize4Revolver = 19,
			Prize3Calice = 20,
			Prize4Calice = 21
		}

		public LinesController GameLines;

		private const float UpperPercent = 94f;

		private const float LowerPercent = 70f;

		/// <summary>
		/// Per-figure payout for a run of 3, 4 and 5 matching figures, keyed by Figure value;
		/// Bonus1, Bonus2 and FreePlay pay the same for any run length, and CalculateWin multiplies
		/// the sum by LineBet.
		/// </summary>
		private Dictionary<int, int[]> payTable = new Dictionary<int, int[]>
		{
			{
				0,
				new int[3] { 3, 4, 5 }
			},
			{
				1,
				new int[3] { 3, 4, 5 }
			},
			{
				2,
				new int[3] { 3, 4, 5 }
			},
			{
				3,
				new int[3] { 3, 4, 5 }
			},
			{
				4,
				new int[3] { 3, 4, 5 }
			},
			{
				5,
				new int[3] { 3, 4, 5 }
			},
			{
				6,
				new int[3] { 12000, 12000, 12000 }
			},
			{
				7,
				new int[3] { 36000, 36000, 36000 }
			},
			{
				8,
				new int[3] { 2000, 2000, 2000 }
			},
			{
				9,
				new int[3] { 3, 4, 5 }
			}
		};

		private int[] line1Figures;

		private int[] line2Figures;

		private int[] line3Figures;

		private int[] line4Figures;

		private int[] line5Figures;

		private int[] line6Figures;

		private int[] line7Figures;

		private int[] line8Figures;

		private int[] line9Figures;

		private int[] line10Figures;

		private int[] line11Figures;

		private int[] line12Figures;

		private int[] line13Figures;

		private int[] line14Figures;

		private int[] line15Figures;

		private int[] line16Figures;

		private int[] line17Figures;

		private int[] line18Figures;

		private int[] line19Figures;

		private int[] line20Figures;

		/// <summary>
		/// Visible grid indexed [row, column], rebuilt by ApplyTable from tabela.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private Figure[,] current;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool runLuckyWheel;

		/// <summary>
		/// Bonus id (0, 1 or 2) that the periodic forced bonus hands to ForceBonus, drawn from
		/// bonusPool.
		/// </summary>
		private int nextBonus;

		/// <summary>
		/// True until StartNew or ResetBonusPool first fills bonusPool.
		/// </summary>
		private bool firstRound = true;

		private const int MaxExtraFigures = 4;

		/// <summary>
		/// Set once the administrator jackpot unlock has paid, so this instance pays it a single
		/// time.
		/// </summary>
		private bool jackpotUnlockPaid;

		/// <summary>
		/// Keeps the "bet does not qualify" warning to one log line per instance.
		/// </summary>
		private bool jackpotUnlockWarned;

		/// <summary>
		/// Set after the first destrava2 bonus is forced; later destrava2 values are ignored by
		/// this instance.
		/// </summary>
		private bool bonusUnlockUsed;

		/// <summary>
		/// Bonus ids not yet used by the periodic forced bonus, drawn without replacement until
		/// empty, then refilled by ResetBonusPool.
		/// </summary>
		private ArrayList bonusPool = new ArrayList();

		/// <summary>
		/// Set by StartNew and applied to the CalculateWin result inside Raffle before the limit
		/// checks.
		/// </summary>
		private int roundMultiplier = 1;

		/// <summary>
		/// Integer copy of Current, kept in step by ApplyTable.
		/// </summary>
		private int[,] slots;

		/// <summary>
		/// Twenty paylines, each holding five tabela indexes, one per column.
		/// </summary>
		private int[,] Lines;

		/// <summary>
		/// Counts raffles from 0 to 99; when it reads 99 PickFigure uses its alternate mapping and
		/// Raffle then resets it to 0, so every hundredth raffle uses that mapping.
		/// </summary>
		private int spinCounter;

		/// <summary>
		/// Random roll per row for the column being drawn, overwritten for each column.
		/// </summary>
		private int[] reelRolls = new int[3];

		/// <summary>
		/// Working grid of 15 figures in column-major order; PickFigure and the Force methods write
		/// here and ApplyTable publishes it.
		/// </summary>
		private Figure[] tabela;

		public Figure[,] Current
		{
			get
			{
				return current;
			}
			protected set
			{
				current = value;
			}
		}

		/// <summary>
		/// Every database and controls read goes through the SlotPlayer singleton, so it must exist
		/// before any spin.
		/// </summary>
		private SlotPlayer MPlayer
		{
			get
			{
				return SlotPlayer.Instance;
			}
		}

		public bool RunLuckyWheel
		{
			get
			{
				return runLuckyWheel;
			}
			protected set
			{
				runLuckyWheel = value;
			}
		}

		public RafflerGalaxy()
		{
			slots = new int[3, 5];
			// Each row is one payline as tabela indexes; the first, {1, 4, 7, 10, 13}, is row 1 of
			// every column because index = column × 3 + row.
			Lines = new int[20, 5]
			{
				{ 1, 4, 7, 10, 13 },
				{ 0, 3, 6, 9, 12 },
				{ 2, 5, 8, 11, 14 },
				{ 0, 4, 8, 10, 12 },
				{ 2, 4, 6, 10, 14 },
				{ 0, 3, 7, 9, 12 },
				{ 2, 5, 7, 11, 14 },
				{ 1, 5, 8, 11, 13 },
				{ 1, 3, 6, 9, 13 },
				{ 0, 3, 7, 11, 14 },
				{ 2, 5, 7, 9, 12 },
				{ 0, 4, 7, 10, 12 },
				{ 2, 4, 7, 10, 14 },
				{ 1, 4, 6, 10, 13 },
				{ 1, 4, 8, 10, 13 },
				{ 1, 3, 7, 9, 13 },
				{ 1, 5, 7, 11, 13 },
				{ 0, 4, 6, 10, 12 },
				{ 2, 4, 8, 10, 14 },
				{ 0, 4, 6, 10, 12 }
			};
			reelRolls = new int[3];
			tabela = new Figure[15];
		}

		/// <summary>
		/// The cast truncates toward zero, so 2.9 queries getPerce(2).
		/// </summary>
		protected float GetPercentFromFloat(float value)
		{
			return MPlayer.database.getPerce((int)value);
		}

		protected float GetPercent(int value = 0)
		{
			return MPlayer.database.getPerce(value);
		}

		protected int GetPercentConfig()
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

		/// <summary>
		/// Prepares bonusPool on the very first call, clears the grid and the lucky-wheel flag,
		/// bumps the round counter, then draws. skipBonus only suppresses the periodic forced bonus
		/// in Raffle.
		/// </summary>
		public void StartNew(bool skipBonus, int multiplier)
		{
			roundMultiplier = multiplier;
			if (firstRound)
			{
				bonusPool.AddRange(new int[3] { 0, 1, 2 });
				firstRound = false;
				// Integer Random.Range excludes its upper bound, so pick is 0, 1 or 2.
				int pick = UnityEngine.Random.Range(0, 3);
				if (pick > 2)
				{
					pick = 2;
				}
				nextBonus = (int)bonusPool[pick];
				bonusPool.RemoveAt(pick);
			}
			Current = new Figure[3, 5];
			RunLuckyWheel = false;
			// Must come before Raffle, which reads this counter to decide the every-3rd, 30th and
			// 70th round forcing.
			PlayerPrefs.SetInt("Rodada", PlayerPrefs.GetInt("Rodada", 0) + 1);
			Raffle(skipBonus);
		}

		/// <summary>
		/// Returns a fresh int copy of Current in [row, column] order; changing it leaves the grid
		/// untouched.
		/// </summary>
		public int[,] sResult()
		{
			int[,] result = new int[3, 5];
			for (int row = 0; row < 3; row++)
			{
				for (int col = 0; col < 5; col++)
				{
					result[row, col] = (int)Current[row, col];
				}
			}
			return result;
		}

		/// <summary>
		/// For column c, takes the row stored in Spos of the line's c-th rayCaster, so scoring
		/// follows the scene's LinesController lines rather than the Lines table.
		/// </summary>
		private int[] GetLineFigures(int line)
		{
			return new int[5]
			{
				(int)Current[GameLines.Lines[line].rayCasters[0].Spos, 0],
				(int)Current[GameLines.Lines[line].rayCasters[1].Spos, 1],
				(int)Current[GameLines.Lines[line].rayCasters[2].Spos, 2],
				(int)Current[GameLines.Lines[line].rayCasters[3].Spos, 3],
				(int)Current[GameLines.Lines[line].rayCasters[4].Spos, 4]
			};
		}

		public int CalculateWin(int[][] reels)
		{
			int bonus1Count = 0;
			int bonus2Count = 0;
			for (int col = 0; col < 5; col++)
			{
				for (int row = 0; row < 3; row++)
				{
					if (reels[col][row] == 7)
					{
						bonus2Count++;
					}
					if (reels[col][row] == 6)
					{
						bonus1Count++;
					}
				}
			}
			int total = 0;
			// More than 4 means at least five of the 15 cells.
			if (bonus1Count > 4)
			{
				total += 12000;
			}
			if (bonus2Count > 4)
			{
				total += 36000;
			}
			// All 20 lines are read even when fewer are selected; only selected ones are added
			// below.
			line1Figures = GetLineFigures(0);
			line2Figures = GetLineFigures(1);
			line3Figures = GetLineFigures(2);
			line4Figures = GetLineFigures(3);
			line5Figures = GetLineFigures(4);
			line6Figures = GetLineFigures(5);
			line7Figures = GetLineFigures(6);
			line8Figures = GetLineFigures(7);
			line9Figures = GetLineFigures(8);
			line10Figures = GetLineFigures(9);
			line11Figures = GetLineFigures(10);
			line12Figures = GetLineFigures(11);
			line13Figures = GetLineFigures(12);
			line14Figures = GetLineFigures(13);
			line15Figures = GetLineFigures(14);
			line16Figures = GetLineFigures(15);
			line17Figures = GetLineFigures(16);
			line18Figures = GetLineFigures(17);
			line19Figures = GetLineFigures(18);
			line20Figures = GetLineFigures(19);
			int firstLinePrize = GetLinePrize(line1Figures);
			if (firstLinePrize > 0)
			{
				total += firstLinePrize;
			}
			if (MPlayer.controls.SelectedLinesCount >= 2)
			{
				int linePrize = GetLinePrize(line2Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 3)
			{
				int linePrize = GetLinePrize(line3Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 4)
			{
				int linePrize = GetLinePrize(line4Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 5)
			{
				int linePrize = GetLinePrize(line5Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 6)
			{
				int linePrize = GetLinePrize(line6Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 7)
			{
				int linePrize = GetLinePrize(line7Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 8)
			{
				int linePrize = GetLinePrize(line8Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 9)
			{
				int linePrize = GetLinePrize(line9Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 10)
			{
				int linePrize = GetLinePrize(line10Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 11)
			{
				int linePrize = GetLinePrize(line11Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 12)
			{
				int linePrize = GetLinePrize(line12Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 13)
			{
				int linePrize = GetLinePrize(line13Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 14)
			{
				int linePrize = GetLinePrize(line14Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 15)
			{
				int linePrize = GetLinePrize(line15Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 16)
			{
				int linePrize = GetLinePrize(line16Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 17)
			{
				int linePrize = GetLinePrize(line17Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 18)
			{
				int linePrize = GetLinePrize(line18Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 19)
			{
				int linePrize = GetLinePrize(line19Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			if (MPlayer.controls.SelectedLinesCount >= 20)
			{
				int linePrize = GetLinePrize(line20Figures);
				if (linePrize > 0)
				{
					total += linePrize;
				}
			}
			return total * MPlayer.controls.LineBet;
		}

		/// <summary>
		/// Run lengths 3, 4 and 5 pick payTable columns 0, 1 and 2 for the first figure; runs of 1
		/// or 2 pay 0, and a five-long Foguete run pays the database jackpot when JackpotIsOn.
		/// Example with wilds on: Alien1, Alien1, Wild, Alien1, Planeta is a run of 4 and pays
		/// payTable[1][1] = 4.
		/// </summary>
		private int GetLinePrize(int[] figures)
		{
			int count = CountMatches(figures);
			if (count == 3)
			{
				return payTable[figures[0]][0];
			}
			if (count == 4)
			{
				return payTable[figures[0]][1];
			}
			if (count == 5 && figures[0] == 0 && MPlayer.controls.JackpotIsOn())
			{
				return MPlayer.database.getJackpot(2);
			}
			if (count == 5)
			{
				return payTable[figures[0]][2];
			}
			return 0;
		}

		/// <summary>
		/// Counts the unbroken run from the first cell, where a Wild extends any run while UseWild
		/// is on. A Wild-led line counts 1 when wilds are on but barred from the first slot;
		/// otherwise it continues only over further Wilds, since cells are compared with
		/// figures[0]. Example: Planeta, Wild, Planeta, Cometa, Planeta gives 3.
		/// </summary>
		private int CountMatches(int[] figures)
		{
			int count = 1;
			if (figures[0] == 9 && !GameLines.UseWildInFirstSlot() && GameLines.UseWild())
			{
				return 1;
			}
			for (int i = 1; i < figures.Length; i++)
			{
				if (figures[i] == figures[0] || (figures[i] == 9 && GameLines.UseWild()))
				{
					count++;
					continue;
				}
				break;
			}
			return count;
		}

		/// <summary>
		/// Refills bonusPool with ids 0–2 and takes one at once as nextBonus, leaving two in the
		/// pool.
		/// </summary>
		private void ResetBonusPool()
		{
			bonusPool.Clear();
			bonusPool.AddRange(new int[3] { 0, 1, 2 });
			firstRound = false;
			int pick = UnityEngine.Random.Range(0, 3);
			if (pick > 2)
			{
				pick = 2;
			}
			nextBonus = (int)bonusPool[pick];
			bonusPool.RemoveAt(pick);
		}

		/// <summary>
		/// Draws until a grid is accepted, then may overlay a forced result. A grid is accepted
		/// only when its prize passes the limit checks and no selected line among the first 13
		/// holds five Foguete; otherwise the loop draws again.
		/// </summary>
		private void Raffle(bool skipBonus)
		{
			int round = PlayerPrefs.GetInt("Rodada", 0);
			bool finished = false;
			int prize = 0;
			Debug.Log("Rejogo: " + MPlayer.database.GetRejogo(0) + " % " + MPlayer.database.getPerce(0));
			while (true)
			{
				// Each loop fills one column: offsets 0, 3, 6, 9 and 12 are the column's first
				// tabela index and i is the row. Roll ranges 107, 108, 109, 108 and 107 with their
				// own ascending thresholds give each column its own figure weights.
				for (int i = 0; i < 3; i++)
				{
					// Example for column 0 with spinCounter below 99: a roll of 50 lies in 42 ≤ 50
					// < 57 and gives Alien1.
					reelRolls[i] = UnityEngine.Random.Range(0, 107);
					PickFigure(i, 0, 2, 9, 18, 20, 25, 29, 42, 57, 74, 85, 94, 101, 103, 105);
				}
				for (int j = 0; j < 3; j++)
				{
					reelRolls[j] = UnityEngine.Random.Range(0, 108);
					PickFigure(j, 3, 3, 10, 19, 23, 27, 30, 43, 58, 75, 86, 95, 102, 104, 106);
				}
				for (int k = 0; k < 3; k++)
				{
					reelRolls[k] = UnityEngine.Random.Range(0, 109);
					PickFigure(k, 6, 4, 11, 20, 25, 28, 31, 44, 59, 76, 87, 96, 103, 105, 107);
				}
				for (int l = 0; l < 3; l++)
				{
					reelRolls[l] = UnityEngine.Random.Range(0, 108);
					PickFigure(l, 9, 3, 10, 19, 24, 27, 30, 43, 58, 75, 86, 95, 102, 104, 106);
				}
				for (int m = 0; m < 3; m++)
				{
					reelRolls[m] = UnityEngine.Random.Range(0, 107);
					PickFigure(m, 12, 2, 9, 18, 23, 28, 29, 42, 57, 74, 85, 94, 101, 103, 105);
				}
				// PickFigure wrote only tabela, while CalculateWin reads Current, so Current must
				// be refreshed first.
				ApplyTable();
				int[][] reels = new int[5][];
				int index = 0;
				// The loop only counts the five null entries so each column array gets allocated.
				foreach (int[] reel in reels)
				{
					reels[index] = new int[3];
					index++;
				}
				for (int row = 0; row < 3; row++)
				{
					for (int col = 0; col < 5; col++)
					{
						reels[col][row] = (int)Current[row, col];
					}
				}
				prize = CalculateWin(reels) * roundMultiplier;
				Debug.Log("Premio " + prize);
				// Redraw when a prize above the total bet would push the paid percentage past
				// PerceConf or the replay figure past Rejogo.
				if (prize > MPlayer.controls.TotalBet && (MPlayer.database.getPerce(prize) > MPlayer.database.PerceConf || MPlayer.database.GetRejogo(prize) > MPlayer.database.Rejogo))
				{
					continue;
				}
				// Accept only a grid without a five-Foguete line whose prize is zero or within
				// PerceConf.
				if (CountJackpotLines(0) == 0 && CountJackpotLines(1) == 0 && CountJackpotLines(2) == 0 && (prize == 0 || MPlayer.database.getPerce(prize) <= MPlayer.database.PerceConf))
				{
					break;
				}
			}
			bool forced = false;
			// When GetDestrava returns 4 the jackpot is forced once, but only while JackpotIsOn;
			// otherwise a single warning is logged and the check repeats on later spins.
			if (MPlayer.database.dbase.GetDestrava() == 4 && !jackpotUnlockPaid)
			{
				if (MPlayer.controls.JackpotIsOn())
				{
					Debug.LogError("Acumulado destravado pelo administrador — pagando nesta rodada: " + MPlayer.database.getJackpot(2));
					ForceJackpot(0);
					jackpotUnlockPaid = true;
					forced = true;
				}
				else if (!jackpotUnlockWarned)
				{
					jackpotUnlockWarned = true;
					Debug.LogWarning("Acumulado destravado, mas a aposta nao qualifica (precisa de todas as linhas e aposta >= 3). Esperando o jogador.");
				}
			}
			// A destrava2 value of 1–3 forces bonus id 0–2 once per instance and then calls
			// TravaBonus.Rearmar; values above 3 are only logged.
			if (!forced && !bonusUnlockUsed)
			{
				int destrava = MPlayer.database.dbase.GetDestrava2();
				if (destrava >= 1 && destrava <= 3)
				{
					Debug.LogError("[destrava2] bonus " + destrava + " forcado pelo administrador");
					bonusUnlockUsed = true;
					ForceBonus(destrava - 1);
					forced = true;
					TravaBonus.Rearmar(MPlayer.database.dbase, GlobalDatabase.Instance.DeviceID);
				}
				else if (destrava > 3)
				{
					Debug.LogWarning("[destrava2] bonus " + destrava + " nao existe neste jogo (tem 1..3)");
				}
			}
			// Periodic jackpot runs only on rounds divisible by 70, when getJackpot(2) × 200 stays
			// within both limits, and when Random.Range(0, 100) gives 31–99 (69 in 100). Tested
			// first, so round 210, also divisible by 30 and 3, takes this branch when its other
			// checks pass.
			if (!forced && MPlayer.controls.JackpotIsOn() && MPlayer.database.getPerce(MPlayer.database.getJackpot(2) * 100 * 2) <= MPlayer.database.PerceConf && MPlayer.database.GetRejogo(MPlayer.database.getJackpot(2) * 100 * 2) <= MPlayer.database.Rejogo && round % 70 == 0 && UnityEngine.Random.Range(0, 100) > 30)
			{
				Debug.LogError("Pode Pagar acumulado: " + MPlayer.database.getJackpot(2));
				ForceJackpot(0);
				forced = true;
			}
			else if (MPlayer.database.getPerce(800 * MPlayer.controls.LineBet) <= MPlayer.database.PerceConf && MPlayer.database.GetRejogo(800 * MPlayer.controls.LineBet) <= MPlayer.database.Rejogo && !forced && round % 30 == 0 && !skipBonus)
			{
				Debug.LogError("Bonus forcado");
				if (bonusPool.Count > 0)
				{
					int pick = UnityEngine.Random.Range(0, bonusPool.Count);
					nextBonus = (int)bonusPool[pick];
					bonusPool.RemoveAt(pick);
				}
				else
				{
					// An empty pool is refilled with 0–2 and one id is drawn from it.
					ResetBonusPool();
				}
				ForceBonus(nextBonus);
			}
			else if (MPlayer.database.getPerce(10 * MPlayer.controls.LineBet) <= MPlayer.database.PerceConf && MPlayer.database.GetRejogo(10 * MPlayer.controls.LineBet) <= MPlayer.database.Rejogo && !forced && UnityEngine.Random.Range(0, 100) > 70 && prize == 0 && round % 3 == 0)
			{
				Debug.Log("Forcou small");
				ForceSmallPrize();
			}
			// Forcing changed tabela after the last publish, so Current and slots must be
			// refreshed again.
			ApplyTable();
			if (spinCounter < 99)
			{
				spinCounter++;
			}
			else
			{
				spinCounter = 0;
			}
		}

		/// <summary>
		/// Uses index = column × 3 + row; for example tabela[7] lands in row 1, column 2.
		/// </summary>
		private void ApplyTable()
		{
			Current[0, 0] = tabela[0];
			Current[1, 0] = tabela[1];
			Current[2, 0] = tabela[2];
			Current[0, 1] = tabela[3];
			Current[1, 1] = tabela[4];
			Current[2, 1] = tabela[5];
			Current[0, 2] = tabela[6];
			Current[1, 2] = tabela[7];
			Current[2, 2] = tabela[8];
			Current[0, 3] = tabela[9];
			Current[1, 3] = tabela[10];
			Current[2, 3] = tabela[11];
			Current[0, 4] = tabela[12];
			Current[1, 4] = tabela[13];
			Current[2, 4] = tabela[14];
			slots[0, 0] = (int)tabela[0];
			slots[1, 0] = (int)tabela[1];
			slots[2, 0] = (int)tabela[2];
			slots[0, 1] = (int)tabela[3];
			slots[1, 1] = (int)tabela[4];
			slots[2, 1] = (int)tabela[5];
			slots[0, 2] = (int)tabela[6];
			slots[1, 2] = (int)tabela[7];
			slots[2, 2] = (int)tabela[8];
			slots[0, 3] = (int)tabela[9];
			slots[1, 3] = (int)tabela[10];
			slots[2, 3] = (int)tabela[11];
			slots[0, 4] = (int)tabela[12];
			slots[1, 4] = (int)tabela[13];
			slots[2, 4] = (int)tabela[14];
		}

		/// <summary>
		/// Stores tabela[row + offset] from the first threshold that reelRolls[row] is below, so
		/// t1–t14 must ascend and rolls at or above t14 fall into the last bucket. spinCounter
		/// below 99 selects the usual mapping; at 99 the same buckets map to different figures.
		/// </summary>
		private void PickFigure(int row, int offset, int t1, int t2, int t3, int t4, int t5, int t6, int t7, int t8, int t9, int t10, int t11, int t12, int t13, int t14)
		{
			if (spinCounter < 99)
			{
				if (reelRolls[row] < t1)
				{
					tabela[row + offset] = Figure.Foguete;
				}
				else if (reelRolls[row] < t2)
				{
					tabela[row + offset] = Figure.Foguete;
				}
				else if (reelRolls[row] < t3)
				{
					tabela[row + offset] = Figure.Bonus2;
				}
				else if (reelRolls[row] < t4)
				{
					tabela[row + offset] = Figure.Alien2;
				}
				else if (reelRolls[row] < t5)
				{
					tabela[row + offset] = Figure.Cometa;
				}
				else if (reelRolls[row] < t6)
				{
					tabela[row + offset] = Figure.Foguete;
				}
				else if (reelRolls[row] < t7)
				{
					tabela[row + offset] = Figure.Wild;
				}
				else if (reelRolls[row] < t8)
				{
					tabela[row + offset] = Figure.Alien1;
				}
				else if (reelRolls[row] < t9)
				{
					tabela[row + offset] = Figure.Alien3;
				}
				else if (reelRolls[row] < t10)
				{
					tabela[row + offset] = Figure.Bonus1;
				}
				else if (reelRolls[row] < t11)
				{
					tabela[row + offset] = Figure.Alien1;
				}
				else if (reelRolls[row] < t12)
				{
					tabela[row + offset] = Figure.Planeta;
				}
				else if (reelRolls[row] < t13)
				{
					tabela[row + offset] = Figure.FreePlay;
				}
				else if (reelRolls[row] < t14)
				{
					tabela[row + offset] = Figure.Alien2;
				}
				else
				{
					tabela[row + offset] = Figure.Alien2;
				}
			}
			else if (reelRolls[row] < t1)
			{
				tabela[row + offset] = Figure.Alien2;
			}
			else if (reelRolls[row] < t2)
			{
				tabela[row + offset] = Figure.FreePlay;
			}
			else if (reelRolls[row] < t3)
			{
				tabela[row + offset] = Figure.Planeta;
			}
			else if (reelRolls[row] < t4)
			{
				tabela[row + offset] = Figure.Alien1;
			}
			else if (reelRolls[row] < t5)
			{
				tabela[row + offset] = Figure.Bonus1;
			}
			else if (reelRolls[row] < t6)
			{
				tabela[row + offset] = Figure.Alien3;
			}
			else if (reelRolls[row] < t7)
			{
				tabela[row + offset] = Figure.Alien1;
			}
			else if (reelRolls[row] < t8)
			{
				tabela[row + offset] = Figure.Wild;
			}
			else if (reelRolls[row] < t9)
			{
				tabela[row + offset] = Figure.Foguete;
			}
			else if (reelRolls[row] < t10)
			{
				tabela[row + offset] = Figure.Cometa;
			}
			else if (reelRolls[row] < t11)
			{
				tabela[row + offset] = Figure.Alien2;
			}
			else if (reelRolls[row] < t12)
			{
				tabela[row + offset] = Figure.Bonus2;
			}
			else if (reelRolls[row] < t13)
			{
				tabela[row + offset] = Figure.Foguete;
			}
			else if (reelRolls[row] < t14)
			{
				tabela[row + offset] = Figure.Foguete;
			}
			else
			{
				tabela[row + offset] = Figure.Alien2;
			}
		}

		/// <summary>
		/// Refills tabela, then writes figure into the first three or four cells of a random
		/// selected payline for count 3 or 4, or into all five cells for any other count.
		/// </summary>
		private void ForceLine(Figure figure, int count)
		{
			// Range excludes the upper bound, so only line indexes below SelectedLinesCount are
			// chosen.
			int line = UnityEngine.Random.Range(0, MPlayer.controls.SelectedLinesCount);
			FillRandomFigures(figure);
			if (count == 3)
			{
				tabela[Lines[line, 0]] = figure;
				tabela[Lines[line, 1]] = figure;
				tabela[Lines[line, 2]] = figure;
			}
			else if (count == 4)
			{
				tabela[Lines[line, 0]] = figure;
				tabela[Lines[line, 1]] = figure;
				tabela[Lines[line, 2]] = figure;
				tabela[Lines[line, 3]] = figure;
			}
			else
			{
				tabela[Lines[line, 0]] = figure;
				tabela[Lines[line, 1]] = figure;
				tabela[Lines[line, 2]] = figure;
				tabela[Lines[line, 3]] = figure;
				tabela[Lines[line, 4]] = figure;
			}
		}

		private bool CanPayBonus()
		{
			return false;
		}

		/// <summary>
		/// Refills tabela, then fills all five cells of a random selected payline with Bonus1 for
		/// id 0, Bonus2 for 1 and FreePlay for any other value.
		/// </summary>
		private void ForceBonus(int bonus)
		{
			Figure figure;
			if (bonus == 0)
			{
				figure = Figure.Bonus1;
			}
			else if (bonus == 1)
			{
				figure = Figure.Bonus2;
			}
			else
			{
				figure = Figure.FreePlay;
			}
			int line = UnityEngine.Random.Range(0, MPlayer.controls.SelectedLinesCount);
			FillRandomFigures(figure);
			for (int i = 0; i < 5; i++)
			{
				tabela[Lines[line, i]] = figure;
			}
		}

		/// <summary>
		/// Lays a three-long run of one figure on one of paylines 0–7, which pays payTable column 0
		/// for that figure when the line is selected.
		/// </summary>
		private void ForceSmallPrize()
		{
			Figure figure;
			int pick = UnityEngine.Random.Range(0, 5);
			if (pick > 5)
			{
				pick = 5;
			}
			switch (pick)
			{
			case 0:
				figure = Figure.Alien1;
				break;
			case 1:
				figure = Figure.FreePlay;
				break;
			case 2:
				figure = Figure.Planeta;
				break;
			case 3:
				figure = Figure.Alien2;
				break;
			case 4:
				figure = Figure.Cometa;
				break;
			default:
				figure = Figure.Alien3;
				break;
			}
			int line = UnityEngine.Random.Range(0, 8);
			FillRandomFigures(figure);
			for (int i = 0; i < 3; i++)
			{
				tabela[Lines[line, i]] = figure;
			}
		}

		/// <summary>
		/// Five Foguete on a random selected payline; with JackpotIsOn, GetLinePrize pays the
		/// database jackpot for it. The argument is not read.
		/// </summary>
		private void ForceJackpot(int unused)
		{
			Figure figure = Figure.Foguete;
			int line = UnityEngine.Random.Range(0, MPlayer.controls.SelectedLinesCount);
			FillRandomFigures(figure);
			for (int i = 0; i < 5; i++)
			{
				tabela[Lines[line, i]] = figure;
			}
		}

		private void NoOp()
		{
		}

		/// <summary>
		/// Counts lines among the first 13 whose five cells are all Foguete; a line's cells count
		/// only when its 1-based number is within SelectedLinesCount. The argument is not read.
		/// </summary>
		private int CountJackpotLines(int unused)
		{
			int count = 0;
			Figure figure = Figure.Foguete;
			for (int i = 0; i < 13; i++)
			{
				int matches = 0;
				for (int j = 0; j < 5; j++)
				{
					if (tabela[Lines[i, j]] == figure && MPlayer.controls.SelectedLinesCount >= i + 1)
					{
						matches++;
					}
				}
				if (matches >= 5)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Rewrites tabela[0..9] with figures other than excluded. The nine remaining figures plus
		/// four random duplicates make 13 candidates, and ten are drawn without replacement, so no
		/// figure appears more than twice there. Cells 10–14 keep their last PickFigure values.
		/// </summary>
		private void FillRandomFigures(Figure excluded)
		{
			ArrayList figures = new ArrayList();
			for (int i = 0; i < 10; i++)
			{
				figures.Add((Figure)i);
			}
			figures.Remove(excluded);
			ArrayList extras = new ArrayList(figures);
			while (extras.Count > 4)
			{
				int index = UnityEngine.Random.Range(0, extras.Count);
				extras.RemoveAt(index);
			}
			figures.AddRange(extras);
			for (int j = 0; j < 10; j++)
			{
				int index2 = UnityEngine.Random.Range(0, figures.Count);
				Figure figure = (Figure)figures[index2];
				tabela[j] = figure;
				figures.RemoveAt(index2);
			}
		}
	}
}
