/*
 * Runs a 32-position roulette slot machine as a Unity component. The player spreads a bet of 0 to
 * 20 over eight slots and picks one of four coin values. Joga takes the stake, feeds one of four
 * rotating pots, builds the list of stop positions allowed for this spin and starts the wheel.
 * Roleta.OnStop is wired to exactly one handler at a time: OnFimGiro for real play, OnFimGiroDemo
 * for the attract demo, or OnFimReplay to resume a bonus interrupted by a shutdown. Credits are
 * held in Creditos and mirrored to Database, while PlayerPrefs keeps bets, pots, counters and the
 * bonus in progress. Start launches VerificarParametros once for configuration and pots, and
 * VerificarRealtime every five seconds for remote credits, limits and locking; cash-out goes
 * through Paga and EnviarCobranca.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BestHTTP;
using Leguar.TotalJSON;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Copa2002H
{
    public class Copa : MonoBehaviour
    {
        /// <summary>
        /// Raised by EnviarLogin with true when the login is accepted and false on any error or
        /// rejected status.
        /// </summary>
        public delegate void OnLoginResult(bool sucesso);

        /// <summary>
        /// Optional sequence counter; Joga advances it once per real spin when it is assigned.
        /// </summary>
        public LottoSeq Lotto;
        /// <summary>
        /// Buttons whose visibility follows the server's creditoteclado flag; VerificarParametros
        /// and VerificarRealtime both switch them.
        /// </summary>
        public GameObject[] noPayButtonMode;
        public GameObject pixButton;
        public Text txtID;
        public string GameName;
        /// <summary>
        /// Lets each play send at most one LogJogada result. Joga clears it, and whichever end
        /// handler logs first sets it.
        /// </summary>
        [NonSerialized]
        public bool logSent = false;
        /// <summary>
        /// useMorango and useMariachi decide which second-bonus screen IniciarCaldeirao opens;
        /// useMariachi wins when both are set.
        /// </summary>
        public bool useMorango;
        public bool useMariachi;
        public BonusGames scrMariachi;
        public Toggle[] tFormato;
        public Toggle tSound;
        public Statistics stat;
        /// <summary>
        /// Rebuilt on every toCurrency call.
        /// </summary>
        private static CultureInfo con;
        /// <summary>
        /// Static flag read by startDemoTimer, which does not enter demo while it is set; SairDemo
        /// clears it.
        /// </summary>
        public static bool spining = false;
        public Text pgtDisp;
        public FakeJackpot jackFake;
        public SubmitInputField pgPass;
        public GameObject pgtScreen;
        public Text pgtDinheiro;
        public Text pgtCredito;
        public Text pgtValida;
        public GameObject PenaltyModel;
        public RodadaGratisCopa bonusGratis;
        public HelpScr help;
        public GameObject demoBanner;
        /// <summary>
        /// Static flag shared by every instance; true while the attract sequence plays with no
        /// credit.
        /// </summary>
        public static bool demoMode = false;
        /// <summary>
        /// When set, Joga ignores the randomly drawn stop and uses posicaoPifada, which cycles 0,
        /// 8, 16, 24.
        /// </summary>
        public bool Pifado;
        public GameObject telaLog;
        public GameObject telaOperador;
        public BigWinRoleta bigWin;
        public genericMsg msgBox;
        public GameObject Replay;
        public ParticleCTL pEnche;
        public GameObject[] xis;
        /// <summary>
        /// Four fill meters, indexed by bonus type 0 to 3; a bonus opens only when incBottleState
        /// reports the meter full.
        /// </summary>
        public pocao[] Bottles;
        public GameObject autoPanel;
        public GameObject payFast;
        public SoundCTL snd;
        public Halloween888Caldeirao CaldeiraoSCR;
        public Halloween888Morango MorangoScr;
        public Halloween888Jackpot JackpotScr;
        public coinVal coinval;
        public PainelLed txtGanho;
        public PainelLed txtCreditos;
        /// <summary>
        /// One LED panel per pot; index i shows potesCreditos[i].
        /// </summary>
        public PainelLed[] txtJackpot;
        /// <summary>
        /// One LED panel per bet slot; index i shows apostas[i] and blinks when selected with the F
        /// key.
        /// </summary>
        public PainelLed[] txtBets;
        public RoletaCTL Roleta;
        /// <summary>
        /// Main game buttons; each one also leaves demo mode, and btns[1] stays clickable during
        /// demo.
        /// </summary>
        public Button[] btns;
        /// <summary>
        /// Player balance in hundredths of the currency unit; panels show it divided by the current
        /// coin, so 1250 with coin 25 reads as 50 credits.
        /// </summary>
        private int Creditos = 0;
        /// <summary>
        /// Win of the current spin in the same hundredths; PagarPremio counts it onto Creditos.
        /// </summary>
        private int ganhoAtual;

        /// <summary>
        /// PlayerPrefs keys for pots 0 to 3. Pot 0 pairs with the server's acum10 and pot 3 with
        /// acum7.
        /// </summary>
        private static readonly string[] potPrefix = { "GrandHM", "MajorHM", "MinorHM", "MiniHM" };
        /// <summary>
        /// Fallback pot floors and ceilings in hundredths (100000 is 1000.00), used until the
        /// server sends its own.
        /// </summary>
        private static readonly int[] potMinDefault = { 100000, 40000, 20000, 10000 };
        private static readonly int[] potMaxDefault = { 200000, 80000, 40000, 20000 };
        /// <summary>
        /// Index of the pot that gets the next stake share; it advances 0, 1, 2, 3, 0 on each play.
        /// </summary>
        private int poteVez;
        /// <summary>
        /// Set once VerificarParametros has merged pots with the server's; until then
        /// VerificarRealtime sends no pot values.
        /// </summary>
        private bool potesSincronizados;

        public event OnLoginResult EndLogin;

        /// <summary>
        /// Autoplay state; while true, each finished spin schedules the next Joga and cash-out is
        /// refused.
        /// </summary>
        private bool autoPlay;
        /// <summary>
        /// Bonus type being played; onEndBonus and onEndPenalty use it to empty the matching
        /// bottle.
        /// </summary>
        private int lastBonus;
        /// <summary>
        /// True while a bonus interrupted by a shutdown is replayed. OnFimGiro then skips the
        /// free-spin fallback and treats bottle 1 as full.
        /// </summary>
        private bool modoReplay;
        /// <summary>
        /// Set by Joga and cleared when the spin's result, payment or bonus is fully handled; it
        /// blocks cash-out and delays the server's payment lock.
        /// </summary>
        private bool jogadaEmAndamento;
        private bool bonusAtivo;
        /// <summary>
        /// Marks a bonus forced through destrava2; it clears only when the database value returns
        /// to 0, so the same request doesn't fire again.
        /// </summary>
        private bool bonusForcado;
        /// <summary>
        /// Step 0 to 5 of the attract sequence in DemoSequence.
        /// </summary>
        private int passoDemo;
        private GameObject penaltyInstance;
        [NonSerialized]
        public Database dbase;
        /// <summary>
        /// Server medians for acum1 to acum4 and acum6, copied to the database when the parameter
        /// version changes.
        /// </summary>
        private double acumulado1;
        private double acumulado2;
        private double acumulado3;
        private double acumulado4;
        private double acumulado6;
        /// <summary>
        /// Percent of each stake that AcumularPote moves into a pot.
        /// </summary>
        private double porcentAcumulado;
        private string dispositivo;
        private string usuario;
        /// <summary>
        /// Taps counted by showPass; the third tap reveals the password field.
        /// </summary>
        private int toquesSenha = 0;
        /// <summary>
        /// True while the payout screen is open. Paga's first call opens it and the second performs
        /// the cash-out.
        /// </summary>
        private bool telaPagamento;
        /// <summary>
        /// Rough idle time in seconds with no credit; VerificarRealtime adds 6 per cycle and
        /// returns to the main scene above 303.
        /// </summary>
        private int tempoOcioso;
        /// <summary>
        /// Presses counted by pagamentoClick; three are needed before Paga opens the payout screen.
        /// </summary>
        private int cliquesPagamento;
        /// <summary>
        /// Seconds since the last valid server JSON, in steps of 5; at 300 without a response the
        /// Bloqueado scene loads.
        /// </summary>
        private int tempoSemResposta;
        /// <summary>
        /// Version of the server parameters last applied; -1 when none has been stored yet.
        /// </summary>
        private int lastversion;
        private CultureInfo cultura;
        /// <summary>
        /// Running total, in credits, of stake minus win on losing spins. It is persisted and
        /// tested by PagarPremio before a false jackpot.
        /// </summary>
        private int caixa;
        private int apostaAtual;
        /// <summary>
        /// Spins since the last false jackpot, persisted. From 40 on, PodeJackpotFalso stops
        /// requiring full bets and RTP approval.
        /// </summary>
        private int rodadas;
        /// <summary>
        /// Outcome of the type 0 cobranca request: true only when the server answered success with
        /// msg Descreditado.
        /// </summary>
        private bool descreditado;
        /// <summary>
        /// True while a cobranca request is in flight; pagamentoClick ignores presses meanwhile.
        /// </summary>
        private bool cobrancaEnviando;
        private bool pagamentoIniciado;
        public bool loginFalhou;
        /// <summary>
        /// Next forced stop used when Pifado is set; Joga moves it on every play even when Pifado
        /// is off.
        /// </summary>
        private int posicaoPifada;
        private Jogada jogada;
        /// <summary>
        /// Stop of the last spin, also recorded as the start position of the next play.
        /// </summary>
        private int posicaoParada;
        /// <summary>
        /// True while the big-win banner waits; pagaRapido clears it so EsperaBigWin does not start
        /// a second payment.
        /// </summary>
        private bool esperandoBigWin;
        /// <summary>
        /// Handle of the running PagarPremio. Every starter checks it for null, so only one
        /// count-up runs at a time.
        /// </summary>
        private Coroutine pagamentoRotina;
        /// <summary>
        /// Credits won by the last line result; endFake adds it to the false jackpot's logged
        /// total.
        /// </summary>
        private int premioCreditos;
        /// <summary>
        /// Ticks of startDemoTimer with no credit; on the tick after 59 the demo starts.
        /// </summary>
        private int segundosSemCredito;
        /// <summary>
        /// Makes PagarPremio skip the pay sound wait and count every credit in one frame.
        /// </summary>
        private bool pagarRapido;
        private Coroutine esperaPagamentoRotina;
        /// <summary>
        /// waiter is the countdown used by preFix; eFix is a pending credit amount that FixEntrada
        /// adds when positive.
        /// </summary>
        public int waiter = 0;
        public double eFix = 0f;
        /// <summary>
        /// Held states of Y and N; both held together return to the game menu.
        /// </summary>
        private bool teclaY;
        private bool teclaN;
        /// <summary>
        /// Value of one credit for each coin index in hundredths: 10, 25, 50 and 100 are 0.10,
        /// 0.25, 0.50 and 1.00.
        /// </summary>
        private int[] coin = new int[]{10, 25, 50, 100};
        /// <summary>
        /// Pot values in hundredths, kept between potesMin and potesMax.
        /// </summary>
        private int[] potes = new int[4];
        private int[] potesMin = new int[4];
        private int[] potesMax = new int[4];
        /// <summary>
        /// Fractional pot contribution not yet added, per pot, so small stakes still add up over
        /// several plays.
        /// </summary>
        private double[] poteCarry = new double[4];
        /// <summary>
        /// Last pot values sent to the server in currency units; NaN until the first send, and
        /// passed to AcumuladoMerge.Resolver.
        /// </summary>
        private double[] potesSite = new double[]{double.NaN, double.NaN, double.NaN, double.NaN};
        /// <summary>
        /// Pots converted to credits of the current coin by integer division, for panels, bonus
        /// screens and the Jogada record.
        /// </summary>
        private int[] potesCreditos = new int[4];
        /// <summary>
        /// Bet per slot, 0 to 20. Slot 0 defaults to 2, and bonus 0 needs it at 2 or more.
        /// </summary>
        private int[] apostas = new int[]{2, 1, 1, 1, 1, 1, 1, 1};
        [NonSerialized]
        public int[] bonusPago = new int[] { -1, -1, -1, -1 };
        /// <summary>
        /// Positions 0 to 31 in shuffled order; demo step 3 walks it to find a low-paying non-bonus
        /// symbol.
        /// </summary>
        private List<int> posicoes = new List<int>();
        /// <summary>
        /// Set by SortearVarianteDemo each time the demo starts.
        /// </summary>
        private int demoVariante = 2;
        /// <summary>
        /// Last value given to HabilitarBotoes; Update reads it to gate keyboard shortcuts.
        /// </summary>
        private bool botoesAtivos = true;
        /// <summary>
        /// Slot chosen with the F key for the G key to raise; -1 when none is selected.
        /// </summary>
        private int apostaSelecionada = -1;

        /// <summary>
        /// Counts taps toward revealing the manual payout password field: 0 to 1 to 2 does nothing,
        /// and the third tap (3 &gt; 2) clears and shows the field and resets the count.
        /// </summary>
        public void showPass()
        {
            toquesSenha += 1;
            bool flag = this.toquesSenha > 2;
            if (flag)
            {
                this.pgPass.text = string.Empty;
                this.pgPass.gameObject.SetActive(true);
                this.toquesSenha = 0;
            }
        }

        public void pagamentoManual()
        {
            // Accepted only while the payout screen is open, against the password stored under
            // pgtPass or the built-in default when none is stored.
            bool flag = this.telaPagamento && this.pgPass.text == PlayerPrefs.GetString("pgtPass", "1234");
            if (flag)
            {
                // Records the payout origin before Paga, which with the screen already open
                // performs the cash-out.
                GlobalDatabase.MarcaOrigemSaida("senha");
                this.pgPass.text = string.Empty;
                this.pgPass.gameObject.SetActive(false);
                this.toquesSenha = 0;
                this.Paga();
            }
        }

        /// <summary>
        /// Tells the server about a payout. Type 0 is sent when the payout screen opens and sets
        /// descreditado from the answer; type 1 is sent after the cash-out and is repeated until
        /// the server confirms.
        /// </summary>
        private IEnumerator EnviarCobranca(int tipo)
        {
            MonoBehaviour.print("sendcobrar " + tipo);
            this.cobrancaEnviando = true;
            if (tipo == 0)
            {
                // A new type 0 request starts with descreditado false, so it only turns true on a
                // confirming answer.
                this.descreditado = false;
            }
            string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID + "&tipo=" + tipo.ToString();
            HTTPRequest request = new HTTPRequest(new Uri(url));
            yield return request.Send();
            if (request.Response != null)
            {
                JSON json = null;
                // A body that fails to parse leaves json null and is handled on the next line.
                try { json = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
                // Unparseable answers end the request with both flags cleared and no retry.
                if (json == null) { this.descreditado = false; this.cobrancaEnviando = false; yield break; }
                if (tipo == 0)
                {
                    this.descreditado = json.ContainsKey("success") && json.GetInt("success") == 1 && json.GetString("msg") == "Descreditado";
                }
                else if (json.ContainsKey("success") && json.GetInt("success") == 1 && json.GetString("msg") == "Cobrado")
                {
                    this.descreditado = false;
                }
                else
                {
                    // A type 1 answer that is not success with msg Cobrado starts a fresh request
                    // at once, with no delay between attempts.
                    base.StartCoroutine(this.EnviarCobranca(tipo));
                }
            }
            else
            {
                // With no response at all, nothing is retried; descreditado is just cleared.
                this.descreditado = false;
            }
            this.cobrancaEnviando = false;
        }

        /// <summary>
        /// Two-step cash-out, ignored during autoplay or a running play. The first call with credit
        /// opens the payout screen and reports it with type 0. The second call, made while the
        /// screen is open, moves the credit out through Database.CashOut, closes the screen and
        /// reports type 1. With zero credit it does nothing.
        /// </summary>
        public void Paga()
        {
            if (this.autoPlay || this.jogadaEmAndamento)
            {
                return;
            }
            this.tempoOcioso = 0;
            if (!this.telaPagamento && this.Creditos > 0)
            {
                // The validation stamp is the current UTC time in seconds since the Unix epoch,
                // shown as a double that can carry a fraction.
                DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                double validacao = (DateTime.UtcNow - epoch).TotalSeconds;
                this.telaPagamento = true;
                this.pgtScreen.SetActive(this.telaPagamento);
                this.pgtCredito.text = Idioma.Get("Credits") + ": " + this.Creditos.ToString();
                this.pgtDinheiro.text = this.ValorEmDinheiro();
                this.pgtValida.text = Idioma.Get("Validation") + ": " + validacao.ToString();
                this.pgPass.gameObject.SetActive(false);
                this.toquesSenha = 0;
                this.pgtDisp.text = Idioma.Get("Device") + ": " + this.dispositivo;
                base.StartCoroutine(this.EnviarCobranca(0));
            }
            else if (this.telaPagamento && this.Creditos > 0)
            {
                // The payout is recorded as a negative amount in credito_cobrado, and the amount
                // is kept under lastPay.
                this.stat.credito_cobrado -= this.Creditos;
                PlayerPrefs.SetInt("lastPay", this.Creditos);
                PlayerPrefs.Save();
                this.dbase.CashOut();
                this.Creditos = 0;
                // Credit is reloaded from the database after CashOut, so the panel shows what the
                // database now holds rather than assuming zero.
                this.GetDbValues();
                this.cliquesPagamento = 0;
                this.telaPagamento = false;
                this.AtualizarPainel();
                this.pgtScreen.SetActive(this.telaPagamento);
                this.pagamentoIniciado = false;
                base.StartCoroutine(this.EnviarCobranca(1));
            }
        }

        // Loop de consulta ao servidor: creditos remotos, limites e bloqueio.
        private IEnumerator VerificarRealtime()
        {
            // Polls for the component's whole life: one request, its handling, then a five-second
            // wait before the counters are updated.
            while (true)
            {
                string extra = string.Empty;
                // Pot values are reported only after VerificarParametros has merged them, so local
                // defaults don't overwrite the server's figures.
                if (this.potesSincronizados)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        // Hundredths become currency units, for example 150000 becomes 1500.
                        this.potesSite[i] = this.potes[i] / 100d;
                    }
                    // Sent in reverse order: pot 3 as acum7 through pot 0 as acum10. Invariant
                    // culture keeps a dot as the decimal separator.
                    extra = "&acum7=" + this.potesSite[3].ToString(CultureInfo.InvariantCulture) + "&acum8=" + this.potesSite[2].ToString(CultureInfo.InvariantCulture) + "&acum9=" + this.potesSite[1].ToString(CultureInfo.InvariantCulture) + "&acum10=" + this.potesSite[0].ToString(CultureInfo.InvariantCulture);
                }
                string url = Configs.Instance.Server.Address + "verificar_realtime_novo.php?idprod=" + this.dispositivo + extra + "&dispversion=" + this.lastversion + "&platform=" + SystemInfo.operatingSystem + "&version=" + Application.version;
                HTTPRequest request = new HTTPRequest(new Uri(url));
                yield return request.Send();
                if (request.Response == null)
                {
                    // The counter is reset only by a valid JSON answer, so 60 failed five-second
                    // cycles (300) lock the machine.
                    if (this.tempoSemResposta >= 300)
                    {
                        SceneManager.LoadScene("Bloqueado");
                    }
                    Debug.Log("WWW Error: " + url);
                }
                else if (!request.Response.DataAsText.Trim().StartsWith("{"))
                {
                    // A non-JSON answer is logged but does not reset tempoSemResposta, so it
                    // counts toward the lock like no answer.
                    Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + request.Response.DataAsText.Trim() + "\nde: " + url);
                }
                else
                {
                    JSON json = JSON.ParseString(request.Response.DataAsText.Trim());
                    this.tempoSemResposta = 0;
                    // limiteNegativo is forced to zero or below: 500 becomes -500 and -500 stays
                    // -500.
                    int limite = json.GetInt("limiteNegativo");
                    if (limite > 0)
                    {
                        limite = -limite;
                    }
                    LockCheck.instance.valor = limite;
                    int pagamentoAutomatico = json.GetInt("pagamentoAutomatico");
                    // A changed automatic-payment limit is stored and checkLock runs again against
                    // it.
                    if (pagamentoAutomatico != LockCheck.instance.maxCredit)
                    {
                        LockCheck.instance.maxCredit = pagamentoAutomatico;
                        LockCheck.instance.checkLock();
                    }
                    LockCheck.instance.uPass = json.GetString("codigoLiberacao");
                    // The cobrar buttons are refreshed only when Configs.AplicarPermissaoCobrar
                    // returns true for this answer.
                    if (Configs.AplicarPermissaoCobrar(json))
                    {
                        Configs.AtualizarBotoesCobrar(this.noPayButtonMode);
                    }
                    // A server reporting OFF sends the machine to the Bloqueado scene.
                    if (json.GetString("servidor") == "OFF")
                    {
                        SceneManager.LoadScene("Bloqueado");
                    }
                    else if (this.dbase.GetDestrava() != -1)
                    {
                        this.dbase.SetDestrava(int.Parse(json.GetString("destrava")));
                        if (this.dbase.GetDestrava2() != -1)
                        {
                            // destrava2 goes through Database.SafeInt, while destrava uses
                            // int.Parse.
                            this.dbase.SetDestrava2(Database.SafeInt(json.GetString("destrava2")));
                        }
                    }
                    // The server's reset of the virtual reading is honoured only when the player
                    // has no credit.
                    if (int.Parse(json.GetString("zerarLeituraVirtual")) == 1 && this.Creditos < 1)
                    {
                        this.dbase.ClearVirtual();
                        SceneUtils.LoadGameMenu(false);
                        Debug.Log("Limpou Virtual");
                    }
                    if (AdmScreen.Instance != null)
                    {
                        AdmScreen.Instance.SyncServidor(json.GetString("enviar_leitura"));
                    }
                    // SC means no pending remote credit; any other value is read as a whole
                    // number.
                    if (json.GetString("creditos") != "SC")
                    {
                        this.tempoOcioso = 0;
                        // The server sends whole currency units; multiplying by 100 turns 5 into
                        // 500, which is 5.00 in credit.
                        int creditosSite = int.Parse(json.GetString("creditos"));
                        if (creditosSite > 0)
                        {
                            // An open payout screen is confirmed first, so the old balance is
                            // cashed out before the new credit arrives.
                            if (this.telaPagamento)
                            {
                                this.Paga();
                            }
                            this.SairDemo();
                            creditosSite = creditosSite * 100;
                            this.Creditos += creditosSite;
                            this.stat.credito_colocado += creditosSite;
                            PlayerPrefs.SetInt("lastReceived", creditosSite);
                            PlayerPrefs.Save();
                            // The credit is recorded in the database with origin 2; poeCredito
                            // uses origin 1 for local credit.
                            this.dbase.InsertCreditsFromExternal(creditosSite, 2);
                            this.AtualizarPainel();
                            // Above the automatic-payment limit, autoplay stops, the running play
                            // and any bonus are allowed to finish, and then the payment screen is
                            // shown. This polling loop pauses while it waits.
                            if (this.Creditos > LockCheck.instance.maxCredit)
                            {
                                LockCheck.instance.waitBonus = true;
                                if (this.autoPlay)
                                {
                                    this.toggleAuto();
                                }
                                while (this.jogadaEmAndamento || this.bonusAtivo)
                                {
                                    yield return new WaitForEndOfFrame();
                                }
                                LockCheck.instance.waitBonus = false;
                                LockCheck.instance.showPgt();
                                LockCheck.instance.updatePGS();
                            }
                        }
                        // -7 is a remote cash-out request. It goes through Paga when LockCheck is
                        // not showing its payment state, and straight to CobrarCreditos when it
                        // is.
                        if (creditosSite == -7)
                        {
                            GlobalDatabase.MarcaOrigemSaida("site");
                            if (!LockCheck.instance.sPgt)
                            {
                                this.Paga();
                            }
                            else
                            {
                                this.CobrarCreditos();
                            }
                        }
                    }
                }
                yield return new WaitForSeconds(5f);
                if (this.Creditos <= 0)
                {
                    // Idle time grows only without credit, by 6 per cycle: 51 cycles give 306,
                    // which passes the 303 limit.
                    this.tempoOcioso += 6;
                }
                // Grows every cycle even after a good answer, so a valid answer in each cycle
                // keeps it at 5 at most.
                this.tempoSemResposta += 5;
                if (this.tempoOcioso > 303 && this.Creditos <= 0)
                {
                    // After long idle time with no credit, the game scene is unloaded and the main
                    // scene loaded.
                    SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
                    SceneUtils.LoadMainScene();
                }
            }
        }

        // Config dos potes e parametros do site, lida uma vez ao iniciar.
        private IEnumerator VerificarParametros()
        {
            // Runs once from Start; a missing or non-JSON answer ends it with nothing applied and
            // no retry.
            string url = Configs.Instance.Server.Address + "verificar_parametros_novo.php?idprod=" + this.dispositivo;
            HTTPRequest request = new HTTPRequest(new Uri(url));
            yield return request.Send();
            if (request.Response == null)
            {
                Debug.Log("WWW Error: " + url);
                yield break;
            }
            if (!request.Response.DataAsText.Trim().StartsWith("{"))
            {
                Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + request.Response.DataAsText.Trim() + "\nde: " + url);
                yield break;
            }
            JSON json = JSON.ParseString(request.Response.DataAsText.Trim());
            // Parsed outside the try block, so an exception here ends the coroutine before any
            // setting below is applied.
            int versao = int.Parse(json.GetString("lastversion"));
            try
            {
                // Server keys in pot order: acum10 feeds pot 0 and acum7 feeds pot 3.
                string[] chaves = new string[]{"acum10", "acum9", "acum8", "acum7"};
                CultureInfo invariante = CultureInfo.InvariantCulture;
                for (int i = 0; i < 4; i++)
                {
                    // Limits arrive in currency units and are rounded into hundredths: 1000.5
                    // becomes 100050.
                    this.potesMin[i] = (int)Math.Round(double.Parse(json.GetString(chaves[i] + "min"), invariante) * 100d);
                    this.potesMax[i] = (int)Math.Round(double.Parse(json.GetString(chaves[i] + "max"), invariante) * 100d);
                    double medio = double.Parse(json.GetString(chaves[i] + "med"), invariante);
                    // The local value, the server median and the last value sent (NaN before any
                    // send) are merged in currency units, then converted back to hundredths.
                    double valor = AcumuladoMerge.Resolver(this.potes[i] / 100d, medio, this.potesSite[i]);
                    this.potes[i] = (int)Math.Round(valor * 100d);
                    // Stored so CarregarPotes uses the server limits on the next start.
                    PlayerPrefs.SetInt(potPrefix[i] + "Min", this.potesMin[i]);
                    PlayerPrefs.SetInt(potPrefix[i] + "Max", this.potesMax[i]);
                }
                this.dbase.SetAcuPor(double.Parse(json.GetString("porcent_acumu"), invariante));
                this.porcentAcumulado = this.dbase.acupor;
                // Merged pots are saved and marked synchronised, so VerificarRealtime starts
                // reporting them from its next cycle.
                this.SalvarPotes();
                this.potesSincronizados = true;
                this.AtualizarPotesCreditos();
                this.AtualizarPainel();
            }
            catch (Exception ex)
            {
                // Any missing or malformed pot field leaves the pots on their local values and
                // potesSincronizados false for the rest of this session.
                Debug.LogWarning("Copa: config de potes invalida do site: " + ex.Message);
            }
            // The block runs only when the server's parameter version differs from the one stored.
            // lastversion is saved at its end, so a failure partway through makes it run again on
            // the next start.
            if (versao != this.lastversion)
            {
                this.acumulado1 = double.Parse(json.GetString("acum1med"), CultureInfo.InvariantCulture);
                this.acumulado2 = double.Parse(json.GetString("acum2med"), CultureInfo.InvariantCulture);
                this.acumulado3 = double.Parse(json.GetString("acum3med"), CultureInfo.InvariantCulture);
                this.acumulado4 = double.Parse(json.GetString("acum4med"), CultureInfo.InvariantCulture);
                this.acumulado6 = double.Parse(json.GetString("acum6med"), CultureInfo.InvariantCulture);
                this.dbase.SetAcumulado(0, this.acumulado1);
                this.dbase.SetAcumulado(1, this.acumulado2);
                this.dbase.SetAcumulado(2, this.acumulado3);
                this.dbase.SetAcumulado(3, this.acumulado4);
                // acum6 values are stored multiplied by 100, while acum1 to acum4 are stored as
                // received.
                this.dbase.SetAcumulado(5, this.acumulado6 * 100d);
                Debug.LogError("Site Alterou parametro: ");
                Debug.LogError("Anterior: " + this.lastversion + " atual: " + versao);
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
                this.dbase.SetAcum6Ini(double.Parse(json.GetString("acum6min"), CultureInfo.InvariantCulture) * 100d);
                this.dbase.setAcum6Max(double.Parse(json.GetString("acum6max"), CultureInfo.InvariantCulture) * 100d);
                this.AtualizarPainel();
                this.dbase.SetCentavosBingo(int.Parse(json.GetString("centavosbingo")));
                this.dbase.SetMatematicaSlot(int.Parse(json.GetString("matematica_slot")));
                this.dbase.SetModoSlot(int.Parse(json.GetString("modo_slot")));
                this.dbase.SetDificul(int.Parse(json.GetString("dificuldade")));
                this.lastversion = versao;
                PlayerPrefs.SetInt("lastversion", this.lastversion);
            }
            // Reset requests from the server clear the virtual and partial readings in
            // GlobalDatabase.
            bool zerarVirtual = int.Parse(json.GetString("zerarleituravirtual")) == 1;
            bool zerarParcial = int.Parse(json.GetString("zerarleituraparcial")) == 1;
            if (zerarVirtual)
            {
                GlobalDatabase.Instance.ClearVirtual(this.dbase);
                Debug.LogError("Recebeu zerar virtual do site");
            }
            if (zerarParcial)
            {
                GlobalDatabase.Instance.ZeraParcial();
                Debug.LogError("Recebeu zerar parcial do site");
            }
            // creditoteclado controls both keyboard credit insertion in Update and the visibility
            // of the cobrar buttons.
            this.dbase.SetCreditosPorTeclado(int.Parse(json.GetString("creditoteclado")) == 1);
            Configs.AplicarPermissaoCobrar(json);
            Configs.Instance.showCobrar = int.Parse(json.GetString("creditoteclado")) == 1;
            MonoBehaviour.print("Botao cobrar: " + Configs.Instance.showCobrar);
            foreach (GameObject botao in this.noPayButtonMode)
            {
                botao.SetActive(Configs.Instance.showCobrar);
            }
            // Same destrava synchronisation as in VerificarRealtime, skipped while the local value
            // is -1.
            if (this.dbase.GetDestrava() != -1)
            {
                this.dbase.SetDestrava(int.Parse(json.GetString("destrava")));
                if (this.dbase.GetDestrava2() != -1)
                {
                    this.dbase.SetDestrava2(Database.SafeInt(json.GetString("destrava2")));
                }
            }
            int maxCredit = LockCheck.instance.maxCredit;
            // Only a value that parses and differs from the current one replaces the
            // automatic-payment limit and runs checkLock.
            if (int.TryParse(json.GetString("pagamento_automatico"), out maxCredit) && maxCredit != LockCheck.instance.maxCredit)
            {
                LockCheck.instance.maxCredit = maxCredit;
                LockCheck.instance.checkLock();
            }
            // roleta_multi inside dadosroleta enables coin lowering in AjustarAposta; any value
            // other than "1" disables it.
            JSON dadosRoleta = json.GetJSON("dadosroleta");
            GlobalDatabase.Instance.RoletaMulti = false;
            if (dadosRoleta.GetString("roleta_multi") == "1")
            {
                GlobalDatabase.Instance.RoletaMulti = true;
            }
            if (PixManager.instance != null)
            {
                PixManager.instance.setPixState(int.Parse(json.GetString("pix_habilitado")) == 1);
            }
            // Marks the Pix check done and shows the Pix button only when Pix is enabled.
            SystemConfig.Instance.pixChecked = true;
            this.pixButton.SetActive(SystemConfig.Instance.pixEnabled);
        }

        /// <summary>
        /// Asks the server to lock the pot. destrava is set to -1 first so polling doesn't
        /// overwrite it. The request repeats every second, with no limit, until the body is exactly
        /// OK, then destrava becomes 0.
        /// </summary>
        private IEnumerator TravarAcumulado()
        {
            if (this.dbase.GetDestrava() != -1)
            {
                this.dbase.SetDestrava(-1);
            }
            string url = Configs.Instance.Server.Address + "travar_acumulado.php?idprod=" + this.dispositivo;
            while (true)
            {
                Debug.Log("Travando...");
                HTTPRequest request = new HTTPRequest(new Uri(url));
                yield return request.Send();
                if (request.Response == null)
                {
                    Debug.Log("WWW Error: " + url);
                }
                else if (request.Response.DataAsText.Trim().Equals("OK"))
                {
                    Debug.Log("Travado!");
                    this.dbase.SetDestrava(0);
                    yield break;
                }
                else
                {
                    Debug.Log("Server Error: " + url);
                }
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Needs three presses while nothing blocks a payout. Any press during autoplay, a running
        /// play, a pending cobranca or a payout already under way resets the count to zero.
        /// </summary>
        public void pagamentoClick()
        {
            if (this.autoPlay || this.jogadaEmAndamento || this.cobrancaEnviando || this.pagamentoIniciado)
            {
                this.cliquesPagamento = 0;
                return;
            }
            this.cliquesPagamento++;
            if (this.cliquesPagamento >= 3 && !this.telaPagamento && this.Creditos > 0)
            {
                // Both flags are set before Paga, so further presses are ignored until the type 0
                // request clears cobrancaEnviando.
                this.cobrancaEnviando = true;
                this.pagamentoIniciado = true;
                this.Paga();
            }
        }

        /// <summary>
        /// Formats the database credit as money for the payout screen. Credit is stored in
        /// hundredths, so with altCoin 0 a value of 1250 is shown as 12,50 in pt-BR currency.
        /// </summary>
        private string ValorEmDinheiro()
        {
            if (PlayerPrefs.GetInt("altCoin", 0) == 0)
            {
                this.cultura = CultureInfo.CreateSpecificCulture("pt-BR");
                return ((double)(this.dbase.GetCredito() / 100f)).ToString("C", this.cultura);
            }
            // With altCoin set, the es-PY format is used with the value times 1000: 1250 becomes
            // 12.5 × 1000 = 12500, and "gS" is removed from the text.
            this.cultura = CultureInfo.CreateSpecificCulture("es-PY");
            return (this.dbase.GetCredito() / 100f * 1000d).ToString("C", this.cultura).Replace("gS", string.Empty);
        }

        /// <summary>
        /// Writes the in-memory balance to the database; Joga calls it right after taking the
        /// stake.
        /// </summary>
        private void SalvarCredito()
        {
            this.dbase.SetCredito(this.Creditos);
        }

        /// <summary>
        /// Flips autoplay after leaving demo; switching it on starts a play at once, and later
        /// plays are scheduled by the spin handlers.
        /// </summary>
        public void toggleAuto()
        {
            this.SairDemo();
            this.autoPlay = !this.autoPlay;
            this.autoPanel.SetActive(this.autoPlay);
            if (this.autoPlay)
            {
                this.Joga();
            }
        }

        /// <summary>
        /// Builds the login request. The device id comes from HardwareID with '-' and ':' removed.
        /// The password is hashed with Config.SHA1 after appending Config.Pass_Salt. The rv
        /// parameter is added only when a reseller code is given.
        /// </summary>
        public void sendLogin(string usuarioLogin, string senha, string extra, string revenda)
        {
            HardwareID hardware = new HardwareID();
            Config.DevID = hardware.getAnId().Replace("-", string.Empty).Replace(":", string.Empty);
            Config.Pass = senha;
            Config.User = usuarioLogin;
            Config.finalPass = Config.SHA1(senha + Config.Pass_Salt);
            string url;
            if (revenda.Length > 0)
            {
                url = Config.Server + "rotinas_987/identificaCliente.php?id=" + usuarioLogin + "&si=" + Config.finalPass + "&v=" + Config.AppVer + "&did=" + Config.DevID + "&rv=" + revenda;
            }
            else
            {
                url = Config.Server + "rotinas_987/identificaCliente.php?id=" + usuarioLogin + "&si=" + Config.finalPass + "&v=" + Config.AppVer + "&did=" + Config.DevID;
            }
            base.StartCoroutine(this.EnviarLogin(url));
        }

        private IEnumerator EnviarLogin(string url)
        {
            // Only the part before '?' is logged, so the query with the id and the hash never
            // reaches the log.
            string urlLog = url.Split('?')[0];
            this.loginFalhou = false;
            WWW www = new WWW(url);
            yield return www;
            Debug.Log("veio: " + www.text + " de " + urlLog);
            if (www.error != null)
            {
                MonoBehaviour.print("servidor " + urlLog);
                MonoBehaviour.print("Erro:" + www.error);
                this.msgBox.showMsg("(" + www.error + ")");
                this.loginFalhou = true;
            }
            else
            {
                // The answer is pipe-separated. Field 0 is the status, field 1 the player id, and
                // field 4 must equal Config.AppVer.
                string[] partes = www.text.Split('|');
                string status = partes[0].Trim();
                Debug.Log(partes[0]);
                MonoBehaviour.print("servidor " + urlLog);
                if (status.Contains("OKSI"))
                {
                    // OKSI with a missing or different version field is treated as a failure and
                    // shows the status text.
                    if (partes.Length > 4 && partes[4] == Config.AppVer)
                    {
                        // A successful login also restarts RestaurarBonus, so an interrupted bonus
                        // is replayed after logging in.
                        base.StartCoroutine(this.RestaurarBonus());
                        Debug.Log("Logado com sucesso 1");
                        Config.idJogador = partes[1];
                        Config.logado = true;
                        this.loginFalhou = false;
                        if (this.EndLogin != null)
                        {
                            this.EndLogin(true);
                        }
                    }
                    else
                    {
                        this.msgBox.showMsg(status);
                        this.loginFalhou = true;
                    }
                }
                else if (status.Contains("NOSI"))
                {
                    this.msgBox.showMsg(status);
                    this.loginFalhou = true;
                    Debug.Log("Erro login: NOSI");
                }
                else if (status.Contains("NOSH"))
                {
                    this.msgBox.showMsg(status);
                    this.loginFalhou = true;
                    Debug.Log("Erro login: NOSH");
                }
                else if (status.Contains("NORV"))
                {
                    this.msgBox.showMsg(status);
                    this.loginFalhou = true;
                    Debug.Log("Erro login: NORV");
                }
                else
                {
                    this.msgBox.showMsg(status);
                    this.loginFalhou = true;
                }
            }
            // Every failure path raises EndLogin(false) once, here at the end.
            if (this.loginFalhou && this.EndLogin != null)
            {
                this.EndLogin(false);
            }
        }

        /// <summary>
        /// Reloads admin data, the balance and the pot percentage from the database; every external
        /// credit change goes through here to resync Creditos.
        /// </summary>
        public void GetDbValues()
        {
            this.dbase.GetAdmin();
            Creditos = this.dbase.GetCredito();
            this.porcentAcumulado = this.dbase.acupor;
        }

        private void Start()
        {
            // The database is created before anything reads credit, and lastversion is loaded
            // before VerificarParametros can compare it.
            ScreenHelper.Apply(1920, 1080, true);
            this.dbase = new Database("hallo");
            this.GetDbValues();
            this.dispositivo = GlobalDatabase.Instance.DeviceID;
            this.usuario = GlobalDatabase.Instance.Username;
            this.lastversion = PlayerPrefs.GetInt("lastversion", -1);
            this.coinval.coinIndex = PlayerPrefs.GetInt(this.GameName + "coinIndex", 0);
            if (this.txtID != null)
            {
                this.txtID.text = "ID: " + this.dispositivo;
            }
            // Both server coroutines stop at their first request, so CarregarPotes below fills the
            // pots before any server merge runs.
            base.StartCoroutine(this.VerificarParametros());
            base.StartCoroutine(this.VerificarRealtime());
            this.CarregarPotes();
            this.CarregarApostas();
            this.AtualizarPainel();
            // caixa and rodadas are restored, so the false-jackpot conditions survive restarts.
            this.caixa = PlayerPrefs.GetInt(this.GameName + "CaixaCopa", 0);
            this.rodadas = PlayerPrefs.GetInt(this.GameName + "RodadasCopa", 0);
            this.jogada = new Jogada();
            // Buttons stay off until RestaurarBonus decides whether a bonus must be replayed.
            this.HabilitarBotoes(false);
            // Removing before adding keeps OnTrocaMoeda subscribed exactly once.
            this.coinval.onChangeCoin -= new coinVal.OnChangeCoin(this.OnTrocaMoeda);
            this.coinval.onChangeCoin += new coinVal.OnChangeCoin(this.OnTrocaMoeda);
            foreach (Button button in this.btns)
            {
                button.onClick.AddListener(new UnityAction(this.SairDemo));
            }
            // Positions 0 to 31 are shuffled once here and again at each demo step 3.
            for (int i = 0; i < 32; i++)
            {
                this.posicoes.Add(i);
            }
            this.suffleList(this.posicoes);
            foreach (pocao pocao in this.Bottles)
            {
                // Each bottle gets the game name appended to its BottleBonus string before it
                // redraws its state.
                pocao.BottleBonus += this.GameName;
                pocao.refreshBottle();
            }
            base.StartCoroutine(this.RestaurarBonus());
            this.pixButton.SetActive(SystemConfig.Instance.pixEnabled);
        }

        /// <summary>
        /// Drops the Pix subscription that goToPix adds, so a destroyed instance isn't called back.
        /// </summary>
        private void OnDestroy()
        {
            if (PixManager.instance != null)
            {
                PixManager.instance.onPix -= new PixManager.OnPix(this.OnPixRecebido);
            }
        }

        /// <summary>
        /// Opens the Pix screen only when Pix is enabled and its UI exists, subscribing
        /// OnPixRecebido exactly once.
        /// </summary>
        public void goToPix()
        {
            if (SystemConfig.Instance.pixEnabled && PixManager.instance != null && PixManager.instance.pixUI != null)
            {
                PixManager.instance.pixUI.SetActive(true);
                PixManager.instance.onPix -= new PixManager.OnPix(this.OnPixRecebido);
                PixManager.instance.onPix += new PixManager.OnPix(this.OnPixRecebido);
            }
        }

        /// <summary>
        /// Pix credit is written elsewhere, so the balance is reread from the database and the
        /// panels redrawn.
        /// </summary>
        private void OnPixRecebido()
        {
            this.GetDbValues();
            this.AtualizarPainel();
        }

        // Se o jogo fechou no meio de um bonus, repete a parada da roleta e reabre o bonus.
        private IEnumerator RestaurarBonus()
        {
            // The lastBonus key is saved by showBonus and set back to -1 when a bonus ends, so a
            // value from 0 to 3 means the game closed mid-bonus.
            int ultimoBonus = PlayerPrefs.GetInt(this.GameName + "lastBonus", -1);
            int posicao = -1;
            // Each bonus type maps to the wheel position of its symbol: 0 to 0, 1 to 16, 2 to 24,
            // 3 to 8.
            if (ultimoBonus == 0)
            {
                posicao = 0;
            }
            else if (ultimoBonus == 1)
            {
                posicao = 16;
            }
            else if (ultimoBonus == 2)
            {
                posicao = 24;
            }
            else if (ultimoBonus == 3)
            {
                posicao = 8;
            }
            yield return new WaitForSeconds(1f);
            if (ultimoBonus > -1)
            {
                // The replay spin goes to that position, and OnFimReplay opens the bonus from the
                // symbol it lands on.
                this.modoReplay = true;
                this.Roleta.OnStop -= this.OnFimGiroDemo;
                this.Roleta.OnStop -= this.OnFimReplay;
                this.Roleta.OnStop += this.OnFimReplay;
                this.HabilitarBotoes(false);
                this.Replay.SetActive(true);
                yield return new WaitForSeconds(1f);
                this.Roleta.doReplay(posicao);
            }
            else
            {
                // With no bonus to replay, the demo timer starts when there is no credit and the
                // buttons are enabled.
                if (this.Creditos < 1)
                {
                    this.startDemoTimer();
                }
                this.HabilitarBotoes(true);
            }
        }

        /// <summary>
        /// Converts pots to credits of the newly chosen coin by integer division: pot 100050 with
        /// coin 25 gives 4002, dropping the remainder.
        /// </summary>
        private void OnTrocaMoeda(int indice)
        {
            this.SairDemo();
            for (int i = 0; i < 4; i++)
            {
                this.potesCreditos[i] = this.potes[i] / this.coin[indice];
            }
        }

        /// <summary>
        /// Same conversion using the current coin index; it runs after every pot change.
        /// </summary>
        private void AtualizarPotesCreditos()
        {
            int num = this.coin[this.coinval.coinIndex];
            for (int i = 0; i < 4; i++)
            {
                this.potesCreditos[i] = this.potes[i] / num;
            }
        }

        /// <summary>
        /// Loads limits, values and carry for each pot. A pot never saved starts at its floor, and
        /// the stored rotation index is taken modulo 4.
        /// </summary>
        private void CarregarPotes()
        {
            for (int i = 0; i < 4; i++)
            {
                this.potesMin[i] = PlayerPrefs.GetInt(potPrefix[i] + "Min", potMinDefault[i]);
                this.potesMax[i] = PlayerPrefs.GetInt(potPrefix[i] + "Max", potMaxDefault[i]);
                this.potes[i] = PlayerPrefs.GetInt(potPrefix[i], this.potesMin[i]);
                this.poteCarry[i] = (double)PlayerPrefs.GetFloat(this.GameName + "poteCarry" + i, 0f);
            }
            this.poteVez = PlayerPrefs.GetInt(this.GameName + "poteVez", 0) % 4;
            this.AtualizarPotesCreditos();
        }

        /// <summary>
        /// Persists pot values, carries and the rotation index together, so a restart resumes the
        /// same rotation.
        /// </summary>
        private void SalvarPotes()
        {
            for (int i = 0; i < 4; i++)
            {
                PlayerPrefs.SetInt(potPrefix[i], this.potes[i]);
                PlayerPrefs.SetFloat(this.GameName + "poteCarry" + i, (float)this.poteCarry[i]);
            }
            PlayerPrefs.SetInt(this.GameName + "poteVez", this.poteVez);
            PlayerPrefs.Save();
        }

        // A cada aposta um pote recebe a sua cota, em rodizio; a fracao fica guardada no carry.
        private void AcumularPote(int aposta)
        {
            int pote = this.poteVez;
            this.poteVez = (this.poteVez + 1) % 4;
            if (this.potes[pote] < this.potesMax[pote])
            {
                this.poteCarry[pote] += aposta * this.porcentAcumulado / 100d;
                int inteiro = (int)this.poteCarry[pote];
                if (inteiro > 0)
                {
                    this.poteCarry[pote] -= inteiro;
                    // Capped at the ceiling: 199998 + 4 with max 200000 gives 200000, and the
                    // excess is dropped.
                    this.potes[pote] = Math.Min(this.potes[pote] + inteiro, this.potesMax[pote]);
                }
            }
            this.SalvarPotes();
            this.AtualizarPotesCreditos();
        }

        /// <summary>
        /// After a pot pays it goes back to its floor with no carry; saving and conversion follow
        /// at once.
        /// </summary>
        private void ResetarPote(int index)
        {
            this.potes[index] = this.potesMin[index];
            this.poteCarry[index] = 0.0;
            this.SalvarPotes();
            this.AtualizarPotesCreditos();
        }

        /// <summary>
        /// Decides whether a stop position may be offered. A positive prize, in hundredths, is
        /// checked with Rtp.PodePagar; a zero prize asks Rtp.PrecisaPagar. The virtual in and out
        /// figures are only printed.
        /// </summary>
        public bool downDificult(int acumu)
        {
            int sai = GlobalDatabase.Instance.SaidaVirtual / 100;
            int ent = GlobalDatabase.Instance.EntradaVirtual / 100;
            MonoBehaviour.print(ent + " " + sai + " " + acumu);
            bool pode = acumu > 0 ? Rtp.PodePagar(acumu) : Rtp.PrecisaPagar();
            MonoBehaviour.print("[RTP] Copa alvo=" + (Rtp.Alvo * 100f).ToString("0") + "% atual=" + (Rtp.Atual * 100f).ToString("0.0") + "% saldo=" + Rtp.Saldo + " premio=" + acumu + " -> " + (pode ? "PODE PAGAR" : "SEGURA"));
            return pode;
        }

        /// <summary>
        /// Starts a real spin. It leaves demo, takes the stake, feeds a pot, updates statistics and
        /// picks a stop position. OnFimGiro handles the outcome.
        /// </summary>
        public void Joga()
        {
            if (ServerCreditManager.Instance != null && ServerCreditManager.Instance.IsBlocked())
                return;
            // Starting a play cancels any F-key slot selection and stops its blinking.
            if (this.apostaSelecionada > -1)
            {
                this.apostaSelecionada = -1;
                for (int i = 0; i < this.txtBets.Length; i++)
                {
                    this.txtBets[i].enableBlink(false);
                }
            }
            this.SairDemo();
            this.jogada = new Jogada();
            // The Jogada record keeps the balance, positions, coin and pots before the stake is
            // taken.
            this.jogada.Credito = this.Creditos;
            this.jogada.StartPos = this.posicaoParada;
            this.jogada.CoinIndex = this.coinval.coinIndex;
            this.jogada.Acum1 = this.potesCreditos[0];
            this.jogada.Acum2 = this.potesCreditos[1];
            this.jogada.Acum3 = this.potesCreditos[2];
            this.jogada.Acum4 = this.potesCreditos[3];
            int num = 0;
            // Stake is the sum of the bets times the coin: default bets {2,1,1,1,1,1,1,1} with
            // coin 10 give 9 × 10 = 90.
            for (int i = 0; i < this.apostas.Length; i++)
            {
                num += this.apostas[i] * this.coin[this.coinval.coinIndex];
            }
            // All bets at zero gives an error sound and stops autoplay.
            if (num == 0)
            {
                this.snd.error();
                this.autoPlay = false;
                this.autoPanel.SetActive(false);
                return;
            }
            // A stake larger than the balance stops autoplay and hands over to AjustarAposta,
            // which lowers the bet and may start the play itself.
            if (num > this.Creditos)
            {
                this.autoPanel.SetActive(false);
                this.autoPlay = false;
                this.AjustarAposta();
                return;
            }
            this.bonusPago = new int[]{-1, -1, -1, -1};
            this.logSent = false;
            LogJogada.instance.initLuz(this.Creditos, this.apostas, this.potesCreditos, this.autoPlay, this.GameName, this.posicaoParada);
            this.apostaAtual = num;
            this.Creditos -= num;
            this.dbase.IncreaseApostado(num);
            this.SalvarCredito();
            this.jogadaEmAndamento = true;
            // The round counter, the pot share and the statistics are updated before the wheel
            // turns, so they count even if the game closes mid-spin.
            this.ContarRodada();
            this.AcumularPote(num);
            this.stat.total_apostado += num;
            this.stat.qt_jogada++;
            this.stat.qt_joga_auto += this.autoPlay ? 1 : 0;
            this.stat.apostado_slot1 += this.apostas[0] > 0 ? 1 : 0;
            this.stat.apostado_slot2 += this.apostas[1] > 0 ? 1 : 0;
            this.stat.apostado_slot3 += this.apostas[2] > 0 ? 1 : 0;
            this.stat.apostado_slot4 += this.apostas[3] > 0 ? 1 : 0;
            this.stat.apostado_slot5 += this.apostas[4] > 0 ? 1 : 0;
            this.stat.apostado_slot6 += this.apostas[5] > 0 ? 1 : 0;
            this.stat.apostado_slot7 += this.apostas[6] > 0 ? 1 : 0;
            this.stat.apostado_slot8 += this.apostas[7] > 0 ? 1 : 0;
            this.stat.valor_credito_10 += this.coinval.coinIndex == 0 ? 1 : 0;
            this.stat.valor_credito_25 += this.coinval.coinIndex == 1 ? 1 : 0;
            this.stat.valor_credito_50 += this.coinval.coinIndex == 2 ? 1 : 0;
            this.stat.valor_credito_1 += this.coinval.coinIndex == 3 ? 1 : 0;
            this.AtualizarPainel();
            this.HabilitarBotoes(false);
            // Every other stop handler is removed, so only OnFimGiro receives this spin's result.
            this.Roleta.OnStop -= new RoletaCTL.OnEndSpin(this.OnFimReplay);
            this.Roleta.OnStop -= new RoletaCTL.OnEndSpin(this.OnFimGiroDemo);
            this.Roleta.OnStop -= new RoletaCTL.OnEndSpin(this.OnFimGiro);
            this.Roleta.OnStop += new RoletaCTL.OnEndSpin(this.OnFimGiro);
            List<int> list = new List<int>();
            list.Clear();
            // The stop list starts with the 21 positions outside the 11 paying or bonus ones
            // excluded here.
            for (int i = 0; i < 32; i++)
            {
                if (i != 0 && i != 2 && i != 3 && i != 9 && i != 12 && i != 13 && i != 14 && i != 16 && i != 18 && i != 24 && i != 25)
                {
                    list.Add(i);
                }
            }
            // Position 0 (bonus 0) is offered when the RTP allows paying pot 0 or bottle 0 can
            // still fill.
            if (this.downDificult(this.potes[0]) || this.Bottles[0].canFill())
            {
                list.Add(0);
            }

            if (this.Bottles[1].canFill())
            {
                list.Add(16);
            }
            // Position 24 is always offered, so with no conditional position allowed the list has
            // 22 entries.
            list.Add(24);

            // Each paying position is offered only when the RTP allows its prize: for example
            // position 2 pays 30 times the bet of slot 2, which is 25 × 30 × 2 = 1500 with coin 25
            // and bet 2.
            if (this.downDificult(this.PremioSlot(30, 2)))
            {
                list.Add(2);
            }
            if (this.downDificult(this.PremioSlot(20, 3)))
            {
                list.Add(3);
            }
            if (this.downDificult(this.PremioSlot(100, 0)))
            {
                list.Add(9);
            }
            if (this.downDificult(this.PremioSlot(20, 4)))
            {
                list.Add(12);
            }
            if (this.downDificult(this.PremioSlot(15, 5)))
            {
                list.Add(13);
            }
            if (this.downDificult(this.PremioSlot(10, 6)))
            {
                list.Add(14);
            }
            if (this.downDificult(this.PremioSlot(40, 1)))
            {
                list.Add(18);
            }
            if (this.downDificult(this.PremioSlot(5, 7)))
            {
                list.Add(25);
            }
            // The stop is drawn uniformly from the list, so each allowed position has the same
            // chance.
            this.posicaoParada = list[UnityEngine.Random.Range(0, list.Count)];
            if (this.Pifado)
            {
                this.posicaoParada = this.posicaoPifada;
            }
            // The forced stop cycles 0, 8, 16, 24, and any other value goes back to 0.
            if (this.posicaoPifada == 0)
            {
                this.posicaoPifada = 8;
            }
            else if (this.posicaoPifada == 8)
            {
                this.posicaoPifada = 16;
            }
            else if (this.posicaoPifada == 16)
            {
                this.posicaoPifada = 24;
            }
            else
            {
                this.posicaoPifada = 0;
            }
            Debug.Log("Parar em: " + this.posicaoParada);
            this.jogada.StopPos = this.posicaoParada;
            this.Roleta.beginSpin(this.posicaoParada);
            if (this.Lotto != null)
            {
                this.Lotto.IncSeq();
            }
            // Range(0, 100) returns 0 to 99, so values 21 to 99 show a random particle on about 79
            // of every 100 plays.
            if (UnityEngine.Random.Range(0, 100) > 20)
            {
                this.pEnche.showRandomItem();
            }
        }

        /// <summary>
        /// Adds to the stored caixa rather than the field, saves it, and copies the result back
        /// into the field.
        /// </summary>
        private void AdicionarCaixa(int num)
        {
            int num2 = PlayerPrefs.GetInt(this.GameName + "CaixaCopa", 0) + num;
            PlayerPrefs.SetInt(this.GameName + "CaixaCopa", num2);
            PlayerPrefs.Save();
            this.caixa = num2;
        }

        /// <summary>
        /// Subtracts from the stored caixa; endFake passes the whole caixa, which brings it to
        /// zero.
        /// </summary>
        private void RemoverCaixa(int num)
        {
            int num2 = PlayerPrefs.GetInt(this.GameName + "CaixaCopa", 0) - num;
            PlayerPrefs.SetInt(this.GameName + "CaixaCopa", num2);
            PlayerPrefs.Save();
            this.caixa = num2;
        }

        /// <summary>
        /// Shows the fast-pay control and waits for the big-win sound. Payment starts afterwards
        /// unless pagaRapido has already taken over.
        /// </summary>
        private IEnumerator EsperaBigWin(float delay)
        {
            this.esperandoBigWin = true;
            this.payFast.SetActive(true);
            this.AtualizarPainel();
            yield return new WaitForSeconds(delay);
            if (this.esperandoBigWin)
            {
                this.esperandoBigWin = false;
                if (this.pagamentoRotina == null)
                {
                    this.pagamentoRotina = base.StartCoroutine(this.PagarPremio());
                }
            }
            this.AtualizarPainel();
        }

        /// <summary>
        /// Prize in hundredths for a multiplier on one slot: coin 10, multiplier 20, bet 3 gives
        /// 600.
        /// </summary>
        private int PremioSlot(int multiplicador, int slot)
        {
            return this.coin[this.coinval.coinIndex] * multiplicador * this.apostas[slot];
        }

        /// <summary>
        /// Handles the end of a real spin. A paying symbol leads to payment, or to the end of the
        /// play when the prize is zero. A bonus symbol fills its bottle, which may open a bonus, or
        /// becomes a free spin when some slot has no bet.
        /// </summary>
        private void OnFimGiro(OnOffSimbol simbolo)
        {
            this.premioCreditos = 0;
            if (!simbolo.isBonus)
            {
                // Win is coin × multiplier × the bet on the symbol's slot; the credit count is
                // multiplier × bet.
                this.ganhoAtual = this.coin[this.coinval.coinIndex] * simbolo.Mult * this.apostas[simbolo.betId];
                int premio = this.ganhoAtual / this.coin[this.coinval.coinIndex];
                this.premioCreditos = premio;
                // On a losing spin the difference between stake and prize, in credits, goes to
                // caixa: stake 9, prize 2 adds 7.
                if (this.apostaAtual / this.coin[this.coinval.coinIndex] > premio)
                {
                    int paraCaixa = this.apostaAtual / this.coin[this.coinval.coinIndex] - premio;
                    MonoBehaviour.print("v caixa: " + paraCaixa);
                    this.AdicionarCaixa(paraCaixa);
                }
                this.snd.sound.Stop();
                this.stat.slot1_x2 += (simbolo.betId == 0 && simbolo.Mult == 2) ? 1 : 0;
                this.stat.slot2_x2 += (simbolo.betId == 1 && simbolo.Mult == 2) ? 1 : 0;
                this.stat.slot3_x2 += (simbolo.betId == 2 && simbolo.Mult == 2) ? 1 : 0;
                this.stat.slot4_x2 += (simbolo.betId == 3 && simbolo.Mult == 2) ? 1 : 0;
                this.stat.slot5_x2 += (simbolo.betId == 4 && simbolo.Mult == 2) ? 1 : 0;
                this.stat.slot6_x2 += (simbolo.betId == 5 && simbolo.Mult == 2) ? 1 : 0;
                this.stat.slot7_x2 += (simbolo.betId == 6 && simbolo.Mult == 2) ? 1 : 0;
                this.stat.slot8_x2 += (simbolo.betId == 7 && simbolo.Mult == 2) ? 1 : 0;
                this.stat.slot1_premio += simbolo.betId == 0 ? 1 : 0;
                this.stat.slot2_premio += simbolo.betId == 1 ? 1 : 0;
                this.stat.slot3_premio += simbolo.betId == 2 ? 1 : 0;
                this.stat.slot4_premio += simbolo.betId == 3 ? 1 : 0;
                this.stat.slot5_premio += simbolo.betId == 4 ? 1 : 0;
                this.stat.slot6_premio += simbolo.betId == 5 ? 1 : 0;
                this.stat.slot7_premio += simbolo.betId == 6 ? 1 : 0;
                this.stat.slot8_premio += simbolo.betId == 7 ? 1 : 0;
                // Prizes of 30 to 99 credits and of 100 or more get the big-win banner, except in
                // autoplay, where they are paid like small prizes.
                if (premio > 29 && premio < 100 && !this.autoPlay)
                {
                    this.snd.bigWin(0);
                    this.bigWin.showBigWin(simbolo.simbolImg.sprite, premio.ToString());
                    base.StartCoroutine(this.EsperaBigWin(this.snd.sndbigWin.length));
                }
                else if (premio >= 100 && !this.autoPlay)
                {
                    this.bigWin.showBigWin(simbolo.simbolImg.sprite, premio.ToString());
                    base.StartCoroutine(this.EsperaBigWin(this.snd.sndbigWin2.length));
                    this.snd.bigWin(1);
                }
                else
                {
                    if (premio > 0)
                    {
                        this.snd.playPrize(0);
                        if (this.pagamentoRotina == null)
                        {
                            this.pagamentoRotina = base.StartCoroutine(this.PagarPremio());
                        }
                    }
                    else
                    {
                        // A zero prize ends the play here: log, clear the play flag, then check
                        // forced bonus, pot release and next play.
                        if (!this.logSent)
                        {
                            this.logSent = true;
                            LogJogada.instance.sendLuzLog(0, this.bonusPago, this.Creditos, this.posicaoParada, this.coinval.coinIndex);
                        }
                        this.jogadaEmAndamento = false;
                        // A forced bonus is forgotten once destrava2 has gone back to 0.
                        if (this.bonusForcado && this.dbase.GetDestrava2() == 0)
                        {
                            this.bonusForcado = false;
                        }
                        if (!this.bonusAtivo && !this.bonusForcado)
                        {
                            int bonusAdmin = this.dbase.GetDestrava2();
                            // destrava2 from 1 to 4 opens bonus type destrava2 - 1 at once.
                            // TravaBonus.Rearmar then runs, and the return skips the rest of this
                            // handler.
                            if (bonusAdmin >= 1 && bonusAdmin <= 4)
                            {
                                MonoBehaviour.print("[destrava2] bonus " + bonusAdmin + " forcado pelo administrador");
                                this.bonusForcado = true;
                                this.bonusAtivo = true;
                                this.lastBonus = bonusAdmin - 1;
                                LockCheck.instance.waitBonus = true;
                                if (this.autoPlay)
                                {
                                    this.toggleAuto();
                                }
                                base.StartCoroutine(this.showBonus(bonusAdmin - 1));
                                TravaBonus.Rearmar(this.dbase, this.dispositivo);
                                return;
                            }
                            if (bonusAdmin > 4)
                            {
                                Debug.LogWarning("[destrava2] bonus " + bonusAdmin + " nao existe neste jogo (tem 1..4)");
                            }
                        }
                        // A released pot level leads to the server lock and a false jackpot at
                        // level 3 - nivel, so nivel 0 becomes level 3.
                        int nivel = DestravaHM.NivelSolto();
                        if (nivel >= 0)
                        {
                            DestravaHM.Baixar(nivel);
                            base.StartCoroutine(this.TravarAcumulado());
                            if (this.autoPlay)
                            {
                                this.toggleAuto();
                            }
                            base.StartCoroutine(this.JackpotFalso(3 - nivel));
                        }
                        else if (this.Creditos > 0)
                        {
                            if (this.autoPlay)
                            {
                                // Autoplay schedules the next play one second later instead of
                                // enabling the buttons.
                                base.Invoke("Joga", 1f);
                            }
                            else
                            {
                                this.HabilitarBotoes(true);
                            }
                        }
                        else
                        {
                            this.startDemoTimer();
                            this.HabilitarBotoes(true);
                        }
                    }
                    this.AtualizarPainel();
                }
            }
            else if (this.SlotsApostados() < this.apostas.Length && !this.modoReplay)
            {
                this.jogada.isFreePlay = true;
                this.GiroGratis();
            }
            else
            {
                // Per-slot bonus counts for the statistics.
                this.stat.slot1_bonus += (simbolo.betId == 0 && this.apostas[0] > 1) ? 1 : 0;
                this.stat.slot2_bonus += (simbolo.betId == 1 && this.apostas[0] > 0) ? 1 : 0;
                this.stat.slot3_bonus += (simbolo.betId == 2 && this.apostas[0] > 0) ? 1 : 0;
                this.stat.slot4_bonus += (simbolo.betId == 3 && this.apostas[0] > 0) ? 1 : 0;
                this.snd.sound.Stop();
                // On a bonus symbol Mult is the bonus type, 0 to 3, and also selects the bottle.
                if (simbolo.Mult == 0)
                {
                    // Bonus 0 needs a bet of at least 2 on slot 0; below that the symbol gives a
                    // free spin.
                    if (this.apostas[0] > 1)
                    {
                        this.snd.playStartJackpot();
                        this.pEnche.showParticle(simbolo.Mult);
                        if (this.Bottles[0].incBottleState())
                        {
                            if (!this.bonusAtivo)
                            {
                                this.bonusAtivo = true;
                                this.lastBonus = 0;
                                LockCheck.instance.waitBonus = true;
                                base.StartCoroutine(this.showBonus(simbolo.Mult));
                            }
                        }
                        else
                        {
                            this.ContinuarSemBonus();
                        }
                    }
                    else
                    {
                        this.jogada.isFreePlay = true;
                        this.GiroGratis();
                    }
                }
                else if (simbolo.Mult == 1)
                {
                    this.pEnche.showParticle(simbolo.Mult);
                    // During a replay bottle 1 counts as full, so the interrupted bonus opens
                    // whatever the meter shows.
                    if (this.Bottles[1].incBottleState() || this.modoReplay)
                    {
                        if (!this.bonusAtivo)
                        {
                            this.bonusAtivo = true;
                            this.snd.startCald();
                            this.lastBonus = 1;
                            LockCheck.instance.waitBonus = true;
                            base.StartCoroutine(this.showBonus(simbolo.Mult));
                        }
                    }
                    else
                    {
                        this.ContinuarSemBonus();
                    }
                }
                else if (simbolo.Mult == 2)
                {
                    this.pEnche.showParticle(simbolo.Mult);
                    if (this.Bottles[2].incBottleState())
                    {
                        if (!this.bonusAtivo)
                        {
                            this.bonusAtivo = true;
                            this.snd.startMorango();
                            this.lastBonus = 2;
                            LockCheck.instance.waitBonus = true;
                            base.StartCoroutine(this.showBonus(simbolo.Mult));
                        }
                    }
                    else
                    {
                        this.ContinuarSemBonus();
                    }
                }
                else if (simbolo.Mult == 3)
                {
                    this.pEnche.showParticle(simbolo.Mult);
                    if (this.Bottles[3].incBottleState())
                    {
                        if (!this.bonusAtivo)
                        {
                            this.bonusAtivo = true;
                            this.snd.startGratis();
                            this.lastBonus = 3;
                            LockCheck.instance.waitBonus = true;
                            base.StartCoroutine(this.showBonus(simbolo.Mult));
                        }
                    }
                    else
                    {
                        this.ContinuarSemBonus();
                    }
                }
                // Statistics are sent here only when no bonus started; bonus end handlers send
                // their own.
                if (!this.bonusAtivo)
                {
                    this.stat.send();
                }
            }
        }

        // Garrafa ainda nao encheu: registra a jogada e libera a proxima.
        private void ContinuarSemBonus()
        {
            // Logs the play once, plays the bottle sound, ends the play and either schedules
            // autoplay or starts the demo timer when credit is gone.
            if (!this.logSent)
            {
                this.logSent = true;
                LogJogada.instance.sendLuzLog(0, this.bonusPago, this.Creditos, this.posicaoParada, this.coinval.coinIndex);
            }
            this.snd.incBottle();
            this.HabilitarBotoes(true);
            this.jogadaEmAndamento = false;
            if (this.autoPlay)
            {
                base.Invoke("Joga", 1f);
            }
            if (this.Creditos < 1)
            {
                this.startDemoTimer();
            }
        }

        /// <summary>
        /// Lowers the coin by one step, not below index 0, and saves bets and coin; AjustarAposta
        /// calls it before cutting bets.
        /// </summary>
        private void DiminuirMoeda()
        {
            if (this.coinval.coinIndex > 0)
            {
                this.coinval.coinIndex--;
                this.coinval.updateCoins();
                this.AtualizarPainel();
            }
            this.SalvarApostas();
        }

        /// <summary>
        /// Stores every slot bet and the coin index under keys prefixed with GameName.
        /// </summary>
        private void SalvarApostas()
        {
            for (int i = 0; i < this.apostas.Length; i++)
            {
                PlayerPrefs.SetInt(this.GameName + "betIndex" + i, this.apostas[i]);
            }
            PlayerPrefs.SetInt(this.GameName + "coinIndex", this.coinval.coinIndex);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Slots never saved default to 2 for slot 0 and 1 for the others. SairDemo also calls this
        /// to undo the random demo bets.
        /// </summary>
        private void CarregarApostas()
        {
            for (int i = 0; i < this.apostas.Length; i++)
            {
                this.apostas[i] = PlayerPrefs.GetInt(this.GameName + "betIndex" + i, i == 0 ? 2 : 1);
            }
            this.coinval.coinIndex = PlayerPrefs.GetInt(this.GameName + "coinIndex", 0);
            this.coinval.updateCoins();
            this.AtualizarPainel();
        }

        /// <summary>
        /// Ticks once per second through Invoke while there is no credit and no play running. Ticks
        /// 0 to 58 only count; on the tick at 59 the demo starts. Credit arriving resets the count
        /// and leaves demo.
        /// </summary>
        private void startDemoTimer()
        {
            if (this.Creditos < 1 && !demoMode && !this.bonusAtivo && !spining)
            {
                if (this.segundosSemCredito < 59)
                {
                    this.segundosSemCredito++;
                }
                else
                {
                    this.SortearVarianteDemo();
                    this.AtualizarPainel();
                    demoMode = true;
                    this.segundosSemCredito = 0;
                    this.DemoSequence();
                }
            }
            else if (this.Creditos > 0)
            {
                this.segundosSemCredito = 0;
                this.SairDemo();
            }
            // Reschedules itself only while the object is active, the balance is empty and no play
            // is running.
            if (base.gameObject.activeInHierarchy && this.Creditos < 1 && !this.jogadaEmAndamento)
            {
                base.Invoke("startDemoTimer", 1f);
            }
        }

        /// <summary>
        /// Range(0, 99) yields 0 to 98: 0 to 32 choose 2, 68 to 98 choose 1, and 33 to 67 choose 0.
        /// </summary>
        private void SortearVarianteDemo()
        {
            int sorteio = UnityEngine.Random.Range(0, 99);
            if (sorteio < 33)
            {
                this.demoVariante = 2;
            }
            else if (sorteio > 67)
            {
                this.demoVariante = 1;
            }
            else
            {
                this.demoVariante = 0;
            }
        }

        /// <summary>
        /// Leaves the attract mode and does nothing otherwise. It cancels pending demo calls, stops
        /// the wheel, symbols and every bonus screen, removes all stop and bonus-end handlers, and
        /// restores the saved bets.
        /// </summary>
        private void SairDemo()
        {
            if (!demoMode)
            {
                return;
            }
            this.segundosSemCredito = 0;
            demoMode = false;
            base.CancelInvoke("DemoSequence");
            base.CancelInvoke("startDemo");
            base.CancelInvoke("startDemoTimer");
            this.demoBanner.SetActive(false);
            this.Roleta.StopAllCoroutines();
            foreach (OnOffSimbol simbolo in this.Roleta.simbolos)
            {
                simbolo.StopAllCoroutines();
                simbolo.CancelInvoke();
                simbolo.setStoped();
            }
            this.Roleta.roulette = 0L;
            this.Roleta.OnStop -= this.OnFimGiro;
            this.Roleta.OnStop -= this.OnFimGiroDemo;
            this.Roleta.OnStop -= this.OnFimReplay;
            // Removes the penalty bonus created for the demo, if one is stored.
            Destroy(this.penaltyInstance);
            this.JackpotScr.StopAllCoroutines();
            this.JackpotScr.CancelInvoke();
            this.JackpotScr.bigWin.gameObject.SetActive(false);
            this.JackpotScr.gameObject.SetActive(false);
            this.JackpotScr.EndBonus -= this.onEndBonus;
            this.JackpotScr.EndBonus -= this.onEndBonusDemo;
            this.CaldeiraoSCR.StopAllCoroutines();
            this.CaldeiraoSCR.CancelInvoke();
            this.CaldeiraoSCR.bigWin.gameObject.SetActive(false);
            this.CaldeiraoSCR.gameObject.SetActive(false);
            this.CaldeiraoSCR.EndBonus -= this.onEndBonus;
            this.CaldeiraoSCR.EndBonus -= this.onEndBonusDemo;
            if (this.MorangoScr != null)
            {
                this.MorangoScr.StopAllCoroutines();
                this.MorangoScr.CancelInvoke();
                this.MorangoScr.bigWin.gameObject.SetActive(false);
                this.MorangoScr.gameObject.SetActive(false);
                this.MorangoScr.EndBonus -= this.onEndBonus;
                this.MorangoScr.EndBonus -= this.onEndBonusDemo;
            }
            if (this.scrMariachi != null)
            {
                this.scrMariachi.StopAllCoroutines();
                this.scrMariachi.CancelInvoke();
                this.scrMariachi.gameObject.SetActive(false);
                this.scrMariachi.EndBonus -= this.onEndBonus;
                this.scrMariachi.EndBonus -= this.onEndBonusDemo;
            }
            spining = false;
            this.bonusAtivo = false;
            this.bigWin.gameObject.SetActive(false);
            base.CancelInvoke("esperaBigWinDemo");
            this.help.deInit();
            // The demo wrote random bets into apostas; reloading restores the player's saved bets
            // and redraws.
            this.CarregarApostas();
            this.HabilitarBotoes(true);
        }

        /// <summary>
        /// Runs one demo step and stops as soon as there is credit. Each step spins to a set
        /// position or shows help, and the end of each spin or bonus schedules the next step three
        /// seconds later.
        /// </summary>
        private void DemoSequence()
        {
            bool girar = true;
            int parada = 0;
            if (this.Creditos > 0)
            {
                this.SairDemo();
                return;
            }
            demoMode = true;
            this.demoBanner.SetActive(true);
            // Random demo bets: Range with ints excludes the top, so slot 0 gets 2 to 19 and the
            // others 1 to 19.
            this.apostas[0] = UnityEngine.Random.Range(2, 20);
            for (int i = 1; i < this.apostas.Length; i++)
            {
                this.apostas[i] = UnityEngine.Random.Range(1, 20);
            }
            this.AtualizarPainel();
            // Steps 0, 1 and 2 stop at 15, 22 and 0. Step 3 picks a random low-paying position and
            // step 4 stops at 10. Step 5 shows help and goes back to step 0.
            if (this.passoDemo == 0)
            {
                parada = 15;
                this.passoDemo = 1;
            }
            else if (this.passoDemo == 1)
            {
                parada = 22;
                this.passoDemo = 2;
            }
            else if (this.passoDemo == 2)
            {
                parada = 0;
                this.passoDemo = 3;
            }
            else if (this.passoDemo == 3)
            {
                this.suffleList(this.posicoes);
                // Takes the first shuffled position that is not a bonus and pays below 10; if none
                // qualifies the stop stays 0.
                for (int i = 0; i < this.posicoes.Count; i++)
                {
                    if (!this.Roleta.simbolos[this.posicoes[i]].isBonus && this.Roleta.simbolos[this.posicoes[i]].Mult < 10)
                    {
                        parada = this.posicoes[i];
                        break;
                    }
                }
                this.passoDemo = 4;
            }
            else if (this.passoDemo == 4)
            {
                parada = 10;
                this.passoDemo = 5;
            }
            else if (this.passoDemo == 5)
            {
                this.MostrarAjudaDemo();
                girar = false;
                this.passoDemo = 0;
            }
            this.Roleta.OnStop -= this.OnFimGiro;
            this.Roleta.OnStop -= this.OnFimGiroDemo;
            if (girar)
            {
                this.Roleta.OnStop += this.OnFimGiroDemo;
                this.Roleta.beginSpin(parada);
            }
        }

        /// <summary>
        /// The end of the help screen calls DemoSequence again, which continues the loop at step 0.
        /// </summary>
        private void MostrarAjudaDemo()
        {
            this.help.endHelp -= new HelpScr.OnEndHelp(this.DemoSequence);
            this.help.endHelp += new HelpScr.OnEndHelp(this.DemoSequence);
            this.help.startDemo();
        }

        /// <summary>
        /// Shuffles in place: position i swaps with a random index from i to the end. Range's
        /// exclusive upper bound keeps every order equally likely, and empty or one-item lists stay
        /// unchanged.
        /// </summary>
        public void suffleList(List<int> lista)
        {
            int count = lista.Count;
            for (int i = 0; i < count - 1; i++)
            {
                int j = UnityEngine.Random.Range(i, count);
                int temp = lista[i];
                lista[i] = lista[j];
                lista[j] = temp;
            }
        }

        /// <summary>
        /// Hides the demo big-win banner after the sound and, if still in demo, schedules the next
        /// step.
        /// </summary>
        private IEnumerator esperaBigWinDemo(float delay)
        {
            yield return new WaitForSeconds(delay);
            this.bigWin.gameObject.SetActive(false);
            if (demoMode)
            {
                base.Invoke("DemoSequence", 3f);
            }
        }

        /// <summary>
        /// Mirrors OnFimGiro's big-win thresholds for the demo without moving any credit. Bonus
        /// symbols of type 0 to 2 open a demo bonus.
        /// </summary>
        private void OnFimGiroDemo(OnOffSimbol simbolo)
        {
            if (!simbolo.isBonus)
            {
                this.ganhoAtual = this.coin[this.coinval.coinIndex] * simbolo.Mult * this.apostas[simbolo.betId];
                int premio = this.ganhoAtual / this.coin[this.coinval.coinIndex];
                if (premio > 29 && premio < 100)
                {
                    this.bigWin.showBigWin(simbolo.simbolImg.sprite, premio.ToString());
                    base.StartCoroutine(this.esperaBigWinDemo(this.snd.sndbigWin.length));
                }
                else if (premio >= 100)
                {
                    this.bigWin.showBigWin(simbolo.simbolImg.sprite, premio.ToString());
                    base.StartCoroutine(this.esperaBigWinDemo(this.snd.sndbigWin2.length));
                }
                else
                {
                    if (demoMode)
                    {
                        base.Invoke("DemoSequence", 3f);
                    }
                    this.AtualizarPainel();
                }
            }
            else if (simbolo.Mult == 0)
            {
                if (!this.bonusAtivo)
                {
                    this.bonusAtivo = true;
                    this.lastBonus = 0;
                    base.StartCoroutine(this.BonusDemo(simbolo.Mult));
                }
            }
            else if (simbolo.Mult == 1)
            {
                if (!this.bonusAtivo)
                {
                    this.lastBonus = 1;
                    base.StartCoroutine(this.BonusDemo(simbolo.Mult));
                }
            }
            else if (simbolo.Mult == 2 && !this.bonusAtivo)
            {
                this.bonusAtivo = true;
                this.lastBonus = 2;
                base.StartCoroutine(this.BonusDemo(simbolo.Mult));
            }
        }

        /// <summary>
        /// Demo bonus end: clears the bonus flag, schedules the next demo step if still in demo,
        /// and enables the buttons.
        /// </summary>
        public void onEndBonusDemo(string currentType, int credito, int type, int indicePote, int ganho)
        {
            this.bonusAtivo = false;
            if (demoMode)
            {
                base.Invoke("DemoSequence", 3f);
            }
            this.HabilitarBotoes(true);
        }

        /// <summary>
        /// Waits four seconds before opening the bonus and gives up if credit ended the demo
        /// meanwhile.
        /// </summary>
        private IEnumerator BonusDemo(int tipo)
        {
            this.bonusAtivo = true;
            this.autoPlay = false;
            this.autoPanel.SetActive(false);
            this.HabilitarBotoes(false);
            yield return new WaitForSeconds(4f);
            if (!demoMode)
            {
                this.bonusAtivo = false;
                yield break;
            }
            this.Replay.SetActive(false);
            if (tipo == 0)
            {
                this.IniciarJackpot(true);
            }
            else if (tipo == 1)
            {
                this.IniciarCaldeirao(true);
            }
            else if (tipo == 2)
            {
                this.penaltyInstance = this.CriarPenalty(true);
            }
            else if (tipo == 3)
            {
                this.IniciarGratis();
            }
        }

        /// <summary>
        /// Routes the jackpot screen's end event to the demo or the real handler, never both, then
        /// starts it with credit, coin, pots and replay state.
        /// </summary>
        private void IniciarJackpot(bool demo)
        {
            this.JackpotScr.EndBonus -= this.onEndBonus;
            if (demo)
            {
                this.JackpotScr.EndBonus -= this.onEndBonusDemo;
                this.JackpotScr.EndBonus += this.onEndBonusDemo;
            }
            else
            {
                this.JackpotScr.EndBonus += this.onEndBonus;
            }
            this.JackpotScr.init(this.Creditos, this.coin[this.coinval.coinIndex], this.potesCreditos, this.modoReplay);
        }

        private void IniciarCaldeirao(bool demo)
        {
            // With neither flag set the Caldeirao screen is used; with only useMorango the Morango
            // screen; with useMariachi set the Mariachi screen, whatever useMorango says.
            if (!this.useMorango && !this.useMariachi)
            {
                this.CaldeiraoSCR.EndBonus -= this.onEndBonus;
                this.CaldeiraoSCR.EndBonus -= this.onEndBonusDemo;
                if (demo)
                {
                    this.CaldeiraoSCR.EndBonus += this.onEndBonusDemo;
                }
                else
                {
                    this.CaldeiraoSCR.EndBonus += this.onEndBonus;
                }
                this.CaldeiraoSCR.init(this.Creditos, this.coin[this.coinval.coinIndex], this.modoReplay);
            }
            else if (!this.useMariachi && this.useMorango)
            {
                this.MorangoScr.EndBonus -= this.onEndBonus;
                this.MorangoScr.EndBonus -= this.onEndBonusDemo;
                if (demo)
                {
                    this.MorangoScr.EndBonus += this.onEndBonusDemo;
                }
                else
                {
                    this.MorangoScr.EndBonus += this.onEndBonus;
                }
                this.MorangoScr.init(this.Creditos, this.coin[this.coinval.coinIndex], this.modoReplay);
            }
            else
            {
                this.scrMariachi.EndBonus -= this.onEndBonus;
                this.scrMariachi.EndBonus -= this.onEndBonusDemo;
                if (demo)
                {
                    this.scrMariachi.EndBonus += this.onEndBonusDemo;
                }
                else
                {
                    this.scrMariachi.EndBonus += this.onEndBonus;
                }
                this.scrMariachi.init(this.Creditos, this.coin[this.coinval.coinIndex], this.modoReplay);
            }
        }

        /// <summary>
        /// Clones PenaltyModel under the same parent at the same place and scale, subscribes
        /// onEndPenalty once and starts it.
        /// </summary>
        private GameObject CriarPenalty(bool demo)
        {
            GameObject penalty = Instantiate<GameObject>(this.PenaltyModel, this.PenaltyModel.transform.position, this.PenaltyModel.transform.rotation);
            penalty.transform.parent = this.PenaltyModel.transform.parent;
            penalty.transform.localScale = this.PenaltyModel.transform.localScale;
            BonusGol gol = penalty.GetComponent<BonusGol>();
            gol.EndPenalty -= this.onEndPenalty;
            gol.EndPenalty += this.onEndPenalty;
            gol.InitBonus(this.modoReplay, demo);
            return penalty;
        }

        /// <summary>
        /// The free-spin bonus gets credit, replay state, pots, coin index and bets; OnEndGratis
        /// receives its result.
        /// </summary>
        private void IniciarGratis()
        {
            this.bonusGratis.EndGratis -= this.OnEndGratis;
            this.bonusGratis.EndGratis += this.OnEndGratis;
            this.bonusGratis.InitGratis(this.Creditos, this.modoReplay, this.potesCreditos, this.coinval.coinIndex, this.apostas);
        }

        /// <summary>
        /// Shrinks the bet until the stake fits and then plays, calling itself after each change.
        /// It first lowers the coin, when multi mode and RoletaMulti allow. Next, while the bets
        /// add up to more than 8, it lowers every bet above 1. Last, it removes one from the
        /// highest slot that still has a bet, never slot 0.
        /// </summary>
        private void AjustarAposta()
        {
            this.SairDemo();
            int num = 0;
            for (int i = 0; i < this.apostas.Length; i++)
            {
                num += this.apostas[i] * this.coin[this.coinval.coinIndex];
            }
            int creditos = this.Creditos;
            // No credit at all gives an error sound and starts the demo timer instead.
            if (creditos == 0)
            {
                this.snd.error();
                this.startDemoTimer();
                Debug.Log("nenhum credito");
            }
            else if (num > this.Creditos)
            {
                if (this.coinval.coinIndex > 0)
                {
                    int num2 = PlayerPrefs.GetInt(this.GameName + "multiMode", 1);
                    if (num2 == 1 && GlobalDatabase.Instance.RoletaMulti)
                    {
                        this.DiminuirMoeda();
                        this.AjustarAposta();
                        return;
                    }
                }
                // Example: all eight bets at 3 with coin 10 cost 240 against 100 credit. They fall
                // to all 2 (160), then all 1 (80), which fits and Joga runs.
                if (this.SomaApostas() > this.apostas.Length)
                {
                    for (int i = 0; i < this.apostas.Length; i++)
                    {
                        if (this.apostas[i] > 1)
                        {
                            this.apostas[i]--;
                        }
                    }
                    this.AtualizarPainel();
                    this.SalvarApostas();
                    this.AjustarAposta();
                    return;
                }
                if (creditos > 0)
                {
                    // Counts down from slot 7 to slot 1, so slot 0 keeps its bet in this step.
                    for (int i = this.apostas.Length - 1; i > 0; i--)
                    {
                        if (this.apostas[i] > 0)
                        {
                            this.apostas[i]--;
                            this.AjustarAposta();
                            this.SalvarApostas();
                            break;
                        }
                    }
                    return;
                }
                this.startDemoTimer();
            }
            else
            {
                // The stake fits, so the adjustment ends by playing.
                this.Joga();
            }
        }

        /// <summary>
        /// Total of the eight bets, compared with 8 to tell whether any slot is above 1.
        /// </summary>
        private int SomaApostas()
        {
            int num = 0;
            foreach (int num2 in this.apostas)
            {
                num += num2;
            }
            return num;
        }

        /// <summary>
        /// Sets every game button at once. During demo btns[1] stays usable. LockCheck's waitBonus
        /// is held while the buttons are off.
        /// </summary>
        private void HabilitarBotoes(bool interactable)
        {
            foreach (Button button in this.btns)
            {
                button.interactable = interactable;
            }
            if (demoMode)
            {
                this.btns[1].interactable = true;
            }
            LockCheck.instance.waitBonus = !interactable;
            this.botoesAtivos = interactable;
        }

        /// <summary>
        /// Spins without a stake to a random stop from 0 to 28 (the upper bound is excluded);
        /// OnFimGiro handles the result.
        /// </summary>
        private void GiroGratis()
        {
            this.AtualizarPainel();
            this.HabilitarBotoes(false);
            this.Roleta.OnStop -= this.OnFimGiroDemo;
            this.Roleta.OnStop -= this.OnFimGiro;
            this.Roleta.OnStop += this.OnFimGiro;
            int parada = UnityEngine.Random.Range(0, 29);
            this.Roleta.beginSpin(parada);
        }

        /// <summary>
        /// Opening help leaves the demo.
        /// </summary>
        public void OnHelp(int indice)
        {
            this.SairDemo();
        }

        /// <summary>
        /// End of the replay spin: autoplay and buttons go off, and the bonus of the landed symbol
        /// opens after ReplayBonus waits.
        /// </summary>
        private void OnFimReplay(OnOffSimbol simb)
        {
            this.autoPlay = false;
            this.autoPanel.SetActive(false);
            this.HabilitarBotoes(false);
            this.Roleta.OnStop -= this.OnFimGiroDemo;
            this.Roleta.OnStop -= this.OnFimReplay;
            if (!this.bonusAtivo)
            {
                this.bonusAtivo = true;
                base.StartCoroutine(this.ReplayBonus(simb.Mult));
            }
        }

        /// <summary>
        /// Same start as showBonus but without statistics or saving lastBonus, since the replayed
        /// bonus was already recorded.
        /// </summary>
        private IEnumerator ReplayBonus(int tipo)
        {
            this.lastBonus = tipo;
            yield return new WaitForSeconds(4f);
            this.Replay.SetActive(false);
            if (tipo == 0)
            {
                this.IniciarJackpot(false);
            }
            else if (tipo == 1)
            {
                this.IniciarCaldeirao(false);
            }
            else if (tipo == 2)
            {
                this.penaltyInstance = this.CriarPenalty(false);
            }
            else if (tipo == 3)
            {
                this.IniciarGratis();
            }
        }

        /// <summary>
        /// Counts the bonus in the statistics and saves its type so RestaurarBonus can replay it
        /// after a shutdown. It then stops autoplay and opens the bonus four seconds later.
        /// </summary>
        private IEnumerator showBonus(int tipo)
        {
            this.bonusAtivo = true;
            this.stat.qt_bonus_estourado1 += tipo == 0 ? 1 : 0;
            this.stat.qt_bonus_estourado2 += tipo == 1 ? 1 : 0;
            this.stat.qt_bonus_estourado3 += tipo == 2 ? 1 : 0;
            this.stat.qt_bonus_estourado4 += tipo == 3 ? 1 : 0;
            PlayerPrefs.SetInt(this.GameName + "lastBonus", tipo);
            PlayerPrefs.Save();
            this.autoPlay = false;
            this.autoPanel.SetActive(false);
            this.HabilitarBotoes(false);
            yield return new WaitForSeconds(4f);
            this.Replay.SetActive(false);
            if (tipo == 0)
            {
                this.IniciarJackpot(false);
            }
            else if (tipo == 1)
            {
                this.IniciarCaldeirao(false);
            }
            else if (tipo == 2)
            {
                this.CriarPenalty(false);
            }
            else if (tipo == 3)
            {
                // Bottle 3 empties when the free-spin bonus starts; the other bottles empty in
                // their end handlers.
                this.IniciarGratis();
                this.Bottles[3].resetBottle();
            }
            else
            {
                this.HabilitarBotoes(true);
                if (this.autoPlay)
                {
                    this.Joga();
                }
            }
        }

        /// <summary>
        /// Penalty result: the multiplier times the coin becomes this play's win. The saved penalty
        /// progress and lastBonus are cleared, the bottle empties, and PagarPremio counts the win
        /// in.
        /// </summary>
        public void onEndPenalty(int multiplicador)
        {
            this.ganhoAtual = this.coin[this.coinval.coinIndex] * multiplicador;
            PlayerPrefs.SetInt(this.GameName + "multiplicador", 0);
            PlayerPrefs.SetInt(this.GameName + "time", -1);
            PlayerPrefs.SetInt(this.GameName + "chutes", 0);
            PlayerPrefs.SetInt(this.GameName + "total", 0);
            PlayerPrefs.SetInt(this.GameName + "lastBonus", -1);
            PlayerPrefs.Save();
            EventosBonus.EndBonus -= this.onEndPenalty;
            this.bonusPago[2] = this.ganhoAtual;
            this.jogada.isBonus = 2;
            this.jogada.CreditoFinal = this.ganhoAtual;
            this.AtualizarPainel();
            this.modoReplay = false;
            this.Bottles[this.lastBonus].resetBottle();
            this.bonusAtivo = false;
            this.jogadaEmAndamento = false;
            if (this.pagamentoRotina == null)
            {
                this.pagamentoRotina = base.StartCoroutine(this.PagarPremio());
            }
        }

        /// <summary>
        /// Free-spin result: the database credit is raised by the win, then Creditos takes the
        /// balance reported by the bonus. The bottles are redrawn and the play is logged and
        /// closed.
        /// </summary>
        private void OnEndGratis(int credito, int ganho)
        {
            this.CreditarPremio(ganho);
            this.stat.total_pago += this.coin[this.coinval.coinIndex] * ganho;
            this.bonusGratis.EndGratis -= this.OnEndGratis;
            this.Creditos = credito;
            this.modoReplay = false;
            this.Bottles[0].refreshBottle();
            this.Bottles[1].refreshBottle();
            this.Bottles[2].refreshBottle();
            this.Bottles[3].refreshBottle();
            this.bonusPago[3] = ganho;
            if (!this.logSent)
            {
                this.logSent = true;
                LogJogada.instance.sendLuzLog(ganho, this.bonusPago, this.Creditos, this.posicaoParada, this.coinval.coinIndex);
            }
            PlayerPrefs.SetInt(this.GameName + "lastBonus", -1);
            PlayerPrefs.Save();
            this.AtualizarPainel();
            this.bonusAtivo = false;
            this.HabilitarBotoes(true);
            this.jogadaEmAndamento = false;
            this.stat.send();
        }

        /// <summary>
        /// Opens the false jackpot screen at the given level after a second, with autoplay and
        /// buttons off; endFake receives its result.
        /// </summary>
        private IEnumerator JackpotFalso(int nivel)
        {
            this.bonusAtivo = true;
            this.autoPlay = false;
            this.autoPanel.SetActive(false);
            this.HabilitarBotoes(false);
            yield return new WaitForSeconds(1f);
            this.Replay.SetActive(false);
            this.jackFake.EndBonus -= this.endFake;
            this.jackFake.EndBonus += this.endFake;
            this.jackFake.init(this.Creditos, this.coin[this.coinval.coinIndex], this.potesCreditos, this.modoReplay, nivel);
        }

        /// <summary>
        /// Counts one round and persists it right away, so PodeJackpotFalso's 40-round rule
        /// survives restarts.
        /// </summary>
        private void ContarRodada()
        {
            this.rodadas++;
            PlayerPrefs.SetInt(this.GameName + "RodadasCopa", this.rodadas);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// False jackpot end: credits the win, resets the paid pot to its floor, empties caixa and
        /// the round count, and logs once including the line prize from the triggering spin.
        /// </summary>
        public void endFake(string currentType, int credito, int type, int indicePote, int ganho)
        {
            this.CreditarPremio(ganho);
            this.bonusPago[0] = ganho;
            this.ResetarPote(indicePote);
            this.RemoverCaixa(this.caixa);
            this.rodadas = 0;
            PlayerPrefs.SetInt(this.GameName + "RodadasCopa", this.rodadas);
            PlayerPrefs.Save();
            this.bonusPago[type] = ganho;
            if (!this.logSent)
            {
                this.logSent = true;
                LogJogada.instance.sendLuzLog(ganho + this.premioCreditos, this.bonusPago, credito, this.posicaoParada, this.coinval.coinIndex);
                this.ganhoAtual = 0;
                this.txtGanho.setNum("0");
            }
            PlayerPrefs.SetInt(this.GameName + "lastBonus", -1);
            PlayerPrefs.Save();
            this.CaldeiraoSCR.EndBonus -= this.onEndBonus;
            if (this.MorangoScr != null)
            {
                this.MorangoScr.EndBonus -= this.onEndBonus;
            }
            this.JackpotScr.EndBonus -= this.onEndBonus;
            if (this.scrMariachi != null)
            {
                this.scrMariachi.EndBonus -= this.onEndBonus;
            }
            this.jogada.isBonus = type;
            this.Creditos = credito;
            this.jogada.CreditoFinal = this.Creditos;
            this.AtualizarPainel();
            this.modoReplay = false;
            this.HabilitarBotoes(true);
            this.bonusAtivo = false;
            this.jogadaEmAndamento = false;
        }

        /// <summary>
        /// Adds coin × multiplier to the balance stored in the database and to the prize total;
        /// Creditos itself is set afterwards by the caller from the bonus's reported credit.
        /// </summary>
        private void CreditarPremio(int multiplicador)
        {
            int premio = this.coin[this.coinval.coinIndex] * multiplicador;
            int novoCredito = this.Creditos + this.coin[this.coinval.coinIndex] * multiplicador;
            this.dbase.SetCredito(novoCredito);
            this.dbase.IncreasePremiado(premio);
            Debug.Log("premiado: " + premio);
        }

        /// <summary>
        /// Real bonus end. Type 0 (the pot bonus) resets the paid pot. Statistics and the log are
        /// updated once, every bonus screen is unsubscribed, and the play closes with the balance
        /// reported by the bonus.
        /// </summary>
        public void onEndBonus(string currentType, int credito, int type, int indicePote, int ganho)
        {
            this.CreditarPremio(ganho);
            if (type == 0)
            {
                this.ResetarPote(indicePote);
            }
            this.stat.valor_pago_acumulado += type == 0 ? ganho : 0;
            this.stat.total_pago += this.coin[this.coinval.coinIndex] * ganho;
            this.bonusPago[type] = ganho;
            if (!this.logSent)
            {
                this.logSent = true;
                LogJogada.instance.sendLuzLog(ganho, this.bonusPago, credito, this.posicaoParada, this.coinval.coinIndex);
            }
            PlayerPrefs.SetInt(this.GameName + "lastBonus", -1);
            PlayerPrefs.Save();
            if (this.MorangoScr != null)
            {
                this.MorangoScr.EndBonus -= this.onEndBonus;
            }
            this.CaldeiraoSCR.EndBonus -= this.onEndBonus;
            this.JackpotScr.EndBonus -= this.onEndBonus;
            if (this.scrMariachi != null)
            {
                this.scrMariachi.EndBonus -= this.onEndBonus;
            }
            this.jogada.isBonus = type;
            this.Creditos = credito;
            this.jogada.CreditoFinal = this.Creditos;
            this.AtualizarPainel();
            this.modoReplay = false;
            this.Bottles[this.lastBonus].resetBottle();
            this.HabilitarBotoes(true);
            this.bonusAtivo = false;
            this.jogadaEmAndamento = false;
            this.stat.send();
        }

        /// <summary>
        /// Skips the big-win wait: the banner hides, and counting runs in one frame through
        /// pagarRapido.
        /// </summary>
        public void pagaRapido()
        {
            base.StopCoroutine(this.EsperaBigWin(0f));
            this.esperandoBigWin = false;
            this.bigWin.gameObject.SetActive(false);
            this.pagarRapido = true;
            this.payFast.SetActive(false);
            if (this.pagamentoRotina == null)
            {
                this.pagamentoRotina = base.StartCoroutine(this.PagarPremio());
            }
        }

        // Conta o premio no painel credito a credito e depois decide a proxima etapa.
        private IEnumerator PagarPremio()
        {
            // The final balance is fixed before counting, and the count only animates the panels
            // toward it.
            yield return new WaitForSeconds(1f);
            this.snd.PaySound();
            int creditoFinal = this.Creditos + this.ganhoAtual;
            if (!this.pagarRapido && !this.autoPlay)
            {
                yield return new WaitForSeconds(this.snd.sndPay.length);
            }
            this.bigWin.gameObject.SetActive(false);
            this.payFast.SetActive(true);
            if (this.ganhoAtual > 0)
            {
                this.snd.payLoop();
            }
            // Counts one credit at a time, one frame each unless fast: a win of 300 with coin 10
            // takes 30 steps.
            int restante = this.ganhoAtual / this.coin[this.coinval.coinIndex];
            while (restante > 0)
            {
                restante--;
                this.Creditos += this.coin[this.coinval.coinIndex];
                this.txtGanho.setNum(restante.ToString());
                this.txtCreditos.setNum((this.Creditos / this.coin[this.coinval.coinIndex]).ToString());
                if (!this.pagarRapido)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            this.snd.payStop();
            this.payFast.SetActive(false);
            // Database and Creditos both end on the precomputed final balance, whatever the
            // count-up added.
            this.dbase.SetCredito(creditoFinal);
            Debug.Log("CredGanho: " + this.ganhoAtual);
            this.dbase.IncreasePremiado(this.ganhoAtual);
            LockCheck.instance.updatePGS();
            this.Creditos = creditoFinal;
            this.jogada.CreditoFinal = this.Creditos;
            this.jogada.isBonus = -1;
            this.pagarRapido = false;
            this.AtualizarPainel();
            this.stat.total_pago += this.ganhoAtual;
            // After paying: a released pot level opens a false jackpot with the server lock,
            // otherwise pot 2 and then pot 3 may open one. Only when none does is the play closed
            // and autoplay continued.
            int nivel = DestravaHM.NivelSolto();
            if (nivel >= 0)
            {
                DestravaHM.Baixar(nivel);
                base.StartCoroutine(this.TravarAcumulado());
                if (this.autoPlay)
                {
                    this.toggleAuto();
                }
                base.StartCoroutine(this.JackpotFalso(3 - nivel));
            }
            else if (this.PodeJackpotFalso(this.potesCreditos[2] * this.coin[this.coinval.coinIndex]) && this.caixa / 100 * 150 > this.potesCreditos[2] * this.coin[this.coinval.coinIndex])
            {
                if (this.autoPlay)
                {
                    this.toggleAuto();
                }
                base.StartCoroutine(this.JackpotFalso(2));
            }
            else if (this.PodeJackpotFalso(this.potesCreditos[3] * this.coin[this.coinval.coinIndex]) && this.caixa / 100 * 150 > this.potesCreditos[3] * this.coin[this.coinval.coinIndex])
            {
                if (this.autoPlay)
                {
                    this.toggleAuto();
                }
                base.StartCoroutine(this.JackpotFalso(3));
            }
            else
            {
                if (!this.logSent)
                {
                    LogJogada.instance.sendLuzLog(this.ganhoAtual / this.coin[this.coinval.coinIndex], this.bonusPago, creditoFinal, this.posicaoParada, this.coinval.coinIndex);
                    this.logSent = true;
                }
                this.ganhoAtual = 0;
                this.stat.send();
                this.HabilitarBotoes(true);
                this.jogadaEmAndamento = false;
                // restante is never above 0 after the count, so the demo timer is always asked to
                // start; it only counts when the balance is empty.
                if (restante < 1)
                {
                    this.startDemoTimer();
                }
                if (this.autoPlay)
                {
                    yield return new WaitForSeconds(1f);
                    this.Joga();
                }
            }
            // Clearing the handle lets the next win start a new count-up.
            if (this.pagamentoRotina != null)
            {
                this.pagamentoRotina = null;
            }
        }

        /// <summary>
        /// Refuses when some slot has no bet, slot 0 is below 2, or the RTP refuses the value,
        /// unless 40 or more rounds have passed. Otherwise Range(0, 99) &gt; 29 passes on 69 of its
        /// 99 values.
        /// </summary>
        private bool PodeJackpotFalso(int valor)
        {
            if ((this.SlotsApostados() < this.apostas.Length || this.apostas[0] < 2 || !this.downDificult(valor)) && this.rodadas < 40)
            {
                return false;
            }
            return UnityEngine.Random.Range(0, 99) > 29;
        }

        /// <summary>
        /// Raises one slot's bet by one; 20 wraps to 0.
        /// </summary>
        public void changeBet(int indice)
        {
            this.SairDemo();
            if (this.apostas[indice] < 20)
            {
                this.apostas[indice]++;
            }
            else
            {
                this.apostas[indice] = 0;
            }
            this.SalvarApostas();
            this.snd.setBet(this.apostas[indice]);
            this.AtualizarPainel();
        }

        /// <summary>
        /// Sets every slot to the maximum of 20 and saves.
        /// </summary>
        public void maxBet()
        {
            this.SairDemo();
            for (int i = 0; i < this.apostas.Length; i++)
            {
                this.apostas[i] = 20;
            }
            this.SalvarApostas();
            this.snd.setBet(19);
            this.AtualizarPainel();
        }

        /// <summary>
        /// Raises every slot by one independently, each 20 wrapping to 0, so mixed bets stay mixed.
        /// </summary>
        public void changeAllBets()
        {
            this.SairDemo();
            for (int i = 0; i < this.apostas.Length; i++)
            {
                if (this.apostas[i] < 20)
                {
                    this.apostas[i]++;
                }
                else
                {
                    this.apostas[i] = 0;
                }
            }
            this.SalvarApostas();
            this.snd.setBet(this.apostas[0]);
            this.AtualizarPainel();
        }

        public void updateCoin()
        {
            this.SalvarApostas();
            this.AtualizarPainel();
        }

        /// <summary>
        /// Stores the multi-coin mode and reloads the Start scene only when the stored value
        /// actually changed.
        /// </summary>
        public void multiChange(bool ligado)
        {
            bool mudou = false;
            bool atual = PlayerPrefs.GetInt(this.GameName + "multiMode", 1) == 1;
            if (ligado)
            {
                PlayerPrefs.SetInt(this.GameName + "multiMode", 1);
                if (!atual)
                {
                    mudou = true;
                }
            }
            else
            {
                PlayerPrefs.SetInt(this.GameName + "multiMode", 0);
                if (atual)
                {
                    mudou = true;
                }
            }
            PlayerPrefs.Save();
            if (mudou)
            {
                SceneManager.LoadScene("Start");
            }
        }

        /// <summary>
        /// Redraws pots, bets, win and balance in credits of the current coin. The xis markers all
        /// show while some slot has no bet. With every slot bet, markers 1 to 3 hide, and marker 0
        /// hides only when slot 0 has more than 1; otherwise it keeps its previous state.
        /// </summary>
        private void AtualizarPainel()
        {
            int indiceJackpot = 0;
            int indiceAposta = 0;
            foreach (PainelLed painel in this.txtJackpot)
            {
                painel.setNum(this.potesCreditos[indiceJackpot].ToString());
                indiceJackpot++;
            }
            foreach (PainelLed painel in this.txtBets)
            {
                painel.setNum(this.apostas[indiceAposta].ToString());
                indiceAposta++;
            }
            this.txtGanho.setNum((this.ganhoAtual / this.coin[this.coinval.coinIndex]).ToString());
            this.txtCreditos.setNum((this.Creditos / this.coin[this.coinval.coinIndex]).ToString());
            if (this.SlotsApostados() < this.apostas.Length)
            {
                this.xis[0].SetActive(true);
                this.xis[1].SetActive(true);
                this.xis[2].SetActive(true);
                this.xis[3].SetActive(true);
            }
            else
            {
                if (this.apostas[0] > 1)
                {
                    this.xis[0].SetActive(false);
                }
                this.xis[1].SetActive(false);
                this.xis[2].SetActive(false);
                this.xis[3].SetActive(false);
            }
        }

        /// <summary>
        /// Number of slots with a bet above zero; 8 means every slot is bet.
        /// </summary>
        private int SlotsApostados()
        {
            int num = 0;
            foreach (int aposta in this.apostas)
            {
                if (aposta > 0)
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// Formats a value as pt-BR currency, then removes the R$ symbol, a trailing ",00", the
        /// thousands dots and spaces.
        /// </summary>
        public static string toCurrency(float valor)
        {
            con = new CultureInfo("pt-BR");
            return valor.ToString("C", con).Replace("R$", string.Empty).Replace(",00", string.Empty).Replace(".", string.Empty).Replace(" ", string.Empty);
        }

        /// <summary>
        /// Runs while LockCheck shows its payment state. It stops autoplay, waits for any play and
        /// bonus to finish, then releases waitBonus every half second. When the state clears,
        /// credit is reloaded and the handle freed so Update can start it again.
        /// </summary>
        private IEnumerator EsperaPagamento()
        {
            while (LockCheck.instance.sPgt)
            {
                if (this.autoPlay)
                {
                    this.toggleAuto();
                    yield return new WaitForSeconds(0.5f);
                }
                while (this.jogadaEmAndamento)
                {
                    yield return new WaitForEndOfFrame();
                }
                while (this.bonusAtivo)
                {
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForSeconds(0.5f);
                LockCheck.instance.waitBonus = false;
            }
            this.GetDbValues();
            this.AtualizarPainel();
            this.esperaPagamentoRotina = null;
        }

        /// <summary>
        /// Adds local credit in hundredths; zero or negative values are ignored. An open payout
        /// screen is confirmed first, so the old balance is cashed out. The credit goes into the
        /// database with origin 1 and Creditos is reread from there.
        /// </summary>
        public void poeCredito(int valor)
        {
            Debug.Log("[Copa.poeCredito] valor=" + valor);
            if (valor <= 0)
            {
                return;
            }
            if (this.telaPagamento)
            {
                this.Paga();
            }
            this.tempoOcioso = 0;
            this.SairDemo();
            // The database is recreated if credit arrives before Start has created it.
            if (this.dbase == null)
            {
                this.dbase = new Database("hallo");
            }
            try
            {
                this.dbase.GetCredito();
                this.dbase.InsertCreditsFromExternal(valor, 1);
                // A direct insertion cancels any pending eFix amount and preFix countdown.
                this.eFix = 0d;
                this.waiter = 0;
                this.GetDbValues();
                this.AtualizarPainel();
                Debug.Log("[Copa.poeCredito] gravado, credito=" + this.dbase.GetCredito());
            }
            catch (Exception ex)
            {
                Debug.LogWarning("[Copa.poeCredito] falha: " + ex.Message);
            }
        }

        /// <summary>
        /// Waits one short delay per step while waiter counts down, then applies eFix through
        /// FixEntrada. For example, waiter 3 takes three waits before the credit lands.
        /// </summary>
        public IEnumerator preFix()
        {
            if (this.waiter < 1)
            {
                if (this.eFix > 0d)
                {
                    this.FixEntrada();
                }
                this.waiter = 0;
                yield break;
            }
            yield return new WaitForSeconds(0.001f);
            this.waiter--;
            this.callPrefix();
        }

        public void callPrefix()
        {
            base.StartCoroutine(this.preFix());
        }

        /// <summary>
        /// Adds the truncated eFix to Creditos and to the stored balance, and records it as an
        /// external insertion.
        /// </summary>
        public void FixEntradaOld()
        {
            if (this.eFix > 0d)
            {
                this.Creditos += (int)this.eFix;
                this.dbase.SetCredito(this.Creditos);
                this.dbase.InsertCreditsFromExternal((int)this.eFix, 1);
                this.eFix = 0d;
            }
        }

        /// <summary>
        /// Closes the payout screen without cashing out and adds eFix truncated to an integer, so
        /// 250.7 adds 250; the amount is saved as lastReceived.
        /// </summary>
        public void FixEntrada()
        {
            if (this.eFix > 0d)
            {
                if (this.telaPagamento)
                {
                    this.telaPagamento = false;
                    this.pgtScreen.SetActive(this.telaPagamento);
                    this.pagamentoIniciado = false;
                }
                this.Creditos += (int)this.eFix;
                this.dbase.InsertCreditsFromExternal((int)this.eFix, 1);
                PlayerPrefs.SetInt("lastReceived", (int)this.eFix);
                PlayerPrefs.Save();
                this.AtualizarPainel();
                this.eFix = 0d;
            }
        }

        /// <summary>
        /// Immediate cash-out with no confirmation screen; used for R under the LockCheck payment
        /// state and for the server's -7 request. It ends with checkLock.
        /// </summary>
        private void CobrarCreditos()
        {
            this.stat.credito_cobrado -= this.Creditos;
            PlayerPrefs.SetInt("lastPay", this.Creditos);
            PlayerPrefs.Save();
            this.dbase.CashOut();
            this.Creditos = 0;
            this.cliquesPagamento = 0;
            this.telaPagamento = false;
            this.pgtScreen.SetActive(this.telaPagamento);
            this.pagamentoIniciado = false;
            this.GetDbValues();
            this.AtualizarPainel();
            LockCheck.instance.checkLock();
        }

        // Teclas numericas colocam credito conforme o modo de interface (1 ou 2).
        private void CreditoPorTecla(KeyCode teclaNumerica, KeyCode teclaAlfa, int valorModo1, int valorModo2)
        {
            if (!Input.GetKeyDown(teclaNumerica) && !Input.GetKeyDown(teclaAlfa))
            {
                return;
            }
            if (SystemConfig.Instance.InterfaceMode == 1)
            {
                this.tempoOcioso = 0;
                this.poeCredito(valorModo1);
            }
            else if (SystemConfig.Instance.InterfaceMode == 2)
            {
                this.tempoOcioso = 0;
                this.poeCredito(valorModo2);
            }
        }

        private void Update()
        {
            // Starts EsperaPagamento at most once per payment lock.
            if (LockCheck.instance.sPgt && this.esperaPagamentoRotina == null)
            {
                this.esperaPagamentoRotina = base.StartCoroutine(this.EsperaPagamento());
            }
            // While the payout screen is open, R confirms it; return ends the frame's input
            // handling.
            if (Input.GetKeyDown(KeyCode.R) && !PixManager.PixAberto && this.telaPagamento)
            {
                this.Paga();
                return;
            }
            // Pix or the payout screen block every other shortcut below.
            if (PixManager.PixAberto || this.telaPagamento)
            {
                return;
            }
            // Keyboard credit is allowed only when the server's creditoteclado flag is on. Amounts
            // are in hundredths: key 5 in mode 2 adds 5000, which is 50.00.
            if (this.dbase.GetCreditosPorTeclado())
            {
                if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
                {
                    this.tempoOcioso = 0;
                    this.poeCredito(100);
                }
                this.CreditoPorTecla(KeyCode.Keypad1, KeyCode.Alpha1, 100, 100);
                this.CreditoPorTecla(KeyCode.Keypad2, KeyCode.Alpha2, 200, 500);
                this.CreditoPorTecla(KeyCode.Keypad3, KeyCode.Alpha3, 500, 1000);
                // In mode 0, key 4 opens the admin screen instead of adding credit.
                if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
                {
                    if (SystemConfig.Instance.InterfaceMode == 0)
                    {
                        if (!this.telaPagamento)
                        {
                            AdmScreen.Instance.showAdm();
                        }
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 1)
                    {
                        this.tempoOcioso = 0;
                        this.poeCredito(1000);
                    }
                    else if (SystemConfig.Instance.InterfaceMode == 2)
                    {
                        this.tempoOcioso = 0;
                        this.poeCredito(2000);
                    }
                }
                this.CreditoPorTecla(KeyCode.Keypad5, KeyCode.Alpha5, 2000, 5000);
                this.CreditoPorTecla(KeyCode.Keypad6, KeyCode.Alpha6, 5000, 10000);
                this.CreditoPorTecla(KeyCode.Keypad7, KeyCode.Alpha7, 10000, 20000);
                if (Input.GetKeyDown(KeyCode.X))
                {
                    this.poeCredito(50);
                }
            }
            // With keyboard credit off, key 4 still opens admin in mode 0 when the buttons are
            // usable.
            if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
            {
                if (this.botoesAtivos && !this.telaPagamento && SystemConfig.Instance.InterfaceMode == 0 && !this.dbase.GetCreditosPorTeclado())
                {
                    AdmScreen.Instance.showAdm();
                }
            }
            // In modes 1 and 2 the admin screen is on L.
            if (Input.GetKeyDown(KeyCode.L) && this.botoesAtivos)
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    if (!this.telaPagamento)
                    {
                        AdmScreen.Instance.showAdm();
                    }
                }
                else if (SystemConfig.Instance.InterfaceMode == 2 && !this.telaPagamento)
                {
                    AdmScreen.Instance.showAdm();
                }
            }
            // Game shortcuts work only when idle: buttons on, no bonus, help and log closed, no
            // payout screen or payment lock.
            if (this.botoesAtivos && !this.bonusAtivo && !this.help.gameObject.activeInHierarchy && !this.telaLog.activeInHierarchy && !this.telaPagamento && !LockCheck.instance.sPgt)
            {
                // Y and N held together leave for the game menu, except in single-game mode. A
                // press of N on its own also steps every bet below.
                if (Input.GetKeyUp(KeyCode.N))
                {
                    this.teclaN = false;
                }
                if (Input.GetKeyUp(KeyCode.Y))
                {
                    this.teclaY = false;
                }
                if (Input.GetKeyDown(KeyCode.N))
                {
                    this.teclaN = true;
                }
                if (Input.GetKeyDown(KeyCode.Y))
                {
                    this.teclaY = true;
                }
                if (this.teclaN && this.teclaY)
                {
                    if (SingleGameCfg.isSingleGame)
                    {
                        return;
                    }
                    SceneUtils.LoadGameMenu(false);
                    return;
                }
                // H cycles the coin only in multi mode.
                if (Input.GetKeyDown(KeyCode.H) && PlayerPrefs.GetInt(this.GameName + "multiMode", 1) == 1)
                {
                    this.coinval.changeCoin();
                    this.updateCoin();
                }
                if (Input.GetKeyDown(KeyCode.M))
                {
                    this.maxBet();
                }
                if (Input.GetKeyDown(KeyCode.N))
                {
                    this.changeAllBets();
                }
                if (Input.GetKeyDown(KeyCode.T))
                {
                    if (!this.help.gameObject.activeInHierarchy)
                    {
                        this.help.gameObject.SetActive(true);
                    }
                    else if (this.help.btNext.interactable)
                    {
                        this.help.nextScr();
                    }
                    else
                    {
                        this.help.gameObject.SetActive(false);
                    }
                }
                if (Input.GetKeyDown(KeyCode.B))
                {
                    this.Joga();
                }
                // F cycles the selected slot -1, 0, 1, … 7, -1, blinking only the selected slot's
                // panel; G then raises that slot.
                if (Input.GetKeyDown(KeyCode.F))
                {
                    foreach (PainelLed painel in this.txtBets)
                    {
                        painel.enableBlink(false);
                    }
                    if (this.apostaSelecionada == -1)
                    {
                        this.apostaSelecionada = 0;
                    }
                    else if (this.apostaSelecionada + 1 < this.apostas.Length)
                    {
                        this.apostaSelecionada++;
                    }
                    else
                    {
                        this.apostaSelecionada = -1;
                    }
                    if (this.apostaSelecionada > -1)
                    {
                        this.txtBets[this.apostaSelecionada].enableBlink(true);
                    }
                    else
                    {
                        foreach (PainelLed painel in this.txtBets)
                        {
                            painel.enableBlink(false);
                        }
                    }
                }
                if (Input.GetKeyDown(KeyCode.G) && this.apostaSelecionada > -1)
                {
                    this.changeBet(this.apostaSelecionada);
                }
            }
            else if (this.help.gameObject.activeInHierarchy && Input.GetKeyDown(KeyCode.T))
            {
                this.help.nextScrLoop();
            }
            if (Input.GetKeyDown(KeyCode.J))
            {
                this.tSound.isOn = !this.tSound.isOn;
            }
            // V starts autoplay only when a play is allowed, and the return stops the same press
            // from also switching it off below.
            if (this.botoesAtivos && !this.telaPagamento && !LockCheck.instance.sPgt && Input.GetKeyDown(KeyCode.V) && !this.autoPlay)
            {
                this.toggleAuto();
                return;
            }
            if (Input.GetKeyDown(KeyCode.V) && this.autoPlay)
            {
                this.toggleAuto();
            }
            // The payout screen already returned above, so this branch is reached through
            // LockCheck's payment state, where R cashes out at once.
            if (this.telaPagamento || LockCheck.instance.sPgt)
            {
                if (Input.GetKeyDown(KeyCode.R))
                {
                    this.CobrarCreditos();
                }
            }
            else if (Input.GetKeyDown(KeyCode.R) && this.botoesAtivos && !this.bonusAtivo && !this.help.gameObject.activeInHierarchy && !this.telaLog.activeInHierarchy)
            {
                if (this.autoPlay || this.jogadaEmAndamento)
                {
                    this.cliquesPagamento = 0;
                    return;
                }
                this.Paga();
            }
        }
    }
}
