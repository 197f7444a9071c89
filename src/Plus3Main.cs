/*
 * Runs a four-card, 90-number bingo round. The player sets the bet and chooses which cards are
 * open. joga debits the total bet and starts Sorteia, which gets the ball sequence from
 * Plus3RaffleSystem, launches 30 balls and marks the open cards. Apura then sums the card winnings
 * and decides whether extra balls go on sale. Extras are bought through compraNumerada/CompraExtra
 * or showFila and the suspense path Fila/Dispara, and a Magic Ball can pause a draw until the
 * player picks or a timeout hits. PagaPremio counts the prize into credits, FechaRodada reports
 * the round to the engine once, and reset clears the table. Credits, bet totals, jackpot and
 * pending prize are written to Database and PlayerPrefs as they change.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;
using UnityEngine;
using System.Globalization;

using System.Collections;

using BestHTTP;
using Leguar.TotalJSON;
public partial class Plus3Main : MonoBehaviour
{
    public GameObject CurtainMagicBall;
    public GameObject sMagicBall;
    public GameObject[] btFechaCartela; 
    public MagicBallPlus3 magicBall;

    [Header("Magic Ball")]
    public bool magicBallEnabled = true;
    /// <summary>
    /// TentaMagicBall gives up when Random.value is above this chance (clamped again to 0..1 at
    /// use), so 0.1 triggers on roughly one eligible ball in ten.
    /// </summary>
    [Range(0f, 1f)]
    public float magicBallChancePerEligibleDraw = 0.1f;
    /// <summary>
    /// Compared with magicBallsNoJogo, which Sorteia zeroes at the start of every round, so the cap
    /// applies per round.
    /// </summary>
    public int magicBallMaxPerGame = 1;
    /// <summary>
    /// Balls whose index is below this value are never eligible; with 8, the ninth ball (index 8)
    /// is the first that can become a Magic Ball.
    /// </summary>
    [Range(0, 39)]
    public int magicBallStartDrawIndex = 8;
    /// <summary>
    /// Seconds before a pending Magic Ball is resolved automatically. Outside autoplay it is
    /// tripled, so 7 becomes 21 s, and the window is closed by force 5 s after that.
    /// </summary>
    public float magicBallSelectionTimeout = 7f;
    /// <summary>
    /// Handed unchanged to raffleSystem.ApplyMagicChoice whenever the player picks a Magic Ball
    /// number.
    /// </summary>
    public int magicBallBusinessWindow = 40;

    [Header("Payout")]
    public float payoutTargetRtp = 0.70f;
    public int payoutReportIntervalGames = 50;

    [Header("Frequencia dos premios (1 em quantas rodadas, com 4 cartelas)")]
    public int umEmQuantasCruz = 70;
    public int umEmQuantasTriangulo = 100;
    public int umEmQuantasQuadrado = 200;
    public int umEmQuantasLetra = 450;
    public int umEmQuantasMW = 1600;
    public int umEmQuantasDuploTriangulo = 9000;
    public int umEmQuantasPerimetro = 9000;
    public int umEmQuantasBingo = 60000;

    public GameObject MagicBallMarker;
    public Button btnBetMinus;
    public Button btnSpeed;
    public Image speedBar;
    public Sprite[] speedSprites;
    public AudioSource sndAbreCartela;
    public AudioSource sndFechaCartela;
    public GameObject bola1;
    public Transform[] stpos;
    public Transform[] destinyPos;
    public LottoSeq Lotto;
    public GameObject pixButton;
    public AudioSource sndCancelaExtra;
    public AudioSource sndNocredit;
    public GameObject[] tampas;
    public UnityEngine.UI.Text txtMsg;
    public UnityEngine.UI.Button[] cartelaToglle;
    public AudioSource sndTrigger;
    public AudioSource sndTriggerExtra;
    public GameObject TampaExtra;
    public Transform[] fimExtra;
    public Toggle tMenu;
    public GameObject pnAuto;
    public GameObject pnExtra;
    public UnityEngine.GameObject autoSet;
    public GameObject helpScr;
    public Text txtID;
    public Text pgtDisp;
    public SubmitInputField pgPass;
    /// <summary>
    /// Counts calls to showPass; the third call opens the password field and the count starts
    /// again.
    /// </summary>
    int passTaps;


    /// <summary>
    /// Turns every button in btnsMenus on or off together; BloqueiaBotoes and LiberaBotoes call it.
    /// </summary>
    private void SetMenusInteractable(bool a) {
        foreach (Button z in this.btnsMenus) {
            z.interactable = a;
        }
    }

    /// <summary>
    /// Opens the manual-withdrawal password field on the third tap. The field is cleared first so
    /// that no old text is submitted.
    /// </summary>
    public void showPass() {
        this.passTaps++;
        if (this.passTaps > 2) {
            this.pgPass.text = string.Empty;
            this.pgPass.gameObject.SetActive(true);
            this.passTaps = 0;
        }
    }

    /// <summary>
    /// Accepts the password only while the payment screen is up (sPgt) and the text equals the
    /// stored pgtPass preference or its default. RetirarPagamento then takes its second branch
    /// because sPgt is true, cashing out.
    /// </summary>
    public void pagamentoManual() {
        if (this.sPgt && this.pgPass.text == PlayerPrefs.GetString("pgtPass", "1234")) { // senha de retirada manual definida
            GlobalDatabase.MarcaOrigemSaida("senha");
            this.pgPass.text = string.Empty;
            this.pgPass.gameObject.SetActive(false);
            this.passTaps = 0;
            this.RetirarPagamento();
        }
    }
    public Animator autoAnim;
    public GameObject btnJoga;
    public GameObject btnTurbo;
    public GameObject btnAposta;
    public GameObject btnTroca;
    public GameObject btnAuto;
    public GameObject btnMenu;
    public GameObject pgtScreen;
    public Text pgtCredito;
    public Text pgtDinheiro;
    /// <summary>
    /// True while the payment screen is shown; joga, the keyboard handlers and dAuto all stop early
    /// while it is set.
    /// </summary>
    public bool sPgt;
    ServerGame server;
    /// <summary>
    /// Culture for currency text. Start replaces it from the saved country, and valorFormatado
    /// overwrites it again on every call.
    /// </summary>
    public System.Globalization.CultureInfo ci = CultureInfo.CreateSpecificCulture("PT-BR");
    public string pais;
    /// <summary>
    /// Clicks on the payment button. pagamentoClick opens the cash-out after three, and joga,
    /// btTurbo and the payment handlers put it back to zero.
    /// </summary>
    public int cliques;
    /// <summary>
    /// Set when extras are cancelled or a prize is fast-paid. It makes CompraExtra, showFila and
    /// Avanca do nothing until reset clears it.
    /// </summary>
    public bool anular;
    public Text txtAcumulado;
    public GameObject tampaAcumulado;
    /// <summary>
    /// Sum of posPremio over the four cards, refreshed by each Apura.
    /// </summary>
    int premiosPossiveis;
    public AudioSource sndFilar;
    public GameObject Filar;
    public Animator filaAni;
    int filaPasso;
    /// <summary>
    /// True while a suspense extra ball is pending. Dispara clears it when the big ball finishes
    /// its run, and joga is ignored meanwhile.
    /// </summary>
    bool filando;
    /// <summary>
    /// Eleven slots: indexes 0..9 follow extraIndex, and slot 10 is marked by the exactly-40-balls
    /// branch of showFila. reset replaces the array.
    /// </summary>
    private bool[] extrasUsadas = new bool[11];
    bool podeFilar = true;
    /// <summary>
    /// Number of open cards, 1 to 4. It multiplies the per-card bet in AtualizaAposta and scales
    /// the prize rates in umemq.
    /// </summary>
    int cartelasAbertas = 4;
    public AudioSource sndPGContinua;
    /// <summary>
    /// Base prize per pattern for a bet of 1. The prize labels show each entry multiplied by
    /// aposta.
    /// </summary>
    private int[] premios = Plus3Math.Premios;
    public GameObject fundoExtra;
    public Text txtGanho;
    public Text txtEprice;
    public Text txtTurbo;
    public Text txtJoga;
    public Text txtAuto;
    public Text txtAposta;
    public Text txtCreditos;

    public AudioSource sndAbreExtra;
    public AudioSource sndIniPg;
    public Text[] txtPremios;

    public GameObject Bolao;
    public Text txtBolas;
    /// <summary>
    /// speed and speedFactor change together in setSpeed: 1 with 1, 2 with 5, 3 with 9. A ball
    /// flies in 1/speedFactor seconds, so 0.2 s at the default speed.
    /// </summary>
    private int speed = 2;
    bool podeComprarExtra;
    bool comprandoExtra;
    bool turbo;
    bool extraGratis;
    int extraGratisIndex;
    /// <summary>
    /// Credits in game units. GetDbValues divides the stored amount by variaveis.CurrentGameCoin,
    /// and SetCredito is always given the coin to convert back.
    /// </summary>
    private int creditos;
    /// <summary>
    /// Price of the next extra ball, rewritten on every PrecoExtra call, which Update makes each
    /// frame while extras are on sale.
    /// </summary>
    private int Price;
    int speedFactor = 5;
    int apostaTotal;
    /// <summary>
    /// Prize of the current round in credits. SetPremio and ZeraPremio write it to PlayerPrefs on
    /// every change, so a restart can find it.
    /// </summary>
    int premio;
    bool autoPlay;
    private Database dbase;
    /// <summary>
    /// Jackpot in the database's base units (valorFormatado divides by 100 for most currencies). It
    /// is capped at dbase.acum6max in SetAcumulado.
    /// </summary>
    double acumulado;
    /// <summary>
    /// creditTicks is a countdown that poeCredito restarts on every insertion. creditoPendente
    /// collects the inserted amounts until FixEntrada commits them.
    /// </summary>
    int creditTicks;
    double acumuladoPorcento;
    double creditoPendente;
    bool pagando;
    /// <summary>
    /// Per-card bet. setAposta and setApostaMinus cycle it through 1..10, 15 and 20.
    /// </summary>
    private int aposta =1;
    public GameObject anic;
    private GameObject clone;
    /// <summary>
    /// Ball numbers by draw index: 0..29 are the main draw and later slots hold extras. StartRaffle
    /// and GetAllRaffledNumbers replace the whole array with the engine's list.
    /// </summary>
    private int[] bolas = new int[60];
    /// <summary>
    /// The numbers 1..90, set up in Start and shuffled in place by GeraCartelas to deal the cards.
    /// </summary>
    private int[] numeros = new int[90];
    /// <summary>
    /// bolasSorteadas counts balls shown this round, and Apura opens the extra phase when it is
    /// exactly 30. bolaAtual is the index into bolas.
    /// </summary>
    private int bolasSorteadas;
    int bolaAtual;
    int extraIndex;
    bool cartela1Aberta = true;
    bool cartela2Aberta = true;
    bool cartela3Aberta = true;
    bool cartela4Aberta = true;
    /// <summary>
    /// podeIniciar and ocioso are both true only between rounds. joga needs both, plus bolaAtual 0,
    /// to start a draw.
    /// </summary>
    bool podeIniciar = true;
    bool ocioso = true;
    bool temExtra;
    bool temPremio;
    bool rodadaTerminada;
    public GameObject Cartela1;
    public GameObject Cartela2;
    public GameObject Cartela3;
    public GameObject Cartela4;
    public CartelaPlus3 Cartela1_s;
    public CartelaPlus3 Cartela2_s;
    public CartelaPlus3 Cartela3_s;
    public CartelaPlus3 Cartela4_s;
    public List<List<int>> cards = new List<List<int>>();
    public Plus3RaffleSystem raffleSystem;

    /// <summary>
    /// Set once GeraCartelas has dealt and registered the cards. Bet, play, auto and renumber
    /// inputs are ignored until then.
    /// </summary>
    bool pronto;
    /// <summary>
    /// Debounce for autoplay and extra purchases: doDelay clears it and timer sets it again about
    /// one second later.
    /// </summary>
    bool delayLivre = true;
    bool emRodada = false;
    int delayTicks;
    /// <summary>
    /// True while a Magic Ball waits for a pick. OnMagicBallRevealed and LimpaMagicBall clear it,
    /// and both waiting loops poll it.
    /// </summary>
    bool magicBallAguardando;
    /// <summary>
    /// Draw index of the pending Magic Ball, or -1 when none is pending.
    /// </summary>
    int magicBallIndex = -1;
    /// <summary>
    /// Numbers the engine allows for the pending Magic Ball. TrySelectMagicBallByNumber accepts
    /// only these.
    /// </summary>
    List<int> magicBallCandidatos = new List<int>();
    int magicBallsNoJogo;

    /// <summary>
    /// True while a Magic Ball is on screen. compraNumerada, joga and Avanca refuse extra actions
    /// meanwhile.
    /// </summary>
    bool emMagicBall;

    public Button[] btnsMenus;

    /// <summary>
    /// Result of the tipo 0 request in EnviaCobranca; true only when the server replied with
    /// success 1 and the message "Descreditado".
    /// </summary>
    bool descreditado;

    /// <summary>
    /// True while EnviaCobranca runs. pagamentoClick ignores clicks meanwhile.
    /// </summary>
    bool cobrando;
    public Button[] btns;
    /// <summary>
    /// Set by initButtons one second after OnEnable disabled the btns array.
    /// </summary>
    bool botoesProntos;
    private int[] numerosCartela1 = new int[15];

    int[] numerosCartela2 = new int[15];

    int[] numerosCartela3 = new int[15];

    int[] numerosCartela4 = new int[15];

    /// <summary>
    /// Starts true and is cleared when Sorteia gets a new ball list. FechaRodada sets it again, so
    /// each round is reported to the engine at most once.
    /// </summary>
    bool rodadaFechada = true;

    /// <summary>
    /// One entry per extra-ball flap. A false entry means its curtain has dropped. ProximaTampa
    /// returns the first true index, and reset makes all eleven true again.
    /// </summary>
    bool[] tampaLivre = new bool[] { true, true, true, true, true, true, true, true, true, true, true };

    /// <summary>
    /// Flap used by the latest extra purchase. During a suspense ball only a click on this flap
    /// advances it.
    /// </summary>
    int ultimaTampa = -1;

    /// <summary>
    /// Every ball object spawned this round; reset destroys them all.
    /// </summary>
    List<GameObject> bolasNaTela = new List<GameObject>();

    UnityEngine.Color32 corBolaCancelada = new Color32(48, 48, 48, 255);
    /// <summary>
    /// Next start point in stpos. It wraps to 0 after the last entry and goes back to 0 on reset.
    /// </summary>
    int posIndex;
    /// <summary>
    /// logPendente is set when a round starts and cleared by the first bingo-log send. logEnviado
    /// marks that the send happened, so reset, fastPay and PagaPremio do not send twice.
    /// </summary>
    bool logPendente;
    Coroutine pagamentoRotina;
    bool filaRevelada;
    /// <summary>
    /// Stops joga from scheduling reset more than once before it runs.
    /// </summary>
    bool resetAgendado;
    /// <summary>
    /// True from joga's start of Sorteia until the end of Sorteia. A second start is refused
    /// meanwhile, and EncerraPagamento waits for it to clear.
    /// </summary>
    bool sorteando;
    bool consultandoServidor;
    /// <summary>
    /// Held states of Y and N. LeTeclado opens Menu when both are down at once.
    /// </summary>
    bool teclaYPressionada;
    bool teclaNPressionada;
    int teclaCredito;
    bool pagamentoSolicitado;
    /// <summary>
    /// Extras that autoplay should buy per round, taken from the AutoSet dialog.
    /// </summary>
    int extrasAuto;
    bool logEnviado;
    /// <summary>
    /// Re-entry guard so that two PagaPremio coroutines never count the same prize twice.
    /// </summary>
    bool pagandoPremio;
    /// <summary>
    /// Scratch copy of the four open flags used by fechaCartela.
    /// </summary>
    bool[] estadoCartelas = new bool[] { true, true, true, true };

    /// <summary>
    /// PlayerPrefs keys for the engine's lifetime bet and payout totals.
    /// </summary>
    const string PrefApostado = "p3_rtp_apostado";
    const string PrefPremiado = "p3_rtp_premiado";
    /// <summary>
    /// Loads the stored totals into the engine. Start calls it, and so does every Sorteia, before
    /// the economy is configured.
    /// </summary>
    void CarregaTotais() {
        if (this.raffleSystem == null) {
            return;
        }
        this.raffleSystem.SyncPersistentTotals(PlayerPrefs.GetInt(PrefApostado, 0), PlayerPrefs.GetInt(PrefPremiado, 0));
    }
    void SalvaTotais() {
        if (this.raffleSystem == null) {
            return;
        }
        // PlayerPrefs holds only ints, so the engine totals are capped with Mathf.Min before the
        // cast.
        PlayerPrefs.SetInt(PrefApostado, (int)Mathf.Min((float)this.raffleSystem.TelemetryTotalBid, 2147483647f));
        PlayerPrefs.SetInt(PrefPremiado, (int)Mathf.Min((float)this.raffleSystem.TelemetryTotalGain, 2147483647f));
        PlayerPrefs.Save();
    }
    bool primeiroReset = true;
    /// <summary>
    /// Reports prize a to the engine once per round. rodadaFechada is set before the call, so a
    /// failing FinishGame is logged and never retried for that round.
    /// </summary>
    void FechaRodada(int a) {
        if (this.rodadaFechada || this.raffleSystem == null) {
            return;
        }
        this.rodadaFechada = true;
        try {
            // Persisting right after FinishGame keeps the stored totals in step with what the
            // engine has just counted.
            this.raffleSystem.FinishGame(a);
            this.SalvaTotais();
            // Bingo forçado pelo destrava 6 já saiu: rearma o acumulado.
            if (this.raffleSystem.BingoForcado) {
                this.raffleSystem.PararDeForcarBingo();
                TravaBonus.RearmarAcumulado(this.dbase, GlobalDatabase.Instance.DeviceID);
            }
        } catch (Exception e) {
            Debug.LogWarning("Plus3: fechamento da rodada no motor falhou: " + e.Message);
        }
    }
    /// <summary>
    /// The bid is registered before the draw, so the engine can take the extra's price into account
    /// when it picks the number.
    /// </summary>
    int SorteiaExtra(int a) {
        this.raffleSystem.AddExtraBid(a);
        return this.raffleSystem.RaffleExtra(a);
    }

    /// <summary>
    /// Reports a withdrawal to the server: tipo 0 when the payment screen opens, tipo 1 after the
    /// cash-out. A tipo 1 reply that is not success 1 with "Cobrado" starts a new request at once.
    /// A missing response or unparsable body ends with descreditado false and no retry.
    /// </summary>
    IEnumerator EnviaCobranca(int tipo)
    {
        print("sendcobrar " + tipo);
        this.cobrando = true;
        if (tipo == 0) {
            this.descreditado = false;
        }
        // The query carries only the device ID and tipo.
        string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID.ToString() + "&tipo=" + tipo.ToString();
        HTTPRequest request = new HTTPRequest(new Uri(url));
        yield return request.Send();
        if (request.Response != null) {
            JSON json = null;
            // Parse errors are swallowed so that the null check below handles them.
            try { json = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
            if (json == null) {
                this.descreditado = false;
                this.cobrando = false;
                yield break;
            }
            // For tipo 0 the flag becomes true only on success 1 together with the exact message
            // "Descreditado"; anything else leaves it false.
            if (tipo == 0) {
                if (json.ContainsKey("success")) {
                    this.descreditado = json.GetInt("success") == 1 && json.GetString("msg") == "Descreditado";
                } else {
                    this.descreditado = false;
                }
            } else if (json.ContainsKey("success")) {
                if (json.GetInt("success") == 1 && json.GetString("msg") == "Cobrado") {
                    this.descreditado = false;
                } else {
                    StartCoroutine(EnviaCobranca(tipo));
                }
            } else {
                StartCoroutine(EnviaCobranca(tipo));
            }
        } else {
            this.descreditado = false;
        }
        // Cleared even when a retry was just started; the retry sets it again at its own start.
        this.cobrando = false;
    }

    /// <summary>
    /// Raises the per-card bet between rounds: 1 to 10 step by one, then 15, 20 and back to 1, so
    /// 10 becomes 15, 15 becomes 20 and 20 becomes 1.
    /// </summary>
    public void setAposta()
    {
        server.resetActivity();
        if (!pronto) {
            return;
        }
        if (!ocioso) {
            return;
        }

        if (aposta < 10) {
            aposta++;
        } else if (aposta == 10) {
            aposta = 15;
        } else if (aposta == 15) {
            aposta = 20;
        }else{
            aposta = 1;
        }

        // Every card view gets the new bet, open or closed.
        Cartela1_s.setAposta(aposta);
        Cartela2_s.setAposta(aposta);
        Cartela3_s.setAposta(aposta);
        Cartela4_s.setAposta(aposta);

        // Labels show base prize times bet, so a base of 5 at bet 3 reads 15.
        for(int i = 0; i < txtPremios.Length; i++) {
            int x = premios[i] * aposta;
            txtPremios[i].text = x.ToString();
        }
        this.AtualizaAposta();
    }
    
    /// <summary>
    /// Lowers the per-card bet along the same cycle in reverse. From 1 it wraps to 20, and 15 and
    /// 20 step down to 10 and 15.
    /// </summary>
    public void setApostaMinus()
    {
        server.resetActivity();
        if (!pronto) {
            return;
        }
        if (!ocioso) {
            return;
        }

        if (aposta > 1 && aposta <= 10) {
            aposta--;
        }else if (aposta == 15)
        {
            aposta = 10;
        }else if (aposta == 20)
        {
            aposta = 15;
        } else {
            aposta = 20;
        }

        Cartela1_s.setAposta(aposta);
        Cartela2_s.setAposta(aposta);
        Cartela3_s.setAposta(aposta);
        Cartela4_s.setAposta(aposta);

         for(int i = 0; i < txtPremios.Length; i++) {
            int x = premios[i] * aposta;
            txtPremios[i].text = x.ToString();
        }
        this.AtualizaAposta();
    }

    /// <summary>
    /// Recomputes the total bet as per-card bet times open cards (3 × 4 = 12). The jackpot is
    /// enabled only with all four cards open and a bet above 2, so 3 × 4 qualifies but 2 × 4 and 3
    /// × 3 do not.
    /// </summary>
    private void AtualizaAposta() {
        apostaTotal = aposta * cartelasAbertas;
        txtAposta.text = apostaTotal.ToString();
        if(cartelasAbertas == 4 && aposta > 2)
        {
            tampaAcumulado.SetActive(false);
            // Sorteia reads AccumulatedActive to decide whether a pending forced-bingo request can
            // fire.
            this.raffleSystem.AccumulatedActive = true;
            Cartela1_s.desativaAcumulado(true);
            Cartela2_s.desativaAcumulado(true);
            Cartela3_s.desativaAcumulado(true);
            Cartela4_s.desativaAcumulado(true);
        }else
        {
            tampaAcumulado.SetActive(true);
            this.raffleSystem.AccumulatedActive = false;
            Cartela1_s.desativaAcumulado(false);
            Cartela2_s.desativaAcumulado(false);
            Cartela3_s.desativaAcumulado(false);
            Cartela4_s.desativaAcumulado(false);
        }
    }
    /// <summary>
    /// First free flap in index order, or -1 when all eleven are down.
    /// </summary>
    private int ProximaTampa() {
        for (int i = 0; i < tampaLivre.Length; i++) {
            if (tampaLivre[i]) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Handles a click on extra-ball flap a. During suspense only the last-used flap acts, and it
    /// advances the suspense. Otherwise a free flap buys an extra while the extra phase is on.
    /// Every click is ignored while a Magic Ball is up.
    /// </summary>
    public void compraNumerada(int a)
    {
        if (emMagicBall) {
            Debug.LogError("Magic");
            return;
        }

        if (filando && a == ultimaTampa) {
            StartCoroutine(Fila());
            return;
        }

        // && binds tighter than ||, so this reads "no extra phase, or suspense running on another
        // flap".
        if (!temExtra || filando && a != ultimaTampa) {
            return;
        }
        if (tampaLivre[a]) {
            StartCoroutine(CompraExtra(a));
        }
    }

    /// <summary>
    /// Sells one extra ball into flap a. The price is checked against credits plus the pending
    /// prize. A shortfall shows the no-credit message for a second and reopens the sale without
    /// charging.
    /// </summary>
    IEnumerator CompraExtra(int a) {
        if (anular) {
            yield break;
        }
        PrecoExtra();
        // Writing the prize back first keeps the stored value equal to the field before it is
        // partly spent below.
        this.SetPremio(this.premio);
        if (this.creditos + this.premio < this.Price) {
            this.txtMsg.text = Idioma.Get("NoCredits");
            this.sndNocredit.Play();
            this.podeComprarExtra = false;
            yield return new WaitForSeconds(1f);
            this.comprandoExtra = false;
            this.txtMsg.text = Idioma.Get("ExtraBall") + ": " + Price.ToString();
            this.podeComprarExtra = true;
            this.TampaExtra.SetActive(true);
            yield break;
        }

        // Extras can be bought up to index 40.
        if (creditos + premio >= Price && bolaAtual <= 40) {
            ultimaTampa = a;
            podeComprarExtra = false;
            // The pending prize is spent first and credits cover the rest: with Price 12 and
            // premio 5, premio drops to 0 and creditos by 7.
            int usePremio = Math.Min(Price, premio);
            premio -= usePremio;
            creditos -= Price - usePremio;
            // The extra's price counts toward the jackpot share and, times the coin, toward the
            // database's total bet, just like the main bet in joga.
            SetAcumulado(Price);
            dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
            SetDbValues();
            // The engine's number goes into the current slot. Flipping the flap's entry in
            // tampaLivre right after keeps ProximaTampa from offering it again.
            bolas[bolaAtual] = SorteiaExtra(Price);
            tampaLivre[a] = false; //derruba a cortina da tampa
            sndTriggerExtra.Play();
            anic.SetActive(false);
            txtEprice.text = string.Empty;
            podeComprarExtra = false;
            TampaExtra.SetActive(false);
            // The bought ball itself can become a Magic Ball. The picker and its marker are then
            // placed at the flap that was clicked.
            if (TentaMagicBall(bolaAtual)) {
                sMagicBall.transform.position = fimExtra[a].position;
                MagicBallMarker.transform.position = fimExtra[a].position;
                magicBall.InitMagic();
                float ebStart = Time.time;
                emMagicBall = true;
                bool ebForcedPick = false;
                if (cartela1Aberta) {
                    Cartela1_s.BestMagic();
                }
                if (cartela2Aberta) {
                    Cartela2_s.BestMagic();
                }
                if (cartela3Aberta) {
                    Cartela3_s.BestMagic();
                }
                if (cartela4Aberta) {
                    Cartela4_s.BestMagic();
                }

                CurtainMagicBall.SetActive(true);
                MostraFechaCartela(false);
                // The timeout clock started before this fixed wait, so the wait counts toward the
                // selection time.
                yield return new WaitForSeconds(2.98f); // tempo do efeito da caixa comecar
                // Autoplay gets the plain timeout and a manual player three times as long, e.g. 7
                // s against 21 s.
                float ebTimeout = autoPlay ? magicBallSelectionTimeout : magicBallSelectionTimeout * 3f;
                while (magicBallAguardando) {
                    // Hard cap: 5 s after the timeout the window is closed even though no reveal
                    // arrived, and the engine's own number stands.
                    if (Time.time - ebStart > ebTimeout + 5f) {
                        // nada respondeu: fecha a janela e segue com a bola que o motor sorteou.
                        Debug.LogWarning("Plus3: Magic Ball da extra nao respondeu ao Reveal - janela fechada na marra");
                        LimpaMagicBall();
                        if (this.magicBall != null) {
                            this.magicBall.gameObject.SetActive(false);
                        }
                        break;
                    }
                    // At the timeout the best Magic Ball choice of each open card is gathered and
                    // sorted by creditos, highest first. The top number is tried through
                    // TrySelectMagicBallByNumber, and if the engine rejects it or no card offers
                    // one, the drawn number is revealed.
                    if (Time.time - ebStart > ebTimeout && !ebForcedPick) {
                        // tempo esgotado: escolhe a bola que mais paga nas cartelas abertas
                        ebForcedPick = true;
                        List<MeladoP3> candidatos = new List<MeladoP3>();
                        if (cartela1Aberta) {
                            MeladoP3 rosquinha = Cartela1_s.BestMagic();
                            if (rosquinha != null) candidatos.Add(rosquinha);
                        }
                        if (cartela2Aberta) {
                            MeladoP3 yakissoba = Cartela2_s.BestMagic();
                            if (yakissoba != null) candidatos.Add(yakissoba);
                        }
                        if (cartela3Aberta) {
                            MeladoP3 kebab = Cartela3_s.BestMagic();
                            if (kebab != null) candidatos.Add(kebab);
                        }
                        if (cartela4Aberta) {
                            MeladoP3 taco = Cartela4_s.BestMagic();
                            if (taco != null) candidatos.Add(taco);
                        }
                        List<MeladoP3> bagulho = candidatos
                            .OrderByDescending(delivery => delivery.creditos)
                            .ToList();
                        if (bagulho.Count > 0) {
                            if (TrySelectMagicBallByNumber(bagulho[0].numero)) {
                                Debug.LogError("Magic Ball auto-selected number " + bagulho[0].numero + " after timeout.");
                            } else {
                                RevelaMagicBall(bolas[bolaAtual]);
                                Debug.LogError("Magic Ball auto-selected number " + bolas[bolaAtual] + " after timeout.");
                            }
                        } else {
                            RevelaMagicBall(bolas[bolaAtual]);
                            Debug.LogError("Magic Ball auto-selected number " + bolas[bolaAtual] + " after timeout.");
                        }
                        // Gives the reveal animation 0.3 s before polling again. The loop still
                        // runs until OnMagicBallRevealed clears magicBallAguardando or the hard
                        // cap hits.
                        yield return new WaitForSeconds(0.3f);
                    }

                    yield return null;
                }
                MostraFechaCartela(true);
            }
            // From here the extra is shown and scored whether or not a Magic Ball happened;
            // bolas[bolaAtual] already holds the final number.
            LogJogada.instance.addExtra(bolaAtual, bolas[bolaAtual], Price);
            this.Bolao.SetActive(true);
            this.Bolao.GetComponent<BigBallPlus3>().SetBall(bolas[bolaAtual]);
            this.extrasUsadas[this.extraIndex] = true;
            // The ball is created directly at the flap. posIndex still advances, so the next
            // main-area ball starts at the following stpos entry.
            clone = GameObject.Instantiate(bola1, fimExtra[a].position, stpos[posIndex].rotation, fimExtra[a].parent);
            BallPlus3 smb = clone.GetComponent<BallPlus3>();
            if (posIndex < stpos.Length-1) {
                posIndex++;
            }else {
                posIndex = 0;
            }
            bolasNaTela.Add(clone);
            clone.tag = "clone";
            smb.SetBall(bolas[bolaAtual]);
            // Only open cards are marked; closed cards never see extra numbers.
            if (cartela1Aberta) {
                Cartela1_s.check(bolas[bolaAtual]);
            }
            if (cartela2Aberta) {
                Cartela2_s.check(bolas[bolaAtual]);
            }
            if (cartela3Aberta) {
                Cartela3_s.check(bolas[bolaAtual]);
            }
            if (cartela4Aberta) {
                Cartela4_s.check(bolas[bolaAtual]);
            }
            // bolaAtual, bolasSorteadas and extraIndex all advance by one per extra bought here.
            bolaAtual++;
            this.bolasSorteadas++;
            this.extraIndex++;
            // After a Magic Ball the 0.5 s pause is skipped and the marker stays visible on the
            // ball.
            if (!emMagicBall) {
                yield return new WaitForSeconds(0.5f);
            } else {
                this.MagicBallMarker.SetActive(true);
            }
            comprandoExtra = false;
            this.podeComprarExtra = true;
            this.Bolao.SetActive(false);
            this.anic.SetActive(true);
            // Apura re-sums the prize and decides whether further extras are still on sale.
            this.Apura();
            // At index 40 the extra phase ends and the buttons go back to their plain labels.
            if (bolaAtual == 40) {
                temExtra = false;
                pnExtra.SetActive(temExtra);
                txtEprice.text = string.Empty;
                TampaExtra.SetActive(false);
                txtTurbo.text = "Turbo";
                txtMsg.text = Idioma.Get("PressPlay");
                this.podeComprarExtra = false;
            }
        }

        // Reached on the purchase path and also when the bolaAtual limit above failed; the
        // no-credit path has already returned.
        emMagicBall = false;
    }

    /// <summary>
    /// Suspense-extra purchase. When a card is in its filar state and no suspense runs, the ball is
    /// drawn into the next slot and the suspense animation starts. Otherwise, below index 40 a
    /// normal extra flies to the next free flap, and at exactly 40 a suspense ball is drawn and
    /// slot 10 is marked.
    /// </summary>
    IEnumerator showFila()
    {
        if (anular) {
            yield break;
        }
        // Same shortfall handling as CompraExtra: a message for one second, then the sale reopens,
        // and nothing is charged.
        PrecoExtra();
        this.SetPremio(this.premio);
        if (this.creditos + this.premio < this.Price) {
            this.txtMsg.text = Idioma.Get("NoCredits");
            this.sndNocredit.Play();
            this.podeComprarExtra = false;
            yield return new WaitForSeconds(1f);
            this.comprandoExtra = false;
            this.txtMsg.text = Idioma.Get("ExtraBall") + ": " + Price.ToString();
            this.podeComprarExtra = true;
            yield break;
        }
        TampaExtra.SetActive(false);
        if (AlgumaFilando() && !filando) {
            int usePremio = Math.Min(Price, premio);
            premio -= usePremio;
            creditos -= Price - usePremio;
            SetAcumulado(Price);
            dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
            SetDbValues();
            // bolaAtual is advanced before the draw, so the suspense ball takes the slot after the
            // current one. Dispara later launches bolas[bolaAtual] without advancing it again.
            bolaAtual++;
            bolas[bolaAtual] = SorteiaExtra(Price);
            bolasSorteadas++;
            Filar.SetActive(true);
            filaPasso = 0;
            filaAni.Play("filar_1", 0);
            podeComprarExtra = false;
            this.Bolao.SetActive(true);
            this.Bolao.GetComponent<BigBallPlus3>().SetBall(this.bolas[bolaAtual]);
            txtMsg.text = Idioma.Get("GoodLuck");
            comprandoExtra = false;
            filando = true;
            this.filaRevelada = false;
            LogJogada.instance.addExtra(bolaAtual, bolas[bolaAtual], Price);
        } else {
            // A card still in filar state while suspense already runs blocks any further purchase.
            if (AlgumaFilando()) {
                yield break;
            }
            //só joga com crédito
            if (creditos + premio >= Price && bolaAtual < 40 && !this.AlgumaFilando()) {
                podeComprarExtra = false;
                TampaExtra.SetActive(false);
                int usePremio = Math.Min(Price, premio);
                premio -= usePremio;
                creditos -= Price - usePremio;
                SetAcumulado(Price);
                dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
                SetDbValues();
                bolas[bolaAtual] = SorteiaExtra(Price);
                LogJogada.instance.addExtra(bolaAtual, bolas[bolaAtual], Price);
                int nball = bolas[bolaAtual];
                // The flap is claimed before the ball is spawned, so the ball's destination and
                // the curtain drop refer to the same index.
                int xx = ProximaTampa();
                ultimaTampa = xx;
                tampaLivre[xx] = false;
                clone = GameObject.Instantiate(bola1, stpos[posIndex].position, stpos[posIndex].rotation, stpos[posIndex].parent);
                if (posIndex < stpos.Length - 1) {
                    posIndex++;
                }else {
                    posIndex = 0;
                }
                // Reads the start point after posIndex has advanced. If its height differs from
                // the flap's, the new ball is moved to the flap's height before it flies there
                // over 0.2 s.
                Vector3 current = new Vector3(stpos[posIndex].position.x, stpos[posIndex].position.y, stpos[posIndex].position.z);
                if (current.y != fimExtra[xx].position.y) {
                    clone.transform.position = new Vector3(clone.transform.position.x, fimExtra[xx].position.y, clone.transform.position.z);
                }
                sndTriggerExtra.Play();
                bolasNaTela.Add(clone);
                clone.tag = "clone";
                anic.SetActive(false);
                txtEprice.text = string.Empty;
                podeComprarExtra = false;
                this.Bolao.SetActive(true);
                this.Bolao.GetComponent<BigBallPlus3>().SetBall(this.bolas[bolaAtual]);
                BallPlus3 smb = clone.GetComponent<BallPlus3>();
                this.extrasUsadas[this.extraIndex] = true;
                smb.SetBall(nball);
                smb.doMove(fimExtra[xx].position, 0.2f);
                if (cartela1Aberta) {
                    Cartela1_s.check(bolas[bolaAtual]);
                }
                if (cartela2Aberta) {
                    Cartela2_s.check(bolas[bolaAtual]);
                }
                if (cartela3Aberta) {
                    Cartela3_s.check(bolas[bolaAtual]);
                }
                if (cartela4Aberta) {
                    Cartela4_s.check(bolas[bolaAtual]);
                }
                // The ball counter turns red here, marking that extras are in play; reset sets it
                // back to green with "0".
                bolaAtual++;
                bolasSorteadas++;
                txtBolas.color = UnityEngine.Color.red;
                txtBolas.text = bolaAtual.ToString();
                this.extraIndex++;
                yield return new WaitForSeconds(0.5f);
                comprandoExtra = false;
                podeComprarExtra = true;
                TampaExtra.SetActive(true);
                this.Bolao.SetActive(false);
                anic.SetActive(true);
                Apura();
            } else {
                // Exactly at index 40 the last extra can only be a suspense ball, recorded in
                // extrasUsadas slot 10 rather than at extraIndex.
                if (creditos + premio >= Price && bolaAtual == 40 && !filando) {
                    int usePremio = Math.Min(Price, premio);
                    premio -= usePremio;
                    creditos -= Price - usePremio;
                    SetAcumulado(Price);
                    dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
                    SetDbValues();
                    bolaAtual++;
                    bolas[bolaAtual] = SorteiaExtra(Price);
                    bolasSorteadas++;
                    Filar.SetActive(true);
                    this.filando = true;
                    podeComprarExtra = false;
                    this.filaRevelada = false;
                    this.Bolao.SetActive(true);
                    this.Bolao.GetComponent<BigBallPlus3>().SetBall(this.bolas[bolaAtual]);
                    txtMsg.text = Idioma.Get("GoodLuck");
                    filaPasso = 0;
                    filaAni.Play("filar_1", 0);
                    comprandoExtra = false;
                    this.extrasUsadas[10] = true;
                } else {
                    if (creditos + premio >= Price && bolaAtual < 40 && !filando && this.AlgumaFilando()) {
                        int usePremio = Math.Min(Price, premio);
                        premio -= usePremio;
                        creditos -= Price - usePremio;
                        dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
                        SetAcumulado(Price);
                        SetDbValues();
                        bolaAtual++;
                        bolas[bolaAtual] = SorteiaExtra(Price);
                        bolasSorteadas++;
                        Filar.SetActive(true);
                        this.filando = true;
                        podeComprarExtra = false;
                        this.filaRevelada = false;
                        this.Bolao.SetActive(true);
                        this.Bolao.GetComponent<BigBallPlus3>().SetBall(this.bolas[bolaAtual]);
                        txtMsg.text = Idioma.Get("GoodLuck");
                        filaPasso = 0;
                        filaAni.Play("fila_1", 0);
                        comprandoExtra = false;
                        this.extrasUsadas[this.extraIndex] = true;
                        this.extraIndex++;
                    }
                }
            }
            // Once index 40 is reached, the extra panel and price label close and no more extras
            // are sold.
            if (bolaAtual == 40) {
                temExtra = false;
                pnExtra.SetActive(temExtra);
                txtTurbo.text = "Turbo";
                txtEprice.text = string.Empty;
                TampaExtra.SetActive(false);
                txtMsg.text = Idioma.Get("PressPlay");
                podeComprarExtra = false;
            }
        }
    }

    /// <summary>
    /// Spawns the next main-draw ball at the current start point and flies it to its board slot:
    /// 0.008 s in turbo, else 1/speedFactor (0.2 s at speed 2). With a true it also places the
    /// Magic Ball marker on the slot.
    /// </summary>
    private void LancaBola(bool a)
    {
        int numero = bolas[bolaAtual];
        sndTrigger.Stop();
        // The launch sound plays higher in turbo, pitch 1.2 against 1.
        if (!turbo) {
            sndTrigger.pitch = 1f;
        } else {
            sndTrigger.pitch = 1.2f;
        }
        sndTrigger.Play();
        clone = GameObject.Instantiate(bola1, stpos[posIndex].position, stpos[posIndex].rotation, stpos[posIndex].transform.parent);
        if (posIndex < stpos.Length - 1) {
            posIndex++;
        } else {
            posIndex = 0;
        }
        bolasNaTela.Add(clone);
        clone.tag = "clone";
        BallPlus3 smb = clone.GetComponent<BallPlus3>();
        smb.SetBall(numero);
        clone.SetActive(true);
        if (turbo) {
            smb.doMove(destinyPos[bolaAtual].position, 0.008f);
        } else {
            smb.doMove(destinyPos[bolaAtual].position, 1f / speedFactor);
        }
        if (a) {
            MagicBallMarker.SetActive(true);
            MagicBallMarker.transform.position = destinyPos[bolaAtual].position;
        }
    }

    /// <summary>
    /// Ends the extra phase on request. bolas is refilled from the engine's full draw, and every
    /// unused extra slot is filled on the next free flap with a grey ball showing the number that
    /// would have come, 0.03 s apart. After 2 s a prize is paid, or a finished round is reset.
    /// </summary>
    IEnumerator CancelaExtras()
    {
        anular = true;
        // anular stays set until reset, so no extra can be bought while the cancelled balls are
        // being shown.
        bolas = raffleSystem.GetAllRaffledNumbers().ToArray();
        this.podeComprarExtra = false;
        this.anic.SetActive(false);
        this.Bolao.SetActive(true);
        this.Filar.SetActive(false);
        this.Bolao.GetComponent<BigBallPlus3>().showExtraOff(true);
        // The cancel sound plays only when fewer than 10 extras were taken, i.e. some slot is
        // actually being cancelled.
        if (extraIndex < 10) {
            sndCancelaExtra.Play();
        }
        int t = this.extraIndex;
        for (int i = t; i < this.fimExtra.Length; i++) {
            int xx = this.ProximaTampa();
            // Position comes from the first free flap, while rotation and parent come from
            // fimExtra at the running slot t.
            clone = GameObject.Instantiate(bola1, fimExtra[xx].position, fimExtra[t].rotation, fimExtra[t].parent);
            this.bolasNaTela.Add(clone);
            tampaLivre[xx] = false; //derruba a cortina da tampa
            BallPlus3 smb = clone.GetComponent<BallPlus3>();
            smb.SetBall(bolas[bolaAtual]);
            smb.imgBall.color = this.corBolaCancelada;
            clone.tag = "clone";
            this.Bolao.GetComponent<BigBallPlus3>().SetBall(bolas[bolaAtual]);
            yield return new WaitForSeconds(0.03f);
            bolaAtual++;
            t++;
        }
        
        yield return new WaitForSeconds(2f);
        // With a prize, PagaPremio takes over and ends with its own reset. Without one, reset runs
        // here only when the round is marked finished.
        if (temPremio) {
            pagando = true;
            StartCoroutine(PagaPremio());
            temExtra = false;
            pnExtra.SetActive(temExtra);
            this.txtTurbo.text = "Turbo";
            this.podeComprarExtra = false;
            txtJoga.text = Idioma.Get("PlayLabel");
            txtTurbo.text = "Turbo";
            extraGratis = false;
        } else {
            temExtra = false;
            pnExtra.SetActive(temExtra);
            podeComprarExtra = false;
            txtJoga.text = Idioma.Get("PlayLabel");
            txtTurbo.text = "Turbo";
            extraGratis = false;
            if (rodadaTerminada) {
                print("reset 490");
                reset();
            }
            txtMsg.text = Idioma.Get("PressPlay");
            LiberaBotoes();
            yield break;
        }
    }

    /// <summary>
    /// Main button with three roles. At ball 0 between rounds it starts a round. During the extra
    /// phase it cancels the extras. Afterwards it pays the prize or schedules a reset. It is
    /// ignored during suspense, before the cards exist, on the payment screen and while any card
    /// sound plays.
    /// </summary>
    public void joga()
    {
        if (filando) {
            return;
        }
        server.resetActivity();
        if (!pronto || sPgt) {
            return;
        }
        cliques = 0;
        if (AlgumSom()) {
            return;
        }
        ((Button)btnJoga.GetComponent("Button")).interactable = false;
        ((Button)btnTurbo.GetComponent("Button")).interactable = false;
        // In autoplay, calls within about a second of the last one are dropped; the accepted call
        // starts a new debounce.
        if (autoPlay) {
            if (!delayLivre) {
                return;
            }
            doDelay();
        }
        // A round starts only between rounds with no ball drawn yet.
        if (podeIniciar && ocioso && bolaAtual == 0) {
            // Credits must cover the whole total bet, e.g. 12 credits for 3 on each of four cards.
            if (apostaTotal <= creditos) {
                if (!sorteando) {
                    CancelInvoke("reset");
                    CancelInvoke("doDelay");
                    // The total bet is debited and persisted, and counted into the database's bet
                    // total times the coin, before the draw starts. The same amount feeds the
                    // jackpot through SetAcumulado.
                    emRodada = true;
                    rodadaTerminada = false;
                    creditos -= apostaTotal;
                    dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
                    dbase.IncreaseApostado(apostaTotal * variaveis.CurrentGameCoin);
                    podeIniciar = false;
                    ocioso = false;
                    SetAcumulado(apostaTotal);
                    sorteando = true;
                    StartCoroutine(Sorteia());
                }
            } else {
                // Running out of credits also stops autoplay, so the loop does not keep hitting
                // the no-credit message.
                if (autoPlay) {
                    autoPlay = false;
                    pnAuto.SetActive(autoPlay);
                    CancelInvoke("jogaAuto");
                    txtAuto.text = Idioma.Get("PlayAuto");
                    autoAnim.SetInteger("state", 0);
                }
                StartCoroutine(SemCredito());
            }
        } else if (temExtra) {
            if (emMagicBall) {
                Debug.LogError("Magic");
                return;
            }
            temExtra = false;
            pnExtra.SetActive(false);
            StartCoroutine(CancelaExtras());
            // The round is reported with the current prize while CancelaExtras goes on showing the
            // unused balls.
            FechaRodada(premio);
        } else {
            if (temPremio) {
                StartCoroutine(PagaPremio());
                FechaRodada(premio);
                return;
            }
            // resetAgendado makes repeated presses schedule only one reset, 0.5 s later, and
            // report the round once.
            if (rodadaTerminada && !resetAgendado) {
                resetAgendado = true;
                print("reset 560");
                Invoke("reset", 0.5f);
                FechaRodada(premio);
            }
        }
    }

    /// <summary>
    /// Draws the main 30 balls. It records the open cards for the log, refreshes bet and jackpot
    /// eligibility, reloads the stored totals, reconfigures the engine, asks StartRaffle for the
    /// ball list, then launches and marks one ball at a time and runs Apura at the end.
    /// </summary>
    IEnumerator Sorteia()
    {
        // Flags 1 or 0 per card for LogJogada.initBingo.
        int[] abertas = new int[4];
        if (cartela1Aberta) {
            abertas[0] = 1;
        }
        if (cartela2Aberta) {
            abertas[1] = 1;
        }
        if (cartela3Aberta) {
            abertas[2] = 1;
        }
        if (cartela4Aberta) {
            abertas[3] = 1;
        }
        AtualizaAposta();
        CarregaTotais();
        // Economy and target profile are set again each round, so inspector changes and the
        // current number of open cards count.
        raffleSystem.ConfigureEconomy(payoutTargetRtp, payoutReportIntervalGames, 0.03f, 0.03f, 0.15f);
        ConfiguraMotor();
        raffleSystem.SetActiveCardIndexes(IndicesCartelasAbertas());
        Debug.Log("[destrava] bingo: sorteio iniciado, destrava lido = " + (dbase != null ? dbase.GetDestrava().ToString() : "dbase NULO"));
        // A forced bingo is armed only when the database's destrava value is 6, no bingo is being
        // forced yet and the jackpot applies to the current bet. Otherwise the request stays
        // pending for a later round. FechaRodada later clears the forcing once the bingo has paid
        // out.
        if (dbase != null && dbase.GetDestrava() == 6 && !raffleSystem.BingoForcado) {
            if (raffleSystem.AccumulatedActive) {
                Debug.Log("[destrava] acumulado 6 (bingo) solto pelo administrador — proxima cartela sai premiada");
                raffleSystem.ForcarBingo();
            } else {
                Debug.Log("[destrava] acumulado 6 pedido, mas a aposta atual nao da direito ao acumulado — pedido CONTINUA armado");
            }
        }
        // The ball list is fixed here and the round is open for FechaRodada. The Magic Ball state
        // is reset so the cap starts again at zero.
        bolas = raffleSystem.StartRaffle(apostaTotal, cartelasAbertas).ToArray();
        rodadaFechada = false;
        magicBallsNoJogo = 0;
        magicBallAguardando = false;
        magicBallIndex = -1;
        magicBallCandidatos.Clear();
        logEnviado = false;
        logPendente = true;
        Cartela1_s.limpaCor();
        Cartela2_s.limpaCor();
        Cartela3_s.limpaCor();
        Cartela4_s.limpaCor();
        txtGanho.text = string.Empty;
        // Only a draw starting from ball 0 continues.
        if (bolaAtual > 0) {
            print("eok");
            yield break;
        }
        bolasSorteadas = 0;
        podeIniciar = false;
        BloqueiaBotoes();
        MostraFechaCartela(false);
        anic.SetActive(false);
        rodadaTerminada = false;
        txtMsg.text = Idioma.Get("DrawingGoodLuck");
        Bolao.SetActive(true);
        // The big ball shows the first number before the loop begins.
        Bolao.GetComponent<BigBallPlus3>().SetBall(bolas[bolaAtual]);
        bolaAtual = 0;
        if (Lotto != null) {
            Lotto.IncSeq();
        }
        // Before each ball the loop waits up to 6 s for card sounds to end.
        while (bolaAtual < 30) {
            yield return EsperaSons();
            // Same waiting as in CompraExtra, except that a timeout here reveals the drawn number
            // directly instead of the best-paying one.
            if (TentaMagicBall(bolaAtual)) {
                magicBall.InitMagic();
                float inicio = Time.time;
                emMagicBall = true;
                bool escolhaForcada = false;
                if (cartela1Aberta) {
                    Cartela1_s.BestMagic();
                }
                if (cartela2Aberta) {
                    Cartela2_s.BestMagic();
                }
                if (cartela3Aberta) {
                    Cartela3_s.BestMagic();
                }
                if (cartela4Aberta) {
                    Cartela4_s.BestMagic();
                }
                float limite = autoPlay ? magicBallSelectionTimeout : magicBallSelectionTimeout * 3f;
                while (magicBallAguardando) {
                    float decorrido = Time.time - inicio;
                    if (decorrido > limite && !escolhaForcada) {
                        escolhaForcada = true;
                        RevelaMagicBall(bolas[bolaAtual]);
                        Debug.Log("Plus3: Magic Ball resolvida sozinha no numero " + bolas[bolaAtual] + " depois de " + limite.ToString("0.0") + "s");
                        yield return new WaitForSeconds(0.3f);
                    }
                    if (decorrido > limite + 5f) {
                        Debug.LogWarning("Plus3: Magic Ball nao respondeu ao Reveal - janela fechada na marra");
                        LimpaMagicBall();
                        if (magicBall != null) {
                            magicBall.gameObject.SetActive(false);
                        }
                        break;
                    }
                    yield return null;
                }
            }
            // The number is read back from the engine after any Magic Ball, because an accepted
            // choice may have changed that slot.
            bolas[bolaAtual] = raffleSystem.GetNumber(bolaAtual);
            Bolao.GetComponent<BigBallPlus3>().SetBall(bolas[bolaAtual]);
            LancaBola(emMagicBall);
            emMagicBall = false;
            txtBolas.text = (bolaAtual + 1).ToString();
            check();
            // Pause after each launch: 0.02 s in turbo, otherwise 1.1, 0.2 or 0.1 s for speeds 1,
            // 2 and 3, on top of the ball's flight time.
            if (turbo) {
                yield return new WaitForSeconds(0.02f);
            } else if (speed == 1) {
                yield return new WaitForSeconds(1.1f);
            } else if (speed == 2) {
                yield return new WaitForSeconds(0.2f);
            } else if (speed == 3) {
                yield return new WaitForSeconds(0.1f);
            }
            bolaAtual++;
            bolasSorteadas++;
        }
        // Logging and scoring are each wrapped, so a failure in either is logged and the round
        // still finishes below.
        try {
            LogJogada.instance.initBingo(creditos, apostaTotal, abertas, bolas, numerosCartela1, numerosCartela2, numerosCartela3, numerosCartela4, autoPlay, "Plus3");
        } catch (Exception e) {
            Debug.LogWarning("Plus3: log da jogada falhou: " + e.Message);
        }
        MostraFechaCartela(true);
        try {
            Apura();
        } catch (Exception e) {
            Debug.LogWarning("Plus3: apuracao do premio falhou: " + e.Message);
        }
        if (bolasSorteadas > 30) {
            Cartela1_s.desativaAcumulado(false);
            Cartela2_s.desativaAcumulado(false);
            Cartela3_s.desativaAcumulado(false);
            Cartela4_s.desativaAcumulado(false);
            yield return new WaitForSeconds(0.1f);
        }
        Bolao.SetActive(false);
        anic.SetActive(true);
        turbo = false;
        // Marks the draw as over so that joga's next press pays or resets. Play and Turbo come
        // back only 2 s later.
        rodadaTerminada = true;
        yield return new WaitForSeconds(2f);
        ((Button)btnJoga.GetComponent("Button")).interactable = true;
        ((Button)btnTurbo.GetComponent("Button")).interactable = true;
        sorteando = false;
    }

    /// <summary>
    /// Polls every 0.2 s while any card sound is playing, but stops after 6 s however long the
    /// sounds last.
    /// </summary>
    IEnumerator EsperaSons()
    {
        float limite = Time.time + 6f;
        while (Time.time < limite && AlgumSom()) {
            yield return new WaitForSeconds(0.2f);
        }
    }
    
    /// <summary>
    /// Shows the no-credit message for a second, then re-enables the btns array.
    /// </summary>
    IEnumerator SemCredito()
    {
        sndNocredit.Play();
        txtMsg.text = Idioma.Get("NoCredits");
        yield return new WaitForSeconds(1f);
        initButtons();
        txtMsg.text = Idioma.Get("PressPlay");
    }
    
    /// <summary>
    /// Blocks new presses for about one second: timer runs every 0.1 s, makes ten decrements and
    /// sets delayLivre on the eleventh call.
    /// </summary>
    void doDelay()
    {
        this.delayLivre = false;
        delayTicks = 10;
        this.CancelInvoke("timer");
        InvokeRepeating("timer", 0f, 0.1f);
    }
    void timer()
    {
        if (delayTicks > 0 && !delayLivre) {
            delayTicks--;
        }else {
            delayLivre = true;
        }
    }
    /// <summary>
    /// Clears the table for the next round: flaps, balls, card marks, counters and the extra panel.
    /// It sends the bingo log if it is still pending and re-enables Play, Turbo and the other
    /// buttons.
    /// </summary>
    void reset()
    {
        this.MagicBallMarker.SetActive(false);
        posIndex = 0;
        for (int i = 0; i < this.tampaLivre.Length; i++) {
            tampaLivre[i] = true;
        }
        UnityEngine.MonoBehaviour.print("Resetei");
        this.Bolao.GetComponent<BigBallPlus3>().showExtraOff(false);
        extraIndex = 0;
        pnExtra.SetActive(false);

        // The first reset after start never logs. Later resets log only when a round left its log
        // unsent.
        if (logEnviado == false && primeiroReset == false) {
            // The jackpot is logged in currency units, e.g. 1250 becomes 12.5.
            double os = acumulado / 100d;
            if (this.logPendente) {
                FechamentoRodada.Protegido("sendBingoLog", () => {
                    LogJogada.instance.sendBingoLog(Cartela1_s.Ganho(), Cartela2_s.Ganho(), Cartela3_s.Ganho(), Cartela4_s.Ganho(), premio,
                        os, creditos + premio);
                });
                this.logEnviado = true;
                this.logPendente = false;
            }
        }
        primeiroReset = false;
        txtTurbo.text = "Turbo";
        txtJoga.text = Idioma.Get("PlayLabel");
        anular = false;
        for (int i = 0; i < bolasNaTela.Count; i++) {
            Destroy(bolasNaTela[i]);
        }
        bolasNaTela.Clear();
        // A second sweep by tag destroys any clone that is no longer in bolasNaTela.
        GameObject[] clones = GameObject.FindGameObjectsWithTag("clone");
        txtBolas.text = "0";
        txtBolas.color = Color.green;
        foreach (GameObject b in clones) {
            Destroy(b);
        }
        Cartela1_s.Reset();
        Cartela2_s.Reset();
        Cartela3_s.Reset();
        Cartela4_s.Reset();
        txtGanho.text = string.Empty;
        bolaAtual = 0;
        bolasSorteadas = 0;
        extraIndex = 0;
        
        fundoExtra.SetActive(false);
        TampaExtra.SetActive(false);
        // A fresh array empties all eleven extra slots, slot 10 included.
        extrasUsadas = new bool[11];
        Filar.SetActive(false);
        filando = false;
        txtMsg.text = Idioma.Get("PressPlay");
        SorteiaExtraGratis();
        // podeIniciar and ocioso together allow joga to start the next round.
        this.podeIniciar = true;
        this.ocioso = true;
        ((Button)this.btnJoga.GetComponent("Button")).interactable = true;
        ((Button)this.btnTurbo.GetComponent("Button")).interactable = true;
        this.Bolao.SetActive(false);
        anic.SetActive(true);
        LiberaBotoes();
        emRodada = false;
        this.resetAgendado = false;
    }

    /// <summary>
    /// Locks bet, card-swap, speed and menu buttons during play. In autoplay the auto button stays
    /// enabled so the player can stop it.
    /// </summary>
    private void BloqueiaBotoes()
    {
        ((Button)btnAposta.GetComponent("Button")).interactable = false;
        ((Button)btnTroca.GetComponent("Button")).interactable = false;
        this.btnSpeed.interactable = false;
        this.btnBetMinus.interactable = false;
        if (!autoPlay) {
            ((Button)btnAuto.GetComponent("Button")).interactable = false;
        }
        SetMenusInteractable(false);
    }

    /// <summary>
    /// In autoplay only the auto button is unlocked; the other controls stay locked until autoplay
    /// stops.
    /// </summary>
    private void LiberaBotoes()
    {
        ((Button)btnAuto.GetComponent("Button")).interactable = true;
        if (autoPlay) {
            return;
        }
        ((Button)btnAposta.GetComponent("Button")).interactable = true;
        ((Button)btnTroca.GetComponent("Button")).interactable = true;
        this.btnBetMinus.interactable = true;
        this.btnSpeed.interactable = true;
        SetMenusInteractable(true);
    }
    /// <summary>
    /// Changes speed only between rounds, cycling 1, 2, 3, 1. The bar sprite is indexed by speed
    /// minus one.
    /// </summary>
    public void setSpeed()
    {
        if (ocioso) {
            if (speed == 1) {
                speed = 2;
                speedFactor = 5;
            }else if(speed == 2) {
                speed = 3;
                speedFactor = 9;
            }else {
                speed = 1;
                speedFactor = 1;
            }
            speedBar.sprite = speedSprites[speed-1];
        }
    }
    void MostraFechaCartela(bool a)
    {
        foreach (GameObject obj in this.btFechaCartela) {
            obj.SetActive(a);    
        }
    }
    /// <summary>
    /// Formats amount a as currency in the culture chosen from Configs.Instance.cfgMoeda. For two
    /// currencies the value is multiplied by 10, otherwise divided by 100: 1234 becomes 12.34, or
    /// 12340 for those two.
    /// </summary>
    public string valorFormatado(int a)
    {
        // Guarani e peso chileno: valor x10; as demais moedas: centavos / 100.
        if (Configs.Instance.cfgMoeda == 188) {
            ci = CultureInfo.CreateSpecificCulture("es-PY");
        } else if (Configs.Instance.cfgMoeda == 47) {
            ci = CultureInfo.CreateSpecificCulture("es-CL");
        } else if (Configs.Instance.cfgMoeda == 69) {
            ci = CultureInfo.CreateSpecificCulture("en-US");
        } else {
            ci = CultureInfo.CreateSpecificCulture("pt-BR");
        }

        if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47) {
            return ((double)(a * 10.0f)).ToString("C", ci);
        }else {
            return ((double)(a / 100.0f)).ToString("C", ci);
        }
    }
    /// <summary>
    /// Adds the jackpot share of a bet of a credits. a times the coin (at least 1) gives base
    /// units, divided by 100 and multiplied by acuPorcento: 12 credits at coin 10 is 120, so 2.4 is
    /// added at a rate of 2. Growth stops at acum6max.
    /// </summary>
    public void SetAcumulado(int a)
    {
        int moeda = Mathf.Max(1, variaveis.CurrentGameCoin);
        double apostaReais = (double)a * (double)moeda;
        if (acumulado < dbase.acum6max) {
            acumulado += (apostaReais / 100) * acumuladoPorcento;
            if (acumulado > dbase.acum6max) {
                acumulado = dbase.acum6max;
            }
        }
        this.txtAcumulado.text = valorFormatado((int)acumulado);
        // The jackpot is stored in database slot 5, which GetDbValues reads back.
        dbase.SetAcumulado(5, acumulado);
        this.raffleSystem.AccumulatedReward = (int)acumulado;
        // Cards receive the jackpot in game units, rounded up before the division by the coin.
        double outro = Math.Ceiling(acumulado) / variaveis.CurrentGameCoin;
        Cartela1_s.setAcumulado((int)outro);
        Cartela2_s.setAcumulado((int)outro);
        Cartela3_s.setAcumulado((int)outro);
        Cartela4_s.setAcumulado((int)outro);
    }
    /// <summary>
    /// Reloads admin settings, credits in game units, the jackpot and its percentage from the
    /// database, and pushes the jackpot to the engine.
    /// </summary>
    public void GetDbValues()
    {
        this.dbase.GetAdmin();
        creditos = (dbase.GetCredito() / variaveis.CurrentGameCoin);
        acumulado = this.dbase.GetAcumulado(5);
        this.txtAcumulado.text = valorFormatado((int)acumulado);
        acumuladoPorcento = this.dbase.acupor;
        this.raffleSystem.AccumulatedReward = (int)acumulado;
    }
    public void SetDbValues()
    {
        dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
    }

    /// <summary>
    /// Runs while LockCheck reports a pending payment. Each pass waits for any draw to end, stops
    /// autoplay, closes the extra phase and fast-pays a prize, pausing 0.5 s between steps. When
    /// the flag clears, it unlocks the buttons and resets.
    /// </summary>
    IEnumerator EncerraPagamento()
    {
        while (LockCheck.instance.sPgt) {
            while (sorteando) {
                yield return new WaitForEndOfFrame();
            }
            if (autoPlay) {
                autoPlay = false;
                pnAuto.SetActive(autoPlay);
                ((Button)btnAuto.GetComponent("Button")).interactable = false;
                CancelInvoke("jogaAuto");
                CancelInvoke("atraso");
                txtAuto.text = Idioma.Get("PlayAuto");
                yield return new WaitForSeconds(0.5f);
            }
            if (temExtra) {
                temExtra = false;
                pnExtra.SetActive(temExtra);
                txtAposta.text = Idioma.Get("Bet");
                txtTurbo.text = "Turbo";
                txtJoga.text = Idioma.Get("PlayLabel");
                yield return new WaitForSeconds(0.5f);
            }
            if (premio > 0) {
                fastPay();
                yield return new WaitForSeconds(0.5f);
            }
            yield return new WaitForSeconds(0.5f);
        }
        LiberaBotoes();
        reset();
        pagamentoRotina = null;
    }

    /// <summary>
    /// Pays the prize at once, without the count-up in PagaPremio. It sends any pending log, resets
    /// the jackpot when a card paid it, credits and persists the prize, then sets anular so that no
    /// extra can be bought afterward.
    /// </summary>
    private void fastPay()
    {
        double acum = acumulado / 100d;
        if (logPendente) {
            FechamentoRodada.Protegido("sendBingoLog", () => {
                LogJogada.instance.sendBingoLog(Cartela1_s.Ganho(), Cartela2_s.Ganho(), Cartela3_s.Ganho(), Cartela4_s.Ganho(), premio,
                    acum, creditos + premio);
            });
            logEnviado = true;
            logPendente = false;
        }
        if (premio > 0) {
            // Any card that paid the jackpot causes it to be reset in the database and reloaded
            // with its starting value.
            if (Cartela1_s.pagouAcumulado || Cartela2_s.pagouAcumulado || Cartela3_s.pagouAcumulado || Cartela4_s.pagouAcumulado) {
                FechamentoRodada.Protegido("ResetAcumBingo", () => {
                    dbase.ResetAcumBingo();
                });
                acumulado = dbase.acum6ini;
                GetDbValues();
            }
            creditos += premio;
            dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
            FechamentoRodada.Protegido("IncreasePremiado", () => {
                dbase.IncreasePremiado(premio * variaveis.CurrentGameCoin);
            });
            ZeraPremio();
            // pagando is cleared only when a prize was actually credited.
            anular = true;
            pagando = false;
            if (LockCheck.instance != null) {
                LockCheck.instance.updatePGS();
            }
        }
    }

    /// <summary>
    /// Removes the handlers added in Start and goToPix so the payment and Pix managers do not call
    /// a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        if (LockCheck.instance != null) {
            LockCheck.instance.onPay -= OnPagamento;
        }
        if (PixManager.instance != null) {
            PixManager.instance.onPix -= OnPix;
        }
    }
    /// <summary>
    /// An external payment empties the machine, so credits are zeroed and reloaded from the
    /// database.
    /// </summary>
    void OnPagamento()
    {
        creditos = 0;
        GetDbValues();
    }
    /// <summary>
    /// Setup coroutine. It subscribes to payments, builds and configures the raffle engine, picks a
    /// culture from the saved country, opens the database and loads credits, jackpot and totals,
    /// then deals the cards. After 0.1 s it starts the win-flash timer.
    /// </summary>
    IEnumerator Start()
    {
        // Removing before adding keeps the handler from being attached twice.
        if (LockCheck.instance != null) {
            LockCheck.instance.onPay -= OnPagamento;
            LockCheck.instance.onPay += OnPagamento;
        }
        ScreenHelper.Apply(1920, 1080, true);
        this.MostraFechaCartela(true);
        this.pgtScreen.SetActive(false);
        server = GetComponent<ServerGame>();
        // lucro-alvo guia o motor de sorteio das bolas da Plus 3
        this.raffleSystem = new Plus3RaffleSystem();
        this.raffleSystem.ConfigureEconomy(payoutTargetRtp, payoutReportIntervalGames, 0.03f, 0.03f, 0.15f);
        this.ConfiguraMotor();
        // Countries not listed leave ci at its pt-BR default.
        this.pais = PlayerPrefs.GetString("Country", string.Empty);
        if (pais == "Brazil") {
            this.ci = CultureInfo.CreateSpecificCulture("pt-BR");
        } else if (pais == "Portugal") {
            this.ci = CultureInfo.CreateSpecificCulture("pt-PT");
        } else if (pais == "Spain") {
            this.ci = CultureInfo.CreateSpecificCulture("es-ES");
        } else if (pais == "France") {
            this.ci = CultureInfo.CreateSpecificCulture("fr-FR");
        } else if (pais == "England") {
            this.ci = CultureInfo.CreateSpecificCulture("en-GB");
        } else if (pais == "Germany") {
            this.ci = CultureInfo.CreateSpecificCulture("de-DE");
        }

        this.dbase = new Database("hallo");
        this.GetDbValues();
        this.CarregaTotais();
        variaveis.path = Application.persistentDataPath + "/entrada.xml";
        variaveis.path2 = Application.persistentDataPath + "/saidas.xml";

        fundoExtra.SetActive(false);
        TampaExtra.SetActive(false);
        // Card components are taken from the card objects here, replacing whatever was assigned in
        // the inspector.
        Cartela1_s = Cartela1.GetComponent<CartelaPlus3>();
        Cartela2_s = Cartela2.GetComponent<CartelaPlus3>();
        Cartela3_s = Cartela3.GetComponent<CartelaPlus3>();
        Cartela4_s = Cartela4.GetComponent<CartelaPlus3>();
        
        Bolao.SetActive(false);
        for(int i = 0; i < txtPremios.Length; i++) {
            int x = premios[i] * aposta;
            txtPremios[i].text = x.ToString();
        }
        this.bolas = new int[60];
        this.numeros = new int[90];

        // numeros holds 1..90 before GeraCartelas shuffles it.
        for (int i = 0; i < 90; i++) {
            this.numeros[i] = i + 1;
        }
        StartCoroutine(GeraCartelas());
        AtualizaAposta();

        yield return new WaitForSeconds(0.1f);
        Filar.SetActive(false);
        // piscaGanho runs every 0.3 s for the whole life of the object.
        InvokeRepeating("piscaGanho", 0f, 0.3f);

        SorteiaExtraGratis();
        if (txtID != null) {
            txtID.text = "ID: " + server.dispositivo;
        }
        pixButton.SetActive(SystemConfig.Instance.pixEnabled);
    }
    public void goToPix()
    {
        // The Pix subscription is made when the Pix screen opens, again removed first so repeated
        // opens do not stack handlers.
        if (SystemConfig.Instance.pixEnabled && PixManager.instance != null && PixManager.instance.pixUI != null) {
            PixManager.instance.pixUI.SetActive(true);
            PixManager.instance.onPix -= OnPix;
            PixManager.instance.onPix += OnPix;
        }
    }
    void OnPix()
    {
        GetDbValues();
    }
    /// <summary>
    /// Blinks the win total while any card is flashing, alternating between empty and the sum of
    /// Ganho. With nothing flashing it shows the sum steadily, except during payment, when
    /// PagaPremio writes the countdown.
    /// </summary>
    void piscaGanho()
    {
        if (Cartela1_s.piscaG() || Cartela2_s.piscaG() || Cartela3_s.piscaG() || Cartela4_s.piscaG()) {
            if (!string.IsNullOrEmpty(txtGanho.text)) {
                txtGanho.text = string.Empty;
            } else {
                int ganho = Cartela1_s.Ganho() + Cartela2_s.Ganho() + Cartela3_s.Ganho() + Cartela4_s.Ganho();
                txtGanho.text = ganho.ToString();
            }
        } else if (!pagando) {
            int ganho = Cartela1_s.Ganho() + Cartela2_s.Ganho() + Cartela3_s.Ganho() + Cartela4_s.Ganho();
            txtGanho.text = ganho.ToString();
        }
    }
    /// <summary>
    /// Maps keys to machine actions. R withdraws unless Pix is open. Credit keys work only when the
    /// database allows keyboard credits, with amounts that depend on InterfaceMode. Play, turbo,
    /// auto, bet and card keys mirror the on-screen buttons and only act while those buttons are
    /// interactable.
    /// </summary>
    void LeTeclado()
    {
        if (Input.GetKeyDown(KeyCode.R) && !PixManager.PixAberto) {
            RetirarPagamento();
            return;
        }
        if (PixManager.PixAberto || sPgt) {
            return;
        }
        if (dbase.GetCreditosPorTeclado()) {
            // Mode 0 takes credit from P; modes 1 and 2 use the number row. In mode 2 most keys
            // give larger amounts, e.g. key 2 adds 200 in mode 1 but 500 in mode 2.
            if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0) {
                teclaCredito = 0;
                poeCredito(100);
            }
            if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1)) {
                if (SystemConfig.Instance.InterfaceMode == 1) {
                    teclaCredito = 0;
                    poeCredito(100);
                } else if (SystemConfig.Instance.InterfaceMode == 2) {
                    teclaCredito = 0;
                    poeCredito(100);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2)) {
                if (SystemConfig.Instance.InterfaceMode == 1) {
                    teclaCredito = 0;
                    poeCredito(200);
                } else if (SystemConfig.Instance.InterfaceMode == 2) {
                    teclaCredito = 0;
                    poeCredito(500);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3)) {
                if (SystemConfig.Instance.InterfaceMode == 1) {
                    teclaCredito = 0;
                    poeCredito(500);
                } else if (SystemConfig.Instance.InterfaceMode == 2) {
                    teclaCredito = 0;
                    poeCredito(1000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4)) {
                if (SystemConfig.Instance.InterfaceMode == 0) {
                    if (!sPgt) {
                        AdmScreen.Instance.showAdm();
                    }
                } else if (SystemConfig.Instance.InterfaceMode == 1) {
                    teclaCredito = 0;
                    poeCredito(1000);
                } else if (SystemConfig.Instance.InterfaceMode == 2) {
                    teclaCredito = 0;
                    poeCredito(2000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5)) {
                if (SystemConfig.Instance.InterfaceMode == 1) {
                    teclaCredito = 0;
                    poeCredito(2000);
                } else if (SystemConfig.Instance.InterfaceMode == 2) {
                    teclaCredito = 0;
                    poeCredito(5000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6)) {
                if (SystemConfig.Instance.InterfaceMode == 1) {
                    teclaCredito = 0;
                    poeCredito(5000);
                } else if (SystemConfig.Instance.InterfaceMode == 2) {
                    teclaCredito = 0;
                    poeCredito(10000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7)) {
                if (SystemConfig.Instance.InterfaceMode == 1) {
                    teclaCredito = 0;
                    poeCredito(10000);
                } else if (SystemConfig.Instance.InterfaceMode == 2) {
                    teclaCredito = 0;
                    poeCredito(20000);
                }
            }
            // X adds 50 in any interface mode, as long as keyboard credits are allowed.
            if (Input.GetKeyDown(KeyCode.X)) {
                poeCredito(50);
            }
        }
        // Covers key 4 in mode 0 when keyboard credits are off; the branch above handles it when
        // they are on.
        if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4)) {
            if (!sPgt && SystemConfig.Instance.InterfaceMode == 0 && !dbase.GetCreditosPorTeclado()) {
                AdmScreen.Instance.showAdm();
            }
        }
        if (Input.GetKeyDown(KeyCode.L)) {
            if (SystemConfig.Instance.InterfaceMode == 1) {
                if (!sPgt) {
                    AdmScreen.Instance.showAdm();
                }
            } else if (SystemConfig.Instance.InterfaceMode == 2 && !sPgt) {
                AdmScreen.Instance.showAdm();
            }
        }
        // Help opens only between rounds with no autoplay, and while it is open every key below is
        // ignored.
        if (Input.GetKeyDown(KeyCode.T) && !sPgt && podeIniciar && !IsInvoking("jogaAuto")) {
            helpScr.SetActive(!helpScr.activeInHierarchy);
        }
        if (helpScr.activeInHierarchy) {
            return;
        }
        if (Input.GetKeyUp(KeyCode.N)) {
            teclaNPressionada = false;
        }
        if (Input.GetKeyUp(KeyCode.Y)) {
            teclaYPressionada = false;
        }
        if (Input.GetKeyDown(KeyCode.N)) {
            teclaNPressionada = true;
        }
        if (Input.GetKeyDown(KeyCode.Y)) {
            teclaYPressionada = true;
        }
        // Y and N held together open the menu. The key pressed first has already done its own
        // action (card 0 or renumber) on its frame.
        if (teclaNPressionada && teclaYPressionada) {
            Menu();
            return;
        }
        if (Input.GetKeyDown(KeyCode.R) && !autoSet.activeInHierarchy) {
            RetirarPagamento();
        }
        if (Input.GetKeyDown(KeyCode.F) && ((Button)btnTurbo.GetComponent("Button")).interactable && !autoSet.activeInHierarchy && !autoPlay) {
            btTurbo();
        }
        if (Input.GetKeyDown(KeyCode.V) && ((Button)btnAuto.GetComponent("Button")).interactable) {
            if (!autoSet.activeInHierarchy) {
                dAuto();
            } else {
                autoSet.GetComponent<AutoSet>().btConfirma();
            }
        }
        if (Input.GetKeyDown(KeyCode.G) && ((Button)btnAposta.GetComponent("Button")).interactable) {
            if (!autoSet.activeInHierarchy) {
                setAposta();
            } else {
                autoSet.GetComponent<AutoSet>().setCompra();
            }
        }
        if (Input.GetKeyDown(KeyCode.B) && ((Button)btnJoga.GetComponent("Button")).interactable) {
            if (!autoSet.activeInHierarchy) {
                joga();
            } else {
                autoSet.GetComponent<AutoSet>().btCancela();
            }
        }
        if (Input.GetKeyDown(KeyCode.Y) && !autoSet.activeInHierarchy) {
            fechaCartela(0);
        }
        if (Input.GetKeyDown(KeyCode.J) && !autoSet.activeInHierarchy) {
            fechaCartela(1);
        }
        if (Input.GetKeyDown(KeyCode.H) && !autoSet.activeInHierarchy) {
            fechaCartela(2);
        }
        if (Input.GetKeyDown(KeyCode.M) && !autoSet.activeInHierarchy) {
            fechaCartela(3);
        }
        if (Input.GetKeyDown(KeyCode.N) && ((Button)btnTroca.GetComponent("Button")).interactable && !autoSet.activeInHierarchy) {
            Numera();
        }
    }
    /// <summary>
    /// Adds a to the pending credit and restarts the 33-tick countdown. Only the first insertion
    /// starts the preFix chain; later ones just push it back, so a burst is committed as one sum.
    /// </summary>
    public void poeCredito(int a)
    {
        server.resetActivity();
        creditoPendente += a;
        if (creditTicks <= 0) {
            creditTicks = 33;
            StartCoroutine(preFix());
        } else {
            creditTicks = 33;
        }
    }
    /// <summary>
    /// Each tick waits about a frame, decrements and starts a fresh preFix. At zero the pending sum
    /// is committed, so credit lands roughly 33 frames after the last insertion.
    /// </summary>
    public IEnumerator preFix()
    {
        if (creditTicks < 1) {
            if (creditoPendente > 0d) {
                FixEntrada();
            }
            creditTicks = 0;
        } else {
            yield return new WaitForSeconds(0.001f);
            creditTicks--;
            callPrefix();
        }
    }
    public void callPrefix()
    {
        StartCoroutine(preFix());
    }
    /// <summary>
    /// Commits pending credit. It closes the payment screen if open, adds the amount divided by the
    /// coin to creditos and records the whole amount in the database. With 250 pending and coin
    /// 100, creditos grows by 2.
    /// </summary>
    public void FixEntrada()
    {
        if (creditoPendente > 0d) {
            if (sPgt) {
                sPgt = false;
                pgtScreen.SetActive(sPgt);
                cliques = 0;
                pagamentoSolicitado = false;
                LiberaBotoes();
                ((Button)btnTurbo.GetComponent("Button")).interactable = true;
            }
            creditos += (int)creditoPendente / variaveis.CurrentGameCoin;
            dbase.InsertCreditsFromExternal((int)creditoPendente, 1);
            creditoPendente = 0d;
        }
    }
    /// <summary>
    /// The third click opens the cash-out, provided there is no autoplay, prize, payout or request
    /// in progress. When RetirarPagamento does not open the screen (no credits), the request flags
    /// are cleared again.
    /// </summary>
    public void pagamentoClick()
    {
        if (autoPlay || premio > 0 || pagando || cobrando || pagamentoSolicitado) {
            return;
        }
        cliques++;
        if (cliques >= 3 && !sPgt) {
            pagamentoSolicitado = true;
            cobrando = true;
            RetirarPagamento();
            if (!sPgt) { pagamentoSolicitado = false; cobrando = false; }
        }
    }
    /// <summary>
    /// Closes the payment screen without paying and unlocks the controls.
    /// </summary>
    void cancelarPagamento()
    {
        cliques = 0;
        sPgt = false;
        pgtScreen.SetActive(sPgt);
        pagamentoSolicitado = false;
        LiberaBotoes();
        ((Button)btnTurbo.GetComponent("Button")).interactable = true;
    }
    /// <summary>
    /// Two-step withdrawal. With the screen closed and credits available, it opens the screen
    /// showing credits and their money value and sends tipo 0. With the screen open, it cashes out,
    /// reloads the zeroed credits, closes the screen and sends tipo 1.
    /// </summary>
    public void RetirarPagamento()
    {
        server.resetActivity();
        if (!sPgt && GlobalDatabase.Instance.Credits > 0) {
            BloqueiaBotoes();
            ((Button)btnTurbo.GetComponent("Button")).interactable = false;
            sPgt = true;
            pgtScreen.SetActive(sPgt);
            pgtCredito.text = Idioma.Get("Credits") + ": " + creditos.ToString();
            // Money shown is credits times coin over 100: 50 credits at coin 25 give 12.5.
            float dinheiro = creditos * variaveis.CurrentGameCoin / 100f;
            pgtDinheiro.text = dinheiro.ToString("C", ci);
            pgtDisp.text = Idioma.Get("Device") + ": " + server.dispositivo;
            StartCoroutine(EnviaCobranca(0));
            return;
        }
        if (sPgt) {
            if (GlobalDatabase.Instance.Credits > 0) {
                dbase.CashOut();
            }
            creditos = 0;
            GetDbValues();
            cliques = 0;
            sPgt = false;
            pgtScreen.SetActive(sPgt);
            LiberaBotoes();
            ((Button)btnTurbo.GetComponent("Button")).interactable = true;
            pagamentoSolicitado = false;
            StartCoroutine(EnviaCobranca(1));
        }
    }
    void Update()
    {
        LeTeclado();
        // onServer is started anew every frame.
        StartCoroutine(onServer());
        txtCreditos.text = creditos.ToString(string.Empty);
        // While extras are on sale, PrecoExtra runs every frame, so Price always matches the
        // label.
        if (temExtra && podeComprarExtra) {
            txtEprice.text = PrecoExtra();
        } else {
            txtEprice.text = string.Empty;
        }
    }
    /// <summary>
    /// True when any card reports its filar state; this decides whether a bought extra runs as a
    /// suspense ball.
    /// </summary>
    bool AlgumaFilando()
    {
        return Cartela1_s.filar() || Cartela2_s.filar() || Cartela3_s.filar() || Cartela4_s.filar();
    }
    /// <summary>
    /// Called by the big ball when the suspense ends. It consumes an extra slot, marks and scores
    /// the cards, then launches bolas[bolaAtual] to the next free flap. The extra phase ends once
    /// 10 extras are used.
    /// </summary>
    public void Dispara()
    {
        extrasUsadas[extraIndex] = true;
        extraIndex++;
        comprandoExtra = false;
        sndFilar.Stop();
        check();
        Apura();
        if (extraIndex >= 10) {
            temExtra = false;
            pnExtra.SetActive(temExtra);
            txtTurbo.text = "Turbo";
            txtJoga.text = Idioma.Get("PlayLabel");
            txtEprice.text = string.Empty;
            txtMsg.text = Idioma.Get("PressPlay");
            podeComprarExtra = false;
        }
        Debug.LogError("ExtraIndex: " + extraIndex + " temExtra: " + temExtra);
        // showFila already advanced bolaAtual before the suspense draw, so this is the suspense
        // ball's number.
        int numero = bolas[bolaAtual];
        sndTrigger.Stop();
        if (!turbo) {
            sndTrigger.pitch = 1f;
        } else {
            sndTrigger.pitch = 1.2f;
        }
        sndTrigger.Play();
        clone = GameObject.Instantiate(bola1, stpos[posIndex].position, stpos[posIndex].rotation, stpos[posIndex].transform.parent);
        if (posIndex < stpos.Length - 1) {
            posIndex++;
        } else {
            posIndex = 0;
        }
        bolasNaTela.Add(clone);
        clone.tag = "clone";
        BallPlus3 smb = clone.GetComponent<BallPlus3>();
        smb.SetBall(numero);
        clone.SetActive(true);
        // The flap is taken only after the ball is spawned, and bolaAtual is not advanced here.
        int tampa = ProximaTampa();
        smb.doMove(fimExtra[tampa].position, 1f / speedFactor);
        tampaLivre[tampa] = false;
        filando = false;
        if (bolaAtual == 0) {
            temExtra = false;
            pnExtra.SetActive(temExtra);
            txtTurbo.text = "Turbo";
            txtJoga.text = Idioma.Get("PlayLabel");
            txtEprice.text = string.Empty;
            txtMsg.text = Idioma.Get("PressPlay");
            podeComprarExtra = false;
        }
        // podeFilar lets Fila start or step a suspense again.
        podeFilar = true;
    }
    /// <summary>
    /// Runs a suspense step. The first call subscribes Dispara to the big ball and starts the
    /// suspense; later calls advance it one step. Either way the sound replays without looping.
    /// </summary>
    IEnumerator Fila()
    {
        if (podeFilar) {
            anic.SetActive(false);
            BigBallPlus3 bigBall = Bolao.GetComponent<BigBallPlus3>();
            if (!bigBall.Filando) {
                bigBall.dispara -= Dispara;
                bigBall.dispara += Dispara;
                sndFilar.loop = false;
                sndFilar.Play();
                bigBall.beginSuspense();
                TampaExtra.SetActive(false);
                comprandoExtra = false;
            } else {
                Debug.LogError("Filando");
                sndFilar.loop = false;
                sndFilar.Play();
                bigBall.doStep();
            }
        }
        yield break;
    }
    bool AlgumSom()
    {
        return Cartela1_s.anySound() || Cartela2_s.anySound() || Cartela3_s.anySound() || Cartela4_s.anySound();
    }
    /// <summary>
    /// Marks the current ball on every open card; closed cards are skipped.
    /// </summary>
    void check()
    {
        if (cartela1Aberta) {
            Cartela1_s.check(bolas[bolaAtual]);
        }
        if (cartela2Aberta) {
            Cartela2_s.check(bolas[bolaAtual]);
        }
        if (cartela3Aberta) {
            Cartela3_s.check(bolas[bolaAtual]);
        }
        if (cartela4Aberta) {
            Cartela4_s.check(bolas[bolaAtual]);
        }
    }
    /// <summary>
    /// Turbo/extra button. It does nothing while a purchase is in progress or extras were
    /// cancelled. During suspense it steps the suspense. In the extra phase it buys into the next
    /// free flap after the one-second debounce. Otherwise, outside autoplay, it plays a round in
    /// turbo.
    /// </summary>
    void Avanca()
    {
        if (comprandoExtra || anular) {
            return;
        }
        if (filando) {
            StartCoroutine(Fila());
            return;
        }
        if (temExtra) {
            if (!delayLivre) {
                return;
            }
            doDelay();
            comprandoExtra = true;
            if (emMagicBall) {
                Debug.LogError("Magic");
            } else {
                // Buys into the lowest free flap.
                compraNumerada(ProximaTampa());
            }
        } else if (!autoPlay) {
            txtJoga.text = Idioma.Get("PlayLabel");
            txtTurbo.text = "Turbo";
            // Turbo is switched on only between rounds, so a press mid-round does not speed up the
            // draw in progress.
            if (ocioso) {
                turbo = true;
            }
            joga();
        }
    }
    public void btTurbo()
    {
        server.resetActivity();
        if (!pronto) {
            return;
        }
        cliques = 0;
        if (AlgumSom()) {
            return;
        }
        Avanca();
    }
    /// <summary>
    /// Deals new cards, but only between rounds and once the first deal is done.
    /// </summary>
    public void Numera()
    {
        server.resetActivity();
        if (!pronto) {
            return;
        }
        if (!ocioso) {
            return;
        }
        StartCoroutine(GeraCartelas());
    }
    /// <summary>
    /// In-place Fisher–Yates shuffle. Random.Range with int bounds excludes the upper bound, so
    /// each position swaps with a random index from i to the end.
    /// </summary>
    void shuffle(int[] ia)
    {
        for(int i =0; i <ia.Length; i++) {
            int temp = ia[i];
            int randIdx = UnityEngine.Random.Range(i, ia.Length);
            ia[i] = ia[randIdx];
            ia[randIdx] = temp;
        }
    }
    /// <summary>
    /// Deals four cards of 15 from the shuffled 1..90. Each takes its own block of the first 60
    /// numbers, so no two cards share a number. Each card is sorted, pushed to its view and
    /// registered with the engine, and pronto then enables play.
    /// </summary>
    IEnumerator GeraCartelas()
    {
        int[] xy = new int[90];
        this.numerosCartela1 = new int[15];
        numerosCartela2 = new int[15];

        numerosCartela3 = new int[15];

        numerosCartela4 = new int[15];
        this.shuffle(this.numeros);
        // The short wait puts the shuffle and the deal on separate frames.
        yield return new WaitForSeconds(0.05f);

        for (int i = 0; i < 90; i++){
            xy[i] = this.numeros[i];
        }

        for (int i=0;i<15;i++) {
            numerosCartela1[i] = xy[i];

            numerosCartela2[i] = xy[i+15];

            numerosCartela3[i] = xy[i+30];

            numerosCartela4[i] = xy[i+45];

        }
        // Sorted cards keep each view's positions in ascending order, and the pattern indexes in
        // NumerosDoPadrao refer to these positions.
        numerosCartela1 = numerosCartela1.OrderBy(num => num).ToArray();

        numerosCartela2 = numerosCartela2.OrderBy(num => num).ToArray();

        numerosCartela3 = numerosCartela3.OrderBy(num => num).ToArray();

        numerosCartela4 = numerosCartela4.OrderBy(num => num).ToArray();

        for (int i = 0; i < 15; i++) {
            Cartela1_s.setNum(i, numerosCartela1[i]);

            Cartela2_s.setNum(i, numerosCartela2[i]);

            Cartela3_s.setNum(i, numerosCartela3[i]);

            Cartela4_s.setNum(i, numerosCartela4[i]);
        }
        Cartela1_s.Reset();
        Cartela2_s.Reset();
        Cartela3_s.Reset();
        Cartela4_s.Reset();
        cards.Clear();
        cards.Add(ParaLista(numerosCartela1));
        cards.Add(ParaLista(numerosCartela2));
        cards.Add(ParaLista(numerosCartela3));
        cards.Add(ParaLista(numerosCartela4));
        // The engine receives the same four lists the views show, in card order 0..3.
        this.raffleSystem.SetCards(cards);
        pronto= true;
         
    }
    List<int> ParaLista(int[] a)
    {
        List<int> list = new List<int>();

        for (int i = 0; i < a.Length; i++) {
            list.Add(a[i]);
        }

        return list;
    }
    void OnEnable()
    {
        foreach(Button b in btns) {
            b.interactable = false;
        }
        this.botoesProntos = false;
        Invoke("initButtons", 1f);
    }
    void initButtons()
    {
        foreach (Button b in btns) {
            b.interactable = true;
        }
        this.botoesProntos = true;
    }
    void Awake()
    {
        txtEprice.text = string.Empty;
    }
    /// <summary>
    /// Price of the next extra. A free extra at index extraGratisIndex costs 0. Otherwise it is the
    /// sum of extraPrice over all four card views, open or closed, with a floor of 1 so an extra
    /// never costs nothing by accident.
    /// </summary>
    string PrecoExtra()
    {
        
        if(extraGratis && extraGratisIndex == bolaAtual) {
            Price = 0;
            return "0";
        }else {

            int precoqq = this.Cartela1_s.extraPrice + this.Cartela2_s.extraPrice + this.Cartela3_s.extraPrice + this.Cartela4_s.extraPrice;
            
            if(precoqq <= 0) {
                precoqq = 1;
            }

            Price = precoqq;
            return precoqq.ToString(string.Empty);
        }
    }
    /// <summary>
    /// Turns the free extra off; reset and Start call it.
    /// </summary>
    void SorteiaExtraGratis()
    {
        extraGratis = false;
    }
    /// <summary>
    /// Scores the round. The local premio shadows the field until SetPremio stores it. If any card
    /// can still pay with an extra, the extra phase opens or continues, and at exactly 30 balls it
    /// announces itself with sound and background. Otherwise extra mode ends, and with no prize the
    /// controls are unlocked.
    /// </summary>
    void Apura()
    {
        int premio = this.Cartela1_s.Ganho() + this.Cartela2_s.Ganho() + this.Cartela3_s.Ganho() + this.Cartela4_s.Ganho();
        premiosPossiveis = this.Cartela1_s.posPremio() + this.Cartela2_s.posPremio() + this.Cartela3_s.posPremio() + this.Cartela4_s.posPremio();

        SetPremio(premio);

        
        if(this.premio > 0) {
            txtGanho.text = this.premio.ToString(string.Empty);
            this.temPremio = true;
        }else {
            this.temPremio = false;
        }
        if(Cartela1_s.temExtra() || Cartela2_s.temExtra() || Cartela3_s.temExtra() || Cartela4_s.temExtra()) {
            // Additional prizes are recalculated only once extras are in play, after 31 balls.
            if(bolasSorteadas > 31) {
                Cartela1_s.calculaAdicional();
                Cartela2_s.calculaAdicional();
                Cartela3_s.calculaAdicional();
                Cartela4_s.calculaAdicional();
            }
            this.PrecoExtra();
            if(bolasSorteadas == 30) {//começo do extra
                anic.SetActive(false);
                this.podeComprarExtra = true; 
                TampaExtra.SetActive(true); 
                sndAbreExtra.Play();
                Bolao.SetActive(false);
                anic.SetActive(true);
                txtMsg.text = Idioma.Get("ExtraBall")+ ": " + Price.ToString();
                fundoExtra.SetActive(true);
                TampaExtra.SetActive(true);
            }
            //possui extra
            this.temExtra = true;
            if (cartela1Aberta) {
                this.Cartela1_s.setToExtra();
            }
            if (this.cartela2Aberta) {
                this.Cartela2_s.setToExtra();
            }
            if (this.cartela3Aberta) {
                this.Cartela3_s.setToExtra();
            }
            if (this.cartela4Aberta) {
                this.Cartela4_s.setToExtra();
            }
            this.pnExtra.SetActive(this.temExtra);
            BloqueiaBotoes();
            this.txtTurbo.text = "Extra";
            txtJoga.text = Idioma.Get("Cancel");
            ((Button) btnJoga.GetComponent("Button")).interactable = true;
            ((Button) btnTurbo.GetComponent("Button")).interactable = true;
            podeComprarExtra = true; //libera a compra de extra
            
            TampaExtra.SetActive(true);
            Bolao.SetActive(false);
            anic.SetActive(true);
            txtMsg.text = Idioma.Get("ExtraBall") + ": "+this.Price.ToString();

        }else {
            //não possui extra
            this.temExtra = false;
            pnExtra.SetActive(this.temExtra);
            this.txtTurbo.text = "Turbo";
            Bolao.SetActive(false);
            anic.SetActive(true);
            // With a prize the controls stay locked, so the next step has to be joga paying it.
            if (premio == 0) {
                txtGanho.text = "0";
                this.LiberaBotoes();
            }
        }
    }
    /// <summary>
    /// Ticks every 0.9 s while autoplay is on and blinks the auto label. During suspense it steps
    /// it; otherwise it starts an atraso, which acts 4 s later if autoplay is still on.
    /// </summary>
    void jogaAuto()
    {
        if (txtAuto.text == string.Empty) {
            txtAuto.text = Idioma.Get("PlayAuto");
        }else {
            txtAuto.text = string.Empty;
        }
        
        if (autoPlay) {
            this.turbo = false;
            if (filando) {
                Avanca();
            }else {
                StartCoroutine(atraso());
            }
        }
    }
    /// <summary>
    /// After 4 s it keeps buying extras while fewer than extrasAuto are used, or steps a suspense.
    /// Otherwise it presses Play, which starts, cancels, pays or resets depending on the round
    /// state.
    /// </summary>
    IEnumerator atraso()
    {
        yield return new WaitForSeconds(4f);
        if (autoPlay) {
            this.turbo = false;
            if (((extrasAuto > 0 && temExtra && extraIndex < extrasAuto) || filando)) {
                Avanca();
            }else {
                joga();
            }
        }
    }
    void btAuto()
    {
        dAuto();
    }
    /// <summary>
    /// Stops autoplay if running. Otherwise it opens the AutoSet dialog and waits for OnAutoSet,
    /// resetting the extras count first.
    /// </summary>
    public void dAuto()
    {
        if (!pronto) {
            return;
        }

        server.resetActivity();
        if (AlgumSom() || sPgt) {
            return;
        } else {
            if (autoPlay) {
                autoPlay = false;
                pnAuto.SetActive(autoPlay);
                this.CancelInvoke("jogaAuto");
                txtAuto.text = Idioma.Get("PlayAuto");
                this.autoAnim.SetInteger("state", 0);
            } else {
                autoSet.GetComponent<AutoSet>().onSet -= OnAutoSet;
                autoSet.GetComponent<AutoSet>().onSet += OnAutoSet;
                autoSet.SetActive(true);
                extrasAuto = 0;
            }
        }
    }
    /// <summary>
    /// A negative value means the dialog was cancelled. Otherwise autoplay starts with a as the
    /// extras to buy per round.
    /// </summary>
    void OnAutoSet(int a)
    {
        if (a > -1) {
            extrasAuto = a;
            InvokeRepeating("jogaAuto", 0f, 0.9f);
            autoPlay = true;
            pnAuto.SetActive(autoPlay);
            this.autoAnim.SetInteger("state", 1);
            UnityEngine.MonoBehaviour.print("Comprar: " + extrasAuto);
        }
    }
    /// <summary>
    /// Shows the winning cards and counts the prize into credits in steps every 0.1 s. It then
    /// reports the round, adds the prize to the paid total, persists credits, zeroes the prize and
    /// resets, after 1.5 s unless autoplay. A second call while running returns at once.
    /// </summary>
    IEnumerator PagaPremio()
    {
        if (pagandoPremio) {
            yield break;
        }
        pagandoPremio = true;
        if (logPendente) {
            try {
                double acum = acumulado / 100d;
                LogJogada.instance.sendBingoLog(Cartela1_s.Ganho(), Cartela2_s.Ganho(), Cartela3_s.Ganho(), Cartela4_s.Ganho(), premio, acum, creditos + premio);
            } catch (Exception e) {
                Debug.LogWarning("Plus3: envio do log do bingo falhou: " + e.Message);
            }
            logEnviado = true;
            logPendente = false;
        }
        if (cartela1Aberta) {
            Cartela1_s.MostraGanhos();
        }
        if (cartela2Aberta) {
            Cartela2_s.MostraGanhos();
        }
        if (cartela3Aberta) {
            Cartela3_s.MostraGanhos();
        }
        if (cartela4Aberta) {
            Cartela4_s.MostraGanhos();
        }
        if (premio > 0) {
            sndIniPg.Play();
            txtMsg.text = Idioma.Get("Won") + ": " + premio.ToString();
            sndPGContinua.loop = true;
            sndPGContinua.Play();
            // The prize is re-summed from the cards just before the count-up.
            SetPremio(Cartela1_s.Ganho() + Cartela2_s.Ganho() + Cartela3_s.Ganho() + Cartela4_s.Ganho());
            if (Cartela1_s.pagouAcumulado || Cartela2_s.pagouAcumulado || Cartela3_s.pagouAcumulado || Cartela4_s.pagouAcumulado) {
                try {
                    dbase.ResetAcumBingo();
                    acumulado = dbase.acum6ini;
                    GetDbValues();
                } catch (Exception e) {
                    Debug.LogWarning("Plus3: reset do acumulado do bingo falhou: " + e.Message);
                }
            }
            int restante = premio;
            // Step size follows the remainder, 1001, 101, 11 or 1, but is at least a thirtieth of
            // the prize and never more than what is left. For 250 the steps are 101, 101, 11, 11,
            // 11, 11, 4: seven ticks.
            int passoMinimo = restante / 30;
            if (passoMinimo < 1) {
                passoMinimo = 1;
            }
            while (restante > 0) {
                pagando = true;
                int passo;
                if (restante > 1000) {
                    passo = 1001;
                } else if (restante > 100) {
                    passo = 101;
                } else if (restante > 10) {
                    passo = 11;
                } else {
                    passo = 1;
                }
                if (passo < passoMinimo) {
                    passo = passoMinimo;
                }
                if (passo > restante) {
                    passo = restante;
                }
                restante -= passo;
                creditos += passo;
                // creditos grows on screen only; dbase.SetCredito below persists the total after
                // the count-up ends.
                yield return new WaitForSeconds(0.1f);
                txtCreditos.text = creditos.ToString();
                txtGanho.text = restante.ToString();
            }
        }
        sndPGContinua.Stop();
        // The round is reported with the prize before it is zeroed.
        FechaRodada(premio);
        FechamentoRodada.Protegido("IncreasePremiado", () => {
            dbase.IncreasePremiado(premio * variaveis.CurrentGameCoin);
        });
        dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
        ZeraPremio();
        temPremio = false;
        if (!autoPlay) {
            yield return new WaitForSeconds(1.5f);
        }
        pagando = false;
        print("reset 1512");
        reset();
        pagandoPremio = false;
        if (LockCheck.instance != null && LockCheck.instance.sPgt) {
            LockCheck.instance.updatePGS();
        }
    }
    /// <summary>
    /// Opens or closes card a between rounds. Closing is refused when fewer than two cards are
    /// open. When closing leaves one card, that card's toggle is disabled so it cannot be closed.
    /// Opening a card re-enables every toggle. The bet is recomputed and the card's cover shown or
    /// hidden.
    /// </summary>
    public void fechaCartela(int a)
    {
        estadoCartelas[0] = cartela1Aberta;
        estadoCartelas[1] = cartela2Aberta;
        estadoCartelas[2] = cartela3Aberta;
        estadoCartelas[3] = cartela4Aberta;
        // Reads as "(card open and fewer than two open) or mid-round".
        if (estadoCartelas[a] && cartelasAbertas < 2 || !ocioso) {
            return;
        }
        // With two open and one closing, the survivor's toggle is disabled.
        if (cartelasAbertas == 2 && estadoCartelas[a]) {
            for (int i = 0; i < estadoCartelas.Length; i++) {
                if (estadoCartelas[i] && i != a) {
                    cartelaToglle[i].interactable = false;
                }
            }
        }
        if (estadoCartelas[a]) {
            estadoCartelas[a] = false;
            sndFechaCartela.Play();
        } else {
            estadoCartelas[a] = true;
            sndAbreCartela.Play();
            for (int i = 0; i < estadoCartelas.Length; i++) {
                cartelaToglle[i].interactable = true;
            }
        }
        cartela1Aberta = estadoCartelas[0];
        cartela2Aberta = estadoCartelas[1];
        cartela3Aberta = estadoCartelas[2];
        cartela4Aberta = estadoCartelas[3];
        int abertas = 0;
        foreach (bool aberta in estadoCartelas) {
            if (aberta) {
                abertas++;
            }
        }
        cartelasAbertas = abertas;
        AtualizaAposta();
        tampas[a].SetActive(!estadoCartelas[a]);
        print("Cartelas Abertas: " + cartelasAbertas);
    }
    public void Menu()
    {
        // Leaves only when ready and with no prize pending or being paid. PagaPremio with a zero
        // prize still resets the table, and the round is reported before the scene changes.
        if (!pronto || pagando || premio > 0) {
            return;
        }
        StartCoroutine(PagaPremio());
        FechaRodada(premio);
        // A single-game build stays in this scene.
        if (SingleGameCfg.isSingleGame) {
            return;
        }
        SceneUtils.LoadGameMenu(false);
    }
    void OnSetCredits(DatabaseHandler.OnSetCreditsEvent a)
    {
        creditos = a.Value;
    }
    /// <summary>
    /// Every prize change goes through SalvaPremio, so PlayerPrefs never lags behind the field.
    /// </summary>
    void ZeraPremio()
    {
        premio = 0;
        SalvaPremio();
    }
    public void SetPremio(int a)
    {
        premio = a;
        SalvaPremio();
    }
    void SalvaPremio()
    {
        // The key is written and saved on each call rather than batched.
        PlayerPrefs.SetInt("premio", premio);
        PrefsDisco.SalvarPremioPendente();
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Accepts a Magic Ball pick only while one is pending, when the number is among the candidates
    /// and the engine agrees for this index. It then reveals the ball, copies the engine's number
    /// for that slot into bolas and clears the pending state. On false nothing changes.
    /// </summary>
    public bool TrySelectMagicBallByNumber(int number)
    {
        if (!magicBallAguardando) {
            return false;
        }
        if (!magicBallCandidatos.Contains(number)) {
            return false;
        }

        bool allowed = raffleSystem.ApplyMagicChoice(magicBallIndex, number, magicBallBusinessWindow);
        if (!allowed) {
            return false;
        }
        magicBall.OnRevealEvent -= OnMagicBallRevealed;
        magicBall.OnRevealEvent += OnMagicBallRevealed;
        this.Bolao.GetComponent<BigBallPlus3>().SetBall(number);
        magicBall.Reveal();
        // O numero exibido e o mesmo numero jogado.
        bolas[magicBallIndex] = raffleSystem.GetNumber(magicBallIndex);
        magicBallIndex = -1;
        magicBallCandidatos.Clear();
        txtMsg.text = "Magic Ball: " + number;
        return true;
    }
    // Revela a Magic Ball com o numero dado.
    void RevelaMagicBall(int a)
    {
        // Resubscribing before Reveal ensures the waiting loops end when the reveal finishes,
        // without stacking handlers.
        magicBall.OnRevealEvent -= OnMagicBallRevealed;
        magicBall.OnRevealEvent += OnMagicBallRevealed;
        this.Bolao.GetComponent<BigBallPlus3>().SetBall(a);
        magicBall.Reveal();
    }

    /// <summary>
    /// Ends the wait in Sorteia and CompraExtra and hides the picker.
    /// </summary>
    public void OnMagicBallRevealed()
    {
        magicBallAguardando = false;
        magicBall.gameObject.SetActive(false);
    }
    /// <summary>
    /// Decides whether ball a becomes a Magic Ball: the chance roll, the per-round cap, the start
    /// index and at least one engine candidate among the open cards' numbers. On success it arms
    /// the wait, counts it against the cap and prompts the player.
    /// </summary>
    bool TentaMagicBall(int a)
    {
        if (!magicBallEnabled) {
            return false;
        }
        if (UnityEngine.Random.value > Mathf.Clamp01(magicBallChancePerEligibleDraw)) {
            return false;
        }
        if (this.magicBallsNoJogo >= magicBallMaxPerGame) {
            return false;
        }
        if (a < magicBallStartDrawIndex) {
            return false;
        }

        List<int> candidates = NumerosCartelasAbertas();
        // Candidates come from the engine, limited to numbers on open cards; an empty list cancels
        // the Magic Ball before any state changes.
        magicBallCandidatos = raffleSystem.GetMagicCandidates(a, candidates);
        if (magicBallCandidatos.Count == 0) {
            return false;
        }

        magicBallAguardando = true;
        magicBallIndex = a;
        this.magicBallsNoJogo++;
        txtMsg.text = Idioma.Get("MagicBallPick");
        return true;
    }
    void LimpaMagicBall()
    {
        magicBallAguardando = false;
        magicBallIndex = -1;
        magicBallCandidatos.Clear();
    }
    /// <summary>
    /// Distinct numbers of the open cards; the HashSet drops duplicates and gives no particular
    /// order.
    /// </summary>
    List<int> NumerosCartelasAbertas()
    {
        HashSet<int> candidates = new HashSet<int>();
        if (this.cartela1Aberta) {
            for (int i = 0; i < numerosCartela1.Length; i++) {
                candidates.Add(numerosCartela1[i]);
            }
        }
        if (this.cartela2Aberta) {
            for (int i = 0; i < numerosCartela2.Length; i++) {
                candidates.Add(numerosCartela2[i]);
            }
        }
        if (this.cartela3Aberta) {
            for (int i = 0; i < numerosCartela3.Length; i++) {
                candidates.Add(numerosCartela3[i]);
            }
        }
        if (this.cartela4Aberta) {
            for (int i = 0; i < numerosCartela4.Length; i++) {
                candidates.Add(numerosCartela4[i]);
            }
        }
        return candidates.ToList();
    }
    /// <summary>
    /// Indexes 0..3 of the open cards, in card order, for SetActiveCardIndexes.
    /// </summary>
    List<int> IndicesCartelasAbertas()
    {
        List<int> indexes = new List<int>();
        if (cartela1Aberta) indexes.Add(0);
        if (cartela2Aberta) indexes.Add(1);
        if (cartela3Aberta) indexes.Add(2);
        if (cartela4Aberta) indexes.Add(3);
        return indexes;
    }

    /// <summary>
    /// Turns "one in N rounds with four cards" into a rate per round scaled by open cards: N 70
    /// with two cards open gives (1/70)·(2/4) = 1/140. Non-positive N gives 0.
    /// </summary>
    float umemq(int chance)
    {
        if(chance<=0)
            return 0.0f;
        else
            return (1.0f / (float)chance) * ((float)Mathf.Clamp(cartelasAbertas, 1, 4) / 4.0f);
    }

    void ConfiguraMotor()
    {
        if (raffleSystem == null) {
            return;
        }
        // Paired arrays: the k-th frequency goes with the k-th prize taken from Plus3Math.Premios,
        // and both follow the level order 0..7 that NumerosDoPadrao uses.
        raffleSystem.CardPayoutEvaluator = Plus3Math.PagamentoDaCartela;
        raffleSystem.DecisionWindow = 30;
        raffleSystem.ExtraStartIndex = 30;
        raffleSystem.SetRoundTargetProfile(
            new float[] {
                umemq(umEmQuantasCruz),
                umemq(umEmQuantasTriangulo),
                umemq(umEmQuantasQuadrado),
                umemq(umEmQuantasLetra),
                umemq(umEmQuantasMW),
                umemq(umEmQuantasDuploTriangulo),
                umemq(umEmQuantasPerimetro),
                umemq(umEmQuantasBingo)
            },
            new float[] {
                Plus3Math.Premios[2],
                Plus3Math.Premios[3],
                Plus3Math.Premios[5],
                Plus3Math.Premios[6],
                Plus3Math.Premios[8],
                Plus3Math.Premios[9],
                Plus3Math.Premios[10],
                Plus3Math.Premios[11]
            });

        // The engine calls NumerosDoPadrao when it needs the numbers that complete a prize level.
        raffleSystem.NumerosDoNivel = NumerosDoPadrao;
    }

    /// <summary>
    /// Returns the card numbers forming the pattern for level a on a random open card. Levels 1 to
    /// 3 choose among variants at random, e.g. level 3 takes M below 0.34, W below 0.67, otherwise
    /// the two L shapes joined. It returns null for an unknown level, no usable card or a number
    /// outside 1..90.
    /// </summary>
    List<int> NumerosDoPadrao(int a)
    {
        int[] pattern;
        switch (a) {
            case 0: pattern = Plus3Math.CruzPattern; break;
            case 1: pattern = UnityEngine.Random.value < 0.5f?Plus3Math.TrianguloPattern:Plus3Math.Triangulo2Pattern; break;
            case 2: pattern = UnityEngine.Random.value < 0.5f?Plus3Math.QuadradoPattern:
                Plus3Math.Juntar(new int[][] { Plus3Math.VPattern, Plus3Math.V2Pattern }); break;
            case 3: float value = UnityEngine.Random.value; pattern = 
                    value<0.34f?Plus3Math.MPattern:
                    value<0.67f?Plus3Math.WPattern:
                    Plus3Math.Juntar(new int[][] { Plus3Math.L1Pattern, Plus3Math.L2Pattern }); break;
            case 4: pattern = Plus3Math.MWPattern; break;
            case 5: pattern = Plus3Math.DuploTrianguloPattern; break;
            case 6: pattern = Plus3Math.PerimetroPattern; break;
            case 7: pattern = Plus3Math.FullPattern; break;
            default: return null;
        }
        int[] mainNumbers = CartelaAleatoria();
        if(mainNumbers == null) 
            return null;
        List<int> numbers = new List<int>();
        for(int iPattern = 0; iPattern < pattern.Length; iPattern++) {
            int iNumber = pattern[iPattern];
            // Pattern indexes outside the card's 15 positions are skipped.
            if(iNumber < 0 || iNumber >= mainNumbers.Length)
                continue;
            int number = mainNumbers[iNumber];
            if(number <= 0 || number > 90)
                return null;
            numbers.Add(number);
        }
        return numbers;
    }
    /// <summary>
    /// Picks one open card with all 15 numbers, uniformly at random; null when no open card
    /// qualifies.
    /// </summary>
    int[] CartelaAleatoria()
    {
        List<int[]> cardsN = new List<int[]>();

        if (cartela1Aberta) {
            if (numerosCartela1 != null && numerosCartela1.Length == 15)
                cardsN.Add(numerosCartela1);
        }
        if (cartela2Aberta) {
            if (numerosCartela2 != null && numerosCartela2.Length == 15)
                cardsN.Add(numerosCartela2);
        }
        if (cartela3Aberta) {
            if (numerosCartela3 != null && numerosCartela3.Length == 15)
                cardsN.Add(numerosCartela3);
        }
        if (cartela4Aberta) {
            if (numerosCartela4 != null && numerosCartela4.Length == 15)
                cardsN.Add(numerosCartela4);
        }
        if (cardsN.Count == 0)
            return null;

        return cardsN[UnityEngine.Random.Range(0, cardsN.Count)];
    }
}
