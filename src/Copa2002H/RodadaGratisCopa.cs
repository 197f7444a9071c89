/*
 * Runs a free-spin round on a roulette wheel, with spins drawn from multiplier turns held by
 * slotMult. InitGratis stores the caller's credits, bets, jackpots and coin index, then opens the
 * curtain. OnCurtainOpen starts StartRound, which either replays a bonus saved in PlayerPrefs or
 * starts or restores the multiplier slot. Each Joga call uses one turn and spins to a chosen stop.
 * OnRouletteStop then pays the win or fills a bottle, and a full bottle opens a bonus screen. When
 * no turns remain, EndRound raises EndGratis. A separate demo cycle plays scripted spins when
 * there are no credits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Globalization;

namespace Copa2002H
{
    public class RodadaGratisCopa : MonoBehaviour
    {
        public Copa mainGame;
        /// <summary>
        /// Coin value for each coin index. Creditos and winAmount hold coin-value units, and
        /// displays divide by coin[coinval.coinIndex]; with index 1, 250 units show as 10 credits.
        /// </summary>
        private int[] coin = new int[] { 10, 25, 50, 100 };
        /// <summary>
        /// Current jackpot values shown on txtJackpot. InitGratis replaces this array with the
        /// caller's array.
        /// </summary>
        private int[] jackpots = new int[] { 1000, 500, 200, 50 };
        /// <summary>
        /// Fallback values that onEndBonus uses when no "initJack_" value is stored for a jackpot
        /// index.
        /// </summary>
        private int[] initialJackpots = new int[] { 1000, 500, 200, 50 };
        private int[] jackpotLimits = new int[] { 2000, 1000, 400, 100 };
        /// <summary>
        /// Bet count per line, nine entries, indexed by a symbol's betId. Index 0 must be above 1
        /// for the first bottle to fill. InitGratis stores the caller's array itself, so later
        /// writes here, such as DemoSequence's random bets, change that same array.
        /// </summary>
        private int[] bets = new int[] { 2, 1, 1, 1, 1, 1, 1, 1, 1 };
        public Toggle tSound;
        public GameObject PenaltyModel;
        public GameObject bigPay;
        public Cortina cortina;
        public DisplayX dispX;
        public HelpScr help;
        public GameObject demoBanner;
        /// <summary>
        /// When true, Joga ignores the random pick and stops on forcedStop, which cycles through 0,
        /// 8, 16 and 24.
        /// </summary>
        public bool Pifado = false;
        public BigWinRoleta bigWin;
        public GameObject Replay;
        public ParticleCTL pEnche;
        public GameObject[] xis;
        public pocao[] Bottles;
        public GameObject autoPanel;
        public GameObject payFast;
        public SoundCTL snd;
        public SlotMult slotMult;
        public Halloween888Jackpot JackpotScr;
        public Halloween888Caldeirao Caldeirao;
        public coinVal coinval;
        public PainelLed txtGanho;
        public PainelLed txtCreditos;
        public PainelLed[] txtJackpot;
        public PainelLed[] txtBets;
        public RoletaCTL Roleta;
        public Button[] btnD;
        public Button[] btnE;

        /// <summary>
        /// Credits in coin-value units, not display credits: with coin 25, the default 10000 shows
        /// as 400.
        /// </summary>
        private int Creditos = 10000;
        private int winAmount = 0;
        /// <summary>
        /// Roulette positions 0 to 32. Start shuffles them and demo step 3 shuffles them again,
        /// then scans them in that order.
        /// </summary>
        private List<int> demoPositions = new List<int>();
        private static CultureInfo culture;
        private bool autoPlay = false;
        /// <summary>
        /// Multiplier for the current spin, set by Joga from the highest kind of slot turn left.
        /// OnRouletteStop multiplies every non-bonus win by it.
        /// </summary>
        private int multiplier = 1;
        private int demoProfile = 2;
        private bool buttonsEnabled = true;
        /// <summary>
        /// Receives the final Creditos and totalWon, the sum of each paid win divided by the coin
        /// value.
        /// </summary>
        public delegate void OnEndGratis(int credits, int prizeCount);
        public static bool demoMode = false;
        public static bool spining;
        /// <summary>
        /// Index of the bottle that onEndBonus empties once a bonus screen reports its end.
        /// </summary>
        private int lastBonus = 0;
        /// <summary>
        /// True while a saved bonus is being replayed. It routes a bonus stop past the free-spin
        /// check, forces the second bottle's bonus and is passed to the bonus screens. A finished
        /// bonus or penalty clears it.
        /// </summary>
        private bool replayMode = false;
        private bool inBonus = false;
        private int demoStep = 0;
        public event OnEndGratis EndGratis;
        /// <summary>
        /// Any press leaves demo mode first. Turning auto on fires a spin at once, and each later
        /// spin is chained from PayWin or the Invoke calls in OnRouletteStop while autoPlay holds.
        /// </summary>
        public void toggleAuto()
        {
            StopDemo();
            autoPlay = !autoPlay;
            autoPanel.SetActive(autoPlay);
            if (autoPlay)
            {
                Joga();
            }
        }
        /// <summary>
        /// Copies each bottle's fill from mainGame's bottle at the same index, so Bottles must not
        /// be longer than mainGame.Bottles. Every btnE press is wired to StopDemo so the player's
        /// input ends a demo.
        /// </summary>
        void Start()
        {
            int index = 0;
            foreach (pocao bottle in Bottles)
            {
                bottle.BottleBonus = mainGame.Bottles[index].BottleBonus;
                bottle.refreshBottle();
                index++;
            }
            foreach (Button button in btnE)
            {
                button.onClick.AddListener(StopDemo);
            }
            for (int position = 0; position < 33; position++)
            {
                demoPositions.Add(position);
            }
            suffleList(demoPositions);
        }
        private int totalWon;
        private bool restoreTurns;
        private int forcedStop;
        /// <summary>
        /// Resets the round and disables all controls before the curtain opens. The rest of the
        /// start-up runs in OnCurtainOpen once the curtain reports it has opened. restore is kept
        /// in restoreTurns because the curtain callback takes no arguments.
        /// </summary>
        public void InitGratis(int credits, bool restore, int[] jackpotValues, int coinIndex, int[] betValues)
        {
            totalWon = 0;
            bets = betValues;
            Creditos = credits;
            currentPlay = new Jogada();
            foreach (Button button in btnD)
            {
                button.interactable = false;
            }
            SetButtons(false);
            jackpots = jackpotValues;
            coinval.coinIndex = coinIndex;
            coinval.updateCoins();
            bigPay.SetActive(true);
            gameObject.SetActive(true);
            cortina.gameObject.SetActive(true);
            restoreTurns = restore;
            // Removing before adding keeps one subscription even when InitGratis runs for several
            // rounds.
            cortina.EndOpen -= OnCurtainOpen;
            cortina.EndOpen += OnCurtainOpen;
            dispX.resetAll();
            RefreshDisplay();
            cortina.Abre();
        }
        private void OnCurtainOpen()
        {
            bigPay.SetActive(false);
            StartCoroutine(StartRound(restoreTurns));
        }
        /// <summary>
        /// Saved bonus 0, 1 or 2 maps to roulette stop 0, 16 or 24 and replays that bonus. A stored
        /// 3, any other value, or the -1 default means no replay. Example: a stored 1 replays stop
        /// 16 and ends in the cauldron bonus.
        /// </summary>
        private IEnumerator StartRound(bool restore)
        {
            int savedBonus = PlayerPrefs.GetInt(mainGame.GameName + "lastBonus_b", -1);
            int replayPosition = -1;
            if (savedBonus == 0)
            {
                replayPosition = 0;
            }
            else if (savedBonus == 1)
            {
                replayPosition = 16;
            }
            else if (savedBonus == 2)
            {
                replayPosition = 24;
            }
            else if (savedBonus == 3)
            {
                savedBonus = -1;
            }
            else
            {
                savedBonus = -1;
            }
            yield return new WaitForSeconds(1f);
            if (savedBonus > -1)
            {
                replayMode = true;
                // Only OnReplayStop should receive the replayed stop. This path returns before
                // EndSpin is hooked, so the slot is neither started nor restored here.
                Roleta.OnStop -= OnDemoRouletteStop;
                Roleta.OnStop -= OnReplayStop;
                Roleta.OnStop += OnReplayStop;
                SetButtons(false);
                Replay.SetActive(true);
                yield return new WaitForSeconds(1f);
                Roleta.doReplay(replayPosition);
                yield break;
            }
            SetButtons(false);
            slotMult.EndSpin -= OnEndSpin;
            slotMult.EndSpin += OnEndSpin;
            // Restore reloads the four turn counters that Joga saves before each spin, then calls
            // OnEndSpin directly, as if a slot spin had just ended, instead of spinning again.
            if (restore)
            {
                slotMult.Turns1X = PlayerPrefs.GetInt(mainGame.GameName + "turns1x", 0);
                slotMult.Turns2X = PlayerPrefs.GetInt(mainGame.GameName + "turns2x", 0);
                slotMult.Turns3X = PlayerPrefs.GetInt(mainGame.GameName + "turns3x", 0);
                slotMult.Turns5X = PlayerPrefs.GetInt(mainGame.GameName + "turns5x", 0);
                slotMult.updateCounters();
                OnEndSpin();
            }
            else
            {
                slotMult.startSlot();
            }
        }
        private Jogada currentPlay = null;
        private int stopPosition;
        /// <summary>
        /// Plays one spin. It records the play, checks the bet, takes the best available multiplier
        /// turn, saves the turn counters, builds the pool of allowed stops and starts the roulette.
        /// The result arrives later through OnRouletteStop.
        /// </summary>
        public void Joga()
        {
            StopDemo();
            currentPlay = new Jogada();
            currentPlay.Credito = Creditos;
            currentPlay.StartPos = stopPosition;
            currentPlay.CoinIndex = coinval.coinIndex;
            currentPlay.Acum1 = jackpots[0];
            currentPlay.Acum2 = jackpots[1];
            currentPlay.Acum3 = jackpots[2];
            currentPlay.Acum4 = jackpots[3];
            // Sum of bets times coin value; it is only tested for zero. Nine bets of 1 with coin
            // 10 give 90.
            int totalBet = 0;
            for (int i = 0; i < bets.Length; i++)
            {
                totalBet += bets[i] * coin[coinval.coinIndex];
            }
            if (totalBet == 0)
            {
                snd.error();
                autoPlay = false;
                autoPanel.SetActive(false);
                return;
            }
            // Turns are taken in the order 5x, 3x, 2x, 1x, and the first Get call that returns
            // true sets the multiplier and lights its lamp. If TotalCounter is positive but no Get
            // succeeds, the round ends.
            if (slotMult.TotalCounter > 0)
            {
                dispX.resetAll();
                if (slotMult.Get5X())
                {
                    multiplier = 5;
                    dispX.piscaMult(0);
                }
                else if (slotMult.Get3X())
                {
                    dispX.piscaMult(1);
                    multiplier = 3;
                }
                else if (slotMult.Get2X())
                {
                    multiplier = 2;
                    dispX.piscaMult(2);
                }
                else if (slotMult.Get1X())
                {
                    dispX.piscaMult(3);
                    multiplier = 1;
                }
                else
                {
                    snd.error();
                    autoPlay = false;
                    autoPanel.SetActive(false);
                    Debug.LogError("caiu aqui");
                    EndRound(261);
                    return;
                }
                // Counters are saved after a turn is taken so StartRound's restore path resumes
                // with the turns that remain.
                PlayerPrefs.SetInt(mainGame.GameName + "turns1x", slotMult.Turns1X);
                PlayerPrefs.SetInt(mainGame.GameName + "turns2x", slotMult.Turns2X);
                PlayerPrefs.SetInt(mainGame.GameName + "turns3x", slotMult.Turns3X);
                PlayerPrefs.SetInt(mainGame.GameName + "turns5x", slotMult.Turns5X);
                PlayerPrefs.Save();
                RefreshDisplay();
                SetButtons(false);
                // Detach every stop handler and then attach only OnRouletteStop, so a replay or
                // demo handler never sees a paid spin.
                Roleta.OnStop -= OnReplayStop;
                Roleta.OnStop -= OnDemoRouletteStop;
                Roleta.OnStop -= OnRouletteStop;
                Roleta.OnStop += OnRouletteStop;
                List<int> positions = new List<int>();
                positions.Clear();
                for (int position = 0; position < 32; position++)
                {
                    // The eleven left-out stops are the three bottle stops (0, 16, 24) and eight
                    // prize stops. Each is added back only if its check below passes. The 21 stops
                    // that are always in keep the pool from being empty.
                    if (position != 0 && position != 2 && position != 3 && position != 9 && position != 12 && position != 13 && position != 14 && position != 16 && position != 18 && position != 24 && position != 25)
                    {
                        positions.Add(position);
                    }
                }
                // A bottle stop enters the pool only while that bottle can still fill.
                if (Bottles[0].canFill())
                {
                    positions.Add(0);
                }
                if (Bottles[1].canFill())
                {
                    positions.Add(16);
                }
                if (Bottles[2].canFill())
                {
                    positions.Add(24);
                }
                // Each prize stop comes back only when downDificult accepts its payout
                // BetPrize(factor, betIndex). With coin 10 and bets[2] = 1, stop 2 is checked at
                // 10 × 30 × 1 = 300.
                if (downDificult(BetPrize(30, 2)))
                {
                    positions.Add(2);
                }
                if (downDificult(BetPrize(20, 3)))
                {
                    positions.Add(3);
                }
                if (downDificult(BetPrize(100, 0)))
                {
                    positions.Add(9);
                }
                if (downDificult(BetPrize(20, 4)))
                {
                    positions.Add(12);
                }
                if (downDificult(BetPrize(15, 5)))
                {
                    positions.Add(13);
                }
                if (downDificult(BetPrize(10, 6)))
                {
                    positions.Add(14);
                }
                if (downDificult(BetPrize(40, 1)))
                {
                    positions.Add(18);
                }
                if (downDificult(BetPrize(5, 7)))
                {
                    positions.Add(25);
                }
                // Random.Range with int arguments excludes the upper bound, so passing the count
                // keeps every entry in positions reachable; with every optional stop excluded the
                // pool still holds 21 fixed stops, so the call never gets an empty range.
                stopPosition = positions[Random.Range(0, positions.Count)];
                if (Pifado)
                {
                    stopPosition = forcedStop;
                }
                // forcedStop advances on every spin, whether Pifado is set or not. A value outside
                // 0, 8 and 16 wraps back to 0.
                if (forcedStop == 0)
                {
                    forcedStop = 8;
                }
                else if (forcedStop == 8)
                {
                    forcedStop = 16;
                }
                else if (forcedStop == 16)
                {
                    forcedStop = 24;
                }
                else
                {
                    forcedStop = 0;
                }
                Debug.Log("Parar em: " + stopPosition);
                currentPlay.StopPos = stopPosition;
                Roleta.beginSpin(stopPosition);
                // Values 21 to 99 pass, so the particle shows on 79 of 100 spins.
                if (Random.Range(0, 100) > 20)
                {
                    pEnche.showRandomItem();
                }
            }
            else
            {
                // With no turns left, Joga only stops auto play. It does not end the round.
                autoPanel.SetActive(false);
                autoPlay = false;
            }
        }
        /// <summary>
        /// Payout in coin-value units for a stop paying factor times the bet on betIndex; the spin
        /// multiplier is not included.
        /// </summary>
        private int BetPrize(int factor, int betIndex)
        {
            return coin[coinval.coinIndex] * factor * bets[betIndex];
        }
        /// <summary>
        /// Allows a payout while payout plus current credits plus the amount stays within the
        /// "hallo-dificul" percentage (default 40) of "hallo-entrada". Example: paid out 2000,
        /// credits 1000, amount 300, paid in 10000 gives 33, allowed; an amount of 1300 gives 43,
        /// refused. With nothing paid in, the ratio stays 0 and the payout is always allowed.
        /// </summary>
        public bool downDificult(int amount)
        {
            double ratio = 0.0;
            int paidOut = PlayerPrefs.GetInt("hallo-saida", 0);
            int paidIn = PlayerPrefs.GetInt("hallo-entrada", 0);
            int credits = GlobalDatabase.Instance.Credits;
            float total = paidOut + credits + amount;
            if (paidIn > 0)
            {
                ratio = 100f * (total / paidIn);
            }
            bool allowed = ratio <= PlayerPrefs.GetInt("hallo-dificul", 40);
            int margin = PlayerPrefs.GetInt("hallo-dificul", 40) - (int)ratio;
            Debug.Log("*******************************************");
            Debug.Log(allowed ? ("RETENÇÃO DESATIVADA") : ("RETENÇÃO ATIVADA " + ratio + " " + margin));
            Debug.Log("*******************************************");
            return allowed;
        }
        /// <summary>
        /// Waits for the big-win sound to finish before counting the prize into credits.
        /// </summary>
        private IEnumerator PayAfterBigWin(float delay)
        {
            yield return new WaitForSeconds(delay);
            StartCoroutine(PayWin());
            RefreshDisplay();
        }
        /// <summary>
        /// Handles the stop of a paid spin. A prize symbol pays according to its size; a bonus
        /// symbol fills the bottle whose index is its Mult, or causes a free respin. Every branch
        /// that does not start a bonus either ends the round, chains the next auto spin, or gives
        /// the buttons back.
        /// </summary>
        private void OnRouletteStop(OnOffSimbol symbol)
        {
            if (!symbol.isBonus)
            {
                // winAmount is in coin-value units and prize is in credits. Mult 10 on a bet of 2
                // with multiplier 3 gives prize 60: the first big-win tier (30 to 99). A prize of
                // 100 or more uses the second tier.
                winAmount = coin[coinval.coinIndex] * symbol.Mult * bets[symbol.betId] * multiplier;
                int prize = winAmount / coin[coinval.coinIndex];
                snd.sound.Stop();
                if (prize > 29 && prize < 100)
                {
                    snd.bigWin(0);
                    bigWin.showBigWin(symbol.simbolImg.sprite, prize.ToString());
                    StartCoroutine(PayAfterBigWin(snd.sndbigWin.length));
                    return;
                }
                else if (prize >= 100)
                {
                    bigWin.showBigWin(symbol.simbolImg.sprite, prize.ToString());
                    StartCoroutine(PayAfterBigWin(snd.sndbigWin2.length));
                    snd.bigWin(1);
                    return;
                }
                else
                {
                    // A zero prize pays nothing, so the next step is chosen here instead of in
                    // PayWin.
                    if (prize > 0)
                    {
                        snd.playPrize(0);
                        StartCoroutine(PayWin());
                    }
                    else if (slotMult.TotalCounter < 1)
                    {
                        EndRound(359);
                    }
                    else if (autoPlay)
                    {
                        Invoke("Joga", 1f);
                    }
                    else
                    {
                        SetButtons(true);
                    }
                }
                RefreshDisplay();
            }
            else
            {
                // When any bet is zero, a bonus symbol cannot fill a bottle and instead triggers a
                // free respin. During a replay this check is skipped.
                if (ActiveBetCount() < bets.Length && !replayMode)
                {
                    currentPlay.isFreePlay = true;
                    FreeSpin();
                }
                else
                {
                    snd.sound.Stop();
                    if (symbol.Mult == 0)
                    {
                        // The first bottle fills only with bets[0] above 1; otherwise the bonus
                        // symbol gives a free respin.
                        if (bets[0] > 1)
                        {
                            snd.playStartJackpot();
                            pEnche.showParticle(symbol.Mult);
                            // When incBottleState returns true the bonus starts. The inBonus flag
                            // stops a second bonus coroutine from starting on top of a running
                            // one.
                            if (Bottles[0].incBottleState())
                            {
                                if (!inBonus)
                                {
                                    inBonus = true;
                                    lastBonus = 0;
                                    StartCoroutine(showBonus(symbol.Mult));
                                }
                            }
                            else
                            {
                                snd.incBottle();
                                if (slotMult.TotalCounter < 1)
                                {
                                    EndRound(400);
                                }
                                else if (autoPlay)
                                {
                                    Invoke("Joga", 1f);
                                }
                                else
                                {
                                    SetButtons(true);
                                }
                            }
                        }
                        else
                        {
                            currentPlay.isFreePlay = true;
                            FreeSpin();
                        }
                    }
                    else if (symbol.Mult == 1)
                    {
                        pEnche.showParticle(symbol.Mult);
                        // During a replay, the cauldron bonus starts even if the bottle did not
                        // report full.
                        if (Bottles[1].incBottleState() || replayMode)
                        {
                            if (!inBonus)
                            {
                                inBonus = true;
                                snd.startCald();
                                lastBonus = 1;
                                StartCoroutine(showBonus(symbol.Mult));
                            }
                        }
                        else
                        {
                            snd.incBottle();
                            if (slotMult.TotalCounter < 1)
                            {
                                EndRound(433);
                            }
                            else if (autoPlay)
                            {
                                Invoke("Joga", 1f);
                            }
                            else
                            {
                                SetButtons(true);
                            }
                        }
                    }
                    else if (symbol.Mult == 2)
                    {
                        pEnche.showParticle(symbol.Mult);
                        if (Bottles[2].incBottleState())
                        {
                            if (!inBonus)
                            {
                                inBonus = true;
                                snd.startMorango();
                                lastBonus = 2;
                                StartCoroutine(showBonus(symbol.Mult));
                            }
                        }
                        else
                        {
                            snd.incBottle();
                            if (slotMult.TotalCounter < 1)
                            {
                                EndRound(457);
                            }
                            else if (autoPlay)
                            {
                                Invoke("Joga", 1f);
                            }
                            else
                            {
                                SetButtons(true);
                            }
                        }
                    }
                    else if (symbol.Mult == 3)
                    {
                        // The fourth bottle spins the multiplier slot again for more turns. Auto
                        // play stops, and OnEndSpin gives control back when the slot finishes.
                        if (Bottles[3].incBottleState())
                        {
                            autoPlay = false;
                            autoPanel.SetActive(false);
                            slotMult.EndSpin -= OnEndSpin;
                            slotMult.EndSpin += OnEndSpin;
                            slotMult.Spin();
                        }
                        else
                        {
                            snd.incBottle();
                            if (slotMult.TotalCounter < 1)
                            {
                                EndRound(457);
                            }
                            else if (autoPlay)
                            {
                                Invoke("Joga", 1f);
                            }
                            else
                            {
                                SetButtons(true);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Locks the controls and raises the end event after 3 s, so any closing animation or sound
        /// can finish first.
        /// </summary>
        private void EndRound(int origin)
        {
            autoPlay = false;
            autoPanel.SetActive(false);
            SetButtons(false);
            Invoke("delayEnd", 3f);
        }
        /// <summary>
        /// The round object is hidden only when a listener is attached; with none, it stays active.
        /// </summary>
        private void delayEnd()
        {
            if (EndGratis != null)
            {
                EndGratis(Creditos, totalWon);
                gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Runs when the slot stops, and from StartRound's restore path. It empties the fourth
        /// bottle, ends the round if no turns remain, and otherwise lights the lamp of the best
        /// remaining multiplier.
        /// </summary>
        public void OnEndSpin()
        {
            Bottles[3].resetBottle();
            inBonus = false;
            dispX.resetAll();
            if (slotMult.TotalCounter < 1)
            {
                EndRound(503);
            }
            else
            {
                if (slotMult.Turns5X > 0)
                {
                    dispX.piscaMult(0);
                }
                else if (slotMult.Turns3X > 0)
                {
                    dispX.piscaMult(1);
                }
                else if (slotMult.Turns2X > 0)
                {
                    dispX.piscaMult(2);
                }
                else if (slotMult.Turns1X > 0)
                {
                    dispX.piscaMult(3);
                }
                if (!autoPlay)
                {
                    SetButtons(true);
                }
            }
            slotMult.updateCounters();
        }
        private int demoTimer = 0;
        /// <summary>
        /// Re-schedules itself every second while the object is active. After 60 calls with no
        /// credits, no demo, no bonus and no spin, it picks a profile and starts the demo. Credits
        /// above zero reset the count and stop any demo.
        /// </summary>
        private void startDemoTimer()
        {
            if (Creditos < 1 && !Copa.demoMode && !inBonus && !Copa.spining)
            {
                if (demoTimer < 59)
                {
                    demoTimer++;
                }
                else
                {
                    PickDemoProfile();
                    RefreshDisplay();
                    Copa.demoMode = true;
                    demoTimer = 0;
                    DemoSequence();
                }
            }
            else if (Creditos > 0)
            {
                demoTimer = 0;
                StopDemo();
            }
            if (gameObject.activeInHierarchy)
            {
                Invoke("startDemoTimer", 1f);
            }
        }
        /// <summary>
        /// Random.Range(0, 99) yields 0 to 98: 0 to 32 gives profile 2, 68 to 98 gives profile 1,
        /// and 33 to 67 gives profile 0.
        /// </summary>
        private void PickDemoProfile()
        {
            int roll = Random.Range(0, 99);
            if (roll < 33)
            {
                demoProfile = 2;
            }
            else if (roll > 67)
            {
                demoProfile = 1;
            }
            else
            {
                demoProfile = 0;
            }
        }
        /// <summary>
        /// Does nothing unless the demo is running. Otherwise it cancels the demo's scheduled calls
        /// and coroutines, settles every roulette symbol, removes all stop and bonus-end handlers,
        /// hides the bonus screens and gives the buttons back.
        /// </summary>
        private void StopDemo()
        {
            if (!Copa.demoMode)
            {
                return;
            }
            demoTimer = 0;
            Copa.demoMode = false;
            CancelInvoke("DemoSequence");
            CancelInvoke("startDemo");
            CancelInvoke("startDemoTimer");
            demoBanner.SetActive(false);
            Roleta.StopAllCoroutines();
            foreach (OnOffSimbol symbol in Roleta.simbolos)
            {
                symbol.StopAllCoroutines();
                symbol.CancelInvoke();
                symbol.setStoped();
            }
            Roleta.roulette = 0;
            Roleta.OnStop -= OnRouletteStop;
            Roleta.OnStop -= OnDemoRouletteStop;
            Roleta.OnStop -= OnReplayStop;
            Caldeirao.StopAllCoroutines();
            Caldeirao.bigWin.gameObject.SetActive(false);
            Caldeirao.gameObject.SetActive(false);
            Caldeirao.EndBonus -= onEndBonus;
            Caldeirao.EndBonus -= onEndBonusDemo;
            JackpotScr.StopAllCoroutines();
            JackpotScr.bigWin.gameObject.SetActive(false);
            JackpotScr.gameObject.SetActive(false);
            JackpotScr.EndBonus -= onEndBonus;
            JackpotScr.EndBonus -= onEndBonusDemo;
            slotMult.StopAllCoroutines();
            slotMult.gameObject.SetActive(false);
            Copa.spining = false;
            inBonus = false;
            bigWin.gameObject.SetActive(false);
            CancelInvoke("esperaBigWinDemo");
            help.deInit();
            SetButtons(true);
        }
        /// <summary>
        /// Each call plays the next step of a six-step script: stops 15, 22 and 0, then a random
        /// low prize, then stop 10, then the help demo. The script then repeats. After each step,
        /// the stop handler, the big-win wait, the bonus end or the help's endHelp event calls this
        /// again. Credits above zero end the cycle.
        /// </summary>
        private void DemoSequence()
        {
            bool spin = true;
            int position = 0;
            if (Creditos > 0)
            {
                Copa.demoMode = false;
                CancelInvoke("DemoSequence");
                demoBanner.SetActive(false);
                return;
            }
            Copa.demoMode = true;
            demoBanner.SetActive(true);
            // Random display bets; bets[0] is drawn from 2 to 19 so the first bottle's rule can be
            // met, and the others from 1 to 19.
            bets[0] = Random.Range(2, 20);
            for (int i = 1; i < bets.Length; i++)
            {
                bets[i] = UnityEngine.Random.Range(1, 20);
            }
            RefreshDisplay();
            if (demoStep == 0)
            {
                position = 15;
                demoStep = 1;
            }
            else if (demoStep == 1)
            {
                position = 22;
                demoStep = 2;
            }
            else if (demoStep == 2)
            {
                position = 0;
                demoStep = 3;
            }
            else if (demoStep == 3)
            {
                // Takes the first shuffled position whose symbol is not a bonus and has Mult below
                // 10. If none qualifies, position stays 0.
                suffleList(demoPositions);
                for (int i = 0; i < demoPositions.Count; i++)
                {
                    if (!Roleta.simbolos[demoPositions[i]].isBonus && Roleta.simbolos[demoPositions[i]].Mult < 10)
                    {
                        position = demoPositions[i];
                        break;
                    }
                }
                demoStep = 4;
            }
            else if (demoStep == 4)
            {
                position = 10;
                demoStep = 5;
            }
            else if (demoStep == 5)
            {
                StartHelpDemo();
                spin = false;
                demoStep = 0;
            }
            Roleta.OnStop -= OnRouletteStop;
            Roleta.OnStop -= OnDemoRouletteStop;
            if (spin)
            {
                Roleta.OnStop += OnDemoRouletteStop;
                Roleta.beginSpin(position);
            }
        }
        private void StartHelpDemo()
        {
            help.endHelp -= DemoSequence;
            help.endHelp += DemoSequence;
            help.startDemo();
        }
        /// <summary>
        /// Fisher–Yates shuffle in place: each slot i swaps with a random index from i to the end.
        /// Lists of zero or one item are left as they are.
        /// </summary>
        public void suffleList(List<int> list)
        {
            int count = list.Count;
            for (int last = count - 1, i = 0; i < last; i++)
            {
                int swapIndex = Random.Range(i, count);
                int temp = list[i];
                list[i] = list[swapIndex];
                list[swapIndex] = temp;
            }
        }
        /// <summary>
        /// Hides the demo big win after its sound and, if the demo is still on, schedules the next
        /// step 3 s later.
        /// </summary>
        private IEnumerator esperaBigWinDemo(float delay)
        {
            yield return new WaitForSeconds(delay);
            bigWin.gameObject.SetActive(false);
            if (Copa.demoMode)
            {
                Invoke("DemoSequence", 3f);
            }
        }
        /// <summary>
        /// Demo version of the stop handler: it shows the same big-win tiers but pays nothing.
        /// Bonus symbols 0 and 2 open the demo bonus; symbol 1 starts ShowDemoBonus without setting
        /// inBonus.
        /// </summary>
        private void OnDemoRouletteStop(OnOffSimbol symbol)
        {
            if (!symbol.isBonus)
            {
                winAmount = coin[coinval.coinIndex] * symbol.Mult * bets[symbol.betId] * multiplier;
                int prize = winAmount / coin[coinval.coinIndex];
                if (prize > 29 && prize < 100)
                {
                    bigWin.showBigWin(symbol.simbolImg.sprite, prize.ToString());
                    StartCoroutine(esperaBigWinDemo(snd.sndbigWin.length));
                    return;
                }
                else if (prize >= 100)
                {
                    bigWin.showBigWin(symbol.simbolImg.sprite, prize.ToString());
                    StartCoroutine(esperaBigWinDemo(snd.sndbigWin2.length));
                    return;
                }
                else
                {
                    if (Copa.demoMode)
                    {
                        Invoke("DemoSequence", 3f);
                    }
                    RefreshDisplay();
                }
                return;
            }
            if (symbol.Mult == 0)
            {
                if (!inBonus)
                {
                    inBonus = true;
                    lastBonus = 0;
                    StartCoroutine(ShowDemoBonus(symbol.Mult));
                    return;
                }
            }
            else if (symbol.Mult == 1)
            {
                if (!inBonus)
                {
                    lastBonus = 1;
                    StartCoroutine(ShowDemoBonus(symbol.Mult));
                    return;
                }
            }
            else if (symbol.Mult == 2 && !inBonus)
            {
                inBonus = true;
                lastBonus = 2;
                StartCoroutine(ShowDemoBonus(symbol.Mult));
                return;
            }
        }
        public void onEndBonusDemo(string bonusName, int credits, int bonusType, int jackpotIndex, int extra)
        {
            inBonus = false;
            if (Copa.demoMode)
            {
                Invoke("DemoSequence", 3f);
            }
            SetButtons(true);
        }
        /// <summary>
        /// After the same 1 s and 4 s waits as the paid bonus, this opens the jackpot screen for 0
        /// or the cauldron for 2, wired to onEndBonusDemo. It exits early if the demo was stopped
        /// during the wait.
        /// </summary>
        private IEnumerator ShowDemoBonus(int bonus)
        {
            yield return new WaitForSeconds(1f);
            inBonus = true;
            autoPlay = false;
            autoPanel.SetActive(false);
            SetButtons(false);
            yield return new WaitForSeconds(4f);
            if (!Copa.demoMode)
            {
                inBonus = false;
                yield break;
            }
            Replay.SetActive(false);
            if (bonus == 0)
            {
                JackpotScr.EndBonus -= onEndBonus;
                JackpotScr.EndBonus -= onEndBonusDemo;
                JackpotScr.EndBonus += onEndBonusDemo;
                JackpotScr.init(Creditos, coin[coinval.coinIndex], jackpots, replayMode);
                yield break;
            }
            if (bonus == 2)
            {
                Caldeirao.EndBonus -= onEndBonus;
                Caldeirao.EndBonus -= onEndBonusDemo;
                Caldeirao.EndBonus += onEndBonusDemo;
                Caldeirao.init(Creditos, coin[coinval.coinIndex], replayMode);
                yield break;
            }
            yield break;
        }
        /// <summary>
        /// Sum of the raw bet counts, not scaled by coin value.
        /// </summary>
        private int TotalBet()
        {
            int total = 0;
            foreach (int bet in bets)
            {
                total += bet;
            }
            return total;
        }
        /// <summary>
        /// Only the btnE buttons change here. buttonsEnabled also gates the B, T and V keys in
        /// Update.
        /// </summary>
        private void SetButtons(bool enabled)
        {
            foreach (Button button in btnE)
            {
                button.interactable = enabled;
            }
            buttonsEnabled = enabled;
        }
        /// <summary>
        /// Respins to a random stop from 0 to 30 without using a multiplier turn, with
        /// OnRouletteStop as the only handler.
        /// </summary>
        private void FreeSpin()
        {
            RefreshDisplay();
            SetButtons(false);
            Roleta.OnStop -= OnDemoRouletteStop;
            Roleta.OnStop -= OnRouletteStop;
            Roleta.OnStop += OnRouletteStop;
            int position = Random.Range(0, 31);
            Roleta.beginSpin(position);
        }
        public void OnHelp(int index)
        {
            StopDemo();
        }
        /// <summary>
        /// Takes the replayed stop and opens the saved bonus once. It detaches itself so later
        /// spins do not come back here.
        /// </summary>
        private void OnReplayStop(OnOffSimbol symbol)
        {
            autoPlay = false;
            autoPanel.SetActive(false);
            SetButtons(false);
            Roleta.OnStop -= OnDemoRouletteStop;
            Roleta.OnStop -= OnReplayStop;
            if (!inBonus)
            {
                inBonus = true;
                StartCoroutine(ShowReplayBonus(symbol.Mult));
            }
        }
        private IEnumerator ShowReplayBonus(int bonus)
        {
            yield return new WaitForSeconds(4f);
            Replay.SetActive(false);
            if (bonus == 0)
            {
                JackpotScr.EndBonus -= onEndBonus;
                JackpotScr.EndBonus += onEndBonus;
                JackpotScr.init(Creditos, coin[coinval.coinIndex], jackpots, replayMode);
                yield break;
            }
            if (bonus == 1)
            {
                lastBonus = 1;
                Caldeirao.EndBonus -= onEndBonus;
                Caldeirao.EndBonus += onEndBonus;
                Caldeirao.init(Creditos, coin[coinval.coinIndex], replayMode);
                yield break;
            }
            if (bonus == 2)
            {
                // The penalty bonus is a clone of PenaltyModel, placed under the same parent with
                // the same position, rotation and scale. Its end is reported through onEndPenalty.
                GameObject penalty = UnityEngine.Object.Instantiate(PenaltyModel, PenaltyModel.transform.position, PenaltyModel.transform.rotation);
                penalty.transform.parent = PenaltyModel.transform.parent;
                penalty.transform.localScale = PenaltyModel.transform.localScale;
                penalty.GetComponent<BonusGol>().EndPenalty -= onEndPenalty;
                penalty.GetComponent<BonusGol>().EndPenalty += onEndPenalty;
                penalty.GetComponent<BonusGol>().InitBonus(replayMode, false);
                yield break;
            }
            yield break;
        }
        /// <summary>
        /// Saves the bonus index before opening its screen, so if the round is cut short,
        /// StartRound replays it next time. The bottle is emptied after the 4 s wait, before the
        /// bonus screen opens.
        /// </summary>
        private IEnumerator showBonus(int bonus)
        {
            yield return new WaitForSeconds(1f);
            inBonus = true;
            PlayerPrefs.SetInt(mainGame.GameName + "lastBonus_b", bonus);
            PlayerPrefs.Save();
            autoPlay = false;
            autoPanel.SetActive(false);
            SetButtons(false);
            yield return new WaitForSeconds(4f);
            Bottles[bonus].resetBottle();
            Replay.SetActive(false);
            if (bonus == 0)
            {
                JackpotScr.EndBonus -= onEndBonus;
                JackpotScr.EndBonus += onEndBonus;
                JackpotScr.init(Creditos, coin[coinval.coinIndex], jackpots, replayMode);
            }
            else if (bonus == 1)
            {
                Caldeirao.EndBonus -= onEndBonus;
                Caldeirao.EndBonus += onEndBonus;
                Caldeirao.init(Creditos, coin[coinval.coinIndex], replayMode);
            }
            else if (bonus == 2)
            {
                GameObject go = UnityEngine.Object.Instantiate(PenaltyModel, PenaltyModel.transform.position, PenaltyModel.transform.rotation);
                go.transform.parent = PenaltyModel.transform.parent;
                go.transform.localScale = PenaltyModel.transform.localScale;
                go.GetComponent<BonusGol>().EndPenalty -= onEndPenalty;
                go.GetComponent<BonusGol>().EndPenalty += onEndPenalty;
                go.GetComponent<BonusGol>().InitBonus(replayMode, false);
            }
            else
            {
                SetButtons(true);
                if (autoPlay)
                {
                    Joga();
                }
            }
        }
        /// <summary>
        /// Clears the stored penalty state and the saved bonus, then pays the prize through PayWin.
        /// PayWin then decides whether the round ends or continues. With no prize, the round ends
        /// if no turns are left and otherwise gives the buttons back.
        /// </summary>
        public void onEndPenalty(int prize)
        {
            PlayerPrefs.SetInt(mainGame.GameName + "multiplicador", 0);
            PlayerPrefs.SetInt(mainGame.GameName + "time", -1);
            PlayerPrefs.SetInt(mainGame.GameName + "chutes", 0);
            PlayerPrefs.SetInt(mainGame.GameName + "total", 0);
            PlayerPrefs.SetInt(mainGame.GameName + "lastBonus_b", -1);
            PlayerPrefs.Save();
            EventosBonus.EndBonus -= onEndPenalty;
            currentPlay.isBonus = 2;
            winAmount = prize;
            currentPlay.CreditoFinal = Creditos;
            RefreshDisplay();
            replayMode = false;
            Bottles[2].resetBottle();
            if (slotMult.TotalCounter < 1)
            {
                if (winAmount > 0)
                {
                    StartCoroutine(PayWin());
                }
                else
                {
                    EndRound(1132);
                }
            }
            else if (winAmount > 0)
            {
                StartCoroutine(PayWin());
            }
            else
            {
                SetButtons(true);
            }
            inBonus = false;
        }
        /// <summary>
        /// Ignored while the round is hidden. A jackpot win (bonusType 0) resets that jackpot to
        /// its stored start value, or to initialJackpots, and saves it under the current coin
        /// index. Creditos is replaced by the bonus screen's credits, not added to.
        /// </summary>
        public void onEndBonus(string bonusName, int credits, int bonusType, int jackpotIndex, int extra)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            if (bonusType == 0)
            {
                jackpots[jackpotIndex] = PlayerPrefs.GetInt(mainGame.GameName + "initJack_" + jackpotIndex, initialJackpots[jackpotIndex]);
                PlayerPrefs.SetInt(mainGame.GameName + "curJack" + jackpotIndex + "_" + coinval.coinIndex, jackpots[jackpotIndex]);
            }
            PlayerPrefs.SetInt(mainGame.GameName + "lastBonus_b", -1);
            PlayerPrefs.SetInt(mainGame.GameName + "lastBonus", -1);
            PlayerPrefs.Save();
            slotMult.EndSpin -= OnEndSpin;
            JackpotScr.EndBonus -= onEndBonus;
            if (currentPlay != null)
            {
                currentPlay.isBonus = bonusType;
            }
            Creditos = credits;
            if (currentPlay != null)
            {
                currentPlay.CreditoFinal = Creditos;
            }
            RefreshDisplay();
            replayMode = false;
            // lastBonus picks which bottle empties; the cauldron paths set it to 1 before the
            // bonus starts.
            Bottles[lastBonus].resetBottle();
            if (slotMult.TotalCounter < 1)
            {
                EndRound(1132);
            }
            else
            {
                SetButtons(true);
            }
            inBonus = false;
        }
        /// <summary>
        /// Makes PayWin's count-up loop stop waiting one frame per credit, so the remaining count
        /// finishes in the same frame.
        /// </summary>
        public void pagaRapido()
        {
            fastPay = true;
            payFast.SetActive(false);
        }
        private bool fastPay = false;
        /// <summary>
        /// Counts the win into credits one coin per frame, or all at once after pagaRapido.
        /// Creditos is then set to the total fixed at the start. Example: 1000 credits plus a win
        /// of 250 at coin 25 gives 10 steps and ends at 1250.
        /// </summary>
        private IEnumerator PayWin()
        {
            snd.PaySound();
            int finalCredits = Creditos + winAmount;
            // totalWon collects the win in display credits, the second value passed to EndGratis.
            totalWon += winAmount / coin[coinval.coinIndex];
            yield return new WaitForSeconds(snd.sndPay.length);
            bigWin.gameObject.SetActive(false);
            payFast.SetActive(true);
            if (winAmount > 0)
            {
                snd.payLoop();
            }
            int remaining = winAmount / coin[coinval.coinIndex];
            bigPay.SetActive(true);
            while (remaining > 0)
            {
                remaining--;
                Creditos += coin[coinval.coinIndex];
                txtGanho.setNum(remaining.ToString());
                txtCreditos.setNum((Creditos / coin[coinval.coinIndex]).ToString());
                if (!fastPay)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            snd.payStop();
            payFast.SetActive(false);
            winAmount = 0;
            bigPay.SetActive(false);
            Creditos = finalCredits;
            currentPlay.CreditoFinal = Creditos;
            currentPlay.isBonus = -1;
            fastPay = false;
            RefreshDisplay();
            // After payment the round ends if no turns remain; otherwise the buttons return and
            // auto play starts the next spin.
            if (slotMult.TotalCounter < 1)
            {
                EndRound(1120);
            }
            else
            {
                SetButtons(true);
                if (autoPlay)
                {
                    Joga();
                }
            }
        }
        /// <summary>
        /// Writes jackpots, bets, win and credits to the LED panels, with money divided by the coin
        /// value. If any bet is zero, all four markers in xis show. Otherwise markers 1 to 3 hide,
        /// and marker 0 hides only when bets[0] is above 1; if not, it keeps its current state.
        /// </summary>
        private void RefreshDisplay()
        {
            int jackpotIndex = 0;
            int betIndex = 0;
            foreach (PainelLed panel in txtJackpot)
            {
                panel.setNum(jackpots[jackpotIndex].ToString());
                jackpotIndex++;
            }
            foreach (PainelLed panel in txtBets)
            {
                panel.setNum(bets[betIndex].ToString());
                betIndex++;
            }
            txtGanho.setNum((winAmount / coin[coinval.coinIndex]).ToString());
            txtCreditos.setNum((Creditos / coin[coinval.coinIndex]).ToString());
            if (ActiveBetCount() < bets.Length)
            {
                xis[0].SetActive(true);
                xis[1].SetActive(true);
                xis[2].SetActive(true);
                xis[3].SetActive(true);
                return;
            }
            if (bets[0] > 1)
            {
                xis[0].SetActive(false);
            }
            xis[1].SetActive(false);
            xis[2].SetActive(false);
            xis[3].SetActive(false);
        }
        /// <summary>
        /// Counts bets above zero; a result below bets.Length means at least one line has no bet.
        /// </summary>
        private int ActiveBetCount()
        {
            int count = 0;
            foreach (int bet in bets)
            {
                if (bet > 0)
                {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// Formats with pt-BR currency, then strips the currency symbol, a ",00" fraction, dots and
        /// plain spaces. For 1234.5 the ",50" stays and the thousands dot is removed.
        /// </summary>
        public static string toCurrency(float value)
        {
            culture = new CultureInfo("pt-BR");
            return value.ToString("C", culture).Replace("R$", string.Empty).Replace(",00", string.Empty).Replace(".", string.Empty).Replace(" ", string.Empty);
        }
        /// <summary>
        /// Keyboard controls: T opens or steps through help, B spins, J toggles sound and V toggles
        /// auto play. Spinning and opening help need enabled buttons and no running bonus.
        /// </summary>
        private void Update()
        {
            if (buttonsEnabled && !inBonus && !help.gameObject.activeInHierarchy)
            {
                if (Input.GetKeyDown(KeyCode.T))
                {
                    if (!help.gameObject.activeInHierarchy)
                    {
                        help.gameObject.SetActive(true);
                    }
                    else if (help.btNext.interactable)
                    {
                        help.nextScr();
                    }
                    else
                    {
                        help.gameObject.SetActive(false);
                    }
                }
                if (Input.GetKeyDown(KeyCode.B))
                {
                    Joga();
                }
            }
            else if (help.gameObject.activeInHierarchy && Input.GetKeyDown(KeyCode.T))
            {
                help.nextScrLoop();
            }
            if (Input.GetKeyDown(KeyCode.J))
            {
                tSound.isOn = !tSound.isOn;
            }
            if (buttonsEnabled && Input.GetKeyDown(KeyCode.V) && !autoPlay)
            {
                toggleAuto();
                // Returning here keeps the check below from seeing autoPlay, now true, and
                // toggling it straight back off in the same frame.
                return;
            }
            if (Input.GetKeyDown(KeyCode.V) && autoPlay)
            {
                toggleAuto();
            }
        }
    }
}
