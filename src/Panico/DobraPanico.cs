/*
 * Runs a three-round door bonus in which the amount carried in from the player's win is doubled
 * for each won round or lost entirely on a loss. When the object is enabled it takes the player's
 * win coins and decides in advance whether each round will be won. It then waits for a door to be
 * picked, either by key (SelectDoor, then OpenByKey) or by click (MouseClick). setupOpenDoor
 * resolves the round: a win in round one or two fades to the next round and offers Take. A loss, a
 * third win or Take shows the final result, closing through the curtain popup if one is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using Jaltalor;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Panico {
    public class DobraPanico : PopUpsController {

        private SlotPlayer MPlayer {
            get {
                return SlotPlayer.Instance;
            }
        }

        private SoundMaster MSound {
            get {
                return SoundMaster.Instance;
            }
        }

        private GuiController MGUI {
            get {
                return GuiController.Instance;
            }
        }

        public AudioClip sndWin;
        public AudioClip sndLose;
        public AudioClip sndOpen;

        public Button btnTake;

        /// <summary>
        /// One doll per door, indexed by door number 0 or 1.
        /// </summary>
        public Animator[] Doll;

        public Animator door;

        public GameObject wonMsg;

        public SpriteRenderer fundo;
        /// <summary>
        /// Background sprites indexed by door; fundos[i] is shown while door i is highlighted or
        /// picked.
        /// </summary>
        public Sprite[] fundos;

        public Text txtPremio;
        public Text txtRodada;
        public Text txtWon;

        public GameObject ReadyMsg;
        public GameObject resultMsg;
        public GameObject prizeText;

        /// <summary>
        /// Highlights for door 0 and door 1; each one's Animator runs while the player is choosing
        /// and is stopped once a door is picked.
        /// </summary>
        public GameObject[] selectors;

        public PumpkinsCtl[] Pumpkins;

        public FadeScr Fade;

        /// <summary>
        /// Blocks door input while a door is opening and between rounds; StartBonus sets it, and
        /// after a won round finishFadeOut sets it again.
        /// </summary>
        private bool canClick = false;

        private int totalBonus = 0;
        /// <summary>
        /// Zero-based round index into wins; the round label shows this value plus one.
        /// </summary>
        private int curRound = 0;

        /// <summary>
        /// Door currently highlighted or picked: 0 or 1.
        /// </summary>
        private int doorChoosen = 0;

        /// <summary>
        /// Preset outcome for each of the three rounds.
        /// </summary>
        private bool[] wins = new bool[3] { false, false, false };

        /// <summary>
        /// Each round can only be won if its payment, added to the earlier payable rounds, passes
        /// the database check. With a = 10 the checks are 20, then 30 + 20 = 50, then 40 + 50 = 90.
        /// Random.Range(0, 100) returns 0 to 99, so the thresholds give rounds one, two and three
        /// 89, 69 and 49 chances in 100.
        /// </summary>
        public void StartBonus(int a) {
            totalBonus = a;
            txtPremio.text = totalBonus.ToString();
            txtRodada.text = (curRound + 1).ToString();

            fundo.sprite = fundos[0];

            btnTake.interactable = false;

            int z = 0;

            if (getPossible(a * 2)) {
                if(UnityEngine.Random.Range(0, 100) > 10)
                    wins[0] = true;

                z = a * 2;
            }

            if (getPossible((a * 3) + z)) {
                z += a * 3;

                if (UnityEngine.Random.Range(0, 100) > 30)
                    wins[1] = true;
            }

            if (getPossible((a * 4) + z)) {
                if(UnityEngine.Random.Range(0, 100) > 50)
                    wins[2] = true;
            }

            // The good doll starts behind door 0 when round one will be won, and behind door 1
            // otherwise.
            if (wins[0]) {
                Doll[0].Play("IdleGood");
                Doll[1].Play("IdleBad");
            }
            else {
                Doll[1].Play("IdleGood");
                Doll[0].Play("IdleBad");
            }

            canClick = true;
        }

        /// <summary>
        /// Hooks up the door-animation end and the fade callbacks, then starts the bonus with the
        /// player's win coins, which are zeroed afterwards because the amount now lives in
        /// totalBonus.
        /// </summary>
        void OnEnable() {
            door.GetComponent<OnAnimationEnd>().endAnimation += onOpenDoor;
            Fade.finishIn += finishFadeIn;
            Fade.finishOut += finishFadeOut;

            btnTake.gameObject.SetActive(false);
            btnTake.interactable = false;

            StartBonus(MPlayer.WinCoins);

            MPlayer.SetWinCoinsCount(0);
        }

        /// <summary>
        /// After a won round's fade the Take button is interactable, so door input reopens; in
        /// other cases input stays blocked.
        /// </summary>
        void finishFadeOut() {
            if (btnTake.interactable)
                canClick = true;
        }

        /// <summary>
        /// Opens the door that SelectDoor left highlighted. The chosen door's doll is set to good
        /// or bad from wins[curRound], so the outcome is the same whichever door is picked.
        /// </summary>
        public void OpenByKey() {

            if (!canClick)
                return;

            canClick = false;

            fundo.sprite = fundos[doorChoosen];

            door.Play("Choose_" + doorChoosen);
            MSound.PlayClip(0f, sndOpen);

            if (doorChoosen == 0) {
                selectors[0].SetActive(true);
                selectors[1].SetActive(false);

                // Stopping the selector's Animator freezes the highlight on the chosen door while
                // it opens.
                selectors[0].GetComponent<Animator>().enabled = false;

                if (wins[curRound]) {
                    Doll[0].Play("IdleGood");
                    Doll[1].Play("IdleBad");
                }
                else {
                    Doll[1].Play("IdleGood");
                    Doll[0].Play("IdleBad");
                }
            }
            else {
                selectors[1].SetActive(true);
                selectors[0].SetActive(false);

                selectors[1].GetComponent<Animator>().enabled = false;

                if (wins[curRound]) {
                    Doll[1].Play("IdleGood");
                    Doll[0].Play("IdleBad");
                }
                else {
                    Doll[0].Play("IdleGood");
                    Doll[1].Play("IdleBad");
                }
            }

            // The door animation's end event calls onOpenDoor to play the reveal, while
            // setupOpenDoor handles the payout on its own 1.5-second delay.
            door.Play("OpenDoor");

            StartCoroutine(setupOpenDoor());
        }

        /// <summary>
        /// Same steps as OpenByKey, but for door id, which also becomes doorChoosen; any id other
        /// than 0 is treated as door 1 for the selectors and dolls.
        /// </summary>
        public void MouseClick(int id) {

            if (!canClick)
                return;

            canClick = false;

            doorChoosen = id;

            fundo.sprite = fundos[id];

            door.Play("Choose_" + id);
            MSound.PlayClip(0f, sndOpen);

            if (id == 0) {
                selectors[0].SetActive(true);
                selectors[1].SetActive(false);

                selectors[0].GetComponent<Animator>().enabled = false;

                if (wins[curRound]) {
                    Doll[0].Play("IdleGood");
                    Doll[1].Play("IdleBad");
                }
                else {
                    Doll[1].Play("IdleGood");
                    Doll[0].Play("IdleBad");
                }
            }
            else {
                selectors[1].SetActive(true);
                selectors[0].SetActive(false);

                selectors[1].GetComponent<Animator>().enabled = false;

                if (wins[curRound]) {
                    Doll[1].Play("IdleGood");
                    Doll[0].Play("IdleBad");
                }
                else {
                    Doll[0].Play("IdleGood");
                    Doll[1].Play("IdleBad");
                }
            }

            door.Play("OpenDoor");

            StartCoroutine(setupOpenDoor());
        }

        /// <summary>
        /// Resolves the round 1.5 seconds after a door is chosen. The label shows 2 &lt;&lt;
        /// curRound, that is x2, x4 and x8 for rounds 0, 1 and 2, while totalBonus doubles each
        /// time. The label is therefore the overall multiple of the starting amount: 10 becomes 20,
        /// then 40, then 80.
        /// </summary>
        IEnumerator setupOpenDoor() {
            btnTake.interactable = false;

            yield return new WaitForSeconds(1.5f);

            // A win in round one or two: after 3 seconds the fade-in, which moves to the next
            // round, begins and Take is offered.
            if (wins[curRound] && curRound < 2) {
                txtWon.text = "x" + (2 << curRound).ToString();
                wonMsg.SetActive(true);
                totalBonus *= 2;
                txtPremio.text = totalBonus.ToString();

                MSound.PlayClip(0f, sndWin);

                yield return new WaitForSeconds(3f);

                Fade.gameObject.SetActive(true);
                Fade.FadeIn();
                wonMsg.SetActive(false);
                btnTake.gameObject.SetActive(true);
                btnTake.interactable = true;
            }
            else {
                // A third win ends the bonus with the final total.
                if (wins[curRound] && curRound == 2) {
                    btnTake.interactable = false;
                    txtWon.text = "x" + (2 << curRound).ToString();
                    wonMsg.SetActive(true);
                    totalBonus *= 2;
                    txtPremio.text = totalBonus.ToString();

                    MSound.PlayClip(0f, sndWin);

                    yield return new WaitForSeconds(3f);

                    wonMsg.SetActive(false);
                    showFinalResult();
                }
                else {
                    // A loss forfeits everything, including the player's win coins, and the result
                    // shows 0.
                    btnTake.interactable = false;
                    totalBonus = 0;
                    txtWon.text = "x0";
                    txtPremio.text = "0";
                    MPlayer.SetWinCoinsCount(0);
                    wonMsg.SetActive(true);

                    MSound.PlayClip(0f, sndLose);

                    yield return new WaitForSeconds(3f);

                    wonMsg.SetActive(false);
                    showFinalResult();
                }
            }
        }

        /// <summary>
        /// Advances to the next round, resets the highlight to door 0 with the dolls for that
        /// round's outcome, then fades back out.
        /// </summary>
        void finishFadeIn() {
            curRound++;

            txtRodada.text = (curRound + 1).ToString();

            setupScreenDoor(0);

            Fade.FadeOut();
        }

        /// <summary>
        /// Keeps the current total and ends the bonus; the call is ignored unless Take is
        /// interactable, which is only after a win in round one or two.
        /// </summary>
        public void takeWon() {
            if (!btnTake.interactable)
                return;

            canClick = false;
            btnTake.interactable = false;

            showFinalResult();
        }

        /// <summary>
        /// Highlights door val without opening it: re-enables the selector animation and places the
        /// good or bad doll there according to wins[curRound].
        /// </summary>
        void setupScreenDoor(int val) {

            doorChoosen = val;

            fundo.sprite = fundos[val];

            door.Play("Choose_" + val);

            if (val == 0) {
                selectors[0].SetActive(true);
                selectors[1].SetActive(false);

                selectors[0].GetComponent<Animator>().enabled = true;

                if (wins[curRound]) {
                    Doll[0].Play("IdleGood");
                    Doll[1].Play("IdleBad");
                }
                else {
                    Doll[1].Play("IdleGood");
                    Doll[0].Play("IdleBad");
                }
            }
            else {
                selectors[1].SetActive(true);
                selectors[0].SetActive(false);

                selectors[1].GetComponent<Animator>().enabled = true;

                if (wins[curRound]) {
                    Doll[1].Play("IdleGood");
                    Doll[0].Play("IdleBad");
                }
                else {
                    Doll[0].Play("IdleGood");
                    Doll[1].Play("IdleBad");
                }
            }
        }

        /// <summary>
        /// Toggles the highlight between doors 0 and 1 while input is allowed.
        /// </summary>
        public void SelectDoor() {

            if (!canClick)
                return;

            if (doorChoosen == 0)
                doorChoosen = 1;
            else
                doorChoosen = 0;

            setupScreenDoor(doorChoosen);
        }

        /// <summary>
        /// Passes -1 in place of a line bet, together with totalBonus; onfinishMessage runs when
        /// the message finishes.
        /// </summary>
        void showFinalResult() {
            GameObject rsl = Instantiate(resultMsg, transform);
            rsl.GetComponent<ResultMsg>().finishMsg += onfinishMessage;
            rsl.GetComponent<ResultMsg>().ShowMsg(-1, totalBonus);
        }

        /// <summary>
        /// With no popup open, the window closes straight away. Otherwise the CurtainPanico popup
        /// is closed and then reopened, and this window closes after the reopen; each callback
        /// clears itself first so that it runs only once.
        /// </summary>
        void onfinishMessage() {
            if (MGUI.HasNoPopUp) {
                CloseWindow();
            }
            else {
                Curtain cur = MGUI.GetPopUpWindowByDescription("CurtainPanico").gameObject.GetComponent<Curtain>();
                if (cur != null) {
                    cur.CloseCurtain();
                    cur.finishClose = delegate {
                        cur.finishClose = null;
                        cur.OpenCurtain();
                        cur.finishOpen = delegate {
                            cur.finishOpen = null;
                            CloseWindow();
                        };
                    };
                }
                else {
                    CloseWindow();
                }
            }
        }

        /// <summary>
        /// Runs when the door animation ends and plays the good or bad reveal, according to
        /// wins[curRound], on the chosen door's doll.
        /// </summary>
        public void onOpenDoor() {
            if (doorChoosen == 0) {
                if (wins[curRound]) {
                    Doll[0].Play("GoodDoll");
                }
                else {
                    Doll[0].Play("BadDoll");
                }
            }
            else {
                if (wins[curRound]) {
                    Doll[1].Play("GoodDoll");
                }
                else {
                    Doll[1].Play("BadDoll");
                }
            }
        }

        /// <summary>
        /// Asks the database's PodePagarBonus about the amount as given, with no line-bet factor
        /// applied.
        /// </summary>
        bool getPossible(int vl) {
            return MPlayer.database.PodePagarBonus(vl);
        }
    }
}
