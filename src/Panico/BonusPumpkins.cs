/*
 * Runs a two-round pumpkin bonus in which three pumpkins reveal a digit, an operator and a digit,
 * and the value of that equation is added to the bonus total. StartBonus builds a pool of
 * candidate equations the database reports as payable, draws one per round, and shows a ready
 * message. It then hands over to onFinishPrepare, which enables input and starts a 60-second
 * countdown. Pumpkins open one at a time through Select, Open, OpenByClick or, once the countdown
 * runs out, AutoSelectAndOpen, and each one reports back through showResultBonus. After round one
 * a fade loads the second equation, and after round two the result message closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using DG.Tweening;
using Jaltalor;

namespace Panico {
    public class BonusPumpkins : PopUpsController {

        /// <summary>
        /// Shortcut to the SlotPlayer singleton, read on every use; it supplies LineBet and the
        /// database payout check.
        /// </summary>
        private SlotPlayer MPlayer {
            get {
                return SlotPlayer.Instance;
            }
        }

        public Text txtPremio;
        public Text txtTimer;
        public GameObject ReadyMsg;
        public GameObject resultMsg;
        public GameObject prizeText;
        public GameObject blinkText;
        /// <summary>
        /// lifes[1] is hidden when round two is set up, and lifes[0] is hidden when round two pays.
        /// </summary>
        public GameObject[] lifes;

        /// <summary>
        /// Candidate equations, rebuilt by StartBonus; the first draw is removed from it so that
        /// round two gets a different entry.
        /// </summary>
        private List<PumpkinsPrize> Prizes = new List<PumpkinsPrize>();

        public PumpkinsCtl[] Pumpkins;

        /// <summary>
        /// Seconds left before auto play; only TimerAuto decrements it.
        /// </summary>
        private int curTimer = 60;
        /// <summary>
        /// Makes sure the countdown starts on the first onFinishPrepare only, and not again after
        /// the round-two fade.
        /// </summary>
        private bool first = true;

        public FadeScr Fade;

        private PumpkinsPrize prize1;
        private PumpkinsPrize prize2;

        /// <summary>
        /// Running bonus: it starts at the win passed to StartBonus and gains each revealed
        /// equation's value, without the LineBet factor.
        /// </summary>
        private int totalBonus = 0;
        private bool isSecondRound = false;
        /// <summary>
        /// Input gate: cleared as soon as a pumpkin starts opening and set again by showResultBonus
        /// or onFinishPrepare, so only one pumpkin opens at a time.
        /// </summary>
        private bool canClick = false;
        private bool autoMode = false;
        /// <summary>
        /// Stops a round from paying twice when more than one pumpkin reports after all three are
        /// open.
        /// </summary>
        private bool roundResolved = false;

        private GameObject msg;

        /// <summary>
        /// Index of the highlighted pumpkin; Open uses it, and Select, OpenByClick and
        /// AutoSelectAndOpen update it.
        /// </summary>
        private int curIndex = 0;

        /// <summary>
        /// Ticks once per second by rescheduling itself with Invoke. Starting from 60, the first
        /// call shows 59, and the call about 60 seconds later finds 0 and switches to auto play.
        /// </summary>
        void TimerAuto() {
            if (curTimer > 0) {
                curTimer--;
                Invoke("TimerAuto", 1f);
                txtTimer.text = curTimer.ToString();
            }
            else {
                // The autoMode check means auto play is entered only once; any manual input clears
                // autoMode and cancels this timer.
                if (!autoMode) {
                    txtTimer.text = "Auto";
                    CancelInvoke("TimerAuto");
                    autoMode = true;
                    AutoSelectAndOpen();
                }
            }
        }

        /// <summary>
        /// The ten 1+d entries (worth 10 to 19) are always added, so the pool is never empty and
        /// both draws have entries to choose from.
        /// </summary>
        public void StartBonus(int win) {

            Prizes.Clear();
            Prizes.Add(new PumpkinsPrize() { v1 = "1", v2 = "+", v3 = "0" });
            Prizes.Add(new PumpkinsPrize() { v1 = "1", v2 = "+", v3 = "1" });
            Prizes.Add(new PumpkinsPrize() { v1 = "1", v2 = "+", v3 = "2" });
            Prizes.Add(new PumpkinsPrize() { v1 = "1", v2 = "+", v3 = "3" });
            Prizes.Add(new PumpkinsPrize() { v1 = "1", v2 = "+", v3 = "4" });
            Prizes.Add(new PumpkinsPrize() { v1 = "1", v2 = "+", v3 = "5" });
            Prizes.Add(new PumpkinsPrize() { v1 = "1", v2 = "+", v3 = "6" });
            Prizes.Add(new PumpkinsPrize() { v1 = "1", v2 = "+", v3 = "7" });
            Prizes.Add(new PumpkinsPrize() { v1 = "1", v2 = "+", v3 = "8" });
            Prizes.Add(new PumpkinsPrize() { v1 = "1", v2 = "+", v3 = "9" });

            // total holds win plus every accepted prize, so each later candidate is checked
            // against the cumulative sum. Example: with win 50, accepting 2+0 (20) makes total 70,
            // and 2+1 (21) is then checked as 91.
            int total = win;

            // Addition entries concatenate their digits: i+j is worth the two-digit number ij, so
            // 2+7 is worth 27.
            for (int i = 2; i < 10; i++) {
                for (int j = 0; j < 10; j++) {
                    int prz = getPrize(i.ToString(), "+", j.ToString());

                    if (getPossible(prz + total)) {
                        total += prz;
                        Prizes.Add(new PumpkinsPrize() { v1 = i.ToString(), v2 = "+", v3 = j.ToString() });
                    }
                }
            }

            // Multiplication entries are worth i times j, which is 0 when j is 0.
            for (int i = 1; i < 10; i++) {
                for (int j = 0; j < 10; j++) {
                    int prz = getPrize(i.ToString(), "x", j.ToString());

                    if (getPossible(prz + total)) {
                        total += prz;
                        Prizes.Add(new PumpkinsPrize() { v1 = i.ToString(), v2 = "x", v3 = j.ToString() });
                    }
                }
            }

            // Entries with 0 as the middle symbol are worth the three-digit number i0j; for
            // example, 3,0,5 is worth 305.
            for (int i = 1; i < 10; i++) {
                for (int j = 0; j < 10; j++) {
                    int prz = getPrize(i.ToString(), "0", j.ToString());

                    if (getPossible(prz + total)) {
                        total += prz;
                        Prizes.Add(new PumpkinsPrize() { v1 = i.ToString(), v2 = "0", v3 = j.ToString() });
                    }
                }
            }

            // Draws round one's equation and removes it from the pool so that the second draw
            // cannot pick the same entry.
            int rnd = UnityEngine.Random.Range(0, Prizes.Count);
            if (rnd == Prizes.Count) rnd--;
            prize1 = Prizes[rnd];
            Prizes.RemoveAt(rnd);

            rnd = UnityEngine.Random.Range(0, Prizes.Count);
            if (rnd == Prizes.Count) rnd--;
            prize2 = Prizes[rnd];

            // Pumpkins 0, 1 and 2 show the first digit, the operator and the second digit, in that
            // order.
            Pumpkins[0].setupSymbol(prize1.v1);
            Pumpkins[1].setupSymbol(prize1.v2);
            Pumpkins[2].setupSymbol(prize1.v3);

            // Every pumpkin calls showResultBonus once its number is shown; that handler decides
            // whether the round is complete.
            Pumpkins[0].onShowNumber += showResultBonus;
            Pumpkins[1].onShowNumber += showResultBonus;
            Pumpkins[2].onShowNumber += showResultBonus;

            isSecondRound = false;
            roundResolved = false;

            // Both the ready animation's end event and a 2.2-second timer lead to onFinishPrepare,
            // which cancels the timer and destroys msg, so whichever comes first stops the other.
            msg = Instantiate(ReadyMsg, transform);
            msg.GetComponent<OnAnimationEnd>().endAnimation += onFinishPrepare;
            msg.GetComponent<Animator>().Play("ReadyAnim");

            CancelInvoke("onFinishPrepare");
            Invoke("onFinishPrepare", 2.2f);

            totalBonus = win;
            txtPremio.text = totalBonus.ToString();
        }

        /// <summary>
        /// Opens a round for input. It also runs after the round-two fade through finishFadeOut; by
        /// then first is false, and auto play, if it is on, resumes after one second.
        /// </summary>
        void onFinishPrepare() {
            CancelInvoke("onFinishPrepare");
            curIndex = 0;
            Pumpkins[0].canClick = true;
            Pumpkins[1].canClick = true;
            Pumpkins[2].canClick = true;
            canClick = true;
            if (msg != null)
                Destroy(msg);

            if (first) {
                TimerAuto();
                first = false;
            }

            if (autoMode) {
                Invoke("AutoSelectAndOpen", 1f);
            }
        }

        /// <summary>
        /// If no selector is visible, highlights pumpkin 0; otherwise advances curIndex and wraps
        /// around, so 2 goes back to 0. Every call ends auto play and stops the countdown.
        /// </summary>
        public void Select() {
            autoMode = false;
            CancelInvoke("TimerAuto");
            CancelInvoke("AutoSelectAndOpen");
            txtTimer.text = string.Empty;

            if (!Pumpkins[0].Selector.activeInHierarchy && !Pumpkins[1].Selector.activeInHierarchy && !Pumpkins[2].Selector.activeInHierarchy) {
                Pumpkins[0].Selector.SetActive(true);
                curIndex = 0;
            }
            else {
                if (curIndex + 1 < Pumpkins.Length)
                    curIndex += 1;
                else
                    curIndex = 0;

                int i = 0;

                foreach (PumpkinsCtl pmk in Pumpkins) {
                    pmk.Selector.SetActive(i == curIndex);
                    i++;
                }
            }
        }

        /// <summary>
        /// Opens pumpkin id only if input is allowed and that pumpkin is still closed, but it
        /// always moves the highlight to id, even when the open is refused.
        /// </summary>
        public void OpenByClick(int id) {
            autoMode = false;
            CancelInvoke("TimerAuto");
            CancelInvoke("AutoSelectAndOpen");
            txtTimer.text = string.Empty;

            curIndex = id;
            if (canClick) {
                if (!Pumpkins[curIndex].isOpen) {
                    Pumpkins[curIndex].beginOpen();
                    canClick = false;
                }
            }

            int i = 0;

            foreach (PumpkinsCtl pmk in Pumpkins) {
                pmk.Selector.SetActive(i == curIndex);
                i++;
            }
        }

        /// <summary>
        /// Highlights and opens the lowest-index closed pumpkin; while auto play lasts,
        /// showResultBonus calls this again one second after each pumpkin reports.
        /// </summary>
        void AutoSelectAndOpen() {

            for (int i = 0; i < 3; i++) {
                if (!Pumpkins[i].isOpen) {
                    curIndex = i;
                    break;
                }
            }

            int j = 0;

            foreach (PumpkinsCtl pmk in Pumpkins) {
                pmk.Selector.SetActive(j == curIndex);
                j++;
            }

            Pumpkins[curIndex].beginOpen();
            canClick = false;
        }

        /// <summary>
        /// Opens in two steps: a call made with nothing highlighted only highlights pumpkin 0, and
        /// later calls open the highlighted pumpkin if input allows.
        /// </summary>
        public void Open() {
            autoMode = false;
            CancelInvoke("TimerAuto");
            CancelInvoke("AutoSelectAndOpen");
            txtTimer.text = string.Empty;

            if (!Pumpkins[0].Selector.activeInHierarchy && !Pumpkins[1].Selector.activeInHierarchy && !Pumpkins[2].Selector.activeInHierarchy) {
                Pumpkins[0].Selector.SetActive(true);
                curIndex = 0;
            }
            else {
                if (canClick) {
                    if (!Pumpkins[curIndex].isOpen) {
                        Pumpkins[curIndex].beginOpen();
                        canClick = false;
                    }
                }
            }
        }

        /// <summary>
        /// Passes LineBet and totalBonus to the result message, and closes this window when that
        /// message reports it is finished.
        /// </summary>
        void showFinalResult() {
            GameObject rsl = Instantiate(resultMsg, transform);
            rsl.GetComponent<ResultMsg>().finishMsg += CloseWindow;
            rsl.GetComponent<ResultMsg>().ShowMsg(MPlayer.controls.LineBet, totalBonus);
        }

        /// <summary>
        /// Ends round two: after 1.2 seconds the equation text old is replaced by a +vl text, which
        /// is removed one second later, and then the final result appears.
        /// </summary>
        IEnumerator showResultWaitForSec(int vl, GameObject old) {

            yield return new WaitForSeconds(1.2f);

            if (old != null)
                Destroy(old);

            GameObject tmp = Instantiate(prizeText, transform);
            tmp.transform.position = transform.position;
            tmp.GetComponent<PrizeText>().ShowText("+" + vl.ToString());

            yield return new WaitForSeconds(1.0f);

            if (tmp != null)
                Destroy(tmp);

            showFinalResult();
        }

        /// <summary>
        /// Until all three pumpkins are open, this only re-enables input and continues auto play;
        /// once all are open, it pays the current round's equation a single time.
        /// </summary>
        void showResultBonus() {
            if (Pumpkins[0].isOpen && Pumpkins[1].isOpen && Pumpkins[2].isOpen) {
                if (roundResolved) return;
                roundResolved = true;

                if (isSecondRound) {

                    // Round two pays prize2 and shows the whole equation, for example 3x4=12 or
                    // 2+7=27; input stays disabled while the coroutine finishes the bonus.
                    lifes[0].SetActive(false);

                    int prizeTotal = getPrize(prize2.v1, prize2.v2, prize2.v3);
                    totalBonus += prizeTotal;
                    txtPremio.text = totalBonus.ToString();

                    GameObject tmp = Instantiate(blinkText, transform);
                    tmp.transform.position = transform.position;
                    tmp.GetComponent<BlinkPrizeText>().ShowText(prize2.v1 + prize2.v2 + prize2.v3 + "=" + prizeTotal);

                    StartCoroutine(showResultWaitForSec(prizeTotal, tmp));

                    canClick = false;
                }
                else {

                    // Round one pays prize1, shows +value and starts the fade to round two.
                    GameObject tmp = Instantiate(prizeText, transform);
                    tmp.transform.position = transform.position;

                    int prizeTotal = getPrize(prize1.v1, prize1.v2, prize1.v3);
                    totalBonus += prizeTotal;
                    txtPremio.text = totalBonus.ToString();

                    tmp.GetComponent<PrizeText>().ShowText("+" + prizeTotal.ToString());

                    // setupSecondRound is reached from both the fade-in callback and a 1.4-second
                    // timer; it cancels the timer when it runs, so an early fade callback prevents
                    // the timed call. finishFadeOut is wired the same way for the later fade-out.
                    Fade.finishIn += setupSecondRound;
                    Fade.finishOut += finishFadeOut;
                    Fade.gameObject.SetActive(true);

                    CancelInvoke("setupSecondRound");
                    Invoke("setupSecondRound", 1.4f);

                    // After this flip, the next full reveal pays prize2.
                    isSecondRound = true;
                    canClick = true;
                }
            }
            else {
                // Not every pumpkin is open yet: input is allowed again, and in auto play the next
                // closed pumpkin opens after one second.
                canClick = true;

                if (autoMode) {
                    Invoke("AutoSelectAndOpen", 1f);
                }
            }
        }

        /// <summary>
        /// Reached from the fade-out callback or a 1.4-second timer; it opens round two for input
        /// through onFinishPrepare.
        /// </summary>
        void finishFadeOut() {
            CancelInvoke("finishFadeOut");
            onFinishPrepare();
        }

        /// <summary>
        /// Clears roundResolved so that round two can pay, loads prize2's symbols, hides one life
        /// indicator and starts the fade-out.
        /// </summary>
        void setupSecondRound() {
            CancelInvoke("setupSecondRound");

            roundResolved = false;

            Pumpkins[0].setupSymbol(prize2.v1);
            Pumpkins[1].setupSymbol(prize2.v2);
            Pumpkins[2].setupSymbol(prize2.v3);

            lifes[1].SetActive(false);

            Fade.FadeOut();

            CancelInvoke("finishFadeOut");
            Invoke("finishFadeOut", 1.4f);
        }

        /// <summary>
        /// Scales the value by LineBet before asking the database's PodePagarBonus; for example, 27
        /// at LineBet 5 checks 135.
        /// </summary>
        bool getPossible(int vl) {

            vl *= MPlayer.controls.LineBet;

            return MPlayer.database.PodePagarBonus(vl);
        }

        /// <summary>
        /// Evaluates a symbol triple: + concatenates the digits (2,+,7 gives 27), x or X multiplies
        /// them (3,x,4 gives 12), and any other middle symbol is concatenated between them (3,0,5
        /// gives 305). int.Parse throws if the text it gets is not numeric.
        /// </summary>
        int getPrize(string pz1, string pz2, string pz3) {
            if (pz2 == "+")
                return int.Parse(pz1 + pz3);

            if (pz2 == "x" || pz2 == "X")
                return int.Parse(pz1) * int.Parse(pz3);

            return int.Parse(pz1 + pz2 + pz3);
        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }
}
