/*
 * Runs a three-reel, 3x3 bonus round in which the player tries to complete up to five paylines
 * made of one chosen symbol. Each time the component is enabled, it picks the symbol, which
 * withholds high prizes the database percentage check rejects, builds the reels and random
 * generator, then plays an intro spin and swaps in the chosen icon set. After each spin,
 * verificaBonus marks paylines whose cells match, either on the live reels or through cells
 * already revealed on the slots overlay. FinishBonus either spins again or pays out and raises
 * onEnd. The random generator is rerolled every frame while canUpdate is set, and each spin reads
 * its current stop indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;




namespace DordaVik {

    public class BonusTiger : Jaltalor.PopUpsController 
    {
        public Animator bgColor;
        public Jaltalor.OnAnimationEnd animEnvelope;
        public Jaltalor.OnAnimationEnd animSimbolo;
        public Sprite x10;
        public UnityEngine.UI.Image simbolox10Img;
        public GameObject Envelope;
        public Jaltalor.BonusLines Linhas;
        public Jaltalor.SlotBonusTiger allLines;

        public RNGType RandomGenerator;

        [SerializeField] private Jaltalor.EaseAnim inRotType;

        [SerializeField]
        [Tooltip("Time in rotation part, 0-1 sec")]
        private float inRotTime = 0.3f;

        [SerializeField]
        [Tooltip("In rotation part angle, 0-10 deg")]
        private float inRotAngle = 7f;

        [Space(16)]

        [SerializeField] private Jaltalor.EaseAnim outRotType;

        [SerializeField]
        [Tooltip("Time out rotation part, 0-1 sec")]
        private float outRotTime = 0.3f;

        [SerializeField]
        [Tooltip("Out rotation part angle, 0-10 deg")]
        private float outRotAngle = 7f;

        [Space(16)]

        [SerializeField] private Jaltalor.EaseAnim mainRotateType;

        [SerializeField]
        [Tooltip("Time main rotation part, sec")]
        private float mainRotateTime = 4f;

        /// <summary>
        /// Percentage of the main spin time. SpinReels divides it by 100, so 10 reaches Begin as
        /// 0.1, while SpinReelsLinear passes 0 instead.
        /// </summary>
        [Tooltip("min 0% - max 20%, change rotateTime")]
        [SerializeField]
        private int mainRotateTimeRandomize = 10;

        /// <summary>
        /// Overlay cells in row-major order: 0-2 are the top row (RayCasters[0]), 3-5 the middle
        /// row and 6-8 the bottom row, and the column matches the SlotsG index.
        /// </summary>
        public Jaltalor.SlotBonusTiger[] slots;
        /// <summary>
        /// Three reels indexed by column, each read through RayCasters 0 (top), 1 (middle) and 2
        /// (bottom) by the line checks.
        /// </summary>
        public Jaltalor.SlotGroupBehavior[] SlotsG;

        private RNG rng;
        public GameObject tilePrefab;

        //Basic properties
        private int slotTilesCount = 30;

        [SerializeField]
        [Jaltalor.ArrayElementTitle("iconSprite")]
        public Jaltalor.SlotIcon[] slotIcons1,slotIcons2,slotIcons3,slotIcons4,slotIcons5,slotIcons6,slotIcons7, slotIconsFake;

        [Space(8)]
        [SerializeField] public Jaltalor.WinSymbolBehavior[] winSymbolBehaviors;

        /// <summary>
        /// Maps rID to the symbol name used as BonusID, passed to setFigure and written in the
        /// withheld-prize log.
        /// </summary>
        private Dictionary<int,string> dic = new Dictionary<int,string>() {
            {0,"laranja"},
            {1,"foguetes"},
            {2,"envelope"},
            {3,"saco"},
            {4,"amuleto"},
            {5,"lingoteB"},
            {6,"wild"},
        };
        /// <summary>
        /// Prize multiplier per rID, in the same order as dic.
        /// </summary>
        int[] premios = new int[] {
            3,
            5,
            8,
            10,
            25,
            100,
            250
        };
        string BonusID = "laranja";
        private int rID;
        /// <summary>
        /// One flag per payline. Once set, a flag stays set until startRandom clears it, and
        /// runsEmJogo counts the set flags.
        /// </summary>
        bool[] saiuLinha = {false,false,false,false,false};
        private int runs = 5;

        int Premio = 0;

        bool canUpdate = false;

        /// <summary>
        /// Icon set for the chosen rID. ShowLogoBonusInit swaps it into every reel after the intro
        /// spin.
        /// </summary>
        private Jaltalor.SlotIcon[] Novos;

        private Jaltalor.SlotPlayer MPlayer {
            get { return Jaltalor.SlotPlayer.Instance; }
        }

        private Jaltalor.GuiController MGui {
            get { return Jaltalor.GuiController.Instance; }
        }

        private Jaltalor.SoundMaster Sound {
            get { return Jaltalor.SoundMaster.Instance; }
        }

        public static BonusTiger CurrentSlot { get; private set; }

        /// <summary>
        /// Raised once, at the end of FinishBonus, with the overlay slots, the final prize and this
        /// controller.
        /// </summary>
        public delegate void OnEnd(Jaltalor.SlotBonusTiger[] lines, int wins, Jaltalor.PopUpsController controller);
        public event OnEnd onEnd;


        /// <summary>
        /// Starts every reel with the configured easing and timing toward its stop index, and hands
        /// a to par.Start as the continuation. Callers reach verificaBonus only through that
        /// continuation.
        /// </summary>
        void SpinReels(Action a)
        {
            var par = new Jaltalor.ParallelTween();
            // rands is the RNG's live array, which Update keeps rewriting, so each reel's index is
            // copied into r now to fix it for that reel's closure.
            var rands = rng.GetRandSymbols();
            for (int i = 0; i < SlotsG.Length; i++)
            {
                var n = i;
                var r = rands[i];
                par.Add(done => SlotsG[n].Begin(this.mainRotateType, this.inRotType, this.outRotType, this.mainRotateTime,
                this.mainRotateTimeRandomize / 100f, this.inRotTime, this.outRotTime, this.inRotAngle, this.outRotAngle, r, done));
            }
            par.Start(a);
        }

        /// <summary>
        /// Runs once, after the first OnEnable, so it hides the paylines and overlay cells again
        /// after startRandom and wires the envelope animation chain.
        /// </summary>
        private void Start() {
            CurrentSlot = this;

            foreach (var l in Linhas.Linhas) {
                l.ShowLine(false);
            }

            foreach (var item in slots)
            {
                item.gameObject.SetActive(false);
            }

            Envelope.SetActive(true);

            // Sets up the animation chain: when the envelope ends, the symbol animation shows; its
            // first event hides the envelope, and when it ends the image switches to the x10
            // sprite.
            animEnvelope.endAnimation += EnvelopeAberto;
            animSimbolo.endAnimationT1 += OcultarEnvelope;
            animSimbolo.endAnimation += ComecaBonus;
        }

        void EnvelopeAberto() {
            animSimbolo.gameObject.SetActive(true);
        }

        void ComecaBonus() {
            simbolox10Img.sprite = x10;
        }

        /// <summary>
        /// Reveals the three overlay cells of payline i with the bonus figure, using the row-major
        /// slot indexes: 0 is the middle row, 1 the top, 2 the bottom, 3 the diagonal 0-4-8 and 4
        /// the diagonal 2-4-6. Any other i does nothing.
        /// </summary>
        void showMatrixLine(int i) {
            var bn = BonusID;
            if(i == 0) {
                slots[3].gameObject.SetActive(true);
                slots[4].gameObject.SetActive(true);
                slots[5].gameObject.SetActive(true);

                slots[3].setFigure(bn);
                slots[4].setFigure(bn);
                slots[5].setFigure(bn);
            }
            if(i == 1) {
                slots[0].gameObject.SetActive(true);
                slots[1].gameObject.SetActive(true);
                slots[2].gameObject.SetActive(true);

                slots[0].setFigure(bn);
                slots[1].setFigure(bn);
                slots[2].setFigure(bn);
            }
            if(i == 2) {
                slots[6].gameObject.SetActive(true);
                slots[7].gameObject.SetActive(true);
                slots[8].gameObject.SetActive(true);

                slots[6].setFigure(bn);
                slots[7].setFigure(bn);
                slots[8].setFigure(bn);
            }
            if(i == 3) {
                slots[0].gameObject.SetActive(true);
                slots[4].gameObject.SetActive(true);
                slots[8].gameObject.SetActive(true);

                slots[0].setFigure(bn);
                slots[4].setFigure(bn);
                slots[8].setFigure(bn);
            }
            if(i == 4) {
                slots[2].gameObject.SetActive(true);
                slots[4].gameObject.SetActive(true);
                slots[6].gameObject.SetActive(true);

                slots[2].setFigure(bn);
                slots[4].setFigure(bn);
                slots[6].setFigure(bn);
            }
        }

        /// <summary>
        /// Checks each payline on its own, so one spin can complete several lines. A line already
        /// marked is found again and its cells are set to the same figure once more.
        /// </summary>
        void verificaBonus() {
            if(verificarLinha1() || verificarLinha1Especial()) {
                print("Linha 1");
                Linhas.ShowLine(0,true);
                showMatrixLine(0);
                saiuLinha[0] = true;
            }
            if(verificarLinha2() || verificarLinha2Especial()) {
                print("Linha 2");
                Linhas.ShowLine(1,true);
                showMatrixLine(1);
                saiuLinha[1] = true;
            }
            if(verificarLinha3() || verificarLinha3Especial()) {
                print("Linha 3");
                Linhas.ShowLine(2,true);
                showMatrixLine(2);
                saiuLinha[2] = true;
            }
            if(verificarLinha4() || verificarLinha4Especial()) {
                print("Linha 4");
                Linhas.ShowLine(3,true);
                showMatrixLine(3);
                saiuLinha[3] = true;
            }
            if(verificarLinha5() || verificarLinha5Especial()) {
                print("Linha 5");
                Linhas.ShowLine(4,true);
                showMatrixLine(4);
                saiuLinha[4] = true;
            }

            // One spin is used up per check, whether or not any line hit.
            runs--;

            var total = runsEmJogo();
            StartCoroutine(FinishBonus(total));
        }

        /// <summary>
        /// dt is the number of completed lines. The short wait lets the result show before the next
        /// spin or the payout.
        /// </summary>
        IEnumerator FinishBonus(int dt) {
            yield return new WaitForSeconds(0.4f);

            Debug.LogError(runs + " " + dt);

            // Spins again while spins remain and not all five lines are done. For example, with
            // runs at 3 before the check and one line hit, runs becomes 2 and dt is 1, so the
            // reels spin again.
            if(runs > 0 && dt < 5) {
                //Gira de Novo
                SpinReels(()=>{
                    Debug.Log("verificar bonus");
                    verificaBonus();
                });
            } else {
                int total = runsEmJogo();
                allLines.setFigure(BonusID);

                yield return new WaitForSeconds(0.5f);

                // The full-figure overlay appears only when all five lines were completed.
                allLines.gameObject.SetActive(total == 5);

                // Multiplies before dividing, so with rID 3 (multiplier 10), 2 lines and TotalBet
                // 50 the prize is 10*2*10*50 = 10000, divided by 5 to give 2000.
                Premio = premios[rID] * total * 10 * MPlayer.controls.TotalBet / 5;

                Debug.Log("Premio final: "+ Premio + " ("+BonusID+")");

                // Stops Update from rerolling the RNG once the round is over.
                canUpdate = false;

                if (MPlayer)
                    MPlayer.WinCoinsBonus = 0;

                Jaltalor.AvatarCtl.instance.playBonusWinIdle();

                yield return new WaitForSeconds(3f);

                Jaltalor.AvatarCtl.instance.playBonusWinExite();

                yield return new WaitForSeconds(0.367f);

                if(onEnd != null)
                    onEnd(slots, Premio, this);
            }
        }

        public override void RefreshWindow() {
            
        }

        /// <summary>
        /// Counts the completed paylines, from 0 to 5.
        /// </summary>
        int runsEmJogo() {
            int t = 0;

            foreach(var i in saiuLinha) {
                if(i)
                    t++;
            }

            return t;
        }

        /// <summary>
        /// Middle row: all three reels show the same sprite name in RayCasters[1].
        /// </summary>
        bool verificarLinha1() {
            return
            SlotsG[0].RayCasters[1].GetSymbol().GetSprite().name == SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name == SlotsG[2].RayCasters[1].GetSymbol().GetSprite().name;
        }

        /// <summary>
        /// Middle row, using the revealed centre cell (slot 4) in place of the middle reel.
        /// </summary>
        bool verificarLinha1Especial() {
            bool ret = 
            false;

            if(SlotsG[0].RayCasters[1].GetSymbol().GetSprite().name == slots[4].fig.sprite.name &&
            slots[4].fig.sprite.name == SlotsG[2].RayCasters[1].GetSymbol().GetSprite().name) {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Top row: each case replaces one or both end reels with revealed overlay cells 0 and 2,
        /// keeping the middle reel live.
        /// </summary>
        bool verificarLinha2Especial() {
            bool ret = 
            false;

            if(slots[0].fig.sprite.name == SlotsG[1].RayCasters[0].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[0].GetSymbol().GetSprite().name == slots[2].fig.sprite.name) {
                ret = true;
            }

            if(slots[0].fig.sprite.name == SlotsG[1].RayCasters[0].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[0].GetSymbol().GetSprite().name == SlotsG[2].RayCasters[0].GetSymbol().GetSprite().name) {
                ret = true;
            }

            if(SlotsG[0].RayCasters[0].GetSymbol().GetSprite().name == SlotsG[1].RayCasters[0].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[0].GetSymbol().GetSprite().name == slots[2].fig.sprite.name) {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Bottom row, with the same three combinations as the top row, using overlay cells 6 and
        /// 8.
        /// </summary>
        bool verificarLinha3Especial() {
            bool ret = 
            false;

            if(slots[6].fig.sprite.name == SlotsG[1].RayCasters[2].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[2].GetSymbol().GetSprite().name == slots[8].fig.sprite.name) {
                ret = true;
            }

            if(slots[6].fig.sprite.name == SlotsG[1].RayCasters[2].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[2].GetSymbol().GetSprite().name == SlotsG[2].RayCasters[2].GetSymbol().GetSprite().name) {
                ret = true;
            }

            if(SlotsG[0].RayCasters[2].GetSymbol().GetSprite().name == SlotsG[1].RayCasters[2].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[2].GetSymbol().GetSprite().name == slots[8].fig.sprite.name) {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Diagonal 0-4-8: combinations in which one or two of the revealed cells 0, 4 and 8 stand
        /// in for their reel cells.
        /// </summary>
        bool verificarLinha4Especial() {
            bool ret = 
            false;

            if(slots[0].fig.sprite.name == SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name == slots[8].fig.sprite.name) {
                ret = true;
            }

            if(slots[0].fig.sprite.name == SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name == SlotsG[2].RayCasters[2].GetSymbol().GetSprite().name) {
                ret = true;
            }

            if(SlotsG[0].RayCasters[0].GetSymbol().GetSprite().name == SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name == slots[8].fig.sprite.name) {
                ret = true;
            }

            if(slots[0].fig.sprite.name == slots[4].fig.sprite.name &&
            slots[4].fig.sprite.name == SlotsG[2].RayCasters[2].GetSymbol().GetSprite().name) {
                ret = true;
            }

            if(SlotsG[0].RayCasters[0].GetSymbol().GetSprite().name == slots[4].fig.sprite.name &&
            slots[4].fig.sprite.name == slots[8].fig.sprite.name) {
                ret = true;
            }

            if(SlotsG[0].RayCasters[0].GetSymbol().GetSprite().name == slots[4].fig.sprite.name &&
            slots[4].fig.sprite.name == SlotsG[2].RayCasters[2].GetSymbol().GetSprite().name) {
                ret = true;
            }

            return ret;
        }

        bool verificarLinha5Especial() {
            bool ret = 
            false;

            if(slots[2].fig.sprite.name == SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name == slots[6].fig.sprite.name) {
                ret = true;
            }

            if(slots[2].fig.sprite.name == SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name == SlotsG[0].RayCasters[2].GetSymbol().GetSprite().name) {
                ret = true;
            }

            if(SlotsG[2].RayCasters[0].GetSymbol().GetSprite().name == SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name == slots[6].fig.sprite.name) {
                ret = true;
            }

            if(slots[2].fig.sprite.name == slots[4].fig.sprite.name &&
            slots[4].fig.sprite.name == SlotsG[0].RayCasters[2].GetSymbol().GetSprite().name) {
                ret = true;
            }

            if(SlotsG[2].RayCasters[0].GetSymbol().GetSprite().name == slots[4].fig.sprite.name &&
            slots[4].fig.sprite.name == slots[6].fig.sprite.name) {
                ret = true;
            }

            if(SlotsG[2].RayCasters[0].GetSymbol().GetSprite().name == slots[4].fig.sprite.name &&
            slots[4].fig.sprite.name == SlotsG[0].RayCasters[2].GetSymbol().GetSprite().name) {
                ret = true;
            }

            return ret;
        }

        bool verificarLinha2() {
            return
            SlotsG[0].RayCasters[0].GetSymbol().GetSprite().name == SlotsG[1].RayCasters[0].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[0].GetSymbol().GetSprite().name == SlotsG[2].RayCasters[0].GetSymbol().GetSprite().name;
        }

        bool verificarLinha3() {
            return
            SlotsG[0].RayCasters[2].GetSymbol().GetSprite().name == SlotsG[1].RayCasters[2].GetSymbol().GetSprite().name &&
            SlotsG[1].RayCasters[2].GetSymbol().GetSprite().name == SlotsG[2].RayCasters[2].GetSymbol().GetSprite().name;
        }

        /// <summary>
        /// Diagonal from reel 0 top through reel 1 middle to reel 2 bottom. Both comparisons are
        /// against the first cell.
        /// </summary>
        bool verificarLinha4() {
            return
            SlotsG[0].RayCasters[0].GetSymbol().GetSprite().name == SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name &&
            SlotsG[0].RayCasters[0].GetSymbol().GetSprite().name == SlotsG[2].RayCasters[2].GetSymbol().GetSprite().name;
        }

        /// <summary>
        /// Diagonal from reel 0 bottom through reel 1 middle to reel 2 top.
        /// </summary>
        bool verificarLinha5() {
            return
            SlotsG[0].RayCasters[2].GetSymbol().GetSprite().name == SlotsG[1].RayCasters[1].GetSymbol().GetSprite().name &&
            SlotsG[0].RayCasters[2].GetSymbol().GetSprite().name == SlotsG[2].RayCasters[0].GetSymbol().GetSprite().name;
        }

        /// <summary>
        /// Resets and sets up a new round. It picks the bonus symbol, initialises the reels and
        /// RNG, clears line state and starts the intro sequence.
        /// </summary>
        void startRandom() {
            List<int> naoPodiaRetidos = new List<int>();

            rID = UnityEngine.Random.Range(0,7);

            // Index 0 is always allowed, so the list is never empty and the Random.Range pick
            // below always has a valid range.
            naoPodiaRetidos.Add(0);

            for( int i = 1; i < premios.Length; i++) {
                // Computes the largest prize this symbol could pay, with all five lines. For
                // premios[2] = 8 and TotalBet 20: 8*5*10*20/5 = 1600.
                var v = premios[i] * (5) * 10 * MPlayer.controls.TotalBet/5;

                // A symbol stays eligible only when the database percentage for that prize is
                // within PerceConf. Otherwise it is left out and logged.
                if(MPlayer.database.getPerce(v) <= MPlayer.database.PerceConf) {
                    naoPodiaRetidos.Add(i);
                }
                else {
                    Debug.LogError("Bonus Retido: " + dic[i]);
                }
            }

            // Picks uniformly among the eligible symbols.
            rID = naoPodiaRetidos[UnityEngine.Random.Range(0,naoPodiaRetidos.Count)];

            if(rID > 6)
                rID = 6;

            foreach (var item in slots)
            {
                item.gameObject.SetActive(false);
            }

            int s = SlotsG.Length;
            var reels = new Jaltalor.ReelData[s];


            int j=0;
            // Each reel starts with the placeholder icons, and its ReelData comes from its own
            // symbOrder for the RNG.
            foreach (var reel in this.SlotsG)
            {
                var data = new Jaltalor.ReelData(reel.symbOrder);
                reels[j++] = data;

                reel.Initialize(slotIconsFake, slotTilesCount, tilePrefab);
            }

            // Picks the icon set that matches rID, one set per dic entry.
            if(rID == 0) {
                Novos = slotIcons1;
            }
            if(rID == 1) {
                Novos = slotIcons2;
            }
            if(rID == 2) {
                Novos = slotIcons3;
            }
            if(rID == 3) {
                Novos = slotIcons4;
            }
            if(rID == 4) {
                Novos = slotIcons5;
            }
            if(rID == 5) {
                Novos = slotIcons6;
            }
            if(rID == 6) {
                Novos = slotIcons7;
            }

            rng = new RNG(RNGType.Unity, reels);

            foreach (var item in slots)
            {
                item.gameObject.SetActive(false);
            }

            for (int i = 0; i < saiuLinha.Length; i++)
            {
                saiuLinha[i] = false;
            }

            BonusID = dic[rID];

            // Shows the chosen symbol's figure until ComecaBonus replaces it with the x10 sprite.
            simbolox10Img.sprite = allLines.figures[rID];

            Debug.Log("Bonus do "+BonusID);

            // The integer Random.Range excludes the upper bound, so the round gets 1 to 4 spins.
            this.runs = UnityEngine.Random.Range(1,5);

            if (this.runs == 0)
                this.runs = 1;

            if (this.runs > 5)
                this.runs = 5;

            foreach (var l in Linhas.Linhas) {
                l.ShowLine(false);
            }

            Premio = 0;

            // From here until FinishBonus, Update rerolls the stop indexes every frame.
            canUpdate = true;

            StartCoroutine(ShowLogoBonus());
        }

        public void InitBonus() {
            //Gira de Novo
            SpinReels(segundoafinal);
        }

        /// <summary>
        /// Starts the timed swap and, at the same time, a linear intro spin whose completion only
        /// logs.
        /// </summary>
        IEnumerator ShowLogoBonus() {
            StartCoroutine(ShowLogoBonusInit());

            SpinReelsLinear(()=>{
                Debug.Log("trocar");
            });

            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// After 1.6 s, during the 2.6 s linear spin, swaps in the chosen icons, turns on the
        /// background animation, then waits 0.5 s and starts the first real spin.
        /// </summary>
        IEnumerator ShowLogoBonusInit() {
            yield return new WaitForSeconds(1.6f);

            for (int i = 0; i < SlotsG.Count(); i++)
            {
                SlotsG[i].TrocaSimbolos(Novos);
            }

            bgColor.enabled = true;

            yield return new WaitForSeconds(0.5f);

            InitBonus();
        }
        
        /// <summary>
        /// Same as SpinReels, but with linear in and out easing, a fixed 2.6 s time and no time
        /// randomisation.
        /// </summary>
        void SpinReelsLinear(Action a)
        {
            var par = new Jaltalor.ParallelTween();
            var rands = rng.GetRandSymbols();
            for (int i = 0; i < SlotsG.Length; i++)
            {
                var n = i;
                var r = rands[i];
                par.Add(done => SlotsG[n].Begin(this.mainRotateType, Jaltalor.EaseAnim.EaseLinear, Jaltalor.EaseAnim.EaseLinear, 2.6f,
                0, this.inRotTime, this.outRotTime, this.inRotAngle, this.outRotAngle, r, done));
            }
            par.Start(a);
        }

        /// <summary>
        /// Runs on every activation. The background animator is disabled until ShowLogoBonusInit
        /// turns it on.
        /// </summary>
        private void OnEnable()
        {
            bgColor.enabled = false;

            startRandom();
        }

        /// <summary>
        /// Rerolls every frame so each spin reads fresh stop indexes.
        /// </summary>
        void Update() {
            if(canUpdate)
                rng.Update();
        }


        void OcultarEnvelope() {
            Envelope.SetActive(false);
        }

        /// <summary>
        /// Continuation of the first real spin, which leads into the check and finish loop.
        /// </summary>
        void segundoafinal() {
            verificaBonus();
        }
    }
}
