/*
 * Runs one five-reel, three-row slot game in a Unity scene: it holds the player's credit, bet and
 * pending prize, generates each result before the reels animate, scores it, opens bonus screens
 * and moves winnings into credit or out through a cash-out. A spin flows joga →
 * rodaRolos/geraJogada → prepareStop/stopLoop (or freiaRolos when braked) → Verifica →
 * gameFinalized, and jogando stays true across that chain. Credit, prize and jackpot values are
 * kept both in fields and in the local Database object or PlayerPrefs, and most changes write
 * through at once. A start-up request loads jackpot parameters, and a five-second polling loop
 * brings remote credits, payouts, limits and lock commands. Buttons, keys and the public Exit
 * methods of the bonus screens all drive the same flags: sPgt, pgAgendado, TemBonus, bonusShow and
 * jogaAuto.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Leguar.TotalJSON;

/// <summary>
/// The scene must contain the objects looked up by name with GameObject.Find (slot_0 to slot_14,
/// TextCredito, TextPremio, the sound sources and so on); Find returns only active objects, and a
/// missing one makes the chained GetComponent call throw a NullReferenceException.
/// </summary>
public class Brinde : MonoBehaviour {

	/// <summary>
	/// When true, the payment screen shows points with no money value and the jackpot labels show
	/// bare digits; when false, amounts go through valorFormatado as currency.
	/// </summary>
	public bool isBrinde = true;
	public string LogGameName = "Brinde";
    public LottoSeq Lotto;
    public GameObject erroAcum;
    public GameObject[] noPayButtonMode;
    /// <summary>Botao de pagamento via Pix na UI - disponibilidade vinda da config do servidor.</summary>
    public GameObject pixButton;
    public Text pgtDisp;
    public SubmitInputField pgPass;
    public Text txtId;
    public TabelaBrinde tabela;
    public BonusDadosBrinde telaDados;
    public MorangoBrinde telaMorango;
    public RoletaBrinde telaRoleta;
    public CaldeiraoBrinde telaCaldeirao;
    /// <summary>
    /// Idle counter: most player actions set it to 0, and postReal adds 6 on each cycle while
    /// credit is zero, sending the game back to the main scene once it passes 303.
    /// </summary>
    public int lastActivity;
    /// <summary>
    /// Grows by 5 on each postReal cycle and returns to 0 only when a JSON reply arrives; postReal
    /// loads the Bloqueado scene at 300 and getRealtimePrev at 40.
    /// </summary>
    public int lastSync;
    public int entrada;
    public int saida;
    public int dificuldade;
    public bool canDouble;
    public GameObject dobra;
    public Text txtLinha;
    public GameObject ic;
    [NonSerialized]
    public int[] BonusPagos = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
    /// <summary>
    /// Together with eFix: waiter is the number of deferral steps preFix still has to wait before
    /// FixEntrada applies eFix; poeCredito sets both to 0 after a successful insert.
    /// </summary>
    public int waiter = 0;
    public double eFix = 0;
    public int cliques;
    public int erros;
    public int btest;
    /// <summary>
    /// Chooses which jackpot the next SetAcumulado call feeds; with 30 lines it rotates 0, 1, 2, 3,
    /// with 20 lines it is held at 1, and with any other count it rotates 0, 1, 2.
    /// </summary>
    public int acuVez = 0;
    /// <summary>
    /// Jackpot values in display units with two decimals; they mirror dbase slots 0 (acumMin), 1
    /// (acumMed), 2 (acumMax) and 3 (acumMax2), and a zero in any of the four blocks joga.
    /// </summary>
    public double acumMin = 0;
    public double acumBingo = 0;
    public double acumMed = 0;
    public double acumMax = 0;
    public double acumMax2 = 0;
    public double acupor = 0;
    public bool kioskAtivado;
    public bool podeFrear = false;
    /// <summary>
    /// True while a prize waits to be moved into credit; the next play press or Paga call collects
    /// it instead of starting a spin.
    /// </summary>
    public bool pgAgendado = false;
    public GeneratorNew2 gen;
    public int start = 0;
    public int startXl = 0;
    public int startXr = 0;
    public string dispositivo;
    /// <summary>
    /// Set when gen.ForcarBonus accepts the destrava2 value and cleared once destrava2 is back to
    /// 0, so each such request leads to one TravaBonus.Rearmar call.
    /// </summary>
    bool bonusForcado = false;
    public int lastversion = 0;
    public string usuario;
    public bool TemBonus = false;

    public Database dbase;
    public bool keyboard = false;

    /// <summary>
    /// Indexed [reel, row] with row 0 at the bottom, 1 in the middle and 2 at the top; reel r is
    /// filled from slot_3r, slot_3r+1 and slot_3r+2.
    /// </summary>
    public SlotBrinde[,] slots = new SlotBrinde[5, 3];

    public RollBrinde[] rolos = new RollBrinde[5];
    public bool[] rolo = new bool[5];
    public GameObject[] lcut = new GameObject[30];

    /// <summary>
    /// Symbol ids of the current result in the same [reel, row] layout as slots, copied from
    /// gen.slotVal in geraJogada.
    /// </summary>
    public int[,] slotTileValues = new int[5, 3];
    /// <summary>
    /// Pending bonus counts in a fixed order: [0] opens the Morango screen, [1] Caldeirao, [2]
    /// Roleta, [3] Dados; CallBonus serves them in that priority and each Exit method zeroes its
    /// own entry.
    /// </summary>
    public int[] bonusToCall = new int[4];

    /// <summary>
    /// Active pay lines; one spin costs lineBet * apBet credits, e.g. 30 lines at apBet 2 cost 60.
    /// </summary>
    public int lineBet = 30;
    /// <summary>
    /// Symbols under each pay line as [line, reel], rebuilt by Verifica from slotTileValues and
    /// slotLinhas.
    /// </summary>
    public int[,] plna = new int[30, 5];
    /// <summary>
    /// Pay-line shapes: for line j and reel i the entry is the row (0 bottom, 1 middle, 2 top) that
    /// the line crosses on that reel.
    /// </summary>
    public int[,] slotLinhas = new int[30, 5];
    public int tabelaTime = 0;
    public bool[] linhas = new bool[25];
    public string INTERFACE_LINHA = "Y";
    public int apBet = 1;
    /// <summary>
    /// Upper bound for apBet: Aposta wraps back to 1 after it, and cancelarApm jumps straight to
    /// it.
    /// </summary>
    public int confAposta = 40;
    public string jogoSelecionado;
    public bool sincronizar = false;
    public bool saiAcum = false;
    /// <summary>
    /// Each spin adds apBet * lineBet * ajuste to score, e.g. 2 * 30 * 0.0001 = 0.006.
    /// </summary>
    public float ajuste = 0.0001F;
    public bool canTouch = false;
    public bool jogaAuto;
    public bool canStop = false;
    /// <summary>
    /// Set when the player brakes the reels, so stopLoop stops nothing and freiaRolos alone stops
    /// the reels and scores the spin.
    /// </summary>
    public bool skip = false;
    /// <summary>
    /// Grows by 5 per spin, one step for each reel started in rodaRolos.
    /// </summary>
    public int step = 0;
    /// <summary>
    /// Last prize moved into credit, shown as the Paid label; set to 0 when a spin starts and when
    /// the reels stop.
    /// </summary>
    public int pago;
    /// <summary>
    /// True from the moment a spin's stake is taken until gameFinalized; while set, Paga, bet
    /// changes, line changes and new spins are refused.
    /// </summary>
    public bool jogando = false;
    public GameObject[] lineObjects;
    /// <summary>
    /// True while a bonus screen is open or being opened; checkBonus calls CallBonus only while it
    /// is false, so one screen opens at a time.
    /// </summary>
    public bool bonusShow = false;

    public Text txtCredito;
    public Text txtPremio;
    public Text txtAposta;
    public Text txtAposta2;
    public Text txtAcum1;
    public Text txtAcum2;
    public Text txtAcum3;
    public Text txtAcum4;

    public GameObject pgtScreen;
    public Text pgtCredito;
    public Text pgtDinheiro;
    public Text pgtValida;
    /// <summary>
    /// True while the payment screen is open; a Paga call in this state performs the cash-out.
    /// </summary>
    public bool sPgt;
    int dv = 0;
    public Text txtPago;
    public GameObject autoSpr;

    /// <summary>
    /// Culture used for money; culturaPadrao may leave it null, and valorFormatado overwrites it on
    /// every call.
    /// </summary>
    public CultureInfo ci = null;
    /// <summary>
    /// Player credit in game-coin units: the database value divided by variaveis.CurrentGameCoin.
    /// </summary>
    public int credito;
    public float score;
    public Transform rollsParent;
    /// <summary>
    /// Prize pending for the current play; every change goes through gravarPremio so the value
    /// survives a restart.
    /// </summary>
    private int premio;

    public static int sleepTimeout;
    public int gameLines;
    public bool demoMode;
    public int lineTest;
    /// <summary>
    /// Result of the last postCobrar(0): true only when the server answered success 1 with msg
    /// Descreditado.
    /// </summary>
    private bool descredito;
    private bool fazendoCobranca;
    /// <summary>
    /// Lets ExitRoleta release LockCheck.waitBonus only on the first exit after ShowRoleta.
    /// </summary>
    private bool roletaFinalizada;
    /// <summary>
    /// Held state of the Y and N keys, updated on key down and key up so that holding both returns
    /// to the menu.
    /// </summary>
    private bool teclaYPressionada;
    private bool teclaNPressionada;

    /// <summary>
    /// Counts taps; the third one clears and shows the password field and restarts the count, while
    /// the first two have no visible effect.
    /// </summary>
    public void showPass()
    {
        dv++;
        if (dv>2)
        {
            pgPass.text = string.Empty;
            pgPass.gameObject.SetActive(true);
            dv = 0;
            return;
        }
    }

    /// <summary>
    /// Accepts the typed text only while the payment screen is open and the text matches the
    /// pgtPass preference; it then records senha as the exit source, hides the field and calls
    /// Paga, which with the screen open and credit above zero takes its cash-out branch.
    /// </summary>
    public void pagamentoManual()
    {
        if(sPgt && pgPass.text == PlayerPrefs.GetString("pgtPass", "1234"))
        {
            GlobalDatabase.MarcaOrigemSaida("senha");
            pgPass.gameObject.SetActive(false);
            dv = 0;
            Paga();
        }
    }

    /// <summary>
    /// The getter returns false regardless of canDouble, so every read of CanDouble (cancelarApm,
    /// autoJogo, Aposta, selecionaLinhas, Update) sees false; assignments reach only the canDouble
    /// field.
    /// </summary>
    private bool CanDouble { get { return false; } set { canDouble = value; } }

    /// <summary>
    /// Awake runs before Start, so the shared generator already has the line count when
    /// gameSetupBrinde and the first spin use it.
    /// </summary>
    void Awake()
    {
        gen = GeneratorNew2.GetInstance();
        gen.gameLines = gameLines;
        culturaPadrao();
    }

    /// <summary>
    /// Logs accounting totals: the Oficial entry and exit come from GlobalDatabase while every
    /// other figure comes from dbase, so the Oficial and Parcial bet and prize lines print the same
    /// values. Amounts are divided by 100 for pt-BR currency output and percentages are exit over
    /// entry, e.g. 8500 out of 10000 gives 85; a zero divisor gives an infinite or NaN float, not
    /// an exception.
    /// </summary>
    void calculaTest()
    {
        System.Globalization.NumberFormatInfo nfi = new CultureInfo("pt-BR", false).NumberFormat;
        float ent = GlobalDatabase.Instance.Entrada;
        float vent = dbase.GetEntrada();
        float sai = GlobalDatabase.Instance.Saida;
        float vsai = dbase.GetSaida();
        float vpres = dbase.GetPremiado();
        float vaps = dbase.GetApostado();
        float ppres = dbase.GetPremiado();
        float paps = dbase.GetApostado();
        float resa = ent - sai;
        float resa2 = vent - vsai;
        float resa3 = vaps - vpres;
        float resa4 = paps - ppres;
        float per1 = sai / ent * 100;
        float per2 = vsai / vent * 100;
        float per3 = vpres / vaps * 100;
        float per4 = ppres / paps * 100;


        Debug.Log("Entrada Oficial........: " + (ent / 100f).ToString("C", nfi));
        Debug.Log("Saida Oficial..........: " + (sai / 100f).ToString("C", nfi));
        Debug.Log("Saldo Oficial..........: " + (resa / 100f).ToString("C", nfi));
        Debug.Log("Percentual Oficial.....: " + Math.Round(per1, 2));
        Debug.Log("Apostado Oficial.......: " + (vaps / 100f).ToString("C", nfi));
        Debug.Log("Premiado Oficial.......: " + (vpres / 100f).ToString("C", nfi));
        Debug.Log("Saldo Apostas Oficial..: " + (resa3 / 100f).ToString("C", nfi));
        Debug.Log("Rejogo Oficial.........: " + Math.Round(per3, 2));
        Debug.Log("*******************************************");
        Debug.Log("Entrada Parcial........: " + (vent / 100f).ToString("C", nfi));
        Debug.Log("Saida Parcial..........: " + (vsai / 100f).ToString("C", nfi));
        Debug.Log("Saldo Parcial..........: " + (resa2 / 100f).ToString("C", nfi));
        Debug.Log("Percentual Parcial.....: " + Math.Round(per2, 2));
        Debug.Log("Apostado Parcial.......: " + (paps / 100f).ToString("C", nfi));
        Debug.Log("Premiado Parcial.......: " + (ppres / 100f).ToString("C", nfi));
        Debug.Log("Saldo Apostas Parcial..: " + (resa4 / 100f).ToString("C", nfi));
        Debug.Log("Rejogo Parcial.........: " + Math.Round(per4, 2));
    }

    /// <summary>
    /// Cashes out a zero amount and clears the virtual counters kept by GlobalDatabase.
    /// </summary>
    void botaoReset()
    {
        GlobalDatabase.Instance.CashOut(0);
        GlobalDatabase.Instance.ClearVirtual(null);

    }

    /// <summary>
    /// Maps the Country preference to a culture; any other value, including the empty default,
    /// leaves ci as it was.
    /// </summary>
    void culturaPadrao()
    {
        string myString = PlayerPrefs.GetString("Country", string.Empty);
        if (myString == "Brazil")
        {
            ci = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        else if (myString == "Portugal")
        {
            ci = CultureInfo.CreateSpecificCulture("pt-PT");
        }
        else if (myString == "Spain")
        {
            ci = CultureInfo.CreateSpecificCulture("es-ES");
        }
        else if (myString == "France")
        {
            ci = CultureInfo.CreateSpecificCulture("fr-FR");
        }
        else if (myString == "England")
        {
            ci = CultureInfo.CreateSpecificCulture("en-GB");
        }
        else if (myString == "Germany")
        {
            ci = CultureInfo.CreateSpecificCulture("de-DE");
        }
    }

    /// <summary>
    /// Formats an integer amount as currency with a culture taken only from Configs.cfgMoeda,
    /// replacing whatever culturaPadrao chose. For 188 and 47 the amount is multiplied by 10 (250
    /// becomes 2500); for every other value it is divided by 100 (250 becomes 2.50). The culture
    /// stays in ci, which atualizaTela then uses to strip the currency symbol.
    /// </summary>
    public string valorFormatado(int a)
    {
        switch (Configs.Instance.cfgMoeda)
        {
            case 188:
                ci = CultureInfo.CreateSpecificCulture("es-PY");
                break;
            case 47:
                ci = CultureInfo.CreateSpecificCulture("es-CL");
                break;
            case 69:
                ci = CultureInfo.CreateSpecificCulture("en-US");
                break;

            default:
                ci = CultureInfo.CreateSpecificCulture("pt-BR");
                break;
        }
        if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47)
        {
            return (a * 10f).ToString("C", ci);
        }
        return (a / 100f).ToString("C", ci);
    }

    /// <summary>
    /// Formats the raw database credit, not credito, which is already divided by the game coin.
    /// </summary>
    private string getCredStr()
    {
        return valorFormatado(dbase.GetCredito());
    }

    public void menuClik()
    {
        StartCoroutine(menu());
    }

    /// <summary>
    /// Collects any pending prize first; the one-second wait outlasts pagar's half-second pause, so
    /// the prize is credited before the menu scene loads, and in single-game mode the scene is
    /// kept.
    /// </summary>
    IEnumerator menu()
    {
        StartCoroutine(pagar());
        yield return new WaitForSeconds(1);
        if (!SingleGameCfg.isSingleGame)
        {
            SceneUtils.LoadGameMenu(false);
        }
    }

    public void apmClick()
    {
        cliques = 0;
        StartCoroutine(cancelarApm());
    }

    /// <summary>
    /// Opens the payment screen only on the third counted tap while it is closed; apmClick,
    /// jAutoClick, Aposta, Tabela_Click, joga and cancelarPagamento reset cliques, so the taps must
    /// come without those in between.
    /// </summary>
    public void pagamentoClick()
    {
        cliques++;
        if (cliques >= 3 && !sPgt)
        {
            Paga();
        }
    }
    /// <summary>
    /// Closes the payment screen without paying; the credit stays as it is.
    /// </summary>
    public void cancelarPagamento()
    {
        cliques = 0;
        sPgt = false;
        pgtScreen.SetActive(sPgt);
    }

    /// <summary>
    /// Max-bet spin: only from the idle main scene outside auto play, it sets apBet to confAposta
    /// and all lines, waits a quarter second, then calls joga.
    /// </summary>
    IEnumerator cancelarApm()
    {
        lastActivity = 0;
        if (!jogaAuto && variaveis.curScene == variaveis.mainScene && !CanDouble && !jogando)
        {
            apBet = confAposta; // liga direto no maior multiplicador
            selecionaLinhas(gameLines); // garante todas as linhas ligadas
            yield return new WaitForSeconds(0.25F);
            joga();
        }
        yield break;
    }

    public void jAutoClick()
    {
        cliques = 0;
        if (variaveis.curScene == variaveis.mainScene)
        {
            StartCoroutine(autoJogo());
        }
    }

    /// <summary>
    /// Toggles auto play; if a spin is running it first waits 2.5 s. autoTrue is started in both
    /// directions, and when auto was just turned off its loop ends at once because jogaAuto is
    /// false.
    /// </summary>
    IEnumerator autoJogo()
    {
        lastActivity = 0;
        if (variaveis.curScene == variaveis.mainScene && !CanDouble)
        {
            jogaAuto = !jogaAuto;
            if (jogando)
            {
                yield return new WaitForSeconds(2.5F);
            }
            StartCoroutine(autoTrue());
        }
        yield break;
    }

    /// <summary>
    /// Reports a payment step to the server: tipo 0 when the payment screen opens, tipo 1 after the
    /// cash-out. For tipo 1 any parsed reply other than success 1 with msg Cobrado starts another
    /// postCobrar(1) right away, so it repeats until the server confirms; no reply, or a body that
    /// is not JSON, ends the attempt with descredito false.
    /// </summary>
    IEnumerator postCobrar(int tipo)
    {
        print("sendcobrar " + tipo);
        fazendoCobranca = true;
        if (tipo == 0)
        {
            descredito = false;
        }
        string baseurl = Configs.Instance.Server.Address + "cobrar.php?idprod=" + dispositivo + "&tipo=" + tipo;
        HTTPRequest request = new HTTPRequest(new Uri(baseurl));
        yield return request.Send();

        if (request.Response != null)
        {
            JSON json = null;
            // Parse errors are swallowed; json stays null and the next line ends the coroutine.
            try { json = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
            if (json == null) { descredito = false; fazendoCobranca = false; yield break; }
            if (tipo==0)
            {
                if(json.ContainsKey("success"))
                {
                    if(json.GetInt("success")==1 && json.GetString("msg") == "Descreditado")
                    {
                        descredito = true;
                    }
                    else
                    {
                        descredito = false;
                    }
                }
                else
                {
                    descredito = false;
                }
            }
            else
            {
                if (json.ContainsKey("success"))
                {
     
                    if (json.GetInt("success") == 1 && json.GetString("msg") == "Cobrado")
                    {
                        descredito = false;
                    }
                    else
                    {

                        StartCoroutine(postCobrar(tipo));
                    }
                }
                else
                {

                    StartCoroutine(postCobrar(tipo));
                }
            }     
        }
        else
        {
            descredito = false;
        }
        fazendoCobranca = false;
    }

    /// <summary>
    /// Refused during auto play or a spin; otherwise three outcomes, tried in order: a scheduled
    /// prize is moved into credit; with credit above zero and the screen closed, the payment screen
    /// opens and postCobrar(0) runs; with the screen open, the credit is cashed out and
    /// postCobrar(1) runs. With zero credit and no scheduled prize nothing happens.
    /// </summary>
    public void Paga()
    {
        if (jogaAuto || jogando)
        {
            return;
        }
        if (pgAgendado)
        {
            CanDouble = false;
            pgAgendado = false;

            // With a zero prize pago keeps its previous value, so the Paid label still shows the
            // last payout.
            if (this.premio > 0)
            {
                pago = this.premio;
            }
            credito += this.premio;
            dbase.SetCredito(credito, variaveis.CurrentGameCoin);
            // Prizes are in game-coin units, so the database total gets premio * CurrentGameCoin.
            dbase.IncreasePremiado(this.premio * variaveis.CurrentGameCoin);
            ResetPremio();
        }
        else
        {
            lastActivity = 0;
            if (!this.sPgt && this.credito > 0 && !this.jogando && !this.jogaAuto && !this.pgAgendado)
            {
                limpaLinhas();
                paraAnimacoes();
                DateTime dt = DateTime.Now;
                string currentDateTimeClient = dt.ToString("d", ci) + " - " + dt.ToString("t", ci);
                System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                // Seconds since the Unix epoch, shown on the payment screen as the validation
                // number.
                double timeStamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
                this.sPgt = true;
                pgtScreen.SetActive(this.sPgt);
                // Labels are looked up by name after pgtScreen is activated, since GameObject.Find
                // only returns active objects.
                this.pgtDinheiro = GameObject.Find("pgt_Dinheiro").GetComponent<Text>();
                this.pgtCredito = GameObject.Find("pgt_Credito").GetComponent<Text>();
                this.pgtValida = GameObject.Find("pgt_Valida").GetComponent<Text>();
                if (isBrinde)
                {
                    pgtDinheiro.text = string.Empty;
                    pgtCredito.text = Idioma.Get("Points") + ": " + credito.ToString();

                }
                else
                {
                    pgtDinheiro.text = getCredStr();
                    pgtCredito.text = Idioma.Get("Credits") + ": " + credito.ToString();

                }
                pgtValida.text = Idioma.Get("Validation") + ": " + timeStamp.ToString();
                pgtDisp.text = Idioma.Get("Device") + ": " + dispositivo;
                StartCoroutine(postCobrar(0));
            }
            else if (this.sPgt && this.credito > 0 && !this.jogando && !this.jogaAuto && !this.pgAgendado)
            {
                // lastPay keeps the credit being paid before dbase.CashOut runs and credito is
                // zeroed; GetDbValues then reloads the remaining values from the database.
                PlayerPrefs.SetInt("lastPay", credito);
                dbase.CashOut();
                this.credito = 0;
                GetDbValues();
                this.cliques = 0;
                this.sPgt = false;
                pgtScreen.SetActive(this.sPgt);
                StartCoroutine(postCobrar(1));
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Order matters: dbase must exist before GetDbValues and the server coroutines, and
    /// gameSetupBrinde must fill slots before the first Update calls randSlot. A stored destrava of
    /// -1 marks a jackpot lock the server has not yet confirmed, so destrava starts again.
    /// </summary>
    void Start()
    {
        variaveis.curScene = variaveis.mainScene;
        if (LockCheck.instance != null)
        {
            LockCheck.instance.waitBonus = false;
        }
        LogJogada.instance.altGameName = LogGameName;
        // Chooses between mostraLinhasTeclado and mostraLinhasTela in OnGUI.
        if (SceneManager.GetActiveScene().name == "GameClassico")
        {
            keyboard = true;
        }
        else
        {
            keyboard = false;
        }
        jogoSelecionado = "Brinde";
        kioskAtivado = false;
        dbase = new Database("hallo");
        GetDbValues();
        dispositivo = GlobalDatabase.Instance.DeviceID;
        txtId.text = "ID:" + dispositivo;
        usuario = GlobalDatabase.Instance.Username;
        lastversion = PlayerPrefs.GetInt("lastversion", 0);

        StartCoroutine(getRealtimePrev());
        StartCoroutine(postReal());
        if (dbase.GetDestrava() == -1)
        {
            StartCoroutine(destrava());
        }

        // Caps rendering at 40 frames per second.
        Application.targetFrameRate = 40;
        variaveis.path = Application.persistentDataPath + "/entrada.xml";
        variaveis.path2 = Application.persistentDataPath + "/saidas.xml";
        pgtScreen.SetActive(sPgt);
        gameSetupBrinde();
        // Uses the locally stored Pix flag; getRealtimePrev sets the button again once the server
        // reply arrives.
        pixButton.SetActive(SystemConfig.Instance.pixEnabled);
    }

    /// <summary>
    /// Unhooks the Pix handler so PixManager no longer calls onPixFinalizado after this component
    /// is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (PixManager.instance != null)
        {
            PixManager.instance.onPix -= new PixManager.OnPix(onPixFinalizado);
        }
    }

    /// <summary>
    /// Chamado direto pelo botao pixButton. Abre a UI do Pix e fica ouvindo
    /// o aviso de pagamento finalizado.
    /// </summary>
    public void goToPix()
    {
        if (SystemConfig.Instance.pixEnabled && PixManager.instance != null && PixManager.instance.pixUI != null)
        {
            PixManager.instance.pixUI.SetActive(true);
            // evita registrar o handler duas vezes se o jogador clicar varias vezes
            PixManager.instance.onPix -= new PixManager.OnPix(onPixFinalizado);
            PixManager.instance.onPix += new PixManager.OnPix(onPixFinalizado);
        }
    }

    /// <summary>
    /// Credit added through Pix is read back from the database rather than added here, then the
    /// labels are redrawn.
    /// </summary>
    void onPixFinalizado()
    {
        GetDbValues();
        atualizaTela();
    }

	/// <summary>
	/// Feeds a jackpot with part of a losing spin: valor is stake minus prize, scaled to A = valor
	/// / 1000, and the chosen jackpot grows by A / 100 * acupor. Example: valor 40 and acupor 10
	/// give A = 0.04 and a growth of 0.004. Regardless of which jackpot grows, the effective total
	/// in dbase grows by lineBet * apBet * dbase.acupor / 100.
	/// </summary>
	public void SetAcumulado(int valor){
		double A = ((float) valor)/1000;
		double linhaval = lineBet *apBet;
		if(gameLines == 20)
		{
			acuVez = 1;
		}
		// At most one jackpot grows per call, picked by acuVez before it advances, and Math.Min
		// holds each at its database maximum.
		if (acumMin < dbase.acum1max && acuVez == 2) {
			acumMin = Math.Min (acumMin + ((A / 100) * (acupor)),dbase.acum1max) ;
		}
		if (acumMed < dbase.acum2max && acuVez == 0) {
			acumMed = Math.Min (acumMed + ((A / 100) * (acupor)), dbase.acum2max);
		}
		if (acumMax < dbase.acum3max && acuVez == 1) {
			acumMax = Math.Min ( acumMax + ((A / 100) * (acupor)), dbase.acum3max);
		}
		if (acumMax2 < dbase.acum4max && acuVez == 3) {
			acumMax2 = Math.Min (acumMax2 + ((A / 100) * (acupor)),dbase.acum4max);
		}
		// Advances the rotation after use: with 30 lines acuVez goes 0, 1, 2, 3, 0 (Med, Max, Min,
		// Max2); with other counts 0, 1, 2, 0, so acumMax2 does not grow.
		if (gameLines != 20) {
			int MaxVez = gameLines == 30 ? 3 : 2;
			if (acuVez < MaxVez) {
				acuVez++;
			} else {
				acuVez = 0;
			}
		}

		// All four values are written back each call so dbase matches the fields.
		dbase.SetAcumulado (0, acumMin);
		dbase.SetAcumulado (1, acumMed);
		dbase.SetAcumulado (2, acumMax);
		dbase.SetAcumulado (3, acumMax2);
		dbase.SetAcumefect(dbase.GetAcumefect() + ((linhaval) * dbase.acupor / 100d));


	}

    /// <summary>
    /// Reloads credit and jackpots from dbase; credito uses integer division, e.g. 1005 stored with
    /// a game coin of 10 gives 100. A zero jackpot shows erroAcum, and joga refuses to spin in the
    /// same case.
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
        if (acumMin == 0 || acumMed == 0 || acumMax == 0 || acumMax2 == 0)
        {
            if(erroAcum)
            {
                erroAcum.SetActive(true);
            }
            
        }
    }

    /// <summary>
    /// Runs on the first Update: binds reels and labels by name. Jackpot label wiring depends on
    /// the layout: 20 lines bind TextAcum_1 to acumMax; 25 lines bind _1, _2, _3 to acumMin,
    /// acumMed, acumMax; 30 lines bind _3 to acumMin, _2 to acumMed, _4 to acumMax and _1 to
    /// acumMax2.
    /// </summary>
    void gameSetupBrinda()
    {
        rolos = this.rollsParent.GetComponentsInChildren<RollBrinde>();
        txtPago = GameObject.Find("TextPago").GetComponent<Text>();
        autoSpr = GameObject.Find("auto");
        // Hidden here; OnGUI shows it while jogaAuto is set.
        autoSpr.SetActive(false);
        txtPremio = GameObject.Find("TextPremio").GetComponent<Text>();
        txtCredito = GameObject.Find("TextCredito").GetComponent<Text>();
        txtAposta = GameObject.Find("TextAposta").GetComponent<Text>();
        txtAposta2 = GameObject.Find("TextAposta2").GetComponent<Text>();
        if (gameLines == 20)
        {
                this.txtAcum3 = GameObject.Find("TextAcum_1").GetComponent<Text>();
        }
        else if (gameLines == 25)
        {
            this.txtAcum1 = GameObject.Find("TextAcum_1").GetComponent<Text>();
            this.txtAcum2 = GameObject.Find("TextAcum_2").GetComponent<Text>();
            this.txtAcum3 = GameObject.Find("TextAcum_3").GetComponent<Text>();
        }
        else if (gameLines == 30)
        {
            this.txtAcum1 = GameObject.Find("TextAcum_3").GetComponent<Text>();
            this.txtAcum2 = GameObject.Find("TextAcum_2").GetComponent<Text>();
            this.txtAcum3 = GameObject.Find("TextAcum_4").GetComponent<Text>();
            this.txtAcum4 = GameObject.Find("TextAcum_1").GetComponent<Text>();
        }

        // Theme colours apply only when jogoSelecionado holds one of these names; Start sets it to
        // Brinde before this runs.
        if (jogoSelecionado == "EraDoGelo")
        {
            Color32 amar = new Color32(3, 119, 142, 255);
            this.txtCredito.color = amar;
            this.txtPremio.color = amar;
            this.txtAposta.color = amar;
            if (this.txtAcum1)
            {
                this.txtAcum1.color = amar;
            }
            if (this.txtAcum2)
            {
                this.txtAcum2.color = amar;
            }
            if (this.txtAcum3)
            {
                this.txtAcum3.color = amar;
            }
            if (this.txtAcum4)
            {
                this.txtAcum4.color = amar;
            }
        }
        if (jogoSelecionado == "AmazoniaFantasy")
        {
            this.txtAposta2.color = Color.black;
        }
        if (jogoSelecionado == "Bucaneiras")
        {
            this.txtLinha.color = new Color32(245, 217, 0, 255);
        }
    }

    /// <summary>
    /// Called from Start: sets the bet to 2 with all gameLines lines, hides the line overlays,
    /// binds the 15 slots and fills the pay-line table, then starts the credit monitor.
    /// </summary>
    void gameSetupBrinde()
    {
        apBet = 2;
        lineBet = gameLines;// Number of Lines one can play on map.
        for (int i = 0; i < 30; i++)
        {
            // Missing lcut_N objects are skipped and leave null entries in lcut.
            GameObject trf = GameObject.Find("lcut_" + i);
            if (trf)
            {
                lcut[i] = trf;
                lcut[i].SetActive(false);
            }
        }

        slots[0, 0] = GameObject.Find("slot_0").GetComponent<SlotBrinde>();
        slots[0, 1] = GameObject.Find("slot_1").GetComponent<SlotBrinde>();
        slots[0, 2] = GameObject.Find("slot_2").GetComponent<SlotBrinde>();

        slots[1, 0] = GameObject.Find("slot_3").GetComponent<SlotBrinde>();
        slots[1, 1] = GameObject.Find("slot_4").GetComponent<SlotBrinde>();
        slots[1, 2] = GameObject.Find("slot_5").GetComponent<SlotBrinde>();

        slots[2, 0] = GameObject.Find("slot_6").GetComponent<SlotBrinde>();
        slots[2, 1] = GameObject.Find("slot_7").GetComponent<SlotBrinde>();
        slots[2, 2] = GameObject.Find("slot_8").GetComponent<SlotBrinde>();

        slots[3, 0] = GameObject.Find("slot_9").GetComponent<SlotBrinde>();
        slots[3, 1] = GameObject.Find("slot_10").GetComponent<SlotBrinde>();
        slots[3, 2] = GameObject.Find("slot_11").GetComponent<SlotBrinde>();

        slots[4, 0] = GameObject.Find("slot_12").GetComponent<SlotBrinde>();
        slots[4, 1] = GameObject.Find("slot_13").GetComponent<SlotBrinde>();
        slots[4, 2] = GameObject.Find("slot_14").GetComponent<SlotBrinde>();

        // Integer x positions of the first and last slot; the cast truncates any fraction.
        startXl = (int)slots[0, 0].transform.position.x;
        startXr = (int)slots[4, 2].transform.position.x;

        /*************************************************
        * @Column ID and counting Order.
        * 0 = 0 1 2
        * 1 = 3 4 5
        * 2 = 6 7 8
        * 3 = 9 10 11
        * 4 = 12 13 14
        */

        this.slotLinhas[0, 0] = 1; this.slotLinhas[0, 1] = 1; this.slotLinhas[0, 2] = 1; this.slotLinhas[0, 3] = 1; this.slotLinhas[0, 4] = 1;

        this.slotLinhas[1, 0] = 0;
        this.slotLinhas[1, 1] = 0;
        this.slotLinhas[1, 2] = 0;
        this.slotLinhas[1, 3] = 0;
        this.slotLinhas[1, 4] = 0;

        this.slotLinhas[2, 0] = 2;
        this.slotLinhas[2, 1] = 2;
        this.slotLinhas[2, 2] = 2;
        this.slotLinhas[2, 3] = 2;
        this.slotLinhas[2, 4] = 2;

        this.slotLinhas[3, 0] = 0;
        this.slotLinhas[3, 1] = 1;
        this.slotLinhas[3, 2] = 2;
        this.slotLinhas[3, 3] = 1;
        this.slotLinhas[3, 4] = 0;

        this.slotLinhas[4, 0] = 2;
        this.slotLinhas[4, 1] = 1;
        this.slotLinhas[4, 2] = 0;
        this.slotLinhas[4, 3] = 1;
        this.slotLinhas[4, 4] = 2;

        this.slotLinhas[5, 0] = 0;
        this.slotLinhas[5, 1] = 0;
        this.slotLinhas[5, 2] = 1;
        this.slotLinhas[5, 3] = 2;
        this.slotLinhas[5, 4] = 2;

        this.slotLinhas[6, 0] = 2;
        this.slotLinhas[6, 1] = 2;
        this.slotLinhas[6, 2] = 1;
        this.slotLinhas[6, 3] = 0;
        this.slotLinhas[6, 4] = 0;

        this.slotLinhas[7, 0] = 1;
        this.slotLinhas[7, 1] = 2;
        this.slotLinhas[7, 2] = 2;
        this.slotLinhas[7, 3] = 2;
        this.slotLinhas[7, 4] = 1;

        this.slotLinhas[8, 0] = 1;
        this.slotLinhas[8, 1] = 0;
        this.slotLinhas[8, 2] = 0;
        this.slotLinhas[8, 3] = 0;
        this.slotLinhas[8, 4] = 1;

        this.slotLinhas[9, 0] = 1;
        this.slotLinhas[9, 1] = 0;
        this.slotLinhas[9, 2] = 1;
        this.slotLinhas[9, 3] = 2;
        this.slotLinhas[9, 4] = 1;

        this.slotLinhas[10, 0] = 1;
        this.slotLinhas[10, 1] = 2;
        this.slotLinhas[10, 2] = 1;
        this.slotLinhas[10, 3] = 0;
        this.slotLinhas[10, 4] = 1;

        this.slotLinhas[11, 0] = 2;
        this.slotLinhas[11, 1] = 1;
        this.slotLinhas[11, 2] = 0;
        this.slotLinhas[11, 3] = 0;
        this.slotLinhas[11, 4] = 0;

        this.slotLinhas[12, 0] = 0;
        this.slotLinhas[12, 1] = 1;
        this.slotLinhas[12, 2] = 2;
        this.slotLinhas[12, 3] = 2;
        this.slotLinhas[12, 4] = 2;

        this.slotLinhas[13, 0] = 0;
        this.slotLinhas[13, 1] = 0;
        this.slotLinhas[13, 2] = 0;
        this.slotLinhas[13, 3] = 1;
        this.slotLinhas[13, 4] = 2;

        this.slotLinhas[14, 0] = 2;
        this.slotLinhas[14, 1] = 2;
        this.slotLinhas[14, 2] = 2;
        this.slotLinhas[14, 3] = 1;
        this.slotLinhas[14, 4] = 0;

        this.slotLinhas[15, 0] = 0;
        this.slotLinhas[15, 1] = 0;
        this.slotLinhas[15, 2] = 0;
        this.slotLinhas[15, 3] = 0;
        this.slotLinhas[15, 4] = 1;

        this.slotLinhas[16, 0] = 2;
        this.slotLinhas[16, 1] = 2;
        this.slotLinhas[16, 2] = 2;
        this.slotLinhas[16, 3] = 2;
        this.slotLinhas[16, 4] = 1;

        this.slotLinhas[17, 0] = 1;
        this.slotLinhas[17, 1] = 0;
        this.slotLinhas[17, 2] = 0;
        this.slotLinhas[17, 3] = 0;
        this.slotLinhas[17, 4] = 0;

        this.slotLinhas[18, 0] = 1;
        this.slotLinhas[18, 1] = 2;
        this.slotLinhas[18, 2] = 2;
        this.slotLinhas[18, 3] = 2;
        this.slotLinhas[18, 4] = 2;

        this.slotLinhas[19, 0] = 2;
        this.slotLinhas[19, 1] = 1;
        this.slotLinhas[19, 2] = 1;
        this.slotLinhas[19, 3] = 1;
        this.slotLinhas[19, 4] = 0;

        this.slotLinhas[20, 0] = 0;
        this.slotLinhas[20, 1] = 1;
        this.slotLinhas[20, 2] = 2;

        this.slotLinhas[21, 0] = 0;
        this.slotLinhas[21, 1] = 1;
        this.slotLinhas[21, 2] = 2;

        this.slotLinhas[22, 0] = 0;
        this.slotLinhas[22, 1] = 1;
        this.slotLinhas[22, 2] = 2;

        this.slotLinhas[23, 0] = 0;
        this.slotLinhas[23, 1] = 1;
        this.slotLinhas[23, 2] = 2;

        this.slotLinhas[24, 0] = 0;
        this.slotLinhas[24, 1] = 1;
        this.slotLinhas[24, 2] = 2;
        this.slotLinhas[25, 0] = 0; this.slotLinhas[25, 1] = 1; this.slotLinhas[25, 2] = 1; this.slotLinhas[25, 3] = 2; this.slotLinhas[25, 4] = 1;
        this.slotLinhas[26, 0] = 1; this.slotLinhas[26, 1] = 1; this.slotLinhas[26, 2] = 2; this.slotLinhas[26, 3] = 1; this.slotLinhas[26, 4] = 1;
        this.slotLinhas[27, 0] = 1; this.slotLinhas[27, 1] = 1; this.slotLinhas[27, 2] = 0; this.slotLinhas[27, 3] = 1; this.slotLinhas[27, 4] = 1;
        this.slotLinhas[28, 0] = 1; this.slotLinhas[28, 1] = 0; this.slotLinhas[28, 2] = 1; this.slotLinhas[28, 3] = 1; this.slotLinhas[28, 4] = 1;
        this.slotLinhas[29, 0] = 0; this.slotLinhas[29, 1] = 1; this.slotLinhas[29, 2] = 1; this.slotLinhas[29, 3] = 1; this.slotLinhas[29, 4] = 2;
        // monitCred first runs after 10 s and then every 10 s.
        this.InvokeRepeating("monitCred", 10f, 10f);
    }

    //random tiles

    public void randSlot()
    {
        // Puts random symbols 0 to 9 on every reel (the int overload of Random.Range excludes the
        // upper bound); Update uses it to show a face before the first spin.
        for (int i = 0; i < 5; i++)
        {
            SetSlot(i, UnityEngine.Random.Range(0, 10), UnityEngine.Random.Range(0, 10), UnityEngine.Random.Range(0, 10));
        }

    }
    //set tile on right slot

    public void SetSlot(int no, int bottom_tile, int middle_tile, int top_tile)
    {
        // Argument order is bottom, middle, top, matching rows 0, 1 and 2.
        slots[no, 0].setFig(bottom_tile);
        slots[no, 1].setFig(middle_tile);
        slots[no, 2].setFig(top_tile);

    }


    //Set Scores to Database

    public void SetDbValues()
    {
        // Writes credito to dbase with the current game coin; joga calls it right after taking the
        // stake.
        dbase.SetCredito(credito, variaveis.CurrentGameCoin);
    }


    //Verifies Slot wins.

    public void Verifica()
    {
        // Scores the finished spin. While any reel still runs it returns, so only the call made
        // after the last reel stops goes on. The prize is rebuilt from the generator: gen.nBonus
        // is added, the four bonus counts copied, prize lines animated and jackpot flags paid. It
        // ends by scheduling payment and running gameFinalized.
        if (rolosGirando())
        {
             return;
         }
         ResetPremio();
         bonusToCall = new int[4];
         bonusToCall[0] = 0;
         bonusToCall[1] = 0;
         bonusToCall[2] = 0;
         bonusToCall[3] = 0;
         for (int j = 0; j < lineBet; j++)
         {
            if (!(j>=20 && j<=24))
            {
                for (int i = 0; i < 5; i++)
                {
                    plna[j, i] = slotTileValues[i, slotLinhas[j, i]];
                }
            }
        }

            // The generator's total is the whole line prize; the loop below only animates and
            // highlights lines and adds nothing.
            IncreasePremio(gen.nBonus);
            bonusToCall[0] = gen.ctrba;
            bonusToCall[1] = gen.ctrbb;
            bonusToCall[2] = gen.ctrbc;
            bonusToCall[3] = gen.ctrbd;
            for (int s=0;s<gen.premios.Count;s++)
            {
               // Prize lines at or past gameLines get no animation or overlay.
               if (gen.premios[s].linha<gameLines)
               {
                    ShowAnimSlotWin(plna, gen.premios[s].linha, gen.premios[s].valor);
                    ShowLine(gen.premios[s].linha);
               }
            }
        // A jackpot hit stops auto play; each flag pays its jackpot times 100 as an integer prize
        // (123.45 becomes 12345), resets that jackpot to its starting value and starts destrava.
        if (gen.saiuac1 || gen.saiuac2 || gen.saiuac3 || gen.saiuac4)
        {
            canTouch = false;
            jogaAuto = false;
            playAcumulado();
            if (gen.saiuac1)
            {
                // A saiuac1 hit clears saiuac2 first, so acumMin is not paid on the same spin as
                // acumMax.
                gen.saiuac2 = false;
                IncreasePremio((int)(acumMax * 100));
                SetDbValues();
                dbase.SetAcumulado(2, dbase.acum3ini);
                acumMax = dbase.GetAcumulado(2);
				StartCoroutine(destrava());
            }
            if (gen.saiuac2)
            {
                IncreasePremio((int)(acumMin * 100));
                SetDbValues();
                dbase.SetAcumulado(0, dbase.acum1ini);
                acumMin = dbase.GetAcumulado(0);
				StartCoroutine(destrava());
            }
            if (gen.saiuac3)
            {
                IncreasePremio((int)(acumMed * 100));
                SetDbValues();
                dbase.SetAcumulado(1, dbase.acum2ini);
                acumMed = dbase.GetAcumulado(1);
				StartCoroutine(destrava());
            }
            if (gen.saiuac4)
            {
                IncreasePremio((int)(acumMax2 * 100));
                SetDbValues();
                dbase.SetAcumulado(3, dbase.acum4ini);
                acumMax2 = dbase.GetAcumulado(3);
				StartCoroutine(destrava());
            }
        }

        // With no bonus pending the play is logged and the lock released here; otherwise the Exit
        // method of the last bonus does it.
        if (bonusToCall[0] == 0 && bonusToCall[1] == 0 && bonusToCall[2] == 0 && bonusToCall[3] == 0)
        {
            LogJogada.instance.setLastParms(premio, credito + premio, LogGameName, jogaAuto, BonusPagos);
            LockCheck.instance.waitBonus = false;
        }
        // SetPremio runs before gameFinalized, so pgAgendado is already set when jogando drops to
        // false.
        SetPremio();
        gameFinalized();

      }
    
    public void ShowAnimSlotWin(int[,] linhab, int linhan, int valor)
    {
        //get rollpositions
        for (int i = 0; i < 5; i++) // rolo
        {
            if (!(linhan >= 20 && linhan <= 24))
            {
                if (linhab[linhan, i] == valor)
                {
                    slots[i, slotLinhas[linhan, i]].StartWinAnimation();

                }
            }
            else
            {
                for (int j = 0; j < 3; j++)
                {
                    slots[linhan - 20, slotLinhas[linhan, i]].StartWinAnimation();
                }
            }
        }
        CanDouble = true;
    }
 
	//play animations

    public void playAcumulado()
    {
        // PlayClipAtPoint plays the clip as a one-shot on a temporary object, so overlapping calls
        // do not cut each other off.
        AudioSource audio = GameObject.Find("sndAcumulado").GetComponent<AudioSource>();
        AudioSource.PlayClipAtPoint(audio.GetComponent<AudioSource>().clip, new Vector3(0, 0, 0));
    }

    public void playBonus()
    {
        AudioSource audio = GameObject.Find("sndBonus").GetComponent<AudioSource>();
        AudioSource.PlayClipAtPoint(audio.GetComponent<AudioSource>().clip, new Vector3(0, 0, 0));

    }

    /// <summary>
    /// Each winning line shows its overlay, plays the prize sound at the overlay's position and
    /// starts another checkBonus; the bonusShow check there keeps several of these from opening
    /// more than one screen.
    /// </summary>
    public void ShowLine(int vez)
    {
        linhas[vez] = true;
        lcut[vez].SetActive(true);
        AudioSource audio = GameObject.Find("sndpremio").GetComponent<AudioSource>();
        AudioSource.PlayClipAtPoint(audio.GetComponent<AudioSource>().clip, new Vector3(lcut[vez].transform.position.x, lcut[vez].transform.position.y, 0));
        StartCoroutine(checkBonus());
    }

    /// <summary>
    /// Applies linhas to the first gameLines overlays.
    /// </summary>
    void attLinas()
    {
        for (int i = 0; i < gameLines; i++)
        {
            lcut[i].SetActive(linhas[i]);
        }
    }

    /// <summary>
    /// Schedules payment only when a prize exists; a zero prize leaves pgAgendado as it was.
    /// </summary>
    public void SetPremio()
    {
        if (premio > 0)
        {
            pgAgendado = true;
        }
        
    }

    //Stop all animations

    void paraAnimacoes()
    {
        // Stops the win animation on all 15 slots.
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                slots[i, j].StopWinAnimation();
            }
        }
    }

    //functions

    Color cor(int a, int b, int c)
    {
        // Converts 0 to 255 channel values to Unity's 0 to 1 range, e.g. 255 gives 1.0.
        return new Color(a / 255f, b / 255f, c / 255f);
    }

    /// <summary>
    /// Refreshes labels and line overlays on every GUI event, which Unity may raise several times a
    /// frame; nothing runs until Update's first-frame setup sets start.
    /// </summary>
    void OnGUI()
    {
        if (start == 0)
        {
            return;
        }
        if (variaveis.curScene == variaveis.mainScene)
        {
            atualizaTela();
            txtPago.text = Idioma.Get("Paid") + ": " + pago;
            autoSpr.SetActive(jogaAuto);

            if (keyboard)
            {
                mostraLinhasTeclado();
            }
            else
            {
                mostraLinhasTela();
            }
        }
    }

    void atualizaTela()
    {
        if (start == 0)
        {
            return;
        }
        // The bet label shows the full stake, lineBet * apBet, while txtAposta2 shows the
        // multiplier alone.
        int linhaval = lineBet * apBet;
        if (txtCredito)
        {
            txtCredito.text = credito.ToString();
        }
        if (txtAposta2)
        {
            txtAposta2.text = apBet.ToString();
        }
        if (txtAposta)
        {
            txtAposta.text = linhaval.ToString();
        }
        if (txtPremio)
        {
            txtPremio.text = premio.ToString();
        }

        if (isBrinde)
        {
            if (txtAcum1)
            {
                // Digits only: F2 gives two decimals and both separators are removed, so 1234.5
                // shows as 123450.
                txtAcum1.text = acumMin.ToString("F2").Replace(".", string.Empty).Replace(",", string.Empty);
            }
            if (txtAcum2)
            {
                txtAcum2.text = acumMed.ToString("F2").Replace(".", string.Empty).Replace(",", string.Empty);
            }
            if (txtAcum3)
            {
                txtAcum3.text = acumMax.ToString("F2").Replace(".", string.Empty).Replace(",", string.Empty);
            }
            if (txtAcum4)
            {
                txtAcum4.text = acumMax2.ToString("F2").Replace(".", string.Empty).Replace(",", string.Empty);
            }
        }
        else
        {
            if (txtAcum1)
            {
                // Jackpots are turned into hundredths for valorFormatado, and the currency symbol
                // of the culture it just picked is removed.
                txtAcum1.text = valorFormatado((int)(acumMin * 100)).Replace(ci.NumberFormat.CurrencySymbol, string.Empty);
            }
            if (txtAcum2)
            {
                txtAcum2.text = valorFormatado((int)(acumMed * 100)).Replace(ci.NumberFormat.CurrencySymbol, string.Empty);
            }
            if (txtAcum3)
            {
                txtAcum3.text = valorFormatado((int)(acumMax * 100)).Replace(ci.NumberFormat.CurrencySymbol, string.Empty);
            }
            if (txtAcum4)
            {
                txtAcum4.text = valorFormatado((int)(acumMax2 * 100)).Replace(ci.NumberFormat.CurrencySymbol, string.Empty);
            }
        }

        if (txtLinha)
        {
            txtLinha.text = lineBet.ToString();
        }
    }

    /// <summary>
    /// Moves the pending prize into credit like Paga's first branch, but as a coroutine with a
    /// half-second pause unless a bonus is active.
    /// </summary>
    IEnumerator pagar()
    {

        if(!TemBonus)
		{
			yield return new WaitForSeconds(0.5f);	
		}
        CanDouble = false;
        pgAgendado = false;
        if (this.premio > 0)
        {
            pago = this.premio;
        }

        credito += this.premio;
        dbase.SetCredito(credito, variaveis.CurrentGameCoin);
        dbase.IncreasePremiado(this.premio * variaveis.CurrentGameCoin);
       this.ResetPremio();
    }

    /// <summary>
    /// Spins while idle and in auto mode, checking every 1.5 s. A normal spin settles in about 1.15
    /// s (0.3 s in prepareStop plus stop gaps 0.07, 0.12, 0.17, 0.22 and 0.27), so jogando is false
    /// again at the next check; if a spin is still running then, the loop ends. A pending prize
    /// makes the next joga collect it instead of spinning.
    /// </summary>
    IEnumerator autoTrue()
    {
        while (!jogando && jogaAuto)
        {
            joga();
            yield return new WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// Copies every linhas flag to lineObjects, so lineObjects needs at least as many entries as
    /// linhas.
    /// </summary>
    void mostraLinhasTeclado()
    {
        for (int i = 0; i < linhas.Length; i++)
        {
            lineObjects[i].SetActive(linhas[i]);
        }
    }

    void mostraLinhasTela()
    {
        for (int i = 0; i < linhas.Length; i++)
        {
            lineObjects[i].SetActive(linhas[i]);
        }
    }

    /// <summary>
    /// Clears only the first gameLines flags and overlays.
    /// </summary>
    void limpaLinhas()
    {
        for (int i = 0; i < gameLines; i++)
        {
            linhas[i] = false;
            lcut[i].SetActive(false);
        }
    }

    /// <summary>
    /// Ignored in auto play. Lights the first qtd lines and makes qtd the line count of the bet;
    /// the CanDouble branch reads the property, whose getter returns false.
    /// </summary>
    void selecionaLinhas(int qtd)
    {
        if (jogaAuto)
        {
            return;
        }
        if (CanDouble)
        {
            variaveis.curScene = variaveis.dobraScene;
            SceneManager.LoadScene("dobra", LoadSceneMode.Additive);
            CanDouble = false;
            return;
        }
        limpaLinhas();
        lineBet = qtd;
        for (int i = 0; i < qtd; i++)
        {
            linhas[i] = true;
        }
        attLinas();
        GameObject.Find("linha").GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// The result is generated before any reel starts, so the animation only reveals
    /// slotTileValues.
    /// </summary>
    void rodaRolos()
    {
        GameObject.Find("sndSlot").GetComponent<AudioSource>().Play();
        CanDouble = false;
        geraJogada();
        for (int i = 0; i < 5; i++)
        {
            rolos[i].StartAnimation();
            rolo[i] = true;
            step++;
        }
    }

    /// <summary>
    /// Staggered stop: each reel waits 0.05 s longer than the previous one (0.07, 0.12, 0.17...).
    /// skip is read once at the start; when the player has braked, freiaRolos stops the reels
    /// instead and this does nothing.
    /// </summary>
    IEnumerator stopLoop()
    {

        float time = 0.07F;
        if (!skip)
        {

            for (int i = 0; i < 5; i++)
            {
                rolos[i].StopAnimation();
                rolo[i] = false;
                yield return new WaitForSeconds(time);
                time += 0.05F;
            }
            pago = 0;
            Verifica();
        }
    }

    /// <summary>
    /// Brake: stops all reels at once, then scores after half a second.
    /// </summary>
    IEnumerator freiaRolos()
    {
        for (int i = 0; i < 5; i++)
        {
            rolos[i].StopAnimation();
            rolo[i] = false;
        }
        pago = 0;
        yield return new WaitForSeconds(0.5f);
        Verifica();
    }

    /// <summary>
    /// True while any of the five reel flags is set; Verifica and joga use it to tell a running
    /// spin.
    /// </summary>
    bool rolosGirando()
    {
        for (int i = 0; i < 5; i++)
        {
            if (rolo[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Produces one result: generator call, optional forced bonus, sequence counter, value limits,
    /// copy to the reels, score and log.
    /// </summary>
    void geraJogada()
    {
        BonusPagos = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        lastActivity = 0;
        // A matematica value of 1 selects Generate; any other value selects NewGenerate.
        if (dbase.GetMatematicaSlot() == 1)
        {
            gen.Generate(apBet, lineBet, credito);
        }
        else
        {
            gen.NewGenerate(apBet, lineBet, credito);
        }
        // Clears the forced flag once the server's destrava2 is back to 0, so a later request can
        // be honoured.
        if (bonusForcado && dbase.GetDestrava2() == 0)
        {
            bonusForcado = false;
        }
        if (dbase.GetDestrava2() > 0 && !bonusForcado && gen.ForcarBonus(dbase.GetDestrava2()))
        {
            bonusForcado = true;
            TravaBonus.Rearmar(dbase, dispositivo);
        }
        if (Lotto != null)
        {
            Lotto.IncSeq();
        }
        // LimitValues receives gen.slotVal before it is copied, so whatever it changes there is
        // what the reels show and what is logged.
        WatchDog.Instance.LimitValues(gen.slotVal);
        // Array.Copy treats both 2D arrays as flat row-major runs, so gen.slotVal must have the
        // same [reel, row] shape for values to land on the right slots.
        Array.Copy(gen.slotVal, 0, slotTileValues, 0, gen.slotVal.Length);
        score += apBet * lineBet * ajuste;
        dbase.SetScore(score);
        for (int i = 0; i < 5; i++)
        {
            SetSlot(i, slotTileValues[i, 0], slotTileValues[i, 1], slotTileValues[i, 2]);
        }
        // The log takes ten jackpot values; only the first four are filled.
        double[] acums = new double[] { acumMin, acumMed, acumMax, acumMax2, 0, 0, 0, 0, 0, 0 };
        LogJogada.instance.setSlot(slotTileValues, acums, dispositivo, apBet, lineBet, credito);
        podeFrear = true;
    }

    /// <summary>
    /// Adds credit from outside play (keys or other callers). Zero or negative amounts are ignored.
    /// Leaving demo mode clears its overlays, and the credit field is reloaded from the database
    /// after the insert rather than added to directly. A failure inside the insert is logged and
    /// the credit keeps its previous value.
    /// </summary>
    public void poeCredito(int valor)
    {
        Debug.Log("[Brinde.poeCredito] valor=" + valor);
        if (valor <= 0)
        {
            return;
        }
        // With the payment screen open, Paga completes that cash-out before the new credit is
        // inserted.
        if (sPgt)
        {
            Paga();
        }
        lastActivity = 0;
        CancelInvoke("linhaDemo");
        limpaLinhas();
        demoMode = false;
        if (dbase == null)
        {
            dbase = new Database("hallo");
        }
        try
        {
            dbase.GetCredito();
            dbase.InsertCreditsFromExternal(valor, 1);
            eFix = 0;
            waiter = 0;
            GetDbValues();
            Debug.Log("[Brinde.poeCredito] gravado, credito=" + dbase.GetCredito());
        }
        catch (Exception e)
        {
            Debug.LogWarning("[Brinde.poeCredito] falha: " + e.Message);
        }
    }

    /// <summary>
    /// Defers FixEntrada by waiter steps: each step waits a tiny delay, decrements and starts a
    /// fresh preFix; at zero it applies eFix if positive. waiter 3 gives three short waits and then
    /// one FixEntrada.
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
    /// Applies eFix both to credito (cast, then integer-divided by the game coin, e.g. 505 with a
    /// coin of 10 adds 50) and as a database insert, closes the payment screen and clears eFix so
    /// it applies once.
    /// </summary>
    public void FixEntrada()
    {
        if (eFix > 0)
        {
            credito += (int)eFix / variaveis.CurrentGameCoin;
            dbase.InsertCreditsFromExternal((int)eFix, 1);
            if (sPgt)
            {
                sPgt = false;
                pgtScreen.SetActive(sPgt);
            }
            eFix = 0;
        }
    }

    /// <summary>
    /// The 0.3 s delay gives the reels a minimum spin before stopLoop begins.
    /// </summary>
    public IEnumerator prepareStop()
    {
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(stopLoop());
    }

    /// <summary>
    /// Polls the server every five seconds for the whole life of the component, sending the current
    /// jackpots (invariant culture, so decimals use a dot) and receiving limits, lock commands,
    /// remote credits and payout requests.
    /// </summary>
    IEnumerator postReal()
    {
        while (true)
        {
            this.txtId.text = "C" + usuario + "." + dispositivo;
            string baseurl = Configs.Instance.Server.Address + "verificar_realtime_novo.php?idprod=" + dispositivo + "&acum1=" + acumMin.ToString(CultureInfo.InvariantCulture) + "&acum2=" + acumMed.ToString(CultureInfo.InvariantCulture) + "&acum3=" + acumMax.ToString(CultureInfo.InvariantCulture) + "&acum4=" + acumMax2.ToString(CultureInfo.InvariantCulture) + "&dispversion=" + lastversion + "&platform=" + SystemInfo.operatingSystem + "&version=" + Application.version;

            HTTPRequest request = new HTTPRequest(new Uri(baseurl));

            yield return request.Send();

            if (request.Response == null)
            {
                // No reply for 300 counted seconds (60 cycles) blocks the game.
                if (lastSync >= 300)
                {
                    SceneManager.LoadScene("Bloqueado");
                }
                print("WWW Error: " + baseurl);
            }
            else if (!request.Response.DataAsText.Trim().StartsWith("{"))
            {
                Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + request.Response.DataAsText.Trim() + "\nde: " + baseurl);
            }
            else
            {
                JSON json = JSON.ParseString(request.Response.DataAsText.Trim());
                lastSync = 0;
                int limiteNegativo = json.GetInt("limiteNegativo");
                if (limiteNegativo > 0)
                {
                    // x - 2x turns a positive limit negative, e.g. 50 becomes -50; zero or
                    // negative values are kept.
                    limiteNegativo = limiteNegativo - (limiteNegativo * 2);
                }
                LockCheck.instance.valor = limiteNegativo;

                var maxC = json.GetInt("pagamentoAutomatico");
                // checkLock runs only when the automatic payout limit changes.
                if (maxC != LockCheck.instance.maxCredit)
                {
                    LockCheck.instance.maxCredit = maxC;
                    LockCheck.instance.checkLock();
                }

                LockCheck.instance.uPass = json.GetString("codigoLiberacao");
                if (Configs.AplicarPermissaoCobrar(json))
                {
                    Configs.AtualizarBotoesCobrar(noPayButtonMode);
                }
                // OFF from the server blocks the game.
                if (json.GetString("servidor") == "OFF")
                {
                    SceneManager.LoadScene("Bloqueado");
                }
                else if (dbase.GetDestrava() != -1)
                {
                    dbase.SetDestrava(int.Parse(json.GetString("destrava")));
					if(dbase.GetDestrava2() != -1)
					{
						dbase.SetDestrava2(Database.SafeInt(json.GetString("destrava2")));
					}
                }
                // The inner check repeats the outer condition, so when it holds ClearVirtual runs
                // twice and the menu loads.
                if (int.Parse(json.GetString("zerarLeituraVirtual")) == 1 && credito < 1)
                {
                        dbase.ClearVirtual();
						if (int.Parse(json.GetString("zerarLeituraVirtual")) == 1 && credito < 1)
						{
							dbase.ClearVirtual();
							SceneUtils.LoadGameMenu(false);
							Debug.Log ("Limpou Virtual");
						}
						Debug.Log ("Limpou Virtual");
                }

                if (AdmScreen.Instance != null)
                {
                    AdmScreen.Instance.SyncServidor(json.GetString("enviar_leitura"));
                }

                // Any value other than SC resets idleness and is parsed as an integer: positive
                // values add credit and -7 requests a payout.
                if (json.GetString("creditos") != "SC")
                {
                    lastActivity = 0;
                    int incr2 = int.Parse(json.GetString("creditos"));
                    if (incr2 > 0)
                    {
                        if (this.sPgt)
                        {
                            this.Paga();
                        }
                        this.CancelInvoke("linhaDemo");
                        this.limpaLinhas();
                        this.demoMode = false;
                        // Remote credit is scaled by 100 before the game-coin division, e.g. 5
                        // becomes 500, which adds 50 with a coin of 10.
                        incr2 = incr2 * 100;
                        this.credito += incr2 / variaveis.CurrentGameCoin;
                        PlayerPrefs.SetInt("lastReceived", incr2);
                        PlayerPrefs.Save();
                        dbase.InsertCreditsFromExternal(incr2, 2);
                        // Over the automatic payout limit, auto play stops and the payment screen
                        // opens once play settles.
                        if (credito > LockCheck.instance.maxCredit)
                        {
                            LockCheck.instance.waitBonus = true;
                            if (jogaAuto)
                            {
                                jogaAuto = false;
                            }
                            // Waits frame by frame while a spin or bonus runs; this polling cycle
                            // stalls until then.
                            while (jogando || TemBonus)
                            {
                                yield return new WaitForEndOfFrame();
                            }
                            LockCheck.instance.waitBonus = false;
                            LockCheck.instance.showPgt();
                            LockCheck.instance.updatePGS();
                        }
                    }
                    if (incr2 == -7)
                    {
                        GlobalDatabase.MarcaOrigemSaida("site");
                        print("recebi -7");
                        // Without LockCheck's payment screen, Paga opens the local one; with it
                        // open, the cash-out happens here directly and the lock is rechecked.
                        if (!LockCheck.instance.sPgt)
                        {
                            Paga();
                        }
                        else
                        {
                            PlayerPrefs.SetInt("lastPay", credito);
                            PlayerPrefs.Save();
                            dbase.CashOut();
                            this.credito = 0;
                            this.cliques = 0;
                            this.sPgt = false;
                            pgtScreen.SetActive(this.sPgt);
                            GetDbValues();
                            atualizaTela();
                            LockCheck.instance.checkLock();
                        }
                    }
                }
            }
            // Idle time counts only while credit is zero.
            yield return new WaitForSeconds(5f);
            if (credito <= 0)
            {
                lastActivity += 6;
            }
            lastSync += 5;
            // Adding 6 per cycle passes 303 after 51 cycles, about 255 s of zero credit without
            // any action.
            if (lastActivity > 303 && credito <= 0)
            {
                SceneUtils.LoadMainScene();
            }
        }
    }


    /// <summary>
    /// Feeds the jackpot with the unwon part of the stake, e.g. stake 60 with prize 20 calls
    /// SetAcumulado(40); a prize equal to or above the stake feeds nothing. Clearing jogando here
    /// ends the spin.
    /// </summary>
    void gameFinalized()
    {


        int bet = lineBet * apBet;
        if (bet > premio)
        {
            SetAcumulado(bet - premio);
        }
        jogando = false;

    }

    void joga()
    {
		// A server-side block stops play before any other check.
		if (ServerCreditManager.Instance != null && ServerCreditManager.Instance.IsBlocked()) return;
		
        // A zero jackpot means the jackpot data is not loaded; play is refused and the error panel
        // shown.
        if (acumMin == 0 || acumMed == 0 || acumMax == 0 || acumMax2 == 0)
        {
            if(erroAcum)
            {
                erroAcum.SetActive(true);
            }
            return;
        }
        lastActivity = 0;
        cliques = 0;
        // With the payment screen open, the play key confirms the cash-out instead of spinning.
        if (sPgt)
        {
            Paga();
            return;
        }

        // A scheduled prize is collected first; the spin needs another press.
        if (pgAgendado)
        {
            StartCoroutine(pagar());
            return;
        }

        if (!jogando && !rolosGirando() && !TemBonus)
        {
            // The stake is taken only when credit covers it, and it is written to dbase in
            // game-coin units.
            int bet1 = apBet * lineBet;
            if (bet1 <= credito)
            {
                pago = 0;
                credito -= bet1;

                podeFrear = false;
                jogando = true;
                paraAnimacoes();
                limpaLinhas();
                rodaRolos();
                SetDbValues();
                dbase.IncreaseApostado(bet1 * variaveis.CurrentGameCoin);
                // Each of the four effective jackpot totals grows by stake * acupor / 100, e.g. 60
                // at 10 adds 6.
                dbase.SetAcumefect(1, dbase.GetAcumefect(1) + ((bet1) * (dbase.acupor / 100d)));
                dbase.SetAcumefect(2, dbase.GetAcumefect(2) + ((bet1) * (dbase.acupor / 100d)));
                dbase.SetAcumefect(3, dbase.GetAcumefect(3) + ((bet1) * (dbase.acupor / 100d)));
                dbase.SetAcumefect(4, dbase.GetAcumefect(4) + ((bet1) * (dbase.acupor / 100d)));
                skip = false;
                StartCoroutine(prepareStop());
            }
            else
            {
                // In auto play with too little credit the bet shrinks one step and retries: apBet
                // drops by 1 first, e.g. credit 40 at 30 lines turns apBet 2 (cost 60) into 1
                // (cost 30) and spins.
                if ( credito > 0 && apBet > 1 && jogaAuto)
                {
                    apBet--;
                    joga();
                }
                else
                {
                    if ( credito > 0 && apBet == 1 && lineBet>1 && jogaAuto)
                    {
                        // At apBet 1 the line count steps down gameLines → 15 → 9 → 5 → 1 and
                        // retries; when no step is left, auto play ends.
                        if (lineBet == gameLines)
                        {
                            lineBet = 15;
                        }
                        else
                        {
                            int cl2 = lineBet;
                            switch (cl2)
                            {
                                case 15:
                                    lineBet = 9;
                                    break;
                                case 9:
                                    lineBet = 5;
                                    break;
                                case 5:
                                    lineBet = 1;
                                    break;
                            }
                        }
                        joga();
                    }
                    else
                    {
                        jogaAuto = false;
                    }
                }
            }
        }
        else if (jogando && rolosGirando() && podeFrear)
        {
            // During a spin the same key brakes the reels once braking is allowed.
            skip = true;
            StartCoroutine(freiaRolos());
        }
    }

    /// <summary>
    /// Pass values to the caldeirao screen through static variaveis fields.
    /// </summary>
    public void SetCaldPremio(int set)
    {
        variaveis.caldPremio = set;
    }

    public void SetCaldBonus(int set)
    {
        variaveis.caldBonus = set;
    }

    public void SetCaldCredito(int set)
    {
        variaveis.caldCredito = set;
    }

    /// <summary>
    /// Called when the Roleta screen closes: clears its count, schedules payment and rechecks for
    /// the next pending bonus. When none remain, the play is logged; waitBonus is released only the
    /// first time after ShowRoleta.
    /// </summary>
    public void ExitRoleta()
    {
        bonusToCall[2] = 0;

        canTouch = false;
        bonusShow = false;
        bonusShow = false;
        SetPremio();
        StartCoroutine(checkBonus());
        pgAgendado = true;
        CanDouble = true;
        if (bonusToCall[0] == 0 && bonusToCall[1] == 0 && bonusToCall[2] == 0 && bonusToCall[3] == 0)
        {
            if (!roletaFinalizada)
            {
                LockCheck.instance.waitBonus = false;
            }
            LogJogada.instance.setLastParms(premio, credito + premio, LogGameName, jogaAuto, BonusPagos);
            roletaFinalizada = true;
        }
    }

    /// <summary>
    /// Closing the double-up screen only schedules the current prize.
    /// </summary>
    public void ExitDobra()
    {
        CanDouble = false;
        SetPremio();
    }

    /// <summary>
    /// Called when the Morango screen closes: clears its count, resets dbase IncSlot 5, schedules
    /// payment and checks for the next bonus; with none left it logs the play and releases the
    /// lock.
    /// </summary>
    public void ExitMorango()
    {
        canTouch = false;
        bonusShow = false;
        bonusShow = false;
        bonusToCall[0] = 0;
        SetPremio();
        StartCoroutine(checkBonus());
        pgAgendado = true;
        CanDouble = true;
        dbase.SetIncSlot(5, 0);
        if (bonusToCall[0] == 0 && bonusToCall[1] == 0 && bonusToCall[2] == 0 && bonusToCall[3] == 0)
        {
            LockCheck.instance.waitBonus = false;
            LogJogada.instance.setLastParms(premio, credito + premio, LogGameName, jogaAuto, BonusPagos);
        }
    }

    /// <summary>
    /// Switches the current scene marker so main-scene input stops while the screen is open.
    /// </summary>
    public void ShowMorango()
    {
        playBonus();
        bonusShow = true;
        variaveis.curScene = variaveis.morangoScene;
        telaMorango.gameObject.SetActive(true);

    }

    /// <summary>
    /// Shares credito through variaveis so the Dados screen can show it.
    /// </summary>
    public void ShowDados()
    {

        playBonus();
        bonusShow = true;
        variaveis.curScene = variaveis.dadoScene;
        variaveis.credito = credito;

        telaDados.gameObject.SetActive(true);
    }

    /// <summary>
    /// Called when the Dados screen closes; same sequence as ExitMorango without the IncSlot reset.
    /// </summary>
    public void ExitDados()
    {
        bonusToCall[3] = 0;

        canTouch = false;
        bonusShow = false;
        bonusShow = false;
        SetPremio();
        StartCoroutine(checkBonus());
        pgAgendado = true;
        CanDouble = true;
        if (bonusToCall[0] == 0 && bonusToCall[1] == 0 && bonusToCall[2] == 0 && bonusToCall[3] == 0)
        {
            LockCheck.instance.waitBonus = false;
            LogJogada.instance.setLastParms(premio, credito + premio, LogGameName, jogaAuto, BonusPagos);
        }


    }

    /// <summary>
    /// A non-zero option opens the additive Abobora scene and keeps bonusToCall[1] set; option 0
    /// clears it, schedules payment and checks for the next bonus. Logging runs only when every
    /// count is zero.
    /// </summary>
    public void ExitCaldeirao(int opcao)
    {
        if (opcao != 0)
        {
            ShowAbobora();
        }
        else
        {
            variaveis.isAbobora = false;
            canTouch = false;
            bonusShow = false;
            bonusToCall[1] = 0;
            bonusShow = false;
            SetPremio();
            StartCoroutine(checkBonus());
            pgAgendado = true;
            CanDouble = true;
        }
        if (bonusToCall[0] == 0 && bonusToCall[1] == 0 && bonusToCall[2] == 0 && bonusToCall[3] == 0)
        {
            LockCheck.instance.waitBonus = false;
            LogJogada.instance.setLastParms(premio, credito + premio, LogGameName, jogaAuto, BonusPagos);
        }
    }

	/// <summary>
	/// Passes bonus count, credit and prize to the screen, waits one second after the bonus sound,
	/// then shows the screen.
	/// </summary>
	public IEnumerator ShowCaldeirao()
    {
        playBonus();
        bonusShow = true;
        SetCaldBonus(bonusToCall[1]);
        SetCaldCredito(credito);
        SetCaldPremio(premio);
        yield return new WaitForSeconds(1f);
        variaveis.curScene = variaveis.caldeiraoScene;
        variaveis.credito = credito;
        telaCaldeirao.gameObject.SetActive(true);
    }

    /// <summary>
    /// Resets roletaFinalizada so its matching ExitRoleta can release the lock.
    /// </summary>
    public void ShowRoleta()
    {
        roletaFinalizada = false;
        playBonus();
        bonusShow = true;

        variaveis.curScene = variaveis.roletaScene;
        variaveis.credito = credito;
        telaRoleta.gameObject.SetActive(true);

    }

    public void ExitTabela()
    {
        variaveis.curScene = variaveis.mainScene;
    }

    /// <summary>
    /// Removing before adding keeps one ExitTabela subscription however often the table opens.
    /// </summary>
    public void ShowTabela()
    {
        variaveis.curScene = variaveis.tabelaScene;
        tabela.closeTabela -= ExitTabela;
        tabela.closeTabela += ExitTabela;
        tabela.gameObject.SetActive(true);
    }

    /// <summary>
    /// Loads the caldeirao scene additively with the bonus count multiplied by apBet and
    /// variaveis.isAbobora set.
    /// </summary>
    public void ShowAbobora()
    {

        playBonus();
        bonusShow = true;
        SetCaldBonus(apBet * bonusToCall[1]);
        SetCaldCredito(credito);
        SetCaldPremio(premio);
        variaveis.isAbobora = true;
        variaveis.curScene = variaveis.caldeiraoScene;
        variaveis.credito = credito;
        SceneManager.LoadScene("caldeirao", LoadSceneMode.Additive);
    }

    //Buttons
    //
    //Tabela

    public void Tabela_Click()
    {
        // Opens the paytable only from the idle main scene outside auto play.
        cliques = 0;
        if (!jogaAuto && variaveis.curScene == variaveis.mainScene && !jogando)
        {
            ShowTabela();
        }
    }

    //JOGAR (Play)

    public void Jogar()
    {
        // Play button; ignored during auto play and outside the main scene.
        if (!jogaAuto && variaveis.curScene == variaveis.mainScene)
        {
            joga();
        }
    }

    //ApBets (Play Bets) Altera a aposta de 1 ate confAposta e volta a 1.

    public void Aposta()
    {
        // Cycles the multiplier 1, 2, ... confAposta, then back to 1, e.g. 40 becomes 1 when
        // confAposta is 40.
        cliques = 0;
        lastActivity = 0;
        if (!jogaAuto && variaveis.curScene == variaveis.mainScene && !jogando && !CanDouble)
        {
            if (apBet < confAposta)
            {
                apBet++;
            }
            else
            {
                apBet = 1;
            }
            GameObject trf = GameObject.Find("linha");
            AudioSource ad = trf.GetComponent<AudioSource>();
            ad.Play();
        }
    }

    //Linhas 1-5-9-15-gameLines -> 

    public void Linhas()
    {
        if (jogando)
        {
            return;
        }
        if (variaveis.curScene == variaveis.mainScene)
        {
            if (lineBet == 1)
            {
                selecionaLinhas(5);
            }
            else if (lineBet == 5)
            {
                selecionaLinhas(9);
            }
            else if (lineBet == 9)
            {
                selecionaLinhas(15);
            }
            else if (lineBet == 15)
            {
                selecionaLinhas(gameLines);
            }
            else if (lineBet == gameLines)
            {
                selecionaLinhas(1);
            }
        }
        this.txtLinha.text = lineBet.ToString();
    }

    //Check if touch keys.

    void verificaTeclas()
    {
        // Reads keys once per frame from Update. R pays unless the Pix screen is open; with Pix or
        // the payment screen open nothing else is read.
        if (Input.GetKeyDown(KeyCode.R) && !PixManager.PixAberto)
        {
            this.Paga();
        }
        else
        {
            if (PixManager.PixAberto || this.sPgt == true)
            {
                return;
            }
            if (dbase.GetCreditosPorTeclado())
            {
                // In interface mode 0, P adds 100 and key 4 opens the admin screen.
                if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
                {
                    this.lastActivity = 0;
                    this.poeCredito(100);
                }

                // Number keys add credit by mode: mode 1 maps 1..7 to 100, 200, 500, 1000, 2000,
                // 5000, 10000; mode 2 maps them to 100, 500, 1000, 2000, 5000, 10000, 20000.
                if ((Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1)))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(100);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(100);
                    }
                }

                if ((Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2)))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(200);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(500);
                    }
                }
                if ((Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3)))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(500);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(1000);
                    }
                }

                if ((Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4)) && SystemConfig.Instance.InterfaceMode == 0)
                {
                    if (!this.sPgt)
                    {
                        AdmScreen.Instance.showAdm();

                    }
                }
                else if ((Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4)))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(1000);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(2000);
                    }
                }
                if ((Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5)))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(2000);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(5000);
                    }
                }
                if ((Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6)))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(5000);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(10000);
                    }
                }
                if ((Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7)))
                {
                    if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(10000);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        this.lastActivity = 0;
                        this.poeCredito(20000);
                    }
                }
                // X adds 50 in any mode while keyboard credit is on.
                if (Input.GetKeyDown(KeyCode.X))
                {
                    this.poeCredito(50);
                }
            }

            // With keyboard credit off, key 4 in mode 0 still opens the admin screen.
            if ((Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4)) && SystemConfig.Instance.InterfaceMode == 0 && !dbase.GetCreditosPorTeclado())
            {
                if (!this.sPgt)
                {
                    AdmScreen.Instance.showAdm();

                }
            }

            // In modes 1 and 2, L opens the admin screen.
            if (Input.GetKeyDown(KeyCode.L))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    if (!this.sPgt)
                    {
                        AdmScreen.Instance.showAdm();
                    }

                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    if (!this.sPgt)
                    {
                        AdmScreen.Instance.showAdm();
                    }
                }
            }

            if (Input.GetKeyDown(KeyCode.B))
            {
                this.lastActivity = 0;
                this.Jogar();
            }

            // The remaining keys work only in the main scene with no bonus pending.
            if (variaveis.curScene == variaveis.mainScene)
            {
                if (this.TemBonus == false)
                {
                    if (this.sPgt == false || Input.GetKeyDown(KeyCode.R))
                    {
                        if (Input.GetKeyDown(KeyCode.T))
                        {
                            this.lastActivity = 0;
                            this.Tabela_Click();

                        }
                        if (Input.GetKeyUp(KeyCode.N))
                        {
                            this.teclaNPressionada = false;
                        }

                        if (Input.GetKeyUp(KeyCode.Y))
                        {
                            this.teclaYPressionada = false;
                        }

                        if (Input.GetKeyDown(KeyCode.N))
                        {
                            this.teclaNPressionada = true;
                        }

                        if (Input.GetKeyDown(KeyCode.Y))
                        {
                            this.teclaYPressionada = true;
                        }

                        // Holding Y and N together returns to the menu and skips the other keys
                        // this frame.
                        if (this.teclaNPressionada && this.teclaYPressionada)
                        {
                            this.menuClik();
                            return;
                        }




                        if (Input.GetKeyDown(KeyCode.R))
                        {
                            this.Paga();
                        }

                        if (Input.GetKeyDown(KeyCode.F))
                        {
                            this.lastActivity = 0;
                            this.apmClick();
                        }

                        if (Input.GetKeyDown(KeyCode.V))
                        {
                            this.lastActivity = 0;
                            this.jAutoClick();
                        }

                        if (Input.GetKeyDown(KeyCode.G))
                        {
                            this.lastActivity = 0;
                            this.Aposta();
                        }

                        // Y, J, H, M and N pick 1, 5, 9, 15 or gameLines lines when idle; during a
                        // manual spin, once braking is allowed, they stop reels 0 to 4 one by one.
                        if (Input.GetKeyDown(KeyCode.Y))
                        {
                            if (!this.jogando && !this.jogaAuto)
                            {
                                this.selecionaLinhas(1);
                            }
                            else
                            {
                                if (this.jogaAuto == false && this.jogando && this.rolosGirando() && this.podeFrear)
                                {
                                    this.rolos[0].StopAnimation();
                                    this.rolo[0] = false;
                                }
                            }
                        }

                        if (Input.GetKeyDown(KeyCode.J))
                        {
                            if (!this.jogando && !this.jogaAuto)
                            {
                                this.selecionaLinhas(5);
                            }
                            else
                            {
                                if (this.jogaAuto == false && this.jogando && this.rolosGirando() && this.podeFrear)
                                {
                                    this.rolos[1].StopAnimation();
                                    this.rolo[1] = false;
                                }
                            }
                        }

                        if (Input.GetKeyDown(KeyCode.H))
                        {
                            if (!this.jogando && !this.jogaAuto)
                            {
                                this.selecionaLinhas(9);
                            }
                            else
                            {
                                if (this.jogaAuto == false && this.jogando && this.rolosGirando() && this.podeFrear)
                                {
                                    this.rolos[2].StopAnimation();
                                    this.rolo[2] = false;
                                }
                            }
                        }

                        if (Input.GetKeyDown(KeyCode.M))
                        {
                            if (!this.jogando && !this.jogaAuto)
                            {
                                this.selecionaLinhas(15);
                            }
                            else
                            {
                                if (this.jogaAuto == false && this.jogando && this.rolosGirando() && this.podeFrear)
                                {
                                    this.rolos[3].StopAnimation();
                                    this.rolo[3] = false;
                                }
                            }
                        }

                        if (Input.GetKeyDown(KeyCode.N))
                        {
                            if (!this.jogando && !this.jogaAuto)
                            {
                                this.selecionaLinhas(gameLines);
                            }
                            else
                            {
                                if (this.jogaAuto == false && this.jogando && this.rolosGirando() && this.podeFrear)
                                {
                                    this.rolos[4].StopAnimation();
                                    this.rolo[4] = false;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks a bonus as active, stops auto play and after half a second opens the next screen
    /// unless one is already showing; with no counts left it clears TemBonus.
    /// </summary>
    public IEnumerator checkBonus()
    {
        if (bonusToCall[0] > 0 || bonusToCall[1] > 0 || bonusToCall[2] > 0 || bonusToCall[3] > 0)
        {
            TemBonus = true;
            jogaAuto = false;
            yield return new WaitForSeconds(0.5f);
            if (!bonusShow)
            {
                CallBonus();
            }
        }
        else
        {
            TemBonus = false;
        }
    }

    /// <summary>
    /// Opens one screen by priority: Morango, then Caldeirao, then Roleta, then Dados; bonusShow
    /// ends true only when one was opened.
    /// </summary>
    public void CallBonus()
    {
        bonusShow = true;
        int liberado = 0;
        if (bonusToCall[0] > 0)
        {
            ShowMorango();
            liberado = 1;
        }
        else
        {
            if (bonusToCall[1] > 0)
			{
				bonusShow = true;
                StartCoroutine(ShowCaldeirao());
                liberado = 1;
            }
            else
            {
                if (bonusToCall[2] > 0)
                {
                    ShowRoleta();
                    liberado = 1;
                }
                else
                {
                    if (bonusToCall[3] > 0)
                    {
                        ShowDados();
                        liberado = 1;
                    }
                }
            }
        }
        if (liberado == 1)
        {
            bonusShow = true;
        }
        else
        {
            bonusShow = false;
        }
    }
    /// <summary>
    /// The first frame finishes setup and keeps the screen awake; every frame updates the no-credit
    /// indicator and the double-up button and reads keys.
    /// </summary>
    void Update()
    {
        if (start == 0)
        {
            randSlot();
            gameSetupBrinda();
            start = 1;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        ic.SetActive(credito < 1);
        if (start == 1)
        {
            dobra.SetActive(CanDouble);
        }
        verificaTeclas();
    }

    /// <summary>
    /// Demo mode: highlights one line per second and, after the last line, shows the paytable and
    /// starts again.
    /// </summary>
    void linhaDemo()
    {
        if (variaveis.curScene == variaveis.mainScene)
        {
            if (lineTest == gameLines)
            {
                lineTest = 0;
                ShowTabela();
            }
            else
            {
                TestaLinha(lineTest);
                lineTest++;
            }
        }
    }

    /// <summary>
    /// Resets dbase IncSlot 1 to 0 once it reaches 10000.
    /// </summary>
    void limpaIncSlot()
    {
        if (dbase.GetIncSlot(1) >= 10000f)
        {
            dbase.SetIncSlot(1, 0);
        }
    }

    /// <summary>
    /// Every 10 s, enters demo mode when credit plus bonus count is below 1.
    /// </summary>
    void monitCred()
    {
        if (demoMode == false)
        {
            if(credito + gen.nBonus < 1) 
            {
                demoSetter();
            }
        }
    }

    /// <summary>
    /// Starts the demo only from the idle main scene with no prize pending.
    /// </summary>
    void demoSetter()
    {
        if (variaveis.curScene == variaveis.mainScene && credito + gen.nBonus < 1 && !pgAgendado && !jogando)
        {
            demoMode = true;
            InvokeRepeating("linhaDemo", 1f, 1f);
        }
    }

    /// <summary>
    /// Clears every overlay and shows only line vez.
    /// </summary>
    public void TestaLinha(int vez)
    {
        for (int i = 0; i < gameLines; i++)
        {
            linhas[i] = false;
            lcut[i].SetActive(false);
        }
        linhas[vez] = true;
        lcut[vez].SetActive(true);
    }

    /// <summary>
    /// Runs once at start. When the server's lastversion is higher than the stored one, jackpots,
    /// limits, percentages and slot settings are replaced and the new version is saved; the reset
    /// flags, keyboard credit, cobrar permission, lock values, payout limit, roleta mode and Pix
    /// state are applied on every reply.
    /// </summary>
    IEnumerator getRealtimePrev()
    {
        string baseurl = Configs.Instance.Server.Address + "verificar_parametros_novo.php?idprod=" + dispositivo;
        HTTPRequest request = new HTTPRequest(new Uri(baseurl));
        yield return request.Send();

        if (request.Response != null)
        {
            if (!request.Response.DataAsText.Trim().StartsWith("{"))
            {
                Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + request.Response.DataAsText.Trim() + "\nde: " + baseurl);
                yield break;
            }
            if (request.Response.DataAsText.Trim().StartsWith("{"))
            {
                 JSON json = JSON.ParseString(request.Response.DataAsText.Trim());
                int lastversion = int.Parse(json.GetString("lastversion"));
                if (lastversion > this.lastversion)
                {
                    this.acumMin = double.Parse(json.GetString("acum1med"), CultureInfo.InvariantCulture);
                    this.acumMed = double.Parse(json.GetString("acum2med"), CultureInfo.InvariantCulture);
                    this.acumMax = double.Parse(json.GetString("acum3med"), CultureInfo.InvariantCulture);
                    this.acumMax2 = double.Parse(json.GetString("acum4med"), CultureInfo.InvariantCulture);
                    this.acumBingo = double.Parse(json.GetString("acum6med"), CultureInfo.InvariantCulture);
                    this.dbase.SetAcumulado(0, this.acumMin);
                    this.dbase.SetAcumulado(1, this.acumMed);
                    this.dbase.SetAcumulado(2, this.acumMax);
                    this.dbase.SetAcumulado(3, this.acumMax2);
                    this.dbase.SetAcumulado(5, this.acumBingo * 100);

                    // HM values are stored as integer hundredths, e.g. 12.34 becomes 1234.
                    PlayerPrefs.SetInt("GrandHM", (int)(double.Parse(json.GetString("acum10med"), CultureInfo.InvariantCulture) * 100));
                    PlayerPrefs.SetInt("MajorHM", (int)(double.Parse(json.GetString("acum9med"), CultureInfo.InvariantCulture) * 100));
                    PlayerPrefs.SetInt("MinorHM", (int)(double.Parse(json.GetString("acum8med"), CultureInfo.InvariantCulture) * 100));
                    PlayerPrefs.SetInt("MiniHM", (int)(double.Parse(json.GetString("acum7med"), CultureInfo.InvariantCulture) * 100));

                    Debug.LogError("Site Alterou parametro: ");
                    Debug.LogError("Anterior: " + this.lastversion + " atual: " + lastversion);

                    this.dbase.SetAcum1Ini(double.Parse(json.GetString("acum1min"), CultureInfo.InvariantCulture));
                    this.dbase.SetAcum2Ini(double.Parse(json.GetString("acum2min"), CultureInfo.InvariantCulture));
                    this.dbase.SetAcum3Ini(double.Parse(json.GetString("acum3min"), CultureInfo.InvariantCulture));
                    this.dbase.SetAcum4Ini(double.Parse(json.GetString("acum4min"), CultureInfo.InvariantCulture));

                    this.dbase.SetAcum1Max(double.Parse(json.GetString("acum1max"), CultureInfo.InvariantCulture));
                    this.dbase.SetAcum2Max(double.Parse(json.GetString("acum2max"), CultureInfo.InvariantCulture));
                    this.dbase.SetAcum3Max(double.Parse(json.GetString("acum3max"), CultureInfo.InvariantCulture));
                    this.dbase.SetAcum4Max(double.Parse(json.GetString("acum4max"), CultureInfo.InvariantCulture));
                    this.dbase.SetAcumulado(4, double.Parse(json.GetString("acum5max"), CultureInfo.InvariantCulture));

                    this.dbase.SetAcuPor(double.Parse(json.GetString("porcent_acumu"), CultureInfo.InvariantCulture));
                    this.dbase.SetAcum6Ini(double.Parse(json.GetString("acum6min"), CultureInfo.InvariantCulture) * 100);
                    this.dbase.setAcum6Max(double.Parse(json.GetString("acum6max"), CultureInfo.InvariantCulture) * 100);

                    PlayerPrefs.SetInt("GrandHMMin", (int)(double.Parse(json.GetString("acum10min"), CultureInfo.InvariantCulture) * 100));
                    PlayerPrefs.SetInt("MajorHMMin", (int)(double.Parse(json.GetString("acum9min"), CultureInfo.InvariantCulture) * 100));
                    PlayerPrefs.SetInt("MinorHMMin", (int)(double.Parse(json.GetString("acum8min"), CultureInfo.InvariantCulture) * 100));
                    PlayerPrefs.SetInt("MiniHMMin", (int)(double.Parse(json.GetString("acum7min"), CultureInfo.InvariantCulture) * 100));
                    PlayerPrefs.SetInt("GrandHMMax", (int)(double.Parse(json.GetString("acum10max"), CultureInfo.InvariantCulture) * 100));
                    PlayerPrefs.SetInt("MajorHMMax", (int)(double.Parse(json.GetString("acum9max"), CultureInfo.InvariantCulture) * 100));
                    PlayerPrefs.SetInt("MinorHMMax", (int)(double.Parse(json.GetString("acum8max"), CultureInfo.InvariantCulture) * 100));
                    PlayerPrefs.SetInt("MiniHMMax", (int)(double.Parse(json.GetString("acum7max"), CultureInfo.InvariantCulture) * 100));

                    dbase.SetCentavosBingo(int.Parse(json.GetString("centavosbingo")));
                    this.dbase.SetMatematicaSlot(int.Parse(json.GetString("matematica_slot")));
                    this.dbase.SetModoSlot(int.Parse(json.GetString("modo_slot")));
                    this.dbase.SetDificul(int.Parse(json.GetString("dificuldade")));
                    this.lastversion = lastversion;
                    PlayerPrefs.SetInt("lastversion", this.lastversion);
                }
                bool modified = (int.Parse(json.GetString("zerarleituravirtual")) == 1);
                bool modifiedp = (int.Parse(json.GetString("zerarleituraparcial")) == 1);

                if (modified)
                {
                    GlobalDatabase.Instance.ClearVirtual(dbase);
                    Debug.LogError("Recebeu zerar virtual do site");
                }
                if (modifiedp)
                {
                    GlobalDatabase.Instance.ZeraParcial();
                    Debug.LogError("Recebeu zerar parcial do site");
                }
                dbase.SetCreditosPorTeclado(int.Parse(json.GetString("creditoteclado")) == 1);
                Configs.AplicarPermissaoCobrar(json);
                // The cobrar buttons follow the keyboard-credit flag from the server.
                Configs.Instance.showCobrar = (int.Parse(json.GetString("creditoteclado")) == 1);
                print("Botao cobrar: " + Configs.Instance.showCobrar);
                foreach (GameObject na in noPayButtonMode)
                {
                    na.SetActive(Configs.Instance.showCobrar);
                }
                if (this.dbase.GetDestrava() != -1)
                {
                    this.dbase.SetDestrava(int.Parse(json.GetString("destrava")));
					if(this.dbase.GetDestrava2() != -1)
					{
						this.dbase.SetDestrava2(Database.SafeInt(json.GetString("destrava2")));
					}
                }
                int maxCred = LockCheck.instance.maxCredit;
                // TryParse writes maxCred even when it fails, but the limit changes only on a
                // successful parse with a new value.
                if (int.TryParse(json.GetString("pagamento_automatico"), out maxCred) && maxCred != LockCheck.instance.maxCredit)
                {
                LockCheck.instance.maxCredit = maxCred;
                LockCheck.instance.checkLock();
                }

                var roleta = json.GetJSON("dadosroleta");
                GlobalDatabase.Instance.RoletaMulti = false;
                if (roleta.GetString("roleta_multi") == "1")
                {
                    GlobalDatabase.Instance.RoletaMulti = true;
                }

                if (PixManager.instance != null)
                {
                    PixManager.instance.setPixState((int.Parse(json.GetString("pix_habilitado"))) == 1);
                }
                SystemConfig.Instance.pixChecked = true;

                this.pixButton.SetActive(SystemConfig.Instance.pixEnabled);
            }
        }
        else
        {
            // Without a reply the game is blocked only if 40 counted seconds have already passed.
            if (lastSync >= 40)
            {
                SceneManager.LoadScene("Bloqueado");
            }
            Debug.Log("WWW Error: " + baseurl);
        }
    }

    /// <summary>
    /// Older '#'-separated form of the parameter request: [0] version, [1] difficulty, [3..5],
    /// [6..8], [9..11] and [14..16] the start, current and maximum values of the four jackpots,
    /// [12] percentage, [13] lock, [19] jackpot 4, [23] keyboard credit, [24] bingo cents, [29]
    /// reset flag, [30] and [31] slot settings.
    /// </summary>
    IEnumerator getRealtime2()
    {

        string baseurl = Configs.Instance.Server.Address + "verificar_parametros.php?idprod=" + dispositivo;

        HTTPRequest request = new HTTPRequest(new Uri(baseurl));

        yield return request.Send();
        if (request.Response != null)
        {

            string txt = request.Response.DataAsText.Trim();

            // "#"[0] is the character '#', the separator for Split.
            string[] txt2 = txt.Split("#"[0]);
            int lastversion = int.Parse(txt2[0]);
            if (lastversion > this.lastversion)
            {
                acumMin = double.Parse(txt2[4], CultureInfo.InvariantCulture);
                acumMed = double.Parse(txt2[7], CultureInfo.InvariantCulture);
                acumMax = double.Parse(txt2[10], CultureInfo.InvariantCulture);
                acumMax2 = double.Parse(txt2[15], CultureInfo.InvariantCulture);
                dbase.SetAcumulado(0, acumMin);
                dbase.SetAcumulado(1, acumMed);
                dbase.SetAcumulado(2, acumMax);
                dbase.SetAcumulado(3, acumMax2);
                atualizaTela();
            }
            dbase.SetAcum1Ini(double.Parse(txt2[3], CultureInfo.InvariantCulture));
            dbase.SetAcum2Ini(double.Parse(txt2[6], CultureInfo.InvariantCulture));
            dbase.SetAcum3Ini(double.Parse(txt2[9], CultureInfo.InvariantCulture));
            dbase.SetAcum4Ini(double.Parse(txt2[14], CultureInfo.InvariantCulture));

            dbase.SetAcum1Max(double.Parse(txt2[5], CultureInfo.InvariantCulture));
            dbase.SetAcum2Max(double.Parse(txt2[8], CultureInfo.InvariantCulture));
            dbase.SetAcum3Max(double.Parse(txt2[11], CultureInfo.InvariantCulture));
            dbase.SetAcum4Max(double.Parse(txt2[16], CultureInfo.InvariantCulture));
            dbase.SetAcumulado(4, double.Parse(txt2[19], CultureInfo.InvariantCulture));


            dbase.SetAcuPor(double.Parse(txt2[12], CultureInfo.InvariantCulture));

            // Here a change of difficulty also clears the virtual counters, and the version is
            // saved on every reply.
            bool modified = (dbase.dificul() != int.Parse(txt2[1]));
            bool modifiedp = (int.Parse(txt2[29]) == 1);

            if (modified || modifiedp)
            {
                GlobalDatabase.Instance.ClearVirtual(dbase);
            }

            dbase.SetDificul(int.Parse(txt2[1]));

            dbase.SetCreditosPorTeclado(int.Parse(txt2[23]) == 1);
            Configs.Instance.showCobrar = (int.Parse(txt2[23]) == 1);
            print("Botao cobrar: " + Configs.Instance.showCobrar);
            foreach (GameObject ka in noPayButtonMode)
            {
                ka.SetActive(Configs.Instance.showCobrar);
            }

            dbase.SetCentavosBingo(int.Parse(txt2[24]));

            if (this.dbase.GetDestrava() != -1)
            {
                this.dbase.SetDestrava(int.Parse(txt2[13]));
            }
            this.lastversion = lastversion;
            PlayerPrefs.SetInt("lastversion", this.lastversion);
            this.dbase.SetMatematicaSlot(int.Parse(txt2[30]));
            this.dbase.SetModoSlot(int.Parse(txt2[31]));
        }
        else
        {
            Debug.Log("WWW Error: " + baseurl);
        }
    }

    /// <summary>
    /// Locks jackpots on the server: destrava is set to -1 until the server answers OK, retrying
    /// every second; the stored 0 then marks the lock as confirmed.
    /// </summary>
    IEnumerator destrava()
    {
        if (dbase.GetDestrava() != -1)
        {
            dbase.SetDestrava(-1);
        }
        string baseurl = Configs.Instance.Server.Address + "travar_acumulado.php?idprod=" + dispositivo;

        while (true)
        {
            Debug.Log("Travando...");
            HTTPRequest request = new HTTPRequest(new Uri(baseurl));
            yield return request.Send();
            if (request.Response == null)
            {
                Debug.Log("WWW Error: " + baseurl);
            }
            else
            {
                if (request.Response.DataAsText.Trim().Equals("OK"))
                {
                    break;
                }
                else
                {
                    Debug.Log("Server Error: " + baseurl);
                }
            }
            yield return new WaitForSeconds(1f);
        }
        Debug.Log("Travado!");
        dbase.SetDestrava(0);
    }

    /// <summary>
    /// Pending prize for bonus screens and other callers.
    /// </summary>
    public int GetPremio()
    {
        return this.premio;
    }
    // seta valor direto e persiste
    public void SetPremio(int sPremio)
    {
        // A whole-prize assignment, used when a bonus screen reports its final value.
        this.premio = sPremio;
        gravarPremio();
    }
    // soma incremental: usa o valor atual (nao zera o que ja veio de rodada/bonus anterior)
    public void IncreasePremio(int sPremio)
    {
        this.premio += sPremio;
        gravarPremio();
    }
    /// <summary>
    /// Clears the pending prize and persists the zero, so a restart does not pay it again.
    /// </summary>
    public void ResetPremio()
    {
        this.premio = 0;
        gravarPremio();
    }
    // grava o premio pendente no PlayerPrefs e no disco
    private void gravarPremio()
    {
        // PlayerPrefs.Save forces the write at once instead of waiting for a normal application
        // exit.
        PlayerPrefs.SetInt("premio", this.premio);
        PrefsDisco.SalvarPremioPendente();
        PlayerPrefs.Save();
    }
}
