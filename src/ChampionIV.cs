/*
 * Runs one screen of a ball-draw game with four cards. A bet paid in credits draws six digits as
 * balls, each open card checks them, and the summed prize is paid back into the credit balance.
 * The balance lives in `Creditos` and is saved through a `Database` object. The jackpot pool `sJJ`
 * grows with every bet and drops to its starting value after a card pays it. Jogar, Play and
 * ToggleAutoMode start the JogarCHIV coroutine, which clears `run` during a draw so the bet, card
 * and speed handlers ignore input until it sets `run` again. Cash-out is a two-call sequence in
 * RetirarPagamento, reported to the server by GoToServer, and Update polls the keyboard every
 * frame through ChecaTeclado.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BestHTTP;
using Leguar.TotalJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class ChampionIV : MonoBehaviour
{
    /// <summary>
    /// Shows the colored-ball multiplier after a draw, but only when at least one card reports
    /// jackpotBingo from getFinalPrize.
    /// </summary>
    public MultDisplay multDisplay;

    /// <summary>
    /// The pay screen is shown while sPgt is true, and RetirarPagamento fills the three texts below
    /// it each time it opens.
    /// </summary>
    [Header("Tela de pagamento")] public GameObject pgtScreen;
    public Text pgtCredito;
    public Text pgtDinheiro;
    public Text pgtDisp;
    /// <summary>
    /// showPass reveals this field after every third call, and pagamentoManual compares its text
    /// with the PlayerPrefs key "pgtPass", which has a default when the key is unset.
    /// </summary>
    public SubmitInputField pgPass;

    /// <summary>
    /// ChecaServidor polls it through getValor, and RetirarPagamento and poeCredito call
    /// resetActivity on it.
    /// </summary>
    [Header("Gameobject n vars")] public ServerGame server;
    public GameObject ballPrefab;
    public GameObject helpScr;
    public GameObject pnAuto;
    public Button btnAuto;
    /// <summary>
    /// JogarCHIV sends drawn ball i to destPos[i], so the array needs at least six entries.
    /// </summary>
    public Transform[] destPos;
    public Transform ballContainer;
    public Transform startPos;
    public Transform outPos;
    /// <summary>
    /// GetAllBalls and JogarCHIV index cards 0 to 3 directly, and the prize arrays in JogarCHIV
    /// have four slots, so exactly four cards are expected.
    /// </summary>
    public CartelaCHIV[] cartelas;
    public Button[] btnToggleCard;
    public Toggle autoToggle;
    public Toggle turboToggle;
    public Toggle slowToggle;
    public Toggle normalToggle;
    public Text txtAposta;
    public Text txtCreditos;
    public Text txtJackpot;
    public Text txtInf;
    public Text capJackpot;

    /// <summary>
    /// UpdateApostaTxt fills these with CHIVMath.PremiosPrim times Aposta and skips index 4.
    /// </summary>
    public Text[] txtPremiosPrim;
    public Text[] txtPremiosAny;

    /// <summary>
    /// The bet per card, kept between 1 and 20 by betUp and betDown.
    /// </summary>
    int Aposta = 1; //Valor da aposta
    /// <summary>
    /// Total cost of a round, recomputed by UpdateApostaTxt as Aposta times the number of open
    /// cards. For example, a bet of 3 with four cards open costs 12.
    /// </summary>
    int apostaC = 4 * 1; //Valor da apostaCredito
    /// <summary>
    /// Sum of the card prizes of the last draw, in credits. ChecaServidor only allows cash-out
    /// while it is zero or less.
    /// </summary>
    private int ganho = 0; //valor ganho no sorteio
    int multp = 1;
    private Database db;
    private const int defaultIni = 1;
    private const int defaultMax = 9;
    private const int defaultJackpot = 20;
    /// <summary>
    /// Holds the six digits drawn in the current round, each from 0 to 9.
    /// </summary>
    private int[] numeros = new int[] { 0, 0, 0, 0, 0, 0 }; //Numeros sorteados
    /// <summary>
    /// True while no draw is running. JogarCHIV clears it at its start, and most input handlers
    /// return while it is false.
    /// </summary>
    private bool run = true;
    /// <summary>
    /// When true, AddCredit pays at 0.01 s per step instead of 0.03 s.
    /// </summary>
    private bool runA = false;
    private int Creditos;
    private int ganhototal = 0;
    /// <summary>
    /// One tenth of GetJackpot(), refreshed by GetDbValues and SetAcumulado and passed to
    /// sendBingoLog.
    /// </summary>
    private int jackpot = 500;
    /// <summary>
    /// Percentage of each bet, in money units, that SetAcumulado adds to the pool. It is loaded
    /// from db.acupor.
    /// </summary>
    private double acumulado;
    /// <summary>
    /// A credit entry waiting for FixEntrada. poeCredito sets it back to zero.
    /// </summary>
    private double entradaPendente;
    /// <summary>
    /// Counts pagamentoClick calls. It goes back to zero only when a cash-out completes.
    /// </summary>
    private int Pressclick = 0;
    public bool sPgt = false;
    private bool btnTachado = false;
    private bool btnCompra;
    private int tachaRecarregar = 0;
    /// <summary>
    /// Countdown that preFix decrements once per restart before it applies the pending entry.
    /// </summary>
    private int ctDup;
    /// <summary>
    /// The jackpot pool in money units (credits times coin value). It is stored in database slot 5
    /// and capped at db.acum6max.
    /// </summary>
    private double sJJ;
    private bool autoMode;
    /// <summary>
    /// Together with yPressed, tracks whether N and Y are held, so holding both leaves to the menu.
    /// </summary>
    private bool nPressed;
    private bool yPressed;
    private bool servidorOcupado;
    private int cliqueCredito;
    /// <summary>
    /// Counts showPass calls, and the third call reveals the password field.
    /// </summary>
    private int countContingencia = 0;
    /// <summary>
    /// Blocks pagamentoClick from starting a second cash-out while one is pending. RetirarPagamento
    /// clears it on the payout branch.
    /// </summary>
    private bool semaport = false;
    private string Country = string.Empty;
    /// <summary>
    /// Culture used for the money text. Start picks it by country, and valorFormatado overwrites it
    /// on every call.
    /// </summary>
    public CultureInfo ci = CultureInfo.CreateSpecificCulture("PT-BR");

    /// <summary>
    /// Index into velo, so 0 is the slow ball travel time, 1 normal and 2 turbo.
    /// </summary>
    private int velocity = 1; //velocidade de sorteio 0L 1N 2NT

    /// <summary>
    /// Leaves for the game menu only when no draw is running and the build is not configured as a
    /// single game.
    /// </summary>
    public void Menu()
    {
        if (!run) return;

        if (SingleGameCfg.isSingleGame) return;
        SceneUtils.LoadGameMenu(false);
    }

    /// <summary>
    /// Every third call shows the password field emptied and restarts the count.
    /// </summary>
    public void showPass()
    {
        countContingencia++;
        if (countContingencia > 2)
        {
            pgPass.text = string.Empty;
            pgPass.gameObject.SetActive(true);
            countContingencia = 0;
        }
    }

    /// <summary>
    /// From the third click on, while the pay screen is closed, this tries to open it. The semaport
    /// and btnCompra flags stop overlapping attempts, and auto mode blocks the click entirely.
    /// </summary>
    public void pagamentoClick()
    {
        if (autoMode || btnCompra || semaport) return;
        Pressclick++;

        if (Pressclick >= 3 && !sPgt)
        {
            semaport = true;
            btnCompra = true;
            RetirarPagamento();
            // If the screen stayed closed, for example with zero credits, both guards are released
            // so later clicks can retry. Otherwise semaport waits for the payout branch and
            // btnCompra waits for GoToServer to finish.
            if (!sPgt)
            {
                semaport = false;
                btnCompra = false;
            }
            return;
        }
    }

    /// <summary>
    /// Works only with the pay screen already open. A matching password reaches RetirarPagamento's
    /// payout branch, after recording "senha" as the exit origin.
    /// </summary>
    public void pagamentoManual()
    {
        if (sPgt && pgPass.text == PlayerPrefs.GetString("pgtPass", "1234"))
        {
            GlobalDatabase.MarcaOrigemSaida("senha");
            pgPass.text = string.Empty;
            pgPass.gameObject.SetActive(false);
            countContingencia = 0;
            RetirarPagamento();
        }
    }

    /// <summary>
    /// Formats an integer amount as currency, with the culture chosen by Configs.Instance.cfgMoeda.
    /// Two of the settings multiply the amount by 10 and all others divide it by 100, so 12345
    /// becomes 123450 or 123.45 before formatting.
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
            return ((a * 10f)).ToString("C", ci);
        }
        else
        {
            return ((a / 100f)).ToString("C", ci);
        }
    }

    /// <summary>
    /// mm 0 is sent when the pay screen opens, and any other value when it is paid. A paid call
    /// keeps retrying through new coroutines until the server answers success 1 with "Cobrado";
    /// with no response, or one that is not JSON, it stops.
    /// </summary>
    IEnumerator GoToServer(int mm)
    {
        print("sendcobrar " + mm);
        // btnCompra stays true while the request runs, which keeps pagamentoClick from starting
        // another cash-out.
        btnCompra = true;
        if (mm == 0)
        {
            btnTachado = false;
        }

        // The request names this device and the call type (0 or the paid value) in the query
        // string.
        string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID + "&tipo=" + mm.ToString();
        var request = new HTTPRequest(new Uri(url));
        yield return request.Send();

        if (request.Response != null)
        {
            JSON jsonData = null;
            // A parse failure is swallowed and leaves jsonData null, which the next check treats
            // like a bad reply.
            try { jsonData = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
            if (jsonData == null)
            {
                btnTachado = false;
                btnCompra = false;
                yield break;
            }

            // For the opening call, btnTachado ends true only on success 1 with the message
            // "Descreditado", and false in every other case.
            if (mm == 0)
            {
                if (jsonData.ContainsKey("success"))
                {
                    if (jsonData.GetInt("success") == 1 && jsonData.GetString("msg") == "Descreditado")
                    {
                        btnTachado = true;
                    }
                    else
                    {
                        btnTachado = false;
                    }
                }
                else
                {
                    btnTachado = false;
                }
            }
            else if (jsonData.ContainsKey("success"))
            {
                if (jsonData.GetInt("success") == 1 && jsonData.GetString("msg") == "Cobrado")
                {
                    btnTachado = false;
                }
                else
                {
                    // Any reply other than success 1 with "Cobrado", including one without a
                    // "success" key, starts the same request again.
                    StartCoroutine(GoToServer(mm));
                }
            }
            else
            {
                StartCoroutine(GoToServer(mm));
            }
        }
        else
        {
            btnTachado = false;
        }
        btnCompra = false;
    }

    /// <summary>
    /// Switches the card, speed and card-toggle controls on or off. The auto toggle is left alone
    /// while auto mode runs, so rounds disabling the board never disable the control that stops
    /// them.
    /// </summary>
    private void EnableButtons(bool isOpen)
    {
        btnToggleCard.ToList().ForEach(b => b.interactable = isOpen);
        turboToggle.interactable = isOpen;
        normalToggle.interactable = isOpen;
        slowToggle.interactable = isOpen;
        foreach (CartelaCHIV c in cartelas)
        {
            c.interactable = isOpen;
        }
        if (!autoMode) autoToggle.interactable = isOpen;
    }

    /// <summary>
    /// Turning auto on while no draw is running pays for and starts a round at once, and later
    /// rounds are chained from the end of JogarCHIV through Play. Without enough credits the toggle
    /// is switched off and "NoCredits" is shown.
    /// </summary>
    public void ToggleAutoMode(bool v)
    {
        autoMode = v;
        if (autoMode && run)
        {
            if (Creditos >= apostaC && run)
            {
                Creditos -= apostaC;
                SetAcumulado(apostaC);
                SetDbValues();
                // The wagered total is recorded in money units, as credits times the coin value,
                // held to at least 1.
                db.IncreaseApostado(apostaC * Mathf.Max(1, variaveis.CurrentGameCoin));
                UpdateCreditosTxt();
                AudioManagerCHIV.instance.PlayPlaySound();
                StartCoroutine(JogarCHIV());
            }
            else if (Creditos < apostaC && run && autoMode)
            {
                Debug.LogError("Sem creditos");
                AudioManagerCHIV.instance.PlaySemCreditos();
                txtInf.text = Idioma.Get("NoCredits").ToUpper();
                autoToggle.isOn = false;
            }
            else if (!run && autoMode)
            {
                Debug.LogError("Ainda jogando");
            }
        }
        pnAuto.SetActive(autoMode);
    }

    /// <summary>
    /// Used only by the auto chain. It has the same payment steps as Jogar, and when credits run
    /// out it switches the auto toggle off, which ends the chain.
    /// </summary>
    private void Play()
    {
        if (Creditos >= apostaC && run)
        {
            Creditos -= apostaC;
            SetAcumulado(apostaC);
            SetDbValues();
            db.IncreaseApostado(apostaC * Mathf.Max(1, variaveis.CurrentGameCoin));
            UpdateCreditosTxt();
            AudioManagerCHIV.instance.PlayPlaySound();
            StartCoroutine(JogarCHIV());
        }
        else if (Creditos < apostaC && run && autoMode)
        {
            Debug.LogError("Sem creditos");
            AudioManagerCHIV.instance.PlaySemCreditos();
            txtInf.text = Idioma.Get("NoCredits").ToUpper();
            autoToggle.isOn = false;
        }
    }

    /// <summary>
    /// The argument is ignored and the three toggles are read instead. Slow wins over normal and
    /// normal over turbo, and if none is on, velocity keeps its previous value.
    /// </summary>
    public void ToggleTurboMode(bool v)
    {
        if (autoMode || !run) return;
        // Changing speed or bet clears the balls and card marks from the last draw first.
        Reset();

        if (slowToggle.isOn)
        {
            velocity = 0;
        }
        else if (normalToggle.isOn)
        {
            velocity = 1;
        }
        else if (turboToggle.isOn)
        {
            velocity = 2;
        }
        AudioManagerCHIV.instance.PlaySpeedChange(velocity);
    }

    /// <summary>
    /// Steps the bet up by one, stopping at 20, and refreshes the prize table and cost.
    /// </summary>
    public void betUp()
    {
        if (autoMode || !run) return;
        Reset();
        Aposta += 1;
        if (Aposta > 20)
        {
            Aposta = 20;
        }
        UpdateApostaTxt();
        AudioManagerCHIV.instance.PlayBetChange();
    }

    public void betDown()
    {
        if (autoMode || !run) return;
        Reset();
        Aposta -= 1;
        if (Aposta < 1)
        {
            Aposta = 1;
        }
        UpdateApostaTxt();
        AudioManagerCHIV.instance.PlayBetChange();
    }

    /// <summary>
    /// Destroys the drawn balls, resets every card's marks and zeroes ganhototal. It does not touch
    /// credits or the pool.
    /// </summary>
    void Reset()
    {
        if (bolasSorteadas.Count > 0)
        {
            foreach (var d in bolasSorteadas)
            {
                Destroy(d);
            }
            bolasSorteadas.Clear();
        }
        foreach (var b in cartelas)
        {
            b.ResetCartela();
        }
        ganhototal = 0;
    }

    /// <summary>
    /// Converts the pool share for the current bet into credits through CHIVMath, using sJJ, the
    /// coin value and percentualPote.
    /// </summary>
    private int GetJackpot()
    {
        return CHIVMath.PoteEmCreditos(sJJ, variaveis.CurrentGameCoin, percentualPote);
    }

    /// <summary>
    /// Looks up "Accum" followed by the level CHIVMath gives for the bet, falling back to
    /// "Accumulated" when the language table lacks that key.
    /// </summary>
    private string GetJackpotCaption(int v)
    {
        string c = "Accum" + CHIVMath.NivelDoJackpot(v);

        if (!Idioma.Tem(c))
        {
            c = "Accumulated";
        }
        return Idioma.Get(c).ToUpper();
    }

    /// <summary>
    /// Rebuilds everything that depends on the bet or the open cards. That covers the prize texts,
    /// the pool percentage, the caption, each card's bet and jackpot, the round cost, the pool
    /// text, and whether the jackpot is active. The jackpot is active only when all four cards are
    /// open.
    /// </summary>
    private void UpdateApostaTxt()
    {
        int openedCount = 0;
        for (int i = 0; i < CHIVMath.PremiosPrim.Length && i < txtPremiosPrim.Length; i++)
        {
            // Index 4 of the primary prize row keeps whatever text it already has.
            if (i != 4) txtPremiosPrim[i].text = (CHIVMath.PremiosPrim[i] * Aposta).ToString();
        }
        for (int i = 0; i < CHIVMath.PremiosAny.Length && i < txtPremiosAny.Length; i++)
        {
            txtPremiosAny[i].text = (CHIVMath.PremiosAny[i] * Aposta).ToString();
        }

        // This must run before the card loop and the pool text below, since GetJackpot and the
        // displayed share both read percentualPote.
        percentualPote = CHIVMath.PercentualDoPote(Aposta);

        capJackpot.text = GetJackpotCaption(Aposta);

        foreach (CartelaCHIV c in cartelas)
        {
            c.setBet(Aposta, GetJackpot());
            if (c.isOpen) openedCount++;
        }

        apostaC = Aposta * openedCount;
        txtAposta.text = apostaC.ToString();

        // The displayed pool is sJJ times percentualPote / 100, truncated to an int. For example,
        // sJJ 2000.7 at 50 gives 1000.
        txtJackpot.text = valorFormatado((int)(sJJ * percentualPote / 100d));

        foreach (var s in cartelas)
        {
            s.enableJackpot(openedCount > 3);
        }

        Color cor = txtJackpot.color;
        // The jackpot text is dimmed to half opacity when fewer than four cards are open.
        cor.a = openedCount > 3 ? 1f : 0.5f;
        txtJackpot.color = cor;
    }

    /// <summary>
    /// Manual play, ignored in auto mode. It debits the cost, grows the pool, saves the balance and
    /// records the wager before the draw starts.
    /// </summary>
    public void Jogar()
    {
        if (autoMode) return;
        if (Creditos >= apostaC && run)
        {
            Creditos -= apostaC;
            SetAcumulado(apostaC);
            SetDbValues();
            db.IncreaseApostado(apostaC * Mathf.Max(1, variaveis.CurrentGameCoin));
            UpdateCreditosTxt();
            AudioManagerCHIV.instance.PlayPlaySound();
            StartCoroutine(JogarCHIV());
        }
        else if (Creditos < apostaC)
        {
            Debug.LogError("Sem creditos");
            AudioManagerCHIV.instance.PlaySemCreditos();
            txtInf.text = Idioma.Get("NoCredits").ToUpper();
        }
        else if (!run)
        {
            Debug.LogError("Ainda jogando");
        }
    }

    /// <summary>
    /// Collects the distinct numbers shown on all open cards. The HashSet drops repeats, so the
    /// list order is not defined.
    /// </summary>
    private List<int> GetAllBalls()
    {
        HashSet<int> buffer = new HashSet<int>();

        if (cartelas[0].isOpen)
        {
            for (int i = 0; i < cartelas[0].spinners.Length; i++)
            {
                buffer.Add(cartelas[0].spinners[i].numero);
            }
        }

        if (cartelas[1].isOpen)
        {
            for (int i = 0; i < cartelas[1].spinners.Length; i++)
            {
                buffer.Add(cartelas[1].spinners[i].numero);
            }
        }

        if (cartelas[2].isOpen)
        {
            for (int i = 0; i < cartelas[2].spinners.Length; i++)
            {
                buffer.Add(cartelas[2].spinners[i].numero);
            }
        }

        if (cartelas[3].isOpen)
        {
            for (int i = 0; i < cartelas[3].spinners.Length; i++)
            {
                buffer.Add(cartelas[3].spinners[i].numero);
            }
        }

        return buffer.ToList();
    }

    /// <summary>
    /// About a one in ten chance of a random 1, 2 or 3 (the int Range excludes its upper bound),
    /// otherwise 1. That puts the chance of a real multiplier above 1 near 0.1 × 2/3 ≈ 6.7%.
    /// </summary>
    public int GetBallMultiplier()
    {
        if (UnityEngine.Random.Range(0f, 1f) < 0.1f)
        {
            return UnityEngine.Random.Range(1, 4); // 1, 2 ou 3
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Runs whenever a card reports a change. Unlike Reset, it resets the cards only when balls are
    /// on screen, and it leaves ganhototal alone.
    /// </summary>
    void DestroyBolls()
    {
        if (bolasSorteadas.Count > 0)
        {
            foreach (var d in bolasSorteadas)
            {
                Destroy(d);
            }
            bolasSorteadas.Clear();

            foreach (var b in cartelas)
            {
                b.ResetCartela();
            }
        }
    }

    /// <summary>
    /// Six independent digits from 0 to 9 (the int Range excludes 10), so repeats are possible.
    /// </summary>
    int[] GetRandomNumbers()
    {
        int[] b = new int[6];
        for (int i = 0; i < 6; i++)
        {
            b[i] = UnityEngine.Random.Range(0, 10);
        }
        return b;
    }

    /// <summary>
    /// Plays one round. It locks input, clears the previous balls, draws and animates six balls
    /// while the cards check them, shares the jackpot among several full cards, sums and pays the
    /// prizes, and then either unlocks input or chains the next auto round.
    /// </summary>
    IEnumerator JogarCHIV()
    {
        run = false;
        EnableButtons(false);

        // In auto mode the auto button is disabled for 0.1 s at each round start.
        if (autoMode) StartCoroutine(btnTimeAntiTrollCHIV());

        //retira e destroi as bolas do bingo
        if (bolasSorteadas.Count > 0)
        {
            foreach (var b in cartelas)
            {
                b.ResetCartela();
            }
            foreach (var ball in bolasSorteadas)
            {
                // Old balls fly to outPos and are destroyed only after 0.6 s, once their 0.1 s
                // move has finished.
                ball.GetComponent<BallCHIV>().doMove(outPos.position, 0.1f);
            }

            yield return new WaitForSeconds(0.6f);
            foreach (var ball in bolasSorteadas)
            {
                Destroy(ball);
            }
            bolasSorteadas.Clear();
        }

        ganhototal = 0;
        if (ganho > 0)
        {
            ganho = 0;
        }
        yield return new WaitForSeconds(0.2f);

        txtInf.text = (Idioma.Get("GoodLuck").ToUpper() + "!");

        // One flag per card, 1 when open, is logged with the draw.
        int[] bet = new int[]
        {
            cartelas[0].isOpen ? 1 : 0, cartelas[1].isOpen ? 1 : 0,
            cartelas[2].isOpen ? 1 : 0, cartelas[3].isOpen ? 1 : 0
        };
        numeros = GetRandomNumbers();

        // The round is logged before any ball appears, with every card's numbers whether open or
        // not.
        LogJogada.instance.initBingo(Creditos, apostaC, bet, numeros,
            cartelas[0].GetNumeros(), cartelas[1].GetNumeros(), cartelas[2].GetNumeros(), cartelas[3].GetNumeros(),
            autoMode, "ChampionIV");

        // A colorIndex of -1 means no colored ball. EscolherBolaColorida gets its multiplier
        // through the GetBallMultiplier callback and picks the index.
        colorIndex = -1;
        int colorMul = 1;
        CHIVMath.EscolherBolaColorida(() => { return GetBallMultiplier(); }, out colorMul, out colorIndex);
        if (colorIndex >= 0) LogJogada.instance.addExtra(colorIndex, numeros[colorIndex], colorMul);

        for (int i = 0; i < numeros.Length; i++)
        {
            int subID = numeros[i];
            // Only the colored ball carries colorMul, and every other ball counts as 1.
            int multi = (i == colorIndex) ? colorMul : 1;

            GameObject b = Instantiate(ballPrefab, startPos.position, Quaternion.identity);
            b.transform.SetParent(ballContainer);
            b.transform.localScale = Vector3.one;
            b.GetComponent<BallCHIV>().SetBall(subID, multi);
            // Each ball travels for velo[velocity] seconds, and the loop waits 0.1 s longer before
            // the next one. Normal speed therefore takes 0.15 s per ball.
            b.GetComponent<BallCHIV>().doMove(destPos[i].position, velo[velocity]); //velocidade
            bolasSorteadas.Add(b);

            var cards = cartelas;
            foreach (var c in cards)
            {
                // Every card checks the digit together with its position i in the draw.
                c.checkNumber(subID, i);
            }

            AudioManagerCHIV.instance.PlayBallSound(i);
            yield return new WaitForSeconds(velo[velocity] + 0.1f);
        }

        // Counts open, jackpot-enabled cards whose numbers give five from CHIVMath.Consecutivos
        // against the draw.
        int completas = 0;
        foreach (var c in cartelas)
        {
            if (c.isOpen && c.isJackpot && CHIVMath.Consecutivos(c.GetNumeros(), numeros) == 5) completas++;
        }

        if (completas > 1)
        {
            // With several full cards, each gets an equal integer share. For example, a jackpot of
            // 1001 with two cards gives 500 each.
            int coeficiente = GetJackpot() / completas;
            foreach (var c in cartelas)
            {
                c.setAcumulado(coeficiente);
            }
        }

        ganho = 0;
        var prizeBingos = new bool[] { false, false, false, false };        
        // A value of -1 marks a card with no prize. Both arrays are indexed by the card's position
        // in cartelas.
        var prizes = new int[] { -1, -1, -1, -1 };
        foreach (var c in cartelas)
        {
            bool jackpotBingo;
            ganho += c.getFinalPrize(numeros, colorMul, colorIndex, out jackpotBingo, out prizes[Array.IndexOf(cartelas, c)]);
            prizeBingos[Array.IndexOf(cartelas, c)] = jackpotBingo;
        }

        // The prize sound uses the largest value that is not -1.
        var all = prizes.Where(a => a != -1).ToList().OrderByDescending(a => a).ToList();
        if (all.Count > 0)
        {
            AudioManagerCHIV.instance.PlayPrize(all[0]);
        }

        if ((prizeBingos[0] == true || prizeBingos[1] == true || prizeBingos[2] == true || prizeBingos[3] == true))
        {
            multDisplay.showMult(colorMul);
        }

        // The log carries the balance after payout, computed as Creditos + ganho before AddCredit
        // starts paying.
        FechamentoRodada.Protegido("sendBingoLog", () =>
        LogJogada.instance.sendBingoLog(
            cartelas[0].getFinalPrize(), cartelas[1].getFinalPrize(), cartelas[2].getFinalPrize(), cartelas[3].getFinalPrize(),
            ganho, jackpot, this.Creditos + ganho)
        );

        if (ganho > 0)
        {
            txtInf.text = (Idioma.Get("Win").ToUpper() + ": " + ganho);
            yield return new WaitForSeconds(1f);
            // The prize is recorded as paid only after AddCredit has stepped every credit into the
            // balance.
            yield return StartCoroutine(AddCredit(ganho));

            FechamentoRodada.Protegido("IncreasePremiado", () =>
            db.IncreasePremiado(ganho * Mathf.Max(1, variaveis.CurrentGameCoin))
            );
            // When any card paid the pool, the stored pool is reset, sJJ takes the database's
            // starting value and the rest of the values reload.
            if (cartelas[0].pagouAcumulado || cartelas[1].pagouAcumulado || cartelas[2].pagouAcumulado || cartelas[3].pagouAcumulado)
            {
                FechamentoRodada.Protegido("ResetAcumBingo", () =>
                db.ResetAcumBingo()
                );
                sJJ = db.acum6ini;
                GetDbValues();
            }
        }

        if (autoMode)
        {
            txtInf.text = Idioma.Get("AutoPlay").ToUpper();
            yield return new WaitForSeconds(0.5f);
            // run must be true before Play, since Play checks it. If Play starts a round,
            // JogarCHIV clears run again before Play returns, so the buttons stay locked.
            run = true;
            Play();
            if (run) EnableButtons(true);
            yield break;
        }
        txtInf.text = Idioma.Get("PressPlay").ToUpper();
        run = true;
        EnableButtons(true);
    }

    private IEnumerator btnTimeAntiTrollCHIV()
    {
        btnAuto.interactable = false;
        yield return new WaitForSeconds(0.1f);
        btnAuto.interactable = true;
    }

    private List<UnityEngine.GameObject> bolasSorteadas = new List<UnityEngine.GameObject>();
    /// <summary>
    /// Ball travel times in seconds, by velocity: 0.6 slow, 0.05 normal and 0.01 turbo.
    /// </summary>
    private float[] velo = new float[] { 0.6f, 0.05f, 0.01f };
    /// <summary>
    /// Starts at the pool percentage for a bet of 1, matching Aposta's initial value.
    /// </summary>
    private int percentualPote = (CHIVMath.PercentualDoPote(1));
    private int colorIndex; // index of ball with multiplier

    /// <summary>
    /// openCount starts at -1, so it ends as the open cards minus one. With two or more open the
    /// chosen card toggles either way, and with fewer it can only be opened. For example, with only
    /// card 2 open, clicking card 2 leaves it open.
    /// </summary>
    public void ToggleCard(int v)
    {
        if (!run) return;
        Reset();

        int openCount = -1;
        for (int i = 0; i < cartelas.Length; i++)
        {
            if (cartelas[i].isOpen) openCount++;
        }

        if (openCount > 0)
        {
            cartelas[v].ToggleMode(!cartelas[v].isOpen);
        }
        else
        {
            if (!cartelas[v].isOpen)
            {
                cartelas[v].ToggleMode(true);
            }
        }

        UpdateApostaTxt();
    }

    /// <summary>
    /// Gives the card new numbers after clearing the last draw, and only when no draw is running.
    /// </summary>
    public void NumerarCartela(int v)
    {
        if (!run) return;
        Reset();

        cartelas[v].RandomizeCard();
    }

    /// <summary>
    /// Called through LockCheck's onPay event. It zeroes credits and then reloads them from the
    /// database.
    /// </summary>
    private void UpdateDBData()
    {
        Creditos = 0;
        GetDbValues();
    }

    /// <summary>
    /// Opens the Pix UI when Pix is enabled. The handler is removed before it is added so repeated
    /// calls leave a single subscription.
    /// </summary>
    public void goToPix()
    {
        if (SystemConfig.Instance.pixEnabled && PixManager.instance != null && PixManager.instance.pixUI != null)
        {
            PixManager.instance.pixUI.SetActive(true);
            PixManager.instance.onPix -= OnPixExternal;
            PixManager.instance.onPix += OnPixExternal;
        }
    }

    void OnPixExternal()
    {
        GetDbValues();
    }

    /// <summary>
    /// The pay flag held by LockCheck, which is separate from this class's sPgt.
    /// </summary>
    static bool PagamentoAberto
    {
        get
        {
            return LockCheck.instance != null && LockCheck.instance.sPgt;
        }
    }

    /// <summary>
    /// When LockCheck's pay screen is open, this waits for any running draw to end and then reads
    /// the server value. A positive value is a credit entry, and -7 leads to a cash-out.
    /// </summary>
    private IEnumerator ChecaServidor()
    {
        yield return new WaitForSeconds(0.1f);
        if (PagamentoAberto)
        {
            while (!run)
            {
                yield return null;
            }
        }
        yield return new WaitForSeconds(0.4f);

        int inv = (int)server.getValor();
        if (inv > 0)
        {
            // The value is scaled by db.GetCentavosBingo and turned into credits by the coin
            // value. For example, 5 × 100 with a coin of 10 adds 50 credits, and the scaled 500 is
            // stored as external type 2.
            inv = inv * db.GetCentavosBingo();
            // As in GetDbValues, the coin value is held to at least 1.
            Creditos += inv / Mathf.Max(1, variaveis.CurrentGameCoin);
            db.InsertCreditsFromExternal(inv, 2);
            server.resetValor();
            GetDbValues();
        } else if (inv == -7)
        {
            GlobalDatabase.MarcaOrigemSaida("site");
            helpScr.SetActive(false);
            // Cash-out happens only in manual mode with no pending win and no draw running. With
            // LockCheck's pay screen open it pays out directly, and in other cases with that
            // screen open only auto mode is switched off.
            if (!autoMode && ganho <= 0 && run && !PagamentoAberto)
            {
                server.resetValor();
                RetirarPagamento();
            } else if (!autoMode && ganho <= 0 && run && PagamentoAberto)
            {
                server.resetValor();
                db.CashOut();
                Creditos = 0;
                GetDbValues();
                Pressclick = 0;
                sPgt = false;
                pgtScreen.SetActive(sPgt);
            }
            else if (PagamentoAberto)
            {
                this.autoToggle.isOn = false;
            }
        }
    }

    /// <summary>
    /// Removes the onPay subscription that Start added.
    /// </summary>
    void OnDestroy()
    {
        if (LockCheck.instance != null) LockCheck.instance.onPay -= UpdateDBData;
    }

    /// <summary>
    /// Subscribes to onPay, sets full-screen 1080p and picks the money culture from the stored
    /// country. An unlisted country keeps pt-BR from the field initializer.
    /// </summary>
    void Start()
    {
        if (LockCheck.instance != null)
        {
            LockCheck.instance.onPay -= UpdateDBData;
            LockCheck.instance.onPay += UpdateDBData;
        }

        Screen.SetResolution(1920, 1080, true);

        Country = PlayerPrefs.GetString("Country", string.Empty);
        if (Country == "Brazil")
        {
            ci = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        else if (Country == "Portugal")
        {
            ci = CultureInfo.CreateSpecificCulture("pt-PT");
        }
        else if (Country == "Spain")
        {
            ci = CultureInfo.CreateSpecificCulture("es-ES");
        }
        else if (Country == "France")
        {
            ci = CultureInfo.CreateSpecificCulture("fr-FR");
        }
        else if (Country == "England")
        {
            ci = CultureInfo.CreateSpecificCulture("en-GB");
        }
        else if (Country == "Germany")
        {
            ci = CultureInfo.CreateSpecificCulture("de-DE");
        }

        db = new Database("hallo");
        // UpdateApostaTxt at the end needs sJJ, and GetDbValues loads it here first.
        GetDbValues();

        for (int i = 0; i < cartelas.Length; i++)
        {
            cartelas[i].RandomizeCardInterno();
            // The handler is removed before it is added so each card holds a single subscription.
            cartelas[i].onCartelaChanged -= DestroyBolls;
            cartelas[i].onCartelaChanged += DestroyBolls;
        }

        UpdateApostaTxt();
    }

    /// <summary>
    /// Reloads the admin data, credits, pool and jackpot from the database. Stored credits are
    /// divided by the coin value held to at least 1, so 1000 with a coin of 10 gives 100 credits.
    /// </summary>
    public void GetDbValues()
    {
        db.GetAdmin();
        Creditos = db.GetCredito() / Mathf.Max(1, variaveis.CurrentGameCoin);

        sJJ = db.GetAcumulado(5);
        txtJackpot.text = valorFormatado((int)(sJJ * percentualPote / 100d));
        jackpot = GetJackpot() / 10;

        acumulado = db.acupor;

        UpdateCreditosTxt();
    }

    /// <summary>
    /// Adds acumulado percent of the bet's money value to the pool, up to db.acum6max. For example,
    /// 4 credits at coin 10 with acumulado 5 adds 40 / 100 × 5 = 2. The new pool is saved and every
    /// card gets the new jackpot.
    /// </summary>
    public void SetAcumulado(int a)
    {
        double b = (double)a * (double)Mathf.Max(1, variaveis.CurrentGameCoin);
        if (sJJ < db.acum6max)
        {
            sJJ = Math.Min(sJJ + ((b / 100) * acumulado), db.acum6max);
        }

        txtJackpot.text = valorFormatado((int)(sJJ * percentualPote / 100d));
        db.SetAcumulado(5, sJJ);
        jackpot = GetJackpot() / 10;
        foreach (CartelaCHIV c in cartelas)
        {
            c.setAcumulado(GetJackpot());
        }
    }

    public void SetDbValues()
    {
        // The balance is saved in credits along with the coin value, held to at least 1.
        db.SetCredito(Creditos, Mathf.Max(1, variaveis.CurrentGameCoin));
    }

    private void UpdateCreditosTxt()
    {
        if (txtCreditos != null)
        {
            txtCreditos.text = Creditos.ToString();
        }
    }

    IEnumerator AddCredit(int c)
    {
        // A prize of zero or less pays nothing.
        if (c > 0)
        {
            // Pays the credits in steps of c/30, held between 1 and 50 per tick, e.g. a win of 900
            // pays in 30 steps of 30. The balance is saved at each step and again at the end.
            int aMais = Mathf.Clamp((c / 30), 1, 50);
            float time = runA ? 0.01f : 0.03f;
            int creditado = 0;

            AudioManagerCHIV.instance.PlayPayCredits();
            while (c > 0)
            {
                int amount = Mathf.Min(aMais, c);
                Creditos += amount;
                SetDbValues();
                creditado += amount;
                c -= amount;
                txtInf.text = Idioma.Get("Paid").ToUpper() + ": " + creditado;
                UpdateCreditosTxt();
                yield return new WaitForSeconds(time);
            }
            SetDbValues();
        }
    }

    /// <summary>
    /// Entries of zero or less are ignored. Others are stored by the database, and the balance is
    /// then reloaded from it.
    /// </summary>
    public void AddExternalCredits(int entrada, int tipo = 1)
    {
        if (entrada <= 0)
        {
            return;
        }
        db.InsertCreditsFromExternal(entrada, tipo);
        GetDbValues();
    }

    public void CashOutCredits()
    {
        db.CashOut();
        GetDbValues();
        txtInf.text = Idioma.Get("Payment").ToUpper();
    }

    /// <summary>
    /// Each call resets the server's activity. With credits and a closed screen, the first branch
    /// opens the pay screen and reports call 0. A second call cashes out, zeroes credits, closes
    /// the screen and reports call 1. With zero credits nothing else happens.
    /// </summary>
    public void RetirarPagamento()
    {
        server.resetActivity();

        if (!sPgt && Creditos > 0)
        {
            EnableButtons(false);

            DateTime StartData = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            sPgt = true;
            pgtScreen.SetActive(sPgt);

            AudioManagerCHIV.instance.PlayTelaPagamento();

            pgtCredito.text = Idioma.Get("Credits").ToUpper() + ": " + Creditos.ToString();
            // The money shown is credits times the coin value / 100, formatted with ci.
            float dinheiro = (Creditos * variaveis.CurrentGameCoin) / 100f;
            pgtDinheiro.text = dinheiro.ToString("C", ci);
            pgtDisp.text = Idioma.Get("Device").ToUpper() + ": " + server.dispositivo;
            var val = GameObject.Find("pgt_Valida");
            if (val != null)
            {
                Text valT = val.GetComponent<Text>();
                if (valT != null)
                {
                    // The validation code is the count of whole seconds since the Unix epoch in
                    // UTC.
                    valT.text = Idioma.Get("Validation").ToUpper() + ": " + ((long)(DateTime.UtcNow - StartData).TotalSeconds).ToString();
                }
            }

            StartCoroutine(GoToServer(0));
        }
        else if (sPgt && Creditos > 0)
        {
            db.CashOut();
            Creditos = 0;
            GetDbValues();
            Pressclick = 0;
            sPgt = false;
            pgtScreen.SetActive(sPgt);
            EnableButtons(true);
            semaport = false;
            StartCoroutine(GoToServer(1));
        }
    }

    /// <summary>
    /// Polls the keyboard once per frame. R drives cash-out unless Pix is open, and the pay screen
    /// or Pix blocks every other key. When the database allows keyboard credits, the number keys
    /// add credits from a table chosen by InterfaceMode. In mode 1, keys 1 to 7 add 1, 2, 5, 10,
    /// 20, 50 and 100 times 100. In mode 2 they add 1, 5, 10, 20, 50, 100 and 200 times 100.
    /// </summary>
    private void ChecaTeclado()
    {
        if (Input.GetKeyDown(KeyCode.R) && !PixManager.PixAberto)
        {
            RetirarPagamento();
            return;
        }
        if (PixManager.PixAberto || sPgt) return;

        if (db == null)
        {
            db = new Database("hallo");
        }

        if (SystemConfig.Instance == null) return;

        if (db.GetCreditosPorTeclado()) {
            if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
            {
                cliqueCredito = 0;
                poeCredito(100);
            }

            if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliqueCredito = 0;
                    poeCredito(1 * 100);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliqueCredito = 0;
                    poeCredito(1 * 100);
                }
            }

            if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliqueCredito = 0;
                    poeCredito(2 * 100);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliqueCredito = 0;
                    poeCredito(5 * 100);
                }
            }

            if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliqueCredito = 0;
                    poeCredito(5 * 100);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliqueCredito = 0;
                    poeCredito(10 * 100);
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
                    cliqueCredito = 0;
                    poeCredito(10 * 100);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliqueCredito = 0;
                    poeCredito(20 * 100);
                }
            }

            if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliqueCredito = 0;
                    poeCredito(20 * 100);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliqueCredito = 0;
                    poeCredito(50 * 100);
                }
            }

            if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliqueCredito = 0;
                    poeCredito(50 * 100);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliqueCredito = 0;
                    poeCredito(100 * 100);
                }
            }

            if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    cliqueCredito = 0;
                    poeCredito(100 * 100);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    cliqueCredito = 0;
                    poeCredito(200 * 100);
                }
            }

            // X adds 50 in every interface mode while keyboard credits are on.
            if (Input.GetKeyDown(KeyCode.X))
            {
                poeCredito(50 * 1);
            }
        }

        // With keyboard credits off, key 4 in mode 0 still opens the admin screen.
        if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
        {
            if (!sPgt && SystemConfig.Instance.InterfaceMode == 0)
            {
                if (!db.GetCreditosPorTeclado())
                {
                    AdmScreen.Instance.showAdm();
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

        if (Input.GetKeyDown(KeyCode.T))
        {
            if (!sPgt && !autoMode && run)
            {
                if (!helpScr.activeInHierarchy)
                {
                    helpScr.SetActive(true);
                }
                else
                {
                    helpScr.GetComponent<HelpCH2>().NextByKey();
                }
            }
        }
        // While help is shown, every key below is ignored.
        if (helpScr.activeInHierarchy) return;

        // Releases are read before presses, so the held state reflects this frame's changes.
        if (Input.GetKeyUp(KeyCode.N))
        {
            nPressed = false;
        }

        if (Input.GetKeyUp(KeyCode.Y))
        {
            yPressed = false;
        }

        if (Input.GetKeyDown(KeyCode.N))
        {
            nPressed = true;
        }

        if (Input.GetKeyDown(KeyCode.Y))
        {
            yPressed = true;
        }

        // Holding N and Y together leaves for the menu and skips the single-key actions below for
        // that frame.
        if (nPressed && yPressed)
        {
            Menu();
            return;
        }

        if (Input.GetKeyDown(KeyCode.R) && run)
        {
            RetirarPagamento();
        }

        if (Input.GetKeyDown(KeyCode.F) && run)
        {
            turboToggle.isOn = !turboToggle.isOn;
        }

        if (Input.GetKeyDown(KeyCode.V))
        {
            if (!autoMode && run)
            {
                autoToggle.isOn = true;
            }
            else if (autoMode)
            {
                autoToggle.isOn = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.G) && run)
        {
            betUp();
        }

        if (Input.GetKeyDown(KeyCode.B) && run && !autoMode)
        {
            Jogar();
        }
        if (Input.GetKeyDown(KeyCode.Y) && run && !autoMode)
        {
            ToggleCard(0);
        }
        if (Input.GetKeyDown(KeyCode.J) && run && !autoMode)
        {
            ToggleCard(1);
        }
        if (Input.GetKeyDown(KeyCode.H) && run && !autoMode)
        {
            ToggleCard(2);
        }
        if (Input.GetKeyDown(KeyCode.M) && run && !autoMode)
        {
            ToggleCard(3);
        }
        if (Input.GetKeyDown(KeyCode.N) && run && !autoMode)
        {
            for (int i = 0; i < cartelas.Length; i++)
            {
                cartelas[i].RandomizeCard();
            }
        }
    }

    /// <summary>
    /// Stores an entry of a credits as external type 1 and clears any pending entry and its
    /// countdown. It then reloads the balance. Any exception is logged and dropped, leaving the
    /// shown balance as it was.
    /// </summary>
    public void poeCredito(int a)
    {
        Debug.Log("[ChampionIV.poeCredito] valor=" + a);
        if (a <= 0) return;
        if (server != null) server.resetActivity();
        if (db == null) db = new Database("hallo");
        try
        {
            db.GetCredito();
            db.InsertCreditsFromExternal(a, 1);
            entradaPendente = 0;
            ctDup = 0;
            GetDbValues();
            UpdateCreditosTxt();
            Debug.Log("[ChampionIV.poeCredito] gravado, credito=" + db.GetCredito());
        }
        catch (Exception ex)
        {
            Debug.LogWarning("[ChampionIV.poeCredito] falha: " + ex.Message);
        }
    }

    /// <summary>
    /// While ctDup is at least 1, this waits briefly, decrements ctDup and starts itself again. At
    /// zero it applies any pending entry. For example, a ctDup of 2 gives two restarts before
    /// FixEntrada.
    /// </summary>
    public IEnumerator preFix()
    {
        if (ctDup < 1)
        {
            if (entradaPendente > 0)
            {
                FixEntrada();
            }
            ctDup = 0;
        }
        else
        {
            yield return new WaitForSeconds(0.001f);
            ctDup--;
            callPrefix();
        }
    }

    public void callPrefix()
    {
        StartCoroutine(preFix());
    }

    /// <summary>
    /// Closes the pay screen and adds the pending entry as credits, truncating before dividing by
    /// the coin value. It also stores the entry, clears it and reloads from the database.
    /// </summary>
    public void FixEntrada()
    {
        if (entradaPendente > 0)
        {
            if (sPgt)
            {
                sPgt = false;
                pgtScreen.SetActive(sPgt);
            }
            Creditos += (int)entradaPendente / variaveis.CurrentGameCoin;
            db.InsertCreditsFromExternal((int)entradaPendente, 1);
            entradaPendente = 0;
            GetDbValues();
        }
    }

    /// <summary>
    /// Polls the keyboard and starts the onServer coroutine on every frame.
    /// </summary>
    void Update()
    {
        ChecaTeclado();
        StartCoroutine(onServer());
    }
}
