/*
 * Runs a four-card video bingo round: it deals cards from a shuffled 1–90 pool, charges the bet,
 * draws 30 balls from raffleManager and marks them on the CartelaSB components, then may sell
 * extra balls before paying the prize. Credits, the jackpot value acum and the pending prize are
 * written to Database and PlayerPrefs at each money step. Update polls the keyboard and mirrors
 * buttons, while the coroutines sorteio, compraExtra, filar, revelaExtras and pagaPremio drive the
 * phases of a round through shared flags such as prontoSorteio, mostrou_extra, filando, bingo and
 * bolaIndex. reset returns everything to the pre-bet state. Start must create dbase and the cards
 * before play, and cartelasProntas gates most actions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Globalization;
using System.Linq;
using System;
using Leguar.TotalJSON;
using BestHTTP;

public partial class ShowBall3 : MonoBehaviour
{
    public LottoSeq Lotto;

    public GameObject pixButton;

    public Toggle tMenu;
    public GameObject pnAuto;
    public GameObject pnExtra;
    public GameObject autoSet;
    public GameObject helpScr;

    public Text txtID;

    public Text pgtDisp;
    public SubmitInputField pgPass;

    /// <summary>
    /// Counts calls to showPass; the third call opens the password field and the count starts
    /// again.
    /// </summary>
    int passcnt = 0;

    public Button[] btnsMenus;

    /// <summary>
    /// Set from the type-0 reply of chkDevice; it is true only when the server answers success 1
    /// with the message "Descreditado".
    /// </summary>
    private bool descreditado = false;
    /// <summary>
    /// True while a chkDevice request is running; pagamentoClick also sets it so that repeated
    /// clicks do not open a second withdrawal.
    /// </summary>
    private bool cobrando = false;
    public Button[] btns;
    /// <summary>
    /// False during the first second after OnEnable; onClick ignores card clicks until initButtons
    /// sets it.
    /// </summary>
    private bool botoesAtivos = false;
    /// <summary>
    /// Set when a round's log is opened in sorteio. Whichever of reset, fastPay or pagaPremio runs
    /// first sends the bingo log and clears it, so each round is logged once.
    /// </summary>
    private bool logPendente = false;
    private bool inprog = false;
    private bool sorteioEmCurso = false;
    /// <summary>
    /// Handle of the running aguardaPagamento, so verificaServidor starts at most one;
    /// aguardaPagamento sets it back to null when it ends.
    /// </summary>
    private Coroutine pgtCoroutine;
    private bool servidorOcupado = false;
    /// <summary>
    /// Held state of the Y and N keys; when both are held, leTeclado calls Menu.
    /// </summary>
    private bool teclaY = false;
    private bool teclaN = false;
    private int cliquesCredito = 0;
    private bool pedidoPagamento = false;
    /// <summary>
    /// Geometry of the two labels that criaSelo places around txtEprice: the offsets are vertical
    /// shifts of the anchored position, the top one upward and the bottom one downward, all in UI
    /// units.
    /// </summary>
    private const float SeloTopOffset = 46f;
    private const float SeloBotOffset = 42f;
    private const float SeloLargura = 150f;
    private const float SeloTopAltura = 28f;
    private const float SeloBotAltura = 24f;
    private const int SeloTopFonte = 18;
    private const int SeloBotFonte = 14;
    /// <summary>
    /// Number of extra balls that auto play buys in each round, set by AutoSet through defineAuto;
    /// 0 buys none.
    /// </summary>
    private int buycnt = 0;
    private bool sentRaffleLog = false;
    private bool pagandoPremio = false;
    public Transform game;
    public Animator autoAnim;

    public GameObject fundo1;
    public GameObject fundo2;
    public GameObject fundo3;
    public GameObject fundo4;

    public GameObject btnJoga;
    public GameObject btnTurbo;
    public GameObject btnAposta;
    public GameObject btnTroca;
    public GameObject btnAuto;
    public GameObject btnMenu;

    public GameObject pgtScreen;
    public Text pgtCredito;
    public Text pgtDinheiro;
    public bool sPgt;

    private ServerGame server;

    public string pais;

    public int cliques = 0;
    public bool anular;

    public Text txtAcumulado;

    public GameObject tampaAcumulado;

    public Text txtPosPremio;

    /// <summary>
    /// Sum of posPremio over the four cards, shown in txtPosPremio after each prize check.
    /// </summary>
    private int totalPosPremio = 0;
    public AudioSource sndFilar;
    public GameObject Filar;
    public Animator filaAni;
    /// <summary>
    /// Frame counter of the filar animation: taps 1–10 step frames a1..a10, and the next tap runs
    /// a11..a17 and reveals the ball.
    /// </summary>
    private int filarcnt = 0;
    private bool filando = false;
    public AudioSource sndPGContinua;

    public GameObject[] xExtra;
    public GameObject bolaExtra3;

    public GameObject fundoExtra;
    public Animator infAni;
    public Text txtEprice2;
    public Text txtGanho;
    public GameObject jxw;
    public GameObject tampaExtra;
    public Text txtEprice;

    private GameObject seloTop;
    private GameObject seloBot;
    private Text seloTopTxt;
    private Text seloBotTxt;

    public Text txtTurbo;
    public Text txtJoga;
    public Text txtPremio;
    public Text txtAuto;
    public Text txtAposta;
    public Text txtCreditos;
    public AudioSource sndAbreExtra;
    public AudioSource sndIniPg;
    public Text[] txtPremios;
    public GameObject Bolao;
    public Transform fim1;
    public Transform fim2;
    public Transform fim3;
    public Transform fim4;
    public Transform fim5;
    public Text txtBolas;

    /// <summary>
    /// Update shows the extra price only while both this and mostrou_extra are true.
    /// </summary>
    private bool mostraPrecoExtra;
    private bool compraExtraEmCurso;
    private bool turbo;
    /// <summary>
    /// Drawn once per round by sorteiaExtraGratis; when bolaIndex reaches bolaGratis, precoExtra
    /// prices the extra at 0.
    /// </summary>
    private bool extraGratis;
    private int bolaGratis;
    /// <summary>
    /// Credits in game units, which are the Database value divided by variaveis.CurrentGameCoin;
    /// every DB write multiplies back by the coin.
    /// </summary>
    private int creditos = 0;
    /// <summary>
    /// Price of the next extra ball, written as a side effect of each precoExtra call and read by
    /// compraExtra.
    /// </summary>
    private int Price;
    /// <summary>
    /// aposta times totalc, computed only in atualizaAposta; joga charges it at the start of a
    /// round.
    /// </summary>
    private int valorAposta;
    /// <summary>
    /// Prize of the current round. It changes only through SetPremio and zeraPremio, which persist
    /// it.
    /// </summary>
    private int premio = 0;
    private bool autoAtivo = false;
    private Database dbase;
    /// <summary>
    /// Jackpot in Database units, capped at dbase.acum6max; acupor is the percentage of each bet
    /// that SetAcumulado adds to it.
    /// </summary>
    private double acum;
    private int contadorEntrada = 0;
    private double acupor;
    /// <summary>
    /// Credits inserted by keyboard and not yet committed; FixEntrada adds them in one step when
    /// the poeCredito countdown ends.
    /// </summary>
    private double creditoPendente = 0;
    private bool pagou;
    public GameObject bola1;
    public GameObject bola2;
    public GameObject bola3;
    public GameObject bolaExtra1;
    public GameObject bolaExtra2;
    public Transform stpos;
    public Animator speedBar;
    public GameObject anic;
    private GameObject clone;
    /// <summary>
    /// bolaIndex is the slot in bolas used by the next ball, and bolasContadas counts every ball
    /// given in the round, extras included; verificaPremio uses the count to tell the first check
    /// at 30 from later ones.
    /// </summary>
    private int bolasContadas = 0;
    private int bolaIndex = 0;
    private int extras = 0;
    private bool mostrou_extra;
    private bool bingo = false;
    private bool sorteioTerminado = false;
    /// <summary>
    /// Start-up x positions of fim1..fim5, restored by reset.
    /// </summary>
    private float p1x;
    private float p2x;
    private float p3x;
    private float p4x;
    private float p5x;

    public GameObject Cartela1;
    public GameObject Cartela2;
    public GameObject Cartela3;
    public GameObject Cartela4;
    public CartelaSB Cartela1_s;
    public CartelaSB Cartela2_s;
    public CartelaSB Cartela3_s;
    public CartelaSB Cartela4_s;

    public RaffleManager raffleManager;
    /// <summary>
    /// Set at the end of geraCartelas; joga, btTurbo, setAposta, Numera, dAuto and Menu do nothing
    /// until it is true.
    /// </summary>
    private bool cartelasProntas = false;
    private bool jogoEmAndamento = false;
    /// <summary>
    /// Ticks left in the one-second window that doDelay opens; delayLivre becomes true after the
    /// count reaches 0.
    /// </summary>
    private int delayCount = 0;
    private int[] numsCartela1 = new int[15];
    private int[] numsCartela2 = new int[15];
    private int[] numsCartela3 = new int[15];
    private int[] numsCartela4 = new int[15];

    /// <summary>
    /// Every ball object spawned during a round; reset destroys them all.
    /// </summary>
    List<GameObject> cls = new List<GameObject>();

    /// <summary>
    /// Makes the first reset, called at start, skip sending a bingo log because no round has been
    /// played yet.
    /// </summary>
    private bool primeiroReset = true;

    public System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CreateSpecificCulture("PT-BR");

    /// <summary>
    /// Flags for extra-ball slots 0–9 plus slot 10 for the ball bought at bolaIndex 40; reset
    /// replaces the array.
    /// </summary>
    bool[] filarBola = new bool[11];

    /// <summary>
    /// Cleared while filar runs its final reveal and for one second after it, so further taps are
    /// ignored in that time.
    /// </summary>
    private bool prepf = true;
    /// <summary>
    /// Number of cards in play, from 1 to 4; onClick keeps at least one card.
    /// </summary>
    private int totalc = 4;
    /// <summary>
    /// Prize multipliers per prize row; each label shows premios[x] * aposta, so txtPremios may
    /// have at most 12 entries.
    /// </summary>
    private int[] premios = { 3, 3, 8, 10, 40, 40, 100, 100, 200, 500, 750, 1500 };
    /// <summary>
    /// speed and velocidadeBola change together in setSpeed, in the pairs (1,1), (2,5) and (3,9).
    /// </summary>
    private int speed = 2;
    private int velocidadeBola = 5;
    private int aposta = 1;
    /// <summary>
    /// Balls of the round: slots 0–29 are the main draw and later slots hold extra balls.
    /// </summary>
    int[] bolas = new int[60];
    /// <summary>
    /// Pool of the numbers 1–90, filled in Start and shuffled in place by geraCartelas.
    /// </summary>
    int[] numeros = new int[90];

    /// <summary>
    /// Whether each of cards 1–4 is in play; only active cards are marked and counted in the bet.
    /// </summary>
    private bool prep1 = true;
    private bool prep2 = true;
    private bool prep3 = true;
    private bool prep4 = true;
    /// <summary>
    /// Both become false when joga charges a bet, and reset is the only place that sets them back
    /// to true.
    /// </summary>
    private bool prontoSorteio = true;
    private bool prontoAposta = true;

    public List<List<int>> cards = new List<List<int>>();

    /// <summary>
    /// False for one second after doDelay runs, which limits how fast auto play and extra purchases
    /// can repeat.
    /// </summary>
    private bool delayLivre = true;

    /// <summary>
    /// Sets Behaviour.enabled on the menu buttons rather than interactable, so disabled buttons
    /// ignore clicks without changing their look.
    /// </summary>
    private void habilitaMenus(bool a)
    {
        foreach (var item in btnsMenus)
        {
            item.enabled = a;
        }
    }

    public void showPass()
    {
        passcnt++;
        if (passcnt > 2)
        {
            pgPass.text = String.Empty;
            pgPass.gameObject.SetActive(true);
            passcnt = 0;
        }
    }

    public void pagamentoManual()
    {
        // Acts only while the payment screen is open and the typed text matches the stored
        // "pgtPass" preference. RetirarPagamento then takes its second branch, because sPgt is
        // true, and cashes out.
        if (this.sPgt && (this.pgPass.text == PlayerPrefs.GetString("pgtPass", "1234")))
        {
            GlobalDatabase.MarcaOrigemSaida("senha");
            pgPass.text = String.Empty;
            pgPass.gameObject.SetActive(false);
            passcnt = 0;
            RetirarPagamento();
        }
    }

    /// <summary>
    /// Type 0 is sent when the payment screen opens and type 1 after a cash-out. It holds cobrando
    /// for the request and updates descreditado from the reply.
    /// </summary>
    IEnumerator chkDevice(int type)
    {
        print("sendcobrar " + type);
        cobrando = true;
        if (type == 0)
        {
            descreditado = false;
        }
        string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID.ToString() + "&tipo=" + type.ToString();
        var request = new HTTPRequest(new Uri(url));
        yield return request.Send();
        if (request.Response != null)
        {
            JSON json = null;
            // A reply that does not parse leaves json null; the request is then treated as not
            // debited and the coroutine ends.
            try { json = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
            if (json == null)
            {
                descreditado = false;
                cobrando = false;
                yield break;
            }
            if (type == 0)
            {
                if (json.ContainsKey("success"))
                {
                    if (json.GetInt("success") == 1 && json.GetString("msg") == "Descreditado")
                    {
                        descreditado = true;
                    }
                    else descreditado = false;
                }
                else descreditado = false;
            }
            else
            {
                // For type 1, any reply other than success 1 with "Cobrado" starts a new request
                // at once, with no delay and no limit on retries.
                if (json.ContainsKey("success"))
                {
                    if (json.GetInt("success") == 1 && json.GetString("msg") == "Cobrado")
                    {
                        descreditado = false;
                    }
                    else StartCoroutine(chkDevice(type));
                }
                else StartCoroutine(chkDevice(type));
            }
        }
        else descreditado = false;

        cobrando = false;
    }

    void Awake()
    {
        txtEprice.text = string.Empty;
        tampaExtra.SetActive(false);
    }

    /// <summary>
    /// The play buttons stay locked for one second after each enable, and initButtons unlocks them
    /// through a call by name.
    /// </summary>
    void OnEnable()
    {
        foreach (var item in btns)
        {
            item.interactable = false;
        }
        botoesAtivos = false;
        Invoke("initButtons", 1f);
    }

    void initButtons()
    {
        foreach (var item in btns)
        {
            item.interactable = true;
        }
        botoesAtivos = true;
    }

    /// <summary>
    /// Fisher–Yates shuffle: the int overload of Random.Range excludes its maximum, so r falls in
    /// [i, Length-1]. For example, with 90 items, i = 0 swaps a[0] with any of the 90 slots and i =
    /// 89 swaps the last slot with itself.
    /// </summary>
    void shuffle(int[] a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            int temp = a[i];
            int r = UnityEngine.Random.Range(i, a.Length);
            a[i] = a[r];
            a[r] = temp;
        }
    }

    /// <summary>
    /// When auto play is on, the auto button stays usable so the player can still stop it.
    /// </summary>
    void desativaBotoes()
    {
        btnAposta.GetComponent<Button>().interactable = false;
        btnTroca.GetComponent<Button>().interactable = false;
        if (!autoAtivo)
        {
            btnAuto.GetComponent<Button>().interactable = false;
        }
        habilitaMenus(false);
    }

    /// <summary>
    /// The auto button is always re-enabled, but during auto play the bet, card-change and menu
    /// buttons stay locked.
    /// </summary>
    void ativaBotoes()
    {
        btnAuto.GetComponent<Button>().interactable = true;
        if (autoAtivo)
            return;
        btnAposta.GetComponent<Button>().interactable = true;
        btnTroca.GetComponent<Button>().interactable = true;
        habilitaMenus(true);
    }

    /// <summary>
    /// Works only between rounds and cycles speed 1 → 2 → 3 → 1. The speedBar animator state
    /// follows speed.
    /// </summary>
    void setSpeed()
    {
        if (prontoAposta)
        {
            if (speed == 1)
            {
                speed = 2;
                velocidadeBola = 5;
            }
            else if (speed == 2)
            {
                speed = 3;
                velocidadeBola = 9;
            }
            else
            {
                speed = 1;
                velocidadeBola = 1;
            }
            speedBar.SetInteger("state", speed);
        }
    }

    /// <summary>
    /// Draws and shows the 30 main balls. It logs the round, marks the balls on the active cards
    /// and calls verificaPremio, which decides the prize and whether the extra-ball phase opens. It
    /// clears sorteioEmCurso only at the very end, and aguardaPagamento waits on that flag.
    /// </summary>
    IEnumerator sorteio()
    {
        // One entry per card, 1 when the card is in play; it is passed only to the round log.
        int[] aa = new int[4];

        if (prep1)
        {
            aa[0] = 1;
        }
        if (prep2)
        {
            aa[1] = 1;
        }
        if (prep3)
        {
            aa[2] = 1;
        }
        if (prep4)
        {
            aa[3] = 1;
        }

        // Runs before the forced-bingo check so that AccumulatedActive reflects the current bet
        // and card count.
        atualizaAposta();

        Debug.Log("[destrava] bingo: sorteio iniciado, destrava lido = " + (dbase != null ? dbase.GetDestrava().ToString() : "dbase NULO"));
        // Arma o bingo forçado só quando a aposta atual dá direito ao acumulado;
        // caso contrário o pedido continua armado para a próxima rodada.
        if (dbase != null && dbase.GetDestrava() == 6 && !raffleManager.BingoForcado)
        {
            if (raffleManager.AccumulatedActive)
            {
                Debug.Log("[destrava] acumulado 6 (bingo) solto pelo administrador — proxima cartela sai premiada");
                raffleManager.ForcarBingo();
            }
            else
            {
                Debug.Log("[destrava] acumulado 6 pedido, mas a aposta atual nao da direito ao acumulado — pedido CONTINUA armado");
            }
        }

        // The raffle gets the bet value and the number of cards, and its sequence replaces bolas;
        // the loop below reads slots 0–29.
        bolas = raffleManager.StartRaffle(valorAposta, totalc).ToArray();

        sentRaffleLog = false;
        LogJogada.instance.initBingo(creditos, valorAposta, aa, bolas, numsCartela1, numsCartela2, numsCartela3, numsCartela4, autoAtivo, "ShowBall");
        logPendente = true;

        Cartela1_s.limpaCor();
        Cartela2_s.limpaCor();
        Cartela3_s.limpaCor();
        Cartela4_s.limpaCor();

        txtGanho.text = string.Empty;
        // Stops early when a previous round's balls have not been cleared by reset, before any
        // button or flag is changed.
        if (bolaIndex > 0)
        {
            print("eok");
            yield break;
        }
        bolasContadas = 0;
        prontoSorteio = false;

        desativaBotoes();

        anic.SetActive(false);
        sorteioTerminado = false;
        infAni.Play("st", 0);
        Bolao.SetActive(true);
        Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[bolaIndex]);

        bolaIndex = 0;
        if (Lotto != null)
            Lotto.IncSeq();

        // Before each ball, it waits at most 6 seconds while any card is still playing a sound,
        // then shows the ball, launches it and marks it.
        while (bolaIndex < 30)
        {
            var t = Time.time + 6f;
            while ((Cartela1_s.anySound() || Cartela2_s.anySound() || Cartela3_s.anySound() || Cartela4_s.anySound()) && Time.time < t)
            {
                yield return new WaitForSeconds(0.2f);
            }

            Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[bolaIndex]);

            lancaBola();

            txtBolas.text = (bolaIndex + 1).ToString();

            if (prep1)
                Cartela1_s.check(bolas[bolaIndex]);
            if (prep2)
                Cartela2_s.check(bolas[bolaIndex]);
            if (prep3)
                Cartela3_s.check(bolas[bolaIndex]);
            if (prep4)
                Cartela4_s.check(bolas[bolaIndex]);

            // Pause between balls: 0.08 s in turbo, otherwise 1.1 s, 0.2 s or 0.1 s for speeds 1,
            // 2 and 3.
            if (turbo)
            {
                yield return new WaitForSeconds(0.08f);
            }
            else
            {
                if (speed == 1)
                {
                    yield return new WaitForSeconds(1.1f);
                }
                else if (speed == 2)
                {
                    yield return new WaitForSeconds(0.2f);
                }
                else if (speed == 3)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
            bolaIndex++;
            bolasContadas++;
        }

        verificaPremio();

        if (bolasContadas > 30)
        {
            Cartela1_s.desativaAcumulado(false);
            Cartela2_s.desativaAcumulado(false);
            Cartela3_s.desativaAcumulado(false);
            Cartela4_s.desativaAcumulado(false);
            yield return new WaitForSeconds(0.1f);
        }

        Bolao.SetActive(false);
        anic.SetActive(true);
        turbo = false;
        sorteioTerminado = true;

        // The two-second pause lets the end of the draw be seen before Play and Turbo are
        // unlocked.
        yield return new WaitForSeconds(2f);

        btnJoga.GetComponent<Button>().interactable = true;
        btnTurbo.GetComponent<Button>().interactable = true;
        sorteioEmCurso = false;
    }

    /// <summary>
    /// Between rounds only, the per-card bet cycles 1, 2, …, 10, 15, 20 and back to 1. For example,
    /// aposta 10 becomes 15, and prize row 0 then shows 3 * 15 = 45.
    /// </summary>
    void setAposta()
    {
        server.resetActivity();
        if (!cartelasProntas)
            return;
        if (!prontoAposta)
            return;

        if (aposta < 10)
        {
            aposta++;
        }
        else if (aposta == 10)
        {
            aposta = 15;
        }
        else if (aposta == 15)
        {
            aposta = 20;
        }
        else
        {
            aposta = 1;
        }

        Cartela1_s.setAposta(aposta);
        Cartela2_s.setAposta(aposta);
        Cartela3_s.setAposta(aposta);
        Cartela4_s.setAposta(aposta);

        for (int x = 0; x < txtPremios.Length; x++)
        {
            int vl = premios[x] * aposta;
            txtPremios[x].text = vl.ToString();
        }

        atualizaAposta();
    }

    /// <summary>
    /// The jackpot is in play only with all four cards and a per-card bet of 3 or more. For
    /// example, 4 cards at 3 give valorAposta 12 with the jackpot on, while 3 cards at 20 give 60
    /// with it off.
    /// </summary>
    void atualizaAposta()
    {
        valorAposta = aposta * totalc;
        txtAposta.text = valorAposta.ToString();
        if (totalc == 4 && aposta > 2)
        {
            tampaAcumulado.SetActive(false);
            raffleManager.AccumulatedActive = true;
            Cartela1_s.desativaAcumulado(true);
            Cartela2_s.desativaAcumulado(true);
            Cartela3_s.desativaAcumulado(true);
            Cartela4_s.desativaAcumulado(true);
        }
        else
        {
            tampaAcumulado.SetActive(true);
            raffleManager.AccumulatedActive = false;
            Cartela1_s.desativaAcumulado(false);
            Cartela2_s.desativaAcumulado(false);
            Cartela3_s.desativaAcumulado(false);
            Cartela4_s.desativaAcumulado(false);
        }
    }

    /// <summary>
    /// Sells one extra ball. If a card is one ball from a prize (podeFilar), the ball is charged
    /// and drawn now but revealed later through filar. Otherwise it is shown and marked at once. Up
    /// to bolaIndex 40, the pending prize counts toward whether the player can afford it, but the
    /// price is taken from creditos only.
    /// </summary>
    IEnumerator compraExtra()
    {
        if (anular)
            yield break;

        // precoExtra fills Price, including the free-ball case; SetPremio then stores the current
        // prize again.
        precoExtra();
        SetPremio(premio);

        // When the player cannot afford the ball, the "sc" animation plays for one second and the
        // extra offer then returns.
        if (creditos + premio < Price)
        {
            infAni.Play("sc", 0);
            txtEprice2.text = string.Empty;
            mostraPrecoExtra = false;
            yield return new WaitForSeconds(1f);
            compraExtraEmCurso = false;
            infAni.Play("ex", 0);
            txtEprice2.text = txtEprice.text;
            mostraPrecoExtra = true;
            yield break;
        }

        // Entering filar mode: bolaIndex advances before the draw, so filar later reads the new
        // ball at the current bolaIndex.
        if (podeFilar() && !filando)
        {
            creditos -= Price;
            SetAcumulado(Price);
            dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
            SetDbValues();
            bolaIndex++;
            bolas[bolaIndex] = raffleManager.RaffleExtra(Price);
            bolasContadas++;
            Filar.SetActive(true);
            filarcnt = 0;
            filaAni.Play("filar_1", 0);
            mostraPrecoExtra = false;
            tampaExtra.SetActive(false);
            Bolao.SetActive(true);
            Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[bolaIndex]);
            infAni.Play("st", 0);
            compraExtraEmCurso = false;
            filando = true;
            LogJogada.instance.addExtra(bolaIndex, bolas[bolaIndex], Price);
            yield break;
        }

        // While filar mode is already running, further purchases wait for filar to reveal its
        // ball.
        if (podeFilar())
            yield break;

        // A normal extra ball: it is drawn into the current slot and bolaIndex advances after it
        // is marked.
        if (creditos + premio >= Price && bolaIndex < 40 && !podeFilar())
        {
            mostraPrecoExtra = false;
            creditos -= Price;
            SetAcumulado(Price);
            dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
            SetDbValues();
            bolas[bolaIndex] = raffleManager.RaffleExtra(Price);
            LogJogada.instance.addExtra(bolaIndex, bolas[bolaIndex], Price);
            var temp = bolas[bolaIndex];

            // Extras 0–4 use the bolaExtra1 prefab and extras 5–9 use bolaExtra2.
            if (extras < 5)
            {
                clone = Instantiate(bolaExtra1, stpos.position, stpos.rotation);
            }
            else if (extras < 10)
            {
                clone = Instantiate(bolaExtra2, stpos.position, stpos.rotation);
            }
            cls.Add(clone);
            ajustaBola(clone);

            // Only the first ten extras are animated and marked; verificaPremio then decides
            // whether more are offered.
            if (extras < 10)
            {
                clone.tag = "clone";
                anic.SetActive(false);
                txtEprice.text = string.Empty;
                mostraPrecoExtra = false;
                tampaExtra.SetActive(false);
                Bolao.SetActive(true);
                Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[bolaIndex]);

                var script = clone.GetComponent<myPathShowBall>();
                script.speed = 30f;
                filarBola[extras] = true;
                script.setCor(temp);
                script.terminou = false;

                if (prep1)
                    Cartela1_s.check(bolas[bolaIndex]);
                if (prep2)
                    Cartela2_s.check(bolas[bolaIndex]);
                if (prep3)
                    Cartela3_s.check(bolas[bolaIndex]);
                if (prep4)
                    Cartela4_s.check(bolas[bolaIndex]);

                bolaIndex++;
                bolasContadas++;
                txtBolas.color = Color.red;
                txtBolas.text = bolaIndex.ToString();
                extras++;

                yield return new WaitForSeconds(0.5f);

                compraExtraEmCurso = false;
                tampaExtra.SetActive(true);
                mostraPrecoExtra = true;
            }
            verificaPremio();
        }
        else if (creditos + premio >= Price && bolaIndex == 40 && !filando)
        {
            creditos -= Price;
            SetAcumulado(Price);
            dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
            SetDbValues();
            bolaIndex++;
            bolas[bolaIndex] = raffleManager.RaffleExtra(Price);
            bolasContadas++;
            Filar.SetActive(true);
            filando = true;
            mostraPrecoExtra = false;
            tampaExtra.SetActive(false);
            Bolao.SetActive(true);
            Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[bolaIndex]);
            infAni.Play("st", 0);
            filarcnt = 0;
            filaAni.Play("filar_1", 0);
            compraExtraEmCurso = false;
            filarBola[10] = true;
        }
        else if (creditos + premio >= Price && bolaIndex < 40 && !filando && podeFilar())
        {
            creditos -= Price;
            dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
            SetAcumulado(Price);
            SetDbValues();
            bolaIndex++;
            bolas[bolaIndex] = raffleManager.RaffleExtra(Price);
            bolasContadas++;
            Filar.SetActive(true);
            filando = true;
            mostraPrecoExtra = false;
            tampaExtra.SetActive(false);
            Bolao.SetActive(true);
            Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[bolaIndex]);
            infAni.Play("st", 0);
            filarcnt = 0;
            filaAni.Play("fila_1", 0);
            compraExtraEmCurso = false;
            filarBola[extras] = true;
            extras++;
        }

        // With bolaIndex at 41 no more extras are sold: the panel, prices and cover are hidden and
        // the idle animation plays.
        if (bolaIndex == 41)
        {
            mostrou_extra = false;
            pnExtra.SetActive(mostrou_extra);
            txtEprice.text = string.Empty;
            txtEprice2.text = string.Empty;
            infAni.Play("tj", 0);
            mostraPrecoExtra = false;
            tampaExtra.SetActive(false);
        }
    }

    /// <summary>
    /// The prefab depends on which ten balls the current one belongs to: bola1 for 0–9, bola2 for
    /// 10–19 and bola3 for 20–29. Turbo forces speed 30, and setCor receives the ball number.
    /// </summary>
    private void lancaBola()
    {
        var temp = bolas[bolaIndex];

        if (bolaIndex < 10)
        {
            clone = Instantiate(bola1, stpos.position, stpos.rotation);
        }
        else if (bolaIndex < 20)
        {
            clone = Instantiate(bola2, stpos.position, stpos.rotation);
        }
        else if (bolaIndex < 30)
        {
            clone = Instantiate(bola3, stpos.position, stpos.rotation);
        }

        cls.Add(clone);
        clone.tag = "clone";

        ajustaBola(clone);

        var script = clone.GetComponent<myPathShowBall>();
        if (turbo)
        {
            script.speed = 30f;
        }
        else
        {
            script.speed = velocidadeBola;
        }
        script.setCor(temp);
        script.terminou = false;
    }

    /// <summary>
    /// The ball is placed under the game transform at 0.9 scale.
    /// </summary>
    void ajustaBola(GameObject a)
    {
        a.transform.SetParent(game);
        a.transform.localScale = Vector3.one * 0.9f;
    }

    /// <summary>
    /// Runs when the player declines further extras. It fetches the full raffled list and shows the
    /// balls the player would have received, without marking them on the cards. It then pays the
    /// prize or resets the table. anular blocks any purchase during this time.
    /// </summary>
    IEnumerator revelaExtras()
    {
        anular = true;
        bolas = raffleManager.GetAllRaffledNumbers().ToArray();
        mostraPrecoExtra = false;
        anic.SetActive(false);
        Bolao.SetActive(true);
        Filar.SetActive(false);
        tampaExtra.SetActive(false);
        Bolao.GetComponent<BolaoShowBall3>().showExtraOff(true);

        // For example, with extras = 3 it places bolas[33]..bolas[39] on xExtra[3]..xExtra[9], and
        // step i = 10 only shows bolas[40] on the Bolao.
        for (int i = extras; i < 11; i++)
        {
            if (i < 10)
            {
                clone = Instantiate(bolaExtra3, xExtra[i].transform.position, xExtra[i].transform.rotation);
                cls.Add(clone);
                ajustaBola(clone);
                clone.transform.eulerAngles = new Vector3(0f, 0f, 45f);
                xExtra[i].SetActive(true);
                var script = clone.GetComponent<myPathShowBall>();
                // 30 + i: the ball that follows the 30 drawn and the i extras already taken, in the
                // full list just fetched.
                script.setCor(bolas[30 + i]);
                clone.tag = "clone";
            }
            Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[30 + i]);
            yield return new WaitForSeconds(0.03f);
            bolaIndex++;
        }

        yield return new WaitForSeconds(2f);

        // If a prize is pending, pagaPremio pays it and resets afterward; otherwise reset runs
        // only if the draw had finished.
        if (bingo)
        {
            pagou = true;
            StartCoroutine(pagaPremio());
            mostrou_extra = false;
            pnExtra.SetActive(mostrou_extra);
            mostraPrecoExtra = false;
            tampaExtra.SetActive(false);
            txtJoga.text = Idioma.Get("Play");
            txtTurbo.text = Idioma.Get("Turbo");
            extraGratis = false;
        }
        else
        {
            mostrou_extra = false;
            pnExtra.SetActive(mostrou_extra);
            mostraPrecoExtra = false;
            tampaExtra.SetActive(false);
            txtJoga.text = Idioma.Get("Play");
            txtTurbo.text = Idioma.Get("Turbo");
            extraGratis = false;
            if (sorteioTerminado)
            {
                print("reset 490");
                reset();
            }
            infAni.Play("tj", 0);
            ativaBotoes();
        }
    }

    /// <summary>
    /// The Play button serves several steps in turn: it starts a round when idle, ends the extra
    /// phase by revealing the remaining balls, collects a prize, or schedules a reset after a
    /// losing round. Every step that ends a round calls FinishGame and, when a forced bingo was
    /// armed, disarms it and re-arms the jackpot lock.
    /// </summary>
    public void joga()
    {
        // No action is allowed while a filar reveal is pending; only jogaTurbo can advance it.
        if (filando)
        {
            return;
        }

        server.resetActivity();

        if (!cartelasProntas || sPgt)
        {
            return;
        }

        cliques = 0;

        // Presses are ignored while any card is still playing a sound.
        if (algumSom())
            return;

        btnJoga.GetComponent<Button>().interactable = false;
        btnTurbo.GetComponent<Button>().interactable = false;

        // In auto play, a second call within the one-second doDelay window is dropped.
        if (autoAtivo)
        {
            if (!delayLivre)
                return;
            doDelay();
        }

        if (prontoSorteio && prontoAposta && bolaIndex == 0)
        {
            if (valorAposta <= creditos)
            {
                if (!sorteioEmCurso)
                {
                    CancelInvoke("reset");
                    CancelInvoke("doDelay");

                    jogoEmAndamento = true;
                    sorteioTerminado = false;

                    // The bet is taken in game units, and the DB value and the played total are
                    // multiplied by the coin value.
                    creditos -= valorAposta;

                    dbase.SetCredito(creditos, variaveis.CurrentGameCoin);

                    dbase.IncreaseApostado(valorAposta * variaveis.CurrentGameCoin);

                    prontoSorteio = false;
                    prontoAposta = false;

                    // Part of the bet goes to the jackpot before the draw starts.
                    SetAcumulado(valorAposta);
                    sorteioEmCurso = true;
                    StartCoroutine(sorteio());
                }
            }
            else
            {
                // Without enough credits, auto play stops and a no-credit notice is shown.
                if (autoAtivo)
                {
                    autoAtivo = false;
                    pnAuto.SetActive(autoAtivo);
                    CancelInvoke("jogaAuto");
                    txtAuto.text = Idioma.Get("PlayAuto");
                    autoAnim.SetInteger("state", (int)_arrowAnimStatus.stop);
                }
                StartCoroutine(semCredito());
            }
        }
        else if (mostrou_extra)
        {
            mostrou_extra = false;
            pnExtra.SetActive(mostrou_extra);

            StartCoroutine(revelaExtras());

            raffleManager.FinishGame(premio);

            if (raffleManager.BingoForcado)
            {
                raffleManager.PararDeForcarBingo();
                TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
            }
        }
        else
        {
            if (bingo)
            {
                StartCoroutine(pagaPremio());

                raffleManager.FinishGame(premio);

                if (raffleManager.BingoForcado)
                {
                    raffleManager.PararDeForcarBingo();
                    TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
                }
                return;
            }

            // inprog stops repeated presses from scheduling more than one reset, and reset clears
            // it.
            if (sorteioTerminado && !inprog)
            {
                inprog = true;
                print("reset 560");
                Invoke("reset", 0.5f);

                raffleManager.FinishGame(premio);

                if (raffleManager.BingoForcado)
                {
                    raffleManager.PararDeForcarBingo();
                    TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
                }
            }
        }
    }

    IEnumerator semCredito()
    {
        infAni.Play("sc", 0);
        yield return new WaitForSeconds(1f);
        initButtons();
        infAni.Play("tj", 0);
    }

    /// <summary>
    /// Opens a window of 10 ticks of 0.1 s, about one second, during which delayLivre stays false.
    /// Restarting cancels the previous ticker.
    /// </summary>
    private void doDelay()
    {
        delayLivre = false;
        delayCount = 10;
        CancelInvoke("timer");
        InvokeRepeating("timer", 0f, 0.1f);
    }

    /// <summary>
    /// The ticker keeps running after the window closes and only sets delayLivre to true from then
    /// on.
    /// </summary>
    void timer()
    {
        if (delayCount > 0 && !delayLivre)
        {
            delayCount--;
        }
        else
        {
            delayLivre = true;
        }
    }

    /// <summary>
    /// Returns the table to the pre-bet state. It sends the pending round log, destroys every
    /// spawned ball (both those in cls and any object tagged "clone"), clears the cards, restores
    /// the end markers and draws a new free extra. Finally it sets the ready flags and unlocks the
    /// buttons.
    /// </summary>
    void reset()
    {
        print("Resetei");
        Bolao.GetComponent<BolaoShowBall3>().showExtraOff(false);
        extras = 0;
        pnExtra.SetActive(false);

        if (!sentRaffleLog && !primeiroReset)
        {
            // The log carries the jackpot divided by 100.
            double acumLog = acum / 100d;
            if (logPendente)
            {
                FechamentoRodada.Protegido("sendBingoLog", () => LogJogada.instance.sendBingoLog(Cartela1_s.Ganho(), Cartela2_s.Ganho(), Cartela3_s.Ganho(), Cartela4_s.Ganho(), premio, acumLog, (creditos + premio)));
                sentRaffleLog = true;
                logPendente = false;
            }
        }
        primeiroReset = false;

        txtTurbo.text = Idioma.Get("Turbo");
        txtJoga.text = Idioma.Get("Play");

        anular = false;
        for (int i = 0; i < cls.Count; i++)
        {
            Destroy(cls[i]);
        }
        cls.Clear();

        GameObject[] objs = GameObject.FindGameObjectsWithTag("clone");

        txtBolas.text = "0";
        txtBolas.color = Color.green;

        foreach (var obj in objs)
        {
            Destroy(obj);
        }

        Cartela1_s.Reset();
        Cartela2_s.Reset();
        Cartela3_s.Reset();
        Cartela4_s.Reset();

        Vector3 novo;
        novo = fim1.position;
        novo.x = p1x;
        fim1.position = novo;

        novo = fim2.position;
        novo.x = p2x;
        fim2.position = novo;

        novo = fim3.position;
        novo.x = p3x;
        fim3.position = novo;

        novo = fim4.position;
        novo.x = p4x;
        fim4.position = novo;

        novo = fim5.position;
        novo.x = p5x;
        fim5.position = novo;

        txtGanho.text = string.Empty;

        bolaIndex = 0;
        bolasContadas = 0;
        extras = 0;

        fundoExtra.SetActive(false);
        jxw.SetActive(false);

        filarBola = new bool[11];
        for (int i = 0; i < xExtra.Length; i++)
        {
            xExtra[i].SetActive(false);
        }

        Filar.SetActive(false);
        filando = false;
        infAni.Play("tj", 0);

        txtPosPremio.text = string.Empty;

        sorteiaExtraGratis();

        prontoSorteio = true;
        prontoAposta = true;
        btnJoga.GetComponent<Button>().interactable = true;

        btnTurbo.GetComponent<Button>().interactable = true;

        Bolao.SetActive(false);

        anic.SetActive(true);

        ativaBotoes();

        jogoEmAndamento = false;

        inprog = false;
    }

    /// <summary>
    /// Picks the culture from Configs.Instance.cfgMoeda and also overwrites the ci field used
    /// elsewhere. For codes 188 and 47 the value is multiplied by 10; otherwise it is divided by
    /// 100. For example, a = 1234 under the default pt-BR culture formats 12.34 as "R$ 12,34".
    /// </summary>
    public string valorFormatado(int a)
    {
        if (Configs.Instance.cfgMoeda == 188)
        {
            ci = CultureInfo.CreateSpecificCulture("es-PY");
        }
        else if (Configs.Instance.cfgMoeda == 47)
        {
            ci = CultureInfo.CreateSpecificCulture("es-CL");
        }
        else if (Configs.Instance.cfgMoeda == 69)
        {
            ci = CultureInfo.CreateSpecificCulture("en-US");
        }
        else
        {
            ci = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47)
        {
            return ((double)(a * 10f)).ToString("C", ci);
        }
        else
        {
            return ((double)(a / 100f)).ToString("C", ci);
        }
    }

    /// <summary>
    /// Adds acupor percent of a bet to the jackpot while it is below acum6max, clamping at the cap.
    /// For example, a = 12, coin 10 and acupor 5 give v = 120, which adds 1.2 * 5 = 6. The cards
    /// get the jackpot in game units: acum 1005 with coin 10 gives 100.5, shown as 100.
    /// </summary>
    public void SetAcumulado(int a)
    {
        double v = (double)a * Mathf.Max(1, variaveis.CurrentGameCoin);
        if (acum < dbase.acum6max)
        {
            // Once acum has reached acum6max, no further share is added.
            acum = System.Math.Min(acum + ((v / 100) * acupor), dbase.acum6max);
        }
        txtAcumulado.text = valorFormatado((int)acum);

        dbase.SetAcumulado(5, acum);
        raffleManager.AccumulatedReward = (int)acum;

        var nv = System.Math.Ceiling(acum) / variaveis.CurrentGameCoin;

        Cartela1_s.setAcumulado((int)nv);
        Cartela2_s.setAcumulado((int)nv);
        Cartela3_s.setAcumulado((int)nv);
        Cartela4_s.setAcumulado((int)nv);
    }

    /// <summary>
    /// Reloads the admin settings, credits, jackpot slot 5 and acupor from the Database. Integer
    /// division drops any part of the DB credit smaller than one coin.
    /// </summary>
    public void GetDbValues()
    {
        dbase.GetAdmin();
        creditos = dbase.GetCredito() / variaveis.CurrentGameCoin;
        acum = dbase.GetAcumulado(5);
        txtAcumulado.text = valorFormatado((int)acum);
        acupor = dbase.acupor;

        raffleManager.AccumulatedReward = (int)acum;
    }

    public void SetDbValues()
    {
        dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
    }

    /// <summary>
    /// Runs while LockCheck reports payment mode. It waits for any draw to finish, stops auto play,
    /// closes the extra panel and pays any prize instantly, checking every half second. When the
    /// mode ends it unlocks the buttons, resets the table and clears pgtCoroutine.
    /// </summary>
    IEnumerator aguardaPagamento()
    {
        while (EmPagamento)
        {
            while (sorteioEmCurso)
            {
                yield return new WaitForEndOfFrame();
            }

            if (autoAtivo)
            {
                autoAtivo = false;
                pnAuto.SetActive(autoAtivo);
                btnAuto.GetComponent<Button>().interactable = false;
                CancelInvoke("jogaAuto");
                CancelInvoke("atraso");
                txtAuto.text = Idioma.Get("PlayAuto");
                yield return new WaitForSeconds(0.5f);
            }

            if (mostrou_extra)
            {
                mostrou_extra = false;
                pnExtra.SetActive(mostrou_extra);
                txtAposta.text = Idioma.Get("Bet");
                txtPremio.text = Idioma.Get("PressPlayA");
                txtTurbo.text = Idioma.Get("Turbo");
                txtJoga.text = Idioma.Get("Play");
                yield return new WaitForSeconds(0.5f);
            }

            if (premio > 0)
            {
                fastPay();
                yield return new WaitForSeconds(0.5f);
            }

            yield return new WaitForSeconds(0.5f);
        }

        ativaBotoes();
        reset();
        pgtCoroutine = null;
    }

    /// <summary>
    /// Instant version of pagaPremio for payment mode. It sends the pending log, resets the jackpot
    /// when a card won it, adds the prize to credits and stores it, then tells LockCheck to
    /// refresh.
    /// </summary>
    private void fastPay()
    {
        double acumLog = acum / 100d;
        if (logPendente)
        {
            FechamentoRodada.Protegido("sendBingoLog", () => LogJogada.instance.sendBingoLog(Cartela1_s.Ganho(), Cartela2_s.Ganho(), Cartela3_s.Ganho(), Cartela4_s.Ganho(), premio, acumLog, (creditos + premio)));
            sentRaffleLog = true;
            logPendente = false;
        }
        if (premio > 0)
        {
            // When a card paid the jackpot, the DB jackpot is reset and acum restarts from
            // acum6ini before the values are read again.
            if (Cartela1_s.pagouAcumulado || Cartela2_s.pagouAcumulado || Cartela3_s.pagouAcumulado || Cartela4_s.pagouAcumulado)
            {
                FechamentoRodada.Protegido("ResetAcumBingo", () => dbase.ResetAcumBingo());
                acum = dbase.acum6ini;
                FechamentoRodada.Protegido("GetDbValues", () => GetDbValues());
            }

            creditos = creditos + premio;
            dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
            txtPremio.text = Idioma.Get("Paid") + ": " + premio;
            FechamentoRodada.Protegido("IncreasePremiado", () => dbase.IncreasePremiado(premio * variaveis.CurrentGameCoin));
            zeraPremio();

            anular = true;
            pagou = false;

            if (!SemLockCheck)
            {
                LockCheck.instance.updatePGS();
            }
        }
    }

    /// <summary>
    /// First starts aguardaPagamento if payment mode is on, then reads the value sent by the
    /// server. A positive value is multiplied by GetCentavosBingo and added as credits. For
    /// example, 2 with 100 centavos and coin 10 gives 200 in the DB and 20 credits. The value -7 is
    /// handled as a cash-out requested from the site.
    /// </summary>
    IEnumerator verificaServidor()
    {
        yield return new WaitForSeconds(0.1f);

        if (EmPagamento && pgtCoroutine == null)
        {
            pgtCoroutine = StartCoroutine(aguardaPagamento());
        }

        yield return new WaitForSeconds(0.4f);

        int valor = (int)server.getValor();
        if (valor > 0)
        {
            valor = valor * dbase.GetCentavosBingo();
            creditos += valor / variaveis.CurrentGameCoin;
            dbase.InsertCreditsFromExternal(valor, 2);
            server.resetValor();
        }
        else if (valor == -7)
        {
            GlobalDatabase.MarcaOrigemSaida("site");
            helpScr.SetActive(false);
            // The remote cash-out runs only between rounds, with no prize pending and auto play
            // off. Outside payment mode it opens the payment flow; in payment mode it cashes out
            // at once.
            if (!autoAtivo && premio <= 0 && prontoSorteio && !EmPagamento)
            {
                server.resetValor();
                RetirarPagamento();
            }
            else if (!autoAtivo && premio <= 0 && prontoSorteio && EmPagamento)
            {
                server.resetValor();
                dbase.CashOut();
                creditos = 0;
                GetDbValues();
                cliques = 0;
                sPgt = false;
                pgtScreen.SetActive(sPgt);
                ativaBotoes();
                btnTurbo.GetComponent<Button>().interactable = true;
            }
            else if (EmPagamento && pgtCoroutine == null)
            {
                pgtCoroutine = StartCoroutine(aguardaPagamento());
            }
        }
    }

    /// <summary>
    /// Unsubscribes the handlers added in Start and goToPix so that the singletons do not call this
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        if (!SemLockCheck)
            LockCheck.instance.onPay -= zeraCreditos;

        if (PixManager.instance != null)
            PixManager.instance.onPix -= onPix;
    }

    /// <summary>
    /// Handler for LockCheck.onPay: it clears local credits and reloads them from the Database.
    /// </summary>
    void zeraCreditos()
    {
        creditos = 0;
        GetDbValues();
    }

    /// <summary>
    /// Start-up as a coroutine. It creates dbase, hooks LockCheck payments and creates a new
    /// ShowBallRaffleManager. It then sets the culture by the saved country, loads the DB values,
    /// caches the card components and end-marker positions and deals the first cards. After a short
    /// wait it hides the extra-phase objects and starts the 0.3 s blink timer.
    /// </summary>
    IEnumerator Start()
    {
        dbase = new Database("hallo");

        if (!SemLockCheck)
        {
            if (LockCheck.instance != null)
            {
                // Removing the handler first keeps it from being added twice if Start runs again
                // on the same LockCheck instance.
                LockCheck.instance.onPay -= zeraCreditos;
            }
            LockCheck.instance.onPay += zeraCreditos;
        }
        else Debug.LogWarning("[ShowBall3] LockCheck.instance ausente: eventos de pagamento nao serao recebidos nesta sessao.");

        pgtScreen.SetActive(false);
        this.server = GetComponent<ServerGame>();
        // Replaces any RaffleManager assigned in the inspector.
        raffleManager = new ShowBallRaffleManager();

        pais = PlayerPrefs.GetString("Country", string.Empty);

        if (pais == "Brazil")
        {
            ci = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        else if (pais == "Portugal")
        {
            ci = CultureInfo.CreateSpecificCulture("pt-PT");
        }
        else if (pais == "Spain")
        {
            ci = CultureInfo.CreateSpecificCulture("es-ES");
        }
        else if (pais == "France")
        {
            ci = CultureInfo.CreateSpecificCulture("fr-FR");
        }
        else if (pais == "England")
        {
            ci = CultureInfo.CreateSpecificCulture("en-GB");
        }
        else if (pais == "Germany")
        {
            ci = CultureInfo.CreateSpecificCulture("de-DE");
        }

        GetDbValues();

        variaveis.path = Application.persistentDataPath + "/entrada.xml";
        variaveis.path2 = Application.persistentDataPath + "/saidas.xml";

        fundoExtra.SetActive(false);

        Cartela1_s = Cartela1.GetComponent<CartelaSB>();
        Cartela2_s = Cartela2.GetComponent<CartelaSB>();
        Cartela3_s = Cartela3.GetComponent<CartelaSB>();
        Cartela4_s = Cartela4.GetComponent<CartelaSB>();

        Bolao.SetActive(false);

        p1x = fim1.position.x;
        p2x = fim2.position.x;
        p3x = fim3.position.x;
        p4x = fim4.position.x;
        p5x = fim5.position.x;

        for (int x = 0; x < txtPremios.Length; x++)
        {
            int vl = premios[x] * aposta;
            txtPremios[x].text = vl.ToString();
        }

        // Both arrays are rebuilt here; numeros holds 1..90 in order until geraCartelas shuffles
        // it.
        bolas = new int[60];

        numeros = new int[90];
        for (int i = 0; i < 90; i++)
        {
            numeros[i] = i + 1;
        }

        StartCoroutine(geraCartelas());

        atualizaAposta();

        // The short wait lets the first frame pass before the extra-phase objects are hidden.
        yield return new WaitForSeconds(0.1f);

        jxw.SetActive(false);
        for (int i = 0; i < xExtra.Length; i++)
        {
            xExtra[i].SetActive(false);
        }

        Filar.SetActive(false);
        txtPosPremio.text = string.Empty;

        fundo1.SetActive(false);
        fundo2.SetActive(false);
        fundo3.SetActive(false);
        fundo4.SetActive(false);

        InvokeRepeating("piscaGanho", 0f, 0.3f);

        sorteiaExtraGratis();

        if (txtID != null)
        {
            txtID.text = "ID: " + server.dispositivo;
        }

        pixButton.SetActive(SystemConfig.Instance.pixEnabled);
    }

    /// <summary>
    /// Opens the Pix screen and listens for its completion to reload credits. The handler is
    /// removed before it is added so it is never registered twice.
    /// </summary>
    public void goToPix()
    {
        if (SystemConfig.Instance.pixEnabled)
        {
            if (PixManager.instance == null || PixManager.instance.pixUI == null)
            {
                Debug.LogWarning("[ShowBall3] goToPix: PixManager indisponivel, ignorando");
                return;
            }

            PixManager.instance.pixUI.SetActive(true);

            PixManager.instance.onPix -= onPix;
            PixManager.instance.onPix += onPix;
        }
    }

    void onPix()
    {
        GetDbValues();
    }

    /// <summary>
    /// Runs every 0.3 s. While any card blinks, txtPremio switches between empty and the total
    /// prize, which makes it flash. Otherwise it shows the total, except while a prize is being
    /// counted out (pagou).
    /// </summary>
    void piscaGanho()
    {
        bool pisca = Cartela1_s.piscaG() || Cartela2_s.piscaG() || Cartela3_s.piscaG() || Cartela4_s.piscaG();
        if (pisca)
        {
            if (!string.IsNullOrEmpty(txtPremio.text)) txtPremio.text = string.Empty;
            else
            {
                var wtx = Cartela1_s.Ganho() + Cartela2_s.Ganho() + Cartela3_s.Ganho() + Cartela4_s.Ganho();
                txtPremio.text = wtx.ToString();
            }
        }
        else if (!pagou)
        {
            var wtx1 = Cartela1_s.Ganho() + Cartela2_s.Ganho() + Cartela3_s.Ganho() + Cartela4_s.Ganho();
            txtPremio.text = wtx1.ToString();
        }
    }

    /// <summary>
    /// ReferenceEquals skips Unity's overloaded null check, so only a true null reference counts as
    /// absent.
    /// </summary>
    private static bool SemLockCheck
    {
        get { return object.ReferenceEquals(LockCheck.instance, null); }
    }

    private bool EmPagamento
    {
        get { return !SemLockCheck && LockCheck.instance.sPgt; }
    }

    bool pixAberto()
    {
        if (PixManager.instance == null)
            return false;
        if (PixManager.instance.pixUI == null)
            return false;
        return PixManager.PixAberto;
    }

    /// <summary>
    /// Polls the keyboard once per frame. R opens or confirms cash-out even while the payment
    /// screen is up. Credit keys work only when the Database allows keyboard credits, and their
    /// amounts depend on InterfaceMode. The play keys are read only while the help screen is closed
    /// and Y+N is not held.
    /// </summary>
    void leTeclado()
    {
        if (dbase == null)
        {
            dbase = new Database("hallo");
        }

        if (Input.GetKeyDown(KeyCode.R) && !pixAberto())
        {
            RetirarPagamento();
            return;
        }

        // While Pix is open or the payment screen is shown, every other key is ignored.
        if (pixAberto() || sPgt)
        {
            return;
        }

        // Credit amounts per mode: mode 1 maps keys 1–7 to 100, 200, 500, 1000, 2000, 5000 and
        // 10000, and mode 2 maps them to 100, 500, 1000, 2000, 5000, 10000 and 20000. In mode 0, P
        // gives 100 and 4 opens the admin screen; X gives 50 in every mode.
        if (dbase.GetCreditosPorTeclado())
        {
            if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
            {
                cliquesCredito = 0;
                poeCredito(100);
            }
            if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliquesCredito = 0;
                    poeCredito(100);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliquesCredito = 0;
                    poeCredito(100);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliquesCredito = 0;
                    poeCredito(200);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliquesCredito = 0;
                    poeCredito(500);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliquesCredito = 0;
                    poeCredito(500);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliquesCredito = 0;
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
                    cliquesCredito = 0;
                    poeCredito(1000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliquesCredito = 0;
                    poeCredito(2000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliquesCredito = 0;
                    poeCredito(2000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliquesCredito = 0;
                    poeCredito(5000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliquesCredito = 0;
                    poeCredito(5000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliquesCredito = 0;
                    poeCredito(10000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliquesCredito = 0;
                    poeCredito(10000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliquesCredito = 0;
                    poeCredito(20000);
                }
            }
            if (Input.GetKeyDown(KeyCode.X))
            {
                poeCredito(50);
            }
        }

        // With keyboard credits off, key 4 still opens the admin screen in mode 0.
        if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
        {
            if (!sPgt && SystemConfig.Instance.InterfaceMode == 0 && !dbase.GetCreditosPorTeclado())
            {
                AdmScreen.Instance.showAdm();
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
            else if (SystemConfig.Instance.InterfaceMode == 2 && !sPgt)
            {
                AdmScreen.Instance.showAdm();
            }
        }

        if (Input.GetKeyDown(KeyCode.T) && !sPgt && prontoSorteio && !autoAtivo)
        {
            helpScr.SetActive(!helpScr.activeInHierarchy);
        }

        // While help is shown, none of the keys below are read.
        if (helpScr.activeInHierarchy)
        {
            return;
        }

        if (Input.GetKeyUp(KeyCode.N))
        {
            teclaN = false;
        }
        if (Input.GetKeyUp(KeyCode.Y))
        {
            teclaY = false;
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            teclaN = true;
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {
            teclaY = true;
        }
        // Holding Y and N together leaves for the menu and returns before Y and N act as card and
        // change-card keys.
        if (teclaN && teclaY)
        {
            Menu();
            return;
        }

        if (Input.GetKeyDown(KeyCode.R) && (autoSet.activeInHierarchy == false))
        {
            RetirarPagamento();
        }

        // Each action key works only while its on-screen button is interactable. While the auto
        // settings panel is open, V, G and B control that panel instead.
        if (Input.GetKeyDown(KeyCode.F) && btnTurbo.GetComponent<Button>().interactable == true && (autoSet.activeInHierarchy == false) && !autoAtivo)
        {
            btTurbo();
        }

        if (Input.GetKeyDown(KeyCode.V) && btnAuto.GetComponent<Button>().interactable == true)
        {
            if (autoSet.activeInHierarchy == false)
            {
                dAuto();
            }
            else
            {
                autoSet.GetComponent<AutoSet>().btConfirma();
            }
        }

        if (Input.GetKeyDown(KeyCode.G) && btnAposta.GetComponent<Button>().interactable == true)
        {
            if (autoSet.activeInHierarchy == false)
            {
                setAposta();
            }
            else
            {
                autoSet.GetComponent<AutoSet>().setCompra();
            }
        }

        if (Input.GetKeyDown(KeyCode.B) && btnJoga.GetComponent<Button>().interactable == true)
        {
            if (autoSet.activeInHierarchy == false)
            {
                joga();
            }
            else
            {
                autoSet.GetComponent<AutoSet>().btCancela();
            }
        }

        // Y, J, H and M toggle cards 1–4: if the card is off (its fundo is showing) they turn it
        // back on; otherwise they remove it.
        if (Input.GetKeyDown(KeyCode.Y))
        {
            if (fundo1.activeInHierarchy == true)
            {
                if (autoSet.activeInHierarchy == false)
                {
                    onClick(fundo1);
                }
            }
            else
            {
                if (autoSet.activeInHierarchy == false)
                {
                    onClick(Cartela1);
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.J))
        {
            if (fundo2.activeInHierarchy == true)
            {
                if (autoSet.activeInHierarchy == false)
                {
                    onClick(fundo2);
                }
            }
            else
            {
                if (autoSet.activeInHierarchy == false)
                {
                    onClick(Cartela2);
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            if (fundo3.activeInHierarchy == true)
            {
                if (autoSet.activeInHierarchy == false)
                {
                    onClick(fundo3);
                }
            }
            else
            {
                if (autoSet.activeInHierarchy == false)
                {
                    onClick(Cartela3);
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            if (fundo4.activeInHierarchy == true)
            {
                if (autoSet.activeInHierarchy == false)
                {
                    onClick(fundo4);
                }
            }
            else
            {
                if (autoSet.activeInHierarchy == false)
                {
                    onClick(Cartela4);
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.N) && btnTroca.GetComponent<Button>().interactable == true && autoSet.activeInHierarchy == false)
        {
            Numera();
        }
    }

    /// <summary>
    /// Collects key credits and restarts a 33-step countdown on each press. Presses during the
    /// countdown are summed and committed once at the end. For example, 200 and then 500 within the
    /// window become a single insert of 700.
    /// </summary>
    public void poeCredito(int a)
    {
        server.resetActivity();
        creditoPendente += a;
        if (contadorEntrada <= 0)
        {
            contadorEntrada = 33;
            StartCoroutine(preFix());
        }
        else
        {
            contadorEntrada = 33;
        }
    }

    /// <summary>
    /// Each step waits about one frame, decrements the countdown and starts the next step. At zero
    /// it commits the pending credits.
    /// </summary>
    public IEnumerator preFix()
    {
        if (contadorEntrada < 1)
        {
            if (creditoPendente > 0)
            {
                FixEntrada();
            }
            contadorEntrada = 0;
        }
        else
        {
            yield return new WaitForSeconds(0.001f);
            contadorEntrada--;
            callPrefix();
        }
    }

    public void callPrefix()
    {
        StartCoroutine(preFix());
    }

    /// <summary>
    /// Closes the payment screen if it is open, since new money cancels the withdrawal. It then
    /// adds the pending amount divided by the coin to credits and records the insert with origin 1;
    /// the server path uses 2.
    /// </summary>
    public void FixEntrada()
    {
        if (creditoPendente > 0)
        {
            if (sPgt)
            {
                sPgt = false;
                pgtScreen.SetActive(sPgt);
                cliques = 0;
                pedidoPagamento = false;
                ativaBotoes();
                btnTurbo.GetComponent<Button>().interactable = true;
            }
            creditos += (int)creditoPendente / variaveis.CurrentGameCoin;
            dbase.InsertCreditsFromExternal((int)creditoPendente, 1);
            creditoPendente = 0;
        }
    }

    /// <summary>
    /// The third click opens the withdrawal. This is refused while auto play runs, a prize is
    /// pending or being paid, or a request is already running. If the screen did not open, for
    /// example because credits are 0, the flags are cleared again.
    /// </summary>
    private void pagamentoClick()
    {
        if (autoAtivo || premio > 0 || pagou || cobrando || pedidoPagamento)
            return;
        cliques++;
        if (cliques >= 3 && !sPgt)
        {
            pedidoPagamento = true;
            cobrando = true;
            RetirarPagamento();
            if (!sPgt) { pedidoPagamento = false; cobrando = false; }
        }
    }

    private void cancelarPagamento()
    {
        cliques = 0;
        sPgt = false;
        pgtScreen.SetActive(sPgt);
        pedidoPagamento = false;
        ativaBotoes();
        btnTurbo.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Two-step withdrawal. The first call, with credits, opens the payment screen showing the
    /// credits and their money value, creditos * coin / 100; for example, 150 credits with coin 10
    /// show 15.00 in ci. A second call while the screen is open cashes out everything in the
    /// Database and notifies the server.
    /// </summary>
    public void RetirarPagamento()
    {
        server.resetActivity();

        if (!sPgt && creditos > 0)
        {
            desativaBotoes();
            btnTurbo.GetComponent<Button>().interactable = false;
            sPgt = true;
            pgtScreen.SetActive(sPgt);
            pgtCredito.text = Idioma.Get("Credits") + ": " + creditos;
            var Pagamento = ((creditos * variaveis.CurrentGameCoin) / 100f);
            pgtDinheiro.text = Pagamento.ToString("C", ci);
            pgtDisp.text = Idioma.Get("Device") + ": " + server.dispositivo;

            StartCoroutine(chkDevice(0));
        }
        else if (sPgt && creditos > 0)
        {
            dbase.CashOut();
            creditos = 0;
            GetDbValues();
            cliques = 0;
            sPgt = false;
            pgtScreen.SetActive(sPgt);
            ativaBotoes();
            btnTurbo.GetComponent<Button>().interactable = true;

            pedidoPagamento = false;

            StartCoroutine(chkDevice(1));
        }
    }

    /// <summary>
    /// Runs every frame: it reads the keyboard, starts the onServer coroutine and refreshes the
    /// credit and price texts. The two labels are shown or hidden when the tampaExtra cover
    /// changes, and their texts are refreshed when they appear.
    /// </summary>
    void Update()
    {
        leTeclado();

        StartCoroutine(onServer());

        txtCreditos.text = creditos.ToString();

        if (mostrou_extra && mostraPrecoExtra)
        {
            // precoExtra is evaluated each frame while the price is shown, so Price and the
            // free-ball marker stay current.
            txtEprice.text = precoExtra();
            txtEprice2.text = precoExtra();
        }
        else
        {
            txtEprice.text = string.Empty;
            txtEprice2.text = string.Empty;
        }

        bool isLockerOn = tampaExtra != null && tampaExtra.activeSelf;
        if (seloTop != null && seloTop.activeSelf != isLockerOn)
        {
            if (isLockerOn) atualizaTextosSelo();
            seloTop.SetActive(isLockerOn);
            if (seloBot != null) seloBot.SetActive(isLockerOn);
        }
    }

    private static Color corSelo() { return new Color(1f, 1f, 1f, 1f); }
    private static Color corTextoSelo() { return new Color(0.06f, 0.09f, 0.35f, 1f); }

    // Cria os 2 selos brancos e o label do topo.
    void criaSelos()
    {
        // The labels are built only once, and only if there is a txtEprice to position them
        // against; both start hidden.
        if (seloTop != null || txtEprice == null) return;
        seloTop = criaSelo("SeloExtraTop", SeloTopOffset, SeloLargura, SeloTopAltura, SeloTopFonte, out seloTopTxt);
        seloBot = criaSelo("SeloExtraBot", -SeloBotOffset, SeloLargura, SeloBotAltura, SeloBotFonte, out seloBotTxt);
        seloTop.SetActive(false);
        seloBot.SetActive(false);
        atualizaTextosSelo();
    }

    /// <summary>
    /// Builds a white Image that uses the anchors, pivot and scale of txtEprice, shifted vertically
    /// by dy, with a bold child Text stretched over it. Overflow is allowed so that longer
    /// translations are not clipped.
    /// </summary>
    GameObject criaSelo(string nm, float dy, float w, float h, int fs, out Text lbl)
    {
        GameObject go = new GameObject(nm, typeof(RectTransform));
        go.transform.SetParent(txtEprice.transform.parent, false);
        Image img = go.AddComponent<Image>();
        img.color = corSelo();
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.anchorMin = txtEprice.rectTransform.anchorMin;
        rt.anchorMax = txtEprice.rectTransform.anchorMax;
        rt.pivot = txtEprice.rectTransform.pivot;
        rt.localScale = txtEprice.rectTransform.localScale;
        rt.anchoredPosition = txtEprice.rectTransform.anchoredPosition + new Vector2(0f, dy);
        rt.sizeDelta = new Vector2(w, h);

        GameObject tgo = new GameObject("txt", typeof(RectTransform));
        tgo.transform.SetParent(go.transform, false);
        lbl = tgo.AddComponent<Text>();
        lbl.font = txtEprice.font;
        lbl.alignment = TextAnchor.MiddleCenter;
        lbl.color = corTextoSelo();
        lbl.fontStyle = FontStyle.Bold;
        lbl.fontSize = fs;
        lbl.horizontalOverflow = HorizontalWrapMode.Overflow;
        lbl.verticalOverflow = VerticalWrapMode.Overflow;
        RectTransform trt = lbl.rectTransform;
        trt.anchorMin = Vector2.zero; trt.anchorMax = Vector2.one;
        trt.offsetMin = Vector2.zero; trt.offsetMax = Vector2.zero;
        return go;
    }

    // Textos atualizados ao idioma
    void atualizaTextosSelo()
    {
        // The texts are upper-cased translations, refreshed each time the labels reappear so that
        // a language change shows.
        if (seloTopTxt != null) seloTopTxt.text = Idioma.Get("ExtraBall").ToUpper();
        if (seloBotTxt != null) seloBotTxt.text = Idioma.Get("Credits").ToUpper();
    }

    /// <summary>
    /// True when any card reports filar; compraExtra uses it to choose between a hidden reveal and
    /// an immediate ball.
    /// </summary>
    private bool podeFilar()
    {
        return Cartela1_s.filar() || Cartela2_s.filar() || Cartela3_s.filar() || Cartela4_s.filar();
    }

    /// <summary>
    /// Advances the reveal of a ball bought in filar mode. Each of the first ten calls plays a tick
    /// and one animation frame. The next call plays frames a11..a17 with a looping sound, spawns
    /// the ball, marks it and checks the prize, then blocks new calls for one second.
    /// </summary>
    IEnumerator filar()
    {
        if (!prepf)
            yield break;

        anic.SetActive(false);
        Filar.SetActive(true);
        if (filarcnt < 10)
        {
            sndFilar.loop = false;
            sndFilar.Play();
            filarcnt++;
            filaAni.Play("a" + filarcnt, 0);
            compraExtraEmCurso = false;
            yield break;
        }

        prepf = false;
        sndFilar.loop = true;
        sndFilar.Play();
        txtBolas.text = bolaIndex.ToString();

        while (filarcnt < 17)
        {
            filarcnt++;
            filaAni.Play("a" + filarcnt, 0);
            yield return new WaitForSeconds(0.03f);
        }

        if (extras < 10)
        {
            if (extras < 5)
            {
                clone = Instantiate(bolaExtra1, stpos.position, stpos.rotation);
            }
            else if (extras < 10)
            {
                clone = Instantiate(bolaExtra2, stpos.position, stpos.rotation);
            }
            ajustaBola(clone);

            extras++;
            // The ball was stored at the current bolaIndex by compraExtra, which advanced the
            // index before drawing.
            var temp = bolas[bolaIndex];
            clone.tag = "clone";

            anic.SetActive(false);
            txtEprice.text = string.Empty;
            mostraPrecoExtra = false;
            tampaExtra.SetActive(false);

            var script = clone.GetComponent<myPathShowBall>();
            script.speed = 30f;
            filarBola[extras] = true;

            script.setCor(temp);
            script.terminou = false;
            cls.Add(clone);
        }
        compraExtraEmCurso = false;
        sndFilar.Stop();
        check();
        verificaPremio();
        filando = false;

        if (bolaIndex == 41)
        {
            mostrou_extra = false;
            pnExtra.SetActive(mostrou_extra);
            txtTurbo.text = Idioma.Get("Turbo");
            txtJoga.text = Idioma.Get("Play");
            txtEprice.text = string.Empty;
            txtEprice2.text = string.Empty;
            infAni.Play("tj", 0);
            mostraPrecoExtra = false;
            tampaExtra.SetActive(false);
        }

        yield return new WaitForSeconds(1f);
        prepf = true;
    }

    bool algumSom()
    {
        return Cartela1_s.anySound() || Cartela2_s.anySound() || Cartela3_s.anySound() || Cartela4_s.anySound();
    }

    /// <summary>
    /// Marks the ball at the current bolaIndex on every card in play.
    /// </summary>
    void check()
    {
        if (prep1)
            Cartela1_s.check(bolas[bolaIndex]);
        if (prep2)
            Cartela2_s.check(bolas[bolaIndex]);
        if (prep3)
            Cartela3_s.check(bolas[bolaIndex]);
        if (prep4)
            Cartela4_s.check(bolas[bolaIndex]);
    }

    /// <summary>
    /// Dispatch for the Turbo or Extra button. It advances a pending filar reveal; during the extra
    /// phase it buys a ball, at most once per doDelay window; otherwise it starts the round in
    /// turbo when between rounds, or acts as Play.
    /// </summary>
    void jogaTurbo()
    {
        // Nothing happens while a purchase is in progress or after the remaining extras have been
        // revealed.
        if (compraExtraEmCurso || anular)
            return;

        if (filando)
        {
            StartCoroutine(filar());
            return;
        }

        if (mostrou_extra && !compraExtraEmCurso)
        {
            if (!delayLivre)
                return;

            doDelay();

            if (!filando)
            {
                compraExtraEmCurso = true;
                StartCoroutine(compraExtra());
            }
            else
            {
                StartCoroutine(filar());
                compraExtraEmCurso = true;
            }
        }
        else if (!autoAtivo && !mostrou_extra)
        {
            txtJoga.text = Idioma.Get("Play");
            txtTurbo.text = Idioma.Get("Turbo");
            if (prontoAposta)
            {
                turbo = true;
                joga();
            }
            else if (!prontoAposta)
            {
                joga();
            }
        }
    }

    public void btTurbo()
    {
        server.resetActivity();

        if (!cartelasProntas)
        {
            return;
        }

        cliques = 0;

        if (algumSom())
            return;

        jogaTurbo();
    }

    /// <summary>
    /// New cards can be dealt only between rounds.
    /// </summary>
    private void Numera()
    {
        server.resetActivity();

        if (!cartelasProntas)
            return;

        if (!prontoAposta)
            return;

        StartCoroutine(geraCartelas());
    }

    /// <summary>
    /// Deals four cards: after a shuffle, pool positions 0–14 go to card 1, 15–29 to card 2, 30–44
    /// to card 3 and 45–59 to card 4. No number appears on two cards. Each card is sorted, loaded
    /// into its CartelaSB and passed to raffleManager, and cartelasProntas is then set.
    /// </summary>
    IEnumerator geraCartelas()
    {
        int[] arrr = new int[90];
        numsCartela1 = new int[15];
        numsCartela2 = new int[15];
        numsCartela3 = new int[15];
        numsCartela4 = new int[15];

        shuffle(numeros);

        yield return new WaitForSeconds(0.05f);

        for (int i = 0; i < 90; i++)
        {
            arrr[i] = numeros[i];
        }

        for (int i = 0; i < 15; i++)
        {
            numsCartela1[i] = arrr[i];
            numsCartela2[i] = arrr[i + 15];
            numsCartela3[i] = arrr[i + 30];
            numsCartela4[i] = arrr[i + 45];
        }

        numsCartela1 = numsCartela1.OrderBy(retorno => retorno).ToArray();
        numsCartela2 = numsCartela2.OrderBy(retorno => retorno).ToArray();
        numsCartela3 = numsCartela3.OrderBy(retorno => retorno).ToArray();
        numsCartela4 = numsCartela4.OrderBy(retorno => retorno).ToArray();

        for (int i = 0; i < 15; i++)
        {
            Cartela1_s.setNum(i, numsCartela1[i]);
            Cartela2_s.setNum(i, numsCartela2[i]);
            Cartela3_s.setNum(i, numsCartela3[i]);
            Cartela4_s.setNum(i, numsCartela4[i]);
        }

        Cartela1_s.Reset();
        Cartela2_s.Reset();
        Cartela3_s.Reset();
        Cartela4_s.Reset();

        cards.Clear();

        cards.Add(paraLista(numsCartela1));
        cards.Add(paraLista(numsCartela2));
        cards.Add(paraLista(numsCartela3));
        cards.Add(paraLista(numsCartela4));

        raffleManager.SetCards(cards);

        cartelasProntas = true;
    }

    private List<int> paraLista(int[] a)
    {
        var ll = new List<int>();
        for (int i = 0; i < a.Length; i++)
        {
            ll.Add(a[i]);
        }
        return ll;
    }

    /// <summary>
    /// The free ball costs 0 and shows the jxw marker. Otherwise the price is the sum of the four
    /// cards' extraPrice, at least 1, so a total of 0 still charges 1. Price is stored as a side
    /// effect.
    /// </summary>
    string precoExtra()
    {
        if (extraGratis && bolaGratis == bolaIndex)
        {
            Price = 0;
            jxw.SetActive(true);
            return "0";
        }
        jxw.SetActive(false);
        int total = Cartela1_s.extraPrice + Cartela2_s.extraPrice + Cartela3_s.extraPrice + Cartela4_s.extraPrice;
        if (total <= 0)
        {
            total = 1;
        }
        Price = total;
        return total.ToString();
    }

    /// <summary>
    /// There is a 50% chance of one free extra per round. Random.Range(30, 39) excludes 39, so the
    /// free ball falls at bolaIndex 30 to 38.
    /// </summary>
    void sorteiaExtraGratis()
    {
        extraGratis = UnityEngine.Random.value < 0.5f;
        if (extraGratis)
        {
            bolaGratis = UnityEngine.Random.Range(30, 39);
        }
    }

    /// <summary>
    /// Totals the card prizes into premio and sets bingo. If any card still has a chance at an
    /// extra prize it opens or keeps the extra phase: Turbo becomes Extra and Play becomes Cancel.
    /// Otherwise it closes the phase and, with no prize, unlocks the buttons.
    /// </summary>
    void verificaPremio()
    {
        int ganho = Cartela1_s.Ganho() + Cartela2_s.Ganho() + Cartela3_s.Ganho() + Cartela4_s.Ganho();
        totalPosPremio = Cartela1_s.posPremio() + Cartela2_s.posPremio() + Cartela3_s.posPremio() + Cartela4_s.posPremio();
        txtPosPremio.text = totalPosPremio.ToString();
        SetPremio(ganho);

        if (premio > 0)
        {
            txtPremio.text = premio.ToString();
            bingo = true;
        }
        else
        {
            bingo = false;
        }

        if (Cartela1_s.temExtra() || Cartela2_s.temExtra() || Cartela3_s.temExtra() || Cartela4_s.temExtra())
        {
            // Extra prizes are recalculated only after more than 31 balls, that is, once extras
            // have been bought.
            if (bolasContadas > 31)
            {
                Cartela1_s.calculaAdicional();
                Cartela2_s.calculaAdicional();
                Cartela3_s.calculaAdicional();
                Cartela4_s.calculaAdicional();
            }
            precoExtra();
            // The opening sound and background play only at the first check after the 30 main
            // balls.
            if (bolasContadas == 30)
            {
                anic.SetActive(false);
                mostraPrecoExtra = true;
                sndAbreExtra.Play();
                tampaExtra.SetActive(true);
                infAni.Play("ex", 0);
                fundoExtra.SetActive(true);
            }
            mostrou_extra = true;
            pnExtra.SetActive(mostrou_extra);
            desativaBotoes();
            txtTurbo.text = Idioma.Get("Extra");
            txtJoga.text = Idioma.Get("Cancel");
            btnJoga.GetComponent<Button>().interactable = true;
            btnTurbo.GetComponent<Button>().interactable = true;
            anic.SetActive(false);
            mostraPrecoExtra = true;
            tampaExtra.SetActive(true);
            infAni.Play("ex", 0);
            if (extraGratis && bolaGratis == bolaIndex)
            {
                jxw.SetActive(true);
            }
            else
            {
                jxw.SetActive(false);
            }
        }
        else
        {
            mostrou_extra = false;
            pnExtra.SetActive(mostrou_extra);
            anic.SetActive(true);
            if (premio == 0)
            {
                txtPremio.text = "0";
                ativaBotoes();
            }
        }
    }

    /// <summary>
    /// Called every 0.9 s while auto play runs; it blinks the auto label. Each tick starts a new
    /// atraso, which acts four seconds later. The doDelay window and the sound checks in joga and
    /// jogaTurbo drop the extra calls.
    /// </summary>
    void jogaAuto()
    {
        if (txtAuto.text == string.Empty)
        {
            txtAuto.text = Idioma.Get("PlayAuto");
        }
        else
        {
            txtAuto.text = string.Empty;
        }

        if (autoAtivo)
        {
            turbo = false;
            if (filando)
            {
                jogaTurbo();
            }
            else
            {
                StartCoroutine(atraso());
            }
        }
    }

    /// <summary>
    /// Keeps buying extras while fewer than buycnt have been bought in this round or a filar reveal
    /// is pending; otherwise it presses Play.
    /// </summary>
    IEnumerator atraso()
    {
        yield return new WaitForSeconds(4f);
        if (autoAtivo)
        {
            turbo = false;
            if ((buycnt > 0 && mostrou_extra && extras < buycnt) || filando)
            {
                jogaTurbo();
            }
            else
            {
                joga();
            }
        }
    }

    private void btAuto()
    {
        dAuto();
    }

    /// <summary>
    /// A press stops auto play if it is running. Otherwise it opens the auto settings panel, hooks
    /// defineAuto once and clears buycnt.
    /// </summary>
    public void dAuto()
    {
        if (!cartelasProntas)
            return;

        server.resetActivity();

        if (algumSom() || sPgt)
            return;

        if (autoAtivo)
        {
            autoAtivo = false;
            pnAuto.SetActive(autoAtivo);
            CancelInvoke("jogaAuto");
            txtAuto.text = Idioma.Get("PlayAuto");
            autoAnim.SetInteger("state", (int)_arrowAnimStatus.stop);
        }
        else
        {
            autoSet.GetComponent<AutoSet>().onSet -= defineAuto;
            autoSet.GetComponent<AutoSet>().onSet += defineAuto;
            autoSet.SetActive(true);
            buycnt = 0;
        }
    }

    /// <summary>
    /// Any value of -1 or less leaves auto play off; 0 or more is the number of extras to buy per
    /// round.
    /// </summary>
    void defineAuto(int a)
    {
        if (a > -1)
        {
            buycnt = a;
            InvokeRepeating("jogaAuto", 0f, 0.9f);
            autoAtivo = true;
            pnAuto.SetActive(autoAtivo);
            autoAnim.SetInteger("state", 1);
            print("Comprar: " + buycnt);
        }
    }

    /// <summary>
    /// Counts the prize into credits in steps, sends the pending log and resets the jackpot when a
    /// card won it. It then stores credits and the prize total, clears the prize and resets the
    /// table. The pagandoPremio flag ignores a second call while one is running.
    /// </summary>
    IEnumerator pagaPremio()
    {
        if (pagandoPremio)
            yield break;

        pagandoPremio = true;

        if (logPendente)
        {
            double acumLog = acum / 100d;
            FechamentoRodada.Protegido("sendBingoLog", () => LogJogada.instance.sendBingoLog(Cartela1_s.Ganho(), Cartela2_s.Ganho(), Cartela3_s.Ganho(), Cartela4_s.Ganho(), premio, acumLog, (creditos + premio)));
            sentRaffleLog = true;
            logPendente = false;
        }

        if (premio > 0)
        {
            sndIniPg.Play();
            infAni.Play("ganho", 0);
            sndPGContinua.loop = true;
            sndPGContinua.Play();
            SetPremio(Cartela1_s.Ganho() + Cartela2_s.Ganho() + Cartela3_s.Ganho() + Cartela4_s.Ganho());

            if (Cartela1_s.pagouAcumulado || Cartela2_s.pagouAcumulado || Cartela3_s.pagouAcumulado || Cartela4_s.pagouAcumulado)
            {
                FechamentoRodada.Protegido("ResetAcumBingo", () => dbase.ResetAcumBingo());
                acum = dbase.acum6ini;
                FechamentoRodada.Protegido("GetDbValues", () => GetDbValues());
            }

            // Step size is 1001, 101, 11 or 1 depending on what remains, but at least premio / 30
            // and never more than what remains. For example, 250 is paid as 101, 101, 11, 11, 11,
            // 11 and 4, seven steps of 0.1 s.
            int restante = premio;
            int pago = 0;
            int passoMin = restante / 30;
            if (passoMin < 1)
            {
                passoMin = 1;
            }

            while (restante > 0)
            {
                pagou = true;
                int passo;
                if (restante > 1000)
                {
                    passo = 1001;
                }
                else if (restante > 100)
                {
                    passo = 101;
                }
                else if (restante > 10)
                {
                    passo = 11;
                }
                else
                {
                    passo = 1;
                }
                if (passo < passoMin)
                {
                    passo = passoMin;
                }
                if (passo > restante)
                {
                    passo = restante;
                }
                restante -= passo;
                pago += passo;
                // creditos grows in memory during the count; the Database credit is written once,
                // after the loop.
                creditos += passo;

                yield return new WaitForSeconds(0.1f);

                txtCreditos.text = creditos.ToString();
                txtPremio.text = restante.ToString();
                txtGanho.text = pago.ToString();
            }
        }

        sndPGContinua.Stop();
        FechamentoRodada.Protegido("IncreasePremiado", () => dbase.IncreasePremiado(premio * variaveis.CurrentGameCoin));
        dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
        zeraPremio();
        bingo = false;

        // In auto play the 1.5-second pause is skipped so the next round can start sooner.
        if (!autoAtivo)
        {
            yield return new WaitForSeconds(1.5f);
        }

        pagou = false;
        print("reset 1512");
        reset();
        pagandoPremio = false;

        if (EmPagamento)
        {
            LockCheck.instance.updatePGS();
        }
    }

    /// <summary>
    /// Card toggles, matched by GameObject name, so renaming the scene objects breaks this switch.
    /// A card can be removed only while more than one remains, and clicking its background puts it
    /// back with the current bet. It does nothing during a round, during auto play or in the first
    /// second after enable.
    /// </summary>
    private void onClick(GameObject a)
    {
        server.resetActivity();

        if (jogoEmAndamento || autoAtivo || !botoesAtivos)
            return;

        switch (a.name)
        {
            case "Cartela1":
                if (totalc > 1)
                {
                    fundo1.SetActive(true);
                    a.SetActive(false);
                    prep1 = false;
                    totalc--;
                    atualizaAposta();
                }
                break;
            case "Cartela2":
                if (totalc > 1)
                {
                    fundo2.SetActive(true);
                    a.SetActive(false);
                    prep2 = false;
                    totalc--;
                    atualizaAposta();
                }
                break;
            case "Cartela3":
                if (totalc > 1)
                {
                    fundo3.SetActive(true);
                    a.SetActive(false);
                    prep3 = false;
                    totalc--;
                    atualizaAposta();
                }
                break;
            case "Cartela4":
                if (totalc > 1)
                {
                    a.SetActive(false);
                    fundo4.SetActive(true);
                    prep4 = false;
                    totalc--;
                    atualizaAposta();
                }
                break;
            case "fundoCartela1":
                fundo1.SetActive(false);
                Cartela1.SetActive(true);
                prep1 = true;
                Cartela1_s.setAposta(aposta);
                totalc++;
                break;
            case "fundoCartela2":
                fundo2.SetActive(false);
                Cartela2.SetActive(true);
                prep2 = true;
                Cartela2_s.setAposta(aposta);
                totalc++;
                break;
            case "fundoCartela3":
                fundo3.SetActive(false);
                Cartela3.SetActive(true);
                prep3 = true;
                Cartela3_s.setAposta(aposta);
                totalc++;
                break;
            case "fundoCartela4":
                a.SetActive(false);
                Cartela4.SetActive(true);
                prep4 = true;
                Cartela4_s.setAposta(aposta);
                totalc++;
                break;
        }

        // Recomputes the bet and the jackpot eligibility for the new card count.
        atualizaAposta();
    }

    /// <summary>
    /// Leaves for the game menu only when no prize is pending. It closes the round and disarms any
    /// forced bingo first, and it stays in this scene when running as a single game.
    /// </summary>
    private void Menu()
    {
        if (!cartelasProntas || pagou || premio > 0)
            return;

        StartCoroutine(pagaPremio());
        raffleManager.FinishGame();

        if (raffleManager.BingoForcado)
        {
            raffleManager.PararDeForcarBingo();
            TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
        }

        if (SingleGameCfg.isSingleGame)
        {
            return;
        }

        SceneUtils.LoadGameMenu(false);
    }

    /// <summary>
    /// Replaces local credits with the value carried by the Database event.
    /// </summary>
    private void OnSetCredits(DatabaseHandler.OnSetCreditsEvent ae)
    {
        creditos = ae.Value;
    }

    void zeraPremio()
    {
        premio = 0;
        salvaPremio();
    }

    public void SetPremio(int a)
    {
        premio = a;
        salvaPremio();
    }

    /// <summary>
    /// Stores the prize under "premio" and through PrefsDisco, then flushes PlayerPrefs to disk, so
    /// an unpaid prize is still recorded if the game stops.
    /// </summary>
    void salvaPremio()
    {
        PlayerPrefs.SetInt("premio", premio);
        PrefsDisco.SalvarPremioPendente();
        PlayerPrefs.Save();
    }
}
