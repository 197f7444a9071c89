/*
 * Runs one slot-machine game in Unity: it spins the reels, places the symbols drawn by
 * RafflerPanico, scores wins, runs bonus rounds, the double-up and free spins, and settles credits
 * and progressive jackpots in the Database. Start builds the reels and pay table, runs
 * ValidarOnLine once for server parameters, and starts Conector, which polls every five seconds
 * for remote credits, cash-outs, locks and idle timeout. A spin goes SpinPress → RunSlots →
 * ApplyBet → RunSlotsAsync → RandomRotate. RunSlotsAsync calls RunSlots again for as long as auto
 * play or free spins continue. The shared fields credito, ganho, fullStoped, slotsRunned and sPgt
 * gate the keys read in Update, so payment, spinning and doubling don't overlap. The remaining
 * methods build probability and pay tables and run offline payout tests over reel triple
 * combinations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BestHTTP;
using UnityEngine.SceneManagement;
using System.Globalization;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Jaltalor;
using DordaVik;

namespace Panico
{
    /// <summary>
    /// Start publishes the instance through CurrentSlot, and it registers itself as a listener on
    /// PixManager and SlotControls events, which are released in OnDestroy.
    /// </summary>
    public class SlotController : MonoBehaviour
    {
        /// <summary>
        /// Optional sequence counter. RunSlotsAsync calls IncSeq on it once per paid spin, and only
        /// when it is assigned.
        /// </summary>
        public LottoSeq Lotto;
        /// <summary>
        /// Shows credito, the balance in game-coin units (stored credit divided by
        /// variaveis.CurrentGameCoin), written by updateTexts.
        /// </summary>
        public Text txtCreditos;
        /// <summary>
        /// Start replaces whatever is assigned here with a new Database, and every credit, jackpot,
        /// lock and statistic value in this class is read and written through that instance.
        /// </summary>
        public Database dbase;
        /// <summary>
        /// Optional. Start writes the device id into it only when it is assigned.
        /// </summary>
        public Text txtID;
        public Text pgtDisp;
        /// <summary>
        /// Hidden until showPass counts three clicks. pagamentoManual compares its text with the
        /// stored payment password.
        /// </summary>
        public SubmitInputField pgPass;
        /// <summary>
        /// pgtScreen is shown and hidden together with sPgt. pixButton follows
        /// SystemConfig.Instance.pixEnabled, which is applied in Start and again after
        /// ValidarOnLine answers.
        /// </summary>
        public GameObject pgtScreen, pixButton;
        /// <summary>
        /// Produces the 3-row by 5-reel symbol grid for each spin. RandomRotate writes it into the
        /// reel strips, and RunSlotsAsync reads it again to log the play.
        /// </summary>
        RafflerPanico raffler = new RafflerPanico();
        /// <summary>
        /// Paga looks these up again by object name each time it opens the payment screen, so any
        /// reference set in the inspector is overwritten then.
        /// </summary>
        public Text pgtCredito, pgtDinheiro, pgtValida;
        /// <summary>
        /// True while the payment screen is open. Most keys are ignored while it is set, and it is
        /// cleared on cash-out or when new credit arrives through FixEntrada.
        /// </summary>
        private bool sPgt;
        /// <summary>
        /// Every object here is switched on or off together with Configs.Instance.showCobrar
        /// whenever the server parameters are applied.
        /// </summary>
        public GameObject[] noPayButtonMode;
        /// <summary>
        /// Status line for messages such as good luck, win totals and the remaining free spins
        /// shown through ShowAux.
        /// </summary>
        public GanhoFrame frmGanho;
        public Animator aniInc;
        public AudioClip jogarSND;
        public Text txtAcum1, txtAcum2, txtAcum3;
        public GameObject freeGameHeader;
        public GameObject pnDobra;
        public Button btnDobra;
        public Button btPaga;
        /// <summary>
        /// Shortcuts to the scene singletons. They read Instance on each access, so nothing is
        /// cached here.
        /// </summary>
        private SoundMaster MSound { get { return SoundMaster.Instance; } }
        private SlotPlayer MPlayer { get { return SlotPlayer.Instance; } }
        
        private GuiController MGUI { get { return GuiController.Instance; } }
        /// <summary>
        /// Set in Start. Other code can reach the running slot through it.
        /// </summary>
        public static SlotController CurrentSlot { get; private set; }


        #region defines
        /// <summary>
        /// Reel animation tuning. Validate clamps each of these whenever the inspector changes
        /// them.
        /// </summary>
        [SerializeField, Tooltip("Time in rotation part, 0-1 sec")]
        private float inRotTime = 0.3f;
        [SerializeField, Tooltip("In rotation part angle, 0-10 deg")]
        private float inRotAngle = 7f;
        [SerializeField, Tooltip("Time out rotation part, 0-1 sec")]
        private float outRotTime = 0.3f;
        [SerializeField, Tooltip("Out rotation part angle, 0-10 deg")]
        private float outRotAngle = 7f;
        [SerializeField, Tooltip("Time main rotation part, sec")]
        private float mainRotateTime = 4f;
        /// <summary>
        /// Percentage jitter passed to each reel's Rotate as a fraction, for example 10 becomes
        /// 0.1. Validate keeps it between 0 and 20, and turbo mode passes 0 instead.
        /// </summary>
        [SerializeField, Tooltip("min 0% - max 20%, change rotateTime")]
        private int mainRotateTimeRandomize = 10;
        public WinLineFlashing winLineFlashing = WinLineFlashing.Sequenced;
        public bool winSymbolParticles = true;
        /// <summary>
        /// Not read in the code shown. RunSlotsAsync always multiplies line coins by
        /// controls.LineBet.
        /// </summary>
        [SerializeField, Tooltip("Multiply win coins by bet multiplier")]
        public bool useLineBetMultiplier = true;
        /// <summary>
        /// When set, RunSlotsAsync multiplies the free spins won by controls.LineBet after applying
        /// the free-spin multiplier.
        /// </summary>
        [SerializeField, Tooltip("Multiply win spins by bet multiplier")]
        public bool useLineBetFreeSpinMultiplier = true;

        [Space(8)]
        public int jp_symbol_id = -1;
        /// <summary>
        /// Validate keeps the jackpot symbol counts rising. When mini is enabled, maxi is raised to
        /// at least mini + 1, so mini 7 with maxi set to 5 becomes 8. Mega follows maxi the same
        /// way.
        /// </summary>
        [Tooltip("Count identical symbols on screen")]
        public int miniJackPotCount = 7;
        [Tooltip("Count identical symbols on screen")]
        public int maxiJackPotCount = 9;
        [Tooltip("Count identical symbols on screen")]
        public int megaJackPotCount = 10;
        /// <summary>
        /// Validate keeps it non-negative.
        /// </summary>
        public int jackPotIncValue = 1;
        [SerializeField, Tooltip("Multiply level progress by bet multiplier")]
        public bool useLineBetProgressMultiplier = true;
        [SerializeField, Tooltip("Player level progress for loose spin")]
        public float loseSpinLevelProgress = 0.5f;
        [SerializeField, Tooltip("Player level progress for win spin per win line")]
        public float winSpinLevelProgress = 2f;


        [SerializeField] private SlotMenuController menuController;
        [SerializeField] private SlotControls controls;
        [SerializeField] private WinController winController;
        /// <summary>
        /// Looped while the reels turn and stopped from RandomRotate's completion callback.
        /// </summary>
        [SerializeField] private AudioClip spinSound;
        [SerializeField] private AudioClip looseSound;
        [SerializeField] private AudioClip winCoinsSound;
        [SerializeField] private AudioClip winCoinsSound2;
        [SerializeField] private AudioClip winFreeSpinSound;
        #endregion

        /// <summary>
        /// Symbol sprites indexed by symbol id. Start hands them to each reel, and GetIconNames and
        /// the debug symbol lookups read their sprite names.
        /// </summary>
        [SerializeField, ArrayElementTitle("iconSprite")] public SlotIcon[] slotIcons;
        [SerializeField, ArrayElementTitle("iconSprite")] public SlotIcon[] slotBonusOrange;
        

        [SerializeField, Space(8)] public WinSymbolBehavior[] winSymbolBehaviors;

        public List<PayLine> payTable; // data table for checking win (and line evens - sounds/visual)
        internal List<PayLine> payTableFull; // data table for checking win (and line evens - sounds/visual) with wildcard lines
        public int scatter_id;
        public int wild_id;
        public bool useWild;
        public bool useWildInFirstPosition;

        public bool useScatter;
        /// <summary>
        /// Validate raises every non-null entry's payMult to at least 1.
        /// </summary>
        public List<ScatterPay> scatterPayTable; // scatterID data table

        public GameObject tilePrefab;

        /// <summary> Stars particle prefab </summary>
        public GameObject particlesStars;

        [SerializeField]
        private WarningMessController BigWinPrefab;

        /// <summary>
        /// Passed to every reel's SetSlotGroup in Start.
        /// </summary>
        private int slotTilesCount = 30; // how much tiles to create for each group

        /// <summary>
        /// One behaviour per reel. The array index is the reel column used in the raffler grid, in
        /// rr and in the triple combinations, so the order must match the column order of the
        /// results.
        /// </summary>
        public SlotGroupBehavior[] slotGroupsBeh;

        /// <summary>
        /// Target symbol group position for tween animation
        /// </summary>
        public Transform bottomJumpTarget, topJumpTarget;

        [SerializeField]
        private EaseAnim inRotType;
        [Space(16, order = 0)]
        [SerializeField]
        private EaseAnim outRotType;
        [Space(16, order = 0)]
        [SerializeField]
        private EaseAnim mainRotateType;

        /// <summary>
        /// Used instead of mainRotateTime, with zero randomisation, while isTurbo is set.
        /// </summary>
        [SerializeField, Tooltip("Turbo Rotate Time")]
        private float TurboRotateTime;


        public RNGType RandomGenerator;

        /// <summary>
        /// When set, RandomRotate walks the predicted stop positions and looks up each visible
        /// symbol's sprite.
        /// </summary>
        [SerializeField, Tooltip("Debug to console predicted symbols")]
        private bool debugPredictSymbols;



        /// <summary>
        /// Created once in Start and reused by the polling loops in RunSlotsAsync, so a waiting
        /// loop doesn't allocate a new wait object on each pass.
        /// </summary>
        private WaitForSeconds wfs1_0, wfs0_2, wfs0_1;

        /// <summary>
        /// Built in Start from every reel's symbol order and stepped every frame in Update.
        /// RandomRotate draws stop positions from it.
        /// </summary>
        private RNG rng;
        /// <summary>
        /// Incremented at the start of each spin. A losing spin whose count is a multiple of 100
        /// may award the bonus free-spin popup.
        /// </summary>
        private uint spinCount;
        /// <summary>
        /// Set when a spin starts and cleared once its results are shown. RunSlots ignores calls
        /// while it is true.
        /// </summary>
        private bool slotsRunned;
        /// <summary>
        /// Conector multiplies the credit count sent by the server by this, so "3" is inserted as
        /// 300.
        /// </summary>
        private const int CADENCIA_RODADA_GRATIS = 100;
        /// <summary>
        /// isFreeSpin marks the spin in progress as a free spin. playFreeSpins, recomputed after
        /// each spin, decides whether RunSlotsAsync starts the next spin on its own.
        /// </summary>
        private bool playFreeSpins, isFreeSpin;

        private GameObject miniGame;
        /// <summary>
        /// Filled by CreateTripleCombos and read by TestMethod and Calc, so CreatTripleCombos has
        /// to run before either of them.
        /// </summary>
        private List<List<Triple>> tripleCombos;

        public bool useMiniJacPot, useMaxiJacPot, useMegaJacPot;

        /// <summary>
        /// Filled by reference in winController.HasAnyWin and used to look up and reset the fixed
        /// jackpot's coins.
        /// </summary>
        private JackPotType jackPotType;
        private JackPotIncType jackPotIncType;

        private int jackPotWinCoins;
        /// <summary>
        /// Credits paid from progressive jackpots during the current spin (jackpot value × 100).
        /// They are left out of the premiado statistic when the win is credited.
        /// </summary>
        private int acumuladoEmCreditos;

        public JackPotController jpController;




        public Action SpinPressEvent, StartSpinEvent, EndSpinEvent,
            BeginWinCalcEvent, EndWinCalcEvent,
            StartFreeGamesEvent, EndFreeGamesEvent;


        /// <summary>
        /// Source text for SetPayTableFromJson.
        /// </summary>
        public string payTableJsonString;

        /// <summary>
        /// The player's balance in game-coin units. Every write goes back through
        /// dbase.SetCredito(credito, variaveis.CurrentGameCoin), and GetDbValues reloads it by
        /// integer division.
        /// </summary>
        private int credito;
        /// <summary>
        /// Selects which jackpot receives the next contribution in SetAcumulado. It cycles 0, 1, 2.
        /// </summary>
        private int acuVez;
        /// <summary>
        /// Current progressive jackpot values in money units, mirrored to database slots 0–3
        /// (acumMin, acumMed, acumMax, acumMax2). acumBingo goes to slot 5 multiplied by 100.
        /// </summary>
        private double acumMin, acumBingo, acumMed, acumMax, acumMax2;
        /// <summary>
        /// Percentage of each contribution added to a jackpot, loaded from dbase.acupor by
        /// GetDbValues.
        /// </summary>
        private double acupor;
        /// <summary>
        /// Clicks counted by showPass. It is reset to zero when the payment screen opens and again
        /// after the password field appears.
        /// </summary>
        private int pgClick;
        private int cliques;
        private bool pediuCobrar;
        private CultureInfo ci;
        private int GameState;
        private int logWin;
        /// <summary>
        /// Win from the last spin that has not yet been added to credito. It adds up across free
        /// spins, is replaced by the double-up result in FimDobra, and is paid out by
        /// ResgatarGanho, SpinPress or the end of RunSlotsAsync.
        /// </summary>
        private int ganho;
        /// <summary>
        /// Reset to true at the start of each spin and cleared by any progressive jackpot, bonus
        /// round or free spins. It decides whether the big-prize popup and the double-up panel
        /// appear.
        /// </summary>
        private bool canDouble = true;
        /// <summary>
        /// Base prize for each bonus round. The index is winController.Bonus[0] for the cemetery
        /// table, Bonus[1] − 3 for Frank and Bonus[2] − 6 for the pumpkins. For example, Bonus[1] =
        /// 4 gives premioFrank[1] = 300.
        /// </summary>
        private int[] premioCemiterio = new int[] { 100, 300, 900 };
        private int[] premioFrank = new int[] { 100, 300, 900 };
        private int[] premioAbobora = new int[] { 400, 700, 900 };
        /// <summary>
        /// Per-spin bonus log sent to LogJogada, where −1 means the bonus didn't occur. Indices 0–2
        /// hold the three bonus rounds' winnings and index 3 holds the double-up result.
        /// </summary>
        private int[] BonusPagos = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        /// <summary>
        /// Jackpot money paid this spin. Index 0 holds acumMax, 1 holds acumMed and 2 holds
        /// acumMin, matching the Acumulados flags.
        /// </summary>
        private double[] acumPago = new double[4];
        /// <summary>
        /// False from the start of a spin until the sequence ends without starting another spin,
        /// and also set on a failed bet. Menu, payment and most keys wait for it.
        /// </summary>
        private bool fullStoped = true;
        /// <summary>
        /// Replaced each spin by winController.jackBonus. A positive entry pays a progressive
        /// jackpot: 0 pays acumMax, 1 pays acumMed and 2 pays acumMin.
        /// </summary>
        private int[] Acumulados = new int[3];
        /// <summary>
        /// Per-line stake used only by TestMethod's simulated bets.
        /// </summary>
        private double linebet = 0.1;

        #region UNITY

        /// <summary>
        /// Unity calls this in the editor after inspector edits, so the limits in Validate apply as
        /// values are typed.
        /// </summary>
        private void OnValidate()
        {
            Validate();
        }

        /// <summary>
        /// Clamps the inspector values into the ranges stated in their tooltips, keeps the jackpot
        /// symbol counts rising, and gives each scatter pay a multiplier of at least 1.
        /// </summary>
        private void Validate()
        {
            mainRotateTimeRandomize = Mathf.Clamp(mainRotateTimeRandomize, 0, 20);

            inRotTime = Mathf.Clamp(inRotTime, 0f, 1f);
            inRotAngle = Mathf.Clamp(inRotAngle, 0f, 10f);
            outRotTime = Mathf.Clamp(outRotTime, 0f, 1f);
            outRotAngle = Mathf.Clamp(outRotAngle, 0f, 10f);

            jackPotIncValue = Mathf.Max(0, jackPotIncValue);

            miniJackPotCount = Mathf.Max(1, miniJackPotCount);
            // When the lower tier is disabled the bound falls back to 1, so maxi and mega only
            // need to be positive.
            maxiJackPotCount = Mathf.Max(useMiniJacPot ? miniJackPotCount + 1 : 1, maxiJackPotCount);
            megaJackPotCount = Mathf.Max(useMaxiJacPot ? maxiJackPotCount + 1 : 1, megaJackPotCount);

            if (scatterPayTable != null)
            {
                foreach (var sp in scatterPayTable)
                {
                    if (sp != null)
                    {
                        sp.payMult = Mathf.Max(1, sp.payMult);                       
                    }
                }
            }

        }

        #endregion

        /// <summary>
        /// Fetches the parameter JSON for this device once, because the loop ends in yield break
        /// after the first pass. Jackpot values, limits, modes and the hm keys are rewritten only
        /// when the server's lastversion is higher than the stored one. Reset flags, keyboard
        /// credit, pay-button visibility, the unlock state, the automatic-payment limit, the
        /// roulette flag and Pix are applied on every call. A non-numeric field makes the Parse
        /// calls throw, which ends the coroutine before the later settings are applied.
        /// </summary>
        IEnumerator ValidarOnLine()
        {
            while (true)
            {
                string url = Configs.Instance.Server.Address + "verificar_parametros_novo.php?idprod=" + dispositivo;

                var request = new HTTPRequest(new Uri(url));
                yield return request.Send();

                // No response only logs. The coroutine then ends, and nothing retries it.
                if (request.Response == null)
                {
                    Debug.Log("WWW Error: " + url);
                }
                else
                {
                    string resposta = request.Response.DataAsText.Trim();
                    if (!resposta.StartsWith("{"))
                    {
                        Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + resposta + "\nde: " + url);
                    }
                    else if (resposta.StartsWith("{"))
                    {

                        Leguar.TotalJSON.JSON resp = Leguar.TotalJSON.JSON.ParseString(resposta);

                        //Parametros de Slot
                        int versionBD = int.Parse(resp.GetString("lastversion"));
                        // Applying only a higher version keeps a restart, which reloads
                        // lastversion from PlayerPrefs, from re-applying parameters that were
                        // already stored.
                        if (versionBD > lastversion)
                        {
                            // Server values use invariant-culture dots. Slot 5 is stored in
                            // hundredths, so "12.5" becomes 1250.
                            acumMin = double.Parse(resp.GetString("acum1med"), CultureInfo.InvariantCulture);
                            acumMed = double.Parse(resp.GetString("acum2med"), CultureInfo.InvariantCulture);
                            acumMax = double.Parse(resp.GetString("acum3med"), CultureInfo.InvariantCulture);
                            acumMax2 = double.Parse(resp.GetString("acum4med"), CultureInfo.InvariantCulture);
                            acumBingo = double.Parse(resp.GetString("acum6med"), CultureInfo.InvariantCulture);
                            dbase.SetAcumulado(0, acumMin);
                            dbase.SetAcumulado(1, acumMed);
                            dbase.SetAcumulado(2, acumMax);
                            dbase.SetAcumulado(3, acumMax2);
                            dbase.SetAcumulado(5, acumBingo * 100);

                            // Stored as integer hundredths, so "25.30" becomes 2530. The cast
                            // truncates any fraction beyond the second decimal.
                            PlayerPrefs.SetInt("GrandHM", (int)(double.Parse(resp.GetString("acum10med"), CultureInfo.InvariantCulture) * 100d));
                            PlayerPrefs.SetInt("MajorHM", (int)(double.Parse(resp.GetString("acum9med"), CultureInfo.InvariantCulture) * 100d));
                            PlayerPrefs.SetInt("MinorHM", (int)(double.Parse(resp.GetString("acum8med"), CultureInfo.InvariantCulture) * 100d));
                            PlayerPrefs.SetInt("MiniHM", (int)(double.Parse(resp.GetString("acum7med"), CultureInfo.InvariantCulture) * 100d));

                            Debug.LogError("Site Alterou parametro: ");
                            Debug.LogError("Anterior: " + lastversion + " atual: " + versionBD);
                            dbase.SetAcum1Ini(double.Parse(resp.GetString("acum1min"), CultureInfo.InvariantCulture));
                            dbase.SetAcum2Ini(double.Parse(resp.GetString("acum2min"), CultureInfo.InvariantCulture));
                            dbase.SetAcum3Ini(double.Parse(resp.GetString("acum3min"), CultureInfo.InvariantCulture));
                            dbase.SetAcum4Ini(double.Parse(resp.GetString("acum4min"), CultureInfo.InvariantCulture));
                            dbase.SetAcum1Max(double.Parse(resp.GetString("acum1max"), CultureInfo.InvariantCulture));
                            dbase.SetAcum2Max(double.Parse(resp.GetString("acum2max"), CultureInfo.InvariantCulture));
                            dbase.SetAcum3Max(double.Parse(resp.GetString("acum3max"), CultureInfo.InvariantCulture));
                            dbase.SetAcum4Max(double.Parse(resp.GetString("acum4max"), CultureInfo.InvariantCulture));
                            dbase.SetAcumulado(4, double.Parse(resp.GetString("acum5max"), CultureInfo.InvariantCulture));
                            dbase.SetAcuPor(double.Parse(resp.GetString("porcent_acumu"), CultureInfo.InvariantCulture));
                            // Bingo jackpot bounds are stored in hundredths, like slot 5 above.
                            dbase.SetAcum6Ini(double.Parse(resp.GetString("acum6min"), CultureInfo.InvariantCulture) * 100);
                            dbase.setAcum6Max(double.Parse(resp.GetString("acum6max"), CultureInfo.InvariantCulture) * 100);


                            PlayerPrefs.SetInt("GrandHMMin", (int)(double.Parse(resp.GetString("acum10min"), CultureInfo.InvariantCulture) * 100d));
                            PlayerPrefs.SetInt("MajorHMMin", (int)(double.Parse(resp.GetString("acum9min"), CultureInfo.InvariantCulture) * 100d));
                            PlayerPrefs.SetInt("MinorHMMin", (int)(double.Parse(resp.GetString("acum8min"), CultureInfo.InvariantCulture) * 100d));
                            PlayerPrefs.SetInt("MiniHMMin", (int)(double.Parse(resp.GetString("acum7min"), CultureInfo.InvariantCulture) * 100d));

                            PlayerPrefs.SetInt("GrandHMMax", (int)(double.Parse(resp.GetString("acum10max"), CultureInfo.InvariantCulture) * 100d));
                            PlayerPrefs.SetInt("MajorHMMax", (int)(double.Parse(resp.GetString("acum9max"), CultureInfo.InvariantCulture) * 100d));
                            PlayerPrefs.SetInt("MinorHMMax", (int)(double.Parse(resp.GetString("acum8max"), CultureInfo.InvariantCulture) * 100d));
                            PlayerPrefs.SetInt("MiniHMMax", (int)(double.Parse(resp.GetString("acum7max"), CultureInfo.InvariantCulture) * 100d));


                            dbase.SetCentavosBingo(int.Parse(resp.GetString("centavosbingo")));
                            dbase.SetMatematicaSlot(int.Parse(resp.GetString("matematica_slot")));
                            dbase.SetModoSlot(int.Parse(resp.GetString("modo_slot")));
                            dbase.SetDificul(int.Parse(resp.GetString("dificuldade")));

                            // Persisted so the next launch compares against the version just
                            // applied.
                            lastversion = versionBD;
                            PlayerPrefs.SetInt("lastversion", lastversion);
                        }

                        // Each flag counts as set only for the value 1.
                        bool zerarVirtual = int.Parse(resp.GetString("zerarleituravirtual")) == 1;
                        bool zerarParcial = int.Parse(resp.GetString("zerarleituraparcial")) == 1;

                        // Both clearances can run in the same call, virtual first.
                        if (zerarVirtual)
                        {
                            GlobalDatabase.Instance.ClearVirtual(dbase);
                            Debug.LogError("Recebeu zerar virtual do site");
                        }
                        if (zerarParcial)
                        {
                            GlobalDatabase.Instance.ZeraParcial();
                            Debug.LogError("Recebeu zerar parcial do site");
                        }

                        // The same creditoteclado flag both enables credit keys in Update and
                        // decides whether the pay buttons are shown.
                        dbase.SetCreditosPorTeclado(int.Parse(resp.GetString("creditoteclado")) == 1);
                        Configs.AplicarPermissaoCobrar(resp);
                        Configs.Instance.showCobrar = int.Parse(resp.GetString("creditoteclado")) == 1;

                        print("Botao cobrar: " + Configs.Instance.showCobrar);
                        foreach (GameObject g in noPayButtonMode)
                        {
                            g.SetActive(Configs.Instance.showCobrar);
                        }


                        // While the local unlock flag is −1 (set by travarAcumulado until the
                        // server confirms), server unlock values are not applied. The second flag
                        // follows the same rule.
                        if (dbase.GetDestrava() != -1)
                        {
                            dbase.SetDestrava(int.Parse(resp.GetString("destrava")));
                            
                            if(dbase.GetDestrava2() != -1)
                            {
                                dbase.SetDestrava2(Database.SafeInt(resp.GetString("destrava2")));
                            }
                        }
                        // Starts at the current limit. The limit changes, and checkLock runs, only
                        // when the field parses to a different number.
                        int destrava = LockCheck.instance.maxCredit;
                        if (int.TryParse(resp.GetString("pagamento_automatico"), out destrava))
                        {
                            if (destrava != LockCheck.instance.maxCredit)
                            {
                                LockCheck.instance.maxCredit = destrava;
                                LockCheck.instance.checkLock();
                            }
                        }

                        Leguar.TotalJSON.JSON objRoleta = resp.GetJSON("dadosroleta");
                        // Reset first, so any answer other than "1" turns multi-roulette off.
                        GlobalDatabase.Instance.RoletaMulti = false;
                        if (objRoleta.GetString("roleta_multi") == "1")
                        {
                            GlobalDatabase.Instance.RoletaMulti = true;
                        }

                        // The Pix state is pushed only when a PixManager exists, but pixChecked is
                        // set either way before the button is refreshed.
                        if(PixManager.instance != null)
                        {
                            bool pixFlag = int.Parse(resp.GetString("pix_habilitado")) == 1;
                            PixManager.instance.setPixState(pixFlag);
                        }
                        
                        SystemConfig.Instance.pixChecked = true;
                        pixButton.SetActive(SystemConfig.Instance.pixEnabled);


                    }
                    else
                    {
                        Debug.Log("WWW Error: " + url);
                    }
                }
                yield break;
            }
        }

        /// <summary>
        /// Older variant of ValidarOnLine that reads a '#'-separated answer by field position.
        /// Limits, keyboard credit and modes are applied on every successful call, and jackpots
        /// only for a higher version. A changed difficulty or field 29 equal to 1 clears the
        /// virtual reading.
        /// </summary>
        IEnumerator ValidarOnLineAntigo()
        {
            while (true)
            {
                string url = Configs.Instance.Server.Address + "verificar_parametros.php?idprod=" + dispositivo;
                var request = new HTTPRequest(new Uri(url));
                yield return request.Send();
                if (request.Response != null)
                {
                    string resposta = request.Response.DataAsText.Trim();
                    // "#"[0] is the character '#'. An answer with fewer fields than the highest
                    // index read (31) throws when that index is reached.
                    string[] campos = resposta.Split("#"[0]);

                    int v = int.Parse(campos[0]);

                    if (v > lastversion)
                    {
                        acumMin = double.Parse(campos[4], CultureInfo.InvariantCulture);
                        acumMed = double.Parse(campos[7], CultureInfo.InvariantCulture);
                        acumMax = double.Parse(campos[10], CultureInfo.InvariantCulture);
                        acumMax2 = double.Parse(campos[15], CultureInfo.InvariantCulture);
                        dbase.SetAcumulado(0, acumMin);
                        dbase.SetAcumulado(1, acumMed);
                        dbase.SetAcumulado(2, acumMax);
                        dbase.SetAcumulado(3, acumMax2);
                        // These labels are written only when assigned, with a comma as the decimal
                        // separator.
                        if (txtAcum1) txtAcum1.text = acumMin.ToString("F2").Replace(".", ",");
                        if (txtAcum2) txtAcum2.text = acumMed.ToString("F2").Replace(".", ",");
                        if (txtAcum3) txtAcum3.text = acumMax.ToString("F2").Replace(".", ",");
                    }

                    dbase.SetAcum1Ini(double.Parse(campos[3], CultureInfo.InvariantCulture));
                    dbase.SetAcum2Ini(double.Parse(campos[6], CultureInfo.InvariantCulture));
                    dbase.SetAcum3Ini(double.Parse(campos[9], CultureInfo.InvariantCulture));
                    dbase.SetAcum4Ini(double.Parse(campos[14], CultureInfo.InvariantCulture));
                    dbase.SetAcum1Max(double.Parse(campos[5], CultureInfo.InvariantCulture));
                    dbase.SetAcum2Max(double.Parse(campos[8], CultureInfo.InvariantCulture));
                    dbase.SetAcum3Max(double.Parse(campos[11], CultureInfo.InvariantCulture));
                    dbase.SetAcum4Max(double.Parse(campos[16], CultureInfo.InvariantCulture));
                    dbase.SetAcumulado(4, double.Parse(campos[19], CultureInfo.InvariantCulture));
                    dbase.SetAcuPor(double.Parse(campos[12], CultureInfo.InvariantCulture));

                    // Compared before SetDificul below overwrites the stored difficulty.
                    bool mudouDificul = dbase.dificul() != int.Parse(campos[1]);
                    bool zerarVirtual = int.Parse(campos[29]) == 1;

                    if (mudouDificul || zerarVirtual)
                    {
                        GlobalDatabase.Instance.ClearVirtual(dbase);
                    }

                    dbase.SetDificul(int.Parse(campos[1]));
                    dbase.SetCreditosPorTeclado(int.Parse(campos[23]) == 1);

                    Configs.Instance.showCobrar = int.Parse(campos[23]) == 1;
                    print("Botao cobrar: " + Configs.Instance.showCobrar);
                    foreach (GameObject g in noPayButtonMode)
                    {
                        g.SetActive(Configs.Instance.showCobrar);
                    }

                    dbase.SetCentavosBingo(int.Parse(campos[24]));
                    dbase.SetMatematicaSlot(int.Parse(campos[30]));
                    dbase.SetModoSlot(int.Parse(campos[31]));
                    if (dbase.GetDestrava() != -1)
                    {
                        dbase.SetDestrava(int.Parse(campos[13]));
                    }
                    lastversion = v;
                    PlayerPrefs.SetInt("lastversion", lastversion);
                }
                else
                {
                    Debug.Log("WWW Error: " + url);
                }
                yield break;
            }
        }

        /// <summary>
        /// Marks the local unlock flag as −1, then asks the server every second to lock the jackpot
        /// until the reply is exactly "OK", and then sets the flag to 0. RunSlotsAsync starts it
        /// after each progressive jackpot, and Start starts it again if the flag is still −1.
        /// </summary>
        IEnumerator travarAcumulado()
        {
            // Set to −1 only if it is not −1 already, so an earlier pending lock stays as it is.
            if (dbase.GetDestrava() != -1)
            {
                dbase.SetDestrava(-1);
            }
            string url = Configs.Instance.Server.Address + "travar_acumulado.php?idprod=" + dispositivo;
            while (true)
            {
                Debug.Log("Travando...");
                var request = new HTTPRequest(new Uri(url));
                yield return request.Send();
                if (request.Response == null)
                {
                    Debug.Log("WWW Error: " + url);
                }
                else
                {
                    if (request.Response.DataAsText.Trim().Equals("OK"))
                    {
                        Debug.Log("Travado!");
                        dbase.SetDestrava(0);
                        break;
                    }
                    else
                    {
                        Debug.Log("Server Error: " + url);
                    }
                }
                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Picks the CultureInfo used for money formatting. The country preference is read first,
        /// but the currency block below assigns ci in every case (its else falls back to pt-BR), so
        /// the culture that ends up in use depends only on Configs.Instance.cfgMoeda.
        /// </summary>
        private void HandlingCulture()
        {
            
            string locale = PlayerPrefs.GetString("Country", string.Empty);

            if (locale == "Brazil")
            {
                ci = CultureInfo.CreateSpecificCulture("pt-BR");
            }
            else if (locale == "Portugal")
            {
                ci = CultureInfo.CreateSpecificCulture("pt-PT");
            }
            else if (locale == "Spain")
            {
                ci = CultureInfo.CreateSpecificCulture("es-ES");
            }
            else if (locale == "France")
            {
                ci = CultureInfo.CreateSpecificCulture("fr-FR");
            }
            else if (locale == "England")
            {
                ci = CultureInfo.CreateSpecificCulture("en-GB");
            }
            else if (locale == "Germany")
            {
                ci = CultureInfo.CreateSpecificCulture("de-DE");
            }

            int moedaCfg = Configs.Instance.cfgMoeda;
            if (moedaCfg == 33)
            {
                ci = CultureInfo.CreateSpecificCulture("pt-BR");
            }
            else if (moedaCfg == 188)
            {
                ci = CultureInfo.CreateSpecificCulture("es-PY");
            }
            else if (moedaCfg == 47)
            {
                ci = CultureInfo.CreateSpecificCulture("es-CL");
            }
            else if (moedaCfg == 69)
            {
                ci = CultureInfo.CreateSpecificCulture("en-US");
            }
            else
            {
                ci = CultureInfo.CreateSpecificCulture("pt-BR");
            }

        }

        /// <summary>
        /// Formats the stored balance, in database units, through FormatarMoeda.
        /// </summary>
        private string CreditoEmMoeda()
        {
            return FormatarMoeda(MPlayer.database.dbase.GetCredito());
        }

        /// <summary>
        /// Takes an amount in hundredths. For currency codes 188 and 47 it multiplies by 10 instead
        /// of dividing by 100. With pt-BR, 1250 becomes 12,50 with the real symbol, and with code
        /// 188 the same input formats 12500.
        /// </summary>
        private string FormatarMoeda(int valor)
        {
            if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47)
            {
                return ((double)(valor * 10f)).ToString("C", ci);
            }
            return ((double)(valor / 100f)).ToString("C", ci);
        }

        /// <summary>
        /// Two-step cash-out that does nothing during auto play or a running spin. The first call
        /// (sPgt false) opens the payment screen with credits, money value, a validation number and
        /// the device id, and sends cobrar tipo 0. A second call while the screen is open stores
        /// lastPay, cashes out, closes the screen and sends tipo 1. With zero credit neither branch
        /// runs.
        /// </summary>
        public void Paga()
        {
            if (controls.Auto || !fullStoped) return;

            // Any payment activity restarts the idle timer that Conector uses to return to the
            // main scene.
            lastActivity = 0;
            if (!sPgt && dbase.GetCredito() > 0)
            {
                DateTime agora = DateTime.Now;
                string data = agora.ToString("d", ci) + " - " + agora.ToString("t", ci);
                DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // Validation number is the number of seconds since the Unix epoch in UTC, shown
                // with its fraction.
                double validacao = (DateTime.UtcNow - epoch).TotalSeconds;

                sPgt = true;
                pgtScreen.SetActive(sPgt);
                pgtDinheiro = GameObject.Find("pgt_Dinheiro").GetComponent<Text>();
                pgtCredito = GameObject.Find("pgt_Credito").GetComponent<Text>();
                pgtValida = GameObject.Find("pgt_Valida").GetComponent<Text>();
                // Credits shown by integer division by CurrentGameCoin, so any remainder is
                // dropped.
                pgtCredito.text = Idioma.Get("Credits") + ": " + (dbase.GetCredito() / variaveis.CurrentGameCoin).ToString();
                pgtDinheiro.text = CreditoEmMoeda();
                pgtValida.text = Idioma.Get("Validation") + ": " + validacao.ToString();
                pgPass.gameObject.SetActive(false);
                pgtDisp.text = Idioma.Get("Device") + ": " + dispositivo;
                pgClick = 0;
                StartCoroutine(SendCobrar(0));
            }
            else if (sPgt && dbase.GetCredito() > 0 && fullStoped && !controls.Auto)
            {
                // The balance is read and saved before CashOut runs, so the paid amount is kept.
                PlayerPrefs.SetInt("lastPay", dbase.GetCredito());
                PlayerPrefs.Save();
                dbase.CashOut();
                GetDbValues();
                cliques = 0;
                sPgt = false;
                pgtScreen.SetActive(sPgt);
                pediuCobrar = false;
                StartCoroutine(SendCobrar(1));
            }
        }

        /// <summary>
        /// Each click counts, and on the third the password field appears cleared and the counter
        /// restarts.
        /// </summary>
        public void showPass()
        {
            pgClick++;
            if (pgClick > 2)
            {
                pgPass.text = string.Empty;
                pgPass.gameObject.SetActive(true);
                pgClick = 0;
            }
        }

        /// <summary>
        /// When the payment screen is open and the typed password matches the one stored in
        /// PlayerPrefs, it marks the cash-out origin and calls Paga. Because sPgt is already true,
        /// Paga takes its cash-out branch.
        /// </summary>
        public void pagamentoManual()
        {
            if (sPgt && pgPass.text == PlayerPrefs.GetString("pgtPass", "1234"))
            {
                GlobalDatabase.MarcaOrigemSaida("senha");
                pgPass.gameObject.SetActive(false);
                pgClick = 0;
                Paga();
            }
        }

        /// <summary>
        /// Reports a payment step to the server, keeping comunicando true for the duration. Tipo 0
        /// sets podeCobrar only when the reply has success 1 and msg "Descreditado". Tipo 1 starts
        /// itself again right away, with no delay, until the reply has success 1 and msg "Cobrado".
        /// A missing response or unparsable JSON stops without retrying for either type.
        /// </summary>
        IEnumerator SendCobrar(int tipo)
        {
            print("sendcobrar " + tipo);
            comunicando = true;
            if (tipo == 0)
            {
                podeCobrar = false;
            }
            string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" + dispositivo + "&tipo=" + tipo;
            var request = new HTTPRequest(new Uri(url));
            yield return request.Send();
            if (request.Response != null)
            {
                Leguar.TotalJSON.JSON resp = null;
                // Parse errors are swallowed, so a non-JSON body reaches the null check below.
                try { resp = Leguar.TotalJSON.JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
                if (resp == null) { podeCobrar = false; comunicando = false; yield break; }
                if (tipo == 0)
                {
                    if (resp.ContainsKey("success"))
                    {
                        if (resp.GetInt("success") == 1 && resp.GetString("msg").Equals("Descreditado"))
                        {
                            podeCobrar = true;
                        }
                        else
                        {
                            podeCobrar = false;
                        }
                    }
                    else
                    {
                        podeCobrar = false;
                    }
                }
                else
                {
                    if (resp.ContainsKey("success"))
                    {
                        if (resp.GetInt("success") == 1 && resp.GetString("msg").Equals("Cobrado"))
                        {
                            podeCobrar = false;
                        }
                        else
                        {
                            // The retry is a new coroutine. This one then goes on to clear
                            // comunicando, and the retry sets it again at its own start.
                            StartCoroutine(SendCobrar(tipo));
                        }
                    }
                    else
                    {
                        StartCoroutine(SendCobrar(tipo));
                    }
                }
            }
            else
            {
                podeCobrar = false;
            }
            comunicando = false;
        }

        /// <summary>
        /// Leaves for the game menu only when idle, and never in single-game builds.
        /// </summary>
        public void GotoMenu()
        {
            if (controls.Auto || !fullStoped) return;
            if (SingleGameCfg.isSingleGame) return;

            SceneUtils.LoadGameMenu(false);
        }

        /// <summary>
        /// Polls the real-time endpoint every five seconds, sending the current jackpots, parameter
        /// version, platform and app version. The reply sets the negative limit, the
        /// automatic-payment limit and release code, the pay permissions, the server-off block,
        /// unlock flags, virtual reset, reading sync, and remote credit or cash-out. The loop also
        /// counts time since the last valid reply and idle time with zero credit.
        /// </summary>
        IEnumerator Conector()
        {
            int creditoEnvio;
            while (true)
            {
                GetDbValues();
                string url = Configs.Instance.Server.Address + "verificar_realtime_novo.php?idprod=" + dispositivo + "&acum1=" + acumMin.ToString(CultureInfo.InvariantCulture) + "&acum2=" + acumMed.ToString(CultureInfo.InvariantCulture) + "&acum3=" + acumMax.ToString(CultureInfo.InvariantCulture) + "&acum4=" + acumMax2.ToString(CultureInfo.InvariantCulture) + "&dispversion=" + lastversion + "&platform=" + SystemInfo.operatingSystem + "&version=" + Application.version;
                var request = new HTTPRequest(new Uri(url));
                yield return request.Send();
                if (request.Response == null)
                {
                    // lastSync grows by 5 per cycle and resets only on a JSON reply, so 60 cycles
                    // (about five minutes) without one lead to the "Bloqueado" scene.
                    if (lastSync >= 300)
                    {
                        SceneManager.LoadScene("Bloqueado");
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
                        Leguar.TotalJSON.JSON resp = Leguar.TotalJSON.JSON.ParseString(request.Response.DataAsText.Trim());
                        lastSync = 0;
                        int limiteNegativo = resp.GetInt("limiteNegativo");
                        // Forces the limit non-positive: 50 becomes 50 − 100 = −50. Zero and
                        // negative values are kept as they are.
                        if (limiteNegativo > 0) limiteNegativo = limiteNegativo - limiteNegativo * 2;
                        LockCheck.instance.valor = limiteNegativo;
                        int destrava = resp.GetInt("pagamentoAutomatico");

                        // checkLock runs only when the limit actually changes.
                        if (destrava != LockCheck.instance.maxCredit)
                        {
                            LockCheck.instance.maxCredit = destrava;
                            LockCheck.instance.checkLock();
                        }
                        LockCheck.instance.uPass = resp.GetString("codigoLiberacao");

                        if (Configs.AplicarPermissaoCobrar(resp))
                        {
                            Configs.AtualizarBotoesCobrar(noPayButtonMode);
                        }

                        // When the server reports OFF the block scene loads, and the unlock flags
                        // are not touched on that pass.
                        if (resp.GetString("servidor") == "OFF")
                        {
                            SceneManager.LoadScene("Bloqueado");
                        }
                        else if (dbase.GetDestrava() != -1)
                        {
                            dbase.SetDestrava(int.Parse(resp.GetString("destrava")));
                            if (dbase.GetDestrava2() != -1)
                            {
                                dbase.SetDestrava2(Database.SafeInt(resp.GetString("destrava2")));
                            }
                        }

                        // Honoured only with less than one game credit. The inner check repeats
                        // the outer one, so this path clears, reloads the game menu and logs.
                        if (int.Parse(resp.GetString("zerarLeituraVirtual")) == 1 && credito < 1)
                        {
                            dbase.ClearVirtual();
                            if (int.Parse(resp.GetString("zerarLeituraVirtual")) == 1 && credito < 1)
                            {
                                dbase.ClearVirtual();
                                SceneUtils.LoadGameMenu(false);
                                Debug.Log("Limpou Virtual");
                            }
                            Debug.Log("Limpou Virtual");
                        }
                        if (AdmScreen.Instance != null)
                        {
                            AdmScreen.Instance.SyncServidor(resp.GetString("enviar_leitura"));
                        }

                        // "SC" means no credit instruction. Any other value must parse as an
                        // integer, and any such reply also restarts the idle timer.
                        if (resp.GetString("creditos") != "SC")
                        {
                            lastActivity = 0;
                            creditoEnvio = int.Parse(resp.GetString("creditos"));
                            if (creditoEnvio > 0)
                            {
                                // An open payment screen is settled first: Paga takes its cash-out
                                // branch unless a spin or auto play is running.
                                if (sPgt)
                                {
                                    Paga();
                                }
                                // The server sends whole credits, for example 5 becomes 500 stored
                                // units, which are both recorded as external entry type 2 and
                                // added to the player.
                                creditoEnvio = creditoEnvio * CADENCIA_RODADA_GRATIS;
                                PlayerPrefs.SetInt("lastReceived", creditoEnvio);
                                PlayerPrefs.Save();
                                dbase.InsertCreditsFromExternal(creditoEnvio, 2);
                                MPlayer.AddCoins(creditoEnvio);
                                // Above the automatic-payment limit, auto play stops, polling
                                // pauses frame by frame until the spin fully stops, and then the
                                // lock's payment screen appears.
                                if (dbase.GetCredito() > LockCheck.instance.maxCredit)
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

                            // −7 is a remote cash-out. If the lock's payment screen is closed,
                            // Paga runs (opening this screen or cashing out). Otherwise the
                            // balance is cashed out here directly and the lock is checked again.
                            if (creditoEnvio == -7)
                            {
                                GlobalDatabase.MarcaOrigemSaida("site");

                                print("recebi -7");
                                if (!LockCheck.instance.sPgt)
                                {
                                    Paga();
                                }
                                else
                                {
                                    PlayerPrefs.SetInt("lastPay", dbase.GetCredito());
                                    PlayerPrefs.Save();
                                    dbase.CashOut();
                                    cliques = 0;
                                    sPgt = false;
                                    pgtScreen.SetActive(sPgt);
                                    GetDbValues();
                                    LockCheck.instance.checkLock();
                                }
                            }

                        }


                    }
                }

                yield return new WaitForSeconds(5);

                // Idle time grows by 6 per five-second cycle only with zero credit. Above 303
                // (after 51 such cycles, about 255 seconds) the main scene loads.
                if (dbase.GetCredito() <= 0)
                {
                    lastActivity += 6;
                }
                lastSync += 5;
                if (lastActivity > 303 && dbase.GetCredito() <= 0)
                {
                    SceneUtils.LoadMainScene();
                }
            }
        }

        /// <summary>
        /// Reloads admin data, credit, jackpots and percentage from the database and refreshes the
        /// labels. Credit is the stored value divided by CurrentGameCoin, so 1250 with a coin of 10
        /// gives 125, and any remainder is dropped.
        /// </summary>
        public void GetDbValues()
        {
            dbase.GetAdmin();
            credito = dbase.GetCredito() / variaveis.CurrentGameCoin;
            acumMin = dbase.GetAcumulado(0);
            acumMed = dbase.GetAcumulado(1);
            acumMax = dbase.GetAcumulado(2);
            acumMax2 = dbase.GetAcumulado(3);
            acupor = dbase.acupor;
            updateTexts();
        }

        /// <summary>
        /// Device id used in every server URL. Start sets it before any request coroutine starts.
        /// </summary>
        string dispositivo = string.Empty;
        string usuario = string.Empty;
        /// <summary>
        /// Order matters here. The culture must exist before GetDbValues formats the jackpot
        /// labels, the device id and lastversion must be set before the server coroutines build
        /// their first URL, and the reels must be filled before rng is built from their symbol
        /// orders.
        /// </summary>
        void Start()
        {
            dbase = new Database("hallo");

            HandlingCulture();

            GetDbValues();
            dispositivo = GlobalDatabase.Instance.DeviceID;
            if(txtID != null)
            {
                txtID.text = "ID: " + dispositivo;
            }
            usuario = GlobalDatabase.Instance.Username;
            lastversion = PlayerPrefs.GetInt("lastversion", 0);
            StartCoroutine(ValidarOnLine());
            StartCoroutine(Conector());
            pixButton.SetActive(SystemConfig.Instance.pixEnabled);
            
            // A jackpot lock still pending from a previous run (flag −1) is retried.
            if (dbase.GetDestrava() == -1)
            {
                StartCoroutine(travarAcumulado());
            }
           
            // Shared waits for RunSlotsAsync, created once here.
            wfs1_0 = new WaitForSeconds(1f);
            wfs0_2 = new WaitForSeconds(0.2f);
            wfs0_1 = new WaitForSeconds(0.1f);

            int groupLength = slotGroupsBeh.Length;
            ReelData[] randomData = new ReelData[groupLength];
            ReelData rd;
            int index = 0;

            // Each reel contributes its symbol order to the generator data in array order, then
            // creates its tiles from slotIcons.
            foreach (SlotGroupBehavior slotBeh in slotGroupsBeh)
            {
                rd = new ReelData(slotBeh.symbOrder);
                randomData[index++] = rd;

                slotBeh.SetSlotGroup(slotIcons, slotTilesCount, tilePrefab);
            }
            CreateFullPayTable();
            rng = new RNG(RNGType.Unity, randomData);


            pnDobra.SetActive(false);
            SetInputActivity(true);
            CurrentSlot = this;

            StartFreeGamesEvent += () => { freeGameHeader.SetActive(true); };
            EndFreeGamesEvent += () => { freeGameHeader.SetActive(false); };
            // Invoked once right after subscribing so the free-game header starts hidden.
            EndFreeGamesEvent();

            frmGanho.ShowAux(string.Empty);
            // Shows the remaining free spins as 10 minus the reported value, so 3 shows 7. A
            // negative value clears the line.
            controls.ChangeFreeSpinsEvent += (val) => { frmGanho.ShowAux(val >= 0 ? "Rodada Grátis: " + (10 - val).ToString() : string.Empty); };
        }

        /// <summary>
        /// Opens the Pix panel only when Pix is enabled and its UI exists. The handler is removed
        /// before being added so repeated opens never register it twice, and OnDestroy removes it.
        /// </summary>
        public void goToPix()
        {
            if(SystemConfig.Instance.pixEnabled == true && PixManager.instance != null && PixManager.instance.pixUI != null)
            {
                PixManager.instance.pixUI.SetActive(true);

                PixManager.instance.onPix -= OnPix;
                PixManager.instance.onPix += OnPix;
            }
        }

        /// <summary>
        /// Credit added through Pix lands in the database, so the local values are reloaded.
        /// </summary>
        void OnPix()
        {
            GetDbValues();
        }

        private void ShowFreeGameHeader()
        {
            freeGameHeader.SetActive(true);
        }

        private void HideFreeGameHeader()
        {
            freeGameHeader.SetActive(false);
        }

        /// <summary>
        /// Debounces credit entry. Amounts add up in eFix, and every call resets the 33-step
        /// countdown, so a burst of keys such as 100 then 200 is inserted once as 300 after input
        /// stops. Only the first call starts the countdown coroutine.
        /// </summary>
        public void poeCredito(int valor)
        {
            lastActivity = 0;
            eFix += valor;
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
        /// One countdown step. While waiter is above zero it waits at least one frame (0.001 s),
        /// decrements, and starts the next step as a new coroutine. At zero it inserts the
        /// collected amount. A new call to poeCredito during the countdown only resets waiter, so
        /// the chain keeps running.
        /// </summary>
        public IEnumerator preFix()
        {
            if (waiter < 1)
            {
                if (eFix > 0)
                {
                    FixEntrada();
                }
                waiter = 0;
            }
            else
            {
                yield return new WaitForSeconds(0.001f);
                waiter--;
                callPrefix();
            }
        }

        public void callPrefix()
        {
            StartCoroutine(preFix());
        }

        /// <summary>
        /// Inserts the collected eFix as external entry type 1, closing the payment screen first,
        /// then reloads values. Above the automatic-payment limit it stops auto play and shows the
        /// lock's payment screen immediately, without waiting for the spin to stop. eFix returns to
        /// 0 afterwards.
        /// </summary>
        public void FixEntrada()
        {
            if (eFix > 0)
            {
                int valor = (int)eFix;
                if (sPgt)
                {
                    sPgt = false;
                    pgtScreen.SetActive(sPgt);
                }
                dbase.InsertCreditsFromExternal(valor, 1);
                GetDbValues();
                if (dbase.GetCredito() > LockCheck.instance.maxCredit)
                {
                    LockCheck.instance.waitBonus = true;
                    if (controls.Auto)
                    {
                        controls.ResetAutoSpinsMode();
                    }
                    LockCheck.instance.waitBonus = false;
                    LockCheck.instance.showPgt();
                    LockCheck.instance.updatePGS();
                }
                eFix = 0;
            }
        }

        /// <summary>
        /// Per-frame keyboard input. R pays unless Pix is open, an open Pix panel blocks everything
        /// else, and holding N and Y together goes to the menu when idle. The remaining keys act on
        /// the slot when no popup or payment is active and otherwise steer the open popup.
        /// </summary>
        private void Update()
        {
            // Stepped every frame, so the draw depends on how many frames have passed before the
            // spin.
            rng.Update();

            if (Input.GetKeyDown(KeyCode.R) && !PixManager.PixAberto)
            {
                Paga();
                return;
            }

            if (PixManager.PixAberto) return;

            // Tracks the held state of both keys, so the combination works in either press order.
            if (Input.GetKeyUp(KeyCode.N)) nDown = false;
            if (Input.GetKeyUp(KeyCode.Y)) yDown = false;

            if (Input.GetKeyDown(KeyCode.N)) nDown = true;
            if (Input.GetKeyDown(KeyCode.Y)) yDown = true;

            if (nDown && yDown && fullStoped)
            {
                GotoMenu();
                return;
            }


            // Credit keys work only when keyboard credit is enabled by the server. Mode 0 uses P
            // for 100. Mode 1 maps keys 1–7 to 100, 200, 500, 1000, 2000, 5000 and 10000. Mode 2
            // maps them to 100, 500, 1000, 2000, 5000, 10000 and 20000. X adds 50 in every mode.
            if (dbase.GetCreditosPorTeclado())
            {
                if (Input.GetKeyDown(KeyCode.P))
                {
                    if (SystemConfig.Instance.InterfaceMode == 0)
                    {
                        lastActivity = 0;
                        poeCredito(100);
                    }
                }

                if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito(100);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito(100);
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito(200);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito(500);
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito(500);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito(1000);
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
                {
                    if (SystemConfig.Instance.InterfaceMode == 0)
                    {
                        if (!sPgt)
                        {
                            AdmScreen.Instance.showAdm();
                        }
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito(1000);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito(2000);
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito(2000);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito(5000);
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito(5000);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito(10000);
                    }
                }
                if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        lastActivity = 0;
                        poeCredito(10000);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        lastActivity = 0;
                        poeCredito(20000);
                    }
                }

                if (Input.GetKeyDown(KeyCode.X))
                {
                    poeCredito(50);
                }
            }

            // In mode 0 the admin screen opens on key 4 here when keyboard credit is off, since
            // the block above handles it when credit is on.
            if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
            {
                if (!sPgt && SystemConfig.Instance.InterfaceMode == 0 && dbase.GetCreditosPorTeclado() == false)
                {
                    AdmScreen.Instance.showAdm();
                }
            }

            // F collects a pending win when no free spins remain, and otherwise sets the maximum
            // bet.
            if (Input.GetKeyDown(KeyCode.F) && MGUI.HasNoPopUp && !sPgt && fullStoped)
            {
                if (MPlayer.WinCoins > 0 && controls.FreeSpins < 1)
                {
                    ResgatarGanho();
                    return;
                }
                controls.MaxBet_Click();
            }

            // Main play key. It stops auto play, then spins if idle. If a popup or payment is
            // active, it forwards to the first popup found in this order: pumpkins bonus, Frank
            // bonus, cemetery bonus, double-up, help table.
            if (Input.GetKeyDown(KeyCode.B))
            {
                if (controls.Auto && MGUI.HasNoPopUp && !sPgt)
                {
                    controls.ResetAutoSpinsMode();
                }
                if (MGUI.HasNoPopUp && !sPgt && fullStoped)
                {
                    SpinPress();
                }
                else
                {
                    PopUpsController bonusPopUp = MGUI.GetPopUpWindowByDescription("BonusPumpkins");
                    PopUpsController bonusFrank = MGUI.GetPopUpWindowByDescription("BonusFrank");
                    PopUpsController bonusCemiterio = MGUI.GetPopUpWindowByDescription("BonusCemiterio");
                    PopUpsController dobraPopUp = MGUI.GetPopUpWindowByDescription("DobraPanico");
                    PopUpsController helpPopUp = MGUI.GetPopUpWindowByDescription("TabelaPanico");

                    if (bonusPopUp != null)
                    {
                        bonusPopUp.gameObject.GetComponent<BonusPumpkins>().Open();
                    }
                    else if (bonusFrank != null)
                    {
                        bonusFrank.gameObject.GetComponent<BonusFrank>().ThrowPumpkinsByButton();
                    }
                    else if (bonusCemiterio != null)
                    {
                        bonusCemiterio.gameObject.GetComponent<BonusCemiterio>().OnSpinByButton();
                    }
                    else if (dobraPopUp != null)
                    {
                        dobraPopUp.gameObject.GetComponent<DobraPanico>().takeWon();
                    }                    
                    else if (helpPopUp != null)
                    {
                        helpPopUp.gameObject.GetComponent<HelpPanico>().CloseWindow();
                    }
                }
            }

            // When idle and not in auto play, G prefers doubling a pending win, then collecting
            // it, then cycling the line bet. Over popups it selects in the pumpkins bonus and
            // chooses a door in the double-up unless the cemetery bonus is open.
            if (Input.GetKeyDown(KeyCode.G))
            {
                if (MGUI.HasNoPopUp && !sPgt && fullStoped && !controls.Auto)
                {
                    if (btnDobra.interactable && pnDobra.activeInHierarchy && MPlayer.WinCoins > 0)
                    {
                        showDobra();
                        return;
                    }
                    if (MPlayer.WinCoins > 0 && controls.FreeSpins < 1)
                    {
                        ResgatarGanho();
                        return;
                    }
                    controls.ApostaLinhaCircular();
                }
                else
                {
                    PopUpsController bonusPopUp = MGUI.GetPopUpWindowByDescription("BonusPumpkins");
                    PopUpsController bonusCemiterio = MGUI.GetPopUpWindowByDescription("BonusCemiterio");
                    PopUpsController dobraPopUp = MGUI.GetPopUpWindowByDescription("DobraPanico");

                    if (bonusPopUp != null)
                    {
                        bonusPopUp.gameObject.GetComponent<BonusPumpkins>().Select();
                    }

                    if (bonusCemiterio == null && dobraPopUp != null)
                    {
                        dobraPopUp.gameObject.GetComponent<DobraPanico>().SelectDoor();
                    }
                }
            }

            if (Input.GetKeyDown(KeyCode.L))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    if (!sPgt)
                    {
                        AdmScreen.Instance.showAdm();
                    }
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    if (!sPgt)
                    {
                        AdmScreen.Instance.showAdm();
                    }
                }
            }

            // V toggles auto play. It starts only when idle and the total bet is within the stored
            // credit.
            if (Input.GetKeyDown(KeyCode.V) && MGUI.HasNoPopUp && !sPgt)
            {
                if (controls.Auto)
                {
                    controls.ResetAutoSpinsMode();
                }
                else
                {
                    if (controls.TotalBet <= dbase.GetCredito() && fullStoped)
                    {
                        controls.AutoSpin_Click();
                    }
                }
            }

            // T opens the pay table when idle, and otherwise turns to the next help page if the
            // help popup is open.
            if (Input.GetKeyDown(KeyCode.T))
            {
                if (MGUI.HasNoPopUp && !sPgt && fullStoped)
                {
                    ShowTable();
                }
                else
                {
                    PopUpsController helpPopUp = MGUI.GetPopUpWindowByDescription("TabelaPanico");

                    if (helpPopUp != null)
                    {
                        helpPopUp.gameObject.GetComponent<HelpPanico>().NextHelp();
                    }
                }
            }

            // Y collects a pending win outside free spins or adds a line, and over the double-up
            // popup it opens the door by key.
            if (Input.GetKeyDown(KeyCode.Y))
            {
                if (MGUI.HasNoPopUp && !sPgt && fullStoped && !controls.Auto)
                {
                    if (MPlayer.WinCoins > 0 && controls.FreeSpins < 1)
                    {
                        ResgatarGanho();
                        return;
                    }
                    controls.LinesPlus_Click();
                }
                else
                {
                    PopUpsController bonusFrank = MGUI.GetPopUpWindowByDescription("DobraPanico");

                    if (bonusFrank != null)
                    {
                        bonusFrank.gameObject.GetComponent<DobraPanico>().OpenByKey();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the Pix callback added in goToPix.
        /// </summary>
        private void OnDestroy()
        {
            if(PixManager.instance != null)
            {
                PixManager.instance.onPix -= OnPix;
            }
        }

        /// <summary>
        /// Declines the double-up. SpinPress collects the pending win, and outside auto play
        /// returns before spinning. Input is then enabled again.
        /// </summary>
        public void CancelaDobra()
        {
            SpinPress();
            SetInputActivity(true);
        }

        /// <summary>
        /// Moves a pending win into credito, saves it, adds it to the premiado statistic in stored
        /// units (win × CurrentGameCoin), clears the on-screen win, logs and hides the double
        /// panel. Nothing happens while free spins remain.
        /// </summary>
        private void ResgatarGanho()
        {
            if (ganho > 0 && controls.FreeSpins < 1)
            {
                credito += ganho;
                dbase.SetCredito(credito, variaveis.CurrentGameCoin);
                dbase.IncreasePremiado(ganho * variaveis.CurrentGameCoin);
                MPlayer.SetWinCoinsCount(0);
                logWin = ganho;
                ganho = 0;

                LogJogada.instance.setLastParms(logWin, dbase.GetCredito(), "PanicoAEC", controls.Auto, BonusPagos);

                updateTexts();
                pnDobra.SetActive(false);
            }
        }

        /// <summary>
        /// If a win is pending and no free spins remain, it is collected first. In manual play that
        /// press only collects and returns, so the next press spins. In auto play the spin follows
        /// straight away.
        /// </summary>
        internal void SpinPress()
        {
            if (ganho > 0 && controls.FreeSpins < 1)
            {
                Debug.LogError(ganho);
                credito += ganho;
                dbase.SetCredito(credito, variaveis.CurrentGameCoin);
                dbase.IncreasePremiado(ganho * variaveis.CurrentGameCoin);
                logWin = ganho;
                ganho = 0;
                MPlayer.SetWinCoinsCount(0);

                LogJogada.instance.setLastParms(logWin, dbase.GetCredito(), "PanicoAEC", controls.Auto, BonusPagos);
                updateTexts();
                pnDobra.SetActive(false);

                if (!controls.Auto) return;
            }

            if (SpinPressEvent != null) SpinPressEvent();

            RunSlots();
        }

        /// <summary>
        /// Starts a spin unless one is already running. It clears the previous win displays and
        /// requires at least one selected line, using a free spin when one is available and
        /// otherwise charging the bet. With too little credit it shows a message that stops auto
        /// play when closed, and marks the slot as stopped.
        /// </summary>
        private void RunSlots()
        {
            if (slotsRunned)
            {
                // ignore spin button
                return;
            }

            winController.WinEffectsShow(false, false);
            winController.WinShowCancel();
            winController.ResetLineWinning();
            controls.JPWinCancel();

            StopCoroutine(RunSlotsAsync());

            if (!controls.AnyLineSelected)
            {
                
                MGUI.ShowMessage(null, Idioma.Get("MsgSelectLine"), 1.5f);
                controls.ResetAutoSpinsMode();
                print("aqui");
                return;
            }
            
            // A free spin charges no bet. StartFreeGamesEvent fires only on the first free spin of
            // a run, because isFreeSpin is still false then.
            if (controls.ApplyFreeSpin())
            {
                if (!isFreeSpin)
                {
                    if (StartFreeGamesEvent != null) StartFreeGamesEvent();
                }
                isFreeSpin = true;
                StartCoroutine(RunSlotsAsync());
            }
            else
            {
                isFreeSpin = false;
                HideFreeGameHeader();
                if (ApplyBet())
                {
                    StartCoroutine(RunSlotsAsync());
                }
                else
                {
                    print("aqui");
                    int credits = dbase.GetCredito();
                    MGUI.ShowMessage(null, Idioma.Get("MsgNoCredits"), 1.5f, ResetAutoSpin);
                    fullStoped = true;
                }
            }
        }

        /// <summary>
        /// Charges TotalBet in game-coin units and records the wager in stored units. With TotalBet
        /// 20, a coin of 10 and credito 125, it records 200 apostado and leaves credito at 105. It
        /// returns false, changing nothing, when the bet exceeds credito.
        /// </summary>
        private bool ApplyBet()
        {
            if (controls.TotalBet <= credito)
            {
                dbase.IncreaseApostado(controls.TotalBet * variaveis.CurrentGameCoin);
                credito -= controls.TotalBet;
                dbase.SetCredito(credito, variaveis.CurrentGameCoin);
                updateTexts();
                return true;
            }
            return false;
        }

        private void ResetAutoSpin() // no money check ui
        {
            controls.ResetAutoSpinsMode();
        }

        /// <summary>
        /// Lowers the line bet one step every 0.25 s until the total bet fits the credit, then
        /// lowers the number of lines the same way, and spins as soon as it fits. It ends without
        /// spinning if even one line at line bet 1 is too much.
        /// </summary>
        IEnumerator AjustarAposta()
        {
            bool isOk = false;
            while (controls.LineBet > 1)
            {
                if (controls.TotalBet <= credito)
                {
                    isOk = true;
                    RunSlots();
                    break;
                }
                else
                {
                    controls.SetLineBet(controls.LineBet - 1);
                    yield return new WaitForSeconds(0.25f);
                }
            }
            if (isOk) yield break;
            while (controls.SelectedLinesCount > 1)
            {
                if (controls.TotalBet <= credito)
                {
                    RunSlots();
                    break;
                }
                else
                {
                    controls.LinesMinus_Click();
                    yield return new WaitForSeconds(0.25f);
                }
            }

        }

        /// <summary>
        /// Plays one spin from start to finish. It resets the per-spin state, rotates the reels and
        /// waits for them. It then scores wins, fixed and progressive jackpots, the three
        /// curtain-wrapped bonus rounds and free spins, shows the win lines and big-prize popup,
        /// and either offers the double-up or credits the win. Finally it logs the play, adds the
        /// jackpot contribution, and calls RunSlots again while auto play or free spins continue.
        /// </summary>
        private IEnumerator RunSlotsAsync()
        {
            LogJogada.instance.altGameName = "PanicoAEC";
            // Fresh per-spin logs: −1 marks bonuses not played, and the jackpot payout record
            // starts at zero.
            BonusPagos = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
            acumPago = new double[4];

            if (StartSpinEvent != null) StartSpinEvent();

            int winCoins = 0;
            bool acumulou = false;
            logWin = 0;
            GameState = 0;
            canDouble = true;
            fullStoped = false;

            GuiController.Instance.betMult = controls.LineBet;

            MSound.SoundPlayRun(0.1f);
            // Holds are re-enabled only on paid spins, so free spins keep the holds from the spin
            // that started them.
            if (!isFreeSpin)
            {
                controls.Hold.canHold = true;
                controls.Hold.enableAllHolds();
            }

            jackPotWinCoins = 0;
            acumuladoEmCreditos = 0;
            jackPotType = JackPotType.None;
            winController.ClearAllBonus();
            slotsRunned = true;
            spinCount++;

            SetInputActivity(false);

            winController.HideAllLines();

            MSound.StopAllClip();
            MSound.PlayClip(delay: 0f, isLoop: true, clip: spinSound);

            // RandomRotate's completion callback stops the spin sound and sets this flag, which
            // the loop below checks every 0.2 s.
            bool spinned = false;
            RandomRotate(() =>
            {
                MSound.StopClips(spinSound);
                spinned = true;
            });
            frmGanho.ShowValue(Idioma.Get("MsgGoodLuck"));

            MSound.SlotOn = true;

            if(!isFreeSpin && Lotto != null)
            {
                Lotto.IncSeq();
            }

            if (controls.FreeSpins < 1) HideFreeGameHeader();

            while (!spinned)
            {
                yield return wfs0_2;
            }

            if (EndSpinEvent != null) EndSpinEvent();
            if (BeginWinCalcEvent != null) BeginWinCalcEvent();

            winController.SearchWinSymbols();
            bool isJackpot = false, isAcumulado = false, isFreeSpins = false;
            winController.FindBonus();
            // Fills isJackpot, isAcumulado and jackPotType by reference. The whole win path runs
            // only when it reports a win, after any mini-game and popup have closed.
            if (winController.HasAnyWin(ref isJackpot, ref isAcumulado, ref jackPotType))
            {
                // Casting the Unity object to bool checks that the singleton still exists before
                // reading it.
                while ((bool)SlotEvents.Instance && SlotEvents.Instance.MiniGameStarted)
                {
                    yield return wfs0_1;
                }

                while (!MGUI.HasNoPopUp)
                {
                    yield return wfs0_1;
                }

                winController.WinEffectsShow(winLineFlashing == WinLineFlashing.All, winSymbolParticles);
                while (!MGUI.HasNoPopUp)
                {
                    yield return wfs0_1;
                }

                // A fixed jackpot shows for 5 s and is closed automatically during free spins or
                // auto play. Otherwise it shows for 3 s and stays until RunSlots cancels it on the
                // next spin. Its counter is then reset.
                jackPotWinCoins = controls.GetJackPotCoins(jackPotType);
                if (jackPotType != JackPotType.None && jackPotWinCoins > 0)
                {
                    MPlayer.SetWinCoinsCount(jackPotWinCoins);
                    if (controls.HasFreeSpin || controls.Auto)
                    {
                        controls.JPWinShow(jackPotWinCoins, jackPotType);
                        yield return new WaitForSeconds(5f);
                        controls.JPWinCancel();
                    }
                    else
                    {
                        controls.JPWinShow(jackPotWinCoins, jackPotType);
                        yield return new WaitForSeconds(3f);
                    }
                    controls.SetJackPotCount(0, jackPotType);
                }

                winCoins = winController.GetWinCoins();
                // Line coins are scaled by the line bet, so 15 coins at line bet 3 become 45.
                winCoins = winCoins * controls.LineBet;

                #region Acumulado
                // At most one progressive jackpot pays per spin: each block sets the other flags
                // to −1, so index 0 (acumMax) wins over 1 (acumMed), and 1 wins over 2 (acumMin).
                // The paid value is added as credits × 100, truncated, so 12.34 adds 1234. That
                // jackpot then goes back to its initial value and a server lock starts.
                Acumulados = winController.jackBonus;

                if (Acumulados[0] > 0)
                {
                    MSound.SlotOn = false;
                    canDouble = false;
                    Acumulados[1] = -1;
                    Acumulados[2] = -1;
                    Debug.LogError("Saiu acumulado: 0 " + (int)acumMax);
                    var Bigwin = MGUI.ShowPopUp(SlotEvents.Instance.BigWinJackpot);
                    Bigwin.GetComponent<BigWinJackpot>().Init((int)acumMax, 0);
                    acumPago[0] = acumMax;
                    winCoins += (int)(acumMax * 100);
                    acumuladoEmCreditos += (int)(acumMax * 100);
                    Acumulados[0] = -1;
                    dbase.SetAcumulado(2, dbase.acum3ini);
                    acumMax = dbase.GetAcumulado(2);
                    StartCoroutine(travarAcumulado());

                    // A destroyed Unity object tests false, so this waits until the popup closes
                    // itself.
                    while (Bigwin)
                    {
                        yield return wfs0_1;
                    }
                }

                if (Acumulados[1] > 0)
                {
                    MSound.SlotOn = false;
                    canDouble = false;
                    Acumulados[0] = -1;
                    Acumulados[2] = -1;
                    Debug.LogError("Saiu acumulado: 1 " + (int)(acumMed * 100));
                    var Bigwin = MGUI.ShowPopUp(SlotEvents.Instance.BigWinJackpot);
                    Bigwin.GetComponent<BigWinJackpot>().Init((int)acumMed, 1);
                    Acumulados[1] = -1;
                    acumPago[1] = acumMed;
                    winCoins += (int)(acumMed * 100);
                    acumuladoEmCreditos += (int)(acumMed * 100);
                    dbase.SetAcumulado(1, dbase.acum2ini);
                    acumMed = dbase.GetAcumulado(1);
                    StartCoroutine(travarAcumulado());

                    while (Bigwin)
                    {
                        yield return wfs0_1;
                    }
                }

                if (Acumulados[2] > 0)
                {
                    MSound.SlotOn = false;
                    canDouble = false;
                    Acumulados[1] = -1;
                    Acumulados[0] = -1;
                    Debug.LogError("Saiu acumulado: 2 " + (int)(acumMin * 100));
                    var Bigwin = MGUI.ShowPopUp(SlotEvents.Instance.BigWinJackpot);
                    Bigwin.GetComponent<BigWinJackpot>().Init((int)acumMin, 2);
                    Acumulados[2] = -1;
                    acumPago[2] = acumMin;
                    winCoins += (int)(acumMin * 100);
                    acumuladoEmCreditos += (int)(acumMin * 100);
                    dbase.SetAcumulado(0, dbase.acum1ini);
                    acumMin = dbase.GetAcumulado(0);
                    StartCoroutine(travarAcumulado());

                    while (Bigwin)
                    {
                        yield return wfs0_1;
                    }
                }
                #endregion

                // The table prize times LineBet is taken out of winCoins and replaced by what the
                // bonus round reports in MPlayer.WinCoinsBonus. For example, Bonus[0] = 1 at line
                // bet 2 removes 600. The bonus popup stays hidden until the curtain has closed,
                // and it is set up with the unscaled prize only after the curtain reopens.
                if (winController.Bonus[0] > -1)
                {
                    controls.SetControlActivity(false, false);
                    MSound.SlotOn = false;

                    int premio = premioCemiterio[winController.Bonus[0]];

                    winCoins -= premio * controls.LineBet;
                    MPlayer.WinCoinsBonus = 0;
                    canDouble = false;

                    var bonus = MGUI.ShowPopUp(SlotEvents.Instance.Cemiterio);
                    bonus.gameObject.SetActive(false);

                    var curtainPopUp = MGUI.ShowPopUp(SlotEvents.Instance.Curtain);
                    Curtain curtain = curtainPopUp.GetComponent<Curtain>();
                    curtain.CloseCurtain();
                    curtainPopUp.GetComponent<Curtain>().finishClose = () =>
                    {
                        bonus.gameObject.SetActive(true);
                        curtain.finishClose = null;
                        frmGanho.ShowValue(Idioma.Get("MsgBonusGoodLuck"));
                        curtain.OpenCurtain(0f);

                        curtainPopUp.GetComponent<Curtain>().finishOpen = () =>
                        {
                            curtain.finishOpen = null;
                            bonus.GetComponent<BonusCemiterio>().SetupBonus(premio);
                        };
                    };

                    while (bonus)
                    {
                        yield return wfs0_1;
                    }

                    // Added after the bonus popup is gone, then zeroed so the next bonus or the
                    // double-up starts from 0.
                    winCoins += MPlayer.WinCoinsBonus;
                    BonusPagos[0] = MPlayer.WinCoinsBonus;
                    frmGanho.ShowValue(Idioma.Get("MsgBonus") + " " + MPlayer.WinCoinsBonus.ToString());
                    MPlayer.WinCoinsBonus = 0;

                    // The curtain is reopened and closes its window once the opening finishes. The
                    // wait ensures the next bonus doesn't start under it.
                    curtain.OpenCurtain(0f);
                    curtainPopUp.GetComponent<Curtain>().finishOpen = () => { curtain.CloseWindow(); };

                    while (curtain)
                    {
                        yield return wfs0_1;
                    }
                }

                if (winController.Bonus[1] > -1)
                {
                    controls.SetControlActivity(false, false);
                    MSound.SlotOn = false;

                    // Bonus[1] values 3–5 select entries 0–2. Any other value is outside the
                    // three-entry table and throws.
                    int premio = premioFrank[winController.Bonus[1] - 3];

                    winCoins -= premio * controls.LineBet;
                    MPlayer.WinCoinsBonus = 0;
                    canDouble = false;

                    var bonus = MGUI.ShowPopUp(SlotEvents.Instance.Frank);
                    bonus.gameObject.SetActive(false);

                    var curtainPopUp = MGUI.ShowPopUp(SlotEvents.Instance.Curtain);
                    Curtain curtain = curtainPopUp.GetComponent<Curtain>();
                    curtain.CloseCurtain();
                    curtainPopUp.GetComponent<Curtain>().finishClose = () =>
                    {
                        bonus.gameObject.SetActive(true);
                        curtain.finishClose = null;
                        frmGanho.ShowValue(Idioma.Get("MsgBonusGoodLuck"));
                        curtain.OpenCurtain(0f);

                        curtainPopUp.GetComponent<Curtain>().finishOpen = () =>
                        {
                            curtain.finishOpen = null;
                            bonus.GetComponent<BonusFrank>().SetupBonus(premio);
                        };
                    };

                    while (bonus)
                    {
                        yield return wfs0_1;
                    }

                    winCoins += MPlayer.WinCoinsBonus;
                    BonusPagos[1] = MPlayer.WinCoinsBonus;
                    frmGanho.ShowValue(Idioma.Get("MsgBonus") + " " + MPlayer.WinCoinsBonus.ToString());
                    MPlayer.WinCoinsBonus = 0;

                    curtain.OpenCurtain(0f);
                    curtainPopUp.GetComponent<Curtain>().finishOpen = () => { curtain.CloseWindow(); };

                    while (curtain)
                    {
                        yield return wfs0_1;
                    }
                }

                if (winController.Bonus[2] > -1)
                {
                    controls.SetControlActivity(false, false);
                    MSound.SlotOn = false;

                    // Bonus[2] values 6–8 select entries 0–2. Any other value throws.
                    int premio = premioAbobora[winController.Bonus[2] - 6];

                    winCoins -= premio * controls.LineBet;
                    MPlayer.WinCoinsBonus = 0;
                    canDouble = false;

                    var bonus = MGUI.ShowPopUp(SlotEvents.Instance.Abobora);
                    bonus.gameObject.SetActive(false);

                    var curtainPopUp = MGUI.ShowPopUp(SlotEvents.Instance.Curtain);
                    Curtain curtain = curtainPopUp.GetComponent<Curtain>();
                    curtain.CloseCurtain();
                    curtainPopUp.GetComponent<Curtain>().finishClose = () =>
                    {
                        bonus.gameObject.SetActive(true);
                        curtain.finishClose = null;
                        frmGanho.ShowValue(Idioma.Get("MsgBonusGoodLuck"));
                        curtain.OpenCurtain(0f);

                        curtainPopUp.GetComponent<Curtain>().finishOpen = () =>
                        {
                            curtain.finishOpen = null;
                            bonus.GetComponent<BonusPumpkins>().StartBonus(premio);
                        };
                    };

                    while (bonus)
                    {
                        yield return wfs0_1;
                    }

                    winCoins += MPlayer.WinCoinsBonus;
                    BonusPagos[2] = MPlayer.WinCoinsBonus;
                    frmGanho.ShowValue(Idioma.Get("MsgBonus") + " " + MPlayer.WinCoinsBonus.ToString());
                    MPlayer.WinCoinsBonus = 0;

                    curtain.OpenCurtain(0f);
                    curtainPopUp.GetComponent<Curtain>().finishOpen = () => { curtain.CloseWindow(); };

                    while (curtain)
                    {
                        yield return wfs0_1;
                    }
                }

                while (!MGUI.HasNoPopUp)
                {
                    yield return wfs0_1;
                }

                while ((bool)SlotEvents.Instance && SlotEvents.Instance.MiniGameStarted)
                {
                    yield return wfs0_1;
                }

                // Free spins won = base spins × multiplier × line bet (when that flag is set), so
                // 5 spins with multiplier 2 at line bet 3 give 30. The sound waits 1.5 s when
                // coins were also won.
                int now_freespins = winController.GetWinSpins();

                Debug.LogError($"[RG-diag] winSpins={winController.GetWinSpins()} mult={winController.GetFreeSpinsMultiplier()} ganhoLinhas={winController.GetWinLinesCount()} ligado={Rtp.Ligado} saldo={Rtp.Saldo} folga={Rtp.Atual} precisa={Rtp.PrecisaPagar()}");
                int freeSpinsMult = winController.GetFreeSpinsMultiplier();
                now_freespins *= freeSpinsMult;
                int winLinesCount = winController.GetWinLinesCount();
                if (useLineBetFreeSpinMultiplier) now_freespins *= controls.LineBet;
                if (now_freespins > 0)
                {
                    MSound.PlayClip(winCoins > 0 || jackPotWinCoins > 0 ? 1.5f : 0f, winFreeSpinSound);
                }
                controls.AddFreeSpins(now_freespins);
                // Recomputed here so the end of this coroutine knows whether to start the next
                // free spin automatically.
                playFreeSpins = controls.AutoPlayFreeSpins && controls.HasFreeSpin;
                if (controls.FreeSpins > 0)
                {
                    canDouble = false;
                    ShowFreeGameHeader();
                }
                else
                {
                    HideFreeGameHeader();
                }
                // The free-game run ends on this spin when it was a free spin and none will
                // follow.
                if (isFreeSpin && !playFreeSpins)
                {
                    if (EndFreeGamesEvent != null) EndFreeGamesEvent();
                }
                if (winController.scatterWin != null && winController.scatterWin.WinEvent != null) winController.scatterWin.WinEvent();
                if (EndWinCalcEvent != null) EndWinCalcEvent();

                while (!MGUI.HasNoPopUp)
                {
                    yield return wfs0_1;
                }
                MPlayer.AddLevelProgress(winSpinLevelProgress);

                if (winController.HasBonus())
                {
                    winController.WinSymbolShow(winLineFlashing, ga =>
                    {
                    }, () =>
                    {
                    }, () =>
                    {
                    }, () =>
                    {
                    });
                }

                winController.StartLineEvents();


                while ((bool)SlotEvents.Instance && SlotEvents.Instance.MiniGameStarted)
                {
                    yield return wfs0_1;
                }
                while (!MGUI.HasNoPopUp)
                {
                    yield return wfs0_1;
                }

                // slotsRunned is cleared before the win lines finish, and input stays disabled
                // until the end of this branch.
                controls.Hold.disableAllHolds();
                slotsRunned = false;
                bool lineFinish = false;
                // Only the last callback is used: it fires when the line display completes, which
                // releases the wait below.
                winController.WinSymbolShow(
                                winLineFlashing,
                                wd =>
                                {
                                }, () =>
                                {
                                }, () =>
                                {
                                }, () =>
                                {
                                    lineFinish = true;
                                }
                            );

                while (!lineFinish)
                {
                    yield return wfs0_2;
                }

                // The big-prize popup appears only for a spin without jackpot, bonus or free spins
                // that won at least ten times the total bet, so a bet of 20 needs 200.
                if(canDouble && winCoins >= (controls.TotalBet * 10))
                {
                    MSound.SlotOn = false;
                    Acumulados[1] = -1;
                    Acumulados[2] = -1;

                    var BigWin = MGUI.ShowPopUp(SlotEvents.Instance.BigPrize);
                    BigWin.GetComponent<BigPrize>().Init(winCoins);

                    while (BigWin)
                    {
                        yield return wfs0_1;
                    }
                }

                MPlayer.AddWinCoins(jackPotWinCoins + winCoins);
                logWin = jackPotWinCoins + winCoins;

                // Free-spin wins add up in ganho and are paid when the run ends. A paid spin
                // replaces any earlier value.
                if(isFreeSpin)
                {
                    ganho += jackPotWinCoins + winCoins;
                }
                else
                {
                    ganho = jackPotWinCoins + winCoins;
                }

                yield return new WaitForSeconds(1f);

                // Manual paid spins with a doubleable win keep ganho pending and show the
                // double-up panel. It is paid later by ResgatarGanho, SpinPress or the double-up
                // result.
                if (canDouble && ganho > 0 && !controls.Auto && !isFreeSpin)
                {
                    pnDobra.SetActive(true);
                    btnDobra.interactable = true;
                    btPaga.interactable = true;
                    frmGanho.ShowValue(Idioma.Get("MsgPressPlayDouble"));
                }
                else
                {
                    // Wins are credited now unless free spins remain, in which case only the
                    // running total is shown. The last free spin first shows the run total in a
                    // big-prize popup.
                    if (!isFreeSpin || controls.FreeSpins == 0)
                    {
                        frmGanho.ShowValue(Idioma.Get("MsgPressPlay"));

                        if (isFreeSpin)
                        {
                            var BigWin = MGUI.ShowPopUp(SlotEvents.Instance.BigPrize);
                            BigWin.GetComponent<BigPrize>().Init(ganho);

                            while (BigWin)
                            {
                                yield return wfs0_1;
                            }

                            credito += ganho;
                            dbase.SetCredito(credito, variaveis.CurrentGameCoin);
                            updateTexts();
                        }
                        else
                        {
                            credito += ganho;
                            dbase.SetCredito(credito, variaveis.CurrentGameCoin);
                            updateTexts();
                        }

                        // Progressive jackpot credits are left out of the premiado statistic, so a
                        // 1500 win containing a 1234 jackpot records 266 × CurrentGameCoin.
                        dbase.IncreasePremiado((Math.Max(0, ganho - acumuladoEmCreditos)) * variaveis.CurrentGameCoin);
                        MPlayer.SetWinCoinsCount(0);
                        // The jackpots receive the part of the bet that exceeds the win. acumulou
                        // records whether that gave anything, for the fallback at the end of the
                        // coroutine.
                        AcumularAposta(ganho);
                        acumulou = controls.TotalBet > ganho;

                        yield return new WaitForSeconds(2f);

                        ganho = 0; //Para não ser paga novamente no falso botão de pagamento
                    }
                    else
                    {
                        frmGanho.ShowValue(Idioma.Get("MsgWinColon") + " " + ganho.ToString());
                    }

                    if (!playFreeSpins)
                    {
                        SetInputActivity(true);
                    }
                }

                MSound.PlayCurrentMusic();
                MSound.SlotOn = false;
            }
            else
            {
                // Losing last free spin: the run's accumulated win is credited here, with the same
                // popup, statistic and jackpot contribution as on the win path.
                if (isFreeSpin && controls.FreeSpins == 0 && ganho > 0)
                {
                    frmGanho.ShowValue(Idioma.Get("MsgPressPlay"));

                    var BigWin = MGUI.ShowPopUp(SlotEvents.Instance.BigPrize);
                    BigWin.GetComponent<BigPrize>().Init(ganho);

                    while (BigWin)
                    {
                        yield return wfs0_1;
                    }

                    credito += ganho;
                    dbase.SetCredito(credito, variaveis.CurrentGameCoin);
                    dbase.IncreasePremiado(ganho * variaveis.CurrentGameCoin);
                    AcumularAposta(ganho);
                    logWin = ganho;

                    yield return new WaitForSeconds(2f);

                    ganho = 0;
                }

                // On a losing spin with no free spins left, every hundredth spin can award 10 free
                // spins, provided Rtp.PrecisaPagar() agrees. Random.Range(0, 99) returns 0–98, so
                // the > 30 test passes for 68 of those 99 values.
                if (UnityEngine.Random.Range(0, 99) > 30 && !controls.HasFreeSpin && spinCount % 100 == 0 && Rtp.PrecisaPagar())
                {
                    var freeSpinPopUp = MGUI.ShowPopUp(SlotEvents.Instance.FreeSpinPopup);
                    freeSpinPopUp.gameObject.SetActive(false);

                    var curtainPopUp = MGUI.ShowPopUp(SlotEvents.Instance.CurtainMuted);
                    Curtain curtain = curtainPopUp.GetComponent<Curtain>();
                    curtain.CloseCurtain();
                    curtainPopUp.GetComponent<Curtain>().finishClose = () =>
                    {
                        // The popup is filled and the spins are granted only once the curtain has
                        // fully closed.
                        freeSpinPopUp.GetComponent<FreeSpinScr>().Init(0, true);
                        controls.AddFreeSpins(10);
                        MSound.PlayClip(0f, winFreeSpinSound);
                        curtain.finishClose = null;
                        curtain.OpenCurtain(1f);

                        curtainPopUp.GetComponent<Curtain>().finishOpen = () =>
                        {
                            curtain.finishOpen = null;
                            curtain.CloseWindow();
                        };
                    };

                    while (freeSpinPopUp)
                    {
                        yield return wfs0_1;
                    }

                    frmGanho.ShowValue(Idioma.Get("MsgBonus") + " " + MPlayer.WinCoinsBonus.ToString());
                    MPlayer.WinCoinsBonus = 0;

                    while (curtain)
                    {
                        yield return wfs0_1;
                    }
                }

                frmGanho.ShowValue(Idioma.Get("MsgWin") + " " + ganho.ToString());
                GameState = 0;
                controls.Hold.enableAllHolds();
                MSound.PlayClip(0f, looseSound);
                MPlayer.AddLevelProgress(loseSpinLevelProgress);
                // After the last free spin this message replaces the win message set just above.
                if (isFreeSpin && !playFreeSpins)
                {
                    frmGanho.ShowValue(Idioma.Get("MsgFreeSpinsEnd") + " " + ganho.ToString());
                }
                playFreeSpins = controls.AutoPlayFreeSpins && controls.HasFreeSpin;
                if (!playFreeSpins)
                {
                    HideFreeGameHeader();
                }
                slotsRunned = false;
                SetInputActivity(true);
                MSound.PlayCurrentMusic();
            }

            while (!MGUI.HasNoPopUp)
            {
                yield return wfs0_1;
            }

            if (!playFreeSpins)
            {
                frmGanho.ShowAux(string.Empty);
            }

            // Auto play stops once its counter reaches the requested number of spins.
            if (controls.Auto && controls.AutoSpinsCounter >= controls.AutoSpinCount)
            {
                // stop auto spins
                controls.ResetAutoSpinsMode();
            }

            // Jackpot snapshot for the play log. Only the first four entries carry values.
            double[] acumuladoAtual = { acumMin, acumMed, acumMax, acumMax2, 0, 0, 0, 0, 0, 0 };
            int[,] p = new int[5, 3];
            // The raffler grid is indexed [row, reel] and the log expects [reel, row], so it is
            // transposed into a 5×3 array.
            int[,] p2 = raffler.sResult();
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    p[i, j] = p2[j, i];
                }
            }
            LogJogada.instance.setSlot(p, acumuladoAtual, GlobalDatabase.Instance.DeviceID, controls.TotalBet, controls.SelectedLinesCount, credito);

            // Plays with a pending double-up are not logged here, because FimDobra or the collect
            // path logs them once the final amount is known.
            if ((canDouble && ganho == 0) || !canDouble)
            {
                LogJogada.instance.setLastParms(logWin, credito, "PanicoAEC", controls.Auto, BonusPagos);
            }           

            // Chains straight into the next spin. fullStoped stays false, so the menu, payment and
            // idle keys keep waiting until a spin ends without chaining.
            if (controls.Auto || playFreeSpins)
            {
                RunSlots();
            }
            else
            {
                fullStoped = true;
            }

            // Paid spins that gave the jackpots nothing yet (a loss, a pending double-up, or a win
            // at least as large as the bet) contribute the full bet here.
            if (!isFreeSpin && !acumulou)
            {
                AcumularAposta(0);
            }
        }

        /// <summary>
        /// Formats hundredths with the thread's current culture rather than ci.
        /// </summary>
        private string FormatarValor(int valor)
        {
            return (valor / 100f).ToString("C");
        }

        /// <summary>
        /// Ends a spin: decides on automatic free spins, re-enables input, restores music, stops
        /// auto play at its limit, and chains the next spin when auto play or free spins continue.
        /// </summary>
        private void FinishSpin()
        {
            playFreeSpins = controls.AutoPlayFreeSpins && controls.HasFreeSpin;
            if (!playFreeSpins)
            {
                HideFreeGameHeader();
            }
            slotsRunned = false;
            SetInputActivity(true);
            MSound.PlayCurrentMusic();
            if (controls.Auto && controls.AutoSpinsCounter >= controls.AutoSpinCount)
            {
                controls.ResetAutoSpinsMode();
            }
            if (controls.Auto || playFreeSpins)
            {
                RunSlots();
            }
        }

        /// <summary>
        /// Passes only a positive remainder: a bet of 20 with a win of 5 contributes 15, and a win
        /// of 20 or more contributes nothing.
        /// </summary>
        private void AcumularAposta(int desconto)
        {
            int totalBet = controls.TotalBet;
            if (totalBet > desconto)
            {
                SetAcumulado(totalBet - desconto);
            }
        }

        /// <summary>
        /// Adds a contribution to one jackpot, chosen by acuVez in the order acumMed, acumMax,
        /// acumMin, and capped at that jackpot's maximum. The amount is (indice / 1000) / 100 ×
        /// acupor, so indice 20 with acupor 5 adds 0.001. All four values are then clamped, saved
        /// and shown, and the effective total grows by the bet times dbase.acupor / 100.
        /// </summary>
        public void SetAcumulado(int indice)
        {
            double entradaCalc = indice / 1000f;
            double apostaUnitColected = controls.TotalBet;

            if (acumMin < dbase.acum1max && acuVez == 2)
            {
                acumMin = Math.Min((acumMin + ((entradaCalc / 100d) * acupor)), dbase.acum1max);
            }

            if (acumMed < dbase.acum2max && acuVez == 0)
            {
                acumMed = Math.Min((acumMed + ((entradaCalc / 100d) * acupor)), dbase.acum2max);
            }

            if (acumMax < dbase.acum3max && acuVez == 1)
            {
                acumMax = Math.Min((acumMax + ((entradaCalc / 100d) * acupor)), dbase.acum3max);
            }

            if (acumMax2 < dbase.acum4max && acuVez == 3)
            {
                acumMax2 = Math.Min((acumMax2 + ((entradaCalc / 100d) * acupor)), dbase.acum4max);
            }
            
            // Rotates the target for the next call: 0 → 1 → 2 → 0.
            if(acuVez < 2)
            {
                acuVez = acuVez + 1;
            }
            else
            {
                acuVez = 0;
            }

            // Clamped here as well, since a maximum lowered by the server can leave a stored value
            // above it.
            if (acumMin > dbase.acum1max)
            {

                acumMin = dbase.acum1max;

            }
            if (acumMed > dbase.acum2max)
            {

                acumMed = dbase.acum2max;

            }
            if (acumMax > dbase.acum3max)
            {

                acumMax = dbase.acum3max;

            }
            if (acumMax2 > dbase.acum4max)
            {

                acumMax2 = dbase.acum4max;

            }

            dbase.SetAcumulado(0, acumMin);
            dbase.SetAcumulado(1, acumMed);
            dbase.SetAcumulado(2, acumMax);
            dbase.SetAcumulado(3, acumMax2);

            // Grows by the full total bet's share on every call, whichever jackpot received the
            // contribution.
            dbase.SetAcumefect(dbase.GetAcumefect() + (apostaUnitColected * dbase.acupor / 100));
           

            updateTexts();
        }

       /// <summary>
       /// Disables input while the pay table is open and enables it again from the close callback.
       /// </summary>
       public void ShowTable()
        {
            SetInputActivity(false);
            SlotEvents.Instance.showTable(() =>
            {
                SetInputActivity(true);
            });

        }

        /// <summary>
        /// Entry point for the double-up button and key.
        /// </summary>
        public void showDobra()
        {
            dobra();
        }

        /// <summary>
        /// Opens the double-up behind a curtain. The panel button is disabled first so it can't
        /// start twice, the double-up popup is created with FimDobra as its result callback once
        /// the curtain closes, and the prompt appears after the curtain reopens.
        /// </summary>
        private void dobra()
        {
            MSound.SlotOn = false;
            btnDobra.interactable = false;
            pnDobra.SetActive(false);

            PopUpsController curtain = MGUI.ShowPopUp(SlotEvents.Instance.Curtain);
            Curtain curtainClass = curtain.GetComponent<Curtain>();

            curtainClass.CloseCurtain();

            curtain.GetComponent<Curtain>().finishClose = () =>
            {
                curtainClass.finishClose = null;
                SlotEvents.Instance.showDobra(FimDobra);

                curtainClass.OpenCurtain(0f);
                curtain.GetComponent<Curtain>().finishOpen = () =>
                {
                    curtainClass.finishOpen = null;
                    frmGanho.ShowValue(Idioma.Get("MsgTryDouble"));
                };
            };
        }

        /// <summary>
        /// Adds the player's on-screen win to their coins and premiado total, zeroes it, logs and
        /// hides the panel.
        /// </summary>
        public void closeDobra()
        {
                MPlayer.AddCoins(MPlayer.WinCoins);
                MPlayer.database.IncPremiado(MPlayer.WinCoins);
                Debug.LogError("Zerou aqui");
                MPlayer.SetWinCoinsCount(0);

                LogJogada.instance.setLastParms(logWin, MPlayer.Coins, "PanicoAEC", controls.Auto, BonusPagos);

                pnDobra.SetActive(false);
            SetInputActivity(true);
        }

        /// <summary>
        /// Takes the double-up result as the new pending win. BonusPagos[3] records the amount won,
        /// or the stake lost as a negative number, so losing a 50 win stores −50. ganho stays
        /// pending until it is collected, and the curtain popup is closed if it is still open.
        /// </summary>
        private void FimDobra()
        {
            ganho = MPlayer.WinCoinsBonus;
            if (ganho > 0)
            {
                logWin = ganho;
                BonusPagos[3] = ganho;
            }
            else
            {
                BonusPagos[3] = 0;
                BonusPagos[3] -= logWin;
            }


            LogJogada.instance.setLastParms(logWin, credito, "PanicoAEC", controls.Auto, BonusPagos);


            MPlayer.WinCoinsBonus = 0;
            frmGanho.ShowValue(Idioma.Get("MsgBonusEndWon") + " " + ganho.ToString());

            pnDobra.SetActive(false);
            SetInputActivity(true);

            PopUpsController curtain = MGUI.GetPopUpWindowByDescription("CurtainPanico");

            if (curtain != null)
            {
                curtain.CloseWindow();                
            }
        }

        public void dobraClick()
        {
            showDobra();
        }

        /// <summary>
        /// Jackpots are money values, so they are multiplied by 100 into hundredths, formatted in
        /// ci and stripped of the currency symbol. For example, 12.34 becomes 1234 and is shown as
        /// 12,34 under pt-BR. Only three jackpots have labels.
        /// </summary>
        public void updateTexts()
        {
            // These labels are read without a null check, unlike the older parser, so they must be
            // assigned.
            txtAcum1.text = FormatarMoeda((int)(acumMin * 100)).Replace(ci.NumberFormat.CurrencySymbol, string.Empty);
            txtAcum2.text = FormatarMoeda((int)(acumMed * 100)).Replace(ci.NumberFormat.CurrencySymbol, string.Empty);
            txtAcum3.text = FormatarMoeda((int)(acumMax * 100)).Replace(ci.NumberFormat.CurrencySymbol, string.Empty);

            txtCreditos.text = credito.ToString();
        }
        /// <summary>
        /// Starts all reels turning toward the spin's result. rng supplies the stop positions, but
        /// the first five are then set to 0, so every reel stops on strip positions 0–2. Those
        /// strip entries are overwritten with the raffler's grid beforehand. Held reels keep their
        /// current position and are left out of the tween, and the callback runs when every started
        /// reel has finished.
        /// </summary>
        private void RandomRotate(Action a)
        {
            ParallelTween t = new ParallelTween();
            int[] rr;

            int[] unityRandomedIndex = new int[3];

            int[] realRndIndex = new int[3];


            int[][] reals = new int[slotGroupsBeh.Length][];
            int sig = 0;
            foreach (int[] _ in reals)
            {
                reals[sig] = new int[3];
                sig++;
            }

            rng.Update();
            rr = rng.GetRandSymbols();

            // Writing index 4 requires at least five reels.
            rr[0] = 0;
            rr[1] = 0;
            rr[2] = 0;
            rr[3] = 0;
            rr[4] = 0;

            // Draws a new grid, which depends on whether this is a free spin.
            raffler.StartNew(isFreeSpin);

            int[,] resultado = raffler.sResult();
            for (int i = 0; i < rr.Length; i++)
            {

                int sigReal = 2;
                for (int j = 0; j < slotGroupsBeh[i].RayCasters.Length; j++)
                {
                    int pos = (int)Mathf.Repeat(rr[i] + j, slotGroupsBeh[i].symbOrder.Count);
                    int sprId = slotGroupsBeh[i].symbOrder[pos];
                    string symbSpr = slotIcons[sprId].iconSprite.name;

                    // Ray caster j reads strip position j, and casters run bottom-up, so caster 0
                    // gets grid row 2 and caster 2 gets row 0. SetTriples uses the same reversal.
                    slotGroupsBeh[i].symbOrder[pos] = resultado[2 - j, i];
                    reals[i][sigReal] = sprId;
                    sigReal--;
                }
            }

            

            HoldFeature hold = controls.Hold;
            bool[] holdReels = null;
            // Holds apply only when the hold feature covers exactly one reel per stop position.
            if(controls.UseHold && hold && hold.Length == rr.Length)
            {
                holdReels = hold.GetHoldReels();
                for (int i = 0; i < rr.Length; i++)
                {
                    rr[i] = holdReels[i] ? slotGroupsBeh[i].CurrOrderPosition : rr[i];
                }
            }

            if (debugPredictSymbols)
            {                                
                for (int k = 0; k < rr.Length; k++)
                {
                    int m2 = 2; // rayCasters are upside down
                    for (int n = 0; n < slotGroupsBeh[k].RayCasters.Length; n++)
                    {
                        int pos = (int)Mathf.Repeat(rr[k] + n, slotGroupsBeh[k].symbOrder.Count);
                        int sprId = slotGroupsBeh[k].symbOrder[pos];
                        string symbSpr = slotIcons[sprId].iconSprite.name;
                        m2--;
                    }
                }
            }

            for (int o = 0; o < slotGroupsBeh.Length; o++)
            {
                int index = o;
                int r = rr[index];

                // A reel is animated unless its hold is set. Every reel is animated when holds are
                // off.
                if (holdReels == null || (holdReels != null && !holdReels[o]))
                {
                    t.Add(act =>
                    {
                        // Turbo replaces the main rotation time with TurboRotateTime and uses no
                        // randomisation.
                        if (isTurbo)
                            slotGroupsBeh[index].Rotate(mainRotateType, inRotType, outRotType, TurboRotateTime, 0f, inRotTime, outRotTime, inRotAngle, outRotAngle, r, act);
                        else
                            slotGroupsBeh[index].Rotate(mainRotateType, inRotType, outRotType, mainRotateTime, (float)mainRotateTimeRandomize / 100, inRotTime, outRotTime, inRotAngle, outRotAngle, r, act);
                    }
                    );
                }
            }

            t.Start(a);
        }

        /// <summary>
        /// Set through ToggleTurbo and read when the next spin's tweens are built.
        /// </summary>
        private bool isTurbo;
        public void ToggleTurbo(bool value)
        {
            isTurbo = value;
        }

        public void CobrarClick()
        {
            MPlayer.cobrar();
        }

        /// <summary>
        /// Unlike poeCredito, inserts immediately through the player's database with the given
        /// entry type and adds the coins, with no debounce.
        /// </summary>
        public void PoeCredito(int coins, int tipo)
        {
            MPlayer.database.InsertCredits(coins, tipo);
            MPlayer.AddCoins(coins);
        }

        /// <summary>
        /// Enabling input during free spins keeps the menu and main controls off. Disabling passes
        /// controls.Auto as the second flag, so auto play keeps whatever that flag controls.
        /// </summary>
        public void SetInputActivity(bool activity)
        {
            if (activity)
            {
                if(controls.HasFreeSpin)
                {
                    menuController.SetControlActivity(false);
                    controls.SetControlActivity(false,true);
                }
                else
                {
                    menuController.SetControlActivity(activity);

                    controls.SetControlActivity(true, true);
                }
                
            }
            else
            {
                menuController.SetControlActivity(activity);
                controls.SetControlActivity(activity, controls.Auto);
            }
        }

        /// <summary>
        /// Returns a table with a header row of icon names and one row per reel holding each icon's
        /// appearance probability. GetIconNames must return names, because its Length sizes the
        /// table.
        /// </summary>
        public string[,] CreatePropabilityTable()
        {
            List<string> rows = new List<string>();
            string[] names = GetIconNames();

            int c = slotGroupsBeh.Length;
            string[,] result = new string[c + 1, names.Length + 1];
            rows.Add("reel / icon");
            rows.AddRange(names);
            SetRow(result, rows, 0, 0);

            for (int i = 1; i <= c; i++)
            {
                result[i, 0] = "reel #" + i.ToString();
                SetRow(result, new List<float>(slotGroupsBeh[(i - 1)].GetApearanceProbability(slotIcons)), 1, i);
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the full pay table and returns one row per pay line: the icon names per reel,
        /// the pay, and the payout probability. overallProb sums those probabilities. overallProb2
        /// adds overallProb × line probability × spins for each free-spin line, so 0.9, 0.01 and 10
        /// spins add 0.09.
        /// </summary>
        public string[,] CreatePayTable(out float overallProb, out float overallProb2)
        {
            List<string> colunms = new List<string>();
            List<float[]> rows = new List<float[]>();
            string[] names = GetIconNames();
            overallProb = 0;
            CreateFullPayTable();
            int rezCount = payTableFull.Count + 1;
            int linesCount = slotGroupsBeh.Length + 3;// columns count

            string[,] result = new string[rezCount, linesCount];
            // first string
            colunms.Add("PayLine / reel");
            for (int i = 0; i < slotGroupsBeh.Length; i++)
            {
                colunms.Add("reel #" + (i + 1).ToString());
            }
            colunms.Add("Payout");
            colunms.Add("Payout, %");
            SetRow(result, colunms, 0, 0);


            PayLine pLine;
            List<PayLine> freelines = new List<PayLine>();
            for (int i = 0; i < payTableFull.Count; i++)
            {
                pLine = payTableFull[i];
                result[i + 1, 0] = "Payline #" + (i + 1).ToString();
                result[i + 1, linesCount - 2] = pLine.pay.ToString();
                float payoutprob = pLine.GetPayOutProb(this);
                overallProb += payoutprob;
                result[i + 1, linesCount - 1] = payoutprob.ToString("F6");
                SetRow(result, new List<string>(pLine.Names(slotIcons, slotGroupsBeh.Length)), 1, i + 1);

                if (pLine.freeSpins > 0) freelines.Add(pLine);
            }
            Debug.Log("sum (without free spins) % = " + overallProb);
            overallProb2 = overallProb;
            foreach (var item in freelines)
            {
                overallProb2 += overallProb * item.GetProbability(this) * item.freeSpins;
            }
            Debug.Log("sum (with free spins) % = " + overallProb2);


            return result;
        }

        /// <summary>
        /// Copies values into a row starting at startIndex. Rows or columns beyond the matrix are
        /// dropped without an error.
        /// </summary>
        private void SetRow<T>(string[,] matrix, List<T> values, int startIndex, int rowIndex)
        {
            if (rowIndex >= matrix.GetLongLength(0)) return;

            for (int i = 0; i < values.Count; i++)
            {
                if (i + startIndex >= matrix.GetLongLength(1)) break;

                matrix[rowIndex, i + startIndex] = values[i].ToString();
            }
        }

        /// <summary>
        /// Names come from the icon sprites, and a missing icon or sprite is named by its index.
        /// With any set, "any" goes in slot 0 and the rest shift by one. It returns null when there
        /// are no icons.
        /// </summary>
        public string[] GetIconNames(bool any = false)
        {
            if (slotIcons == null || slotIcons.Length == 0) return null;

            int length = any ? slotIcons.Length + 1 : slotIcons.Length;

            string[] names = new string[length];

            if (any) names[0] = "any";

            int start = any ? 1 : 0;
            for (int i = start; i < length; i++)
            {
                if (slotIcons[i - start] != null && slotIcons[i - start].iconSprite != null)
                {
                    names[i] = slotIcons[i - start].iconSprite.name;
                }
                else
                {
                    names[i] = (i - start).ToString();
                }
            }

            return names;
        }

        /// <summary>
        /// Returns the first behaviour whose WinTag contains the symbol, or null when there is
        /// none.
        /// </summary>
        internal WinSymbolBehavior GetWinSymblolBeh(string symbol)
        {
            if (winSymbolBehaviors == null || winSymbolBehaviors.Length == 0) return null;

            foreach (WinSymbolBehavior w in winSymbolBehaviors)
            {
                if (w.WinTag.Contains(symbol))
                {
                    return w;
                }
            }

            return null;
        }

        /// <summary>
        /// Create base on PayLine, wild PayLines
        /// </summary>
        private void CreateFullPayTable()
        {            
            // Rebuilt from scratch on each call. Each base line is clamped in place to the reel
            // count, and its wild variants follow it directly when wilds are used.
            payTableFull = new List<PayLine>();
            for (int i = 0; i < payTable.Count; i++)
            {
                payTable[i].ClampLine(slotGroupsBeh.Length);
                payTableFull.Add(payTable[i]);
                if (useWild) payTableFull.AddRange(payTable[i].GetWildLines(this));
            }
        }

        /// <summary>
        /// Must run before TestWin or CalcWin, which read the combinations it builds.
        /// </summary>
        public void CreatTripleCombos()
        {
            Measure("triples time", () =>
            {
                CreateTripleCombos();
            });
        }

        public void TestWin()
        {
            Measure("test time", () =>
            {
                TestMethod();
            });
        }

        public void CalcWin()
        {
            Measure("calc time", () => { Calc(); });
        }

        /// <summary>
        /// Loads a reel combination into the ray casters and reads back the win figures. Callers
        /// pass their lc before lw, so their lc receives line win spins and their lw receives line
        /// win coins.
        /// </summary>
        public void CalcWin(List<Triple> triples, LineBehavior[] lines, ref int lw, ref int lc, ref int lm, ref int sw, ref int sc, ref int sm)
        {
            SetTriples(triples);
            winController.SearchWinCalc();
            lw = winController.GetLineWinSpinsCalc();
            lc = winController.GetLineWinCoinsCalc();
            lm = winController.GetLinePayMultiplierCalc();
            sw = winController.GetScatterWinSpinsCalc();
            sc = winController.GetScatterWinCoinsCalc();
            sm = winController.GetScatterPayMultiplierCalc();
        }

        /// <summary>
        /// Writes each reel's triple into its ray casters in reverse order (caster 0 gets
        /// ordering[2]), matching the bottom-up layout RandomRotate uses.
        /// </summary>
        public void SetTriples(List<Triple> triples)
        {

            //винлайны
            {
                RayCaster[] r;
                for (int i = 0; i < slotGroupsBeh.Length; i++)
                {
                    r = slotGroupsBeh[i].RayCasters;
                    r[0].ID = triples[i].ordering[2];
                    r[1].ID = triples[i].ordering[1];
                    r[2].ID = triples[i].ordering[0];
                }
            }


        }

        /// <summary>
        /// Runs the action once and logs its wall-clock duration as
        /// hours:minutes:seconds.hundredths. A null action just logs an elapsed time of zero.
        /// </summary>
        public static void Measure(string title, System.Action action)
        {
            var watch = new Stopwatch();

            // measure runtime
            watch.Start();
            if (action != null) action();
            watch.Stop();

            // получаем прошедшее время выполнения метода
            TimeSpan ts = watch.Elapsed;

            // преобразуем в строку 
            string elapsed = String.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);

            Debug.Log(title + "- elapsed time: " + elapsed);
        }

        /// <summary>
        /// Resizes every pay line to the current reel count: extra entries are cut, and missing
        /// ones are filled with −1.
        /// </summary>
        public void RebuildLines()
        {
            foreach (PayLine p in payTable)
            {
                int[] line = new int[slotGroupsBeh.Length];
                for (int i = 0; i < line.Length; i++)
                {
                    if (i < p.line.Length)
                    {
                        line[i] = p.line[i];
                    }
                    else
                    {
                        line[i] = -1;
                    }
                }
                p.line = line;
            }
        }

        /// <summary>
        /// The list is wrapped because JsonUtility serializes objects, not bare lists.
        /// </summary>
        public string PaytableToJsonString()
        {
            string res = string.Empty;

            ListWrapper<PayLine> _w = new ListWrapper<PayLine>(payTable);
            res = JsonUtility.ToJson(_w);

            return res;
        }

        /// <summary>
        /// Replaces the pay table from payTableJsonString only when the text parses to a non-empty
        /// list. The current table is logged as JSON first so it can be restored.
        /// </summary>
        public void SetPayTableFromJson()
        {
            Debug.Log("Json viewer - http://jsonviewer.stack.hu/");
            Debug.Log("old paytable json: " + PaytableToJsonString());
            if (string.IsNullOrEmpty(payTableJsonString))
            {
                Debug.Log("payTableJsonString : empty");
                return;
            }

            ListWrapper<PayLine> res = JsonUtility.FromJson<ListWrapper<PayLine>>(payTableJsonString);
            if (res != null && res.list != null && res.list.Count > 0)
            {
                this.payTable = res.list;
            }
        }

        /// <summary>
        /// Set only by SendCobrar: podeCobrar after a confirmed debit, comunicando while a request
        /// is in progress.
        /// </summary>
        private bool podeCobrar, comunicando;
        /// <summary>
        /// Countdown steps left before the collected credit in eFix is inserted. Zero means no
        /// countdown is running.
        /// </summary>
        int waiter = 0;
        public double eFix = 0;

        #region TECLADO
        /// <summary>
        /// lastversion is the applied server parameter version. lastActivity and lastSync are the
        /// idle and missing-reply timers kept by Conector.
        /// </summary>
        int lastversion = 0, lastActivity = 0, lastSync = 0;
        bool yDown, nDown;
        #endregion

        #region TRIPLES CALC TEST
        /// <summary>
        /// Lists every combination of one triple per reel. ComboCounterT steps through index
        /// combinations starting from its initial one, and each index is then mapped to that reel's
        /// triple.
        /// </summary>
        private void CreateTripleCombos()
        {
            List<List<int>> combos = new List<List<int>>();

            ComboCounterT co = new ComboCounterT(slotGroupsBeh);
            List<int> combo = co.combo;
            combos.Add(new List<int>(combo));

            int count = 0;


            while (co.NextCombo())
            {
                combo = co.combo;
                combos.Add(new List<int>(combo));
                count++;
            }

            tripleCombos = new List<List<Triple>>();
            Debug.Log(combos.Count);

            List<Triple> triples;
            Triple triple = null;

            foreach (List<int> lti in combos)
            {
                triples = new List<Triple>();
                for (int i = 0; i < lti.Count; i++)
                {
                    triple = slotGroupsBeh[i].triples[lti[i]];
                    triples.Add(triple);
                }
                tripleCombos.Add(triples);
            }

            Debug.Log("tripleCombos.Count " + tripleCombos.Count);
        }

        /// <summary>
        /// Simulates 10,000 random spins over the precomputed combinations. A bet is charged only
        /// when no free spin is banked. Payout adds line coins × linebet and scatter coins × total
        /// bet, and won spins are banked. The log reports the payout as a percentage of the bets.
        /// </summary>
        private void TestMethod()
        {
            double payout = 0;
            int freeSpins = 0;
            double bets = 0;

            LineBehavior[] lines = FindObjectsOfType<LineBehavior>();
            int linesCount = lines.Length;
            int calcs = 0, win = 0;

            // With 20 lines at 0.1 this charges 2.0 per paid spin.
            double totalBet = linesCount * linebet;

            Debug.Log("totalBet: " + totalBet);

            for (int i = 0; i < 10000; i++)
            {
                var rTriple = UnityEngine.Random.Range(0, tripleCombos.Count);
                List<Triple> triples = tripleCombos[rTriple];

                if (freeSpins > 0)
                {
                    freeSpins--;
                }
                else
                {
                    bets += totalBet;
                }

                int lc = 0, lw = 0;
                int linesMult = 1;

                int sw = 0, sc = 0, sm = 1;

                CalcWin(triples, lines, ref lc, ref lw, ref linesMult, ref sw, ref sc, ref sm);

                payout += lw * linebet;
                payout += sc * totalBet;
                freeSpins += lc;

                if (lw > 0 || sc > 0 || lc > 0)
                {
                    win++;
                }
                calcs++;

            }

            Debug.Log("calcs: " + calcs + " ;payout: " + payout + " ; sumBets: " + bets + "; wins: " + win + " ;pOUt,%" + (((float)payout) / (float)bets) * 100);
        }

        /// <summary>
        /// Scores every combination once, with equal weight. Line coins are weighted 1 /
        /// (combinations × lines) and scatter coins 1 / combinations, so with 1000 combinations and
        /// 20 lines each line coin counts 1/20000. The sum is logged as a percentage.
        /// </summary>
        private void Calc()
        {
            LineBehavior[] lines = FindObjectsOfType<LineBehavior>();
            winController.PrepareFullScreenCalc();

            Debug.Log("lines count: " + lines.Length);
            int linesCount = lines.Length;
            int calcs = 0, win = 0;
            double payout = 0;

            double percent = 1 / ((double)tripleCombos.Count) / linesCount;
            double spinPercent = 1 / ((double)tripleCombos.Count);
            int count = tripleCombos.Count;
            for (calcs = 0; calcs < count; calcs++)
            {

                List<Triple> triples = tripleCombos[calcs];
                int lc = 0, lw = 0;
                int linesMult = 1;

                int sw = 0, sc = 0, sm = 1;

                CalcWin(triples, lines, ref lc, ref lw, ref linesMult, ref sw, ref sc, ref sm);
                // Line coins are scaled by both the line and scatter multipliers before weighting.
                linesMult *= sm;
                lw *= linesMult;

                payout = payout + ((double)lw) * percent + ((double)sc) * spinPercent; //is free game calc

                if (lw > 0 || sc > 0 || lc > 0)
                {
                    win++;
                }

            }
            Debug.Log("calcs: " + calcs + " ; wins: " + win + " ;payout %: " + (payout * 100));
        }
        #endregion

    }
}
