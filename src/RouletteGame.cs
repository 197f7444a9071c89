using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Globalization;
using BestHTTP;
using Leguar.TotalJSON;
using Assets.Scripts;
using UnityEngine.Networking;
using GamesMatematics;
using UnityEngine.SceneManagement;

public class RouletteGame : MonoBehaviour
{
    /// <summary>
    /// Coin value for each cBet index, in the money units that getMoney divides by 100 for most
    /// countries. A bet's money value is valores[cBet] times its coin count: with cBet 1 and 4
    /// coins the bet is worth 100.
    /// </summary>
    int[] valores = { 10, 25, 50, 100 };
    /// <summary>
    /// Coin count each chip adds, indexed by chip. With cBet 0 (value 10) and chip 3 (25 coins) one
    /// click stakes 250 and adds 25 to tBet.
    /// </summary>
    int[] valoresF = { 1, 5, 10, 25, 50, 100 };
    public GameObject[] noPayButtonMode;
    float Acumulado = 1300.00F;
    public GameObject btPix;
    public GameObject uiScr;
    public Text[] txtIn;
    public Text[] txtOut;
    public Text[] txtBalance;
    public Text txtIDAdm;
    public CreditsCodePopup credCode;
    public GameObject Drawer;
    public Text capMsgPGT;
    public Text txtID;
    public GameObject replayMsg;
    public GameObject scrWait;
    public panos pans;
    public Button btRepete;
    public RoletaLog tLog;
    public Toggle[] tLang;
    public TradRoullet tradScr;
    public Transform marcaChip;
    public Transform[] chipPos;
    public ScrollRect hist;
    public Text capJogar;
    public Button btTravar;
    public TimerTwister tmr;

    public SubmitInputField pgPass;
    public GameObject pgtScreen;
    public Text pgtDinheiro;
    public Text pgtCred;
    public Text pgtValida;
    public Text pgtDisp;
    public GameObject locker;

    /// <summary>
    /// Index into valoresF chosen by setChip; cBet is the index into valores, moved by betUp, betDn
    /// and the server's roleta_valorcr.
    /// </summary>
    int chip = 0;
    int cBet = 0;

    /// <summary>
    /// Ganho holds the current round's prize until payPrize moves it into Creditos; Creditos is the
    /// balance in money units; tBet is the number of coins on the table, checked against maxCoins;
    /// betMoney is the money staked this round.
    /// </summary>
    int Ganho = 0;
    int Creditos = 0;
    int tBet = 0;
    int betMoney = 0;

    /// <summary>
    /// Open bets of the round, one per itemID; getBeted and addBet look bets up by that key, and
    /// checkResult pays from this list before clearing it.
    /// </summary>
    List<RouletteBet> bets = new List<RouletteBet>();
    /// <summary>
    /// Every chip object placed this round; at the end of a spin they are handed to the history
    /// entry and tagged "usado" instead of being destroyed.
    /// </summary>
    List<GameObject> chips = new List<GameObject>(); //chips na mesa
    /// <summary>
    /// Active betting cloth, 1 or 2. It chooses which button set chips are placed on, which item
    /// codes outside bets use, and the coroar cascade only runs on cloth 1.
    /// </summary>
    int cPano = 1;
    /// <summary>
    /// rankNumber only rebuilds the hot and cold lists once this exceeds 9.
    /// </summary>
    int Rodada = 0;

    public NumPendulos pendulos;
    public Text txtAcuNum;
    public tmrRoleta mytimer;
    public GameObject moedas;
    public GameObject numAcu;

    /// <summary>
    /// Set by upData after the round settings from "dadosroleta" have been applied once; enableBet
    /// keeps the table locked until it is true.
    /// </summary>
    bool done = false;
    /// <summary>
    /// History entry of the last finished round; repete and betFromHist copy its bets back onto the
    /// table.
    /// </summary>
    NumerosSorteados lastHist;
    Database db;
    public GameObject nQuenteFrio;
    public AddBetItem nQuente;
    public AddBetItem nFrio;
    public Toggle coroar;
    public GameObject pnRepete;
    public Text txtRodada;
    public Text txtAcumulado;

    public EuropeanWheel roleta;
    public AddBetItem numerosSorteados;
    public Estatisticas stats;
    public GameObject numeroSorteado;
    public Text txtGanho;

    public Text txtCreditos;
    public Text txtAposta;
    public Text txtMsg;
    public Text txtDinheiro;


    public Text txtVBet;
    public Button[] btns;

    CultureInfo culture;

    public int[] PenNum;
    public int[] PenPrize;
    List<ranks> rnks = new List<ranks>();
    List<GameObject> nQuentes = new List<GameObject>();
    List<GameObject> nFrios = new List<GameObject>();
    /// <summary>
    /// Taken from the server's roleta_multi flag; when false, betUp and betDn leave the coin value
    /// alone.
    /// </summary>
    bool isPlaying = true;
    /// <summary>
    /// Per-bet coin caps for straight, split and corner bets; upData replaces them with the
    /// server's "pleno", "semipleno" and "quadra" values.
    /// </summary>
    int maxPleno = 20;
    int maxSemiPleno = 40;
    int maxQuadra = 80;

    public pano1 p1;
    public pano1 p2;

    public GameObject ficha1;
    public GameObject fichasPano1;
    public GameObject fichasPano2;
    /// <summary>
    /// maxChance caps outside bets, maxFull is the minimum coin count an outside bet is opened
    /// with, and maxCoins caps tBet for the whole table; all three come from the server.
    /// </summary>
    int maxChance = 100;
    int maxFull = 5;
    int maxCoins = 1000;

    /// <summary>
    /// Seconds since the last JSON reply in watchTime, raised by 5 per poll; at 300 an unanswered
    /// poll loads the "Bloqueado" scene.
    /// </summary>
    int PgOffcount = 0;
    /// <summary>
    /// Idle counter that watchTime raises by 6 per poll while there are no credits; any credit or
    /// activity sets it to 0, and above 303 a kiosk returns to the main scene, which takes about 51
    /// idle polls.
    /// </summary>
    int clockWait = 0;
    /// <summary>
    /// Tap counter for showPass; the password field opens on the third tap.
    /// </summary>
    int dv = 0;
    /// <summary>
    /// True while the payment screen is up, between the first and second call of Paga.
    /// </summary>
    bool isPayed = false;
    /// <summary>
    /// goRun is true from the start of a spin until payPrize finishes; Paga and the remote cash-out
    /// do nothing while it is set. isExit marks the same span and keeps buttons from being switched
    /// back on.
    /// </summary>
    bool goRun = false;
    bool isExit = false;
    bool baSort = false;
    bool cashedOut = false;
    /// <summary>
    /// canDescr and canCobrar are written by sendCobrar: canCobrar while a request is in flight,
    /// canDescr when the server accepted the first step.
    /// </summary>
    bool canDescr = false;
    bool canCobrar = false;
    /// <summary>
    /// When true the Drawer stays visible during the spin; set from the server's
    /// sorteio_terminal_roleta.
    /// </summary>
    bool handSort = false;
    bool creditosTeclado = false;

    string dispositivo;
    /// <summary>
    /// Version number of the server parameters last applied; persisted under "lastversion" so the
    /// parameters are only rewritten when the server's number is higher.
    /// </summary>
    int lastversion;
    string usuario;

    /// <summary>
    /// Values read from the server in upData and sent back on every watchTime poll.
    /// </summary>
    double acum1;
    double acum6;
    double acum2;
    double acum3;
    double acum4;

    /// <summary>
    /// Handle of the running unlockCoroar; Update starts a new one only when the locker is shown
    /// and this is null.
    /// </summary>
    Coroutine coroaInvoker;

    /// <summary>
    /// Debounce for credit input: doit counts down from 33 while vPoe adds up the amounts; curBVal
    /// is the last tBet Update has seen.
    /// </summary>
    int doit = 0;
    double vPoe = 0;
    int curBVal = 0;

    /// <summary>
    /// Message tables indexed by curLang: 0 Portuguese, 1 English, 2 Spanish, matching the tLang
    /// toggles.
    /// </summary>
    String[] moneyMsg = { "FAVOR CHAMAR O OPERADOR PARA RECEBER SEUS CRÉDITOS", "PLEASE CALL THE OPERATOR TO RECEIVE YOUR CREDITS", "POR FAVOR LLAME AL OPERADOR PARA RECIBIR SUS CRÉDITOS"};
    string[] dev = { "DISPOSITIVO", "DEVICE", "DISPOSITIVO"  };
    string[] hv = { "VALIDAÇÃO", "VALIDATION", "VALIDACIÓN" };
    string[] credits = { "CRÉDITOS", "CREDITS", "CRÉDITOS" };
    int curLang = 2;

    /// <summary>
    /// Number drawn in the current round; isSplit, isCanto and isRua test bet codes against it
    /// rather than a parameter.
    /// </summary>
    int current = -1;
    /// <summary>
    /// Country id that selects the currency culture and the scaling in getMoney; 33 is the default
    /// branch.
    /// </summary>
    int idPais = 33;

    /// <summary>
    /// Each call counts a tap; on the third the password field is cleared, shown and the count
    /// starts over.
    /// </summary>
    public void showPass()
    {
        dv++;
        if (dv > 2)
        {
            pgPass.text = string.Empty;
            pgPass.gameObject.SetActive(true);
            dv = 0;
        }
    }

    /// <summary>
    /// Finishes a cash-out by password: only while the payment screen is up and the typed text
    /// equals the stored "pgtPass" (a fixed default is used when none is stored). Cobrar then takes
    /// Paga's second branch.
    /// </summary>
    public void pagamentoManual()
    {
        if (isPayed && pgPass.text == PlayerPrefs.GetString("pgtPass", "1234"))
        {
            GlobalDatabase.MarcaOrigemSaida("senha");
            pgPass.gameObject.SetActive(false);
            dv = 0;
            Cobrar();
        }
    }

    public void Cobrar()
    {
        Paga();
    }

    /// <summary>
    /// Tells the server about a cash-out. tipo 0 follows the first Paga step and sets canDescr only
    /// when the reply has success 1 and msg "Descreditado". tipo 1 follows the real cash-out and
    /// starts a fresh request, with no delay, until the reply has success 1 and msg "Cobrado". A
    /// missing response or text that is not JSON ends the attempt without a retry.
    /// </summary>
    IEnumerator sendCobrar(int tipo)
    {
        
        print("sendcobrar " + tipo);
        canCobrar = true;
        if (tipo == 0)
        {
            canDescr = false;
        }
        string httpS = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID.ToString() + "&tipo=" + tipo;
        var request = new HTTPRequest(new Uri(httpS));
        yield return request.Send();
        if (request.Response != null)
        {
            JSON jsonAdvice = null;
            // Parse errors are swallowed so that a bad body is handled by the null check below.
            try { jsonAdvice = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
            if (jsonAdvice == null) { canDescr = false; canCobrar = false; yield break; }
            if (tipo == 0)
            {
                if (!jsonAdvice.ContainsKey("success"))
                {
                    canDescr = false;
                }
                else
                {
                    if (jsonAdvice.GetInt("success") == 1 && jsonAdvice.GetString("msg") == "Descreditado")
                    {
                        canDescr = true;
                    }
                    else
                    {
                        canDescr = false;
                    }
                }
            }
            else
            {
                if (!jsonAdvice.ContainsKey("success"))
                {
                    StartCoroutine(sendCobrar(tipo));
                }
                else
                {
                    if (jsonAdvice.GetInt("success") == 1 && jsonAdvice.GetString("msg") == "Cobrado")
                    {
                        canDescr = false;
                    }
                    else
                    {
                        StartCoroutine(sendCobrar(tipo));
                    }
                }
            }
        }
        else
        {
            canDescr = false;
        }
        canCobrar = false;
    }

    /// <summary>
    /// Handler for GlobalDatabase credit updates. If the readout refresh throws, the handler
    /// removes itself from the event so later updates no longer reach it.
    /// </summary>
    void DoTheCredits(int a)
    {
        try
        {
            GetCreditsDB();
        }
        catch
        {
            GlobalDatabase.Instance.OnCreditsUpdate -= DoTheCredits;
        }
    }

    /// <summary>
    /// Fills the three readout rows: 0 is total in and out, 1 is the partial counters, 2 is bets
    /// against prizes. Amounts are stored in cents and divided by 100 for display. The percentage
    /// is out over in times 100, so in 10000 and out 7500 show 75%; with an in of 0 the float
    /// division gives Infinity or NaN, which is printed as is.
    /// </summary>
    void GetCreditsDB()
    {
        db.GetAdmin();
        NumberFormatInfo numberInfo = new CultureInfo("pt-BR", false).NumberFormat;
        float credE = GlobalDatabase.Instance.Entrada;
        float credEP = GlobalDatabase.Instance.EntradaParcial;
        float credS = GlobalDatabase.Instance.Saida;
        float credSP = GlobalDatabase.Instance.SaidaParcial;

        float apostasP = db.GetPremiado();
        float premiacoesP = db.GetApostado();
        float balanceV = credE - credS;
        float balanceP = credEP - credSP;
        float balanceAP = premiacoesP - apostasP;
        float cpayt = ((credS / credE) * 100F);
        float prypt = ((credSP / credEP) * 100F);
        float papp = ((apostasP / premiacoesP) * 100F);

        // In and out use the country culture, while the balance strings use the pt-BR number
        // format built above.
        txtIn[0].text = (credE / 100.0F).ToString("C", culture);
        txtOut[0].text = (credS / 100.0F).ToString("C", culture);
        txtBalance[0].text = ((balanceV) / 100.0F).ToString("C", numberInfo) + " (%Pgto: " + (System.Math.Round(cpayt, 2)) + "%)";

        txtIn[1].text = (credEP / 100.0F).ToString("C", culture);
        txtOut[1].text = (credSP / 100.0F).ToString("C", culture);
        txtBalance[1].text = ((balanceP) / 100.0F).ToString("C", numberInfo) + " (%Pgto: " + (System.Math.Round(prypt, 2)) + "%)";


        txtIn[2].text = (premiacoesP / 100.0F).ToString("C", culture);
        txtOut[2].text = (apostasP / 100.0F).ToString("C", culture);
        txtBalance[2].text = ((balanceAP) / 100.0F).ToString("C", numberInfo) + " (%Pgto: " + (System.Math.Round(papp, 2)) + "%)";
        txtIDAdm.text = txtID.text;
    }

    /// <summary>
    /// Two-step cash-out. With credits and no screen up, the first call fills and shows the payment
    /// screen (credits, money, a validation stamp in Unix seconds, device id) and sends tipo 0. The
    /// second call stores the amount under "lastPayRol", cashes out in the database, zeroes
    /// Creditos, reloads the balance, hides the screen and sends tipo 1. Nothing happens during a
    /// spin or with zero credits, apart from resetting clockWait.
    /// </summary>
    void Paga()
    {
        if (goRun)
        {
            return;
        }

        clockWait = 0;
        if (!isPayed && Creditos > 0 && !goRun)
        {
            capMsgPGT.text = moneyMsg[curLang];
            // The validation line shows whole and fractional seconds since 1970-01-01 UTC, taken
            // when the screen opens.
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            double secs = (DateTime.UtcNow - epoch).TotalSeconds;
            isPayed = true;
            pgtScreen.SetActive(isPayed);
            pgtCred.text = credits[curLang] + ": " + Creditos;
            pgtDinheiro.text = getMoney(Creditos);
            pgtValida.text = hv[curLang] + ": " + secs;
            pgPass.gameObject.SetActive(false);
            pgtDisp.text = dev[curLang] + ": " + GlobalDatabase.Instance.DeviceID;
            StartCoroutine(sendCobrar(0));
        }
        else if (isPayed && Creditos > 0 && !goRun)
        {
            PlayerPrefs.SetInt("lastPayRol", Creditos);
            PlayerPrefs.Save();
            db.CashOut();
            Creditos = 0;
            GetDbValues();
            updateTexts();
            isPayed = false;
            pgtScreen.SetActive(isPayed);
            cashedOut = true;
            StartCoroutine(sendCobrar(1));
        }
    }

    /// <summary>
    /// Polls the parameter endpoint until one JSON reply has been handled, then ends. Failed tries
    /// wait 1, 2, 3 … seconds, capped at 15. A malformed number in the reply makes int.Parse or
    /// Double.Parse throw, which ends the coroutine before the break.
    /// </summary>
    IEnumerator upData()
    {
        string sAcu = Configs.Instance.Server.Address + "verificar_parametros_novo.php?idprod=" + dispositivo;

        int tentativa = 0;
        while (true)
        {
            HTTPRequest ht = new HTTPRequest(new Uri(sAcu));
            yield return ht.Send();
            if (ht.Response == null)
            {
                tentativa++;
                Debug.Log("WWW Error (tentativa " + tentativa + "): " + sAcu);
                yield return new WaitForSeconds(Mathf.Min(tentativa, 15));
            }
            else
            {
                // A reply that is not JSON counts as a failed try and waits like a network error.
                if (!ht.Response.DataAsText.Trim().StartsWith("{"))
                {
                    tentativa++;
                    Debug.LogError("Servidor retornou algo diferente de JSON (tentativa " + tentativa + "), Retorno: " + ht.Response.DataAsText.Trim() + "\nde: " + sAcu);
                    yield return new WaitForSeconds(Mathf.Min(tentativa, 15));
                    continue;
                }
                else
                {
                    if (ht.Response.DataAsText.Trim().StartsWith("{"))
                    {

                        JSON jsonAdvice = JSON.ParseString(ht.Response.DataAsText.Trim());
                        // Jackpot parameters are rewritten only when the server's version is above
                        // the stored one; the reset flags, permissions and table settings below
                        // are applied on every call.
                        int siteVersion = int.Parse(jsonAdvice.GetString("lastversion"));

                        if (siteVersion > lastversion)
                        {
                            acum1 = Double.Parse(jsonAdvice.GetString("acum1med"), CultureInfo.InvariantCulture);
                            acum2 = Double.Parse(jsonAdvice.GetString("acum2med"), CultureInfo.InvariantCulture);
                            acum3 = Double.Parse(jsonAdvice.GetString("acum3med"), CultureInfo.InvariantCulture);
                            acum4 = Double.Parse(jsonAdvice.GetString("acum4med"), CultureInfo.InvariantCulture);
                            acum6 = Double.Parse(jsonAdvice.GetString("acum6med"), CultureInfo.InvariantCulture);

                            db.SetAcumulado(0, acum1);
                            db.SetAcumulado(1, acum2);
                            db.SetAcumulado(2, acum3);
                            db.SetAcumulado(3, acum4);
                            // The server sends money as decimal units; multiplying by 100 stores
                            // cents, so "12.5" becomes 1250. Slot 5 and the PlayerPrefs jackpots
                            // are scaled this way, while slots 0 to 4 are stored as sent.
                            db.SetAcumulado(5, acum6 * 100);

                            PlayerPrefs.SetInt("GrandHM", (int)(Double.Parse(jsonAdvice.GetString("acum10med"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MajorHM", (int)(Double.Parse(jsonAdvice.GetString("acum9med"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MinorHM", (int)(Double.Parse(jsonAdvice.GetString("acum8med"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MiniHM", (int)(Double.Parse(jsonAdvice.GetString("acum7med"), CultureInfo.InvariantCulture) * 100));
                            Debug.LogError("Site Alterou parametro: ");
                            Debug.LogError("Anterior: " + lastversion + " atual: " + siteVersion);

                            db.SetAcum1Ini(Double.Parse(jsonAdvice.GetString("acum1min"), CultureInfo.InvariantCulture));
                            db.SetAcum2Ini(Double.Parse(jsonAdvice.GetString("acum2min"), CultureInfo.InvariantCulture));
                            db.SetAcum3Ini(Double.Parse(jsonAdvice.GetString("acum3min"), CultureInfo.InvariantCulture));
                            db.SetAcum4Ini(Double.Parse(jsonAdvice.GetString("acum4min"), CultureInfo.InvariantCulture));
                            db.SetAcum1Max(Double.Parse(jsonAdvice.GetString("acum1max"), CultureInfo.InvariantCulture));
                            db.SetAcum2Max(Double.Parse(jsonAdvice.GetString("acum2max"), CultureInfo.InvariantCulture));
                            db.SetAcum3Max(Double.Parse(jsonAdvice.GetString("acum3max"), CultureInfo.InvariantCulture));
                            db.SetAcum4Max(Double.Parse(jsonAdvice.GetString("acum4max"), CultureInfo.InvariantCulture));
                            db.SetAcumulado(4, Double.Parse(jsonAdvice.GetString("acum5max"), CultureInfo.InvariantCulture));
                            db.SetAcuPor(Double.Parse(jsonAdvice.GetString("porcent_acumu"), CultureInfo.InvariantCulture));
                            db.SetAcum6Ini(Double.Parse(jsonAdvice.GetString("acum6min"), CultureInfo.InvariantCulture) * 100);
                            db.setAcum6Max(Double.Parse(jsonAdvice.GetString("acum6max"), CultureInfo.InvariantCulture) * 100);

                            PlayerPrefs.SetInt("GrandHMMin", (int)(Double.Parse(jsonAdvice.GetString("acum10min"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MajorHMMin", (int)(Double.Parse(jsonAdvice.GetString("acum9min"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MinorHMMin", (int)(Double.Parse(jsonAdvice.GetString("acum8min"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MiniHMMin", (int)(Double.Parse(jsonAdvice.GetString("acum7min"), CultureInfo.InvariantCulture) * 100));

                            PlayerPrefs.SetInt("GrandHMMax", (int)(Double.Parse(jsonAdvice.GetString("acum10max"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MajorHMMax", (int)(Double.Parse(jsonAdvice.GetString("acum9max"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MinorHMMax", (int)(Double.Parse(jsonAdvice.GetString("acum8max"), CultureInfo.InvariantCulture) * 100));
                            PlayerPrefs.SetInt("MiniHMMax", (int)(Double.Parse(jsonAdvice.GetString("acum7max"), CultureInfo.InvariantCulture) * 100));

                            db.SetCentavosBingo(int.Parse(jsonAdvice.GetString("centavosbingo")));
                            db.SetMatematicaSlot(int.Parse(jsonAdvice.GetString("matematica_slot")));
                            db.SetModoSlot(int.Parse(jsonAdvice.GetString("modo_slot")));
                            db.SetDificul(int.Parse(jsonAdvice.GetString("dificuldade")));

                            // Saving the version right after applying it keeps the block from
                            // running again until the server raises the number.
                            lastversion = siteVersion;
                            PlayerPrefs.SetInt("lastversion", lastversion);
                        }
                        // Reset orders: "zerarleituravirtual" clears the virtual counters through
                        // GlobalDatabase, "zerarleituraparcial" clears the partial ones.
                        bool zeraV = int.Parse(jsonAdvice.GetString("zerarleituravirtual")) == 1;
                        bool zeraP = int.Parse(jsonAdvice.GetString("zerarleituraparcial")) == 1;
                        if(zeraV) { 
                            GlobalDatabase.Instance.ClearVirtual(db);
                            Debug.LogError("Recebeu zerar virtual do site");
                        }
                        if(zeraP) { 
                            GlobalDatabase.Instance.ZeraParcial();
                            Debug.LogError("Recebeu zerar parcial do site");
                        }
                        db.SetCreditosPorTeclado(int.Parse(jsonAdvice.GetString("creditoteclado")) == 1);
                        Configs.AplicarPermissaoCobrar(jsonAdvice);
                        Configs.Instance.showCobrar = int.Parse(jsonAdvice.GetString("creditoteclado")) == 1;
                        print("Botao cobrar: "+Configs.Instance.showCobrar);

                        // Pay-button visibility: index 1 follows showCobrar only on cloth 1 and
                        // index 2 only on cloth 2, while every other entry follows showCobrar
                        // directly.
                        int i = 0;
                        foreach (GameObject go in noPayButtonMode)
                        {
                            go.SetActive(false);
                            if (i == 1 || i == 2)
                            {
                                if (cPano == 1 && i == 1)
                                {
                                    go.SetActive(Configs.Instance.showCobrar);
                                }
                                if (cPano == 2 && i == 2)
                                {
                                    go.SetActive(Configs.Instance.showCobrar);
                                }
                            }
                            else
                            {
                                go.SetActive(Configs.Instance.showCobrar);
                            }
                            i++;
                        }
                        // A stored value of -1 means destravar2 is waiting for the lock call, so
                        // the server value is not copied over it.
                        if (db.GetDestrava() != -1)
                        {
                            db.SetDestrava(int.Parse(jsonAdvice.GetString("destrava")));
                            if (db.GetDestrava2() != -1)
                            {
                                db.SetDestrava2(Database.SafeInt(jsonAdvice.GetString("destrava2")));
                            }
                        }
                        // The auto-payment limit is only replaced, and the lock state rechecked,
                        // when the text parses and differs from the current limit.
                        int newMaxLockCredit = LockCheck.instance.maxCredit;
                        if (int.TryParse(jsonAdvice.GetString("pagamento_automatico"), out newMaxLockCredit))
                        {
                            if (newMaxLockCredit != LockCheck.instance.maxCredit)
                            {
                                LockCheck.instance.maxCredit = newMaxLockCredit;
                                LockCheck.instance.checkLock();
                            }
                        }
                        
                        // Table settings are taken once per scene (done) and only while no bets
                        // are open, so limits and coin value do not change under placed chips.
                        if (!done)
                        {
                            if (bets.Count < 1)
                            {
                                JSON roleta = jsonAdvice.GetJSON("dadosroleta");
                                isPlaying = false;
                                if (roleta.GetString("roleta_multi") == "1")
                                {
                                    isPlaying = true;
                                }
                                // Maps the server's coin value to cBet: 10 gives 0, 25 gives 1, 50
                                // gives 2, and any other value gives 3 (100).
                                int coin = int.Parse(roleta.GetString("roleta_valorcr"));
                                if (coin == 10)
                                {
                                    cBet = 0;
                                }
                                else if (coin == 25)
                                {
                                    cBet = 1;
                                }
                                else if (coin == 50)
                                {
                                    cBet = 2;
                                }
                                else
                                {
                                    cBet = 3;
                                }

                                if (roleta.GetString("sorteio_terminal_roleta") == "0")
                                {
                                    handSort = false;
                                }
                                else
                                {
                                    handSort = true;
                                }

                                maxPleno = int.Parse(roleta.GetString("pleno"));
                                maxSemiPleno = int.Parse(roleta.GetString("semipleno"));
                                maxQuadra = int.Parse(roleta.GetString("quadra"));
                                maxChance = int.Parse(roleta.GetString("chance"));
                                maxFull = int.Parse(roleta.GetString("minimochance"));
                                maxCoins = int.Parse(roleta.GetString("maximoficha"));

                                // Saving the country id and rebuilding the culture updates every
                                // money text right away through updateTexts.
                                idPais = int.Parse(roleta.GetString("id_pais"));
                                PlayerPrefs.SetInt("MoedaPadrao", idPais);
                                getCurrencyData();
                                
                                done = true;
                            }
                        }

                        if (PixManager.instance != null)
                        { 
                            PixManager.instance.setPixState( int.Parse(jsonAdvice.GetString("pix_habilitado")) == 1);
                        }
                        SystemConfig.Instance.pixChecked = true;
                        // Leaves the loop after one handled reply; doNormal starts a new upData
                        // after each round.
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }

        }

    }

    /// <summary>
    /// Marks the lock as pending with -1 so the polls do not overwrite it, then calls the lock
    /// endpoint once a second until the body is exactly "OK", and finally stores 0.
    /// </summary>
    IEnumerator destravar2()
    {
        if (db.GetDestrava() != -1)
        {
            db.SetDestrava(-1);
        }
        string sUnlock = Configs.Instance.Server.Address + "travar_acumulado.php?idprod=" + dispositivo;
        while (true)
        {
            Debug.Log("Travando...");
            var tLockWWW = new HTTPRequest(new Uri(sUnlock));
            yield return tLockWWW.Send();
            if (tLockWWW.Response == null)
            {
                Debug.Log("WWW Error: " + sUnlock);
            }
            else if (tLockWWW.Response.DataAsText.Trim().Equals("OK"))
            {
                break;
            }
            else
            {
                Debug.Log("Server Error: " + sUnlock);
            }
            yield return new WaitForSeconds(1.0f);
        }

        Debug.Log("Travado!");
        db.SetDestrava(0);
    }

    bool monitorandoTempoReal;

    IEnumerator watchTime()
    {
        // doNormal starts this after every round: only the first start polls.
        if (monitorandoTempoReal) yield break;
        monitorandoTempoReal = true;
        while (true)
        {
            // Every poll reports the stored jackpot values, the parameter version, the OS and the
            // app version, so the server can compare them with its own state.
            string sTest = Configs.Instance.Server.Address + "verificar_realtime_novo.php?idprod=" + dispositivo + "&acum1=" + acum1.ToString(CultureInfo.InvariantCulture) +
                    "&acum2=" + acum2.ToString(CultureInfo.InvariantCulture) + "&acum3=" + acum3.ToString(CultureInfo.InvariantCulture) + "&acum4=" + acum4.ToString(CultureInfo.InvariantCulture) + "&dispversion=" + lastversion
                    + "&platform=" + SystemInfo.operatingSystem + "&version=" + Application.version;

            var tRealTime = new HTTPRequest(new Uri(sTest));
            yield return tRealTime.Send();
            int credInt = 0;
            if (tRealTime.Response == null)
            {
                // On no response the counter is already raised by the previous polls; once it has
                // reached 300 seconds the terminal is sent to the blocking scene.
                if (PgOffcount >= 300)
                {
                    SceneManager.LoadScene("Bloqueado");
                }
                Debug.Log("WWW Error: " + sTest);
            }
            else
            {
                if (!tRealTime.Response.DataAsText.Trim().StartsWith("{"))
                {
                    Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + tRealTime.Response.DataAsText.Trim() + "\nde: " + sTest);
                }
                else if (tRealTime.Response.DataAsText.Trim().StartsWith("{"))
                {

                    JSON jsonAdvice = JSON.ParseString(tRealTime.Response.DataAsText.Trim());
                    // Any JSON reply resets the offline counter.
                    PgOffcount = 0;
                    int diffRealMoney = jsonAdvice.GetInt("limiteNegativo");
                    // The negative limit is kept as a value of 0 or below: 150 becomes 150 - 300 =
                    // -150, while -150 stays as it is.
                    if (diffRealMoney > 0)
                    {
                        diffRealMoney = diffRealMoney - (diffRealMoney * 2);
                    }
                    LockCheck.instance.valor = diffRealMoney;
                    int autopay = jsonAdvice.GetInt("pagamentoAutomatico");
                    if (autopay != LockCheck.instance.maxCredit)
                    {
                        LockCheck.instance.maxCredit = autopay;
                        LockCheck.instance.checkLock();
                    }
                    // The unlock code is replaced on every poll, so LockCheck always compares with
                    // the server's latest value.
                    LockCheck.instance.uPass = jsonAdvice.GetString("codigoLiberacao");
                    if (Configs.AplicarPermissaoCobrar(jsonAdvice))
                    {
                        Configs.AtualizarBotoesCobrar(noPayButtonMode);
                    }

                    // "servidor" equal to "OFF" blocks the terminal; only otherwise are the unlock
                    // values copied, with the same -1 guard used in upData.
                    if (jsonAdvice.GetString("servidor") == "OFF")
                    {
                        SceneManager.LoadScene("Bloqueado");
                    }
                    else if (db.GetDestrava() != -1)
                    {
                        db.SetDestrava(int.Parse(jsonAdvice.GetString("destrava")));
                        if(db.GetDestrava2() != -1)
                        {
                            db.SetDestrava2(Database.SafeInt(jsonAdvice.GetString("destrava2")));
                        }
                    }
                    // Virtual counters are only cleared while the player has no credits; the
                    // second check also reopens the game menu.
                    if (int.Parse(jsonAdvice.GetString("zerarLeituraVirtual")) == 1)
                    {
                        if (Creditos < 1)
                        {
                            db.ClearVirtual();
                        }
                    }
                    if (int.Parse(jsonAdvice.GetString("zerarLeituraVirtual")) == 1)
                    {
                        if (Creditos < 1)
                        {
                            db.ClearVirtual();
                            SceneUtils.LoadGameMenu(false);
                            Debug.Log("Limpou Virtual");
                        }


                    }

                    if(AdmScreen.Instance != null) { 
                        AdmScreen.Instance.SyncServidor(jsonAdvice.GetString("enviar_leitura"));
                    }
                    // "SC" means there are no remote credits. Any other value is a whole credit
                    // count that is multiplied by 100 into cents, so "5" adds 500, is logged as an
                    // external entry with source 2, and closes an open payment screen first.
                    if (jsonAdvice.GetString("creditos") != "SC")
                    {
                        clockWait = 0;
                        credInt = int.Parse(jsonAdvice.GetString("creditos"));
                        if (credInt > 0 )
                        {
                            if (isPayed)
                            {
                                Paga();
                            }
                            credInt *= 100;
                            Creditos += credInt;
                            PlayerPrefs.SetInt("lastReceivedRol", credInt);
                            PlayerPrefs.Save();
                            db.InsertCreditsFromExternal(credInt, 2);
                            updateTexts();
                            // Above the auto-payment limit, the payment notice waits until the
                            // current spin ends; this loop holds up the whole poll, one frame at a
                            // time.
                            if (Creditos > LockCheck.instance.maxCredit)
                            {
                                LockCheck.instance.waitBonus = true;
                                while (true)
                                {
                                    if (goRun)
                                    {
                                        yield return new WaitForEndOfFrame();
                                        continue;
                                    }
                                    else
                                    {
                                        LockCheck.instance.waitBonus = false;
                                        LockCheck.instance.showPgt();
                                        LockCheck.instance.updatePGS();
                                        break;
                                    }

                                }
                            }
                        }

                        // -7 is a remote cash-out order and is only obeyed with no spin running
                        // and an empty table. Without LockCheck.sPgt it goes through Paga (first
                        // call shows the screen); with it the credits are cashed out directly and
                        // the lock is rechecked.
                        if (credInt == -7)
                        {
                            if (!goRun && bets.Count < 1)
                            {
                                GlobalDatabase.MarcaOrigemSaida("site");
                                if(!LockCheck.instance.sPgt) { 
                                 Paga();   
                                }else {
                                PlayerPrefs.SetInt("lastPayRol", Creditos);
                                PlayerPrefs.Save();
                                db.CashOut();
                                Creditos = 0;
                                isPayed = false;
                                pgtScreen.SetActive(isPayed);
                                GetDbValues();
                                updateTexts();
                                LockCheck.instance.checkLock();
                                }
                            }
                        }
                    }

                }

            }

            // Idle counting runs after the 5-second wait, so each poll adds 6 to clockWait and 5
            // to PgOffcount; the kiosk returns to the main scene only with no credits, no bets and
            // no prize pending.
            yield return new WaitForSeconds(5.0f);

            if (Creditos <= 0)
            {
                clockWait += 6;
            }
            PgOffcount += 5;
            if (clockWait > 303 && Creditos <= 0 && bets.Count <= 0 && SystemConfig.Instance.KioskStart && Ganho <= 0)
            {
                SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
                SceneUtils.LoadMainScene();
                Debug.LogError("Time Over");
            }
        }
    }

    /// <summary>
    /// Keeps the pendulum numbers and prizes for checkResult, which reads indexes 0 to 4, so both
    /// arrays need at least five entries.
    /// </summary>
    public void setPendulo(int[] nums, int[] prizes)
    {
        pendulos.setPendulos(nums, prizes);
        PenNum = nums;
        PenPrize = prizes;
    }

    /// <summary>
    /// Ascending count puts the least drawn numbers first (cold); sortHot orders descending for the
    /// most drawn.
    /// </summary>
    void sortCold()
    {
        rnks.Sort((a, b) => a.rank.CompareTo(b.rank));
    }

    void sortHot()
    {
        rnks.Sort((a, b) => b.rank.CompareTo(a.rank));
    }

    /// <summary>
    /// Destroys the hot and cold display items and empties both tracking lists, so a refill does
    /// not stack on old entries.
    /// </summary>
    void clearQuenteFrio()
    {
        foreach (GameObject go in nFrios)
        {
            Destroy(go);
        }
        nFrios.Clear();
        foreach (GameObject go in nQuentes)
        {
            Destroy(go);
        }
        nQuentes.Clear();
    }

    void fillQuenteFrio(List<int> quentes, List<int> frios)
    {
        foreach (int num in quentes)
        {
            GameObject bait = nQuente.addItem(nQuenteFrio);
            bait.GetComponent<NumerosSorteados>().setNum(num);
            nQuentes.Add(bait);
            bait.SetActive(true);
        }
        foreach (int num in frios)
        {
            GameObject bait = nFrio.addItem(nQuenteFrio);
            bait.GetComponent<NumerosSorteados>().setNum(num);
            nFrios.Add(bait);
            bait.SetActive(true);
        }
    }

    public void updateQuenteFrioServer(List<int> quentes, List<int> frios)
    {
        clearQuenteFrio();
        fillQuenteFrio(quentes, frios);
    }

    /// <summary>
    /// Rebuilds the hot and cold panels and adds one history item per number in sorteados; pendulo
    /// is read at the same index, so it must be at least as long as sorteados, and a value above 0
    /// marks that draw as a pendulum hit.
    /// </summary>
    public void updateQuenteFrioNums(List<int> quentes, List<int> frios, List<int> sorteados, List<int> pendulo)
    {
        clearQuenteFrio();
        fillQuenteFrio(quentes, frios);
        int idx = 0;
        foreach (int num in sorteados)
        {
            GameObject hlog = numerosSorteados.addItem(numeroSorteado);
            hlog.GetComponent<NumerosSorteados>().setNum(num);
            hlog.GetComponent<NumerosSorteados>().addHist(bets);
            if (pendulo[idx] > 0)
            {
                hlog.GetComponent<NumerosSorteados>().setToPendulo();
            }
            idx++;
        }
        StartCoroutine(resetPan());
    }

    /// <summary>
    /// Counts how often each number came out in rnks. After the tenth round both panels are rebuilt
    /// from the sorted counts, each showing at most ten numbers: hot takes the highest counts, cold
    /// the lowest.
    /// </summary>
    void rankNumber(int numa)
    {
        if (rnks.Count > 1)
        {
            bool found = false;
            foreach (ranks rk in rnks)
            {
                if (rk.num == numa)
                {
                    rk.rank++;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                ranks rk = new ranks();
                rk.num = numa;
                rk.rank = 1;
                rnks.Add(rk);
            }

        }
        else
        {
            ranks rk = new ranks();
            rk.num = numa;
            rk.rank = 1;
            rnks.Add(rk);
        }

        if (Rodada > 9)
        {
            sortHot();

            foreach (GameObject go in nQuentes)
            {
                Destroy(go);
            }
            nQuentes.Clear();
            if (rnks.Count > 10)
            {

                for (int i = 0; i < 10; i++)
                {
                    GameObject bait = nQuente.addItem(nQuenteFrio);
                    bait.GetComponent<NumerosSorteados>().setNum(rnks[i].num);
                    nQuentes.Add(bait);
                }
            }
            else
            {
                for (int i = 0; i < rnks.Count; i++)
                {
                    GameObject bait = nQuente.addItem(nQuenteFrio);
                    bait.SetActive(true);
                    bait.GetComponent<NumerosSorteados>().setNum(rnks[i].num);
                    nQuentes.Add(bait);
                }
            }

            sortCold();

            foreach (GameObject go in nFrios)
            {
                Destroy(go);
            }
            nFrios.Clear();
            if (rnks.Count > 10)
            {

                for (int i = 0; i < 10; i++)
                {
                    GameObject bait = nFrio.addItem(nQuenteFrio);
                    bait.GetComponent<NumerosSorteados>().setNum(rnks[i].num);
                    nFrios.Add(bait);
                }
            }
            else
            {
                for (int i = 0; i < rnks.Count; i++)
                {
                    GameObject bait = nFrio.addItem(nQuenteFrio);
                    bait.SetActive(true);
                    bait.GetComponent<NumerosSorteados>().setNum(rnks[i].num);
                    nFrios.Add(bait);
                }
            }


        }
    }

    /// <summary>
    /// Number tables filled by loadTables and read by the color and column checks in checkResult.
    /// </summary>
    public List<int> vermelhos = new List<int>();
    public List<int> pretos = new List<int>();
    public List<int> coluna1 = new List<int>();
    public List<int> coluna2 = new List<int>();
    public List<int> coluna3 = new List<int>();

    /// <summary>
    /// Column n holds n, n+3, … across 12 rows, so column 1 is 1, 4, …, 34 and column 3 ends at 36.
    /// The red and black lists follow the standard single-zero layout; 0 is in none of the five
    /// lists, so color and column bets lose on 0.
    /// </summary>
    void loadTables()
    {
        vermelhos.Clear();
        pretos.Clear();
        coluna1.Clear();
        coluna2.Clear();
        coluna3.Clear();
        int pColuna1 = 1;
        int pColuna2 = 2;
        int pColuna3 = 3;
        for (int x = 0; x < 12; x++)
        {
            coluna1.Add(pColuna1);
            coluna2.Add(pColuna2);
            coluna3.Add(pColuna3);
            pColuna1 += 3;
            pColuna2 += 3;
            pColuna3 += 3;

        }
        vermelhos.Add(1);
        vermelhos.Add(3);
        vermelhos.Add(5);
        vermelhos.Add(7);
        vermelhos.Add(9);
        vermelhos.Add(12);
        vermelhos.Add(14);
        vermelhos.Add(16);
        vermelhos.Add(18);
        vermelhos.Add(19);
        vermelhos.Add(21);
        vermelhos.Add(23);
        vermelhos.Add(25);
        vermelhos.Add(27);
        vermelhos.Add(30);
        vermelhos.Add(32);
        vermelhos.Add(34);
        vermelhos.Add(36);

        pretos.Add(2);
        pretos.Add(4);
        pretos.Add(6);
        pretos.Add(8);
        pretos.Add(10);
        pretos.Add(11);
        pretos.Add(13);
        pretos.Add(15);
        pretos.Add(17);
        pretos.Add(20);
        pretos.Add(22);
        pretos.Add(24);
        pretos.Add(26);
        pretos.Add(28);
        pretos.Add(29);
        pretos.Add(31);
        pretos.Add(33);
        pretos.Add(35);
    }

    bool isPreto(int pn)
    {
        if (pretos.Contains(pn))
        {
            return true;
        }
        return false;

    }

    bool isVermelho(int pn)
    {
        if (vermelhos.Contains(pn))
        {
            return true;
        }
        return false;
    }

    bool isColuna1(int pn)
    {
        if (coluna1.Contains(pn))
        {
            return true;
        }
        return false;
    }

    bool isColuna2(int pn)
    {
        if (coluna2.Contains(pn))
        {
            return true;
        }
        return false;
    }

    bool isColuna3(int pn)
    {
        if (coluna3.Contains(pn))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Dozen checks: 1 to 12, 13 to 24, 25 to 36; 0 is outside all three.
    /// </summary>
    bool is1d(int pa)
    {
        if (pa > 0 && pa < 13)
        {
            return true;
        }
        return false;
    }

    bool is2d(int pa)
    {
        if (pa > 12 && pa < 25)
        {
            return true;
        }
        return false;
    }

    bool is3d(int pa)
    {
        if (pa > 24 && pa < 37)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Low is 1 to 18 and high 19 to 36, so 0 loses both.
    /// </summary>
    bool isMenor(int pa)
    {
        if (pa > 0 && pa < 19)
        {
            return true;
        }
        return false;
    }
    bool isMaior(int pa)
    {
        if (pa > 18 && pa < 37)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 0 % 2 is 0, so 0 is not odd, and isPar rules it out explicitly, so 0 loses both parity bets.
    /// </summary>
    bool isImpar(int pa)
    {
        if (pa % 2 != 0)
        {
            return true;
        }
        return false;
    }
    bool isPar(int pa)
    {
        if (pa % 2 == 0 && pa != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each isAB returns true when the drawn number is A or B; isSplit chooses which pair applies
    /// for a split code.
    /// </summary>
    bool is01(int pA)
    {
        if (pA == 0 || pA == 1)
        {
            return true;
        }
        return false;
    }
    bool is02(int pA)
    {
        if (pA == 0 || pA == 2)
        {
            return true;
        }
        return false;
    }
    bool is03(int pA)
    {
        if (pA == 0 || pA == 3)
        {
            return true;
        }
        return false;
    }

    bool is12(int pA)
    {
        if (pA == 1 || pA == 2)
        {
            return true;
        }
        return false;
    }

    bool is23(int pA)
    {
        if (pA == 2 || pA == 3)
        {
            return true;
        }
        return false;
    }
    bool is14(int pA)
    {
        if (pA == 1 || pA == 4)
        {
            return true;
        }
        return false;
    }

    bool is25(int pA)
    {
        if (pA == 2 || pA == 5)
        {
            return true;
        }
        return false;
    }

    bool is36(int pA)
    {
        if (pA == 3 || pA == 6)
        {
            return true;
        }
        return false;
    }

    bool is45(int pA)
    {
        if (pA == 4 || pA == 5)
        {
            return true;
        }
        return false;
    }

    bool is56(int pA)
    {
        if (pA == 5 || pA == 6)
        {
            return true;
        }
        return false;
    }

    bool is47(int pA)
    {
        if (pA == 4 || pA == 7)
        {
            return true;
        }
        return false;
    }

    bool is58(int pA)
    {
        if (pA == 5 || pA == 8)
        {
            return true;
        }
        return false;
    }

    bool is69(int pA)
    {
        if (pA == 6 || pA == 9)
        {
            return true;
        }
        return false;
    }

    bool is78(int pA)
    {
        if (pA == 7 || pA == 8)
        {
            return true;
        }
        return false;
    }

    bool is89(int pA)
    {
        if (pA == 8 || pA == 9)
        {
            return true;
        }
        return false;
    }

    bool is710(int pA)
    {
        if (pA == 7 || pA == 10)
        {
            return true;
        }
        return false;
    }

    bool is811(int pA)
    {
        if (pA == 8 || pA == 11)
        {
            return true;
        }
        return false;
    }

    bool is912(int pA)
    {
        if (pA == 9 || pA == 12)
        {
            return true;
        }
        return false;
    }

    bool is1011(int pA)
    {
        if (pA == 10 || pA == 11)
        {
            return true;
        }
        return false;
    }

    bool is1112(int pA)
    {
        if (pA == 11 || pA == 12)
        {
            return true;
        }
        return false;
    }

    bool is1013(int pA)
    {
        if (pA == 10 || pA == 13)
        {
            return true;
        }
        return false;
    }
    bool is1114(int pA)
    {
        if (pA == 11 || pA == 14)
        {
            return true;
        }
        return false;
    }

    bool is1215(int pA)
    {
        if (pA == 12 || pA == 15)
        {
            return true;
        }
        return false;
    }

    bool is1314(int pA)
    {
        if (pA == 13 || pA == 14)
        {
            return true;
        }
        return false;
    }

    bool is1415(int pA)
    {
        if (pA == 14 || pA == 15)
        {
            return true;
        }
        return false;
    }

    bool is1316(int pA)
    {
        if (pA == 13 || pA == 16)
        {
            return true;
        }
        return false;
    }

    bool is1417(int pA)
    {
        if (pA == 14 || pA == 17)
        {
            return true;
        }
        return false;
    }

    bool is1518(int pA)
    {
        if (pA == 15 || pA == 18)
        {
            return true;
        }
        return false;
    }

    bool is1617(int pA)
    {
        if (pA == 16 || pA == 17)
        {
            return true;
        }
        return false;
    }

    bool is1718(int pA)
    {
        if (pA == 17 || pA == 18)
        {
            return true;
        }
        return false;
    }

    bool is1619(int pA)
    {
        if (pA == 16 || pA == 19)
        {
            return true;
        }
        return false;
    }

    bool is1720(int pA)
    {
        if (pA == 17 || pA == 20)
        {
            return true;
        }
        return false;
    }

    bool is1821(int pA)
    {
        if (pA == 18 || pA == 21)
        {
            return true;
        }
        return false;
    }

    bool is1920(int pA)
    {
        if (pA == 19 || pA == 20)
        {
            return true;
        }
        return false;
    }

    bool is2021(int pA)
    {
        if (pA == 20 || pA == 21)
        {
            return true;
        }
        return false;
    }

    bool is1922(int pA)
    {
        if (pA == 19 || pA == 22)
        {
            return true;
        }
        return false;
    }

    bool is2023(int pA)
    {
        if (pA == 20 || pA == 23)
        {
            return true;
        }
        return false;
    }

    bool is2124(int pA)
    {
        if (pA == 21 || pA == 24)
        {
            return true;
        }
        return false;
    }

    bool is2223(int pA)
    {
        if (pA == 22 || pA == 23)
        {
            return true;
        }
        return false;
    }

    bool is2324(int pA)
    {
        if (pA == 23 || pA == 24)
        {
            return true;
        }
        return false;
    }

    bool is2225(int pA)
    {
        if (pA == 22 || pA == 25)
        {
            return true;
        }
        return false;
    }

    bool is2326(int pA)
    {
        if (pA == 23 || pA == 26)
        {
            return true;
        }
        return false;
    }

    bool is2427(int pA)
    {
        if (pA == 24 || pA == 27)
        {
            return true;
        }
        return false;
    }

    bool is2526(int pA)
    {
        if (pA == 25 || pA == 26)
        {
            return true;
        }
        return false;
    }

    bool is2627(int pA)
    {
        if (pA == 26 || pA == 27)
        {
            return true;
        }
        return false;
    }

    bool is2528(int pA)
    {
        if (pA == 25 || pA == 28)
        {
            return true;
        }
        return false;
    }

    bool is2629(int pA)
    {
        if (pA == 26 || pA == 29)
        {
            return true;
        }
        return false;
    }

    bool is2730(int pA)
    {
        if (pA == 27 || pA == 30)
        {
            return true;
        }
        return false;
    }

    bool is2829(int pA)
    {
        if (pA == 28 || pA == 29)
        {
            return true;
        }
        return false;
    }

    bool is2930(int pA)
    {
        if (pA == 29 || pA == 30)
        {
            return true;
        }
        return false;
    }

    bool is2831(int pA)
    {
        if (pA == 28 || pA == 31)
        {
            return true;
        }
        return false;
    }

    bool is2932(int pA)
    {
        if (pA == 29 || pA == 32)
        {
            return true;
        }
        return false;
    }

    bool is3033(int pA)
    {
        if (pA == 30 || pA == 33)
        {
            return true;
        }
        return false;
    }

    bool is3132(int pA)
    {
        if (pA == 31 || pA == 32)
        {
            return true;
        }
        return false;
    }

    bool is3233(int pA)
    {
        if (pA == 32 || pA == 33)
        {
            return true;
        }
        return false;
    }

    bool is3134(int pA)
    {
        if (pA == 31 || pA == 34)
        {
            return true;
        }
        return false;
    }

    bool is3235(int pA)
    {
        if (pA == 32 || pA == 35)
        {
            return true;
        }
        return false;
    }

    bool is3336(int pA)
    {
        if (pA == 33 || pA == 36)
        {
            return true;
        }
        return false;
    }

    bool is3435(int pA)
    {
        if (pA == 34 || pA == 35)
        {
            return true;
        }
        return false;
    }

    bool is3536(int pA)
    {
        if (pA == 35 || pA == 36)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Three-number lines with zero: 0-1-2 and 0-2-3, read by isRua for codes 49 and 50.
    /// </summary>
    public bool isRua1(int a)
    {
        if (a == 0 || a == 1 || a == 2)
        {
            return true;
        }
        return false;
    }

    public bool isRua2(int a)
    {
        if (a == 0 || a == 2 || a == 3)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Corner sets of four numbers; isCantoN matches corner code 111 + N - 1, so corner code 111
    /// covers 1, 2, 4 and 5.
    /// </summary>
    public bool isCanto1(int a)
    {
        if (a == 1 || a == 2 || a == 4 || a == 5)
        {
            return true;
        }
        return false;
    }
    public bool isCanto2(int a)
    {
        if (a == 2 || a == 3 || a == 5 || a == 6)
        {
            return true;
        }
        return false;
    }
    public bool isCanto3(int a)
    {
        if (a == 4 || a == 5 || a == 7 || a == 8)
        {
            return true;
        }
        return false;
    }
    public bool isCanto4(int a)
    {
        if (a == 5 || a == 8 || a == 6 || a == 9)
        {
            return true;
        }
        return false;
    }
    public bool isCanto5(int a)
    {
        if (a == 7 || a == 8 || a == 10 || a == 11)
        {
            return true;
        }
        return false;
    }
    public bool isCanto6(int a)
    {
        if (a == 8 || a == 9 || a == 11 || a == 12)
        {
            return true;
        }
        return false;
    }
    public bool isCanto7(int a)
    {
        if (a == 10 || a == 11 || a == 13 || a == 14)
        {
            return true;
        }
        return false;
    }
    public bool isCanto8(int a)
    {
        if (a == 11 || a == 12 || a == 14 || a == 15)
        {
            return true;
        }
        return false;
    }
    public bool isCanto9(int a)
    {
        if (a == 13 || a == 14 || a == 16 || a == 17)
        {
            return true;
        }
        return false;
    }
    public bool isCanto10(int a)
    {
        if (a == 14 || a == 15 || a == 17 || a == 18)
        {
            return true;
        }
        return false;
    }
    public bool isCanto11(int a)
    {
        if (a == 16 || a == 17 || a == 19 || a == 20)
        {
            return true;
        }
        return false;
    }
    public bool isCanto12(int a)
    {
        if (a == 17 || a == 18 || a == 20 || a == 21)
        {
            return true;
        }
        return false;
    }
    public bool isCanto13(int a)
    {
        if (a == 19 || a == 20 || a == 22 || a == 23)
        {
            return true;
        }
        return false;
    }
    public bool isCanto14(int a)
    {
        if (a == 20 || a == 21 || a == 23 || a == 24)
        {
            return true;
        }
        return false;
    }
    public bool isCanto15(int a)
    {
        if (a == 22 || a == 23 || a == 25 || a == 26)
        {
            return true;
        }
        return false;
    }
    public bool isCanto16(int a)
    {
        if (a == 23 || a == 24 || a == 26 || a == 27)
        {
            return true;
        }
        return false;
    }
    public bool isCanto17(int a)
    {
        if (a == 25 || a == 26 || a == 28 || a == 29)
        {
            return true;
        }
        return false;
    }
    public bool isCanto18(int a)
    {
        if (a == 26 || a == 27 || a == 29 || a == 30)
        {
            return true;
        }
        return false;
    }
    public bool isCanto19(int a)
    {
        if (a == 28 || a == 29 || a == 31 || a == 32)
        {
            return true;
        }
        return false;
    }
    public bool isCanto20(int a)
    {
        if (a == 29 || a == 30 || a == 32 || a == 33)
        {
            return true;
        }
        return false;
    }
    public bool isCanto21(int a)
    {
        if (a == 31 || a == 32 || a == 34 || a == 35)
        {
            return true;
        }
        return false;
    }
    public bool isCanto22(int a)
    {
        if (a == 32 || a == 33 || a == 35 || a == 36)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Number groups that addOrfaos1, addOrfaos2, addSetor0, addSetor8 and addJog0 place as
    /// straight bets, one addBet per entry.
    /// </summary>
    int[] fam1 = { 9, 31, 14, 20, 1 };
    int[] fam2 = { 17, 34, 6 };
    int[] fam3 = { 22, 18, 29, 7, 28, 12, 35, 3, 26, 0, 32, 15, 19, 4, 21, 2, 25 };
    int[] fam4 = { 33, 16, 24, 5, 10, 23, 8, 30, 11, 36, 13, 27 };
    int[] fam5 = { 12, 35, 3, 26, 0, 32, 15 };



    /// <summary>
    /// Item ids are the bet code padded to seven digits: number 5 is "0000005", corner code 111 is
    /// "0000111". Straight numbers use 0 to 36, outside bets 37 to 48, splits 49 to 108 and corners
    /// 111 to 132.
    /// </summary>
    bool isBeted(int nums)
    {
        string sNum = nums.ToString("0000000");
        bool exist = false;
        foreach (RouletteBet rbet in bets)
        {
            if (rbet.itemID == sNum)
            {
                exist = true;
                break;
            }
        }

        return exist;

    }

    /// <summary>
    /// Finds the open bet with the same padded code. vbet is not compared, so any bet type on the
    /// same code is returned.
    /// </summary>
    RouletteBet getBeted(int nums, RouletteBet.validBet vbet)
    {
        string sNum = nums.ToString("0000000");


        foreach (RouletteBet rbet in bets)
        {
            if (rbet.itemID == sNum)
            {
                return rbet;
            }
        }

        return null;

    }

    /// <summary>
    /// Refuses before any coroutine starts if the minimum opening would pass the table cap: tBet
    /// 998 with maxFull 5 and maxCoins 1000 shows the chip-limit message.
    /// </summary>
    public void primeiraDezena()
    {
        if (tBet + maxFull > maxCoins)
        {
            txtMsg.text = tradScr.chipLimit[soundsListRol.instance.LangID].Replace("%c", maxCoins.ToString());
            return;
        }
        StartCoroutine(addLimitedBet(37, 39, RouletteBet.validBet.primeiraDuzia, maxChance));
    }

    /// <summary>
    /// Outside bet on either cloth: itemCode is the code on cloth 1, boardCode the code on cloth 2.
    /// The only yield is at the end, so all the work runs inside the StartCoroutine call. A new bet
    /// needs credits for maxFull coins at the current value (maxFull 5 at value 25 needs 125).
    /// </summary>
    IEnumerator addLimitedBet(int itemCode, int boardCode, RouletteBet.validBet bType, int max)
    {
        bool canRun = true;
        RouletteBet b = null;
        if (cPano == 1)
        {
            b = getBeted(itemCode, bType);

            if (Creditos < maxFull * valores[cBet])
            {
                txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
                Invoke("resetMsg", 0.5f);
                canRun = false;
            }

            if (b == null && canRun)
            {
                print("A");
                b = new RouletteBet();
                b.CoinLimit = max;
                b.numero = itemCode;
                b.betType = bType;
                // With a chip smaller than the minimum, the bet is opened with maxFull single
                // coins: the first addBet adds b to bets, and each later call finds it by itemID
                // and adds one coin.
                if (valoresF[chip] < maxFull)
                {
                    for (int x = 0; x < maxFull; x++)
                    {
                        if (tBet + 1 <= maxCoins)
                        {
                            addBet(itemCode, b, 0);
                        }
                        else
                        {
                            maxLimited(b);
                        }
                    }
                    print("B");
                }
                else
                {
                    print("C ");
                    // Larger chips, and bets that already exist, go to the three-argument
                    // addLimitedBet, which applies the chip, the per-bet cap and the table cap.
                    if (Creditos >= valoresF[chip] * max)
                    {
                        addLimitedBet(itemCode, b.betType, max);
                    }
                    else
                    {
                        txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
                        Invoke("resetMsg", 0.5f);
                        enableButtons(true, 1497);
                    }

                }
            }
            else if (canRun)
            {
                print("D");
                if (Creditos >= valoresF[chip] * max)
                {
                    addLimitedBet(itemCode, b.betType, max);
                }
                else
                {
                    txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
                    Invoke("resetMsg", 0.5f);
                    enableButtons(true, 1512);
                }
            }
        }
        else
        {
            b = getBeted(boardCode, bType);

            if (Creditos < maxFull * valores[cBet])
            {
                txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
                Invoke("resetMsg", 0.5f);
                canRun = false;
            }

            if (b == null && canRun)
            {
                print("A");
                b = new RouletteBet();
                b.CoinLimit = max;
                b.numero = boardCode;
                b.betType = bType;
                if (valoresF[chip] < maxFull)
                {
                    for (int x = 0; x < maxFull; x++)
                    {
                        if (tBet + 1 <= maxCoins)
                        {
                            addBet(boardCode, b, 0);
                        }
                        else
                        {
                            maxLimited(b);
                        }
                    }
                    print("B");
                }
                else
                {
                    print("C ");
                    if (Creditos >= valoresF[chip] * max)
                    {
                        addLimitedBet(boardCode, b.betType, max);
                    }
                    else
                    {
                        txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
                        Invoke("resetMsg", 0.5f);
                        enableButtons(true, 1562);
                    }

                }
            }
            else if (canRun)
            {
                print("D");
                if (Creditos >= valoresF[chip] * max)
                {
                    addLimitedBet(boardCode, b.betType, max);
                }
                else
                {
                    txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
                    Invoke("resetMsg", 0.5f);
                    enableButtons(true, 1577);
                }
            }
        }

        yield return new WaitForEndOfFrame();

    }

    /// <summary>
    /// Restores the "place your bets" text after a short message.
    /// </summary>
    void resetMsg()
    {
        txtMsg.text = tradScr.makeBet[soundsListRol.instance.LangID];
    }
    public void segundaDezena()
    {
        if (tBet + maxFull > maxCoins)
        {
            txtMsg.text = tradScr.chipLimit[soundsListRol.instance.LangID].Replace("%c", maxCoins.ToString());
            return;
        }
        StartCoroutine(addLimitedBet(38, 40, RouletteBet.validBet.segundaDuzia, maxChance));
    }

    public void terceiraDezena()
    {
        if (tBet + maxFull > maxCoins)
        {
            txtMsg.text = tradScr.chipLimit[soundsListRol.instance.LangID].Replace("%c", maxCoins.ToString());
            return;
        }
        StartCoroutine(addLimitedBet(39, 41, RouletteBet.validBet.terceiraDuzia, maxChance));
    }

    /// <summary>
    /// Column bets use codes 40 to 42 and are only offered on cloth 1; cloth 2 shows an
    /// invalid-option text.
    /// </summary>
    public void addCol(int c)
    {
        RouletteBet b = new RouletteBet();
        b.CoinLimit = maxChance;
        if (c == 1)
        {
            b.betType = RouletteBet.validBet.coluna1;
        }
        if (c == 2)
        {
            b.betType = RouletteBet.validBet.coluna2;
        }
        if (c == 3)
        {
            b.betType = RouletteBet.validBet.coluna3;
        }
        if (cPano == 1)
        {
            StartCoroutine(addLimitedBet(39 + c, 41, b.betType, maxChance));
        }
        else
        {
            txtMsg.text = "Opção Inválida";
        }
    }

    public void  addPar()
    {
        if (tBet + maxFull > maxCoins)
        {
            txtMsg.text = tradScr.chipLimit[soundsListRol.instance.LangID].Replace("%c", maxCoins.ToString());
            return;
        }
        StartCoroutine(addLimitedBet(43, 42, RouletteBet.validBet.pares, maxChance));
    }

    public void addImpar()
    {
        if (tBet + maxFull > maxCoins)
        {
            txtMsg.text = tradScr.chipLimit[soundsListRol.instance.LangID].Replace("%c", maxCoins.ToString());
            return;
        }
        StartCoroutine(addLimitedBet(44, 43, RouletteBet.validBet.impares, maxChance));
    }

    public void addMenores()
    {
        if (tBet + maxFull > maxCoins)
        {
            txtMsg.text = tradScr.chipLimit[soundsListRol.instance.LangID].Replace("%c", maxCoins.ToString());
            return;
        }
        StartCoroutine(addLimitedBet(45, 37, RouletteBet.validBet.menores, maxChance));
    }

    public void addMaiores()
    {
        if (tBet + maxFull > maxCoins)
        {
            txtMsg.text = tradScr.chipLimit[soundsListRol.instance.LangID].Replace("%c", maxCoins.ToString());
            return;
        }
        StartCoroutine(addLimitedBet(46, 38, RouletteBet.validBet.maiores, maxChance));
    }

    public void addVermelhos()
    {
        if (tBet + maxFull > maxCoins)
        {
            txtMsg.text = tradScr.chipLimit[soundsListRol.instance.LangID].Replace("%c", maxCoins.ToString());
            return;
        }
        StartCoroutine(addLimitedBet(47, 44, RouletteBet.validBet.vermelhos, maxChance));
    }

    public void addPretos()
    {
        if (tBet + maxFull > maxCoins)
        {
            txtMsg.text = tradScr.chipLimit[soundsListRol.instance.LangID].Replace("%c", maxCoins.ToString());
            return;
        }
        StartCoroutine(addLimitedBet(48, 45, RouletteBet.validBet.pretos, maxChance));
    }

    /// <summary>
    /// Split codes start at 49, so dI 0 to 59 covers codes 49 to 108, capped at maxSemiPleno coins.
    /// </summary>
    public void addDivider(int dI)
    {
        addLimitedBet(49 + dI, RouletteBet.validBet.dividido, maxSemiPleno);
    }

    /// <summary>
    /// Codes 49 and 50 are read here as the two zero lines; the same codes are the first two splits
    /// in isSplit.
    /// </summary>
    bool isRua(int a)
    {
        if (a == 49 && isRua1(current))
        {
            return true;
        }
        if (a == 50 && isRua2(current))
        {
            return true;
        }
        return false;
    }
    
    public void addRua(int ruaI)
    {
    }

    /// <summary>
    /// Turns a split code back into its pair: offsets 0 to 35 are vertical pairs (n with n+3,
    /// starting with 0/1, 0/2, 0/3), offsets 36 to 59 are horizontal pairs in the same row. Code 53
    /// is offset 4 and pays on 2 or 5.
    /// </summary>
    bool isSplit(int nA_loc)
    {

        int nA = current;
        switch (nA_loc - 49)
        {
            case 0:
                if (is01(nA))
                {
                    return true;
                }
                break;
            case 1:
                if (is02(nA))
                {
                    return true;
                }
                break;
            case 2:
                if (is03(nA))
                {
                    return true;
                }
                break;
            case 3:
                if (is14(nA))
                {
                    return true;
                }
                break;
            case 4:
                if (is25(nA))
                {
                    return true;
                }
                break;
            case 5:
                if (is36(nA))
                {
                    return true;
                }
                break;
            case 6:
                if (is47(nA))
                {
                    return true;
                }
                break;
            case 7:
                if (is58(nA))
                {
                    return true;
                }
                break;
            case 8:
                if (is69(nA))
                {
                    return true;
                }
                break;
            case 9:
                if (is710(nA))
                {
                    return true;
                }
                break;
            case 10:
                if (is811(nA))
                {
                    return true;
                }
                break;
            case 11:
                if (is912(nA))
                {
                    return true;
                }
                break;
            case 12:
                if (is1013(nA))
                {
                    return true;
                }
                break;
            case 13:
                if (is1114(nA))
                {
                    return true;
                }
                break;
            case 14:
                if (is1215(nA))
                {
                    return true;
                }
                break;
            case 15:
                if (is1316(nA))
                {
                    return true;
                }
                break;
            case 16:
                if (is1417(nA))
                {
                    return true;
                }
                break;
            case 17:
                if (is1518(nA))
                {
                    return true;
                }
                break;
            case 18:
                if (is1619(nA))
                {
                    return true;
                }
                break;
            case 19:
                if (is1720(nA))
                {
                    return true;
                }
                break;
            case 20:
                if (is1821(nA))
                {
                    return true;
                }
                break;
            case 21:
                if (is1922(nA))
                {
                    return true;
                }
                break;
            case 22:
                if (is2023(nA))
                {
                    return true;
                }
                break;
            case 23:
                if (is2124(nA))
                {
                    return true;
                }
                break;
            case 24:
                if (is2225(nA))
                {
                    return true;
                }
                break;
            case 25:
                if (is2326(nA))
                {
                    return true;
                }
                break;
            case 26:
                if (is2427(nA))
                {
                    return true;
                }
                break;
            case 27:
                if (is2528(nA))
                {
                    return true;
                }
                break;
            case 28:
                if (is2629(nA))
                {
                    return true;
                }
                break;
            case 29:
                if (is2730(nA))
                {
                    return true;
                }
                break;
            case 30:
                if (is2831(nA))
                {
                    return true;
                }
                break;
            case 31:
                if (is2932(nA))
                {
                    return true;
                }
                break;
            case 32:
                if (is3033(nA))
                {
                    return true;
                }
                break;
            case 33:
                if (is3134(nA))
                {
                    return true;
                }
                break;
            case 34:
                if (is3235(nA))
                {
                    return true;
                }
                break;
            case 35:
                if (is3336(nA))
                {
                    return true;
                }
                break;
            case 36:
                if (is12(nA))
                {
                    return true;
                }
                break;
            case 37:
                if (is23(nA))
                {
                    return true;
                }
                break;
            case 38:
                if (is45(nA))
                {
                    return true;
                }
                break;
            case 39:
                if (is56(nA))
                {
                    return true;
                }
                break;
            case 40:
                if (is78(nA))
                {
                    return true;
                }
                break;
            case 41:
                if (is89(nA))
                {
                    return true;
                }
                break;
            case 42:
                if (is1011(nA))
                {
                    return true;
                }
                break;
            case 43:
                if (is1112(nA))
                {
                    return true;
                }
                break;
            case 44:
                if (is1314(nA))
                {
                    return true;
                }
                break;
            case 45:
                if (is1415(nA))
                {
                    return true;
                }
                break;
            case 46:
                if (is1617(nA))
                {
                    return true;
                }
                break;
            case 47:
                if (is1718(nA))
                {
                    return true;
                }
                break;
            case 48:
                if (is1920(nA))
                {
                    return true;
                }
                break;
            case 49:
                if (is2021(nA))
                {
                    return true;
                }
                break;
            case 50:
                if (is2223(nA))
                {
                    return true;
                }
                break;
            case 51:
                if (is2324(nA))
                {
                    return true;
                }
                break;
            case 52:
                if (is2526(nA))
                {
                    return true;
                }
                break;
            case 53:
                if (is2627(nA))
                {
                    return true;
                }
                break;
            case 54:
                if (is2829(nA))
                {
                    return true;
                }
                break;
            case 55:
                if (is2930(nA))
                {
                    return true;
                }
                break;
            case 56:
                if (is3132(nA))
                {
                    return true;
                }
                break;
            case 57:
                if (is3233(nA))
                {
                    return true;
                }
                break;
            case 58:
                if (is3435(nA))
                {
                    return true;
                }
                break;
            case 59:
                if (is3536(nA))
                {
                    return true;
                }
                break;
        }
        return false;
    }


    /// <summary>
    /// Corner code minus 111 gives the corner index 0 to 21, each checked against current with its
    /// isCanto helper.
    /// </summary>
    bool isCanto(int nA)
    {

        int newA = nA - 111;
        if (newA == 0 && isCanto1(current))
        {
            return true;
        }
        if (newA == 1 && isCanto2(current))
        {
            return true;
        }
        if (newA == 2 && isCanto3(current))
        {
            return true;
        }
        if (newA == 3 && isCanto4(current))
        {
            return true;
        }
        if (newA == 4 && isCanto5(current))
        {
            return true;
        }
        if (newA == 5 && isCanto6(current))
        {
            return true;
        }
        if (newA == 6 && isCanto7(current))
        {
            return true;
        }
        if (newA == 7 && isCanto8(current))
        {
            return true;
        }
        if (newA == 8 && isCanto9(current))
        {
            return true;
        }
        if (newA == 9 && isCanto10(current))
        {
            return true;
        }
        if (newA == 10 && isCanto11(current))
        {
            return true;
        }
        if (newA == 11 && isCanto12(current))
        {
            return true;
        }
        if (newA == 12 && isCanto13(current))
        {
            return true;
        }
        if (newA == 13 && isCanto14(current))
        {
            return true;
        }
        if (newA == 14 && isCanto15(current))
        {
            return true;
        }
        if (newA == 15 && isCanto16(current))
        {
            return true;
        }
        if (newA == 16 && isCanto17(current))
        {
            return true;
        }
        if (newA == 17 && isCanto18(current))
        {
            return true;
        }
        if (newA == 18 && isCanto19(current))
        {
            return true;
        }
        if (newA == 19 && isCanto20(current))
        {
            return true;
        }
        if (newA == 20 && isCanto21(current))
        {
            return true;
        }
        if (newA == 21 && isCanto22(current))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Corner codes are 111 + cI, capped at maxQuadra coins.
    /// </summary>
    public void addCanto(int cI)
    {
        addLimitedBet(111 + cI, RouletteBet.validBet.canto, maxQuadra);
    }

    /// <summary>
    /// Adds to a split, corner or outside bet within maxCoin per bet and maxCoins for the table.
    /// For a new bet whose chip fits the cap, the full chip is staked if it can be paid, otherwise
    /// as many single coins as the credits cover: with 130 credits and coin value 25 that is 5
    /// coins.
    /// </summary>
    public void addLimitedBet(int nums, RouletteBet.validBet vbet, int maxCoin)
    {
        enableButtons(false, 2110);
        RouletteBet b = getBeted(nums, vbet);
        if (b == null)
        {

            RouletteBet rb = new RouletteBet();
            rb.betType = vbet;
            rb.numero = nums;
            rb.CoinLimit = maxCoin;
            if (valoresF[chip] <= maxCoin)
            {

                if (tBet + valoresF[chip] <= maxCoins)
                {
                    print("coins " + tBet + " aps " + betMoney + " crds "+Creditos);
                    if (valoresF[chip] * valores[cBet] <= Creditos)
                    {
                        addBet(nums, rb, chip);
                    }
                    else
                    {
                        if ((Creditos / valores[cBet]) > 0)
                        {
                            print("add all cred");
                            addCoins(nums, rb, (Creditos / valores[cBet]));
                        }
                        else
                        {
                            maxCred();
                        }
                    }

                    print("chupeta");
                    print("b " + tBet);
                    
                    if (Creditos == 0)
                    {
                        maxCred();
                    }
                }
                else
                {
                    maxLimited(rb);
                }

            }
            else
            {
                // When the chip alone exceeds the per-bet cap, the cap is staked at once if
                // affordable; otherwise coins go on one by one until the credits run out.
                if ((maxCoin*valores[cBet]) <= Creditos)
                {
                    if (tBet + maxCoin <= maxCoins)
                    {
                        addCoins(nums, rb, maxCoin);
                    }
                    else
                    {
                        maxLimited(rb);
                    }
                }
                else
                {
                    for (int x = 0; x < maxCoin; x++)
                    {
                        if (valores[cBet] <= Creditos)
                        {
                            if (tBet + 1 <= maxCoins)
                            {
                                addCoins(nums, rb, 1);
                            }
                            else
                            {
                                maxLimited(rb);
                            }
                        }
                        else
                        {
                            maxCred();
                            break;
                        }

                    }
                }

                enableButtons(true, 2163);
                print("eita");
            }
        }
        else
        {
            print("apostas existe");

            // For an existing bet the full chip is tried first, then a single coin; the single
            // coin is added directly here, without a new chip object, and the bet is repriced to
            // the current coin index.
            int curC = b.coins;

            if ((curC + valoresF[chip]) <= maxCoin && tBet + valoresF[chip] < maxCoins && valoresF[chip] * valores[cBet] <= Creditos)
            {
                addBet(nums, b, chip);
                enableButtons(true, 2177);
                print("ai caramba!");
            }
            else if ((curC + valoresF[0]) <= maxCoin && tBet + 1 <= maxCoins && valoresF[0] * valores[cBet] <= Creditos)
            {
                b.betValue += valores[cBet];
                betMoney += valores[cBet];
                b.coins++;
                b.ficha.Refresh(b.coins);
                b.betIndex = cBet;
                updateTexts();
                enableButtons(true, 2194);
                tBet++;
                updateTexts();
                enableButtons(true, 2194);
                print("daqui");
                Creditos -= valores[cBet];
            }
            else if (valoresF[chip] * valores[cBet] > Creditos)
            {
                maxCred();
            }
            else
            {
                txtMsg.text = tradScr.coinLimit[soundsListRol.instance.LangID].Replace("%c", maxCoin.ToString());
                if (!isExit)
                {
                    enableButtons(true, 2206);
                }
            }
        }
    }

    /// <summary>
    /// Credit warning that clears itself after one second.
    /// </summary>
    void maxCred()
    {
        txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
        Invoke("resetMsg", 1f);
    }

    /// <summary>
    /// Repeats the last round's bets only on an empty table, switching cloth first when the history
    /// was played on the other one.
    /// </summary>
    public void repete()
    {
        if (lastHist != null)
        {
            if (bets.Count > 0)
            {
                return;
            }
            if (lastHist.apostas.Count > 0 && lastHist.pano == cPano)
            {
                betFromHist(lastHist);
            }
            else if (lastHist.apostas.Count > 0)
            {
                pans.trocaPano();
                trocaPano();
                betFromHist(lastHist);
            }
        }
    }

    /// <summary>
    /// Hides the locker after half a real-time second, clears the handle so Update can start
    /// another, and turns buttons back on unless a round is running.
    /// </summary>
    IEnumerator unlockCoroar()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        locker.SetActive(false);
        coroaInvoker = null;
        if (!isExit)
        {
            enableButtons(true, 3772);
        }
    }

    /// <summary>
    /// Tops a bet up with whatever room is left under maxCoins, as long as one more coin can be
    /// paid; at the table cap it only shows the chip-limit message.
    /// </summary>
    void maxLimited(RouletteBet br)
    {

        print("MaxLimited in " + tBet);

        int addCoin = br.coins;
        if (tBet < maxCoins)
        {
            for (int a = tBet; a < maxCoins; a++)
            {
                if ((tBet + 1) <= maxCoins && valores[cBet] <= Creditos)
                {
                    addCoin++;
                }
                else
                {
                    print("eof");
                    break;
                }
            }
            addCoins(br.numero, br, addCoin);
            print("cabe " + br.coins);

        }
        else
        {
            txtMsg.text = tradScr.chipLimit[soundsListRol.instance.LangID].Replace("%c", maxCoins.ToString());
            enableButtons(true, 3298);
        }

        print("MaxLimited out " + tBet);
    }

    /// <summary>
    /// Replays a history entry only while the ball is still and the table is empty. If it was
    /// played on the other cloth, the cloth is switched and the method calls itself. When the total
    /// fits the credits, cBet is taken from the first bet and histReplay copies the chips;
    /// otherwise histReplayEco trims the entry first.
    /// </summary>
    public void betFromHist(NumerosSorteados lastHist)
    {
       print("nknknkbnjk");
        if (roleta.ball.spinning || lastHist == null) { return; }
        if (bets.Count > 0 || lastHist.apostas.Count < 1) { return; }
        if (lastHist.pano != cPano)
        {
            pans.trocaPano();
            trocaPano();
            enableButtons(false, 0);
            betFromHist(lastHist);
            return;
        }
        int totalHist = 0;
        foreach (RouletteBet rb in lastHist.apostas)
        {
            totalHist += rb.betValue;
        }
        print("Valor das Apostas: " + totalHist);
        if (totalHist <= Creditos)
        {
            cBet = lastHist.apostas[0].betIndex;
            updateTexts();
            btActive(false);
            StartCoroutine(histReplay(lastHist));
        }
        else
        {
            StartCoroutine(histReplayEco(lastHist, totalHist));
        }
    }

    /// <summary>
    /// Trims the history entry itself until it fits: first it removes single coins from bets that
    /// have more than one, then it drops whole bets from the end. A 4-coin bet at 25 with a total
    /// of 300 and 250 credits loses two coins (300, 275, 250) and is replayed. The trimmed entry
    /// stays that way for later repeats.
    /// </summary>
    IEnumerator histReplayEco(NumerosSorteados lastHist, int totalHist)
    {
        bool failed = false;
        bool ok = false;
        print("valor " + lastHist.totalBet + " apostas " + lastHist.apostas.Count);
        if (lastHist.totalBet > 1)
        {
            foreach (RouletteBet br in lastHist.apostas)
            {
                print("Coins: " + br.coins);
                if (br.coins <= 1)
                {
                    continue;
                }

                // Both a and br.coins change on each pass, so a bet gives up about half its coins
                // at most before the next bet is tried.
                for (int a = 0; a < br.coins; a++)
                {
                    br.coins--;
                    br.betValue -= valores[br.betIndex];

                    br.ficha.Refresh(br.coins);
                    failed = true;
                    totalHist = totalHist - valores[br.betIndex];
                    lastHist.totalBet -= valores[br.betIndex];
                    if (totalHist <= Creditos)
                    {
                        ok = true;
                        print("do");
                        betFromHist(lastHist);
                        break;
                    }
                }

                if (ok)
                {
                    break;
                }
            }

            if (!ok)
            {
                // The last bet in the list is never removed here: the loop stops at the index
                // before it reaches 0.
                int cC = (lastHist.apostas.Count) - 1;
                print("try 2");
                for (int a = 0; a < (cC); a++)
                {

                    if (cC <= 0)
                    {
                        break;
                    }

                    totalHist = totalHist - (lastHist.apostas[cC].betValue);
                    lastHist.totalBet -= lastHist.apostas[cC].betValue;
                    lastHist.apostas.RemoveAt(cC);
                    if (totalHist <= Creditos)
                    {
                        ok = true;
                        betFromHist(lastHist);
                        print("found");
                        break;
                    }

                    cC--;
                }
            }
        }

        if (!ok)
        {
            maxCred();
        }

        if (!isExit)
        {
            yield return new WaitForFixedUpdate();
            enableButtons(true, 0);
        }
        else
        {
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// First builds a copy of every history bet with a fresh chip object, then charges them one per
    /// fixed update; the copies are separate from the history entry, so the history stays as it is.
    /// </summary>
    IEnumerator histReplay(NumerosSorteados lastHist)
    {
        foreach (RouletteBet rb in lastHist.apostas)
        {
            GameObject bobj = getFicha(rb.ficha.gameObject);
            chip ch = bobj.GetComponent<chip>();
            chips.Add(bobj);
            bets.Add(new RouletteBet
            {
                betType = rb.betType,
                betValue = rb.betValue,
                numero = rb.numero,
                coins = rb.coins,
                CoinLimit = rb.CoinLimit,
                ficha = ch,
                itemID = rb.itemID,
                betIndex = rb.betIndex
            });
        }

        foreach (RouletteBet rb in lastHist.apostas)
        {
            if (Creditos >= valores[rb.betIndex] * rb.coins)
            {
                // a copia ja entrou em bets no laco acima: aqui so cobra
                tBet += rb.coins;
                betMoney += rb.betValue;
                Creditos -= rb.betValue;
                updateTexts();
            }
            yield return new WaitForFixedUpdate();
        }

        if (!isExit)
        {
            yield return new WaitForFixedUpdate();
            enableButtons(true, 0);
        }
    }

    /// <summary>
    /// Makes a new chip on the same button and cloth as the history chip, with the same skin,
    /// parented and scaled like a chip placed by hand.
    /// </summary>
    GameObject getFicha(GameObject g)
    {

        chip o = g.GetComponent<chip>();
        GameObject ganp;
        if (o.pano == 1)
        {
            ganp = Instantiate(ficha1, p1.botoes[o.btNumber].transform.position, p1.botoes[o.btNumber].transform.rotation);
            ganp.transform.SetParent(fichasPano1.transform);
            ganp.transform.localScale = ficha1.transform.localScale;
        }
        else
        {
            ganp = Instantiate(ficha1, p2.botoes[o.btNumber].transform.position, p2.botoes[o.btNumber].transform.rotation);
            ganp.transform.SetParent(fichasPano2.transform);
            ganp.transform.localScale = ficha1.transform.localScale;
        }


        ganp.GetComponent<chip>().setSkin(o.index);
        ganp.GetComponent<chip>().pano = o.pano;
        ganp.SetActive(true);
        ganp.GetComponent<chip>().btNumber = o.btNumber;
        return ganp;
    }

    /// <summary>
    /// Selects the chip index into valoresF and moves the marker to that chip's slot.
    /// </summary>
    public void setChip(int val)
    {
        chip = val;
        marcaChip.position = chipPos[val].position;
    }

    /// <summary>
    /// cBet stays within 0 to 3, the range of valores.
    /// </summary>
    public void betUp()
    {
        if (cBet < 3 && isPlaying)
        {

            cBet += 1;
            updateTexts();
        }
    }

    public void betDn()
    {
        if (cBet > 0 && isPlaying)
        {

            cBet -= 1;
            updateTexts();
        }
    }

    /// <summary>
    /// Switches the active cloth and shows only the chips that belong to it; the bets stay open on
    /// both cloths.
    /// </summary>
    public void trocaPano()
    {
        if (cPano == 1)
        {
            cPano = 2;

            foreach (GameObject c in chips)
            {
                if (c.GetComponent<chip>().pano == 1)
                {
                    c.SetActive(false);
                }
                else
                {
                    c.SetActive(true);
                }
            }
        }
        else
        {
            cPano = 1;

            foreach (GameObject c in chips)
            {
                if (c.GetComponent<chip>().pano == 2)
                {
                    c.SetActive(false);
                }
                else
                {
                    c.SetActive(true);
                }

            }
        }
    }

    /// <summary>
    /// Each number gets the current chip through addBet; with coroar on, each one also sets off the
    /// split and corner cascade.
    /// </summary>
    public void addOrfaos1()
    {
        foreach (int bNum in fam1)
        {
            addBet(bNum);
        }
    }

    public void addOrfaos2()
    {
        foreach (int bNum in fam2)
        {
            addBet(bNum);
        }
    }

    public void addSetor0()
    {
        foreach (int bNum in fam3)
        {
            addBet(bNum);
        }
    }

    public void addSetor8()
    {
        foreach (int bNum in fam4)
        {
            addBet(bNum);
        }
    }

    public void addJog0()
    {
        foreach (int bNum in fam5)
        {
            addBet(bNum);
        }
    }

    /// <summary>
    /// Buttons 2, 5, 8 and 9 are switched only here; enableButtons skips those indexes.
    /// </summary>
    void btActive(bool isOn)
    {
        btns[8].interactable = isOn;
        btns[9].interactable = isOn;
        btns[5].interactable = isOn;
        btns[2].interactable = isOn;
    }

    /// <summary>
    /// Drops every open bet. Bets only reduced Creditos in memory, so reloading the credit from the
    /// database gives the stake back. Chips tagged "usado" belong to history entries and are hidden
    /// rather than destroyed.
    /// </summary>
    public void clearAll()
    {
        bets.Clear();

        foreach (GameObject c in chips)
        {


            if (c.tag == "usado")
            {
                c.SetActive(false);
            }
            else
            {
                Destroy(c);
            }
        }

        betMoney = 0;
        tBet = 0;
        chips.Clear();

        bets.Clear();
        btActive(true);
        GetDbValues();
        updateTexts();

    }

    /// <summary>
    /// Takes back the most recent bet: its betValue goes back to Creditos and its coins come off
    /// tBet, and its chip object is destroyed. An empty table also resets betMoney and turns the
    /// repeat buttons back on.
    /// </summary>
    public void backSpace()
    {
        print("Havia: " + bets.Count + " " + chips.Count);
        if (bets.Count > 0)
        {
            print("devolver: " + bets[bets.Count - 1].betValue);
            RouletteBet lastBet = bets[bets.Count - 1];
            int lastIn = chips.Count - 1;
            GameObject lastChip = chips[lastIn];
            RouletteBet b = bets[lastIn];

            chip btskin = chips[lastIn].GetComponent<chip>();
            int bval = bets[bets.Count - 1].betValue;

            betMoney -= bval;
            Creditos += bval;
            tBet -= lastBet.coins;
            Destroy(lastChip);
            Destroy(btskin);
            Destroy(lastBet.ficha);
            bets.RemoveAt(bets.Count - 1);
            chips.RemoveAt(lastIn);

            updateTexts();
        }

        if (bets.Count < 1)
        {
            btActive(true);
            betMoney = 0;
            updateTexts();
        }
        print("Sobrou: " + bets.Count + " " + chips.Count + " total: " + betMoney);
    }

    /// <summary>
    /// Doubles each bet. When twice the coins fit the per-bet cap and the table cap and the credits
    /// cover twice the value, the bet doubles in one step: 3 coins worth 75 become 6 worth 150,
    /// costing 75. Otherwise coins at the current coin value go on one at a time up to the cap
    /// while credits last.
    /// </summary>
    public void dobra()
    {
        enableButtons(false, 1);
        if (tBet == maxCoins)
        {
                txtMsg.text = tradScr.chipLimit[soundsListRol.instance.LangID].Replace("%c", maxCoins.ToString());
                if (!isExit)
                {
                    enableButtons(true, 1);
                }
            return;
        }
        if (bets.Count > 0)
        {
            foreach (RouletteBet b in bets)
            {
                int curC = b.coins;
                if ((curC * 2) <= b.CoinLimit && Creditos >= (b.betValue * 2) && tBet + curC * 2 <= maxCoins)
                {
                    betMoney += b.betValue;
                    Creditos -= b.betValue;
                    b.betValue *= 2;
                    b.coins = curC * 2;
                    tBet += curC;
                    b.ficha.Refresh(curC * 2);
                    updateTexts();
                }
                else
                if (curC < b.CoinLimit && tBet + 1 <= maxCoins)
                {
                    print(b.coins + " " + b.CoinLimit);
                    if (b.coins < b.CoinLimit && Creditos >= valores[cBet])
                    {
                        for (int x = b.coins; x < b.CoinLimit; x++)
                        {
                            if (Creditos >= valores[cBet])
                            {
                                if (tBet + 1 <= maxCoins)
                                {
                                    betMoney += valores[cBet];
                                    Creditos -= valores[cBet];
                                    b.betValue += valores[cBet];
                                    b.coins++;
                                    b.ficha.Refresh(b.coins);
                                    tBet++;
                                }
                                else
                                {
                                    maxLimited(b);
                                }
                                
                            }
                            else
                            {
                                maxCred();
                                b.ficha.Refresh(b.coins);
                                updateTexts();
                                break;
                            }

                        }

                        updateTexts();
                    }
                    else if(Creditos < valores[cBet])
                    {
                        maxCred();
                    }
                }
                else
                {
                    txtMsg.text = tradScr.coinLimit[soundsListRol.instance.LangID].Replace("%c", b.CoinLimit.ToString());
                }
            }
        }
        else
        {
            print("not btes");
        }


        if (!isExit)
        {
            enableButtons(true, 1);
        }
    }

    /// <summary>
    /// Maps a coin count to a chip index: below 5 gives 0, 5 to 9 gives 1, 10 to 24 gives 2, 25 to
    /// 49 gives 3, 50 to 98 gives 4, and anything else gives 5; 30 coins give 3.
    /// </summary>
    int getChip(int vch)
    {
        if (vch < 5)
        {
            return 0;
        }

        if (vch > 4 && vch < 10)
        {
            return 1;
        }

        if (vch > 9 && vch < 25)
        {
            return 2;
        }

        if (vch > 24 && vch < 50)
        {
            return 3;
        }

        if (vch > 49 && vch < 99)
        {
            return 4;
        }

        return 5;
    }

    /// <summary>
    /// Coroar cascade: for a straight number, places every split and corner that touches it. For 1
    /// that is split offsets 0 (0/1), 36 (1/2) and 3 (1/4) and corner 0 (1, 2, 4, 5).
    /// </summary>
    void achouNum(int num)
    {
        if (num == 0)
        {
            addDivider(0);
            addDivider(1);
            addDivider(2);
        }

        if (num == 1)
        {
            addDivider(0);
            addDivider(36);
            addDivider(3);
            addCanto(0);
        }

        if (num == 2)
        {
            addDivider(36);
            addDivider(1);
            addCanto(0);
            addDivider(4);
            addDivider(37);
            addCanto(1);
        }

        if (num == 3)
        {
            addDivider(2);
            addDivider(37);
            addCanto(1);
            addDivider(5);
        }

        if (num == 4)
        {
            addDivider(6);
            addCanto(2);
            addDivider(38);
            addCanto(0);
            addDivider(3);
        }

        if (num == 5)
        {
            addCanto(3);
            addDivider(39);
            addCanto(1);
            addDivider(4);
            addCanto(0);
            addDivider(38);
            addCanto(2);
            addDivider(7);
        }

        if (num == 6)
        {
            addDivider(8);
            addCanto(3);
            addDivider(39);
            addCanto(1);
            addDivider(5);
        }

        if (num == 7)
        {
            addDivider(6);
            addCanto(2);
            addDivider(40);
            addCanto(4);
            addDivider(9);
        }

        if (num == 8)
        {
            addCanto(2);
            addDivider(7);
            addCanto(3);
            addDivider(41);
            addCanto(5);
            addDivider(10);
            addCanto(4);
            addDivider(40);
        }

        if (num == 9)
        {
            addDivider(8);
            addCanto(3);
            addDivider(41);
            addCanto(5);
            addDivider(11);
        }

        if (num == 10)
        {
            addDivider(9);
            addCanto(4);
            addDivider(42);
            addCanto(6);
            addDivider(12);
        }

        if (num == 11)
        {
            addCanto(4);
            addDivider(10);
            addCanto(5);
            addDivider(43);
            addCanto(7);
            addDivider(13);
            addCanto(6);
            addDivider(42);
        }

        if (num == 12)
        {
            addDivider(11);
            addCanto(5);
            addDivider(43);
            addCanto(7);
            addDivider(14);
        }
        if (num == 13)
        {
            addDivider(12);
            addCanto(6);
            addDivider(44);
            addCanto(8);
            addDivider(15);
        }
        if (num == 14)
        {
            addCanto(6);
            addDivider(13);
            addCanto(7);
            addDivider(45);
            addCanto(9);
            addDivider(16);
            addCanto(8);
            addDivider(44);
        }
        if (num == 15)
        {
            addDivider(17);
            addCanto(9);
            addDivider(45);
            addCanto(7);
            addDivider(14);
        }
        if (num == 16)
        {
            addDivider(15);
            addCanto(8);
            addDivider(46);
            addCanto(10);
            addDivider(18);
        }
        if (num == 17)
        {
            addCanto(8);
            addDivider(16);
            addCanto(9);
            addDivider(47);
            addCanto(11);
            addDivider(19);
            addCanto(10);
            addDivider(46);
        }
        if (num == 18)
        {
            addDivider(17);
            addCanto(9);
            addDivider(47);
            addCanto(11);
            addDivider(20);
        }
        if (num == 19)
        {
            addDivider(18);
            addCanto(10);
            addDivider(48);
            addCanto(12);
            addDivider(21);
        }
        if (num == 20)
        {
            addCanto(10);
            addDivider(19);
            addCanto(11);
            addDivider(49);
            addCanto(13);
            addDivider(22);
            addCanto(12);
            addDivider(48);
        }
        if (num == 21)
        {
            addDivider(20);
            addCanto(11);
            addDivider(49);
            addCanto(13);
            addDivider(23);
        }
        if (num == 22)
        {
            addDivider(21);
            addCanto(12);
            addDivider(50);
            addCanto(14);
            addDivider(24);
        }
        if (num == 23)
        {
            addCanto(12);
            addDivider(22);
            addCanto(13);
            addDivider(51);
            addCanto(15);
            addDivider(25);
            addCanto(14);
            addDivider(50);
        }
        if (num == 24)
        {
            addDivider(23);
            addCanto(13);
            addDivider(51);
            addCanto(15);
            addDivider(26);
        }
        if (num == 25)
        {
            addDivider(24);
            addCanto(14);
            addDivider(52);
            addCanto(16);
            addDivider(27);
        }
        if (num == 26)
        {
            addCanto(14);
            addDivider(25);
            addCanto(15);
            addDivider(53);
            addCanto(17);
            addDivider(28);
            addCanto(16);
            addDivider(52);
        }
        if (num == 27)
        {
            addDivider(26);
            addCanto(15);
            addDivider(53);
            addCanto(17);
            addDivider(29);
        }
        if (num == 28)
        {
            addDivider(27);
            addCanto(16);
            addDivider(54);
            addCanto(18);
            addDivider(30);
        }

        if (num == 29)
        {
            addCanto(16);
            addDivider(28);
            addCanto(17);
            addDivider(55);
            addCanto(19);
            addDivider(31);
            addCanto(18);
            addDivider(54);
        }
        if (num == 30)
        {
            addDivider(29);
            addCanto(17);
            addDivider(55);
            addCanto(19);
            addDivider(32);
        }
        if (num == 31)
        {
            addDivider(30);
            addCanto(18);
            addDivider(56);
            addCanto(20);
            addDivider(33);
        }

        if (num == 32)
        {
            addCanto(18);
            addDivider(31);
            addCanto(19);
            addDivider(57);
            addCanto(21);
            addDivider(34);
            addCanto(20);
            addDivider(56);
        }

        if (num == 33)
        {
            addDivider(32);
            addCanto(19);
            addDivider(57);
            addCanto(21);
            addDivider(35);
        }
        if (num == 34)
        {
            addDivider(33);
            addCanto(20);
            addDivider(58);
        }

        if (num == 35)
        {
            addDivider(58);
            addCanto(20);
            addDivider(34);
            addCanto(21);
            addDivider(59);

        }

        if (num == 36)
        {
            addDivider(59);
            addCanto(21);
            addDivider(35);
        }

    }

    /// <summary>
    /// Coroar is turned off first, so the 37 straight bets do not each set off the cascade.
    /// </summary>
    public void addPLenos()
    {
       
        coroar.isOn = false;
        for (int x=0; x < 37; x++)
        {
            addBet(x);
        }
    }

    /// <summary>
    /// Straight bet capped at maxPleno coins. A new bet takes the full chip if credits and the
    /// table cap allow; with too little credit it takes as many single coins as can be paid, and
    /// when the chip is bigger than the cap it takes the cap.
    /// </summary>
    public void addBet(int nums)
    {
        enableButtons(false, 3137);
        RouletteBet b = getBeted(nums, RouletteBet.validBet.numeroNormal);

        if (b == null)
        {
            RouletteBet rb = new RouletteBet();
            rb.betType = RouletteBet.validBet.numeroNormal;
            rb.numero = nums;
            rb.CoinLimit = maxPleno;
            if (valoresF[chip] <= maxPleno)
            {
                if (Creditos >= (valoresF[chip]*valores[cBet]))
                {
                    if(tBet+ valoresF[chip] <= maxCoins)
                    {
                        addBet(nums, rb, chip);
                    }
                    else
                    {
                        maxLimited(rb);
                    }
                }
                else if((Creditos/ valores[cBet]) > 0)
                {
                    int nBs = (Creditos / valores[cBet]);
                    addCoins(nums, rb, nBs);
                }
                else
                {
                    txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
                    Invoke("resetMsg", 0.5f);
                    enableButtons(true, 3160);
                }

            }
            else
            {
                if (Creditos >= (maxPleno * valores[cBet]))
                {
                    if (tBet+ maxPleno <= maxCoins)
                    {
                        addCoins(nums, rb, maxPleno);
                    }
                    else
                    {
                        maxLimited(rb);
                    }
                }
                else
                {

                    txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
                    Invoke("resetMsg", 0.5f);
                    enableButtons(true, 3184);
                }
            }
        }
        else
        {
            print("apostas existe");
            int curC = b.coins;

            if ((curC + valoresF[chip]) <= maxPleno )
            {
                if (Creditos >= valoresF[chip]*(valores[cBet]))
                {
                    if (tBet + valoresF[chip] <= maxCoins)
                    {
                        addBet(nums, b, chip);
                    }
                    else
                    {
                        maxLimited(b);
                    }
                }
                else
                {
                    txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
                    Invoke("resetMsg", 0.5f);
                    enableButtons(true, 3213);
                }

            }
            else if (((curC + valoresF[0] <= maxPleno)))
            {
                if (((maxPleno - curC) * valores[cBet]) <= Creditos)
                {
                    if (tBet - curC + maxPleno <= maxCoins)
                    {
                        tBet -= (b.coins);
                        b.coins = maxPleno;
                        betMoney -= (b.betValue);
                        Creditos += (b.betValue);
                        b.betValue = (maxPleno * valores[cBet]);
                        betMoney += (maxPleno * valores[cBet]);
                        Creditos -= (maxPleno * valores[cBet]);
                        b.ficha.Refresh(maxPleno);
                        b.betIndex = cBet;
                        tBet += maxPleno;
                    }
                    else
                    {
                        maxLimited(b);
                    }
                    updateTexts();
                }
                else
                {

                    txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
                    Invoke("resetMsg", 0.5f);
                }
                enableButtons(true, 3242);
                print("CRazzzz " + b.betValue + " ");
            }
            else
            {
                txtMsg.text = tradScr.coinLimit[soundsListRol.instance.LangID].Replace("%c", maxPleno.ToString());
                if (!isExit)
                {
                    enableButtons(true, 3251);
                }
            }
        }

        // After the bet, coroar on cloth 1 locks input, adds the neighbouring bets, and starts the
        // unlock; unlockCoroar runs outside the cascade, so the locker stays up for half a second.
        if (coroar.isOn && (cPano == 1) && tBet + 1 <= maxCoins)
        {
            enableButtons(false, 3259);
            locker.SetActive(true);
            achouNum(nums);
            coroaInvoker = StartCoroutine(unlockCoroar());
        }
    }

    Vector3 buttonPos(int nums)
    {
        if (cPano == 1)
        {
            return p1.botoes[nums].transform.position;
        }
        return p2.botoes[nums].transform.position;
    }

    /// <summary>
    /// Creates a chip on the active cloth at the button for nums, registers it with the cloth's
    /// fichas1 and in chips. Only addBet passes withInitPos true, which stores the button position
    /// in initPos.
    /// </summary>
    GameObject placeChip(int nums, int skin, bool withInitPos)
    {
        pano1 pano = cPano == 1 ? p1 : p2;
        GameObject fichas = cPano == 1 ? fichasPano1 : fichasPano2;
        GameObject newChip = Instantiate(ficha1, pano.botoes[nums].transform.position, pano.botoes[nums].transform.rotation);
        chip ch = newChip.GetComponent<chip>();
        if (withInitPos)
        {
            ch.initPos = pano.botoes[nums].transform.position;
        }
        ch.setSkin(skin);
        ch.pano = cPano == 1 ? 1 : 2;
        newChip.transform.SetParent(fichas.transform);
        newChip.transform.localScale = ficha1.transform.localScale;
        fichas.GetComponent<fichas1>().addFicha(skin, nums);
        newChip.SetActive(true);
        ch.btNumber = nums;
        chips.Add(newChip);
        return newChip;
    }

    /// <summary>
    /// Places a saved bet exactly as stored when a round is restored: the saved coin count and
    /// betValue are kept, and credits are debited at the current coin value times the coin count.
    /// The table cap is not checked on this path.
    /// </summary>
    void FixedCoin(int nums, RouletteBet b, int coins)
    {
        print("FixedC");
        string sNum = nums.ToString("0000000");
        enableButtons(false, 3310);
        if (valores[cBet] * coins > Creditos)
        {
            txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
            if (!isExit)
            {
                enableButtons(true, 3317);
            }
            Invoke("resetMsg", 0.5f);
            return;
        }
        btActive(false);
        enableButtons(false, 3325);
        GameObject newChip = placeChip(nums, 0, false);
        tBet += coins;
        b.betIndex = cBet;
        b.numero = nums;
        b.itemID = sNum;
        b.ficha = newChip.GetComponent<chip>();
        bets.Add(b);
        b.ficha.Refresh(coins);
        newChip.transform.position = buttonPos(nums);
        enableButtons(true, 3377);
        betMoney += valores[cBet] * coins;
        Creditos -= valores[cBet] * coins;
        updateTexts();
    }

    /// <summary>
    /// Adds coins to b with a new chip object each time and points b.ficha at it; the Contains
    /// check keeps b in bets only once. It does nothing when the coins would pass maxCoins, and
    /// only shows a message when the credits are too low.
    /// </summary>
    void addCoins(int nums, RouletteBet b, int coins)
    {
        print("FixedA");
        if (tBet + coins > maxCoins)
        {
            print("from a");
            return;
        }
        string sNum = nums.ToString("0000000");
        enableButtons(false, 3391);
        if (valores[cBet] * coins > Creditos)
        {
            txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
            if (!isExit)
            {
                enableButtons(true, 3398);
            }
            Invoke("resetMsg", 0.5f);
            return;
        }
        btActive(false);
        enableButtons(false, 3406);
        GameObject newChip = placeChip(nums, 0, false);
        tBet += coins;
        b.coins += coins;
        b.betValue += valores[cBet] * coins;
        b.betIndex = cBet;
        b.numero = nums;
        b.itemID = sNum;
        b.ficha = newChip.GetComponent<chip>();
        if (!bets.Contains(b)) bets.Add(b);
        b.ficha.Refresh(b.coins);
        newChip.transform.position = buttonPos(nums);
        enableButtons(true, 3458);
        betMoney += valores[cBet] * coins;
        Creditos -= valores[cBet] * coins;
        updateTexts();
    }

    /// <summary>
    /// Adds one chip of index cIndex, costing valores[cBet] * valoresF[cIndex] (cBet 0 with cIndex
    /// 3 costs 250). If an open bet has the same padded code, that bet grows and b is left alone;
    /// otherwise b is filled in, given a new chip and added.
    /// </summary>
    void addBet(int nums, RouletteBet b, int cIndex)
    {
        print("Fixed");
        if (tBet + valoresF[cIndex] > maxCoins)
        {
            print("from fixed");
            return;
        }
        string sNum = nums.ToString("0000000");
        bool found = false;
        enableButtons(false, 3473);
        if (valores[cBet] * valoresF[cIndex] > Creditos)
        {
            print(betMoney + " : " + (valores[cBet] * valoresF[cIndex]) + ": " + Creditos);
            txtMsg.text = tradScr.noCredit[soundsListRol.instance.LangID];
            if (!isExit)
            {
                enableButtons(true, 3484);
            }
            Invoke("resetMsg", 0.5f);
            return;
        }
        btActive(false);
        foreach (RouletteBet rbet in bets)
        {
            if (rbet.itemID == sNum)
            {
                tBet += valoresF[cIndex];
                rbet.coins += valoresF[cIndex];
                rbet.betValue += valores[cBet] * valoresF[cIndex];
                rbet.ficha.UpdateValue(cIndex);
                rbet.betIndex = cBet;
                found = true;
                break;
            }
        }
        if (!found)
        {
            GameObject newChip = placeChip(nums, cIndex, true);
            tBet += valoresF[cIndex];
            b.coins = valoresF[cIndex];
            b.betValue = valores[cBet] * valoresF[cIndex];
            b.betIndex = cBet;
            b.numero = nums;
            b.itemID = sNum;
            b.ficha = newChip.GetComponent<chip>();
            bets.Add(b);
            newChip.transform.position = buttonPos(nums);
        }
        enableButtons(true, 3562);
        betMoney += valores[cBet] * valoresF[cIndex];
        Creditos -= valores[cBet] * valoresF[cIndex];
        updateTexts();
    }

    public void Joga()
    {
    }

    /// <summary>
    /// Replays a round whose number is already known. The stake is saved to "rllc" and written to
    /// the database (IncreaseApostado, then the credit) before the spin.
    /// </summary>
    public void doReplay(int roundNum)
    {
        current = roundNum;
        enableButtons(false, 3579);
        goRun = true;
        isExit = true;
        PlayerPrefs.SetInt("rllc", betMoney);
        PlayerPrefs.Save();
        db.IncreaseApostado(betMoney);
        SetDbValues();
        updateTexts();
        StartCoroutine(doReplayS(roundNum));
        txtMsg.text = tradScr.goodLuck[soundsListRol.instance.LangID];
        replayMsg.SetActive(true);
        scrWait.SetActive(false);
    }

    /// <summary>
    /// Waits 5 seconds, then checks every 5 seconds for the pendulum animation, spins to spinN,
    /// polls the ball every 10 ms, then logs history and scores the round.
    /// </summary>
    IEnumerator doReplayS(int spinN)
    {
        enableButtons(false, 3597);
        pendulos.showPendulos(true);
        Drawer.SetActive(false);
        yield return new WaitForSeconds(5.0f);
        while (true)
        {
            if (pendulos.animFinish)
            {
                Drawer.SetActive(handSort);
                roleta.EndNum = spinN;
                roleta.Spin();
                updateTexts();
                break;
            }
            else
            {
                yield return new WaitForSeconds(5.0f);
            }
        }

        while (true)
        {
            if (roleta.ball.spinning)
            {
                yield return new WaitForSeconds(0.01f);
            }
            else
            {
                rankNumber(current);
                GameObject hlog = numerosSorteados.addItem(numeroSorteado);
                hlog.GetComponent<NumerosSorteados>().setNum(current);
                hlog.GetComponent<NumerosSorteados>().addHist(bets);
                // Chips move into the history entry and are tagged "usado", so clearAll later
                // hides them instead of destroying them, and repete can copy them.
                foreach (GameObject go in chips)
                {
                    hlog.GetComponent<NumerosSorteados>().chips.Add(go);

                    go.tag = "usado";
                    go.SetActive(false);
                }
                chips.Clear();
                lastHist = hlog.GetComponent<NumerosSorteados>();
                lastHist.pano = cPano;
                print("Fichar no hist: " + hlog.GetComponent<NumerosSorteados>().chips.Count);
                hist.gameObject.SetActive(false);
                StartCoroutine(resetPan());
                checkResult();
                break;
            }
        }
    }

    /// <summary>
    /// Normal round start: current must hold the drawn number before doSort runs, because the
    /// result checks read it.
    /// </summary>
    public void Sortea(int c)
    {
        current = c;
        StartCoroutine(doSort(c));
        txtMsg.text = tradScr.goodLuck[soundsListRol.instance.LangID];
    }

    /// <summary>
    /// Betting closes: the stake is saved to "rllc" and the database before any spin.
    /// </summary>
    public void not5sec()
    {
        txtMsg.text = tradScr.noBets[soundsListRol.instance.LangID];
        enableButtons(false, 3660);
        goRun = true;
        soundsListRol.instance.playEndBet();
        isExit = true;
        PlayerPrefs.SetInt("rllc", betMoney);
        PlayerPrefs.Save();
        db.IncreaseApostado(betMoney);
        SetDbValues();
        updateTexts();
    }

    public void toggleDrawer()
    {
        Drawer.SetActive(!Drawer.activeInHierarchy);
    }

    /// <summary>
    /// Waits for the countdown (checked every half second), then the pendulum animation, spins,
    /// announces the number, pauses 3 seconds and records history before scoring. Bets on the table
    /// also reset the idle counter.
    /// </summary>
    IEnumerator doSort(int saNum)
    {
        enableButtons(false, 3683);
        if (bets.Count > 0)
        {
            clockWait = 0;
        }
        tmr.StartImer();
        while (true)
        {
            if (tmr.timerEnd)
            {
                pendulos.showPendulos(true);
                Drawer.SetActive(false);
                yield return new WaitForSeconds(5.0f);
                while (true)
                {
                    if (pendulos.animFinish)
                    {
                        Drawer.SetActive(handSort);
                        roleta.EndNum = saNum;
                        roleta.Spin();
                        updateTexts();
                        break;
                    }
                    else
                    {
                        yield return new WaitForSeconds(5.0f);
                    }
                }

                while (true)
                {
                    if (roleta.ball.spinning)
                    {
                        yield return new WaitForSeconds(0.01f);
                    }
                    else
                    {
                        soundsListRol.instance.playNum(saNum);
                        yield return new WaitForSeconds(3.0f);
                        Drawer.SetActive(false);
                        rankNumber(current);
                        GameObject hlog = numerosSorteados.addItem(numeroSorteado);
                        hlog.GetComponent<NumerosSorteados>().setNum(current);
                        hlog.GetComponent<NumerosSorteados>().addHist(bets);
                        foreach (GameObject go in chips)
                        {
                            hlog.GetComponent<NumerosSorteados>().chips.Add(go);
                            go.tag = "usado";
                            go.SetActive(false);
                        }
                        chips.Clear();
                        lastHist = hlog.GetComponent<NumerosSorteados>();
                        lastHist.pano = cPano;
                        hist.gameObject.SetActive(false);
                        StartCoroutine(resetPan());
                        checkResult();
                        break;
                    }
                }
                break;

            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame so the new history item is laid out before the strip is shown
    /// again and scrolled back to position 0.
    /// </summary>
    IEnumerator resetPan()
    {
        yield return new WaitForEndOfFrame();
        hist.gameObject.SetActive(true);
        hist.horizontalNormalizedPosition = 0;
    }

    void disableAll()
    {
        chip[] fics = FindObjectsOfType<chip>();
        if (fics.Length > 0)
        {
            for (int i = 0; i < fics.Length; i++)
            {
                fics[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Scores the round. Payouts are multiples of betValue added to Ganho after the stake was
    /// already debited: straight 30, split 15, corner 7, dozen and column 3, color, half and parity
    /// 2. A straight bet of 10 on the drawn number adds 300.
    /// </summary>
    void checkResult()
    {
        disableAll();
        int[] pendPrizes = new int[5];
        bool pendWin = false;
        // A drawn number on an active pendulum marks the history entry and plays the effect even
        // without a bet on it.
        for (int x = 0; x < 5; x++)
        {
            if (current == PenNum[x] && mytimer.pendOn[x])
            {
                lastHist.setToPendulo();
                soundsListRol.instance.playBoom();
            }
        }
        int sorted = current;
        if (cPano == 1)
        {
            p1.selectButton(sorted, true);
        }
        else
        {
            p2.selectButton(sorted, true);
        }
        foreach (RouletteBet rb in bets)
        {
            for (int x = 0; x < 5; x++)
            {
                // A straight bet on an active pendulum number pays PenPrize[x] times its value
                // instead of 30, and moves the coin effect to that pendulum.
                if (rb.betType == RouletteBet.validBet.numeroNormal && rb.numero == current && rb.numero == PenNum[x] && mytimer.pendOn[x])
                {
                    Ganho += rb.betValue * PenPrize[x];
                    pendPrizes[x] = rb.betValue * PenPrize[x];
                    lastHist.setToPendulo();
                    moedas.transform.position = pendulos.smallNum[x].transform.position;
                    moedas.SetActive(true);
                    pendWin = true;
                }
            }

            if (rb.betType == RouletteBet.validBet.numeroNormal && rb.numero == current && !pendWin)
            {
                Ganho += rb.betValue * 30;
            }
            else if (rb.betType == RouletteBet.validBet.dividido && isSplit(rb.numero))
            {
                Ganho += rb.betValue * 15;
            }
            else if (rb.betType == RouletteBet.validBet.canto && isCanto(rb.numero))
            {
                Ganho += rb.betValue * 7;
            }
            else if (rb.betType == RouletteBet.validBet.primeiraDuzia && is1d(sorted))
            {
                Ganho += rb.betValue * 3;
            }
            else if (rb.betType == RouletteBet.validBet.segundaDuzia && is2d(sorted))
            {
                Ganho += rb.betValue * 3;
            }
            else if (rb.betType == RouletteBet.validBet.terceiraDuzia && is3d(sorted))
            {
                Ganho += rb.betValue * 3;
            }
            else if (rb.betType == RouletteBet.validBet.coluna1 && isColuna1(sorted))
            {
                Ganho += rb.betValue * 3;
            }
            else if (rb.betType == RouletteBet.validBet.coluna2 && isColuna2(sorted))
            {
                Ganho += rb.betValue * 3;
            }
            else if (rb.betType == RouletteBet.validBet.coluna3 && isColuna3(sorted))
            {
                Ganho += rb.betValue * 3;
            }
            else if (rb.betType == RouletteBet.validBet.pretos && isPreto(sorted))
            {
                Ganho += rb.betValue * 2;
            }
            else if (rb.betType == RouletteBet.validBet.vermelhos && isVermelho(sorted))
            {
                Ganho += rb.betValue * 2;
            }
            else if (rb.betType == RouletteBet.validBet.menores && isMenor(sorted))
            {
                Ganho += rb.betValue * 2;
            }
            else if (rb.betType == RouletteBet.validBet.maiores && isMaior(sorted))
            {
                Ganho += rb.betValue * 2;
            }
            else if (rb.betType == RouletteBet.validBet.impares && isImpar(sorted))
            {
                Ganho += rb.betValue * 2;
            }
            else if (rb.betType == RouletteBet.validBet.pares && isPar(sorted))
            {
                Ganho += rb.betValue * 2;
            }
        }
        if (bets.Count > 0)
        {
            tLog.betLogToLog(Creditos, Creditos, Ganho, valores[cBet], pendPrizes, mytimer.pendOn, PenPrize, PenNum, sorted, cPano, bets);
        }
        updateTexts();
        bets.Clear();
        // "rllc" keeps the stake plus prize while a prize is pending, or 0 when nothing was won;
        // payPrize sets it to 0 after paying.
        if (Ganho == 0)
        {
            PlayerPrefs.SetInt("rllc", 0);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt("rllc", betMoney + Ganho);
            PlayerPrefs.Save();
        }
        betMoney = 0;
        // Clears the saved round so a restart does not replay bets that have just been settled.
        PlayerPrefs.SetString("CurRound", "no_round");
        PlayerPrefs.SetString("CurBet", "no_bet");
        PlayerPrefs.SetInt("betPano", cPano);
        PlayerPrefs.Save();
        if (Ganho > 0)
        {
            clockWait = 0;
        }
        StartCoroutine(payPrize());
        Invoke("Unsell", 5f);
    }

    void Unsell()
    {
        p1.selectButton(0, false);
    }

    /// <summary>
    /// Writes the final credit and the prize to the database first, then counts Ganho into Creditos
    /// in steps of Ganho / 100 every 30 ms (the whole prize when under 100). With 255 the step is
    /// 2, the loop overshoots by 1, and Creditos is set to the exact final value afterwards.
    /// </summary>
    IEnumerator payPrize()
    {
        if (Ganho > 0)
        {
            string msgPago = tradScr.getPago() + txtGanho.text;
            int step = Ganho / 100;
            int finalCred = Creditos + Ganho;
            db.SetCredito(finalCred);
            db.IncreasePremiado(Ganho);
            txtMsg.text = tradScr.paying[soundsListRol.instance.LangID];
            if (step < 1)
            {
                step = Ganho;
            }
            while (Ganho > 0)
            {
                Ganho -= step;
                Creditos += step;
                updateTexts();
                yield return new WaitForSeconds(0.03f);
            }
            PlayerPrefs.SetInt("rllc", 0);
            PlayerPrefs.Save();
            Ganho = 0;
            Creditos = finalCred;
            betMoney = 0;
            updateTexts();
            txtMsg.text = msgPago;
            for (int x = 0; x < 6; x++)
            {
                txtMsg.enabled = !txtMsg.enabled;
                yield return new WaitForSeconds(0.2f);
            }
            txtMsg.enabled = true;
            yield return new WaitForSeconds(2f);
            txtMsg.text = tradScr.makeBet[soundsListRol.instance.LangID];
            clockWait = 0;
        }
        if (replayMsg.activeInHierarchy)
        {
            tBet = 0;
        }
        // doNormal restarts polling and the timer; buttons only come back once the timer reports a
        // drawn number.
        doNormal();
        replayMsg.SetActive(false);
        while (!mytimer.haveSort)
        {
            yield return new WaitForEndOfFrame();
        }
        baSort = false;
        enableButtons(true, 3972);
        btActive(true);
        txtMsg.text = tradScr.makeBet[soundsListRol.instance.LangID];
        tBet = 0;
        pendulos.showPendulos(false);
        goRun = false;
        isExit = false;
        capJogar.text = "CONFIRMAR APOSTAS";
        moedas.SetActive(false);
        updateTexts();
    }

    /// <summary>
    /// Turns every button on or off except indexes 2, 5, 8 and 9, which btActive handles, and also
    /// switches both cloths and the coroar toggle.
    /// </summary>
    public void enableButtons(bool isOn, int origin)
    {
        int acB = 0;
        foreach (Button b in btns)
        {
            if (acB == 8 || acB == 9 | acB == 5 || acB == 2) { acB++; continue; }
            b.interactable = isOn;
            acB++;
        }
        p1.disableAll(isOn);
        p2.disableAll(isOn);
        coroar.interactable = isOn;
    }

    /// <summary>
    /// Ignored during a round; with bets open the first press clears them, and single-game builds
    /// never leave the table.
    /// </summary>
    public void onMenu()
    {
        if (isExit)
        {
            return;
        }
        if(bets.Count > 0)
        {
            clearAll();
            return;
        }
        if(SingleGameCfg.isSingleGame) {
            return;
        }
        SceneUtils.LoadGameMenu(false);
    }

    /// <summary>
    /// The credit text is Creditos divided by the coin value with integer division, so 1010 credits
    /// at value 25 show 40.
    /// </summary>
    public void updateTexts()
    {
        txtDinheiro.text = getMoney(Creditos);
        txtCreditos.text = (Creditos / valores[cBet]).ToString(); ;
        txtGanho.text = getMoney(Ganho);
        txtVBet.text = getMoney(betMoney);
        txtAposta.text = getMoney(valores[cBet]).Replace("R$ ", string.Empty); ;
        txtAcumulado.text = string.Format("{0:C}", Acumulado).Replace("$", string.Empty); ;

    }

    /// <summary>
    /// Chooses the culture from idPais: 33 pt-BR, 188 es-PY, 47 es-CL, 69 en-US, and pt-BR for any
    /// other id.
    /// </summary>
    void getCurrencyData()
    {
        if (idPais == 33)
        {
            culture = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        else
        if (idPais == 188)
        {
            culture = CultureInfo.CreateSpecificCulture("es-PY");
        }
        else
        if (idPais == 47)
        {
            culture = CultureInfo.CreateSpecificCulture("es-CL");
        }
        else
        if (idPais == 69)
        {
            culture = CultureInfo.CreateSpecificCulture("en-US");
        }
        else
        {
            culture = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        updateTexts();
    }

    /// <summary>
    /// Countries 188 and 47 show the value times 10, every other country shows it divided by 100:
    /// 250 is "R$ 2,50" under pt-BR.
    /// </summary>
    string getMoney(int val)
    {
        if (idPais == 188 || idPais == 47)
        {
            return ((double)(val * 10f)).ToString("C", culture);
        }
        return ((double)(val / 100f)).ToString("C", culture);
    }

    /// <summary>
    /// Removes this object's handlers from the singleton events so they stop calling into the
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        if (LockCheck.instance != null)
        {
            LockCheck.instance.onPay -= OnPayLockNoPay;
        }
        if (GlobalDatabase.Instance != null)
        {
            GlobalDatabase.Instance.OnCreditsUpdate -= DoTheCredits;
        }
        if (PixManager.instance != null)
        {
            PixManager.instance.onPix -= OnPix;
        }
    }

    /// <summary>
    /// Stores the in-memory balance, which already has the round's stake taken off.
    /// </summary>
    public void SetDbValues()
    {
        db.SetCredito(Creditos);
    }

    public void GetDbValues()
    {
        db.GetAdmin();
        Creditos = db.GetCredito();
    }

    /// <summary>
    /// After LockCheck pays out, the balance is read back from the database.
    /// </summary>
    void OnPayLockNoPay()
    {
        GetDbValues();
        updateTexts();
    }

    /// <summary>
    /// Runs only for the toggle that was switched on; the first two toggles choose 0 and 1,
    /// anything else chooses 2. The choice is saved and pushed to the sound list, the translations
    /// and curLang.
    /// </summary>
    public void InitLang(bool isOn)
    {
        if (isOn)
        {
            if (tLang[0].isOn)
            {
                soundsListRol.instance.LangID = 0;
            }
            else if (tLang[1].isOn)
            {
                soundsListRol.instance.LangID = 1;
            }
            else
            {
                soundsListRol.instance.LangID = 2;
            }
            PlayerPrefs.SetInt("rolang", soundsListRol.instance.LangID);
            Idioma.SetLanguage(soundsListRol.instance.LangID);
            tradScr.UpLang(soundsListRol.instance.LangID);
            txtMsg.text = tradScr.makeBet[soundsListRol.instance.LangID];
            curLang = soundsListRol.instance.LangID;
        }
    }

    /// <summary>
    /// Sets up display, currency, lock and database, then either restores a saved round or starts
    /// normal polling and betting.
    /// </summary>
    private void Start()
    {
        ScreenHelper.Apply(1920, 1080, true);
        getCurrencyData();
        if (LockCheck.instance != null)
        {
            LockCheck.instance.onPay -= OnPayLockNoPay;
            LockCheck.instance.onPay += OnPayLockNoPay;
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        db = new Database("roulette");
        GetDbValues();
        updateTexts();
        loadTables();
        dispositivo = GlobalDatabase.Instance.DeviceID;
        usuario = GlobalDatabase.Instance.Username;
        lastversion = PlayerPrefs.GetInt("lastversion", 0);
        btActive(false);
        enableButtons(false, 4146);
        // The stored language id is clamped to the toggles there are, so an out-of-range id cannot
        // index tLang.
        int lng = Mathf.Clamp(Idioma.LangID, 0, tLang.Length - 1);
        curLang = lng;
        tLang[0].isOn = false;
        tLang[1].isOn = false;
        tLang[2].isOn = false;
        tLang[lng].isOn = true;
        FBPPConfig config = new FBPPConfig();
        config.AutoSaveData = false;
        config.EncryptionSecret = "YOUR_ENCRYPTION_SECRET";
        FBPP.Start(config);

        string rR = PlayerPrefs.GetString("CurRound", "no_round");
        if (rR != "no_round")
        {
            txtRodada.text = rR;
        }
        string rB = PlayerPrefs.GetString("CurBet", "no_bet");
        int pR = PlayerPrefs.GetInt("betPano", 1);
        txtID.text = "ID: " + GlobalDatabase.Instance.DeviceID;
        print(rB);
        // A saved round is restored from CurBet: entries are split by '|' and fields by ';', and
        // each entry needs type, value, number, coins, itemID, limit and coin index. A 10-coin bet
        // on 5 at index 1 stores 250, 5, 10, "0000005", 20, 1 after its type.
        if (rR != "no_round")
        {
            scrWait.SetActive(true);
            mytimer.PauseTimer(true);
            List<RouletteBet> loadedList = new List<RouletteBet>();
            string[] strValues = rB.Split('|');
            foreach (string strVal in strValues)
            {
                string[] felem = strVal.Split(';');
                if (felem.Length >= 7)
                {
                    RouletteBet b = new RouletteBet();
                    b.betType = b.betTypeFromStr(felem[0]);
                    b.betValue = int.Parse(felem[1]);
                    b.numero = int.Parse(felem[2]);
                    b.coins = int.Parse(felem[3]);
                    b.itemID = felem[4];
                    b.CoinLimit = int.Parse(felem[5]);
                    b.betIndex = int.Parse(felem[6]);
                    loadedList.Add(b);
                }
            }
            // Only a round number above 0 with at least one valid entry is replayed. The chips are
            // placed with FixedCoin, the bets are saved again, and the timer is told the round;
            // polling then starts from payPrize through doNormal.
            if (loadedList.Count > 0 && int.Parse(rR) > 0)
            {
                cBet = loadedList[0].betIndex;
                if (cPano != pR)
                {
                    pans.trocaPano();
                    trocaPano();
                }
                foreach (RouletteBet bd in loadedList)
                {

                    FixedCoin(bd.numero, bd, bd.coins);

                }
                saveLastBet();
                mytimer.VerificaRodada(int.Parse(rR));
                print("tem replay pra fazer");

            }
            else
            {
                // Bad saved data is cleared and the table starts as if nothing had been saved.
                PlayerPrefs.SetString("CurRound", "no_round");
                PlayerPrefs.SetString("CurBet", "no_bet");
                PlayerPrefs.SetInt("betPano", 1);
                PlayerPrefs.Save();
                print("Dados invalidos");
                print(rB);
                print(rR);
                StartCoroutine(upData());
                StartCoroutine(watchTime());
                scrWait.SetActive(false);
                mytimer.Init();
                StartCoroutine(enableBet());
            }
        }
        else
        {
            StartCoroutine(upData());
            StartCoroutine(watchTime());
            scrWait.SetActive(false);
            mytimer.Init();
            StartCoroutine(enableBet());
        }

        credCode.onAcceptCode += addTicket;
        GlobalDatabase.Instance.OnCreditsUpdate -= DoTheCredits;
        GlobalDatabase.Instance.OnCreditsUpdate += DoTheCredits;
        btPix.SetActive(SystemConfig.Instance.pixEnabled);
    }

    /// <summary>
    /// Opens the Pix panel only when enabled and present, re-subscribing OnPix once.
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

    /// <summary>
    /// The database does not yet include the stake on the table, so betMoney is subtracted to get
    /// the usable balance.
    /// </summary>
    void OnPix()
    {
        Creditos = db.GetCredito() - betMoney;
        updateTexts();
    }

    /// <summary>
    /// Credits from an accepted code are logged with source 4, then the balance is read back less
    /// the open stake.
    /// </summary>
    public void addTicket(int val)
    {
        db.InsertCreditsFromExternal(val, 4);
        PlayerPrefs.SetInt("lastReceivedRol", val);
        Creditos = db.GetCredito() - betMoney;
        updateTexts();
    }

    /// <summary>
    /// Runs at start and after every round; upData runs once per call, while watchTime ignores
    /// calls after the first.
    /// </summary>
    public void doNormal()
    {
        StartCoroutine(upData());
        StartCoroutine(watchTime());
        scrWait.SetActive(false);
        mytimer.Init();
        mytimer.reset();
        StartCoroutine(enableBet());
        clockWait = 0;
    }

    /// <summary>
    /// Keeps buttons off, checking every frame, until the timer has a drawn number and upData has
    /// applied the table settings.
    /// </summary>
    IEnumerator enableBet()
    {
        while (true)
        {
            if (mytimer.haveSort && done)
            {
                if (bets.Count < 1)
                {
                    btActive(true);
                }

                enableButtons(true, 0);
                creditosTeclado = db.GetCreditosPorTeclado();
                updateTexts();
                break;
            }
            btActive(false);
            enableButtons(false, 0);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Collects credit key presses: each press adds to vPoe and sets the countdown back to 33. Only
    /// the first press starts preFix, so a quick 100 and 200 are credited once as 300.
    /// </summary>
    public void poeCredito(int a)
    {
        if (isPayed)
        {
            Paga();
        }
        clockWait = 0;
        vPoe += a;
        if (doit < 1)
        {
            doit = 33;
            StartCoroutine(preFix());
        }else
         {
            doit = 33;
        }
    }

    /// <summary>
    /// Each step waits at least one frame, lowers doit and starts a new step; when doit reaches 0
    /// the summed amount goes to FixEntrada.
    /// </summary>
    public IEnumerator preFix()
    {
        if (doit < 1)
        {
            if (vPoe > 0)
            {
                FixEntrada();
            }
            doit = 0;
        }
        else
        {
            yield return new WaitForSeconds(0.001f);
            doit -= 1;
            callPrefix();
        }
    }

    public void callPrefix()
    {
        StartCoroutine(preFix());
    }

    /// <summary>
    /// Credits the collected amount as an external entry with source 1, closes an open payment
    /// screen, and shows the payment notice if the balance goes above the auto-payment limit.
    /// </summary>
    public void FixEntrada()
    {
        if (vPoe > 0) {

            if (isPayed)
            {
                isPayed = false;
                pgtScreen.SetActive(isPayed);
            }

            Creditos += (int)vPoe;
            db.InsertCreditsFromExternal((int)vPoe, 1);
            PlayerPrefs.SetInt("lastReceivedRol", (int)vPoe);
            updateTexts();
            if (Creditos > LockCheck.instance.maxCredit)
            {
                LockCheck.instance.waitBonus = true;

                LockCheck.instance.waitBonus = false;
                LockCheck.instance.showPgt();
                LockCheck.instance.updatePGS();
            }

            vPoe = 0;
        }
    }

    /// <summary>
    /// Joins betToString of every open bet, each followed by '|'; an empty table gives an empty
    /// string.
    /// </summary>
    string saveLastBetD()
    {
        string theBet = string.Empty;
        foreach (RouletteBet bet in bets)
        {
            theBet = theBet + bet.betToString()+"|";
        }
        return theBet;
    }

    /// <summary>
    /// On resume the timer is paused and the saved round is handed back to it; with no saved round
    /// the timer resumes and resets.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {

        if (pauseStatus)
        {
            print("pausado");
        }
        else
        {
            scrWait.SetActive(true);
            mytimer.PauseTimer(true);
            string rR = PlayerPrefs.GetString("CurRound", "no_round");
            string rB = PlayerPrefs.GetString("CurBet", "no_bet");
            if (rR != "no_round")
            {
                mytimer.PauseTimer(true);
                 mytimer.VerificaRodada(int.Parse(rR));
                print("tem replay pra fazer");
            }
            else
            {
                mytimer.PauseTimer(false);
                mytimer.reset();
            }
        }
    }

    /// <summary>
    /// Saves the round only with bets open and a round number other than "0"; otherwise the saved
    /// round is cleared, so a restart cannot replay old data.
    /// </summary>
    void saveLastBet()
    {
        if (saveLastBetD() != "" && txtRodada.text != "0")
        {
            PlayerPrefs.SetString("CurRound", txtRodada.text);
            PlayerPrefs.SetString("CurBet", saveLastBetD());
            PlayerPrefs.SetInt("betPano", cPano);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetString("CurRound", "no_round");
            PlayerPrefs.SetString("CurBet", "no_bet");
            PlayerPrefs.SetInt("betPano", cPano);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Runs every frame: saves bets when tBet has changed, restarts the coroar unlock if the locker
    /// was left on, and reads the keyboard.
    /// </summary>
    private void Update()
    {
        if (tBet != curBVal)
        {
            curBVal = tBet;
            saveLastBet();
        }
        if(locker.activeInHierarchy && coroaInvoker == null)
        {
            coroaInvoker = StartCoroutine(unlockCoroar());
        }
        
        // R triggers Paga even when other input is blocked, as long as the Pix panel is closed.
        if(Input.GetKeyDown(KeyCode.R) && !PixManager.PixAberto)
        {
            Paga();
            return;
        }

        
        // While Pix, the payment screen or the credit-code popup is open, no other key is read.
        if (PixManager.PixAberto || isPayed || credCode.showing) { return; }
     
        
        if (Input.GetKey(KeyCode.N) && Input.GetKey(KeyCode.Y))
        {
            onMenu();
            return;
        }

        // Keyboard credits work only when the database flag allows them; the amount depends on
        // InterfaceMode, so key 3 adds 500 in mode 1 and 1000 in mode 2.
        if (db.GetCreditosPorTeclado())
        {
            if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
            {
                clockWait = 0;
                poeCredito(100);
            }

            if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    clockWait = 0;
                    poeCredito(100);
                }
                else
                if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    clockWait = 0;
                    poeCredito(100);
                }
            }

            if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    clockWait = 0;
                    poeCredito(200);
                }
                else
                if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    clockWait = 0;
                    poeCredito(500);
                }
            }

            if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    clockWait = 0;
                    poeCredito(500);
                }
                else
                if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    clockWait = 0;
                    poeCredito(1000);
                }
            }


            if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
            {
                if (SystemConfig.Instance.InterfaceMode == 0)
                {
                    
                    if (!isPayed)
                    {
                        AdmScreen.Instance.showAdm();
                    };
                }
                else
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    clockWait = 0;
                    poeCredito(1000);
                }
                else
                if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    clockWait = 0;
                    poeCredito(2000);
                }
            }


            if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    clockWait = 0;
                    poeCredito(2000);
                }
                else
                if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    clockWait = 0;
                    poeCredito(5000);
                }
            }

            if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    clockWait = 0;
                    poeCredito(5000);
                }
                else
                if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    clockWait = 0;
                    poeCredito(10000);
                }
            }

            if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    clockWait = 0;
                    poeCredito(10000);
                }
                else
                if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    clockWait = 0;
                    poeCredito(20000);
                }
            }

            if (Input.GetKeyDown(KeyCode.X))
            {
                poeCredito(50);
            }
        }
        // In mode 0 without keyboard credits, key 4 toggles the readout screen; with keyboard
        // credits on, the same key opens the admin screen instead.
        if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
        {
            if (!isPayed && SystemConfig.Instance.InterfaceMode == 0 && !db.GetCreditosPorTeclado())
            {
                GetCreditsDB();
                uiScr.SetActive(!uiScr.activeInHierarchy);
            }
        }

        // In modes 1 and 2, L refreshes and toggles the readout screen unless a payment is open.
        if (Input.GetKeyDown(KeyCode.L))
        {
            if (SystemConfig.Instance.InterfaceMode == 1)
            {
                if (!isPayed)
                {
                    GetCreditsDB();
                    uiScr.SetActive(!uiScr.activeInHierarchy);
                }
            }
            else
            if (SystemConfig.Instance.InterfaceMode == 2)
            {
                if (!isPayed)
                {
                    GetCreditsDB();
                    uiScr.SetActive(!uiScr.activeInHierarchy);
                }
            }
        }
    }

}
/// <summary>
/// Draw count for one number, kept in rnks and sorted by rankNumber to fill the hot and cold
/// panels.
/// </summary>
public class ranks
{
    public int num;
    public int rank;
}
