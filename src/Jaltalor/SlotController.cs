/*
 * Runs one reel-based slot game in a Unity scene. Start builds the reels and the RNG, and each
 * spin draws stop positions, re-drawing any outcome the payout limits reject. The reels then
 * animate with tweens, and afterwards the code settles wins, free spins, jackpots and the bonus
 * pop-up before it restores input or starts the next auto or free spin. Two server coroutines run
 * beside play: a one-shot parameter fetch that writes accumulator limits, modes and flags into the
 * player database and PlayerPrefs, and a loop about every five seconds that sends accumulator
 * values and receives credits, cash-out orders, lock limits and shutdown. Credits come in through
 * keys, Pix or the server and leave through a two-step cash-out screen confirmed with the server.
 * The flags fullStoped, slotsRunned, sPgt and GameState are shared by all of these paths and gate
 * the keys, the menu, cash-out and spinning.
 */
using DG.Tweening;
using DordaVik;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jaltalor
{
    /// <summary>
    /// Scene component. Start stores it in CurrentSlot, so the static property always points at the
    /// instance that started most recently.
    /// </summary>
    public class SlotController : MonoBehaviour
    {
        /// <summary>
        /// Menu panel that SetInputActivity switches on and off together with the slot's own
        /// controls.
        /// </summary>
        [SerializeField]
        SlotMenuController menuController;

        /// <summary>
        /// Optional sequence counter. SpinRoutine advances it once per paid spin and skips it on
        /// free spins.
        /// </summary>
        public LottoSeq Lotto;
        /// <summary>
        /// The F key in Update flips this toggle. Its state reaches spins through ToggleTurbo,
        /// which sets isTurbo.
        /// </summary>
        public ToggleTurbo TurboMode;

        /// <summary>
        /// Read from the singleton on every access rather than cached in a field.
        /// </summary>
        private SoundMaster MSound { get { return SoundMaster.Instance; } }
        private SlotPlayer MPlayer { get { return SlotPlayer.Instance; } }

        /// <summary>
        /// Like MSound, this returns the current singleton each time it is read.
        /// </summary>
        private GuiController MGUI
        {
            get { return GuiController.Instance; }
        }

        /// <summary>
        /// Set in Start. Other components reach the running slot through this property.
        /// </summary>
        public static SlotController CurrentSlot { get; private set; }
        private int[] Acumulado = new int[] { 10000, 5000, 2000, 1000 };

        /// <summary>
        /// Wait objects built once in Start, so the polling loops in the coroutines reuse them
        /// instead of allocating a new wait on each pass.
        /// </summary>
        private WaitForSeconds wfs1_0;
        private WaitForSeconds wfs0_2;
        private WaitForSeconds wfs0_1;

        /// <summary>
        /// Holds bet, lines, holds, auto-spin and free-spin state. Nearly every spin decision below
        /// reads it.
        /// </summary>
        [SerializeField]
        private SlotControls controls;

        /// <summary>
        /// Finds, shows and pays out wins after the reels stop. CalcWin also drives its Calc
        /// methods for the offline payout figures.
        /// </summary>
        [SerializeField]
        private WinController winController;

        /// <summary>
        /// Cash-out buttons. Both parameter fetches show them only when the server's
        /// keyboard-credit flag is 1, and SyncRealtime refreshes them through
        /// Configs.AtualizarBotoesCobrar.
        /// </summary>
        public GameObject[] noPayButtonMode;
        /// <summary>
        /// Shown only while SystemConfig reports Pix as enabled. Start and CheckParameters both set
        /// it.
        /// </summary>
        public GameObject pixButton;
        /// <summary>
        /// Pay table and rules panels. While either is active, most keyboard shortcuts in Update do
        /// nothing.
        /// </summary>
        public GameObject Tabela;
        public GameObject Regras;
        public GameObject pnAuto;
        /// <summary>
        /// Shows the device ID read from GlobalDatabase in Start.
        /// </summary>
        public Text txtID;
        /// <summary>
        /// Fields of the cash-out screen. Paga fills them when it opens the screen.
        /// </summary>
        public Text pgtDisp;
        public SubmitInputField pgPass;
        public GameObject pgtScreen;
        /// <summary>
        /// Paga looks these three up again by object name each time it opens the screen, so the
        /// inspector values are replaced.
        /// </summary>
        public Text pgtCredito, pgtDinheiro, pgtValida;
        public GameObject BrilhoSlot;
        /// <summary>
        /// Win banner. SpinStarter blanks it at the start of each spin, and SpinRoutine fills it
        /// with the line win.
        /// </summary>
        public GanhoFrame frmGanho;
        /// <summary>
        /// Plays the "inclinar_tras" state before the bonus and during the provoke animation.
        /// </summary>
        public Animator aniInc;
        public AudioClip jogarSND;
        /// <summary>
        /// Jackpot labels, indexed in step with jackpotAtual. updateTexts skips null entries but
        /// reads one entry per jackpot tier.
        /// </summary>
        public Text[] txtJackpot;


        /// <summary>
        /// Background renderer. It gets freeSpinScr while free spins remain and normalSpinScr
        /// otherwise.
        /// </summary>
        public SpriteRenderer bgScr;
        public Sprite freeSpinScr, normalSpinScr;

        /// <summary>
        /// Double-up panel. closeDobra and OnDobraEnd hide it after moving the pending win into
        /// credits.
        /// </summary>
        public GameObject pnDobra;
        public Button btnDrobra;
        public Button btPaga;

        #region SerializeFields
        [SerializeField]
        private AudioClip spinSound;

        [SerializeField]
        private AudioClip looseSound;

        [SerializeField]
        private AudioClip winCoinsSound;

        [SerializeField]
        private AudioClip winCoinsSound2;

        [SerializeField]
        private AudioClip winFreeSpinSound;

        /// <summary>
        /// Symbol definitions, indexed by symbol id. Reel symbOrder entries index into this array,
        /// and its sprite names form the grid that RunSlots sends to the win calculator.
        /// </summary>
        [SerializeField, ArrayElementTitle("iconSprite")]
        public SlotIcon[] slotIcons;

        [SerializeField, ArrayElementTitle("iconSprite")]
        public SlotIcon[] slotBonusOrange;

        [Space(8)]

        #region win symbol behavior 

        [SerializeField]
        public WinSymbolBehavior[] winSymbolBehaviors;

        #endregion

        #region paylines controller

        /// <summary>
        /// Таблица выплат и комбинаций
        /// </summary>
        public List<PayLine> payTable;

        #endregion

        #region wild palylines controller
        /// <summary>
        /// full payTable (origin + wild)
        /// </summary>
        internal List<PayLine> payTableFull;
        /// <summary>
        /// id символа скаттера
        /// </summary>
        public int scatter_id;
        /// <summary>
        ///  id символа вайлда
        /// </summary>
        public int wild_id;
        /// <summary>
        /// использовать вайлды
        /// </summary>
        public bool useWild = false;
        /// <summary>
        /// использовать выплату скаттера
        /// </summary>
        public bool useScatter = false;
        /// <summary>
        /// Выплата скаттера
        /// </summary>
        public List<ScatterPay> scatterPayTable;


        #endregion
        /// <summary>
        /// Passed to each reel group's Initialize in Start to build that reel's tiles.
        /// </summary>
        public GameObject tilePrefab;
        public GameObject particlesStars;
        #region miniGame behavior
        [SerializeField]
        private WarningMessController BigWinPrefab;

        #endregion

        #region Behavior groups
        /// <summary>
        /// Визуальные части реалиределантов
        /// </summary>
        public SlotGroupBehavior[] slotGroupsBeh;

        #endregion

        #region Behavior ends
        /// <summary>
        /// initial position for tile after lap
        /// </summary>
        public Transform bottomJumpTarget;
        /// <summary>
        /// initial position for tile before lap
        /// </summary>
        public Transform topJumpTarget;

        /// <summary>
        /// Ease settings passed unchanged into each reel's Begin in RunSlots.
        /// </summary>
        [SerializeField]
        private EaseAnim inRotType;

        [Space(16), SerializeField]
        private EaseAnim outRotType;

        [Space(16), SerializeField]
        private EaseAnim mainRotateType;

        /// <summary>
        /// Main rotation time in turbo mode. Turbo also passes zero randomisation, so every reel
        /// gets exactly this time.
        /// </summary>
        [SerializeField, Tooltip("Turbo Rotate Time")]
        private float TurboRotateTime = 0f;

        [SerializeField, Tooltip("Time in rotation part, 0-1 sec")]
        private float inRotTime = 0.3f;

        [SerializeField, Tooltip("In rotation part angle, 0-10 deg")]
        private float inRotAngle = 7f;

        [SerializeField, Tooltip("Time out rotation part, 0-1 sec")]
        private float outRotTime = 0.3f;

        [SerializeField, Tooltip("Out rotation part angle, 0-10 deg")]
        private float outRotAngle = 7f;

        /// <summary>
        /// Base spin time. Spins with the provoke animation or a pending bonus add two seconds, so
        /// 4 becomes 6.
        /// </summary>
        [SerializeField, Tooltip("Time main rotation part, sec")]
        private float mainRotateTime = 4f;

        /// <summary>
        /// Percentage passed to each reel as a fraction: 10 becomes 0.1. ClampSettings keeps it
        /// between 0 and 20.
        /// </summary>
        [SerializeField, Tooltip("min 0% - max 20%, change rotateTime")]
        private int mainRotateTimeRandomize = 10;

        #endregion

        #region Win controller

        /// <summary>
        /// LineFlashing enable true = All, false = Sequenced
        /// </summary>
        public WinLineFlashing winLineFlashing = WinLineFlashing.Sequenced;

        /// <summary>
        /// RuneParticles enable
        /// </summary>
        public bool winSymbolParticles = true;
        #endregion

        #region symbol win multipliers controller

        /// <summary>
        /// Use LineBet Multiplier, add more payment
        /// </summary>
        [SerializeField, Tooltip("Multiply win coins by bet multiplier")]
        public bool useLineBetMultiplier = true;

        /// <summary>
        /// Use FreeSpin Multiplier, add more payment
        /// </summary>
        [SerializeField, Tooltip("Multiply win spins by bet multiplier")]
        public bool useLineBetFreeSpinMultiplier = true;

        #endregion

        #region RandomGenerator
        [SerializeField]
        public RNGType RandomGenerator;
        [SerializeField, Tooltip("Debug to console predicted symbols")]
        private bool debugPredictSymbols = false;
        #endregion

        #region JackPot

        /// <summary>
        /// Use it
        /// </summary>
        public bool useMiniJacPot = false;
        /// <summary>
        /// Four jackpot tiers kept as parallel arrays: starting value, cap and current value.
        /// Current values persist in PlayerPrefs under "jackpotns_" plus the tier index.
        /// </summary>
        private int[] jackpotMin = new int[] { 10000, 5000, 2000, 1000 };
        private int[] jackpotMax = new int[] { 30000, 15000, 6000, 5000 };
        private int[] jackpotAtual = new int[] { 10000, 5000, 2000, 1000 };
        /// <summary>
        /// Use it
        /// </summary>
        public bool useMaxiJacPot = false;

        /// <summary>
        /// Use it
        /// </summary>
        public bool useMegaJacPot = false;

        /// <summary>
        /// jp symbol index
        /// </summary>
        [Space(8)]
        public int jp_symbol_id = -1;

        /// <summary>
        /// JackPot Increment type, constant value or percent of the start value
        /// </summary>
        private JackPotIncType jackPotIncType;

        /// <summary>
        /// JackPot increment value
        /// </summary>
        public int jackPotIncValue = 1;

        /// <summary>
        /// ClampSettings makes each count at least 1, and makes it exceed the tier below it when
        /// that tier is enabled.
        /// </summary>
        [Tooltip("Count identical symbols on screen")]
        public int miniJackPotCount = 7;

        [Tooltip("Count identical symbols on screen")]
        public int maxiJackPotCount = 9;

        [Tooltip("Count identical symbols on screen")]
        public int megaJackPotCount = 10;

        /// <summary>
        /// mini jackpot controller
        /// </summary>
        public JackPotController jpController;


        #endregion

        #region Player progress variables

        /// <summary>
        /// Use LineBet Multiplier, add more progress
        /// </summary>
        [SerializeField, Tooltip("Multiply level progress by bet multiplier")]
        public bool useLineBetProgressMultiplier = true;

        /// <summary>
        /// Lose spin progress
        /// </summary>
        [SerializeField, Tooltip("Player level progress for loose spin")]
        public float loseSpinLevelProgress = 0.5f;

        /// <summary>
        /// Win spin progress
        /// </summary>
        [SerializeField, Tooltip("Player level progress for win spin per win line")]
        public float winSpinLevelProgress = 2f;

        #endregion
        #endregion

        /// <summary>
        /// Built in Start with one ReelData per reel. Update advances it every frame, and RunSlots
        /// advances it once more before each draw.
        /// </summary>
        [NonSerialized]
        private RNG rng;

        /// <summary>
        /// Counts spins since the game started. It is only written to the log.
        /// </summary>
        private uint spinCount = 0;

        /// <summary>
        /// True from the start of SpinRoutine until results are settled or the bonus ends.
        /// SpinStarter returns early while it is set, so spins cannot overlap.
        /// </summary>
        [NonSerialized]
        private bool slotsRunned;
        /// <summary>
        /// Recomputed after every spin as "auto-play free spins is on and free spins remain". While
        /// true, SpinRoutine chains the next spin and leaves input disabled.
        /// </summary>
        private bool playFreeSpins;
        /// <summary>
        /// Whether the current spin used up a free spin. It selects the SpinAnim state, skips
        /// Lotto, and skips the bet-based jackpot growth.
        /// </summary>
        [NonSerialized]
        private bool isFreeSpin;

        /// <summary>
        /// Tile count per reel, passed to Initialize.
        /// </summary>
        private int slotTilesCount = 30;

        private GameObject miniGame;
        /// <summary>
        /// Filled by CreateTripleCombos. TestRun and CalcWinCalc read it, so CreatTripleCombos must
        /// run before either of them.
        /// </summary>
        private List<List<Triple>> tripleCombos;
        /// <summary>
        /// Jackpot result of the current spin. SpinRoutine resets both fields at the start of each
        /// spin.
        /// </summary>
        private JackPotType jackPotType;
        private int jackPotWinCoins;
        /// <summary>
        /// Optional hooks, each checked for null before it is called. SpinPressEvent fires on a
        /// user press, StartSpinEvent at spin start, EndSpinEvent when the reels stop, the WinCalc
        /// pair around win settlement, and the FreeGames pair when a free-spin run starts or ends.
        /// </summary>
        public Action SpinPressEvent;
        public Action StartSpinEvent;
        public Action EndSpinEvent;
        public Action BeginWinCalcEvent;
        public Action EndWinCalcEvent;
        public Action StartFreeGamesEvent;
        public Action EndFreeGamesEvent;

        /// <summary>
        /// Source text for SetPayTableFromJson.
        /// </summary>
        public string payTableJsonString;
        public bool useWildInFirstPosition = false;

        /// <summary>
        /// True when no spin chain is running. Paga, GotoMenu and several keys check it, and the
        /// payment coroutines wait for it. SpinRoutine clears it first thing and sets it again only
        /// when no further spin is chained.
        /// </summary>
        private bool fullStoped = true;

        /// <summary>
        /// When set, the next SpinRoutine spins the reels and then goes into the bonus intro
        /// without settling wins. It is set by destrava2, by bonus marker 3, or by the payout
        /// adjustment in SpinRoutine.
        /// </summary>
        private bool NextRunIsBonus;
        /// <summary>
        /// Stops StartBonus from running twice, because both the avatar event and the delayed
        /// Invoke can call it.
        /// </summary>
        private bool bonusStartDisparado;
        /// <summary>
        /// Remembers that the admin-forced bonus was armed. It clears once destrava2 reads 0 again,
        /// so each arming triggers at most one forced bonus.
        /// </summary>
        private bool bonusForcadoNaSessao;
        /// <summary>
        /// Reset to ten -1 entries at the start of each spin. FinalBonus stores the bonus win at
        /// index 0, and the array goes to LogJogada.
        /// </summary>
        public int[] BonusPagos = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

        /// <summary>
        /// Cash-out screen is open. The first Paga call opens it and the next Paga call performs
        /// the payout.
        /// </summary>
        private bool sPgt;
        /// <summary>
        /// Idle counter. SyncRealtime adds 6 each cycle while credits are zero and loads the main
        /// scene once it passes 303. Credit entry and server credits reset it.
        /// </summary>
        public int lastActivity = 0;
        /// <summary>
        /// SyncRealtime adds 5 each cycle and resets it on any JSON reply. At 40 or more, a failed
        /// parameter fetch loads "Bloqueado"; at 300 or more, a failed realtime request does the
        /// same.
        /// </summary>
        public int lastSync = 0;
        public string dispositivo;

        /// <summary>
        /// Version of the last server parameters applied. It persists in PlayerPrefs under
        /// "lastversion".
        /// </summary>
        public int lastversion;
        /// <summary>
        /// Counts presses for pagamentoClick's three-press cash-out. New spins and payouts reset
        /// it.
        /// </summary>
        public int cliques;

        /// <summary>
        /// A cash-out has been requested. pagamentoClick ignores presses until a payout or credit
        /// entry clears it.
        /// </summary>
        private bool pediuCobrar;
        /// <summary>
        /// Accumulator values. GetDbValues reloads them from the database before each realtime
        /// request, which sends them to the server.
        /// </summary>
        private double acumMin = 0;
        private double acumMed = 0;
        private double acumMax = 0;
        private double acumMax2 = 0;
        private double acupor = 0;
        private double acumBingo;
        /// <summary>
        /// Counts presses on the hidden control that reveals the password field in showPass.
        /// </summary>
        private int pgClick;
        /// <summary>
        /// Culture chosen by SetupCulture. Money and date text on the cash-out screen is formatted
        /// with it.
        /// </summary>
        System.Globalization.CultureInfo ci;
        /// <summary>
        /// Result of the server debit check in SendCashOut: true only after a tipo 0 reply of
        /// success 1 with "Descreditado".
        /// </summary>
        private bool podeCobrar;

        /// <summary>
        /// Per-line bet used only by TestRun's simulated payout.
        /// </summary>
        private double linebet = 0.1;
        /// <summary>
        /// Set while a SendCashOut request is running. pagamentoClick ignores presses while it is
        /// set.
        /// </summary>
        private bool comunicando;
        /// <summary>
        /// Debounce countdown for credit entry. Each poeCredito call resets it to 33.
        /// </summary>
        private int waiter = 0;
        /// <summary>
        /// Credits gathered during the debounce window. FixEntrada commits them as one whole-number
        /// entry.
        /// </summary>
        public double eFix = 0;
        /// <summary>
        /// Most recent bonus pop-up. SpinStarter closes it when the next spin is pressed.
        /// </summary>
        private PopUpsController acum;

        /// <summary>
        /// 0 is normal play, 1 means a big-win pop-up was shown, and 2 means the bonus intro is
        /// running. TimerIdle plays idle animations only at 0, and most keys are ignored at 2.
        /// </summary>
        private int GameState;
        /// <summary>
        /// Fraction of a jackpot increment carried from one paid spin to the next until it reaches
        /// 1.
        /// </summary>
        private float incAmount;
        private bool isTurbo;
        /// <summary>
        /// Set for spins that play the provoke animation. RunSlots reads it to give those spins two
        /// extra seconds of rotation.
        /// </summary>
        private bool isProvocar;
        #region Funcoes Principais da Slot

        /// <summary>
        /// Unity calls this in the editor when inspector values change, so settings are clamped as
        /// they are edited.
        /// </summary>
        void OnValidate()
        {
            ClampSettings();
        }

        void ClampSettings()
        {
            mainRotateTimeRandomize = Mathf.Clamp(mainRotateTimeRandomize, 0, 20);
            inRotTime = Mathf.Clamp(inRotTime, 0, 1);
            inRotAngle = Mathf.Clamp(inRotAngle, 0, 10);
            outRotTime = Mathf.Clamp(outRotTime, 0, 1);
            outRotAngle = Mathf.Clamp(outRotAngle, 0, 10);
            jackPotIncValue = Mathf.Max(0, jackPotIncValue);
            miniJackPotCount = Mathf.Max(1, miniJackPotCount);
            // Maxi must beat mini only when mini is enabled. For example, mini 7 and maxi 5 makes
            // maxi 8; with mini disabled, maxi only has to be at least 1.
            maxiJackPotCount = Mathf.Max(useMiniJacPot ? miniJackPotCount + 1 : 1, maxiJackPotCount);
            megaJackPotCount = Mathf.Max(useMaxiJacPot ? maxiJackPotCount + 1 : 1, megaJackPotCount);

            if (scatterPayTable != null)
            {
                foreach (ScatterPay pay in scatterPayTable)
                {
                    if (pay != null)
                    {
                        // Keeps each scatter multiplier at 1 or more, so multiplying by it can
                        // never reset a payout to zero.
                        pay.payMult = Mathf.Max(1, pay.payMult);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here. Reels are initialised before BuilWildTable, because ClampLine uses
        /// the reel count, and before the RNG, which is built from the reel orders. The device ID
        /// is read before any URL is built, and the culture is set before any money is formatted.
        /// </summary>
        void Start()
        {
            wfs1_0 = new WaitForSeconds(1);
            wfs0_2 = new WaitForSeconds(0.2f);
            wfs0_1 = new WaitForSeconds(0.1f);
            // One ReelData per reel, in the order of slotGroupsBeh, so entry i of the RNG's result
            // is the stop position of reel i.
            int rLen = slotGroupsBeh.Length;
            ReelData[] rData = new ReelData[rLen];
            ReelData d;
            int pid = 0;
            foreach (SlotGroupBehavior b in slotGroupsBeh)
            {
                d = new ReelData(b.symbOrder);
                rData[pid++] = d;
                b.Initialize(slotIcons, slotTilesCount, tilePrefab);
            }
            BuilWildTable();
            rng = new RNG(RNGType.Unity, rData);
            SetInputActivity(true);
            CurrentSlot = this;
            SetNormalBackground();
            LoadJackpots();
            // Avatar callbacks. When the avatar finishes its start-bonus animation, StartBonus
            // opens the bonus pop-up.
            AvatarCtl.instance.onEndCollectWild += OnAvatarAnimEnd;
            AvatarCtl.instance.endRndIdle += OnRandomIdleEnd;
            AvatarCtl.instance.onWinEnd += OnAvatarAnimEnd;
            AvatarCtl.instance.onEndStartBonus += StartBonus;
            // TimerIdle schedules itself again every 60 seconds while the object is active.
            Invoke("TimerIdle", 60);
            dispositivo = GlobalDatabase.Instance.DeviceID;
            txtID.text = "ID:" + dispositivo;
            SetupCulture();
            GetDbValues();
            // Loaded before CheckParameters starts, because that coroutine compares the server
            // version against it.
            lastversion = PlayerPrefs.GetInt("lastversion", 0);
            StartCoroutine(CheckParameters());
            StartCoroutine(SyncRealtime());
            pixButton.SetActive(SystemConfig.Instance.pixEnabled);
        }

        /// <summary>
        /// One-shot parameter fetch. With no response it only logs, loading "Bloqueado" if lastSync
        /// is already 40 or more. A reply that is not JSON is logged. Version-gated values are
        /// written only for a newer version. Reset flags, keyboard credits, unlock values, the
        /// automatic-payment limit, roulette and Pix are applied on every JSON reply.
        /// </summary>
        IEnumerator CheckParameters()
        {
            string url = Configs.Instance.Server.Address + "verificar_parametros_novo.php?idprod=" + dispositivo;
            BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(url));
            yield return request.Send();
            if (request.Response == null)
            {
                if (this.lastSync >= 40)
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Bloqueado");
                }
                Debug.Log("WWW Error: " + url);

            }
            else
            {
                if (!request.Response.DataAsText.Trim().StartsWith("{"))
                {
                    Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + request.Response.DataAsText.Trim() + "\nde: " + url);
                }
                else
                {
                    if (request.Response.DataAsText.Trim().StartsWith("{"))
                    {
                        Leguar.TotalJSON.JSON json = Leguar.TotalJSON.JSON.ParseString(request.Response.DataAsText.Trim());
                        // Only a newer version rewrites accumulators and limits. For example,
                        // stored 12 and server 13 applies the block and stores 13; server 12 again
                        // skips it.
                        int nUltimaVersao = int.Parse(json.GetString("lastversion"));
                        if (nUltimaVersao > lastversion)
                        {
                            this.acumMin = double.Parse(json.GetString("acum1med"), CultureInfo.InvariantCulture);
                            this.acumMed = double.Parse(json.GetString("acum2med"), CultureInfo.InvariantCulture);
                            this.acumMax = double.Parse(json.GetString("acum3med"), CultureInfo.InvariantCulture);
                            this.acumMax2 = double.Parse(json.GetString("acum4med"), CultureInfo.InvariantCulture);
                            this.acumBingo = double.Parse(json.GetString("acum6med"), CultureInfo.InvariantCulture);
                            MPlayer.database.dbase.SetAcumulado(0, (this.acumMin));
                            MPlayer.database.dbase.SetAcumulado(1, (this.acumMed));
                            MPlayer.database.dbase.SetAcumulado(2, (this.acumMax));
                            MPlayer.database.dbase.SetAcumulado(3, (this.acumMax2));
                            // The sixth accumulator and the four HM values are stored in
                            // hundredths, and the PlayerPrefs ones are truncated to int. For
                            // example, "12.5" becomes 1250.
                            MPlayer.database.dbase.SetAcumulado(5, (this.acumBingo) * 100);
                            PlayerPrefs.SetInt("GrandHM", (int)(double.Parse(json.GetString("acum10med"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MajorHM", (int)(double.Parse(json.GetString("acum9med"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MinorHM", (int)(double.Parse(json.GetString("acum8med"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MiniHM", (int)(double.Parse(json.GetString("acum7med"), CultureInfo.InvariantCulture) * 100));

                            Debug.LogError("Site Alterou parametro: ");
                            Debug.LogError("Anterior: " + lastversion + " atual: " + nUltimaVersao);

                            MPlayer.database.dbase.SetAcum1Ini(double.Parse(json.GetString("acum1min"), CultureInfo.InvariantCulture));
                            MPlayer.database.dbase.SetAcum2Ini(double.Parse(json.GetString("acum2min"), CultureInfo.InvariantCulture));
                            MPlayer.database.dbase.SetAcum3Ini(double.Parse(json.GetString("acum3min"), CultureInfo.InvariantCulture));
                            MPlayer.database.dbase.SetAcum4Ini(double.Parse(json.GetString("acum4min"), CultureInfo.InvariantCulture));
                            MPlayer.database.dbase.SetAcum1Max(double.Parse(json.GetString("acum1max"), CultureInfo.InvariantCulture));
                            MPlayer.database.dbase.SetAcum2Max(double.Parse(json.GetString("acum2max"), CultureInfo.InvariantCulture));
                            MPlayer.database.dbase.SetAcum3Max(double.Parse(json.GetString("acum3max"), CultureInfo.InvariantCulture));
                            MPlayer.database.dbase.SetAcum4Max(double.Parse(json.GetString("acum4max"), CultureInfo.InvariantCulture));
                            MPlayer.database.dbase.SetAcumulado(4, double.Parse(json.GetString("acum5max"), CultureInfo.InvariantCulture));
                            MPlayer.database.dbase.SetAcuPor(double.Parse(json.GetString("porcent_acumu"), CultureInfo.InvariantCulture));
                            MPlayer.database.dbase.SetAcum6Ini(double.Parse(json.GetString("acum6min"), CultureInfo.InvariantCulture) * 100);
                            MPlayer.database.dbase.setAcum6Max(double.Parse(json.GetString("acum6max"), CultureInfo.InvariantCulture) * 100);
                            PlayerPrefs.SetInt("GrandHMMin", (int)(double.Parse(json.GetString("acum10min"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MajorHMMin", (int)(double.Parse(json.GetString("acum9min"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MinorHMMin", (int)(double.Parse(json.GetString("acum8min"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MiniHMMin", (int)(double.Parse(json.GetString("acum7min"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("GrandHMMax", (int)(double.Parse(json.GetString("acum10max"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MajorHMMax", (int)(double.Parse(json.GetString("acum9max"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MinorHMMax", (int)(double.Parse(json.GetString("acum8max"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MiniHMMax", (int)(double.Parse(json.GetString("acum7max"), CultureInfo.InvariantCulture) * 100));

                            MPlayer.database.dbase.SetCentavosBingo(int.Parse(json.GetString("centavosbingo")));
                            MPlayer.database.dbase.SetMatematicaSlot(int.Parse(json.GetString("matematica_slot")));
                            MPlayer.database.dbase.SetModoSlot(int.Parse(json.GetString("modo_slot")));
                            MPlayer.database.dbase.SetDificul(int.Parse(json.GetString("dificuldade")));
                            lastversion = nUltimaVersao;
                            PlayerPrefs.SetInt("lastversion", lastversion);
                        }
                        // These reset flags are checked on every fetch, whether or not the version
                        // changed. Only the value 1 triggers a reset.
                        bool zerarleituravirtual = int.Parse(json.GetString("zerarleituravirtual")) == 1;
                        bool zerarleituraparcial = int.Parse(json.GetString("zerarleituraparcial")) == 1;
                        if (zerarleituravirtual)
                        {
                            GlobalDatabase.Instance.ClearVirtual(MPlayer.database.dbase);
                            Debug.LogError("Recebeu zerar virtual do site");
                        }
                        if (zerarleituraparcial)
                        {
                            GlobalDatabase.Instance.ZeraParcial();
                            Debug.LogError("Recebeu zerar parcial do site");
                        }
                        MPlayer.database.dbase.SetCreditosPorTeclado(int.Parse(json.GetString("creditoteclado")) == 1);
                        Configs.AplicarPermissaoCobrar(json);
                        // The cash-out button follows the same server field as keyboard credits:
                        // it is visible only when that field is 1.
                        Configs.Instance.showCobrar = int.Parse(json.GetString("creditoteclado")) == 1;
                        print("Botao cobrar: " + Configs.Instance.showCobrar);
                        foreach (var button in noPayButtonMode)
                        {
                            button.SetActive(Configs.Instance.showCobrar);
                        }
                        // A stored destrava of -1 blocks both updates. destrava2 is updated only
                        // when its own stored value is not -1 either.
                        if (MPlayer.database.dbase.GetDestrava() != -1)
                        {
                            MPlayer.database.dbase.SetDestrava(int.Parse(json.GetString("destrava")));
                            if (MPlayer.database.dbase.GetDestrava2() != -1)
                            {
                                MPlayer.database.dbase.SetDestrava2(Database.SafeInt(json.GetString("destrava2")));
                            }
                        }
                        // If "pagamento_automatico" is not a number, TryParse fails and the limit
                        // stays unchanged. The lock is checked again only when the value actually
                        // changes.
                        int novoMaxCredit = LockCheck.instance.maxCredit;
                        if (int.TryParse(json.GetString("pagamento_automatico"), out novoMaxCredit))
                        {
                            if (novoMaxCredit != LockCheck.instance.maxCredit)
                            {
                                LockCheck.instance.maxCredit = novoMaxCredit;
                                LockCheck.instance.checkLock();
                            }
                        }

                        // Roulette multi-mode is turned on only by the exact string "1". Anything
                        // else leaves it off.
                        Leguar.TotalJSON.JSON roletaset = json.GetJSON("dadosroleta");
                        GlobalDatabase.Instance.RoletaMulti = false;
                        if (roletaset.GetString("roleta_multi") == "1")
                            GlobalDatabase.Instance.RoletaMulti = true;

                        #region pixload
                        if (PixManager.instance != null)
                        {
                            PixManager.instance.setPixState((int.Parse(json.GetString("pix_habilitado")) == 1));
                        }
                        // Pix is marked as checked and the button is refreshed even when no
                        // PixManager exists.
                        SystemConfig.Instance.pixChecked = true;
                        pixButton.SetActive(SystemConfig.Instance.pixEnabled);
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Older parameter format: one '#'-separated string read by fixed field positions. Here
        /// only the current accumulator values depend on the version check; limits, difficulty and
        /// modes are written on every successful reply.
        /// </summary>
        IEnumerator CheckParametersLegacy()
        {
            string url = Configs.Instance.Server.Address + "verificar_parametros.php?idprod=" + dispositivo;
            BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(url));
            yield return request.Send();
            if (request.Response != null)
            {
                string content = request.Response.DataAsText.Trim();
                // "#"[0] is the character '#', used as the split separator.
                string[] resposta = content.Split("#"[0]);
                int nUltimaVersao = int.Parse(resposta[0]);
                if (nUltimaVersao > lastversion)
                {
                    this.acumMin = double.Parse(resposta[4], CultureInfo.InvariantCulture);
                    this.acumMed = double.Parse(resposta[7], CultureInfo.InvariantCulture);
                    this.acumMax = double.Parse(resposta[10], CultureInfo.InvariantCulture);
                    this.acumMax2 = double.Parse(resposta[15], CultureInfo.InvariantCulture);
                    MPlayer.database.dbase.SetAcumulado(0, (this.acumMin));
                    MPlayer.database.dbase.SetAcumulado(1, (this.acumMed));
                    MPlayer.database.dbase.SetAcumulado(2, (this.acumMax));
                    MPlayer.database.dbase.SetAcumulado(3, (this.acumMax2));
                }
                MPlayer.database.dbase.SetAcum1Ini(double.Parse(resposta[3], CultureInfo.InvariantCulture));
                MPlayer.database.dbase.SetAcum2Ini(double.Parse(resposta[6], CultureInfo.InvariantCulture));
                MPlayer.database.dbase.SetAcum3Ini(double.Parse(resposta[9], CultureInfo.InvariantCulture));
                MPlayer.database.dbase.SetAcum4Ini(double.Parse(resposta[14], CultureInfo.InvariantCulture));
                MPlayer.database.dbase.SetAcum1Max(double.Parse(resposta[5], CultureInfo.InvariantCulture));
                MPlayer.database.dbase.SetAcum2Max(double.Parse(resposta[8], CultureInfo.InvariantCulture));
                MPlayer.database.dbase.SetAcum3Max(double.Parse(resposta[11], CultureInfo.InvariantCulture));
                MPlayer.database.dbase.SetAcum4Max(double.Parse(resposta[16], CultureInfo.InvariantCulture));
                MPlayer.database.dbase.SetAcumulado(4, double.Parse(resposta[19], CultureInfo.InvariantCulture));
                MPlayer.database.dbase.SetAcuPor(double.Parse(resposta[12], CultureInfo.InvariantCulture));

                // Compared before SetDificul below. A change in difficulty, or field 29 equal to
                // 1, clears the virtual counters before the new difficulty is stored.
                bool aGrece = MPlayer.database.dbase.dificul() != int.Parse(resposta[1]);
                bool zerarleitura = int.Parse(resposta[29]) == 1;
                if (aGrece || zerarleitura)
                {
                    GlobalDatabase.Instance.ClearVirtual(MPlayer.database.dbase);
                }
                MPlayer.database.dbase.SetDificul(int.Parse(resposta[1]));
                MPlayer.database.dbase.SetCreditosPorTeclado(int.Parse(resposta[23]) == 1);
                Configs.Instance.showCobrar = int.Parse(resposta[23]) == 1;
                print("Botao cobrar: " + Configs.Instance.showCobrar);
                foreach (var button in noPayButtonMode)
                {
                    button.SetActive(Configs.Instance.showCobrar);
                }

                MPlayer.database.dbase.SetCentavosBingo(int.Parse(resposta[24]));
                MPlayer.database.dbase.SetMatematicaSlot(int.Parse(resposta[30]));
                MPlayer.database.dbase.SetModoSlot(int.Parse(resposta[31]));
                if (MPlayer.database.dbase.GetDestrava() != -1)
                {
                    MPlayer.database.dbase.SetDestrava(int.Parse(resposta[13]));
                }
                // Stores whatever version was received, even when it is not newer than the stored
                // one.
                lastversion = nUltimaVersao;
                PlayerPrefs.SetInt("lastversion", lastversion);
            }
            else
            { Debug.Log("WWW Error: " + url); }

        }

        /// <summary>
        /// Opens the Pix UI only when Pix is enabled and its objects exist. Removing the handler
        /// before adding it keeps exactly one OnPixDone subscription across repeated opens.
        /// </summary>
        public void goToPix()
        {
            if (SystemConfig.Instance.pixEnabled && PixManager.instance != null && PixManager.instance.pixUI != null)
            {
                PixManager.instance.pixUI.SetActive(true);
                PixManager.instance.onPix -= this.OnPixDone;
                PixManager.instance.onPix += this.OnPixDone;
            }
        }

        /// <summary>
        /// After a Pix payment, reloads the accumulator fields from the database.
        /// </summary>
        private void OnPixDone()
        {
            GetDbValues();
        }

        /// <summary>
        /// Opens the bonus pop-up once per arming. Whichever of the avatar event or the 0.75-second
        /// Invoke arrives first wins, and the guard plus CancelInvoke stop the other. The pop-up's
        /// BonusTiger reports its result through FinalBonus.
        /// </summary>
        void StartBonus()
        {
            if (bonusStartDisparado)
                return;
            bonusStartDisparado = true;
            CancelInvoke("StartBonus");
            acum = MGUI.ShowPopUp(SlotEvents.Instance.BonusDosJogaveis);
            acum.gameObject.GetComponent<DordaVik.BonusTiger>().onEnd += this.FinalBonus;
            AvatarCtl.instance.playIdleBonus();
        }

        /// <summary>
        /// Bonus intro. GameState 2 blocks most keys. The guard is cleared just before
        /// playStartBonus, so its end event, or the timed fallback 0.75 seconds later, can open the
        /// pop-up.
        /// </summary>
        IEnumerator StartBonusRoutine()
        {
            GameState = 2;
            aniInc.Play("inclinar_tras");

            AvatarCtl.instance.provoca();
            yield return new WaitForSeconds(1.5f);
            this.bonusStartDisparado = false;
            AvatarCtl.instance.playStartBonus();
            CancelInvoke("StartBonus");
            Invoke("StartBonus", 0.75f);

        }

        /// <summary>
        /// Plays a random idle animation only when no win or bonus state is active. It stops
        /// rescheduling once the object is inactive.
        /// </summary>
        void TimerIdle()
        {
            if (GameState == 0)
            {
                AvatarCtl.instance.playRandomIdle();
            }
            if (gameObject.activeInHierarchy)
            {
                Invoke("TimerIdle", 60);
            }
        }

        void OnAvatarAnimEnd()
        {
            AvatarCtl.instance.PlayIdle();
        }
        void OnRandomIdleEnd()
        {
            AvatarCtl.instance.PlayIdle();
        }

        void SetFreeSpinBackground()
        {
            bgScr.sprite = freeSpinScr;
        }

        void SetNormalBackground()
        {
            bgScr.sprite = normalSpinScr;
        }

        /// <summary>
        /// Cash-out by three presses while idle. Any press made during auto-spin, a spin, a request
        /// or a pending cash-out resets the count to 0. For example, presses 1 and 2 only count,
        /// and press 3 opens the cash-out if the screen is closed and credits are above zero.
        /// </summary>
        public void pagamentoClick()
        {

            if (controls.Auto || !fullStoped || comunicando || pediuCobrar)
            {
                cliques = 0;
                return;
            }
            else
            {
                cliques++;
                if (cliques >= 3)
                {
                    if (!sPgt && MPlayer.Coins > 0)
                    {
                        comunicando = true;
                        pediuCobrar = true;
                        Paga();

                    }
                }
            }
        }
        /// <summary>
        /// Copies the four accumulators and the percentage from the database into fields used by
        /// the realtime URL.
        /// </summary>
        public void GetDbValues()
        {
            acumMin = MPlayer.database.dbase.GetAcumulado(0);
            acumMed = MPlayer.database.dbase.GetAcumulado(1);
            acumMax = MPlayer.database.dbase.GetAcumulado(2);
            acumMax2 = MPlayer.database.dbase.GetAcumulado(3);
            acupor = MPlayer.database.dbase.acupor;
        }

        /// <summary>
        /// Picks the formatting culture. The currency-code check runs last and every branch of it
        /// assigns ci, so it decides the final culture; unknown codes give pt-BR.
        /// </summary>
        void SetupCulture()
        {
            string pais = PlayerPrefs.GetString("Country", string.Empty);
            if (pais == "Brazil")
            {
                ci = System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR");
            }
            else if (pais == "Portugal")
            {
                ci = System.Globalization.CultureInfo.CreateSpecificCulture("pt-PT");
            }
            else if (pais == "Spain")
            {
                ci = System.Globalization.CultureInfo.CreateSpecificCulture("es-ES");

            }

            else if (pais == "France")
                ci = System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR");
            else if (pais == "England")
                ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-GB");
            else if (pais == "Germany")
                ci = System.Globalization.CultureInfo.CreateSpecificCulture("de-DE");

            if (Configs.Instance.cfgMoeda == 33)
                ci = System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR");
            else if (Configs.Instance.cfgMoeda == 188)
                ci = System.Globalization.CultureInfo.CreateSpecificCulture("es-PY");
            else if (Configs.Instance.cfgMoeda == 47)
                ci = System.Globalization.CultureInfo.CreateSpecificCulture("es-CL");
            else if (Configs.Instance.cfgMoeda == 69)
                ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            else
                ci = System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR");

        }

        string CreditAsMoney()
        {
            return FormatMoney(MPlayer.database.dbase.GetCredito());
        }

        /// <summary>
        /// Credits are in hundredths except for currency codes 188 and 47, which multiply by ten.
        /// For example, 1250 shows as 12.50 in ci's currency, or as 12500 under those two codes.
        /// </summary>
        string FormatMoney(int valor)
        {
            if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47)
                return ((double)(valor * 10.0F)).ToString("C", ci);
            return ((double)(valor / 100.0F)).ToString("C", ci);

        }

        /// <summary>
        /// Two-phase cash-out, blocked during auto-spin or while reels run. With the screen closed
        /// and credits above zero, it fills the screen and asks the server to debit (tipo 0). With
        /// the screen open and credits left, it pays out, closes the screen and confirms with the
        /// server (tipo 1).
        /// </summary>
        public void Paga()
        {

            if (controls.Auto || !fullStoped)
            {
                return;
            }
            lastActivity = 0;
            if (!sPgt)
            {
                if (MPlayer.Coins > 0)
                {
                    System.DateTime d = System.DateTime.Now;
                    System.DateTime dtCulture = d;
                    string _format = dtCulture.ToString("d", ci) + " - " + dtCulture.ToString("t", ci);
                    System.DateTime time1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                    // Seconds since 1970 UTC, shown on the screen as the validation value.
                    double nDataTimestamp = (System.DateTime.Now.ToUniversalTime() - time1970).TotalSeconds;
                    sPgt = true;
                    pgtScreen.SetActive(sPgt);
                    // These lookups come after the screen is activated, because GameObject.Find
                    // only finds active objects.
                    pgtDinheiro = GameObject.Find("pgt_Dinheiro").GetComponent<Text>();
                    pgtCredito = GameObject.Find("pgt_Credito").GetComponent<Text>();
                    pgtValida = GameObject.Find("pgt_Valida").GetComponent<Text>();
                    pgtCredito.text = Idioma.Get("Credits") + ": " + MPlayer.Coins.ToString();
                    pgtDinheiro.text = CreditAsMoney();
                    pgtValida.text = Idioma.Get("Validation") + ": " + nDataTimestamp.ToString();
                    pgPass.gameObject.SetActive(false);
                    pgtDisp.text = Idioma.Get("Device") + ": " + dispositivo;
                    pgClick = 0;
                    StartCoroutine(SendCashOut(0));
                }
            }
            else
            {
                if (MPlayer.Coins > 0)
                {
                    if (fullStoped && !controls.Auto)
                    {
                        // Records the amount being paid before cobrar runs.
                        PlayerPrefs.SetInt("lastPay", MPlayer.Coins);
                        PlayerPrefs.Save();
                        MPlayer.cobrar();
                        GetDbValues();
                        cliques = 0;
                        sPgt = false;
                        pgtScreen.SetActive(sPgt);
                        pediuCobrar = false;
                        StartCoroutine(SendCashOut(1));
                    }
                }
            }
        }
        /// <summary>
        /// Every third press shows the password field, emptied of earlier input, and starts the
        /// count again.
        /// </summary>
        public void showPass()
        {
            pgClick++;
            if (pgClick > 2) {
                pgPass.text = string.Empty;
                pgPass.gameObject.SetActive(true);
                pgClick = 0;
            }

        }
        /// <summary>
        /// Works only while the cash-out screen is open. A password matching the "pgtPass"
        /// preference, or its built-in default, marks the exit origin and runs Paga's payout phase.
        /// </summary>
        public void pagamentoManual()
        {
            if (sPgt)
            {
                if ((pgPass.text == PlayerPrefs.GetString("pgtPass", "1234")))
                {
                    GlobalDatabase.MarcaOrigemSaida("senha");
                    pgPass.gameObject.SetActive(false);
                    pgClick = 0;
                    Paga();
                }
            }
        }

        /// <summary>
        /// Server handshake for cash-out. Tipo 0 only sets podeCobrar. Tipo 1 starts another
        /// request of the same tipo until the reply is success 1 with "Cobrado", unless the reply
        /// lacks "success" or cannot be parsed. No response at all gives no retry. Each request
        /// clears comunicando when it finishes.
        /// </summary>
        IEnumerator SendCashOut(int tipo)
        {
            print("sendcobrar " + tipo);
            comunicando = true;
            if (tipo == 0)
                podeCobrar = false;
            string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" + this.dispositivo + "&tipo=" + tipo.ToString();
            BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(url));
            yield return request.Send();
            if (request.Response != null)
            {
                Leguar.TotalJSON.JSON json = null;
                try { json = Leguar.TotalJSON.JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
                // A reply that does not parse as JSON ends this request with no retry, whatever
                // the tipo.
                if (json == null) { podeCobrar = false; comunicando = false; yield break; }
                if (tipo == 0)
                {
                    if (json.ContainsKey("success"))
                    {
                        if (json.GetInt("success") == 1 && json.GetString("msg") == "Descreditado")
                            podeCobrar = true;
                        else podeCobrar = false;
                    }
                    else podeCobrar = false;
                }
                else
                {

                    if (json.ContainsKey("success"))
                    {
                        if (json.GetInt("success") == 1 && json.GetString("msg") == "Cobrado")
                            podeCobrar = false;
                        else StartCoroutine(SendCashOut(tipo));
                    }
                    else StartCoroutine(SendCashOut(tipo));
                }
            }
            else podeCobrar = false;

            comunicando = false;

        }

        /// <summary>
        /// Blocked while spinning, during auto-spin, and in single-game builds.
        /// </summary>
        public void GotoMenu()
        {
            if (controls.Auto || !fullStoped)
            {
                return;
            }

            if (SingleGameCfg.isSingleGame == true) return;

            SceneUtils.LoadGameMenu(false);
        }

        /// <summary>
        /// Endless realtime loop. Each pass sends fresh accumulator values and versions, applies
        /// the reply, waits five seconds, then updates the idle and sync counters.
        /// </summary>
        IEnumerator SyncRealtime()
        {
            while (true)
            {
                GetDbValues();
                string url = Configs.Instance.Server.Address + "verificar_realtime_novo.php?idprod=" + dispositivo + "&acum1=" + acumMin.ToString(CultureInfo.InvariantCulture) + "&acum2=" + acumMed.ToString(CultureInfo.InvariantCulture) + "&acum3=" + acumMax.ToString(CultureInfo.InvariantCulture) + "&acum4=" + acumMax2.ToString(CultureInfo.InvariantCulture) + "&dispversion=" + lastversion + "&platform=" + SystemInfo.operatingSystem + "&version=" + Application.version;

                BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(url));
                yield return request.Send();
                if (request.Response == null)
                {
                    if (lastSync >= 300)
                    {
                        UnityEngine.SceneManagement.SceneManager.LoadScene("Bloqueado");
                    }
                    Debug.Log("WWW Error: " + url);

                }
                else
                {
                    if (!request.Response.DataAsText.Trim().StartsWith("{"))
                    {
                        Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + request.Response.DataAsText.Trim() + "\nde: " + url);
                    }
                    else if (request.Response.DataAsText.Trim().StartsWith("{"))
                    {
                        Leguar.TotalJSON.JSON json = Leguar.TotalJSON.JSON.ParseString(request.Response.DataAsText.Trim());
                        // lastSync resets only on a JSON reply, so failed or non-JSON responses
                        // keep adding to it.
                        lastSync = 0;
                        int limnegativo = json.GetInt("limiteNegativo");
                        if (limnegativo > 0)
                        {
                            // Turns a positive limit negative: x - 2x = -x, so 500 becomes -500.
                            // Zero and negative values pass through unchanged.
                            limnegativo = limnegativo - (limnegativo * 2);
                        }
                        LockCheck.instance.valor = limnegativo;
                        int novoMaxCredit = json.GetInt("pagamentoAutomatico");
                        if (novoMaxCredit != LockCheck.instance.maxCredit)
                        {
                            LockCheck.instance.maxCredit = novoMaxCredit;
                            LockCheck.instance.checkLock();
                        }
                        LockCheck.instance.uPass = json.GetString("codigoLiberacao");
                        if (Configs.AplicarPermissaoCobrar(json))
                        {
                            Configs.AtualizarBotoesCobrar(noPayButtonMode);
                        }

                        // "OFF" locks the machine straight away. Otherwise the unlock values
                        // update under the same -1 rules as in CheckParameters.
                        if (json.GetString("servidor") == "OFF")
                        {
                            UnityEngine.SceneManagement.SceneManager.LoadScene("Bloqueado");
                        }
                        else
                        {
                            if (MPlayer.database.dbase.GetDestrava() != -1)
                            {
                                MPlayer.database.dbase.SetDestrava(int.Parse(json.GetString("destrava")));
                                if (MPlayer.database.dbase.GetDestrava2() != -1)
                                {
                                    MPlayer.database.dbase.SetDestrava2(Database.SafeInt(json.GetString("destrava2")));
                                }
                            }
                        }
                        // The virtual reset applies only while credit is below 1. It clears the
                        // virtual counters and returns to the game menu.
                        if ((int.Parse(json.GetString("zerarLeituraVirtual")) == 1) && this.MPlayer.database.dbase.GetCredito() < 1)
                        {
                            this.MPlayer.database.dbase.ClearVirtual();
                            if ((int.Parse(json.GetString("zerarLeituraVirtual")) == 1) && this.MPlayer.database.dbase.GetCredito() < 1)
                            {
                                this.MPlayer.database.dbase.ClearVirtual();
                                SceneUtils.LoadGameMenu(false);
                                Debug.Log("Limpou Virtual");
                            }
                            Debug.Log("Limpou Virtual");
                        }
                        if (AdmScreen.Instance != null)
                        {
                            AdmScreen.Instance.SyncServidor(json.GetString("enviar_leitura"));
                        }
                        // "SC" means no credit instruction. Any other value is parsed as an
                        // integer: positive values add credits, and -7 orders a cash-out.
                        if (json.GetString("creditos") != "SC")
                        {
                            lastActivity = 0;
                            int envios = int.Parse(json.GetString("creditos"));
                            if (envios > 0)
                            {
                                // With the cash-out screen open, Paga runs its payout phase first,
                                // so the pending payout completes before the new credits arrive.
                                if (sPgt)
                                {
                                    Paga();
                                }

                                // The server sends whole units. They are stored in hundredths, so
                                // 5 becomes 500, and inserted with origin type 2.
                                envios = envios * 100;
                                PlayerPrefs.SetInt("lastReceived", envios);
                                PlayerPrefs.Save();
                                MPlayer.database.dbase.InsertCreditsFromExternal(envios, 2);
                                MPlayer.AddCoins(envios);
                                // Above the automatic-payment limit: auto-spin stops and the
                                // payment screen shows once the reels stop. This loop waits here
                                // too, so no server poll happens until the spin chain ends.
                                if (MPlayer.Coins > LockCheck.instance.maxCredit)
                                {
                                    LockCheck.instance.waitBonus = true;
                                    if (controls.Auto)
                                    {
                                        controls.ResetAutoSpinsMode();
                                    }
                                    while (!fullStoped)
                                    {
                                        yield return new WaitForEndOfFrame();
                                    }
                                    LockCheck.instance.waitBonus = false;
                                    LockCheck.instance.showPgt();
                                    LockCheck.instance.updatePGS();
                                }
                            }
                            // -7 is never multiplied, because only positive values are scaled. If
                            // the lock screen's payout is not showing, Paga opens or completes
                            // this screen's cash-out; otherwise the database cashes out directly
                            // and the lock is checked again.
                            if (envios == -7)
                            {
                                GlobalDatabase.MarcaOrigemSaida("site");
                                print("recebi -7");
                                if (!LockCheck.instance.sPgt)
                                {
                                    Paga();
                                }
                                else
                                {
                                    PlayerPrefs.SetInt("lastPay", MPlayer.Coins);
                                    PlayerPrefs.Save();
                                    MPlayer.database.dbase.CashOut();
                                    cliques = 0;
                                    sPgt = false;
                                    pgtScreen.SetActive(sPgt);
                                    pediuCobrar = false;
                                    GetDbValues();
                                    LockCheck.instance.checkLock();
                                }
                            }
                        }
                    }
                }
                yield return new WaitForSeconds(5.0f);
                if (MPlayer.Coins <= 0)
                {
                    // Idle time grows by 6 per five-second cycle with zero credits. After 51
                    // cycles, 306 is above 303 and the main scene loads.
                    lastActivity = lastActivity + 6;
                }

                lastSync += 5;
                if (lastActivity > 303 && MPlayer.Coins <= 0)
                {
                    SceneUtils.LoadMainScene();
                }

            }
        }

        /// <summary>
        /// Debounces credit keys. Presses within the window add up in eFix, and each one restarts
        /// the 33-step countdown. For example, three presses of 100 produce one entry of 300.
        /// </summary>
        public void poeCredito(int a)
        {
            lastActivity = 0;
            CancelInvoke("linhaDemo");
            eFix += a;
            if (waiter <= 0)
            {
                waiter = 33;
                StartCoroutine(preFix());
            }
            else
            {
                waiter = 33;
            }
        }

        /// <summary>
        /// One step of the countdown. While waiter is above zero, it waits briefly, decrements, and
        /// starts a new step through callPrefix. The step that finds zero commits eFix, so the
        /// window lasts roughly 33 frames after the last press.
        /// </summary>
        public IEnumerator preFix()
        {

            if (waiter >= 1)
            {
                yield return new WaitForSeconds(0.001f);
                waiter--;
                callPrefix();
            }
            else
            {
                if (eFix > 0)
                {
                    FixEntrada();
                }
                waiter = 0;
            }
        }

        public void callPrefix()
        {
            StartCoroutine(preFix());
        }

        /// <summary>
        /// Commits the gathered credits, truncated to int, with origin type 1. Any open cash-out
        /// screen is closed, because new credits cancel the pending payout display. Going over the
        /// automatic-payment limit stops auto-spin and shows payment after the reels stop.
        /// </summary>
        public void FixEntrada()
        {
            if (eFix > 0)
            {
                int val = (int)eFix;
                if (sPgt)
                {
                    sPgt = false;
                    pgtScreen.SetActive(sPgt);
                    pediuCobrar = false;
                }
                MPlayer.database.dbase.InsertCreditsFromExternal(val, 1);
                MPlayer.AddCoins(val);
                if (MPlayer.Coins > LockCheck.instance.maxCredit)
                {
                    LockCheck.instance.waitBonus = true;
                    if (controls.Auto)
                    {
                        controls.ResetAutoSpinsMode();
                    }
                    StartCoroutine(WaitStopAndShowPayment());
                }
                eFix = 0;
            }
        }

        /// <summary>
        /// Waits frame by frame until the spin chain has fully stopped, then releases waitBonus and
        /// shows the payment screen.
        /// </summary>
        IEnumerator WaitStopAndShowPayment()
        {
            if (controls.Auto)
            {
                controls.ResetAutoSpinsMode();
            }
            while (!fullStoped)
            {
                yield return new WaitForEndOfFrame();
            }
            LockCheck.instance.waitBonus = false;
            LockCheck.instance.showPgt();
            LockCheck.instance.updatePGS();
        }

        /// <summary>
        /// The RNG advances every frame, even while Pix is open. Every key is ignored while the Pix
        /// window is open.
        /// </summary>
        void Update()
        {
            rng.Update();
            if (PixManager.PixAberto == true) return;
            #region teclado
            if (Input.GetKeyDown(KeyCode.F))
            {
                if (fullStoped)
                {
                    if (!pnAuto.activeInHierarchy && !Regras.activeInHierarchy && !Tabela.activeInHierarchy && !controls.Auto)
                        TurboMode.ToggleState();
                }
            }

            // Holding N and pressing Y goes to the menu, under GotoMenu's own checks.
            if (Input.GetKey(KeyCode.N) && Input.GetKeyDown(KeyCode.Y))
            {
                GotoMenu();
            }
            // Credit keys work only while keyboard credits are enabled, and amounts depend on
            // InterfaceMode. In mode 1, keys 1 to 7 add 100, 200, 500, 1000, 2000, 5000 and 10000.
            // In mode 2 they add 100, 500, 1000, 2000, 5000, 10000 and 20000. In mode 0, P adds
            // 100. X adds 50 in any mode.
            if (MPlayer.database.dbase.GetCreditosPorTeclado())
            {
                if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
                {
                    lastActivity = 0;
                    poeCredito((100));
                }
                if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito((100));
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito((100));
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito((200));
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito((500));
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito((500));
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito((1000));
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
                {
                    if (SystemConfig.Instance.InterfaceMode == 0)
                    {
                        if (!sPgt)
                            AdmScreen.Instance.showAdm();
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito((1000));
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito((2000));
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito((2000));
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito((5000));
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito((5000));
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito((10000));
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito((10000));
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito((20000));
                    }
                }
                if (Input.GetKeyDown(KeyCode.X))
                {
                    poeCredito((50));
                }

            }

            // Key 4 opens the admin screen in mode 0 when keyboard credits are off. When they are
            // on, the block above handles the same key.
            if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
            {
                if (GameState != 2)
                {
                    if (!sPgt && SystemConfig.Instance.InterfaceMode == 0 && MPlayer.database.dbase.GetCreditosPorTeclado() == false)
                        AdmScreen.Instance.showAdm();
                }
            }
            if (Input.GetKeyDown(KeyCode.L) && !sPgt)
            {
                if (SystemConfig.Instance.InterfaceMode == 1 || SystemConfig.Instance.InterfaceMode == 2)
                    AdmScreen.Instance.showAdm();
            }
            if (Input.GetKeyDown(KeyCode.T))
            {
                if (GameState != 2)
                {
                    if (!Tabela.activeInHierarchy && !Regras.activeInHierarchy && !pnAuto.activeInHierarchy)
                        Tabela.SetActive(true);
                }
            }
            if (Input.GetKeyDown(KeyCode.G))
            {
                if (GameState != 2)
                {
                    if (!Tabela.activeInHierarchy && !Regras.activeInHierarchy && !pnAuto.activeInHierarchy && !sPgt && fullStoped)
                    {
                        controls.CircularBet();
                    }
                }
            }
            // B spins, or stops auto-spin. If the pay table or rules are open, it closes them. If
            // only the auto panel is open, it starts auto-spin.
            if (Input.GetKeyDown(KeyCode.B))
            {
                if (GameState != 2)
                {
                    if (!Tabela.activeInHierarchy && !Regras.activeInHierarchy && !pnAuto.activeInHierarchy && !sPgt)
                    {
                        if (!controls.Auto)
                            SpinPress();
                        else
                            controls.ResetAutoSpinsMode();
                    }
                    else if (Tabela.activeInHierarchy && !pnAuto.activeInHierarchy || Regras.activeInHierarchy && !pnAuto.activeInHierarchy)
                    {
                        Tabela.SetActive(false);
                        Regras.SetActive(false);
                    }
                    else if (!Tabela.activeInHierarchy && !Regras.activeInHierarchy && pnAuto.activeInHierarchy)
                    {
                        pnAuto.GetComponent<AutoSpinCfg>().StartAuto();
                    }
                }
            }
            // V stops a running auto-spin or toggles the auto panel. The pay table and rules must
            // be closed and no cash-out pending.
            if (Input.GetKeyDown(KeyCode.V))
            {
                if (GameState != 2)
                {
                    if (!Tabela.activeInHierarchy && !Regras.activeInHierarchy && !sPgt)
                    {
                        if (controls.Auto)
                        {
                            controls.ResetAutoSpinsMode();
                        }
                        else
                            pnAuto.SetActive(!pnAuto.activeInHierarchy);
                    }
                }
            }

            // R starts a cash-out, but only when idle with no panel open and no auto-spin.
            if (Input.GetKeyDown(KeyCode.R))
            {
                if (GameState != 2)
                {
                    if (!Tabela.activeInHierarchy && !Regras.activeInHierarchy && !pnAuto.activeInHierarchy && !controls.Auto && fullStoped)
                    {
                        Paga();
                    }
                }
            }
            #endregion

        }

        /// <summary>
        /// Removes the handler that goToPix added, so PixManager no longer calls into this
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            if (PixManager.instance != null)
            {
                PixManager.instance.onPix -= this.OnPixDone;
            }
        }

        /// <summary>
        /// Moves the pending win into credits, zeroes the win count, hides the double-up panel and
        /// restores input.
        /// </summary>
        public void closeDobra()
        {
            MPlayer.AddCoins(MPlayer.WinCoins);
            MPlayer.SetWinCoinsCount(0);
            pnDobra.SetActive(false);
            SetInputActivity(true);
        }

        /// <summary>
        /// Same settlement as closeDobra. showDobra passes it to the double-up mini game as its end
        /// callback.
        /// </summary>
        void OnDobraEnd()
        {
            MPlayer.AddCoins(MPlayer.WinCoins);
            MPlayer.SetWinCoinsCount(0);
            pnDobra.SetActive(false);
            SetInputActivity(true);
        }

        /// <summary>
        /// Does nothing while server credit play is blocked. Otherwise it fires the press hook and
        /// tries to start a spin.
        /// </summary>
        internal void SpinPress()
        {
            if (ServerCreditManager.Instance != null && ServerCreditManager.Instance.IsBlocked())
            {
                // jogadas cobrancas estao bloquedas, nao pode spin
                return;
            }
            if (SpinPressEvent != null)
                SpinPressEvent();
            SpinStarter();
        }

        /// <summary>
        /// The banner and bonus pop-up are cleared even while a spin is running; only then does it
        /// return if reels are busy. A free spin is used when ApplyFreeSpin consumes one. Otherwise
        /// the bet must be affordable, or the bet is lowered when any credit covers the minimum
        /// bet.
        /// </summary>
        void SpinStarter()
        {
            cliques = 0;
            if (frmGanho.ui.activeInHierarchy)
            {
                frmGanho.ShowValue(string.Empty, false);
            }
            if (acum != null)
            {
                acum.CloseWindow();
            }
            if (slotsRunned)
                return;
            winController.ShowWinLines(false, false);
            winController.ClearFrameHighlights();
            winController.ClearSymbolHighlights();
            controls.DisableAllMultiPlierHighlights();
            StopCoroutine(SpinRoutine());
            // With no line selected, the player sees a message and auto-spin is cancelled, so a
            // chained spin stops here.
            if (!controls.AnyLineSelected)
            {
                MGUI.ShowMessage((string)null, Idioma.Get("MsgSelectLine"), 1.5f, (System.Action)null);
                controls.ResetAutoSpinsMode();
                print("aqui");
                return;
            }
            if (controls.ApplyFreeSpin())
            {
                if (!isFreeSpin && StartFreeGamesEvent != null)
                {
                    StartFreeGamesEvent();
                }
                isFreeSpin = true;
                StartCoroutine(SpinRoutine());
            }
            else
            {
                isFreeSpin = false;
                SetNormalBackground();
                bool temSaldo = controls.CheckMoneyForSpin();
                if (!temSaldo)
                {
                    print("aqui");
                    if (MPlayer.Coins > 0 && controls.canDoMinimumBet())
                    {
                        StartCoroutine(ReduceBetAndSpin());
                    }
                    else
                    {
                        MGUI.ShowMessage((string)null, Idioma.Get("MsgNoCredits"), 1.5f, new System.Action(OnNoCreditsClosed));
                    }
                    return;
                }
                StartCoroutine(SpinRoutine());
            }

        }

        /// <summary>
        /// Runs when the no-credit message closes. It ends auto-spin and sets fullStoped, because a
        /// chained spin that could not start would otherwise leave the menu and cash-out locked.
        /// </summary>
        private void OnNoCreditsClosed()
        {
            controls.ResetAutoSpinsMode();
            fullStoped = true;
        }

        /// <summary>
        /// Lowers the bet one step every 0.25 seconds until the balance covers TotalBet, then
        /// starts the spin. If the bet cannot be lowered any further first, the loop ends with no
        /// spin and no message.
        /// </summary>
        IEnumerator ReduceBetAndSpin()
        {
            bool apostaAjustada = false;
            while (controls.canReduceBet())
            {
                this.controls.BetDownTiger();
                if (MPlayer.HasMoneyForBet(controls.TotalBet))
                {
                    apostaAjustada = true;
                    SpinStarter();
                    break;
                }
                yield return new WaitForSeconds(0.25f);
            }
        }

        /// <summary>
        /// Avatar taunt played while the reels turn. It only runs avatar and tilt animations and
        /// changes no game values.
        /// </summary>
        IEnumerator ProvokeRoutine()
        {
            isProvocar = true;
            yield return new WaitForSeconds(0.9f);
            AvatarCtl.instance.provoca();
            yield return new WaitForSeconds(0.3f);
            float diq = UnityEngine.Random.Range(1.35f, 4.14f);
            aniInc.Play("inclinar_tras");
            yield return new WaitForSeconds(1.35f);

            AvatarCtl.instance.sai_provoca();
            yield return new WaitForSeconds(0.55f);
            AvatarCtl.instance.PlayIdle();
        }

        /// <summary>
        /// One full spin. It prepares state, draws and animates the reels, and then either goes
        /// into the bonus or settles jackpots, wins and free spins. Then it restores input and,
        /// when auto-spin or free spins continue, starts the next spin.
        /// </summary>
        IEnumerator SpinRoutine()
        {
            bool reelsStopped = false;
            BonusPagos = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
            if (StartSpinEvent != null)
            {
                StartSpinEvent();
            }
            fullStoped = false;
            GameState = 0;
            GuiController.Instance.betMult = controls.LineBet;
            SpinAnim.spinAnim.spinClick();
            MSound.SoundPlayRun(0.1f, null);
            if (isFreeSpin)
            {
                SpinAnim.spinAnim.setState(false, true);
            }
            else
            {
                SpinAnim.spinAnim.setState(true, true);
            }
            // Holds are offered only on paid spins. Free spins keep whatever hold state they had.
            if (!isFreeSpin)
            {
                controls.Hold.canHold = true;
                controls.Hold.enableAllHolds();
            }
            jackPotWinCoins = 0;
            jackPotType = JackPotType.None;
            winController.ClearAllBonus();
            slotsRunned = true;
            if (controls.Auto && !isFreeSpin)
            {
                // Only paid spins count toward the auto-spin limit.
                controls.IncAutoSpinsCounter();
            }
            Debug.Log("Spins count from game start: " + (++spinCount));
            MPlayer.SetWinCoinsCount(0);
            SetInputActivity(false);
            winController.ResetWinShow();
            MSound.StopAllClip(false);
            MSound.PlayClip(0f, true, spinSound);
            // Value 1 arms the bonus once. The session flag clears only after destrava2 reads 0
            // again. Values above 1 are only logged.
            if (bonusForcadoNaSessao && MPlayer.database.dbase.GetDestrava2() == 0)
            {
                bonusForcadoNaSessao = false;
            }
            if (!bonusForcadoNaSessao)
            {
                int destrava2 = MPlayer.database.dbase.GetDestrava2();
                if (destrava2 == 1)
                {
                    Debug.Log("[destrava2] bonus do tigre forcado pelo administrador");
                    NextRunIsBonus = true;
                    bonusForcadoNaSessao = true;
                    TravaBonus.Rearmar(MPlayer.database.dbase, GlobalDatabase.Instance.DeviceID);
                }
                else if (destrava2 > 1)
                {
                    Debug.LogWarning("[destrava2] bonus " + destrava2 + " nao existe neste jogo (so tem o 1)");
                }
            }
            isProvocar = false;
            // Range(0, 100) gives 0 to 99, so values 81 to 99 (19 in 100) start the taunt on spins
            // that are not turbo and not bonus. This must come before RunSlots, which reads
            // isProvocar for the longer spin.
            if (UnityEngine.Random.Range(0, 100) > 80 && !NextRunIsBonus && !isTurbo)
            {
                this.isProvocar = true;
                StartCoroutine(ProvokeRoutine());
            }
            // Switching the glow object off and back on one frame later restarts its effect.
            if (BrilhoSlot)
            {
                this.BrilhoSlot.GetComponent<Brilhos>().OnToggleAuto(this.controls.Auto);
                this.BrilhoSlot.SetActive(false);
                yield return new WaitForSeconds(0.0001f);
                BrilhoSlot.SetActive(true);
            }
            reelsStopped = false;
            // RunSlots calls this when every spinning reel has finished. The loop below polls the
            // flag every 0.2 seconds.
            RunSlots(() =>
            {
                MSound.StopClips(spinSound);
                reelsStopped = true;
            });
            // Bonus spin: the reels still spin, but the routine leaves without settling wins.
            // slotsRunned stays set and fullStoped stays false until FinalBonus calls
            // AfterBonusEnd. Clearing the flag here makes the following spin normal.
            if (NextRunIsBonus)
            {
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(StartBonusRoutine());
                NextRunIsBonus = false;
                yield break;
            }
            if (controls.FreeSpins < 1)
            {
                SetNormalBackground();
            }
            if (!isFreeSpin && Lotto != null)
            {
                Lotto.IncSeq();
            }
            while (!reelsStopped)
            {
                yield return wfs0_2;
            }
            if (EndSpinEvent != null)
            {
                EndSpinEvent();
            }
            if (BeginWinCalcEvent != null)
            {
                BeginWinCalcEvent();
            }
            // Jackpot tiers grow on every spin, winning or not, before FindWin picks the win or
            // lose branch.
            winController.SearchWin();
            bool g1 = false;
            bool g2 = false;
            bool needCoinWindow = false;
            winController.FindBonus();
            UpdateJackpots();
            if (winController.FindWin(ref g1, ref g2, ref jackPotType))
            {
                bool winShowEnded = false;
                SpinAnim.spinAnim.setState(false, false);
                winController.getAboboras();
                // Symbols collected by getAboboras are thrown on screen first, with a one-second
                // pause before the win display.
                if (winController.lstAboboras.Count > 0)
                {
                    MSound.PlayClip(0, jogarSND);
                    for (int i = 0; i < winController.lstAboboras.Count; i++)
                    {
                        SlotEvents.Instance.jogaObj(winController.lstAboboras[i].transform);
                    }
                    yield return new WaitForSeconds(1f);
                }
                while (SlotEvents.Instance && SlotEvents.Instance.MiniGameStarted)
                {
                    yield return wfs0_1;
                }
                while (!MGUI.HasNoPopUp)
                {
                    yield return wfs0_1;
                }
                // Bonus marker 3 is used up here and arms a bonus run for the next spin.
                if (winController.Bonus[3] > -1)
                {
                    winController.Bonus[3] = -1;
                    NextRunIsBonus = true;
                }

                // Integer division comes first. For example, TotalBet 12 gives 12 / 5 = 2, then 2
                // × 150 = 300. If the payout control needs and allows that amount, values 0 to 24
                // of Range(0, 100) (25 in 100) arm a bonus.
                int bet = MPlayer.controls.TotalBet / 5 * 150;
                if (Rtp.PrecisaPagar() && Rtp.PodePagar(bet))
                {
                    if (MPlayer.database.GetRejogo(bet) <= MPlayer.database.Rejogo)
                    {
                        if (UnityEngine.Random.Range(0, 100) < 25)
                        {
                            NextRunIsBonus = true;
                            Debug.LogError("__________________Bonus pra ajustar__________________");
                        }
                    }
                }

                winController.ShowWinLines(winLineFlashing == WinLineFlashing.All, winSymbolParticles);
                while (!MGUI.HasNoPopUp)
                {
                    yield return wfs0_1;
                }
                // The jackpot win is added to credits straight away. Its display lasts 5 seconds
                // during free or auto play and 3 seconds otherwise, and the tier's count is then
                // reset.
                jackPotWinCoins = controls.GetJackPotCoins(jackPotType);
                if (jackPotType != JackPotType.None && jackPotWinCoins > 0)
                {
                    MPlayer.SetWinCoinsCount(jackPotWinCoins);
                    MPlayer.AddCoins(jackPotWinCoins);

                    if (controls.HasFreeSpin || controls.Auto)
                    {
                        controls.ShowJackPotWin(jackPotWinCoins, jackPotType);
                        yield return new WaitForSeconds(5);
                        controls.DisableAllMultiPlierHighlights();
                    }
                    else
                    {
                        controls.ShowJackPotWin(jackPotWinCoins, jackPotType);
                        yield return new WaitForSeconds(3);
                    }
                    controls.SetJackPotCount(0, jackPotType);
                }

                // Line win × pay multiplier, then × TotalBet / 5 in integer division when the bet
                // multiplier is on. For example, 20 × 2 × (10 / 5) = 80.
                int winCoinNormal = winController.GetWinCoins();
                int multiSpin = winController.GetPayMultiplier();
                winCoinNormal = winCoinNormal * multiSpin;
                if (useLineBetMultiplier)
                {
                    winCoinNormal = winCoinNormal * (controls.TotalBet / 5);
                }
                // The displayed win includes the jackpot, but only the line win is added here
                // because the jackpot was already credited above.
                MPlayer.SetWinCoinsCount(jackPotWinCoins + winCoinNormal);

                MPlayer.AddCoins(winCoinNormal);
                MPlayer.database.SetCreditos(MPlayer.Coins);
                MPlayer.database.IncPremiado(winCoinNormal);
                if (winCoinNormal > 0)
                {
                    frmGanho.ShowValue(Idioma.Get("MsgWin") + " " + FormatCoins(winCoinNormal), true);
                }
                MPlayer.WinCoinsBonus = winCoinNormal;
                // A win of at least twice TotalBet shows the big-win pop-up. For example, with bet
                // 10, 20 or more gets the pop-up, 10 to 19 plays avatar win 1, and 1 to 9 plays
                // win 0. The loop runs until the pop-up object is destroyed, which Unity compares
                // as false.
                if (winCoinNormal >= controls.TotalBet * 2)
                {
                    var i = MGUI.ShowPopUp(SlotEvents.Instance.TiggerBigWin);
                    GameState = 1;
                    while (i)
                        yield return wfs0_1;
                }
                else
                {
                    if (winCoinNormal >= controls.TotalBet)
                    {
                        AvatarCtl.instance.playWin(1);
                        MSound.PlayClip(0, winCoinsSound2);
                    }
                    else if (winCoinNormal > 0)
                    {
                        AvatarCtl.instance.playWin(0);
                        MSound.PlayClip(0, winCoinsSound);
                    }
                }
                while (!MGUI.HasNoPopUp)
                {
                    yield return wfs0_1;
                }
                while (SlotEvents.Instance && SlotEvents.Instance.MiniGameStarted)
                {
                    yield return wfs0_1;
                }

                // Free spins = spins won × free-spin multiplier × LineBet when that option is on.
                // For example, 3 × 2 × 1 gives 6.
                int multiFree = winController.GetWinSpins();
                int freeSpinMulti = winController.GetFreeSpinsMultiplier();
                multiFree = multiFree * freeSpinMulti;
                int tWiLi = winController.GetWinLinesCount();
                if (useLineBetFreeSpinMultiplier)
                {
                    multiFree = multiFree * controls.LineBet;
                }
                if (multiFree > 0)
                    MSound.PlayClip(winCoinNormal > 0 || jackPotWinCoins > 0 ? 1.5f : 0f, winFreeSpinSound);
                controls.AddFreeSpins(multiFree);

                playFreeSpins = controls.AutoPlayFreeSpins && controls.HasFreeSpin;
                if (controls.FreeSpins > 0)
                {
                    SetFreeSpinBackground();
                }
                else
                {
                    SetNormalBackground();
                }
                // A free spin that does not chain into another free spin ends the free-game run.
                if (isFreeSpin && !playFreeSpins)
                {
                    if (EndFreeGamesEvent != null)
                    {
                        EndFreeGamesEvent();
                    }
                }
                if (winController.scatterWin != null)
                {
                    if (winController.scatterWin.WinEvent != null)
                    {
                        winController.scatterWin.WinEvent();
                    }
                }

                if (EndWinCalcEvent != null)
                {
                    EndWinCalcEvent();
                }
                while (!MGUI.HasNoPopUp)
                {
                    yield return wfs0_1;
                }

                MPlayer.AddLevelProgress(winSpinLevelProgress);

                if (winController.HasBonus())
                {
                    winController.PlayWinEvents(winLineFlashing, OnStartLineEvent, OnStartCoinEvent, OnStartFreeEvent, OnStartMulEvent);
                    yield return new WaitForSeconds(0.2f);
                    yield return new WaitForSeconds(1f);
                }
                winController.StartLineEvents();
                while (SlotEvents.Instance && SlotEvents.Instance.MiniGameStarted)
                {
                    yield return wfs0_1;
                }

                while (!MGUI.HasNoPopUp)
                {
                    yield return wfs0_1;
                }

                LoadJackpots();
                yield return new WaitForSeconds(1);

                controls.Hold.disableAllHolds();
                slotsRunned = false;
                // During chained free spins, input stays off until the run ends.
                if (!playFreeSpins)
                {
                    SetInputActivity(true);
                }
                if (isFreeSpin)
                {
                    SpinAnim.spinAnim.setState(false, false);
                }
                else
                {
                    SpinAnim.spinAnim.setState(true, false);
                }
                MSound.PlayCurrentMusic();
                winShowEnded = false;
                // Replays the win events and waits for the completion callback, so fullStoped is
                // set only after the display finishes.
                winController.PlayWinEvents(winLineFlashing, OnStartLineEvent, OnStartCoinEvent, OnStartFreeEvent, () => { winShowEnded = true; });

                while (!winShowEnded)
                {
                    yield return wfs0_2;
                }

                fullStoped = true;
                LogJogada.instance.setLastParms(MPlayer.WinCoins, MPlayer.Coins, "FortuneTiger", controls.Auto, BonusPagos);
            }
            else
            {
                // The lose branch logs the result first. Thrown symbols lock the holds of their
                // reels; with none, every hold is offered again.
                LogJogada.instance.setLastParms(MPlayer.WinCoins, MPlayer.Coins, "FortuneTiger", controls.Auto, BonusPagos);
                GameState = 0;
                winController.getAboboras();
                if (winController.lstAboboras.Count > 0)
                {
                    MSound.PlayClip(0, jogarSND);
                    for (int i = 0; i < winController.lstAboboras.Count; i++)
                    {
                        SlotEvents.Instance.jogaObj(winController.lstAboboras[i].transform);
                        controls.Hold.disableReelHold(winController.lstAboboras[i].GetComponentInParent<SlotGroupBehavior>().reelID);
                    }
                }
                else
                {
                    controls.Hold.enableAllHolds();
                }
                MSound.PlayClip(0, looseSound);
                MPlayer.AddLevelProgress(loseSpinLevelProgress);
                playFreeSpins = controls.AutoPlayFreeSpins && controls.HasFreeSpin;
                if (!playFreeSpins)
                {
                    SetNormalBackground();
                }
                slotsRunned = false;
                SetInputActivity(true);
                MSound.PlayCurrentMusic();
                if (isFreeSpin)
                {
                    SpinAnim.spinAnim.setState(false, false);
                }
                else
                {
                    SpinAnim.spinAnim.setState(true, false);
                }
            }

            while (!MGUI.HasNoPopUp)
            {
                yield return wfs0_1;
            }

            #region Acabou Auto Spin
            if (controls.Auto && controls.AutoSpinsCounter >= controls.AutoSpinCount)
            {
                controls.ResetAutoSpinsMode();
            }
            #endregion

            // Auto-spin or free spins chain directly. slotsRunned is already false, so SpinStarter
            // does not return early, and fullStoped stays false across the chain.
            if (controls.Auto || playFreeSpins)
            {
                SpinStarter();
            }
            else
            {
                fullStoped = true;
            }
        }

        /// <summary>
        /// Uses the current thread culture rather than ci, in hundredths. For example, 1250 becomes
        /// 12.50.
        /// </summary>
        string FormatCoins(int valor)
        {
            return (valor / 100.0F).ToString("C");
        }

        /// <summary>
        /// Same end-of-spin steps as the lose branch, run after the bonus pop-up finishes: it
        /// restores input, then ends or continues auto and free spins.
        /// </summary>
        void AfterBonusEnd()
        {
            playFreeSpins = controls.AutoPlayFreeSpins && controls.HasFreeSpin;
            if (!playFreeSpins)
            {
                SetNormalBackground();
            }
            slotsRunned = false;
            SetInputActivity(true);
            MSound.PlayCurrentMusic();
            if (isFreeSpin)
            {
                SpinAnim.spinAnim.setState(false, false);
            }
            else
            {
                SpinAnim.spinAnim.setState(true, false);
            }
            if (controls.Auto && controls.AutoSpinsCounter >= controls.AutoSpinCount)
            {
                controls.ResetAutoSpinsMode();
            }
            if (controls.Auto || playFreeSpins)
            {
                SpinStarter();
            }
            else
            {
                fullStoped = true;
            }
        }

        /// <summary>
        /// Bonus pop-up callback. It records the bonus win at index 0 and logs it. Credits are
        /// added later by FinishBonusRoutine.
        /// </summary>
        void FinalBonus(SlotBonusTiger[] premios, int ganho, PopUpsController popUp)
        {
            BonusPagos[0] = ganho;
            GameState = 0;
            StartCoroutine(FinishBonusRoutine(premios, ganho, popUp));
            AvatarCtl.instance.PlayIdle();
            LogJogada.instance.setLastParms(ganho, MPlayer.Coins, "FortuneTiger", controls.Auto, BonusPagos);
        }

        /// <summary>
        /// Wins above 9 show the big-win pop-up. WinCoinsBonus holds the amount for that pop-up,
        /// and credits are added only after it closes.
        /// </summary>
        IEnumerator FinishBonusRoutine(SlotBonusTiger[] premios, int ganho, PopUpsController popUp)
        {
            MPlayer.WinCoinsBonus = ganho;
            if (ganho > 9)
            {
                PopUpsController bigWin = MGUI.ShowPopUp(SlotEvents.Instance.TiggerBigWin);
                while (bigWin)
                {
                    yield return wfs0_1;
                }
            }
            MPlayer.WinCoinsBonus = 0;
            MPlayer.AddCoins(ganho);
            MPlayer.database.SetCreditos(MPlayer.Coins);
            MPlayer.database.IncPremiado(ganho);
            GameState = 0;
            AfterBonusEnd();
        }

        /// <summary>
        /// Enabled tiers grow by a constant, or by a percent of their start value (start 1000 at 1
        /// percent adds 10). Paid spins also add TotalBet / 100 to a carry, and once the carry
        /// reaches 1 its whole part goes to every tier, capped at jackpotMax. For example, bet 40
        /// adds 0.4 a spin: the third spin reaches 1.2, adds 1 and resets the carry to 0.
        /// </summary>
        void UpdateJackpots()
        {
            if (useMiniJacPot)
            {
                controls.AddMiniJackPot(jackPotIncType == JackPotIncType.Const ? jackPotIncValue : (int)((float)controls.MiniJackPotStart * (float)jackPotIncValue / 100f));
            }
            if (useMaxiJacPot)
            {
                controls.AddMaxiJackPot(jackPotIncType == JackPotIncType.Const ? jackPotIncValue : (int)((float)controls.MaxiJackPotStart * (float)jackPotIncValue / 100f));
            }
            if (useMegaJacPot)
            {
                controls.AddMegaJackPot(jackPotIncType == JackPotIncType.Const ? jackPotIncValue : (int)((float)controls.MegaJackPotStart * (float)jackPotIncValue / 100f));
            }
            if (isFreeSpin)
            {
                return;
            }
            int incremento = 0;
            float valor = incAmount + controls.TotalBet / 100f * 1f;
            if (valor >= 1f)
            {
                incremento = (int)valor;
                incAmount = 0f;
            }
            else
            {
                incAmount = valor;
            }
            if (incremento > 0)
            {
                for (int i = 0; i < jackpotAtual.Length; i++)
                {
                    if (jackpotAtual[i] + incremento <= jackpotMax[i])
                    {
                        jackpotAtual[i] += incremento;
                    }
                    else
                    {
                        jackpotAtual[i] = jackpotMax[i];
                    }
                    PlayerPrefs.SetInt("jackpotns_" + i.ToString(), jackpotAtual[i]);
                }
                PlayerPrefs.Save();
            }
            updateTexts();
        }

        /// <summary>
        /// Reads each tier from PlayerPrefs. A tier never saved starts at its minimum.
        /// </summary>
        void LoadJackpots()
        {
            for (int i = 0; i < jackpotAtual.Length; i++)
            {
                int valor = PlayerPrefs.GetInt("jackpotns_" + i.ToString(), jackpotMin[i]);
                jackpotAtual[i] = valor;
            }
            updateTexts();
        }

        /// <summary>
        /// Starts the double-up mini game with OnDobraEnd as its end callback. The button is
        /// disabled so it cannot be started twice.
        /// </summary>
        public void showDobra()
        {
            btnDrobra.interactable = false;
            SlotEvents.Instance.showDobra(this.OnDobraEnd);
            pnDobra.SetActive(false);
        }

        /// <summary>
        /// Writes current jackpot values to their labels. txtJackpot needs at least as many entries
        /// as jackpotAtual.
        /// </summary>
        public void updateTexts()
        {
            for (int i = 0; i < jackpotAtual.Length; i++)
            {
                if (txtJackpot[i] != null)
                {
                    txtJackpot[i].text = jackpotAtual[i].ToString();
                }
            }
        }

        /// <summary>
        /// Line-event callback passed to PlayWinEvents. It only logs the line.
        /// </summary>
        void OnStartLineEvent(WinData lineWin)
        {
            if (lineWin != null)
            {
                UnityEngine.Debug.Log("lineWin : " + lineWin.ToString());
            }

        }
        void OnStartCoinEvent()
        {
        }
        void OnStartFreeEvent()
        {
        }
        void OnStartMulEvent()
        {

        }

        /// <summary>
        /// Draws stop positions until the outcome is accepted, logs the grid, and keeps held reels
        /// in place. It then starts one tween per moving reel and calls thenAct once all of them
        /// have finished.
        /// </summary>
        void RunSlots(Action thenAct)
        {
            LogJogada.instance.altGameName = "FortuneTiger";
            ParallelTween tween = new ParallelTween();
            int[] _rands;
            // The grids assume at most five reels for simb_win2, three reels for simb_win, and
            // three ray casters per reel.
            int[,] simb_win2 = new int[5, 3];
            while (true)
            {
                string[][] simb_win = new string[3][] { new string[3], new string[3], new string[3] };
                rng.Update();
                _rands = rng.GetRandSymbols();
                for (int reelIndex = 0; reelIndex < _rands.Length; reelIndex++)
                {
                    // Rows are filled from index 2 down to 0 as the ray caster index rises, so ray
                    // 0 ends up in row 2. SetTriples uses the same reversal.
                    int line = 2;
                    for (int rayIndex = 0; rayIndex < slotGroupsBeh[reelIndex].RayCasters.Length; rayIndex++)
                    {
                        // Wraps around the reel strip. For example, 20 symbols, stop 19 and ray 2
                        // give 21, which wraps to 1.
                        int symbol_ = (int)Mathf.Repeat(_rands[reelIndex] + rayIndex, slotGroupsBeh[reelIndex].symbOrder.Count);
                        int symbol_id = slotGroupsBeh[reelIndex].symbOrder[symbol_];
                        string symbol = slotIcons[symbol_id].iconSprite.name;
                        simb_win2[reelIndex, line] = symbol_id;
                        simb_win[reelIndex][line] = symbol;
                        line--;
                    }
                }
                // Wins above TotalBet are re-drawn when the database percentage or replay total
                // would exceed its limit. A draw is kept when it pays nothing or when Rtp allows
                // the amount. There is no attempt cap: the loop ends only on an accepted draw.
                int calc = this.MPlayer.calc.CalculateWin(simb_win);
                if (calc > MPlayer.controls.TotalBet)
                {
                    if (this.MPlayer.database.getPerce(calc) > this.MPlayer.database.PerceConf || this.MPlayer.database.GetRejogo(calc) > this.MPlayer.database.Rejogo)
                    {
                        UnityEngine.Debug.Log("Reteu: " + calc);
                        continue;
                    }
                }
                if (calc <= 0 || Rtp.PodePagar(calc))
                {
                    break;
                }
            }

            LogJogada.instance.setSlot(simb_win2, new double[4], GlobalDatabase.Instance.DeviceID, MPlayer.controls.TotalBet, 5, MPlayer.Coins);
            HoldFeature g2 = controls.Hold;
            bool[] hold = null;
            // Held reels keep their current strip position. This applies only when holds are in
            // use and their count matches the reel count.
            if (controls.UseHold && g2 && g2.Length == _rands.Length)
            {
                hold = g2.GetHoldReels();
                for (int i = 0; i < _rands.Length; i++)
                    _rands[i] = hold[i] ? slotGroupsBeh[i].CurrOrderPosition : _rands[i];
            }
            Debug.ClearDeveloperConsole();
            if (debugPredictSymbols)
            {
                for (int reelIndex = 0; reelIndex < _rands.Length; reelIndex++)
                {
                    int line = 2;
                    for (int rayIndex = 0; rayIndex < slotGroupsBeh[reelIndex].RayCasters.Length; rayIndex++)
                    {
                        int symbol_ = (int)Mathf.Repeat(_rands[reelIndex] + rayIndex, slotGroupsBeh[reelIndex].symbOrder.Count);
                        int symbol_id = slotGroupsBeh[reelIndex].symbOrder[symbol_];
                        string symbol = slotIcons[symbol_id].iconSprite.name;
                        line--;
                    }
                }
            }
            for (int reelIndex = 0; reelIndex < slotGroupsBeh.Length; reelIndex++)
            {
                // Copies taken inside the loop so each lambda captures its own reel index and stop
                // position rather than the shared loop variable.
                int n = reelIndex;

                int r = _rands[reelIndex];

                Action<System.Action> cAction = a =>
                {
                    // Turbo uses TurboRotateTime with no randomisation. Taunt and bonus spins add
                    // two seconds to the main time; all other spins use the base time.
                    if (isTurbo)
                    {
                        slotGroupsBeh[n].Begin(mainRotateType, inRotType,
                                                   outRotType,
                                                   TurboRotateTime, 0f,
                                                   inRotTime, outRotTime,
                                                   inRotAngle, outRotAngle,
                                                   r,
                                                   a);
                    }
                    else if (isProvocar || NextRunIsBonus)
                    {
                        slotGroupsBeh[n].Begin(mainRotateType, inRotType,
                                                    outRotType,
                                                    (2 + mainRotateTime), (mainRotateTimeRandomize / 100f),
                                                    inRotTime, outRotTime,
                                                    inRotAngle, outRotAngle,
                                                    r,
                                                    a);
                    }
                    else
                    {
                        slotGroupsBeh[n].Begin(mainRotateType, inRotType,
                                                    outRotType,
                                                    mainRotateTime, (mainRotateTimeRandomize / 100f),
                                                    inRotTime, outRotTime,
                                                    inRotAngle, outRotAngle,
                                                    r,
                                                    a);
                    }
                };

                // Held reels get no tween, so they stay still and thenAct does not wait for them.
                if (hold == null || (hold != null && !hold[reelIndex]))
                {
                    tween.Add(cAction);
                }
            }

            tween.Start(thenAct);
        }

        public void ToggleTurbo(bool ativo)
        {
            isTurbo = ativo;
        }

        public void CobrarClick()
        {
            MPlayer.cobrar();
        }

        /// <summary>
        /// Unlike poeCredito, this adds credit at once through InsertCredits with the given type,
        /// with no debounce.
        /// </summary>
        public void PoeCredito(int valor, int tipo)
        {
            MPlayer.database.InsertCredits(valor, tipo);
            MPlayer.AddCoins(valor);
        }

        /// <summary>
        /// Enabling while free spins remain keeps the menu off and calls the slot controls with
        /// (false, true). Disabling passes the auto state as the second argument.
        /// </summary>
        public void SetInputActivity(bool ativo)
        {
            if (ativo)
            {
                if (controls.HasFreeSpin)
                {
                    menuController.SetControlActivity(false);
                    controls.SetControlActivity(false, true);
                }
                else
                {
                    menuController.SetControlActivity(ativo);
                    controls.SetControlActivity(true, true);
                }
            }
            else
            {
                menuController.SetControlActivity(ativo);
                controls.SetControlActivity(ativo, controls.Auto);
            }
        }

        #endregion

        #region Cadastro slots e combos

        /// <summary>
        /// Создание таблицы вероятностей
        /// </summary>
        /// <returns></returns>
        public string[,] CreatePropabilityTable()
        {
            List<string> names = new List<string>();
            string[] icon_names = GetIconNames(false);
            int slotGrouLen = slotGroupsBeh.Length;
            string[,] s_array = new string[slotGrouLen + 1, icon_names.Length + 1];
            names.Add("reel / icon");
            names.AddRange(icon_names);
            CreateStringTableRow(s_array, names, 0, 0);
            for (int i = 1; i <= slotGrouLen; i++)
            {
                s_array[i, 0] = "reel #" + (i).ToString();
                CreateStringTableRow(s_array, new List<float>(slotGroupsBeh[i - 1].GetSlotProperties(slotIcons)), 1, i);
            }
            return s_array;
        }

        /// <summary>
        /// Таблица с комбинациями символов
        /// </summary>
        /// <param name="payOutProb"></param>
        /// <param name="payOutProbWithEvents"></param>
        /// <returns></returns>
        public string[,] CreatePayTable(out float payOutProb, out float payOutProbWithEvents)
        {
            List<string> names = new List<string>();
            List<float[]> s_array_rows = new List<float[]>();
            string[] icon_names = GetIconNames(false);
            payOutProb = 0f;

            BuilWildTable();
            int phLen = payTableFull.Count + 1;
            int slLen = slotGroupsBeh.Length + 3;
            string[,] sa = new string[phLen, slLen];
            names.Add("PayLine / reel");
            for (int i = 0; i < slotGroupsBeh.Length; i++)
            {
                names.Add("reel #" + (i + 1).ToString());
            }
            names.Add("Payout");
            names.Add("Payout, %");
            CreateStringTableRow(sa, names, 0, 0);
            PayLine plb;
            List<PayLine> pay_with_freesp = new List<PayLine>();
            for (int i = 0; i < payTableFull.Count; i++)
            {
                plb = payTableFull[i];
                sa[i + 1, 0] = "Payline #" + (i + 1).ToString();
                sa[i + 1, slLen - 2] = plb.pay.ToString();
                float prob = plb.GetPayOutProb(this);
                payOutProb += prob;
                sa[i + 1, slLen - 1] = prob.ToString("F6");
                CreateStringTableRow(sa, new List<string>(plb.Names(slotIcons, slotGroupsBeh.Length)), 1, i + 1);
                if (plb.freeSpins > 0)
                {
                    pay_with_freesp.Add(plb);
                }
            }
            Debug.Log("sum (without free spins) % = " + payOutProb);
            payOutProbWithEvents = payOutProb;
            foreach (PayLine p in pay_with_freesp)
            {
                payOutProbWithEvents += payOutProb * p.GetProbability(this) * p.freeSpins;
            }
            Debug.Log("sum (with free spins) % = " + payOutProbWithEvents);
            return sa;
        }

        /// <summary>
        /// Writes list items into row i from column i_ onward. Rows or columns outside the array
        /// are dropped without error.
        /// </summary>
        private void CreateStringTableRow<a>(string[,] s_array, List<a> list, int i_, int i)
        {
            if (i >= s_array.GetLongLength(0))
            {
                return;
            }
            for (int j = 0; j < list.Count; j++)
            {
                if (j + i_ < s_array.GetLongLength(1))
                {
                    s_array[i, j + i_] = list[j].ToString();
                }
            }
        }

        /// <summary>
        /// NAmes of slot icon (symbol)
        /// </summary>
        /// <returns></returns>
        public string[] GetIconNames(bool addAny)
        {
            if (slotIcons == null || slotIcons.Length == 0)
            {
                return null;
            }
            int length = addAny ? slotIcons.Length + 1 : slotIcons.Length;
            string[] n = new string[length];
            if (addAny)
            {
                n[0] = "any";
            }
            int k = addAny ? 1 : 0;
            for (int i = k; i < length; i++)
            {
                if (slotIcons[i - k] != null && slotIcons[i - k].iconSprite != null)
                {
                    n[i] = slotIcons[i - k].iconSprite.name;
                }
                else
                {
                    n[i] = (i - k).ToString();
                }
            }
            return n;
        }

        /// <summary>
        /// GetBehavior, tag (SCATTER), need to WinTag contails tag, else null
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        internal WinSymbolBehavior GetWinBehavior(string tag)
        {
            if (this.winSymbolBehaviors == null || this.winSymbolBehaviors.Length == 0)
            {
                return null;
            }
            foreach (WinSymbolBehavior i in winSymbolBehaviors)
            {
                if (i.WinTag.Contains(tag))
                {
                    return i;
                }
            }
            return null;
        }

        /// <summary>
        /// create table with payline and wildpayLines
        /// </summary>
        private void BuilWildTable()
        {
            payTableFull = new List<PayLine>();
            for (int i = 0; i < payTable.Count; i++)
            {
                payTable[i].ClampLine(slotGroupsBeh.Length);
                payTableFull.Add(payTable[i]);
                if (useWild)
                {
                    payTableFull.AddRange(payTable[i].GetWildLines(this));
                }
            }
        }

        #endregion

        /// <summary>
        /// Создает список всех возможных комбинаций символов на барабанах
        /// </summary>
        public void CreatTripleCombos()
        {
            // Must run before TestWin or CalcWin, which read tripleCombos.
            Measure("triples time", CreateTripleCombos);
        }

        public void TestWin()
        {
            Measure("test time", TestRun);
        }

        public void CalcWin()
        {
            Measure("calc time", CalcWinCalc);
        }

        /// <summary>
        /// Writes the triples onto the reels' ray casters, then reads line and scatter results from
        /// the win controller's Calc methods into the ref values.
        /// </summary>
        public void CalcWin(List<Triple> triples, LineBehavior[] lines, ref int winSpins, ref int winCoins, ref int payMultipliers, ref int scatterFreeSpins, ref int scatterCoins, ref int scatterMultipliers)
        {
            SetTriples(triples);
            winController.SearchWinCalc();
            winSpins = winController.GetLineWinSpinsCalc();
            winCoins = winController.GetLineWinCoinsCalc();
            payMultipliers = winController.GetLinePayMultiplierCalc();
            scatterFreeSpins = winController.GetScatterWinSpinsCalc();
            scatterCoins = winController.GetScatterWinCoinsCalc();
            scatterMultipliers = winController.GetScatterPayMultiplierCalc();
        }

        /// <summary>
        /// Triple order is reversed onto the ray casters, matching the row order used in RunSlots.
        /// t needs one triple per reel.
        /// </summary>
        public void SetTriples(List<Triple> t)
        {
            RayCaster[] rCasters;
            for (int i = 0; i < slotGroupsBeh.Length; i++)
            {
                rCasters = slotGroupsBeh[i].RayCasters;
                rCasters[0].ID = t[i].ordering[2];
                rCasters[1].ID = t[i].ordering[1];
                rCasters[2].ID = t[i].ordering[0];
            }
        }

        #region Performance Test
        /// <summary>
        /// Times the action and logs hours, minutes, seconds and hundredths. For example, 1234 ms
        /// logs as 00:00:01.23.
        /// </summary>
        public static void Measure(string prefix, System.Action action)
        {
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            if (action != null)
            {
                action();
            }
            stopWatch.Stop();
            TimeSpan ts = stopWatch.Elapsed;

            string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);

            UnityEngine.Debug.Log(prefix + "- elapsed time: " + elapsedTime);
        }


        /// <summary>
        /// Rebuilds lines where line is not defined or line is incomplete
        /// </summary>
        public void RebuildLines()
        {
            foreach (PayLine pay in payTable)
            {
                int[] line = new int[slotGroupsBeh.Length];
                for (int i = 0; i < line.Length; i++)
                {
                    if (i < pay.line.Length)
                    {
                        line[i] = pay.line[i];
                    }
                    else
                    {
                        line[i] = -1;
                    }
                }
                pay.line = line;
            }
        }

        /// <summary>
        /// JsonUtility cannot serialise a bare list at the top level, so the table is wrapped
        /// first.
        /// </summary>
        public string PaytableToJsonString()
        {
            string result = string.Empty;
            ListWrapper<PayLine> wrap = new ListWrapper<PayLine>(payTable);
            result = JsonUtility.ToJson(wrap);
            return result;
        }

        public void SetPayTableFromJson()
        {
            Debug.Log("Json viewer - http://jsonviewer.stack.hu/");
            // The current table is logged before any change, so it can be recovered.
            Debug.Log("old paytable json: " + PaytableToJsonString());
            if (string.IsNullOrEmpty(payTableJsonString))
            {
                Debug.Log("payTableJsonString : empty");
                return;
            }
            ListWrapper<PayLine> obj = JsonUtility.FromJson<ListWrapper<PayLine>>(payTableJsonString);

            // Replaces the table only when the JSON gives a non-empty list. An empty or invalid
            // list leaves it unchanged.
            if (obj != null && obj.list != null && obj.list.Count > 0)
            {
                payTable = obj.list;
            }
        }

        /// <summary>
        /// Lists every combination of triple indices, one per reel. The first combination is stored
        /// before the loop because NextCombo advances before returning, and each combination is
        /// then turned into that reel's Triple objects.
        /// </summary>
        private void CreateTripleCombos()
        {
            List<List<int>> combos = new List<List<int>>();
            ComboCounterT cc = new ComboCounterT(slotGroupsBeh);
            List<int> combo = cc.combo;
            combos.Add(new List<int>(combo));
            int counter = 0;
            while (cc.NextCombo())
            {
                combo = cc.combo;
                combos.Add(new List<int>(combo));
                counter++;
            }
            tripleCombos = new List<List<Triple>>();
            UnityEngine.Debug.Log(combos.Count);
            List<Triple> t;
            Triple td = null;
            foreach (List<int> c in combos)
            {
                t = new List<Triple>();
                for (int i = 0; i < c.Count; i++)
                {
                    td = slotGroupsBeh[i].triples[(int)c[i]];
                    t.Add(td);
                }
                tripleCombos.Add(t);
            }
            UnityEngine.Debug.Log("tripleCombos.Count " + tripleCombos.Count);
        }

        /// <summary>
        /// Performace test for CalcWin
        /// </summary>
        private void TestRun()
        {
            double sumWin = 0;
            int sumFree = 0;
            double sumBet = 0;
            LineBehavior[] lines = FindObjectsOfType<LineBehavior>();
            int lenLines = lines.Length;
            int wins = 0;
            int test = 0;
            double totalBet = lenLines * linebet;
            UnityEngine.Debug.Log("totalBet: " + totalBet);
            for (int i = 0; i < 10000; i++)
            {
                int ind = UnityEngine.Random.Range(0, tripleCombos.Count);
                List<Triple> t = tripleCombos[ind];
                if (sumFree > 0)
                {
                    sumFree--;
                }
                else
                {
                    sumBet += totalBet;
                }
                int winSpins = 0, winCoins = 0, payMyltipliers = 1, scatterFreeSpins = 0, scatterCoins = 0, scatterMyltipliers = 1;
                CalcWin(t, lines, ref winSpins, ref winCoins, ref payMyltipliers, ref scatterFreeSpins, ref scatterCoins, ref scatterMyltipliers);
                sumWin += winCoins * linebet;
                sumWin += scatterCoins * totalBet;
                sumFree += winSpins;
                if (winCoins > 0 || scatterCoins > 0 || winSpins > 0)
                {
                    wins++;
                }
                test++;
            }
            UnityEngine.Debug.Log("calcs: " + test + " ;payout: " + sumWin + " ; sumBets: " + sumBet + "; wins: " + wins + " ;pOUt,%" + (float)sumWin / (float)sumBet * 100);
        }

        /// <summary>
        /// Goes through every combination once. Line coins, after both multipliers, are weighted by
        /// 1 / (combinations × lines), and scatter free spins by 1 / combinations. For example,
        /// 1000 combinations and 20 lines give a line weight of 0.00005.
        /// </summary>
        private void CalcWinCalc()
        {
            LineBehavior[] lines = FindObjectsOfType<LineBehavior>();
            winController.PrepareFullScreeenCalc();
            UnityEngine.Debug.Log("lines count: " + lines.Length);
            int lenLines = lines.Length;
            int i = 0, wins = 0;
            double param = 0d;
            double iniProb = 1.0 / tripleCombos.Count / lenLines;
            double scatterProb = 1.0 / tripleCombos.Count;
            int len33 = tripleCombos.Count;
            for (i = 0; i < len33; i++)
            {
                List<Triple> t = tripleCombos[i];
                int winSpins = 0, winCoins = 0, payMyltipliers = 1, scatterFreeSpins = 0, scatterCoins = 0, scatterMyltipliers = 1;
                CalcWin(t, lines, ref winSpins, ref winCoins, ref payMyltipliers, ref scatterFreeSpins, ref scatterCoins, ref scatterMyltipliers);
                payMyltipliers *= scatterMyltipliers;
                winCoins *= payMyltipliers;
                param += (winCoins * iniProb) + (scatterFreeSpins * scatterProb);
                if (winCoins > 0 || scatterFreeSpins > 0 || winSpins > 0)
                {
                    wins++;
                }
            }
            UnityEngine.Debug.Log("calcs: " + i + " ; wins: " + wins + " ;payout %: " + param * 100);
        }

        #endregion
    }
}
