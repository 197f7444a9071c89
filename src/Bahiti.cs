/*
 * Runs one four-card bingo machine screen. It keeps the player's balance as a count of credits,
 * takes the bet, draws 30 balls through a raffle manager, sells extra balls up to a 41st, pays
 * prizes into credits, and handles cash-out and credit input. Start loads credit and jackpot from
 * the Database and deals the cards through Numera2. joga charges the bet and runs the sortear
 * coroutine, and setGanho decides whether extra-ball mode opens. btTurbo and fechar buy extras
 * through compraExtra or puraFilar. joga, cancelaExtra or MoedasPremio then close the round, and
 * reset clears it. Each frame, Update polls keys in bin and starts onServer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Leguar.TotalJSON;
using System.Linq;
using System.Globalization;
public partial class Bahiti : MonoBehaviour
{
    /// <summary>
    /// Optional: sortear calls IncSeq on it only when it is assigned.
    /// </summary>
    public LottoSeq Lotto;
    public GameObject pixButton;
    public Toggle tMenu;
    public GameObject pnAuto;
    public GameObject pnExtra;
    public GameObject helpScr;
    public Text txtID;
    public AudioSource sndApito;
    public AudioSource sndCancelaCompra;
    public AudioSource sndPgClick;
    public AudioSource sndTelaPg;
    public AudioSource sndArmouAcu;
    public AudioSource sndArmouBingo;
    public AudioSource sndSemCred;
    public AudioSource sndArmaExtra;
    /// <summary>
    /// Indexed with speed - 1, so it needs an entry for each of the three speeds.
    /// </summary>
    public AudioSource[] sndSpeed;
    public ShakeCam shakeMe;
    public GameObject autoSetB;
    public GameObject bolaGratis;
    public Text txtCoin;
    public Text txtInf;
    public EndFilar tampaFila;
    public Text pgtDisp;
    public SubmitInputField pgPass;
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
    ServerGame server;
    public RaffleManager raffleManager;
    /// <summary>
    /// Start replaces this by the stored country, and every valorFormatado call replaces it again
    /// from cfgMoeda, so the currency rule is what RetirarPagamento ends up formatting with.
    /// </summary>
    public CultureInfo valorCulture = CultureInfo.CreateSpecificCulture("PT-BR");
    /// <summary>
    /// Base prize table, multiplied by aposta for the txtPremios labels. Start and setAposta loop
    /// over txtPremios' length, so that array may hold at most these 12 entries.
    /// </summary>
    private int[] premios = new int[]{3, 3, 8, 10, 40, 40, 100, 100, 200, 500, 750, 1500 };
    /// <summary>
    /// Draw speed 1, 2 or 3. sd is the ball-animation speed that setSpeed keeps paired with it (1,
    /// 5 or 9).
    /// </summary>
    private int speed = 2;
    private int sd = 5;
    /// <summary>
    /// Bet per card. setAposta steps it 1..10, then 15, 20 and back to 1.
    /// </summary>
    private int aposta = 1;
    public string pais;
    public int cliques;
    /// <summary>
    /// Raffled numbers of the current round, indexed by cy. sortear replaces it with the
    /// StartRaffle sequence, and cancelaExtra replaces it with all raffled numbers.
    /// </summary>
    private int[] bolas = new int[60];
    /// <summary>
    /// Holds 1..90. Numera2 shuffles it in place and deals the cards from its first 60 entries.
    /// </summary>
    private int[] subir = new int[90];
    /// <summary>
    /// eb1..eb4 say whether each card is in play. onClick sets them, and sortear, check and
    /// compraExtra mark balls only on enabled cards.
    /// </summary>
    private bool eb1 = true;
    private bool eb2 = true;
    private bool eb3 = true;
    private bool eb4 = true;
    /// <summary>
    /// True between rounds. joga starts a new draw only when okey and liberado are true and cy is
    /// 0, and reset sets both back.
    /// </summary>
    private bool okey = true;
    private bool liberado = true;
    private bool cartelaAberta;
    /// <summary>
    /// Number of cards in play, kept between 1 and 4 by onClick. The round's price is aposta times
    /// this count.
    /// </summary>
    private int cartelasAbertas = 4;
    public List<List<int>> cards = new List<List<int>>();
    /// <summary>
    /// Marks bought extra slots: indexes 0..9 for the ten extra balls, index 10 for the 41st ball.
    /// reset allocates a fresh array.
    /// </summary>
    private bool[] cartelas = new bool[11];

    public bool anular;
    public Text txtAcumulado;
    public GameObject tampaAcumulado;

    public Text txtPosPremio;
    private int res4 = 0;
    public AudioSource sndFilar;
    public GameObject Filar;
    public Animator filaAni;
    /// <summary>
    /// Step of the filar animation. A purchase sets it to 1, puraFilar raises it to 4, and the call
    /// after that does the final reveal.
    /// </summary>
    private int eFilar = 0;
    private bool filarAtivo;
    /// <summary>
    /// Blocks puraFilar while its final reveal runs. It is cleared when the reveal starts and set
    /// again one second after it ends.
    /// </summary>
    private bool funilOn = true;
    public AudioSource sndPGContinua;

    /// <summary>
    /// The four cards' 15 numbers, sorted, from the last deal. They go to the round log in sortear.
    /// </summary>
    private int[] l1sorteadas = new int[15];
    private int[] l2sorteadas = new int[15];
    private int[] l3sorteadas = new int[15];
    private int[] l4sorteadas = new int[15];

    public GameObject[] xExtra;
    public GameObject fundoExtra;
    public Text txtGanho;
    public GameObject eg;
    public GameObject tampaExtra;
    public Text txtEprice;
    public Text txtTurbo;
    public Text txtJoga;
    public Text txtPremio;
    public Text txtAuto;
    public Text txtAposta;
    public Text txtCreditos;
    public GameObject[] bolasBase;
    public AudioSource sndAbreExtra;

    public AudioSource sndIniPg;
    public Text[] txtPremios;
    public Button[] btnsMenus;
    public GameObject[] bolasExtras;
    public GameObject Bolao;
    public Text txtBolas;
    public Transform[] stpos;
    public Transform[] stposX;
    public Animator speedBar;
    GameObject clone;

    public GameObject Cartela1;
    public GameObject Cartela2;
    public GameObject Cartela3;
    public GameObject Cartela4;
    CartelaBahiti cb1;
    CartelaBahiti cb2;
    CartelaBahiti cb3;
    CartelaBahiti cb4;
    public Button[] btns;

    /// <summary>
    /// Balance in credits, meaning database cents divided by CurrentGameCoin. Price is the current
    /// extra-ball price set by setEXX, price is the round bet, and premio is the pending prize in
    /// credits, which SalvaPremio mirrors into PlayerPrefs.
    /// </summary>
    private int creditos;
    private int Price;
    private int price;
    private int premio;

    /// <summary>
    /// Copies the array into a new list in the same order, so each card's numbers can go to
    /// raffleManager.SetCards as a list.
    /// </summary>
    List<int> ch(int[] arr)
    {
        List<int> lista = new List<int>();
        for (int b = 0; b < arr.Length; b++)
        {
            lista.Add(arr[b]);
        }
        return lista;
    }

    /// <summary>
    /// Subscribes to language changes here; OnDestroy removes the handler.
    /// </summary>
    private void Awake()
    {
        txtEprice.text = string.Empty;
        tampaExtra.SetActive(false);
        Idioma.OnLanguageChanged += OnLanguageChanged;
    }

    /// <summary>
    /// Each time the object is enabled, the card buttons stay locked for one second. botoesAtivos
    /// is false in that time, so onClick ignores card toggles.
    /// </summary>
    private void OnEnable()
    {
        foreach (var b in btns)
        {
            b.interactable = false;
        }
        botoesAtivos = false;
        Invoke("initButtons", 1f);
    }

    private void initButtons()
    {
        foreach (var b in btns)
        {
            b.interactable = true;
        }
        botoesAtivos = true;
    }

    /// <summary>
    /// pv is an amount in credits. ia turns it into cents (coin at least 1), and the jackpot grows
    /// by porsAcu percent of that, capped at acum6max. With pv 4, coin 5 and porsAcu 2, ia is 20
    /// and iacu grows by 0.4. The cards get the jackpot back in credits: with iacu 1234.4 and coin
    /// 5, Ceiling gives 1235, and 1235 / 5 is 247.
    /// </summary>
    public void SetAcumulado(int pv)
    {
        double ia = (double)pv * Mathf.Max(1, variaveis.CurrentGameCoin);
        // Once the jackpot has reached acum6max it no longer grows, but it is still shown, stored
        // and passed to the cards below.
        if (iacu < dbase.acum6max)
        {
            iacu = Math.Min(iacu + ia / 100.0 * porsAcu, dbase.acum6max);
        }
        txtAcumulado.text = valorFormatado((int)iacu);
        dbase.SetAcumulado(5, iacu);
        raffleManager.AccumulatedReward = (int)iacu;
        double vac = (Math.Ceiling(iacu) / variaveis.CurrentGameCoin);
        cb1.setAcumulado((int)vac);
        cb2.setAcumulado((int)vac);
        cb3.setAcumulado((int)vac);
        cb4.setAcumulado((int)vac);
    }

    Database dbase;

    double iacu;
    int contadorCreditos;
    double porsAcu;
    double tempoCreditos;

    /// <summary>
    /// Reloads the admin settings, balance and jackpot. The balance is stored in cents and divided
    /// by the coin with integer truncation, so 1234 cents at coin 5 gives 246 credits.
    /// </summary>
    public void GetDbValues()
    {
        dbase.GetAdmin();
        creditos = dbase.GetCredito() / variaveis.CurrentGameCoin;
        iacu = dbase.GetAcumulado(5);
        txtAcumulado.text = valorFormatado((int)iacu);
        porsAcu = dbase.acupor;
        raffleManager.AccumulatedReward = (int)iacu;
    }

    /// <summary>
    /// Called after each change to creditos that has to survive a restart; GetDbValues reads the
    /// value back the same way.
    /// </summary>
    public void SetDbValues()
    {
        // This converts back to cents and keeps the stored remainder below one coin.
        dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
    }

    /// <summary>
    /// The LockCheck and PixManager singletons may already be gone when this object is destroyed,
    /// hence the null checks before unsubscribing.
    /// </summary>
    private void OnDestroy()
    {
        if (LockCheck.instance != null)
            LockCheck.instance.onPay -= OnPay;
        Idioma.OnLanguageChanged -= OnLanguageChanged;
        if (PixManager.instance != null)
            PixManager.instance.onPix -= OnPix;
    }

    /// <summary>
    /// Only idle screens are relabelled. During a draw or payout (okey or liberado false), the
    /// texts belong to the round and are left alone.
    /// </summary>
    private void OnLanguageChanged()
    {
        if (!okey || !liberado)
        {
            return;
        }
        if (txtInf != null) txtInf.text = Idioma.Get("PressPlay").ToUpper();
        if (txtJoga != null) txtJoga.text = Idioma.Get("Play");
        if (txtTurbo != null) txtTurbo.text = Idioma.Get("Turbo");
    }

    /// <summary>
    /// A payout handled by LockCheck clears the local balance, then reloads it from the database so
    /// the screen matches what was stored.
    /// </summary>
    private void OnPay()
    {
        creditos = 0;
        GetDbValues();
    }

    /// <summary>
    /// Runs as a coroutine. Removing OnPay before adding it keeps exactly one subscription even if
    /// Start logic repeats.
    /// </summary>
    IEnumerator Start()
    {
        if (LockCheck.instance != null)
        {
            LockCheck.instance.onPay -= OnPay;
            LockCheck.instance.onPay += OnPay;
        }
        pgtScreen.SetActive(false);
        server = GetComponent<ServerGame>();
        // The raffle manager is always created here, so any value set in the inspector is
        // replaced.
        raffleManager = new ShowBallRaffleManager();
        if (txtID != null)
        {
            txtID.text = "ID: " + server.dispositivo.ToString();
        }
        // The stored country picks the currency culture. An unknown or empty country keeps the
        // field's default.
        pais = PlayerPrefs.GetString("Country", string.Empty);
        if (pais == "Brazil")
        {
            valorCulture = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        else if (pais == "Portugal")
        {
            valorCulture = CultureInfo.CreateSpecificCulture("pt-PT");
        }
        else if (pais == "Spain")
        {
            valorCulture = System.Globalization.CultureInfo.CreateSpecificCulture("es-ES");
        }
        else if (pais == "France")
        {
            valorCulture = System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR");
        }
        else if (pais == "England")
        {
            valorCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-GB");
        }
        else if (pais == "Germany")
        {
            valorCulture = System.Globalization.CultureInfo.CreateSpecificCulture("de-DE");
        }
        // The database has to exist before GetDbValues. poeCredito builds one itself if it is
        // still null.
        dbase = new Database("hallo");
        GetDbValues();



        variaveis.path = Application.persistentDataPath + "/entrada.xml";

        variaveis.path2 = Application.persistentDataPath + "/saidas.xml";


        fundoExtra.SetActive(false);
        cb1 = Cartela1.GetComponent<CartelaBahiti>();
        cb2 = Cartela2.GetComponent<CartelaBahiti>();
        cb3 = Cartela3.GetComponent<CartelaBahiti>();
        cb4 = Cartela4.GetComponent<CartelaBahiti>();
        Bolao.SetActive(false);
        for (int i = 0; i < txtPremios.Length; i++)
        {
            int pri = premios[i] * aposta;
            txtPremios[i].text = pri.ToString();
        }
        // The subir pool is refilled 1..90 before the first deal, so every number can be dealt.
        bolas = new int[60];
        subir = new int[90];
        for (int i = 0; i < 90; i++)
        {
            subir[i] = i + 1;
        }

        // Numera2 yields for 0.05 s before dealing, so the cards are still empty while chgBeter
        // and the rest of Start run.
        StartCoroutine(Numera2());
        chgBeter();
        yield return new WaitForSeconds(.1f);
        eg.SetActive(false);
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

        // Drives the blinking prize text every 0.3 s for the lifetime of the object.
        InvokeRepeating("piscaGanho", 0, .3f);

        // Picks the slot for this round's free extra ball.
        setExtra();

        // Recovery after a restart: compraExtra lets the balance go negative by counting the
        // unpaid prize, and it saves that prize as lastPrizeBingo first. A negative balance at
        // start is therefore offset by the saved prize, and the key is then cleared.
        if (creditos < 0)
        {
            int prizeBingo = PlayerPrefs.GetInt("lastPrizeBingo", 0);
            if (prizeBingo > 0)
            {
                creditos += prizeBingo;
                PlayerPrefs.SetInt("lastPrizeBingo", 0);
                SetDbValues();
            }
        }
        pixButton.SetActive(SystemConfig.Instance.pixEnabled);
    }

    /// <summary>
    /// Opens the Pix screen and subscribes OnPix once, so a completed Pix payment reloads the
    /// balance from the database.
    /// </summary>
    public void goToPix()
    {
        if (SystemConfig.Instance.pixEnabled && PixManager.instance != null && PixManager.instance.pixUI != null)
        {
            PixManager.instance.pixUI.SetActive(true);
            PixManager.instance.onPix -= OnPix;
            PixManager.instance.onPix += OnPix;
        }
    }

    private void OnPix()
    {
        GetDbValues();
    }

    /// <summary>
    /// Fisher-Yates shuffle. Each position swaps with a random index in [i, Length), because
    /// Random.Range with ints excludes its maximum. This gives every ordering the same chance.
    /// </summary>
    void shuffle(int[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            int tmp = arr[i];
            int r = UnityEngine.Random.Range(i, arr.Length);
            arr[i] = arr[r];
            arr[r] = tmp;
        }
    }
    /// <summary>
    /// cy is both the count of drawn balls and the index of the next one in bolas. cx counts the
    /// same steps and is used by setGanho (30 right after the base draw). da is the number of extra
    /// balls bought and indexes the extra slots.
    /// </summary>
    int cy;
    int cx;
    int da;
    bool eTurbo;
    bool modoExtra;
    bool premiando;
    bool fimSorteio;
    bool emJogo;
    int delay;
    bool delayOk = true;
    int cliquesSenha;
    bool botoesAtivos;
    bool showtts;
    bool iniciou;
    bool cancelouExtra;
    bool resetAgendado;
    bool sorteando;
    bool teclaY;
    bool teclaN;
    bool enRiqueta;
    /// <summary>
    /// rodadaRegistrada and iniciou together make sure the round is sent to the log once, by
    /// whichever of reset, fastPay or MoedasPremio gets there first.
    /// </summary>
    bool rodadaRegistrada;
    bool pagandoPremio;
    bool primeiroReset = true;
    bool subiu;
    bool comprandoExtra;
    bool filarOn;
    /// <summary>
    /// Index of the extra slot whose ball is free this round; setEXX compares it with da.
    /// </summary>
    int parRaf;
    

    /// <summary>
    /// Locks bet, swap and menu buttons during a round. The auto button stays usable while auto
    /// play runs, so auto play can still be stopped.
    /// </summary>
    void noInt()
    {
        btnAposta.GetComponent<Button>().interactable = false;
        btnTroca.GetComponent<Button>().interactable = false;
        if (!cartelaAutoJogando)
        {
            btnAuto.GetComponent<Button>().interactable = false;
        }
        bkentr(false);
    }
    
    /// <summary>
    /// Unlocks the auto button always, but while auto play runs the bet, swap and menu buttons stay
    /// locked.
    /// </summary>
    void okInt()
    {
        btnAuto.GetComponent<Button>().interactable = true;
        if (cartelaAutoJogando)
        {
            return;
        }
        btnAposta.GetComponent<Button>().interactable = true;
        btnTroca.GetComponent<Button>().interactable = true;
        
        bkentr(true);
    }

    /// <summary>
    /// Enables or disables every menu button together; noInt and okInt are its only callers here.
    /// </summary>
    void bkentr(bool a)
    {
        foreach (var d in btnsMenus)
        {
            d.enabled = a;
        }
    }

    /// <summary>
    /// Each third call clears and shows the password field, then restarts the count.
    /// </summary>
    public void showPass()
    {
        cliquesSenha++;
        if (cliquesSenha > 2)
        {
            pgPass.text = string.Empty;
            pgPass.gameObject.SetActive(true);
            cliquesSenha = 0;
        }
    }

    /// <summary>
    /// Works only while the payout screen is open (sPgt). A matching stored password marks the exit
    /// as password-driven, and RetirarPagamento then takes its cash-out branch because sPgt is
    /// already true.
    /// </summary>
    public void pagamentoManual()
    {
        if (sPgt && pgPass.text == PlayerPrefs.GetString("pgtPass", "1234"))
        {
            GlobalDatabase.MarcaOrigemSaida("senha");
            pgPass.text = string.Empty;
            pgPass.gameObject.SetActive(false);
            cliquesSenha = 0;
            RetirarPagamento();
        }
    }


    /// <summary>
    /// Cycles speed 1 → 2 → 3 → 1 with sd 5, 9 and 1, only between rounds. The bar animation is
    /// named "v" plus the speed, for example "v3".
    /// </summary>
    public void setSpeed()
    {
        if (liberado)
        {
            if (speed == 1)
            {
                speed = 2;
                sd = 5;
            }
            else if (speed == 2)
            {
                speed = 3;
                sd = 9;
            }
            else
            {
                speed = 1;
                sd = 1;
            }
            speedBar.Play("v" + speed.ToString());
            sndSpeed[speed - 1].Play();
        }
    }

    /// <summary>
    /// Needs dealt cards and an idle machine. Every card gets the new bet, and the prize labels
    /// scale with it: at aposta 15 the top prize of 1500 shows as 22500.
    /// </summary>
    public void setAposta()
    {
        server.resetActivity();
        if (!cartelaAberta)
        {
            return;
        }
        if (!liberado)
        {
            return;
        }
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
        cb1.setAposta(aposta);
        cb2.setAposta(aposta);
        cb3.setAposta(aposta);
        cb4.setAposta(aposta);
        for (int i = 0; i < txtPremios.Length; i++)
        {
            int pri = premios[i] * aposta;
            txtPremios[i].text = pri.ToString();
        }

        chgBeter();
    }
    
    /// <summary>
    /// Sets the round price and whether the jackpot is in play. It is in play only with all four
    /// cards open and a bet above 2. Four cards at aposta 3 cost 12 with the jackpot; three cards
    /// at aposta 20 cost 60 without it.
    /// </summary>
    void chgBeter()
    {
        price = aposta * cartelasAbertas;
        txtAposta.text = price.ToString();
        if (cartelasAbertas == 4 && aposta > 2)
        {
            tampaAcumulado.SetActive(false);
            raffleManager.AccumulatedActive = true;
            cb1.desativaAcumulado(true);
            cb2.desativaAcumulado(true);
            cb3.desativaAcumulado(true);
            cb4.desativaAcumulado(true);
        }
        else
        {
            tampaAcumulado.SetActive(true);
            raffleManager.AccumulatedActive = false;
            cb1.desativaAcumulado(false);
            cb2.desativaAcumulado(false);
            cb3.desativaAcumulado(false);
            cb4.desativaAcumulado(false);
        }
    }
    
    /// <summary>
    /// Main draw. It builds the per-card active flags for the log, gets the ball sequence, then
    /// shows and marks 30 balls one at a time, waits for card sounds and near-bingo pauses, and
    /// ends by letting setGanho decide on extra-ball mode.
    /// </summary>
    IEnumerator sortear() {
        int[] cartelasAtivas = new int[4];
        if (eb1)
        {
            cartelasAtivas[0] = 1;
        }
        if (eb2)
        {
            cartelasAtivas[1] = 1;
        }
        if (eb3)
        {
            cartelasAtivas[2] = 1;
        }
        if (eb4)
        {
            cartelasAtivas[3] = 1;
        }

        chgBeter();

        UnityEngine.Debug.Log("[destrava] bingo: sorteio iniciado, destrava lido = " + (dbase != null ? dbase.GetDestrava().ToString() : "dbase NULO"));
        // A jackpot release code of 6 in the database forces a bingo only when the current bet
        // qualifies for the jackpot. Otherwise nothing is cleared and the release waits for a
        // qualifying round.
        if (dbase != null && dbase.GetDestrava() == 6 && !raffleManager.BingoForcado)
        {
            if (raffleManager.AccumulatedActive)
            {
                UnityEngine.Debug.Log("[destrava] acumulado 6 (bingo) solto pelo administrador — proxima cartela sai premiada");
                raffleManager.ForcarBingo();
            }
            else
            {
                UnityEngine.Debug.Log("[destrava] acumulado 6 pedido, mas a aposta atual nao da direito ao acumulado — pedido CONTINUA armado");
            }
        }

        // The sequence depends on the price and the number of open cards. Its first 30 entries are
        // the base draw, and later indexes serve the extra balls.
        var onerem = raffleManager.StartRaffle(price, cartelasAbertas);
        bolas = onerem.ToArray();
        rodadaRegistrada = false;
        LogJogada.instance.initBingo(creditos, price, cartelasAtivas, bolas, l1sorteadas, l2sorteadas, l3sorteadas, l4sorteadas, cartelaAutoJogando, "Bahiti");
        iniciou = true;
        cb1.limpaCor();
        cb2.limpaCor();
        cb3.limpaCor();
        cb4.limpaCor();
        txtGanho.text = string.Empty;
        // Draws only from a fresh round. With cy above zero the coroutine ends here, after the log
        // entry and colour clearing above.
        if (cy > 0)
        {
            yield break;
        }
        cx = 0;
        okey = false;

        noInt();

        fimSorteio = false;
        txtInf.text = Idioma.Get("Drawing").ToUpper();
        Bolao.SetActive(true);
        Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[cy]);
        showtts = false;
        if (Lotto != null)
        {
            Lotto.IncSeq();
        }
        // Before each ball it waits up to 6 s for card sounds to finish. While showtts is set (a
        // card is one number from bingo) it waits with no limit, until joga clears the flag.
        while (cy < 30) {
            float sTempo = Time.time + 6f;
            while ((cb1.anySound() || cb2.anySound() || cb3.anySound() || cb4.anySound()) && Time.time < sTempo || showtts)
            {
                yield return new WaitForSeconds(.2f);
            }

            Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[cy]);
            Bolao.SetActive(true);
            drawBalls();
            txtBolas.text = (cy + 1).ToString();
            showtts = false;
            if (eb1)
            {
                cb1.check(bolas[cy]);

                // MeladaBingo on any enabled card raises showtts, which pauses the next iteration.
                if (cb1.MeladaBingo) { showtts = true; }
            }
            if (eb2)
            {
                cb2.check(bolas[cy]);

                if (cb2.MeladaBingo) { showtts = true; }
            }
            if (eb3)
            {
                cb3.check(bolas[cy]);

                if (cb3.MeladaBingo) { showtts = true; }
            }
            if (eb4)
            {
                cb4.check(bolas[cy]);

                if (cb4.MeladaBingo) { showtts = true; }
            }

            // Pause after each ball: 0.08 s in turbo, otherwise 1.1, 0.2 or 0.1 s for speeds 1, 2
            // and 3.
            if (eTurbo)
            {
                yield return new WaitForSeconds(.08f);
            }
            else
            {
                if (speed == 1)
                {
                    yield return new WaitForSeconds(1.1f);
                }
                else if (speed == 2)
                {
                    yield return new WaitForSeconds(.2f);
                }
                else if (speed == 3)
                {
                    yield return new WaitForSeconds(.1f);
                }

            }
            cy++;
            cx++;

            // Inside this loop cy is at most 30, so the jackpot sound plays whenever the jackpot
            // cover is hidden, and the bingo sound plays otherwise.
            if (showtts)
            {
                if (!tampaAcumulado.activeInHierarchy && cy < 31)
                {
                    sndArmouAcu.Play();
                }
                else
                {
                    sndArmouBingo.Play();
                }
                btnTurbo.GetComponent<Button>().interactable = showtts;
                // In auto play, dAuto is called to switch auto off so the player decides on the
                // near-bingo card; dAuto does nothing while a card sound is still playing.
                if (cartelaAutoJogando)
                {
                    dAuto();
                }
            }               
        }

        // cx is 30 here, which is the value setGanho uses to open the extra-ball panel.
        setGanho();

        if (cx > 30)
        {
            cb1.desativaAcumulado(false);
            cb2.desativaAcumulado(false);
            cb3.desativaAcumulado(false);
            cb4.desativaAcumulado(false);
            yield return new WaitForSeconds(.1f);
        }
        
        // fimSorteio tells joga and cancelaExtra that the base draw is over. sorteando is cleared
        // only after 2 s, and waitPt waits on it.
        Bolao.SetActive(false);
        eTurbo = false;
        fimSorteio = true;
        yield return new WaitForSeconds(2f);
        btnJoga.GetComponent<Button>().interactable = true;
        btnTurbo.GetComponent<Button>().interactable = true;
        sorteando = false;
    }

    /// <summary>
    /// Buys one extra ball. Affordability counts the unpaid prize, so with creditos 2, premio 10
    /// and Price 5 the buy goes through and creditos drops to -3. That is why lastPrizeBingo is
    /// saved before credits are taken.
    /// </summary>
    IEnumerator compraExtra()
    {
        // After a cancel or fast payment, anular is set until reset, and no extra can be bought.
        if (anular)
        {
            yield break;
        }
        setEXX();
        if (creditos + premio < Price)
        {
            txtInf.text = Idioma.Get("InsufCredits").ToUpper();
            btnJoga.GetComponent<Button>().interactable = true;
            subiu = false;
            sndSemCred.Play();
            if (cartelaAutoJogando)
            {
                dAuto();
            }
            // The refusal message stays for one second, then the price prompt returns so the
            // player can buy later.
            yield return new WaitForSeconds(1f);
            comprandoExtra = false;
            if (Price > 0)
            {
                txtInf.text = Idioma.Get("ExtraBall").ToUpper() + ": " + Price.ToString();
            }
            else
            {
                txtInf.text = Idioma.Get("ExtraBallFree").ToUpper();
            }
            subiu = true;
            yield break;
        }

        // First buy while a card is one number away. cy is advanced before the raffle, so cy
        // points at the new ball, which is not marked here: puraFilar reveals it and then check()
        // marks bolas[cy].
        if (onFilar() && !filarAtivo)
        {
            creditos -= Price;
            SetAcumulado(Price);
            dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
            SetDbValues();
            cy++;
            bolas[cy] = raffleManager.RaffleExtra(Price);
            cx++;
            Filar.SetActive(true);
            tampaFila.filando = true;
            eFilar = 1;
            filaAni.Play("filar_1");
            subiu = false;
            tampaExtra.SetActive(false);
            Bolao.SetActive(true);
            Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[cy]);
            txtInf.text = Idioma.Get("Drawing").ToUpper();
            comprandoExtra = false;
            filarAtivo = true;
            LogJogada.instance.addExtra(cy, bolas[cy], Price);
            yield break;
        }

        // While a filar reveal is still running, further buys are ignored.
        if (onFilar())
        {
            yield break;
        }

        // Normal extra ball, possible up to cy 39. The ball goes to bolas[cy] and is marked on the
        // enabled cards at once, then cy and da advance. Clones alternate between the two stposX
        // points by the parity of da.
        if (creditos + premio >= Price && cy < 40 && !onFilar())
        {
            PlayerPrefs.SetInt("lastPrizeBingo", premio);
            subiu = false;
            creditos -= Price;
            SetAcumulado(Price);
            dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
            SetDbValues();
            bolas[cy] = raffleManager.RaffleExtra(Price);
            LogJogada.instance.addExtra(cy, bolas[cy], Price);
            int raffled = bolas[cy];
            clone = (GameObject)Instantiate(bolasExtras[da], stposX[da % 2].position, stposX[da % 2].rotation, bolasExtras[da].transform.parent);
            if (da < 10)
            {
                clone.tag = "clone";
                txtEprice.text = string.Empty;
                subiu = false;
                tampaExtra.SetActive(false);
                Bolao.SetActive(true);
                Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[cy]);
                BolaImgTexto bis = clone.GetComponent<BolaImgTexto>();
                bis.speed = 30;
                cartelas[da] = true;
                bis.setCor(raffled);
                bis.terminou = false;
                if (eb1)
                {
                    cb1.check(bolas[cy]);
                }
                if (eb2)
                {
                    cb2.check(bolas[cy]);
                }
                if (eb3)
                {
                    cb3.check(bolas[cy]);
                }
                if (eb4)
                {
                    cb4.check(bolas[cy]);
                }
                if (cb1.MeladaBingo || cb2.MeladaBingo || cb3.MeladaBingo || cb4.MeladaBingo)
                {
                    sndArmouAcu.Stop();
                    if (!sndArmouBingo.isPlaying)
                    {
                        sndArmouBingo.Play();
                    }
                }
                cy++;
                cx++;
                txtBolas.color = Color.red;
                txtBolas.text = cy.ToString();
                da++;
                // The half-second wait lets the extra ball's animation start before the next buy
                // is allowed.
                yield return new WaitForSeconds(.5f);
                comprandoExtra = false;
                tampaExtra.SetActive(true);
                subiu = true;
            }
            // Recomputes the prize and the extra-ball offer after every normal buy.
            setGanho();
        }
        else if (creditos + premio >= Price && cy == 40 && !filarAtivo)
        {
            PlayerPrefs.SetInt("lastPrizeBingo", premio);
            creditos -= Price;
            SetAcumulado(Price);
            dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
            SetDbValues();
            cy++;
            bolas[cy] = raffleManager.RaffleExtra(Price);
            cx++;
            Filar.SetActive(true);
            filarAtivo = true;
            subiu = false;
            tampaExtra.SetActive(false);
            Bolao.SetActive(true);
            Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[cy]);
            txtInf.text = Idioma.Get("Drawing").ToUpper();
            eFilar = 1;
            tampaFila.filando = true;
            filaAni.Play("filar_1");
            comprandoExtra = false;
            cartelas[10] = true;
        }
        else if (creditos + premio >= Price && cy < 40 && !filarAtivo && onFilar())
        {
            PlayerPrefs.SetInt("lastPrizeBingo", premio);
            creditos -= Price;
            SetAcumulado(Price);
            dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
            SetDbValues();
            cy++;
            bolas[cy] = raffleManager.RaffleExtra(Price);
            cx++;
            Filar.SetActive(true);
            filarAtivo = true;
            subiu = false;
            tampaExtra.SetActive(false);
            Bolao.SetActive(true);
            Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[cy]);
            txtInf.text = Idioma.Get("Drawing").ToUpper();
            eFilar = 1;
            tampaFila.filando = true;
            filaAni.Play("fila_1");
            comprandoExtra = false;
            cartelas[da] = true;
            da++;
        }

        // The 41st ball is the last possible one, so extra mode closes here, even while its filar
        // reveal is still pending.
        if (cy == 41)
        {
            modoExtra = false;
            pnExtra.SetActive(modoExtra);
            txtEprice.text = string.Empty;
            txtInf.text = Idioma.Get("PressPlay").ToUpper();
            subiu = false;
            tampaExtra.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns the visual for base ball number cy from bolasBase[cy], alternating between the two
    /// start points by parity, so bolasBase needs 30 entries. Turbo uses speed 30, otherwise sd.
    /// </summary>
    void drawBalls()
    {
        int numero = bolas[cy];
        clone = (GameObject)Instantiate(bolasBase[cy], stpos[cy % 2].position, stpos[cy % 2].rotation);
        clone.tag = "clone";
        posicionaBola(clone);

        BolaImgTexto bas = clone.GetComponent<BolaImgTexto>();

        if (eTurbo)
        {
            bas.speed = 30;
        }
        else
        {
            bas.speed = sd;
        }
        bas.setCor(numero);
        bas.terminou = false;
    }

    /// <summary>
    /// Parents the ball to the game area and shrinks it to 90 % so it fits the tray.
    /// </summary>
    void posicionaBola(GameObject bola)
    {
        bola.transform.SetParent(game);
        bola.transform.localScale = Vector3.one * .9f;
    }

    /// <summary>
    /// Cancels the extra offer once per round (reset clears cancelouExtra). For each slot not yet
    /// bought, from da to 10, it shows the ball that would have come. Then it either pays the prize
    /// through MoedasPremio or, when the base draw is over, resets the round.
    /// </summary>
    IEnumerator cancelaExtra()
    {
        if (cancelouExtra)
        {
            yield break;
        }
        filarOn = false;
        cancelouExtra = true;
        bolaGratis.SetActive(false);
        anular = true;
        // After cancelling, the remaining numbers from the raffle are shown face-down in the
        // unbought slots. bolas[30 + i] is the ball after the 30 drawn and the i extras bought.
        bolas = raffleManager.GetAllRaffledNumbers().ToArray();
        sndCancelaCompra.Play();
        Filar.SetActive(false);
        tampaExtra.SetActive(false);
        Bolao.GetComponent<BolaoShowBall3>().showExtraOff(true);
        subiu = false;
        eg.SetActive(false);
        // Slots 0..9 get a tilted clone and the xExtra marker. Index 10, the 41st ball, is only
        // shown on the big ball.
        for (int i = da; i < 11; i++)
        {
            if (i < 10)
            {
                clone = (GameObject)Instantiate(bolasExtras[i], xExtra[i].transform.position, xExtra[i].transform.rotation, bolasExtras[da].transform.parent);
                clone.transform.eulerAngles = new Vector3(0f, 0f, 45f);
                xExtra[i].SetActive(true);
                BolaImgTexto bola = clone.GetComponent<BolaImgTexto>();
                bola.playSnd = false;
                bola.terminou = true;
                bola.setCor(bolas[30 + i]);
                clone.tag = "clone";
            }
            Bolao.SetActive(true);
            Bolao.GetComponent<BolaoShowBall3>().setNum(bolas[30 + i]);
            yield return new WaitForSeconds(.001f);
        }
        yield return new WaitForSeconds(2f);
        // With a prize pending, MoedasPremio ends in reset, so this path returns without calling
        // reset itself.
        if (premiando)
        {
            premiado = true;
            StartCoroutine(MoedasPremio());
            modoExtra = false;
            pnExtra.SetActive(modoExtra);
            subiu = false;
            tampaExtra.SetActive(false);
            txtJoga.text = Idioma.Get("Play");
            txtTurbo.text = Idioma.Get("Turbo");
            filarOn = false;
            yield break;
        }
        modoExtra = false;
        pnExtra.SetActive(modoExtra);
        subiu = false;
        tampaExtra.SetActive(false);
        txtJoga.text = Idioma.Get("Play");
        txtTurbo.text = Idioma.Get("Turbo");
        filarOn = false;
        if (fimSorteio)
        {
            print("reset 490");
            reset();
        }
        txtInf.text = Idioma.Get("PressPlay").ToUpper();
        okInt();
    }

    /// <summary>
    /// The single Play button. It can acknowledge a near-bingo pause, start a round by charging the
    /// bet, cancel the extra offer, pay a pending prize, or schedule the reset after a round
    /// without a prize.
    /// </summary>
    public void joga()
    {
        server.resetActivity();
        if (!cartelaAberta || sPgt || filarAtivo)
        {
            return;
        }
        // Acknowledging a near-bingo: clearing showtts lets the waiting sortear loop go on to the
        // next ball, with a whistle and camera shake.
        if (showtts)
        {
            btnTurbo.GetComponent<Button>().interactable = false;
            showtts = false;
            shakeMe.start = true;
            sndApito.Play();
            return;
        }
        if (sPgt)
        {
            return;
        }
        cliques = 0;
        // Presses are ignored while any card is still playing a sound.
        if (tocandoSom())
        {
            return;
        }
        btnJoga.GetComponent<Button>().interactable = false;
        btnTurbo.GetComponent<Button>().interactable = false;
        // In auto play, presses closer than about one second apart are dropped (see doDelay).
        if (cartelaAutoJogando)
        {
            if (!delayOk)
            {
                return;
            }
            doDelay();
        }
        // Starts a round only when idle. With creditos 50 and price 12, the balance becomes 38
        // credits, the database stores 38 times the coin in cents, and the bet feeds the jackpot.
        if (okey && liberado && cy == 0)
        {
            if (price <= creditos)
            {
                emJogo = true;
                fimSorteio = false;
                creditos -= price;
                dbase.IncreaseApostado(price * variaveis.CurrentGameCoin);
                dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
                okey = false;
                liberado = false;
                SetAcumulado(price);
                sorteando = true;
                StartCoroutine(sortear());
            }
            else
            {
                // Without enough credit, auto play stops so it does not keep retrying.
                if (cartelaAutoJogando)
                {
                    cartelaAutoJogando = false;
                    pnAuto.SetActive(cartelaAutoJogando);
                    CancelInvoke("jogaAuto");
                    txtAuto.text = Idioma.Get("PlayAuto");
                    autoAnim.SetInteger("state", 0);
                }
                StartCoroutine(semCreditos());
            }
        }
        else if (modoExtra)
        {
            // In extra mode Play acts as Cancel. The raffle is finished with the prize, and a
            // forced bingo is stopped and re-armed through TravaBonus.
            modoExtra = false;
            pnExtra.SetActive(false);
            StartCoroutine(cancelaExtra());
            raffleManager.FinishGame(premio);
            if (raffleManager.BingoForcado)
            {
                raffleManager.PararDeForcarBingo();
                TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
            }
        }
        else
        {
            // A pending prize is counted out. The round is also finished here, and the
            // forced-bingo flag is handled the same way as on cancel.
            if (premiando)
            {
                StartCoroutine(MoedasPremio());
                raffleManager.FinishGame(premio);
                if (raffleManager.BingoForcado)
                {
                    raffleManager.PararDeForcarBingo();
                    TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
                }
                return;
            }
            // resetAgendado stops a second reset from being scheduled by repeated presses during
            // the half-second delay; reset clears it.
            if (fimSorteio && !resetAgendado)
            {
                resetAgendado = true;
                print("reset 560");
                Invoke("reset", .5f);
                raffleManager.FinishGame(premio);
                if (raffleManager.BingoForcado)
                {
                    raffleManager.PararDeForcarBingo();
                    TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
                }
            }
        }
    }

    /// <summary>
    /// Shows the refusal for one second, then unlocks the buttons and restores the prompt.
    /// </summary>
    IEnumerator semCreditos()
    {
        txtInf.text = Idioma.Get("InsufCredits").ToUpper();
        yield return new WaitForSeconds(1f);
        initButtons();
        txtInf.text = Idioma.Get("PressPlay").ToUpper();
    }

    /// <summary>
    /// Sets a debounce of 10 timer ticks of 0.1 s, about one second. The repeating timer keeps
    /// running afterwards and only keeps delayOk true.
    /// </summary>
    void doDelay()
    {
        delayOk = false;
        delay = 10;
        CancelInvoke("timer");
        InvokeRepeating("timer", 0f, .1f);
    }

    /// <summary>
    /// Counts delay down while the debounce is active, then sets delayOk again.
    /// </summary>
    void timer()
    {
        if (delay > 0 && !delayOk)
        {
            delay--;
        }
        else
        {
            delayOk = true;
        }
    }

    /// <summary>
    /// Ends the round: stops sounds, destroys every object tagged "clone" (drawn and extra balls),
    /// clears the cards and the counters cy, cx and da, picks a new free slot and unlocks play.
    /// </summary>
    void reset()
    {
        cancelouExtra = false;
        comprandoExtra = false;
        subiu = false;
        Bolao.GetComponent<BolaoShowBall3>().showExtraOff(false);
        modoExtra = false;
        pnExtra.SetActive(modoExtra);
        // The round is logged only once. rodadaRegistrada and iniciou stop a second send after fastPay or
        // MoedasPremio has already logged, and the first reset at startup sends nothing.
        if (!rodadaRegistrada && !primeiroReset)
        {
            double acumuladoReais = iacu / 100.0;
            if (iniciou)
            {
                FechamentoRodada.Protegido("sendBingoLog", () => LogJogada.instance.sendBingoLog(cb1.Ganho(), cb2.Ganho(), cb3.Ganho(), cb4.Ganho(), premio, acumuladoReais, creditos + premio));
                rodadaRegistrada = true;
                iniciou = false;
            }
        }
        primeiroReset = false;

        
        sndArmouAcu.Stop();
        sndArmouBingo.Stop();
        sndTelaPg.Stop();

        txtTurbo.text = Idioma.Get("Turbo");
        txtJoga.text = Idioma.Get("Play");

        anular = false;
        GameObject[] trans = GameObject.FindGameObjectsWithTag("clone");
        txtBolas.text = "0";
        txtBolas.color = Color.green;
        foreach (GameObject g in trans)
        {
            Destroy(g);
        }
        cb1.Reset();
        cb2.Reset();
        cb3.Reset();
        cb4.Reset();
        txtGanho.text = string.Empty;
        // With cy back at 0, joga may start the next round.
        cy = 0;
        cx = 0;
        da = 0;
        fundoExtra.SetActive(false);
        eg.SetActive(false);
        bolaGratis.SetActive(false);
        cartelas = new bool[11];
        for (int i = 0; i < xExtra.Length; i++)
        {
            xExtra[i].SetActive(false);
        }

        Filar.SetActive(false);
        
        filarAtivo = false;
        txtInf.text = Idioma.Get("PressPlay").ToUpper();
        txtPosPremio.text = string.Empty;
        setExtra();
        okey = true;
        liberado = true;
        btnJoga.GetComponent<Button>().interactable = true;
        btnTurbo.GetComponent<Button>().interactable = true;
        Bolao.SetActive(false);
        okInt();
        emJogo = false;
        resetAgendado = false;
    }
    

    /// <summary>
    /// v is in cents. For cfgMoeda 188 and 47 it is multiplied by 10; otherwise it is divided by
    /// 100, so 1234 is shown as 12.34 in the pt-BR currency format. It also overwrites valorCulture
    /// each time.
    /// </summary>
    public string valorFormatado(int v)
    {
        if (Configs.Instance.cfgMoeda == 188) //PY
        {
            valorCulture = System.Globalization.CultureInfo.CreateSpecificCulture("es-PY");
        }
        else if (Configs.Instance.cfgMoeda == 47) //CL
        {
            valorCulture = System.Globalization.CultureInfo.CreateSpecificCulture("es-CL");
        }
        else if (Configs.Instance.cfgMoeda == 69) //US
        {
            valorCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
        }
        else
        {
            valorCulture = System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR");
        }

        if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47) // PY CL
        {
            return ((double)(v * 10f)).ToString("C", valorCulture);
        }
        else
        {
            return ((double)(v / 100.0f)).ToString("C", valorCulture);
        }
    }

    /// <summary>
    /// Handle of the running waitPt. It is null when none runs, so verificaServidor starts at most
    /// one.
    /// </summary>
    Coroutine coIn;
    /// <summary>
    /// While LockCheck reports a pending payout, this waits for the draw to end, stops auto play,
    /// closes extra mode and credits any prize, checking every half second. When the payout flag
    /// clears, the round is reset.
    /// </summary>
    IEnumerator waitPt()
    {
        while (LockCheck.instance.sPgt)
        {
            while (sorteando)
            {
                yield return new WaitForEndOfFrame();
            }
            if (cartelaAutoJogando)
            {
                cartelaAutoJogando = false;
                pnAuto.SetActive(cartelaAutoJogando);
                btnAuto.GetComponent<Button>().interactable = false;
                CancelInvoke("jogaAuto");
                CancelInvoke("atraso");
                txtAuto.text = Idioma.Get("PlayAuto");
                yield return new WaitForSeconds(.5f);
            }
            if (modoExtra)
            {
                modoExtra = false;
                pnExtra.SetActive(modoExtra);
                txtAposta.text = Idioma.Get("Bet");
                txtPremio.text = Idioma.Get("PressPlay");
                txtTurbo.text = Idioma.Get("Turbo");
                txtJoga.text = Idioma.Get("Play");
                yield return new WaitForSeconds(.5f);
            }
            if (premio > 0)
            {
                fastPay();
                yield return new WaitForSeconds(.5f);
            }
            yield return new WaitForSeconds(.5f);
        }
        okInt();
        reset();
        coIn = null;
    }

    /// <summary>
    /// Credits the prize at once, without the coin animation. The round is logged if not done yet,
    /// and a jackpot win resets the jackpot to acum6ini. anular then blocks further extras until
    /// reset.
    /// </summary>
    void fastPay()
    {
        double acumuladoReais = iacu / 100.0;
        if (iniciou)
        {
            FechamentoRodada.Protegido("sendBingoLog", () => LogJogada.instance.sendBingoLog(cb1.Ganho(), cb2.Ganho(), cb3.Ganho(), cb4.Ganho(), premio, acumuladoReais, creditos + premio));
            rodadaRegistrada = true;
            iniciou = false;
        }

        if (premio > 0)
        {
            if (cb1.pagouAcumulado || cb2.pagouAcumulado || cb3.pagouAcumulado || cb4.pagouAcumulado)
            {
                FechamentoRodada.Protegido("ResetAcumBingo", () => dbase.ResetAcumBingo());
                iacu = dbase.acum6ini;
                GetDbValues();
            }

            creditos += premio;
            dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
            txtPremio.text = Idioma.Get("Paid") + ": " + premio.ToString("");
            FechamentoRodada.Protegido("IncreasePremiado", () => dbase.IncreasePremiado(premio * variaveis.CurrentGameCoin));
            ZeraPremio();
            anular = true;
            premiado = false;
            if (LockCheck.instance != null)
            {
                LockCheck.instance.updatePGS();
            }
        }
    }

    /// <summary>
    /// Polls the server value. A positive value is a remote credit: it is multiplied by
    /// GetCentavosBingo to get cents, so 2 at 500 cents with coin 5 adds 1000 cents, which is 200
    /// credits. A value of -7 starts the cash-out path.
    /// </summary>
    IEnumerator verificaServidor() {
        yield return new WaitForSeconds(.1f);
        if (LockCheck.instance != null && LockCheck.instance.sPgt && coIn == null) {
            coIn = StartCoroutine(waitPt());
        }
        yield return new WaitForSeconds(.4f);

        int val = (int) server.getValor();
        if (val > 0)
        {
            val = val * dbase.GetCentavosBingo();
            creditos += val / variaveis.CurrentGameCoin;
            dbase.InsertCreditsFromExternal(val, 2);
            server.resetValor();
        }
        else if (val == -7)
        {
            GlobalDatabase.MarcaOrigemSaida("site");
            helpScr.SetActive(false);
            // The remote cash-out runs only when idle, with no auto play and no prize. With a
            // LockCheck payout pending it cashes out directly. Otherwise it waits in waitPt
            // without clearing the server value, so the request is read again later.
            if (!cartelaAutoJogando && premio <= 0 && okey && !LockCheck.instance.sPgt)
            {
                server.resetValor();
                RetirarPagamento();
            }
            else if (!cartelaAutoJogando && premio <= 0 && okey && LockCheck.instance.sPgt)
            {
                server.resetValor();

                dbase.CashOut();
                creditos = 0;
                GetDbValues();
                cliques = 0;
                sPgt = false;
                pgtScreen.SetActive(sPgt);
                okInt();
                btnTurbo.GetComponent<Button>().interactable = true;
            }
            else if (LockCheck.instance != null && LockCheck.instance.sPgt && coIn == null)
            {
                coIn = StartCoroutine(waitPt());
            }
        }
    }

    /// <summary>
    /// Called every 0.3 s. While any card blinks, the prize text alternates between empty and the
    /// sum of the card prizes. Otherwise it shows the sum, except while MoedasPremio is counting
    /// the prize down.
    /// </summary>
    void piscaGanho()
    {
        if (cb1.piscaG() || cb2.piscaG() || cb3.piscaG() || cb4.piscaG())
        {
            if (!string.IsNullOrEmpty(txtPremio.text))
            {
                txtPremio.text = string.Empty;
            }
            else
            { 
                int premioP = cb1.Ganho() + cb2.Ganho() + cb3.Ganho() + cb4.Ganho();
                txtPremio.text = premioP.ToString();
            }
        }
        else if(!premiado)
        {
            int premioP = cb1.Ganho() + cb2.Ganho() + cb3.Ganho() + cb4.Ganho();
            txtPremio.text = premioP.ToString();
        }
    }

    /// <summary>
    /// True while the Pix screen is open; bin then ignores all keys.
    /// </summary>
    bool coinTest()
    {
        return (PixManager.instance != null && PixManager.instance.pixUI != null && PixManager.PixAberto);
    }

    /// <summary>
    /// Keyboard controls. R first opens or confirms the payout. Credit keys work only when the
    /// database allows them. The other keys mirror the on-screen buttons and are ignored while the
    /// help screen is open.
    /// </summary>
    void bin()
    {
        if (Input.GetKeyDown(KeyCode.R) && !coinTest()) {
            RetirarPagamento();
            return;
        } else if (coinTest()) {
            return;
        }
        // Amounts are passed to poeCredito as they are. Interface mode 1 maps keys 1..7 to 100,
        // 200, 500, 1000, 2000, 5000 and 10000; mode 2 maps them to 100, 500, 1000, 2000, 5000,
        // 10000 and 20000. Mode 0 uses P for 100, and X adds 50 in every mode.
        if (dbase.GetCreditosPorTeclado())
        {
            if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
            {
                poeCredito(100);
            }
            if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    poeCredito(100);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    poeCredito(100);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    poeCredito(200);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    poeCredito(500);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    poeCredito(500);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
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
                    poeCredito(1000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    poeCredito(2000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    poeCredito(2000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    poeCredito(5000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    poeCredito(5000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    poeCredito(10000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    poeCredito(10000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    poeCredito(20000);
                }
            }
            if (Input.GetKeyDown(KeyCode.X))
            {
                poeCredito(50);
            }
        }

        // T opens or closes the help screen only when the machine is idle and not in auto play.
        if (Input.GetKeyDown(KeyCode.T) && !sPgt && okey == true && cartelaAutoJogando == false)
        {
            helpScr.SetActive(!helpScr.activeInHierarchy);
        }

        if (helpScr.activeInHierarchy)
        {
            return;
        }

        // Holding N and Y together opens the menu. The key pressed first still runs its own action
        // below on that frame.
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
        if (teclaN && teclaY)
        {
            Menu();
            return;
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

        // While the auto-setup dialog is open, V, G and B go to its confirm, purchase-count and
        // cancel controls instead of the game.
        if (Input.GetKeyDown(KeyCode.R))
        {
            if (!autoSetB.activeInHierarchy)
            {
                RetirarPagamento();
            }
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            if (btnTurbo.GetComponent<Button>().interactable && !autoSetB.activeInHierarchy)
            {
                btTurbo();
            }
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            if (btnAuto.GetComponent<Button>().interactable)
            {
                if (!autoSetB.activeInHierarchy)
                {
                    dAuto();
                }
                else
                {
                    autoSetB.GetComponent<AutoSetBahiti>().btConfirma();
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            if (btnAposta.GetComponent<Button>().interactable)
            {
                if (!autoSetB.activeInHierarchy)
                {
                    setAposta();
                }
                else
                {
                    autoSetB.GetComponent<AutoSetBahiti>().setCompra();
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            if (btnJoga.GetComponent<Button>().interactable)
            {
                if (!autoSetB.activeInHierarchy)
                {
                    joga();
                }
                else
                {
                    autoSetB.GetComponent<AutoSetBahiti>().btCancela();
                }
            }
        }
        // Y, J, H and M toggle cards 1 to 4. They reopen a card when its back (fundo) is showing,
        // and close it otherwise.
        if (Input.GetKeyDown(KeyCode.Y))
        {
            if (fundo1.activeInHierarchy)
            {
                if (!autoSetB.activeInHierarchy)
                {
                    onClick(fundo1);
                }
            }
            else
            {
                if (!autoSetB.activeInHierarchy)
                {
                    onClick(Cartela1);
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.J))
        {
            if (fundo2.activeInHierarchy)
            {
                if (!autoSetB.activeInHierarchy)
                {
                    onClick(fundo2);
                }
            }
            else
            {
                if (!autoSetB.activeInHierarchy)
                {
                    onClick(Cartela2);
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            if (fundo3.activeInHierarchy)
            {
                if (!autoSetB.activeInHierarchy)
                {
                    onClick(fundo3);
                }
            }
            else
            {
                if (!autoSetB.activeInHierarchy)
                {
                    onClick(Cartela3);
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            if (fundo4.activeInHierarchy)
            {
                if (!autoSetB.activeInHierarchy)
                {
                    onClick(fundo4);
                }
            }
            else
            {
                if (!autoSetB.activeInHierarchy)
                {
                    onClick(Cartela4);
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            if (btnTroca.GetComponent<Button>().interactable && !autoSetB.activeInHierarchy)
            {
                Numera();
            }
        }
    }

    /// <summary>
    /// v goes straight to the database as an external credit with origin 1. The balance is then
    /// reloaded through GetDbValues rather than added locally, so at coin 5 a value of 100 becomes
    /// 20 credits. A failure is logged and the balance is left as it was.
    /// </summary>
    public void poeCredito(int v)
    {
        UnityEngine.Debug.Log("[Bahiti.poeCredito] valor=" + v);
        if (v <= 0)
        {
            return;
        }
        if (server != null)
        {
            server.resetActivity();
        }
        if (dbase == null)
        {
            dbase = new Database("hallo");
        }
        try
        {
            dbase.GetCredito();
            dbase.InsertCreditsFromExternal(v, 1);
            // Clears any batched entry, so a later FixEntrada adds nothing twice.
            tempoCreditos = 0;
            contadorCreditos = 0;
            GetDbValues();
            UnityEngine.Debug.Log("[Bahiti.poeCredito] gravado, credito=" + dbase.GetCredito());
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogWarning("[Bahiti.poeCredito] falha: " + ex.Message);
        }
    }
    /// <summary>
    /// Counts contadorCreditos down by one per restart, chaining through callPrefix. When it
    /// reaches zero, it flushes the batch through FixEntrada. From 3 it takes three chained
    /// restarts before the flush.
    /// </summary>
    public IEnumerator preFix()
    {
        if (contadorCreditos < 1)
        {
            if (tempoCreditos > 0)
            {
                FixEntrada();
            }
            contadorCreditos = 0;
        }
        else
        {
            yield return new WaitForSeconds(.001f);
            contadorCreditos--;
            callPrefix();
        }
    }

    public void callPrefix()
    {
        StartCoroutine(preFix());
    }

    /// <summary>
    /// Adds the batched amount in cents to the balance, converted to credits (1000 cents at coin 5
    /// is 200 credits), and closes an open payout screen first.
    /// </summary>
    public void FixEntrada()
    {
        if (tempoCreditos > 0)
        {
            if (sPgt)
            {
                sPgt = false;
                pgtScreen.SetActive(sPgt);
                cliques = 0;
                enRiqueta = false;
                okInt();
                btnTurbo.GetComponent<Button>().interactable = true;
            }
            creditos += (int)tempoCreditos /variaveis.CurrentGameCoin;
            dbase.InsertCreditsFromExternal((int)tempoCreditos, 1);
            tempoCreditos = 0;
        }
    }



    /// <summary>
    /// The third click on the payout area, with a positive balance, opens the payout screen. Clicks
    /// are ignored during auto play, with a prize pending or being paid, while a cobrar request
    /// runs, or while a payout is already underway.
    /// </summary>
    public void pagamentoClick()
    {
        if (cartelaAutoJogando || premio > 0 || premiado || btPg || enRiqueta)
        {
            return;
        }
        cliques++;
        if (cliques >= 3 && !sPgt && creditos > 0)
        {
            btPg = true;
            enRiqueta = true;
            RetirarPagamento();
        }
        else
        {
            sndPgClick.Play();
        }
    }

    /// <summary>
    /// Closes the payout screen and returns the controls without cashing out.
    /// </summary>
    void cancelarPagamento()
    {
        cliques = 0;
        sPgt = false;
        pgtScreen.SetActive(sPgt);
        enRiqueta = false;
        okInt();
        btnTurbo.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// First call (screen closed): shows credit, money value and device, and sends cobrar type 0.
    /// For creditos 200 at coin 5 the value is 1000 / 100 = 10.00. Second call (screen open):
    /// cashes out in the database, zeroes the balance and sends type 1.
    /// </summary>
    public void RetirarPagamento()
    {
        server.resetActivity();
        if (!sPgt && creditos > 0)
        {
            noInt();
            btnTurbo.GetComponent<Button>().interactable = false;
            sPgt = true;
            pgtScreen.SetActive(sPgt);
            pgtCredito.text = Idioma.Get("Credits") + ": " + creditos.ToString();
            float pagar = (creditos * variaveis.CurrentGameCoin) / 100f;
            pgtDinheiro.text = pagar.ToString("C", valorCulture);
            pgtDisp.text = Idioma.Get("Device") + ": " + server.dispositivo.ToString();
            sndTelaPg.Play();
            StartCoroutine(cobrar(0));
        }
        else if (sPgt && creditos > 0)
        {
            sndTelaPg.Stop();
            sndPgClick.Play();
            dbase.CashOut();
            creditos = 0;
            GetDbValues();
            cliques = 0;
            sPgt = false;
            pgtScreen.SetActive(sPgt);
            okInt();
            btnTurbo.GetComponent<Button>().interactable = true;
            enRiqueta = false;
            StartCoroutine(cobrar(1));
        }
    }

    /// <summary>
    /// Runs every frame. Because setEXX also sets Price and the free-ball marker, the extra price
    /// stays current while the offer is shown.
    /// </summary>
    void Update () {
        bin();

        StartCoroutine(onServer());
        txtCreditos.text = creditos.ToString("");

        if (modoExtra && subiu)
        {
            txtEprice.text = setEXX();
        }
        else
        {
            txtEprice.text = string.Empty;
        }
    }

    /// <summary>
    /// True when any card reports filar; compraExtra then uses the staged filar purchase.
    /// </summary>
    bool onFilar()
    {
        return cb1.filar() || cb2.filar() || cb3.filar() || cb4.filar();
    }

    /// <summary>
    /// Staged reveal of a ball bought during filar. The purchase leaves eFilar at 1, the next three
    /// calls play "a2" to "a4", and the fourth plays "a5". It then waits until tampaFila.filando is
    /// cleared, places the ball in the next extra slot and marks bolas[cy] on the cards.
    /// </summary>
    IEnumerator puraFilar()
    {
        if (!funilOn)
        {
            yield break;
        }
        btnJoga.GetComponent<Button>().interactable = false;
        Filar.SetActive(true);
        eg.SetActive(false);
        if (eFilar < 4)
        {
            sndFilar.loop = false;
            sndFilar.Play();
            eFilar++;
            filaAni.Play("a" + eFilar);
            comprandoExtra = false;
            tampaFila.filando = true;
            yield break;
        }

        tampaFila.filando = true;
        filaAni.Play("a5");
        funilOn = false;
        sndFilar.loop = true;
        sndFilar.Play();
        txtBolas.text = cy.ToString();

        while (tampaFila.filando)
        {
            yield return new WaitForSeconds(.03f);
        }

        print("terninou de filar");
        yield return new WaitForSeconds(.2f);

        if (da < 10)
        {
            clone = (GameObject)Instantiate(bolasExtras[da], stposX[da % 2].position, stposX[da % 2].rotation, bolasExtras[da].transform.parent);
            int raffled = bolas[cy];
            clone.tag = "clone";
            txtEprice.text = string.Empty;
            subiu = false;
            tampaExtra.SetActive(false);
            BolaImgTexto bis = clone.GetComponent<BolaImgTexto>();
            bis.speed = 30;
            cartelas[da] = true;
            bis.setCor(raffled);
            bis.terminou = false;
            da++;
        }
        
        comprandoExtra = false;
        sndFilar.Stop();

        // The ball was stored at bolas[cy] by compraExtra, and only now is it marked on the cards
        // and the prize recomputed.
        check();
        setGanho();

        if (cartelaAutoJogando && filarAtivo)
        {
            yield return new WaitForSeconds(1f);
        }

        filarAtivo = false;

        if (cy == 41)
        {
            modoExtra = false;
            pnExtra.SetActive(modoExtra);
            txtTurbo.text = Idioma.Get("Turbo");
            txtJoga.text = Idioma.Get("Play");
            txtEprice.text = string.Empty;
            txtInf.text = Idioma.Get("PressPlay").ToUpper();
            subiu = false;
            tampaExtra.SetActive(false);
        }

        yield return new WaitForSeconds(1f);
        funilOn = true;
    }

    /// <summary>
    /// True while any card plays a sound; joga, btTurbo and dAuto refuse input then.
    /// </summary>
    bool tocandoSom()
    {
        return cb1.anySound() || cb2.anySound() || cb3.anySound() || cb4.anySound();
    }

    /// <summary>
    /// Marks bolas[cy] on the enabled cards. If any card becomes one away from bingo, the jackpot
    /// sound is replaced by the bingo sound.
    /// </summary>
    void check()
    {
        if (eb1)
        {
            cb1.check(bolas[cy]);
        }
        if (eb2)
        {
            cb2.check(bolas[cy]);
        }
        if (eb3)
        {
            cb3.check(bolas[cy]);
        }
        if (eb4)
        {
            cb4.check(bolas[cy]);
        }
        if (cb1.MeladaBingo || cb2.MeladaBingo || cb3.MeladaBingo || cb4.MeladaBingo)
        {
            sndArmouAcu.Stop();
            if (!sndArmouBingo.isPlaying)
            {
                sndArmouBingo.Play();
            }
        }
    }

    /// <summary>
    /// Turbo/Extra button logic. It is ignored during a purchase or after anular. A running filar
    /// goes to its next reveal step. In extra mode it buys a ball, debounced like joga. When idle
    /// outside auto play, it starts a turbo round through joga.
    /// </summary>
    void fechar()
    {
        if (comprandoExtra || anular)
        {
            return;
        }
        if (filarAtivo)
        {
            StartCoroutine(puraFilar());
            return;
        }
        if (modoExtra && !comprandoExtra)
        {
            if (!delayOk)
            {
                return;
            }
            doDelay();
            if (!filarAtivo)
            {
                comprandoExtra = true;
                btnJoga.GetComponent<Button>().interactable = false;
                StartCoroutine(compraExtra());
            }
            else
            {
                StartCoroutine(puraFilar());
                comprandoExtra = true;
            }
        }
        else if (!cartelaAutoJogando && !modoExtra)
        {
            txtJoga.text = Idioma.Get("Play");
            txtTurbo.text = Idioma.Get("Turbo");
            if (liberado)
            {
                eTurbo = true;
                joga();
            }
            else
            {
                joga();
            }
        }
    }
    
    /// <summary>
    /// While auto play runs, this button only stops auto play.
    /// </summary>
    public void btTurbo()
    {
        server.resetActivity();
        if (!cartelaAberta)
        {
            return;
        }
        cliques = 0;
        if (tocandoSom())
        {
            return;
        }

        if (cartelaAutoJogando)
        {
            dAuto();
            return;
        }
        fechar();
    }

    /// <summary>
    /// Re-deals the cards only between rounds.
    /// </summary>
    public void Numera()
    {
        server.resetActivity();
        if (!cartelaAberta)
        {
            return;
        }
        if (!liberado)
        {
            return;
        }
        StartCoroutine(Numera2());
    }
    
    /// <summary>
    /// Deals four cards that share no number. It shuffles 1..90, takes entries 0-14, 15-29, 30-44
    /// and 45-59, and sorts each card ascending. The cards then go to raffleManager, and
    /// cartelaAberta unlocks betting and play.
    /// </summary>
    IEnumerator Numera2()
    {
        int[] torem = new int[90];
        l1sorteadas = new int[15];
        l2sorteadas = new int[15];
        l3sorteadas = new int[15];
        l4sorteadas = new int[15];
        shuffle(subir);
        yield return new WaitForSeconds(.05f);
        for (int i = 0; i < 90; i++)
        {
            torem[i] = subir[i];
        }
        for (int i = 0; i < 15; i++)
        {
            l1sorteadas[i] = torem[i];
            l2sorteadas[i] = torem[i + 15];
            l3sorteadas[i] = torem[i + 30];
            l4sorteadas[i] = torem[i + 45];
        }
        l1sorteadas = l1sorteadas.OrderBy(a => a).ToArray();
        l2sorteadas = l2sorteadas.OrderBy(a => a).ToArray();
        l3sorteadas = l3sorteadas.OrderBy(a => a).ToArray();
        l4sorteadas = l4sorteadas.OrderBy(a => a).ToArray();
        
        for (int i = 0; i < 15; i++)
        {
            cb1.setNum(i, l1sorteadas[i]);
            cb2.setNum(i, l2sorteadas[i]);
            cb3.setNum(i, l3sorteadas[i]);
            cb4.setNum(i, l4sorteadas[i]);
        }
        cb1.Reset();
        cb2.Reset();
        cb3.Reset();
        cb4.Reset();

        cards.Clear();
        cards.Add(ch(l1sorteadas));
        cards.Add(ch(l2sorteadas));
        cards.Add(ch(l3sorteadas));
        cards.Add(ch(l4sorteadas));
        raffleManager.SetCards(cards);
        
        
        cartelaAberta = true;
    }

    /// <summary>
    /// Returns the extra price as text and stores it in Price. If the next slot is the free one,
    /// Price is 0 and the free marker shows. Otherwise the price is the sum of the cards'
    /// extraPrice, at least 1: prices 0, 3, 0 and 5 give 8, and all zero gives 1.
    /// </summary>
    string setEXX()
    {
        if (filarOn && parRaf == da)
        {
            Price = 0;
            eg.SetActive(true);
            return "0";
        }
        else
        {
            eg.SetActive(false);
        }

        int preco = cb1.extraPrice + cb2.extraPrice + cb3.extraPrice + cb4.extraPrice;
        if (preco <= 0)
        {
            preco = 1;
        }
        Price = preco;
        return preco.ToString("");
    }

    void setExtra()
    {
        filarOn = true;
        if (filarOn)
        {
            // Random.Range with ints excludes the maximum, so the free slot is one of indexes
            // 0..8.
            parRaf = UnityEngine.Random.Range(0, 9);
            bolaGratis.SetActive(true);
            bolaGratis.transform.position = xExtra[parRaf].transform.position;
        }
    }

    /// <summary>
    /// cartelaAutoJogando is true while auto play runs. premiado is true while a prize is being
    /// counted out or is waiting after a cancel; piscaGanho, Menu and pagamentoClick check it.
    /// </summary>
    bool cartelaAutoJogando;
    bool premiado;
    /// <summary>
    /// Sums the card prizes into premio (persisted) and shows the pattern total. If any card can
    /// still use extras, it opens or keeps extra mode, where Play means Cancel and Turbo means
    /// Extra. Otherwise it leaves extra mode and, with no prize, unlocks the controls.
    /// </summary>
    void setGanho()
    {
        int premioC = cb1.Ganho() + cb2.Ganho() + cb3.Ganho() + cb4.Ganho();
        
        res4 = cb1.posPremio() + cb2.posPremio() + cb3.posPremio() + cb4.posPremio();
        txtPosPremio.text = res4.ToString();
        SetPremio(premioC);

        if (premio > 0)
        {
            txtPremio.text = premio.ToString("");
            premiando = true;
        }
        else
        {
            premiando = false;
        }
        if (cb1.temExtra() || cb2.temExtra() || cb3.temExtra() || cb4.temExtra())
        {
            if (cx > 31)
            {
                cb1.calculaAdicional();
                cb2.calculaAdicional();
                cb3.calculaAdicional();
                cb4.calculaAdicional();
            }
            setEXX();
            // cx is 30 only right after the base draw, so the opening sound and the extra
            // background are played once per round.
            if (cx == 30)
            {
                subiu = true;
                sndAbreExtra.Play();

                tampaExtra.SetActive(true);
                
                if (Price > 0)
                {
                    txtInf.text = Idioma.Get("ExtraBall").ToUpper() + ": " + Price.ToString();
                }
                else
                {
                    txtInf.text = Idioma.Get("ExtraBallFree").ToUpper();
                }
                fundoExtra.SetActive(true);
            }
            modoExtra = true;
            pnExtra.SetActive(modoExtra);
            noInt();
            txtTurbo.text = Idioma.Get("Extra");
            txtJoga.text = Idioma.Get("Cancel");

            btnJoga.GetComponent<Button>().interactable = true;
            btnTurbo.GetComponent<Button>().interactable = true;
            subiu = true;
            tampaExtra.SetActive(true);
            if (Price > 0)
            {
                txtInf.text = Idioma.Get("ExtraBall").ToUpper() + ": " + Price.ToString();
            }
            else
            {
                txtInf.text = Idioma.Get("ExtraBallFree").ToUpper();
            }

            if (filarOn && parRaf == da)
            {
                eg.SetActive(true);
            }
            else
            {
                eg.SetActive(false);
            }
        }
        else
        {
            modoExtra = false;
            if (premio == 0)
            {
                txtPremio.text = "0";
                okInt();
            }
        }
    }

    /// <summary>
    /// Runs every 0.9 s in auto play and blinks the auto label. Each call either advances a running
    /// filar or schedules atraso. Since atraso waits 4 s, several of them overlap, and the
    /// one-second debounce in joga and fechar drops the extra presses.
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

        if (cartelaAutoJogando)
        {
            eTurbo = false;
            if (filarAtivo)
            {
                fechar();
            }
            else
            {
                StartCoroutine(atraso());
            }
        }
    }

    /// <summary>
    /// After 4 s, it keeps buying extras while da is below extraAut in extra mode, or advances a
    /// running filar. Otherwise it presses Play, which cancels the offer, pays the prize or starts
    /// the next round. With extraAut 3 it buys until da reaches 3.
    /// </summary>
    IEnumerator atraso()
    {
        yield return new WaitForSeconds(4f);

        print(extraAut + " " + modoExtra + " " + da);
        
        if (cartelaAutoJogando)
        {   
            eTurbo = false;
            // && binds tighter than ||, so a running filar alone is enough to call fechar.
            if (extraAut > 0 && modoExtra && da < extraAut || filarAtivo)
            {
                fechar();
            }
            else
            {
                joga();
            }
        }
    }
    
    /// <summary>
    /// Number of extra balls auto play buys per round; 0 means none.
    /// </summary>
    int extraAut;
    /// <summary>
    /// Stops auto play if it runs. Otherwise it opens the setup dialog, subscribing cAoSauto once
    /// by removing it before adding it.
    /// </summary>
    public void dAuto() {
        server.resetActivity();
        if (tocandoSom() || sPgt)
        {
            return;
        }
        if (cartelaAutoJogando)
        {
            cartelaAutoJogando = false;
            pnAuto.SetActive(cartelaAutoJogando);
            CancelInvoke("jogaAuto");
            txtAuto.text = Idioma.Get("PlayAuto");
            autoAnim.SetInteger("state", 0);
        }
        else
        {
            autoSetB.GetComponent<AutoSetBahiti>().onSet -= cAoSauto;
            autoSetB.GetComponent<AutoSetBahiti>().onSet += cAoSauto;
            autoSetB.SetActive(true);
            extraAut = 0;
        }
    }

    /// <summary>
    /// A value of 0 or more starts auto play with that many extras per round. A negative value,
    /// from the dialog's cancel, leaves auto play off.
    /// </summary>
    void cAoSauto(int v)
    {
        if (v > -1)
        {
            extraAut = v;
            
            InvokeRepeating("jogaAuto", 0f, 0.9f);
            cartelaAutoJogando = true;
            pnAuto.SetActive(cartelaAutoJogando);
            autoAnim.SetInteger("state", 1);
            UnityEngine.MonoBehaviour.print("Comprar: " + extraAut);
        }
    }

    /// <summary>
    /// Set only when a type 0 request is answered with success 1 and the message "Descreditado".
    /// </summary>
    bool saiu;

    /// <summary>
    /// True while a cobrar request runs; pagamentoClick refuses clicks then.
    /// </summary>
    bool btPg;
    /// <summary>
    /// Sends the payout notice to the configured server: type 0 when the payout screen opens, type
    /// 1 after the cash-out. A missing or unparseable reply clears saiu and btPg and ends the call.
    /// </summary>
    IEnumerator cobrar(int tipo)
    {
        UnityEngine.MonoBehaviour.print("sendcobrar " + tipo);
        btPg = true;
        if (tipo == 0)
        {
            saiu = false;
        }
        string route = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID.ToString() + "&tipo=" + tipo.ToString();
        BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(route));
        yield return request.Send();
        if (request.Response != null)
        {
            JSON deio = null;
            try { deio = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
            if (deio == null)
            {
                saiu = false;
                btPg = false;
                yield break;
            }
            if (tipo == 0)
            {
                if (deio.ContainsKey("success"))
                {
                    if (deio.GetInt("success") == 1 && deio.GetString("msg") == "Descreditado")
                    {
                        saiu = true;
                    }
                    else
                    {
                        saiu = false;
                    }
                }
                else
                {
                    saiu = false;
                }
            }
            else
            {
                if (deio.ContainsKey("success"))
                {
                    if (deio.GetInt("success") == 1 && deio.GetString("msg") == "Cobrado")
                    {
                        saiu = false;
                    }
                    else
                    {
                        // When a tipo 1 reply is not "Cobrado", the same request is re-sent until
                        // it is. Only a null or non-JSON response ends the retry chain.
                        StartCoroutine(cobrar(tipo));
                    }
                }
                else {
                    StartCoroutine(cobrar(tipo));
                }
            }
        }
        else
        {
            saiu = false;
        }
        btPg = false;
    }

    /// <summary>
    /// Counts the prize into the balance in steps of 1001, 101, 11 or 1, chosen by what remains, at
    /// least premio / 30 and never more than what remains. For 250 (minimum 8), the steps are 101,
    /// 101, 11, 11, 11, 11 and 4. It then stores the balance, clears the prize and resets the
    /// round.
    /// </summary>
    IEnumerator MoedasPremio()
    {
        // pagandoPremio stops a second payout from running while the first one is still counting.
        if (pagandoPremio)
        {
            yield break;
        }
        pagandoPremio = true;
        sndArmouAcu.Stop();
        sndArmouBingo.Stop();
        sndTelaPg.Stop();

        if (iniciou)
        {
            double acumuladoReais = iacu / 100.0;
            FechamentoRodada.Protegido("sendBingoLog", () => LogJogada.instance.sendBingoLog(cb1.Ganho(), cb2.Ganho(), cb3.Ganho(), cb4.Ganho(), premio, acumuladoReais, creditos + premio));
            rodadaRegistrada = true;
            iniciou = false;
        }


        if (premio > 0)
        {
            sndIniPg.Play();
            txtInf.text = Idioma.Get("Won").ToUpper() +": " + premio.ToString();

            sndPGContinua.loop = true;
            sndPGContinua.Play();
            // The prize is recalculated from the cards before counting, so a ball marked after
            // setGanho is included.
            SetPremio(cb1.Ganho() + cb2.Ganho() + cb3.Ganho() + cb4.Ganho());
            
            // A jackpot win resets the stored jackpot to acum6ini before the coins are counted.
            if (cb1.pagouAcumulado || cb2.pagouAcumulado || cb3.pagouAcumulado || cb4.pagouAcumulado)
            {
                FechamentoRodada.Protegido("ResetAcumBingo", () => dbase.ResetAcumBingo());
                iacu = dbase.acum6ini;
                GetDbValues();
            }

            int aPagar = premio;
            int pago = 0;
            int rPagar = premio / 30;
            if (rPagar < 1) {
                rPagar = 1;
            }
            while (aPagar > 0)
            {
                premiado = true;


                int rCebolinha = 0;
                if (aPagar > 1000)
                {
                    rCebolinha = 1001;
                }
                else if (aPagar > 100)
                {
                    rCebolinha = 101;
                }
                else if (aPagar > 10)
                {
                    rCebolinha = 11;
                }
                else
                {
                    rCebolinha = 1;
                }

                if (rCebolinha < rPagar) { rCebolinha = rPagar; }
                if (rCebolinha > aPagar) { rCebolinha = aPagar; }

                aPagar -= rCebolinha;
                pago += rCebolinha;
                creditos += rCebolinha;
                yield return new WaitForSeconds(.1f);
                txtCreditos.text = creditos.ToString();
                txtPremio.text = aPagar.ToString();
                txtGanho.text = pago.ToString();
            }
        }

        sndPGContinua.Stop();
        FechamentoRodada.Protegido("IncreasePremiado", () => dbase.IncreasePremiado(premio * variaveis.CurrentGameCoin));
        dbase.SetCredito(creditos, variaveis.CurrentGameCoin);

        ZeraPremio();
        premiando = false;
        
        yield return new WaitForSeconds(1.5f);

        premiado = false;
        print("reset 1512");
        reset();
        pagandoPremio = false;
        if (LockCheck.instance != null && LockCheck.instance.sPgt)
        {
            LockCheck.instance.updatePGS();
        }
        // The prize is now part of the stored balance, so the saved recovery value is cleared.
        UnityEngine.PlayerPrefs.SetInt("lastPrizeBingo", 0);
    }

    /// <summary>
    /// Opens or closes cards only between rounds, outside auto play, and after the one-second lock
    /// from OnEnable. At least one card must stay open. With four open at aposta 5 the price is 20;
    /// closing one makes it 15 and hides the jackpot.
    /// </summary>
    public void onClick(GameObject cartela)
    {
        server.resetActivity();
        if (emJogo || cartelaAutoJogando || !botoesAtivos)
        {
            return;
        }
        switch (cartela.name)
        {
            case "Cartela1":
                if (cartelasAbertas > 1)
                {
                    fundo1.SetActive(true);
                    cartela.SetActive(false);
                    eb1 = false;
                    cartelasAbertas--;
                    chgBeter();
                }
                break;
            case "Cartela2":
                if (cartelasAbertas > 1)
                {
                    fundo2.SetActive(true);
                    cartela.SetActive(false);
                    eb2 = false;
                    cartelasAbertas--;
                    chgBeter();
                }
                break;
            case "Cartela3":
                if (cartelasAbertas > 1)
                {
                    fundo3.SetActive(true);
                    cartela.SetActive(false);
                    eb3 = false;
                    cartelasAbertas--;
                    chgBeter();
                }
                break;
            case "Cartela4":
                if (cartelasAbertas > 1)
                {
                    cartela.SetActive(false);
                    fundo4.SetActive(true);
                    eb4 = false;
                    cartelasAbertas--;
                    chgBeter();
                }
                break;
            // The card backs are told apart by object name, so the scene objects must keep these
            // names.
            case "fundoCartela1":
                fundo1.SetActive(false);
                Cartela1.SetActive(true);
                eb1 = true;
                cb1.setAposta(aposta);
                cartelasAbertas++;
                break;
            case "fundoCartela2":
                fundo2.SetActive(false);
                Cartela2.SetActive(true);
                eb2 = true;
                cb2.setAposta(aposta);
                cartelasAbertas++;
                break;
            case "fundoCartela3":
                fundo3.SetActive(false);
                Cartela3.SetActive(true);
                eb3 = true;
                cb3.setAposta(aposta);
                cartelasAbertas++;
                break;
            case "fundoCartela4":
                cartela.SetActive(false);
                Cartela4.SetActive(true);
                eb4 = true;
                cb4.setAposta(aposta);
                cartelasAbertas++;
                break;
        }
        chgBeter();
    }

    /// <summary>
    /// Leaves for the game menu only with no prize pending. MoedasPremio with a zero prize still
    /// logs and resets the round, and a forced bingo is stopped and re-armed first.
    /// </summary>
    public void Menu()
    {
        if (!cartelaAberta || premio > 0 || premiado)
        {
            return;
        }
        StartCoroutine(MoedasPremio());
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
    /// Overwrites the balance with the event's value as it is.
    /// </summary>
    void OnSetCredits(DatabaseHandler.OnSetCreditsEvent e)
    {
        UnityEngine.Debug.LogError("cred + :  " + e.Value);
        creditos = e.Value;
    }

    /// <summary>
    /// ZeraPremio, SetPremio and SalvaPremio persist every change to premio at once, under both
    /// PlayerPrefs keys, so Start can recover an unpaid prize after a restart.
    /// </summary>
    void ZeraPremio()
    {
        premio = 0;
        SalvaPremio();
    }

    public void SetPremio(int v)
    {
        premio = v;
        SalvaPremio();
    }

    void SalvaPremio()
    {
        PlayerPrefs.SetInt("lastPrizeBingo", premio);
        PlayerPrefs.SetInt("premio", premio);
        PrefsDisco.SalvarPremioPendente();
        PlayerPrefs.Save();
    }
}
