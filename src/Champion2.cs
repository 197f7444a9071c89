/*
 * Runs one bingo machine screen with four cards. It takes the bet, charges credits, gets the ball
 * sequence from a Plus3RaffleSystem, and draws 50 balls. It then offers up to three paid extra
 * balls, one of which may become a Magic Ball that the player picks, and finally pays the sum of
 * the card prizes. Credits live in a Database and are mirrored in Creditos through GetDbValues and
 * SetDbValues, both scaled by variaveis.CurrentGameCoin, while every payin also grows the jackpot
 * pot through SetAcumulado. ConfigurarSorteio refreshes the raffle's cards, active indexes, RTP
 * target and prize-level weights before each round. Update reads the keyboard every frame and
 * keeps one server-polling coroutine alive, and podeJogar stays false for the whole Rodada
 * coroutine so bet, card and payment changes wait for the round to end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BestHTTP;
using Leguar.TotalJSON;
using UnityEngine;
using UnityEngine.UI;
public class Champion2 : MonoBehaviour
{
	/// <summary>
	/// Payment screen, shown while sPgt is true. RetirarPagamento fills the three texts below it
	/// with the credits, their money value and the device id.
	/// </summary>
	[Header("Tela de pagamento")]
	public GameObject pgtScreen;

	public Text pgtCredito;

	public Text pgtDinheiro;

	public Text pgtDisp;

	/// <summary>
	/// Password field that showPass reveals after three taps. pagamentoManual compares its text
	/// with the "pgtPass" preference.
	/// </summary>
	public SubmitInputField pgPass;

	[Header("Gameobject n vars")]
	public ServerGame server;

	public GameObject ballPrefab;

	public GameObject helpScr;

	/// <summary>
	/// Slots where extra balls appear, indexed by extra number 0 to MaxExtras-1.
	/// ConfigurarBotoesExtra turns each slot into a button that buys an extra.
	/// </summary>
	public GameObject[] extraPos;

	/// <summary>
	/// Landing spots for the main draw; Rodada indexes this by ball position, so it needs at least
	/// BolasNaRodada entries.
	/// </summary>
	public Transform[] destPos;

	public Transform ballContainer;

	public Transform startPos;

	/// <summary>
	/// NumerosVisiveis, JogarExtra and Rodada index entries 0 to 3 directly, so this array must
	/// hold four cards.
	/// </summary>
	public CartelaChampion2[] cartelas;

	public Button[] btnToggleCard;

	public Toggle autoToggle;

	public Toggle turboToggle;

	public GameObject pnExtra;

	public GameObject turboBanner;

	public GameObject autoBanner;

	public GameObject auto_turboBanner;

	public Text txtAposta;

	public Text txtCreditos;

	public Text txtJackpot;

	public Text txtInf;

	public Text capJackpot;

	public Text[] txtPremios;

	// Sistema de sorteio do Plus3.
	public Plus3RaffleSystem raffleSystem;

	[Header("Magic Ball")]
	public GameObject CurtainMagicBall;

	public GameObject sMagicBall;

	public GameObject MagicBallMarker;

	/// <summary>
	/// Raffle positions at or above this count are extras, so extra i sits at position 50 + i in
	/// bolas.
	/// </summary>
	public const int BolasNaRodada = 50;

	public const int MaxExtras = 3;

	/// <summary>
	/// Lowest raffle position that may become a Magic Ball; at 50, only extra-ball positions
	/// qualify.
	/// </summary>
	private int primeiraBolaMagic = 50;

	/// <summary>
	/// True from PrepararMagicBall until OnMagicBallRevealed. While it is set, Jogar and
	/// compraExtra only ask for an automatic choice.
	/// </summary>
	private bool magicBallPendente;

	private int magicBallsNaPartida;

	private MeladoCH2 melhorMagic;

	/// <summary>
	/// Set when play or extra is pressed during a pending Magic Ball, so JogarExtra picks a number
	/// at once instead of waiting out the timeout.
	/// </summary>
	private bool escolhaAutomaticaPedida;

	/// <summary>
	/// Seconds JogarExtra waits for a Magic Ball choice in auto mode; the manual field below is
	/// used when auto is off.
	/// </summary>
	public float magicBallSelectionTimeout = 7f;

	public float magicBallSelectionTimeoutManual = 60f;

	public int magicBallBusinessWindow = 53;

	private Database database;

	private const int ApostaMinima = 1;

	private const int MaiorNumero = 90;

	private const int ApostaMaxima = 20;

	private bool turbo;

	private bool autoPlay;

	/// <summary>
	/// Per-card bet, kept between ApostaMinima and ApostaMaxima by betUp and betDown.
	/// </summary>
	private int Aposta = 1;

	/// <summary>
	/// Prize multipliers per pattern level. AtualizarAposta shows each one times Aposta, and
	/// entries 4 to 7 also become the raffle's target prizes, e.g. 60 for three lines.
	/// </summary>
	private int[] tabelaPremios = new int[8] { 1, 1, 5, 10, 60, 250, 750, 1000 };

	/// <summary>
	/// Visible credits: the database credit divided by CurrentGameCoin.
	/// </summary>
	private int Creditos;

	private int extrasComprados;

	/// <summary>
	/// Cost of one round: Aposta times the number of open cards. The default of 4 matches a bet of
	/// 1 with four cards.
	/// </summary>
	private int apostaTotal = 4;

	/// <summary>
	/// Cost of the next extra ball. AtualizarPrecoExtra recomputes it from the card prices and
	/// never lets it drop below 1.
	/// </summary>
	private int precoExtra = 1;

	/// <summary>
	/// Full raffle sequence: the main draw followed by the extra positions. StartRaffle replaces it
	/// every round.
	/// </summary>
	private int[] bolas = new int[53];

	private bool comprandoExtra;

	private AutoConfigCH2 autoConfig;

	private bool autoCompraExtra = true;

	private int autoMaxExtras = 3;

	/// <summary>
	/// False while Rodada runs; most player actions check it first.
	/// </summary>
	private bool podeJogar = true;

	/// <summary>
	/// Sum of the final card prizes of the last round. LerServidor refuses a remote cashout while
	/// it is above zero.
	/// </summary>
	private int premioRodada;

	private int contadorFix;

	private double percentualAcumulado;

	/// <summary>
	/// The pot share in credits divided by 10; it is sent with the bingo log.
	/// </summary>
	private int Jackpot = 500;

	private string pais = string.Empty;

	public System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CreateSpecificCulture("PT-BR");

	private double creditoPendente;

	private List<GameObject> bolasNaTela = new List<GameObject>();

	/// <summary>
	/// Percent of the pot that the current bet can win, recomputed from Aposta in AtualizarAposta.
	/// </summary>
	private int percentualPote = Champion2Math.PercentualDoPote(1);

	/// <summary>
	/// Scratch buffer with one flag per cell of a 25-cell card. AvaliarCartela refills it on every
	/// call.
	/// </summary>
	private readonly bool[] marcadas = new bool[25];

	/// <summary>
	/// PlayerPrefs key for the drawn jackpot target, so the target survives restarts until the
	/// jackpot pays.
	/// </summary>
	private const string ChaveAlvoAcumulado = "ch2_alvo_acumulado";

	/// <summary>
	/// The lower end of the target draw sits three quarters of the way from the floor to the
	/// ceiling.
	/// </summary>
	private const float FracaoDoAlvo = 3f / 4f;

	/// <summary>
	/// True while the payment screen is open. RetirarPagamento switches between opening and closing
	/// based on it.
	/// </summary>
	public bool sPgt;

	/// <summary>
	/// Taps counted by pagamentoClick; it is reset only when RetirarPagamento closes the screen or
	/// the remote cashout runs.
	/// </summary>
	private int cliquesPagamento;

	private bool descreditado;

	/// <summary>
	/// True while a payment is being started or a charge request is in flight; it blocks further
	/// payment taps.
	/// </summary>
	private bool cobrando;

	private int cliquesSenha;

	private bool pagamentoIniciado;

	[Header("Payout")]
	// Meta de retorno ao jogador usada pelo sistema de sorteio.
	public float payoutTargetRtp = 0.70f;

	public int payoutReportIntervalGames = 50;

	/// <summary>
	/// The two PlayerPrefs keys keep the raffle's bid and gain totals between sessions.
	/// </summary>
	private const string ChaveRtpApostado = "ch2_rtp_apostado";

	private const string ChaveRtpPremiado = "ch2_rtp_premiado";

	/// <summary>
	/// Number of the extra ball being drawn. A Magic Ball choice overwrites it before JogarExtra
	/// spawns the ball.
	/// </summary>
	private int bolaExtra;

	[Header("Frequencia dos premios grandes (1 em N rodadas)")]
	public int umEmQuantasTresLinhas = 250;

	public int umEmQuantasPerimetro = 1500;

	public int umEmQuantasQuatroLinhas = 4000;

	[Header("Quando o ACUMULADO sai (em REAIS de pote)")]
	[Tooltip("Piso: abaixo disso o acumulado nunca sai.")]
	public int acumuladoSaiDeReais = 600;

	[Tooltip("Teto do sorteio. Nao adianta passar do 'valor maximo' configurado no site.")]
	public int acumuladoSaiAteReais = 1600;

	/// <summary>
	/// Which extra (0 to 2) may become a Magic Ball this round, or -1 for none.
	/// </summary>
	private int indiceExtraMagic = -1;

	/// <summary>
	/// Raffle position of the pending Magic Ball, or -1 when none is pending.
	/// </summary>
	private int indiceMagicBall = -1;

	/// <summary>
	/// Numbers the raffle accepts as the Magic Ball result; a choice must be one of them.
	/// </summary>
	private List<int> candidatosMagic = new List<int>();

	/// <summary>
	/// Held state of the Y and N keys. Holding both at once opens the menu.
	/// </summary>
	private bool teclaY;

	private bool teclaN;

	private int contadorCredito;

	/// <summary>
	/// Jackpot pot in cents. Displays show pot * percentualPote / 100.
	/// </summary>
	private double pote;

	/// <summary>
	/// Keeps Update from starting a second server poll while one is running.
	/// </summary>
	private bool servidorRodando;

	/// <summary>
	/// These four levels index the weight and prize arrays in ConfigurarPerfil and the nivel
	/// argument of NumerosParaNivel.
	/// </summary>
	private const int NivelTresLinhas = 0;

	private const int NivelPerimetro = 1;

	private const int NivelQuatroLinhas = 2;

	private const int NivelAcumulado = 3;

	public bool magicBallEnabled = true;

	[Range(0f, 1f)]
	public float magicBallChanceRodada = 0.35f;

	public int magicBallMaxPerGame = 1;

	/// <summary>
	/// Added to each ball's delay: a normal ball waits 0.036 + 0.1 = 0.136 s and a turbo ball waits
	/// 0.118 s.
	/// </summary>
	public float fixDrawDelay = 0.1f;

	/// <summary>
	/// Ignored mid-round. Closing the raffle game swallows any exception so leaving still works;
	/// single-game builds stop there and stay on this scene.
	/// </summary>
	public void Menu()
	{
		if (!podeJogar)
		{
			return;
		}
		// Fecha a partida no sistema de sorteio ao voltar pro menu.
		try
		{
			raffleSystem.FinishGame();
		}
		catch (Exception)
		{
		}
		if (SingleGameCfg.isSingleGame)
		{
			return;
		}
		SceneUtils.LoadGameMenu(false);
	}

	/// <summary>
	/// The third tap reveals an empty password field and restarts the count.
	/// </summary>
	public void showPass()
	{
		cliquesSenha++;
		if (cliquesSenha > 2)
		{
			pgPass.text = string.Empty;
			pgPass.gameObject.SetActive(value: true);
			cliquesSenha = 0;
		}
	}

	/// <summary>
	/// The third tap starts a cashout, unless auto is running, a charge is in progress or the
	/// screen is already open. cobrando stays true only if the screen opened, leaving
	/// EnviarCobranca to clear it.
	/// </summary>
	public void pagamentoClick()
	{
		if (!autoPlay && !cobrando && !pagamentoIniciado)
		{
			cliquesPagamento++;
			if (cliquesPagamento >= 3 && !sPgt)
			{
				pagamentoIniciado = true;
				cobrando = true;
				RetirarPagamento();
				pagamentoIniciado = false;
				if (!sPgt)
				{
					cobrando = false;
				}
			}
		}
	}

	/// <summary>
	/// Only works with the screen open and a matching password. In that state RetirarPagamento
	/// takes its closing branch, which cashes out and zeroes the credits.
	/// </summary>
	public void pagamentoManual()
	{
		if (sPgt && pgPass.text == PlayerPrefs.GetString("pgtPass", "1234"))
		{
			GlobalDatabase.MarcaOrigemSaida("senha");
			pgPass.text = string.Empty;
			pgPass.gameObject.SetActive(value: false);
			cliquesSenha = 0;
			RetirarPagamento();
		}
	}

	/// <summary>
	/// Amounts of zero or less are ignored. GetDbValues reloads Creditos from the database after
	/// the insert.
	/// </summary>
	public void AddExternalCredits(int amount, int tipo = 1)
	{
		if (amount <= 0)
		{
			return;
		}

		database.InsertCreditsFromExternal(amount, tipo);
		GetDbValues();
	}

	public void CashOutCredits()
	{
		database.CashOut();
		GetDbValues();
		txtInf.text = Idioma.Get("Payment").ToUpper();
	}

	/// <summary>
	/// Picks the culture from the currency code and overwrites ci, which RetirarPagamento also
	/// uses. For codes 188 and 47 the value is multiplied by 10; for all others it is treated as
	/// cents, so 1234 becomes 12.34 formatted in pt-BR.
	/// </summary>
	public string valorFormatado(int a)
	{
		if (Configs.Instance.cfgMoeda == 188)
		{
			ci = System.Globalization.CultureInfo.CreateSpecificCulture("es-PY");
		}
		else if (Configs.Instance.cfgMoeda == 47)
		{
			ci = System.Globalization.CultureInfo.CreateSpecificCulture("es-CL");
		}
		else if (Configs.Instance.cfgMoeda == 69)
		{
			ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
		}
		else
		{
			ci = System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR");
		}
		if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47)
		{
			return ((double)(a * 10f)).ToString("C", ci);
		}
		return ((double)(a / 100f)).ToString("C", ci);
	}

	/// <summary>
	/// A tipo 0 request sets descreditado only when the reply has success 1 and msg "Descreditado".
	/// Other tipos start a fresh request until the reply says "Cobrado". An unparsable reply or no
	/// response clears the flags and stops.
	/// </summary>
	private IEnumerator EnviarCobranca(int tipo)
	{
		MonoBehaviour.print("sendcobrar " + tipo);
		cobrando = true;
		if (tipo == 0)
		{
			descreditado = false;
		}
		string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID.ToString() + "&tipo=" + tipo.ToString();

		var request = new HTTPRequest(new Uri(url));
		yield return request.Send();
		if (request.Response != null)
		{
			JSON l = null;
			try { l = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
			if (l == null)
			{
				descreditado = false;
				cobrando = false;
				yield break;
			}
			if (tipo == 0)
			{
				if (l.ContainsKey("success"))
				{
					if (l.GetInt("success") == 1 && l.GetString("msg") == "Descreditado")
					{
						descreditado = true;
					}
					else
					{
						descreditado = false;
					}
				}
				else
				{
					descreditado = false;
				}
			}
			else if (l.ContainsKey("success"))
			{
				if (l.GetInt("success") == 1 && l.GetString("msg") == "Cobrado")
				{
					descreditado = false;
				}
				else
				{
					StartCoroutine(EnviarCobranca(tipo));
				}
			}
			else
			{
				StartCoroutine(EnviarCobranca(tipo));
			}
		}
		else
		{
			descreditado = false;
		}
		cobrando = false;
	}

	/// <summary>
	/// The auto toggle is left alone while auto runs, so the player can still switch auto off.
	/// </summary>
	private void HabilitarControles(bool ativo)
	{
		btnToggleCard.ToList().ForEach(delegate(Button botao)
		{
			botao.interactable = ativo;
		});
		turboToggle.interactable = ativo;
		if (!autoPlay)
		{
			autoToggle.interactable = ativo;
		}
	}

	/// <summary>
	/// Turning auto on from idle opens the config screen instead; the real start happens in
	/// ConfirmarAutoConfig. Turning it off only clears the flag and plays a sound; the running
	/// round finishes normally.
	/// </summary>
	public void ToggleAutoMode(bool a)
	{
		if (a && !autoPlay && podeJogar)
		{
			MostrarAutoConfig();
			return;
		}
		autoPlay = a;
		AtualizarBanners();
		if (autoPlay && podeJogar)
		{
			IniciarAutomatico();
		}
		else if (!autoPlay && AudioManagerCH2.instance != null)
		{
			AudioManagerCH2.instance.PlayTurboAuto();
		}
	}

	/// <summary>
	/// Charges one round and starts Rodada. When credits fall short, it turns the toggle off
	/// instead. A request made mid-round just sets the flag, and Rodada's ending picks it up
	/// through ContinuarAutomatico.
	/// </summary>
	private void IniciarAutomatico()
	{
		autoPlay = true;
		AtualizarBanners();
		if (!podeJogar)
		{
			Debug.LogWarning("Champion2: automatico pedido no meio da rodada.");
			return;
		}
		if (Creditos >= apostaTotal)
		{
			Creditos -= apostaTotal;
			SetAcumulado(apostaTotal);
			SetDbValues();
			database.IncreaseApostado(apostaTotal * Mathf.Max(1, variaveis.CurrentGameCoin));
			AtualizarTextoCreditos();
			AudioManagerCH2.instance.PlayJogar();
			StartCoroutine(Rodada());
		}
		else
		{
			AudioManagerCH2.instance.PlaySemCreditos();
			txtInf.text = Idioma.Get("InsufCredits").ToUpper();
			if (autoToggle != null)
			{
				autoToggle.isOn = false;
			}
		}
	}

	// Monta a tela do automatico uma vez, reusando a fonte que ja esta no jogo.
	private void MontarAutoConfig()
	{
		if (autoConfig != null)
		{
			return;
		}
		if (pnExtra == null)
		{
			return;
		}
		Font font = txtInf != null ? txtInf.font : null;
		if (font == null)
		{
			font = Resources.GetBuiltinResource<Font>("Arial.ttf");
		}
		// The screen is parented beside the extra panel. If pnExtra is missing, autoConfig stays
		// null and MostrarAutoConfig falls back to the previous settings.
		autoConfig = AutoConfigCH2.Criar(pnExtra.transform.parent, font, MaxExtras);
	}

	// Liga/desliga o automatico mostrando a tela, em vez de ativar direto.
	private void MostrarAutoConfig()
	{
		MontarAutoConfig();
		if (autoConfig == null)
		{
			Debug.LogWarning("Champion2: nao foi possivel montar a tela do automatico; usando a config anterior.");
			IniciarAutomatico();
			return;
		}
		if (AudioManagerCH2.instance != null)
		{
			AudioManagerCH2.instance.PlayTurboAuto();
		}
		autoConfig.Mostrar(autoCompraExtra, autoMaxExtras, ConfirmarAutoConfig, CancelarAutoConfig);
	}

	/// <summary>
	/// The maximum is clamped to 1..MaxExtras, so 5 becomes 3 and 0 becomes 1.
	/// </summary>
	private void ConfirmarAutoConfig(bool comprarExtras, int maxExtras)
	{
		autoCompraExtra = comprarExtras;
		autoMaxExtras = Mathf.Clamp(maxExtras, 1, MaxExtras);
		IniciarAutomatico();
	}

	private void CancelarAutoConfig()
	{
		autoPlay = false;
		AtualizarBanners();
		if (autoToggle != null)
		{
			autoToggle.isOn = false;
		}
	}

	/// <summary>
	/// Called by Rodada after it sets podeJogar back to true. It runs the same charge sequence as
	/// Jogar, or turns auto off when credits are short.
	/// </summary>
	private void ContinuarAutomatico()
	{
		if (Creditos >= apostaTotal && podeJogar)
		{
			Creditos -= apostaTotal;
			SetAcumulado(apostaTotal);
			SetDbValues();
			database.IncreaseApostado(apostaTotal * Mathf.Max(1, variaveis.CurrentGameCoin));
			AtualizarTextoCreditos();
			AudioManagerCH2.instance.PlayJogar();
			StartCoroutine(Rodada());
		}
		else if (Creditos < apostaTotal && podeJogar && autoPlay)
		{
			Debug.LogError("Sem creditos");
			AudioManagerCH2.instance.PlaySemCreditos();
			txtInf.text = Idioma.Get("InsufCredits").ToUpper();
			autoToggle.isOn = false;
		}
	}

	/// <summary>
	/// Ignored during auto or a round. Reset clears the previous round's balls and card marks.
	/// </summary>
	public void ToggleTurboMode(bool a)
	{
		if (!autoPlay && podeJogar)
		{
			Reset();
			turbo = a;
			AtualizarBanners();
			AudioManagerCH2.instance.PlayTurboAuto();
		}
	}

	/// <summary>
	/// Shows at most one banner; the combined banner replaces the other two when both modes are on.
	/// </summary>
	private void AtualizarBanners()
	{
		if (turbo && autoPlay)
		{
			turboBanner.SetActive(value: false);
			autoBanner.SetActive(value: false);
			auto_turboBanner.SetActive(value: true);
		}
		else if (turbo)
		{
			turboBanner.SetActive(value: true);
			autoBanner.SetActive(value: false);
			auto_turboBanner.SetActive(value: false);
		}
		else if (autoPlay)
		{
			turboBanner.SetActive(value: false);
			autoBanner.SetActive(value: true);
			auto_turboBanner.SetActive(value: false);
		}
		else
		{
			turboBanner.SetActive(value: false);
			autoBanner.SetActive(value: false);
			auto_turboBanner.SetActive(value: false);
		}
	}

	/// <summary>
	/// Stops at ApostaMaxima (20). Reset clears the last round's display before the prize table and
	/// costs are redrawn.
	/// </summary>
	public void betUp()
	{
		if (!autoPlay && podeJogar)
		{
			Reset();
			Aposta++;
			if (Aposta > ApostaMaxima)
			{
				Aposta = ApostaMaxima;
			}
			txtAposta.text = Aposta.ToString();
			AtualizarAposta();
			AudioManagerCH2.instance.PlayBetPlus();
		}
	}

	public void betDown()
	{
		if (!autoPlay && podeJogar)
		{
			Reset();
			Aposta--;
			if (Aposta < ApostaMinima)
			{
				Aposta = ApostaMinima;
			}
			txtAposta.text = Aposta.ToString();
			AtualizarAposta();
			AudioManagerCH2.instance.PlayBetMinus();
		}
	}

	/// <summary>
	/// Also zeroes extrasComprados and hides the Magic Ball marker, so a new round starts clean.
	/// </summary>
	private void Reset()
	{
		if (bolasNaTela.Count > 0)
		{
			foreach (GameObject item in bolasNaTela)
			{
				UnityEngine.Object.Destroy(item);
			}
			bolasNaTela.Clear();
		}
		CartelaChampion2[] array = cartelas;
		foreach (CartelaChampion2 cartelaChampion in array)
		{
			cartelaChampion.ResetCartela();
		}
		extrasComprados = 0;
		MagicBallMarker.SetActive(false);
	}

	// Parte do pote que cabe a aposta atual, em creditos.
	private int PoteEmCreditos()
	{
		return Champion2Math.PoteEmCreditos(pote, variaveis.CurrentGameCoin, percentualPote);
	}

	/// <summary>
	/// Uses the key "Accum" plus the jackpot level for this bet, and falls back to "Accumulated"
	/// when the language has no such key.
	/// </summary>
	private string TituloAcumulado(int aposta)
	{
		string text = "Accum" + Champion2Math.NivelDoJackpot(aposta);
		if (!Idioma.Tem(text))
		{
			text = "Accumulated";
		}
		return Idioma.Get(text).ToUpper();
	}

	/// <summary>
	/// Counts the open cards while pushing the bet and pot share into each card. With a bet of 3
	/// and two cards open, apostaTotal is 6. The jackpot is enabled only with all four cards open;
	/// otherwise its text is drawn at half alpha. txtPremios needs as many entries as
	/// tabelaPremios.
	/// </summary>
	private void AtualizarAposta()
	{
		int num = 0;
		for (int i = 0; i < tabelaPremios.Length; i++)
		{
			txtPremios[i].text = (tabelaPremios[i] * Aposta).ToString();
		}
		percentualPote = Champion2Math.PercentualDoPote(Aposta);
		capJackpot.text = TituloAcumulado(Aposta);
		CartelaChampion2[] array = cartelas;
		foreach (CartelaChampion2 cartelaChampion in array)
		{
			cartelaChampion.setBet(Aposta, PoteEmCreditos());
			if (cartelaChampion.isOpen)
			{
				num++;
			}
		}
		apostaTotal = Aposta * num;
		txtAposta.text = Aposta.ToString();
		txtJackpot.text = valorFormatado((int)(pote * percentualPote / 100.0));
		CartelaChampion2[] array2 = cartelas;
		foreach (CartelaChampion2 cartelaChampion2 in array2)
		{
			cartelaChampion2.enableJackpot(num > 3);
		}
		Color color = txtJackpot.color;
		color.a = ((num > 3) ? 1f : 0.5f);
		txtJackpot.color = color;
	}

	/// <summary>
	/// The charge order matters: debit credits, grow the pot, persist, add the bet to the totals
	/// scaled by the coin, then start the round. During a pending Magic Ball, a press means "pick
	/// for me".
	/// </summary>
	public void Jogar()
	{
		if (autoPlay)
		{
			return;
		}
		if (magicBallPendente)
		{
			escolhaAutomaticaPedida = true;
			return;
		}
		if (Creditos >= apostaTotal && podeJogar)
		{
			Creditos -= apostaTotal;
			SetAcumulado(apostaTotal);
			SetDbValues();
			database.IncreaseApostado(apostaTotal * Mathf.Max(1, variaveis.CurrentGameCoin));
			AtualizarTextoCreditos();
			AudioManagerCH2.instance.PlayJogar();
			StartCoroutine(Rodada());
		}
		else if (Creditos < apostaTotal)
		{
			Debug.LogError("Sem creditos");
			AudioManagerCH2.instance.PlaySemCreditos();
			txtInf.text = Idioma.Get("InsufCredits").ToUpper();
		}
		else if (!podeJogar)
		{
			Debug.LogError("Ainda jogando");
		}
	}

	public void cancelarExtra()
	{
		pnExtra.SetActive(value: false);
	}

	/// <summary>
	/// The extra index is passed before extrasComprados increments, so the first purchase plays
	/// extra 0. comprandoExtra blocks another purchase until JogarExtra ends. A failed purchase
	/// closes the panel, which ends Rodada's waiting loop.
	/// </summary>
	public void compraExtra()
	{
		if (magicBallPendente)
		{
			escolhaAutomaticaPedida = true;
			return;
		}
		if (comprandoExtra)
		{
			return;
		}
		if (!pnExtra.activeInHierarchy)
		{
			return;
		}
		if (Creditos >= precoExtra && extrasComprados < MaxExtras)
		{
			comprandoExtra = true;
			Creditos -= precoExtra;
			SetAcumulado(precoExtra);
			SetDbValues();
			database.IncreaseApostado(precoExtra * Mathf.Max(1, variaveis.CurrentGameCoin));
			raffleSystem.AddExtraBid(precoExtra);
			AtualizarTextoCreditos();
			StartCoroutine(JogarExtra(extrasComprados));
			extrasComprados++;
		}
		else
		{
			if (Creditos < precoExtra)
			{
				Debug.LogWarning("Champion2: sem credito para a bola extra (precisa " + precoExtra + ", tem " + Creditos + ").");
				AudioManagerCH2.instance.PlaySemCreditos();
				txtInf.text = Idioma.Get("InsufCredits").ToUpper();
			}
			pnExtra.SetActive(value: false);
			return;
		}
	}

	/// <summary>
	/// With a chance of 0.35, a roll of 0.5 gives no Magic Ball, while a roll of 0.2 picks extra 0,
	/// 1 or 2 at random.
	/// </summary>
	private void SortearExtraMagic()
	{
		if (!magicBallEnabled || magicBallChanceRodada <= 0f)
		{
			indiceExtraMagic = -1;
			return;
		}
		if (UnityEngine.Random.value > Mathf.Clamp01(magicBallChanceRodada))
		{
			indiceExtraMagic = -1;
			return;
		}
		indiceExtraMagic = UnityEngine.Random.Range(0, MaxExtras);
	}

	/// <summary>
	/// Rejects the position once the per-game limit is reached or when it lies below
	/// primeiraBolaMagic. It then asks the raffle for candidates among the numbers on open cards;
	/// an empty list means no Magic Ball.
	/// </summary>
	private bool PrepararMagicBall(int indice)
	{
		if (!magicBallEnabled)
		{
			return false;
		}
		if (magicBallsNaPartida >= magicBallMaxPerGame)
		{
			return false;
		}
		if (indice < primeiraBolaMagic)
		{
			return false;
		}
		List<int> visibleNumbers = NumerosVisiveis();
		candidatosMagic = raffleSystem.GetMagicCandidates(indice, visibleNumbers);
		if (candidatosMagic.Count == 0)
		{
			return false;
		}
		magicBallPendente = true;
		indiceMagicBall = indice;
		magicBallsNaPartida++;
		txtInf.text = Idioma.Get("MagicBallChoose");
		return true;
	}

	/// <summary>
	/// The HashSet drops numbers shared by more than one open card.
	/// </summary>
	private List<int> NumerosVisiveis()
	{
		HashSet<int> hashSet = new HashSet<int>();
		if (cartelas[0].isOpen)
		{
			for (int i = 0; i < cartelas[0].pedras.Length; i++)
			{
				hashSet.Add(cartelas[0].pedras[i].numero);
			}
		}
		if (cartelas[1].isOpen)
		{
			for (int j = 0; j < cartelas[1].pedras.Length; j++)
			{
				hashSet.Add(cartelas[1].pedras[j].numero);
			}
		}
		if (cartelas[2].isOpen)
		{
			for (int k = 0; k < cartelas[2].pedras.Length; k++)
			{
				hashSet.Add(cartelas[2].pedras[k].numero);
			}
		}
		if (cartelas[3].isOpen)
		{
			for (int l = 0; l < cartelas[3].pedras.Length; l++)
			{
				hashSet.Add(cartelas[3].pedras[l].numero);
			}
		}
		return hashSet.ToList();
	}

	/// <summary>
	/// The number must be a candidate and must also be accepted by ApplyMagicChoice. The handler is
	/// removed before being added so it is registered once. bolas takes the raffle's number for
	/// that position, and bolaExtra holds the choice for the ball JogarExtra spawns.
	/// </summary>
	public bool TrySelectMagicBallByNumber(int number)
	{
		if (!magicBallPendente)
		{
			return false;
		}
		if (!candidatosMagic.Contains(number))
		{
			return false;
		}
		bool flag = raffleSystem.ApplyMagicChoice(indiceMagicBall, number, magicBallBusinessWindow);
		if (!flag)
		{
			return false;
		}
		sMagicBall.GetComponent<MagicBallPlus3>().OnRevealEvent -= OnMagicBallRevealed;
		sMagicBall.GetComponent<MagicBallPlus3>().OnRevealEvent += OnMagicBallRevealed;
		bolaExtra = number;
		sMagicBall.GetComponent<MagicBallPlus3>().Reveal();
		bolas[indiceMagicBall] = raffleSystem.GetNumber(indiceMagicBall);
		indiceMagicBall = -1;
		candidatosMagic.Clear();
		txtInf.text = Idioma.Get("MagicBall") + ": " + number.ToString();
		return true;
	}

	/// <summary>
	/// Tries the candidates in order. A successful selection clears the list, so the loop returns
	/// right after it.
	/// </summary>
	private bool SelecionarPrimeiroCandidato()
	{
		for (int i = 0; i < candidatosMagic.Count; i++)
		{
			if (TrySelectMagicBallByNumber(candidatosMagic[i]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reveals without applying a choice; bolaExtra keeps the RaffleExtra result.
	/// </summary>
	private void RevelarMagicBall(int number)
	{
		sMagicBall.GetComponent<MagicBallPlus3>().OnRevealEvent -= OnMagicBallRevealed;
		sMagicBall.GetComponent<MagicBallPlus3>().OnRevealEvent += OnMagicBallRevealed;
		sMagicBall.GetComponent<MagicBallPlus3>().Reveal();
	}

	/// <summary>
	/// Clearing the pending flag ends JogarExtra's waiting loop.
	/// </summary>
	public void OnMagicBallRevealed()
	{
		magicBallPendente = false;
		sMagicBall.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Card taps only matter while a Magic Ball is pending.
	/// </summary>
	private void ClicouPedra(PedraCH2 pedraClick)
	{
		if (!magicBallPendente)
		{
			return;
		}
		Debug.Log("clicou no numero: " + pedraClick.numero);
		TrySelectMagicBallByNumber(pedraClick.numero);
	}

	/// <summary>
	/// Draws extra number indice at raffle position 50 + indice, so the second extra is position
	/// 51. If this extra was picked for a Magic Ball and the raffle offers candidates, it waits for
	/// a choice before spawning the ball and checking the cards.
	/// </summary>
	private IEnumerator JogarExtra(int indice)
	{
		txtInf.text = Idioma.Get("ExtraBall").ToUpper();
		bolaExtra = raffleSystem.RaffleExtra(precoExtra);
		bool comMagic = false;
		int posicao = BolasNaRodada + indice;
		if (indice == indiceExtraMagic && PrepararMagicBall(posicao))
		{
			sMagicBall.transform.position = extraPos[indice].transform.position;
			MagicBallMarker.transform.position = extraPos[indice].transform.position;
			sMagicBall.gameObject.SetActive(value: true);
			float inicio = Time.time;
			comMagic = true;
			bool escolhido = false;
			// Candidatos por cartela aberta (o melhor de cada cartela).
			List<MeladoCH2> candidatos = new List<MeladoCH2>();
			if (cartelas[0].isOpen)
			{
				MeladoCH2 melado = cartelas[0].BestMagic();
				if (melado != null)
				{
					candidatos.Add(melado);
				}
			}
			if (cartelas[1].isOpen)
			{
				MeladoCH2 melado = cartelas[1].BestMagic();
				if (melado != null)
				{
					candidatos.Add(melado);
				}
			}
			if (cartelas[2].isOpen)
			{
				MeladoCH2 melado = cartelas[2].BestMagic();
				if (melado != null)
				{
					candidatos.Add(melado);
				}
			}
			if (cartelas[3].isOpen)
			{
				MeladoCH2 melado = cartelas[3].BestMagic();
				if (melado != null)
				{
					candidatos.Add(melado);
				}
			}
			AudioManagerCH2.instance.PlayMagicBallIntro();
			CurtainMagicBall.SetActive(value: true);
			// The card whose best Magic Ball number pays the most credits comes first, and its
			// number is highlighted.
			candidatos = candidatos.OrderByDescending((MeladoCH2 x) => x.creditos).ToList();
			melhorMagic = candidatos.Count > 0 ? candidatos[0] : null;
			if (melhorMagic != null && melhorMagic.pedraCls != null)
			{
				melhorMagic.pedraCls.showBestMagicNumber(true);
			}
			yield return new WaitForSeconds(2.98f);
			// Auto mode uses the short limit; manual play uses the long one.
			float limite = autoPlay ? magicBallSelectionTimeout : magicBallSelectionTimeoutManual;
			while (magicBallPendente)
			{
				// Picks once, either on request or after the limit. It tries the best card's
				// number first, then the first accepted candidate, then a plain reveal.
				bool escolherAgora = escolhaAutomaticaPedida || Time.time - inicio > limite;
				if (escolherAgora && !escolhido)
				{
					escolhido = true;
					escolhaAutomaticaPedida = false;
					if (melhorMagic != null && TrySelectMagicBallByNumber(melhorMagic.numero))
					{
						Debug.Log("Magic Ball auto-selected number " + melhorMagic.numero);
					}
					else if (!SelecionarPrimeiroCandidato())
					{
						RevelarMagicBall(bolas[posicao]);
						Debug.Log("Magic Ball auto-selected fallback " + bolas[posicao]);
					}
					yield return new WaitForSeconds(0.3f);
				}
				// If the reveal event has not fired 8 s after the limit, the window is closed
				// anyway.
				if (escolhido && Time.time - inicio > limite + 8f)
				{
					Debug.LogWarning("Magic Ball nao revelou; fechando a janela na forca.");
					OnMagicBallRevealed();
					break;
				}
				yield return null;
			}
		}
		// Clears the request and the highlight even when no Magic Ball ran, so the next extra
		// starts clean.
		escolhaAutomaticaPedida = false;
		if (melhorMagic != null && melhorMagic.pedraCls != null)
		{
			melhorMagic.pedraCls.showBestMagicNumber(false);
		}
		melhorMagic = null;
		extraPos[indice].SetActive(false);
		GameObject item = UnityEngine.Object.Instantiate(ballPrefab, extraPos[indice].transform.position, Quaternion.identity);
		item.transform.SetParent(extraPos[indice].transform.parent);
		item.transform.localScale = Vector3.one;
		item.GetComponent<BallCH2>().SetBall(bolaExtra);
		bolasNaTela.Add(item);
		MagicBallMarker.SetActive(comMagic);
		LogJogada.instance.addExtra(indice, bolaExtra, precoExtra);
		CartelaChampion2[] array = cartelas;
		foreach (CartelaChampion2 cartelaChampion in array)
		{
			cartelaChampion.Check(bolaExtra);
		}
		// Waits for prize sounds before checking whether another extra is still worth offering.
		yield return StartCoroutine(AguardarSons());
		bool temExtra = false;
		CartelaChampion2[] array2 = cartelas;
		foreach (CartelaChampion2 cartelaChampion2 in array2)
		{
			if (cartelaChampion2.temExtra())
			{
				temExtra = true;
				break;
			}
		}
		yield return new WaitForSeconds(0.5f);
		// The next extra is offered only while some card wants one and fewer than three were
		// bought. Otherwise the panel closes, which ends Rodada's waiting loop.
		if (temExtra && extrasComprados < MaxExtras)
		{
			txtInf.text = Idioma.Get("ExtraBall").ToUpper() + " " + AtualizarPrecoExtra();
			AudioManagerCH2.instance.PlayExtraBall();
		}
		else
		{
			pnExtra.SetActive(value: false);
		}
		// Cleared last, so the auto loop in Rodada waits until this extra is fully done.
		comprandoExtra = false;
	}

	private IEnumerator AguardarSons()
	{
		float inicio = Time.time;
		// Polls every frame until no card is playing a sound.
		while (cartelas.Any((CartelaChampion2 c) => c.anySound()))
		{
			// Watchdog de 6s para que nenhum som de premio trave o jogo aqui.
			if (Time.time - inicio > 6f)
			{
				Debug.LogWarning("Champion2: som de premio nao terminou em 6s; seguindo o jogo.");
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// One whole round: clear the old board, get the ball sequence from the raffle, show 50 balls
	/// while checking each card, offer extras, then sum the prizes, pay them, update the totals and
	/// either continue auto or re-enable the controls.
	/// </summary>
	private IEnumerator Rodada()
	{
		podeJogar = false;
		HabilitarControles(false);
		if (bolasNaTela.Count > 0)
		{
			foreach (GameObject item in bolasNaTela)
			{
				UnityEngine.Object.Destroy(item);
			}
			bolasNaTela.Clear();
			foreach (CartelaChampion2 cartela in cartelas)
			{
				cartela.ResetCartela();
			}
		}
		// The jackpot counts only when all cards are open.
		bool todasAbertas = TodasCartelasAbertas();
		foreach (CartelaChampion2 cartela in cartelas)
		{
			cartela.enableJackpot(todasAbertas);
		}
		extrasComprados = 0;
		if (premioRodada > 0)
		{
			premioRodada = 0;
		}
		yield return new WaitForSeconds(0.2f);
		txtInf.text = Idioma.Get("GoodLuck").ToUpper() + "!";
		int[] abertas = new int[4]
		{
			cartelas[0].isOpen ? 1 : 0,
			cartelas[1].isOpen ? 1 : 0,
			cartelas[2].isOpen ? 1 : 0,
			cartelas[3].isOpen ? 1 : 0
		};
		// The profile is rebuilt every round, so jackpot eligibility follows the current pot and
		// target.
		ConfigurarSorteio();
		List<int> ativas = CartelasAtivas();
		raffleSystem.SetActiveCardIndexes(ativas);
		int quantidadeAtivas = Mathf.Max(1, ativas.Count);
		// The sequence includes the extra positions, but only the first 50 are logged as drawn.
		bolas = raffleSystem.StartRaffle(apostaTotal, quantidadeAtivas).ToArray();
		int[] sorteadas = bolas.Take(BolasNaRodada).ToArray();
		LogJogada.instance.initBingo(Creditos, apostaTotal, abertas, sorteadas, cartelas[0].GetNumeros(), cartelas[1].GetNumeros(), cartelas[2].GetNumeros(), cartelas[3].GetNumeros(), autoPlay, "Champion2");
		// Magic Ball limits and state apply per round.
		magicBallsNaPartida = 0;
		magicBallPendente = false;
		indiceMagicBall = -1;
		candidatosMagic.Clear();
		SortearExtraMagic();
		int total = Mathf.Min(BolasNaRodada, bolas.Length);
		for (int i = 0; i < total; i++)
		{
			int numero = bolas[i];
			// Balls 0 to 37 appear at their slot right away. From index 38 on, each ball flies in
			// from startPos over the same time as the per-ball wait.
			if (i < 38)
			{
				GameObject bola = UnityEngine.Object.Instantiate(ballPrefab, destPos[i].position, Quaternion.identity);
				bola.transform.SetParent(ballContainer);
				bola.transform.localScale = Vector3.one;
				bola.GetComponent<BallCH2>().SetBall(numero);
				bolasNaTela.Add(bola);
			}
			else
			{
				GameObject bola = UnityEngine.Object.Instantiate(ballPrefab, startPos.position, Quaternion.identity);
				bola.transform.SetParent(ballContainer);
				bola.transform.localScale = Vector3.one;
				bola.GetComponent<BallCH2>().SetBall(numero);
				iTween.MoveTo(bola, iTween.Hash("position", destPos[i].position, "islocal", false, "time", (turbo ? 0.018f : 0.036f) + fixDrawDelay, "delay", 0f, "easetype", iTween.EaseType.linear));
				bolasNaTela.Add(bola);
			}
			// Each ball is checked against every card, and the next ball waits until any prize
			// sound ends.
			foreach (CartelaChampion2 cartela in cartelas)
			{
				cartela.Check(numero);
			}
			yield return StartCoroutine(AguardarSons());
			AudioManagerCH2.instance.PlayBall(turbo);
			yield return new WaitForSeconds((turbo ? 0.018f : 0.036f) + fixDrawDelay);
		}
		bool temExtra = false;
		foreach (CartelaChampion2 cartela in cartelas)
		{
			cartela.enableJackpot(false);
			if (cartela.temExtra())
			{
				temExtra = true;
			}
		}
		if (temExtra)
		{
			foreach (GameObject posicao in extraPos)
			{
				posicao.SetActive(true);
			}
			pnExtra.SetActive(value: true);
			AudioManagerCH2.instance.PlayExtraBall();
			txtInf.text = Idioma.Get("ExtraBall").ToUpper() + " " + AtualizarPrecoExtra();
		}
		else
		{
			pnExtra.SetActive(value: false);
		}
		// Stays here while the extra panel is open. A manual player closes it with cancelarExtra
		// or a failed purchase. Auto buys while allowed, so with a maximum of 2 it buys extras 0
		// and 1 and then closes the panel.
		while (pnExtra.activeInHierarchy)
		{
			if (autoPlay && !comprandoExtra && !magicBallPendente)
			{
				if (autoCompraExtra && extrasComprados < autoMaxExtras)
				{
					compraExtra();
				}
				else
				{
					pnExtra.SetActive(value: false);
				}
			}
			yield return null;
		}
		premioRodada = 0;
		foreach (CartelaChampion2 cartela in cartelas)
		{
			premioRodada += cartela.getFinalPrize();
			cartela.showWinDisplay();
		}
		// Errors from the raffle or the log are only logged, so the prize is still paid.
		try
		{
			raffleSystem.FinishGame(premioRodada);
		}
		catch (Exception ex)
		{
			Debug.LogWarning("Champion2: FinishGame falhou: " + ex.Message);
		}
		try
		{
			if (LogJogada.instance != null)
			{
				// The final credit value is sent as Creditos + premioRodada because the payout has
				// not run yet.
				LogJogada.instance.sendBingoLog(cartelas[0].getFinalPrize(), cartelas[1].getFinalPrize(), cartelas[2].getFinalPrize(), cartelas[3].getFinalPrize(), premioRodada, Jackpot, Creditos + premioRodada);
			}
		}
		catch (Exception ex)
		{
			Debug.LogWarning("Champion2: sendBingoLog falhou: " + ex.Message);
		}
		if (premioRodada > 0)
		{
			txtInf.text = Idioma.Get("Win").ToUpper() + ": " + premioRodada.ToString();
			yield return new WaitForSeconds(1f);
			yield return StartCoroutine(PagarPremio(premioRodada));
			try
			{
				int excedente = 0;
				foreach (CartelaChampion2 cartela in cartelas)
				{
					excedente += cartela.AcumuladoExcedente();
				}
				// The jackpot surplus from the cards is not counted as premiado, so a 500 prize
				// with 300 surplus adds 200.
				int premiado = premioRodada - excedente;
				if (premiado < 0)
				{
					premiado = 0;
				}
				database.IncreasePremiado(premiado * Mathf.Max(1, variaveis.CurrentGameCoin));
				// When any card paid the jackpot, the pot returns to its initial value and a new
				// target is drawn.
				if (cartelas[0].pagouAcumulado || cartelas[1].pagouAcumulado || cartelas[2].pagouAcumulado || cartelas[3].pagouAcumulado)
				{
					database.ResetAcumBingo();
					pote = database.acum6ini;
					GetDbValues();
					NovoAlvoAcumulado();
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Champion2: fechamento do premio falhou: " + ex);
			}
		}
		try
		{
			SalvarTelemetria();
		}
		catch (Exception ex)
		{
			Debug.LogWarning("Champion2: Sync falhou: " + ex.Message);
		}
		if (autoPlay)
		{
			txtInf.text = Idioma.Get("AutoPlay").ToUpper();
			yield return new WaitForSeconds(0.5f);
			// podeJogar must be true before ContinuarAutomatico, which requires it. If auto was
			// stopped for lack of credits, the controls come back.
			podeJogar = true;
			ContinuarAutomatico();
			if (podeJogar && !autoPlay)
			{
				HabilitarControles(true);
			}
		}
		else
		{
			txtInf.text = Idioma.Get("PressPlay").ToUpper();
			podeJogar = true;
			HabilitarControles(true);
		}
	}

	// Preco da bola extra: soma dos precos informados pelas cartelas.
	private string AtualizarPrecoExtra()
	{
		int num = 0;
		for (int i = 0; i < cartelas.Length; i++)
		{
			num += cartelas[i].extraPrice;
		}
		if (num <= 0)
		{
			num = 1;
		}
		precoExtra = num;
		return num.ToString(string.Empty);
	}

	/// <summary>
	/// num starts at -1, so it ends as the open count minus one. A card can be closed only when at
	/// least two are open, and with one open only a closed card can be opened, so one card always
	/// stays open.
	/// </summary>
	public void ToggleCard(int a)
	{
		if (!podeJogar)
		{
			return;
		}
		Reset();
		int num = -1;
		for (int i = 0; i < cartelas.Length; i++)
		{
			if (cartelas[i].isOpen)
			{
				num++;
			}
		}
		if (num > 0)
		{
			cartelas[a].Toggle(!cartelas[a].isOpen);
		}
		else if (!cartelas[a].isOpen)
		{
			cartelas[a].Toggle(value: true);
		}
		AtualizarAposta();
	}

	/// <summary>
	/// Gives the card new sorted numbers; the raffle learns them at the next ConfigurarSorteio.
	/// </summary>
	public void NumerarCartela(int a)
	{
		if (!podeJogar)
		{
			return;
		}
		Reset();
		List<int> list = SortearNumeros(cartelas[a].pedras.Length);
		for (int i = 0; i < cartelas[a].pedras.Length; i++)
		{
			cartelas[a].pedras[i].numero = list[i];
		}
		AudioManagerCH2.instance.PlayCardNumbers();
	}

	/// <summary>
	/// Handler for LockCheck.onPay. Creditos is set to 0 and then reloaded from the database, so
	/// the stored value wins.
	/// </summary>
	private void ZerarCreditos()
	{
		Creditos = 0;
		GetDbValues();
	}

	/// <summary>
	/// The handler is removed before being added so repeated opens register it once.
	/// </summary>
	public void goToPix()
	{
		if (SystemConfig.Instance.pixEnabled && PixManager.instance != null && PixManager.instance.pixUI != null)
		{
			PixManager.instance.pixUI.SetActive(value: true);
			PixManager.instance.onPix -= AoReceberPix;
			PixManager.instance.onPix += AoReceberPix;
		}
	}

	private void AoReceberPix()
	{
		GetDbValues();
	}

	/// <summary>
	/// The flag stays set for the whole read, so Update starts no second poll; finally clears it
	/// when the read finishes.
	/// </summary>
	public IEnumerator onServer()
	{
		servidorRodando = true;
		try
		{
			yield return StartCoroutine(LerServidor());
		}
		finally
		{
			servidorRodando = false;
		}
	}

	/// <summary>
	/// Polls about every half second. With a LockCheck payment lock it first waits for the round to
	/// end.
	/// </summary>
	private IEnumerator LerServidor()
	{
		yield return new WaitForSeconds(0.1f);
		if (LockCheck.instance != null && LockCheck.instance.sPgt)
		{
			while (!podeJogar)
			{
				yield return null;
			}
		}
		yield return new WaitForSeconds(0.4f);
		int valor = (int)server.getValor();
		// The value is scaled by GetCentavosBingo: 10 with 100 centavos and a coin of 10 is 1000
		// cents, or 100 credits. GetDbValues then reloads from the database.
		if (valor > 0)
		{
			valor *= database.GetCentavosBingo();
			Creditos += valor / Mathf.Max(1, variaveis.CurrentGameCoin);
			database.InsertCreditsFromExternal(valor, 2);
			server.resetValor();
			GetDbValues();
		}
		else if (valor == -7)
		{
			GlobalDatabase.MarcaOrigemSaida("site");
			helpScr.SetActive(value: false);
			if (!autoPlay && premioRodada <= 0 && podeJogar && (LockCheck.instance == null || !LockCheck.instance.sPgt))
			{
				server.resetValor();
				RetirarPagamento();
			}
			else if (!autoPlay && premioRodada <= 0 && podeJogar && LockCheck.instance != null && LockCheck.instance.sPgt)
			{
				server.resetValor();
				database.CashOut();
				Creditos = 0;
				GetDbValues();
				cliquesPagamento = 0;
				sPgt = false;
				pgtScreen.SetActive(sPgt);
			}
			else if (LockCheck.instance != null && LockCheck.instance.sPgt)
			{
				autoToggle.isOn = false;
			}
		}
	}

	/// <summary>
	/// Order matters. The database must exist before ConfigurarSorteio, whose profile reads the
	/// jackpot limits. Telemetry and GetDbValues need the raffle it creates, and the cards are
	/// numbered last, so Rodada passes them to the raffle again.
	/// </summary>
	private void Start()
	{
		if (LockCheck.instance != null)
		{
			LockCheck.instance.onPay -= ZerarCreditos;
			LockCheck.instance.onPay += ZerarCreditos;
		}
		Screen.SetResolution(1920, 1080, fullscreen: true);
		// Unknown countries keep the PT-BR default, though valorFormatado later replaces ci from
		// the currency code.
		pais = PlayerPrefs.GetString("Country", string.Empty);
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
		{
			ci = System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR");
		}
		else if (pais == "England")
		{
			ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-GB");
		}
		else if (pais == "Germany")
		{
			ci = System.Globalization.CultureInfo.CreateSpecificCulture("de-DE");
		}
		database = new Database("hallo");
		ConfigurarSorteio();
		CarregarTelemetria();
		GetDbValues();
		for (int i = 0; i < cartelas.Length; i++)
		{
			ConfigurarCartela(i);
		}
		pnExtra.SetActive(value: false);
		ConfigurarBotoesExtra();
		AtualizarAposta();
	}

	/// <summary>
	/// Adds a Button where a slot lacks one, with no visual transition. The listener is removed
	/// before being added so one click buys one extra.
	/// </summary>
	private void ConfigurarBotoesExtra()
	{
		for (int i = 0; i < extraPos.Length; i++)
		{
			GameObject val = extraPos[i];
			if (val == null)
			{
				continue;
			}
			Image val2 = val.GetComponent<Image>();
			if (val2 != null)
			{
				val2.raycastTarget = true;
			}
			Button val3 = val.GetComponent<Button>();
			if (val3 == null)
			{
				val3 = val.AddComponent<Button>();
				val3.transition = Selectable.Transition.None;
			}
			val3.onClick.RemoveListener(compraExtra);
			val3.onClick.AddListener(compraExtra);
		}
	}

	/// <summary>
	/// Gives the card sorted numbers and makes each cell's click feed ClicouPedra.
	/// </summary>
	private void ConfigurarCartela(int card)
	{
		List<int> list = SortearNumeros(cartelas[card].pedras.Length);
		for (int i = 0; i < cartelas[card].pedras.Length; i++)
		{
			PedraCH2 pedraCls = cartelas[card].pedras[i];
			pedraCls.numero = list[i];
			Button component = pedraCls.gameObject.GetComponent<Button>();
			component.onClick.AddListener(delegate
			{
				ClicouPedra(pedraCls);
			});
		}
	}

	/// <summary>
	/// Shuffles 1..90 by random keys, takes c and sorts them, so the numbers are distinct and
	/// ascending; c above 90 yields 90.
	/// </summary>
	private List<int> SortearNumeros(int c)
	{
		return (from x in Enumerable.Range(1, MaiorNumero).OrderBy((int x) => UnityEngine.Random.value).Take(c)
			orderby x
			select x).ToList();
	}

	/// <summary>
	/// Creates the raffle if needed and configures it: extras and the decision window start at 50,
	/// AvaliarCartela scores the cards, and the card numbers and active indexes come last.
	/// </summary>
	private void ConfigurarSorteio()
	{
		if (raffleSystem == null)
		{
			raffleSystem = new Plus3RaffleSystem();
		}
		raffleSystem.ConfigureEconomy(payoutTargetRtp, payoutReportIntervalGames, 0.03f, 0.03f, 0.15f);
		raffleSystem.ExtraStartIndex = BolasNaRodada;
		raffleSystem.DecisionWindow = BolasNaRodada;
		raffleSystem.CardPayoutEvaluator = AvaliarCartela;
		ConfigurarPerfil();
		raffleSystem.SetCards(NumerosDasCartelas());
		raffleSystem.SetActiveCardIndexes(CartelasAtivas());
	}

	// Callback do sistema: marca a cartela com as bolas sorteadas e devolve
	// quanto ela pagaria, com o acumulado valendo so com todas as cartelas
	// abertas e dentro das bolas da rodada.
	private int AvaliarCartela(int[] markedNumbers, bool[] drawnFlags, int bestCardLastHit, int cardPrice)
	{
		Champion2Math.Marcar(markedNumbers, drawnFlags, marcadas);
		// bestCardLastHit must fall within the main draw for the jackpot combo to count.
		bool comboAtivo = TodasCartelasAbertas() && bestCardLastHit <= BolasNaRodada;
		int valorPote = PoteEmCreditos();
		return Champion2Math.PagamentoDaCartela(marcadas, cardPrice, valorPote, comboAtivo);
	}

	// Alvo do acumulado, em centavos do pote. A janela vem de
	// acumuladoSaiDeReais/acumuladoSaiAteReais, limitada pelo pote inicial
	// e pelo valor maximo do banco; o alvo sorteado fica guardado ate o
	// acumulado sair.
	private double AlvoAcumulado()
	{
		double s = Mathf.Max(0, acumuladoSaiDeReais) * 100.0;
		double e = Mathf.Max(acumuladoSaiDeReais, acumuladoSaiAteReais) * 100.0;
		s = System.Math.Max(s, database.acum6ini * 1.2);
		if (e <= s && database.acum6max > s) e = database.acum6max;
		e = System.Math.Max(e, s);
		if (database.acum6max > 0) { e = System.Math.Min(e, database.acum6max); s = System.Math.Min(s, e); }
		double alvo = s + FracaoDoAlvo * (e - s);
		double usado = PlayerPrefs.GetFloat(ChaveAlvoAcumulado, 0f);
		if (usado < alvo || usado > e)
		{
			usado = alvo + UnityEngine.Random.value * (e - alvo);
			PlayerPrefs.SetFloat(ChaveAlvoAcumulado, (float)usado);
			PlayerPrefs.Save();
		}
		return usado;
	}

	/// <summary>
	/// Deleting the key forces AlvoAcumulado to draw and save a fresh target.
	/// </summary>
	private void NovoAlvoAcumulado()
	{
		PlayerPrefs.DeleteKey(ChaveAlvoAcumulado);
		AlvoAcumulado();
	}

	/// <summary>
	/// The jackpot is eligible only with all cards open and the pot at or above the stored target.
	/// </summary>
	private bool AcumuladoPodeSair()
	{
		return TodasCartelasAbertas() && pote >= AlvoAcumulado();
	}

	/// <summary>
	/// Weights are 1/250, 1/1500 and 1/4000, with prizes 60, 250, 750 and 1000. When the jackpot is
	/// eligible, the round targets only the jackpot with the full-card pattern.
	/// </summary>
	private void ConfigurarPerfil()
	{
		var pesos = new float[4];
		var premios = new float[4];
		pesos[NivelTresLinhas] = Frequencia(umEmQuantasTresLinhas);
		pesos[NivelPerimetro] = Frequencia(umEmQuantasPerimetro);
		pesos[NivelQuatroLinhas] = Frequencia(umEmQuantasQuatroLinhas);
		pesos[NivelAcumulado] = AcumuladoPodeSair() ? 1f : 0f;
		premios[0] = tabelaPremios[4];
		premios[1] = tabelaPremios[5];
		premios[2] = tabelaPremios[6];
		premios[3] = tabelaPremios[7];
		if (pesos[NivelAcumulado] >= 1f)
		{
			// Pote no alvo: a rodada mira so o acumulado.
			raffleSystem.SetRoundTargetProfile(new float[] { 1f }, new float[] { premios[NivelAcumulado] });
			raffleSystem.NumerosDoNivel = NumerosDoAcumulado;
			return;
		}
		raffleSystem.NumerosDoNivel = NumerosParaNivel;
		raffleSystem.SetRoundTargetProfile(pesos, premios);
	}

	/// <summary>
	/// Zero or negative disables the level with a weight of 0.
	/// </summary>
	private static float Frequencia(int umEm)
	{
		return umEm > 0 ? 1f / umEm : 0f;
	}

	/// <summary>
	/// Ignores the requested level and always returns the jackpot pattern.
	/// </summary>
	private List<int> NumerosDoAcumulado(int nivel)
	{
		return NumerosParaNivel(NivelAcumulado);
	}

	// Numeros que completam o padrao do nivel numa cartela aberta sorteada.
	private List<int> NumerosParaNivel(int nivel)
	{
		// CartelasAtivas falls back to card 0, so this returns null only when there are no cards.
		// Cells outside the card and numbers outside 1..90 are skipped, and duplicates are
		// dropped.
		var abertas = CartelasAtivas();
		if (abertas.Count == 0) return null;
		CartelaChampion2 alvo = cartelas[abertas[UnityEngine.Random.Range(0, abertas.Count)]];
		var idx = new List<int>();
		switch (nivel)
		{
			case NivelTresLinhas: SortearLinhas(idx, 3); break;
			case NivelPerimetro: idx.AddRange(Champion2Math.PerimetroPattern); break;
			case NivelQuatroLinhas: SortearLinhas(idx, 4); break;
			case NivelAcumulado: idx.AddRange(Champion2Math.FullPattern); break;
			default: return null;
		}
		var resultado = new List<int>();
		for (int i = 0; i < idx.Count; i++)
		{
			int p = idx[i];
			if (p < 0 || p >= alvo.pedras.Length) continue;
			int n = alvo.pedras[p].numero;
			if (n >= 1 && n <= MaiorNumero && !resultado.Contains(n)) resultado.Add(n);
		}
		return resultado;
	}

	// Sorteia linhas distintas (0 a 4) e adiciona os indices das pedras delas.
	private void SortearLinhas(List<int> alvo, int quantidade)
	{
		// A Fisher–Yates shuffle of rows 0 to 4; the first rows in the shuffled order supply the
		// cell indexes.
		var linhas = new List<int> { 0, 1, 2, 3, 4 };
		for (int i = linhas.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			int t = linhas[i]; linhas[i] = linhas[j]; linhas[j] = t;
		}
		for (int k = 0; k < quantidade && k < linhas.Count; k++)
		{
			alvo.AddRange(Champion2Math.Linhas[linhas[k]]);
		}
	}

	/// <summary>
	/// An empty card array counts as not all open.
	/// </summary>
	private bool TodasCartelasAbertas()
	{
		for (int i = 0; i < cartelas.Length; i++)
		{
			if (!cartelas[i].isOpen)
			{
				return false;
			}
		}
		return cartelas.Length > 0;
	}

	/// <summary>
	/// Keeps the card order, so the list indexes match CartelasAtivas; numbers outside 1..90 are
	/// left out.
	/// </summary>
	private List<List<int>> NumerosDasCartelas()
	{
		List<List<int>> list = new List<List<int>>();
		for (int i = 0; i < cartelas.Length; i++)
		{
			List<int> list2 = new List<int>();
			for (int j = 0; j < cartelas[i].pedras.Length; j++)
			{
				int numero = cartelas[i].pedras[j].numero;
				if (numero >= 1 && numero <= MaiorNumero)
				{
					list2.Add(numero);
				}
			}
			list.Add(list2);
		}
		return list;
	}

	/// <summary>
	/// When no card is open, card 0 is reported so the raffle still has one.
	/// </summary>
	private List<int> CartelasAtivas()
	{
		List<int> list = new List<int>();
		for (int i = 0; i < cartelas.Length; i++)
		{
			if (cartelas[i].isOpen)
			{
				list.Add(i);
			}
		}
		if (list.Count == 0 && cartelas.Length > 0)
		{
			list.Add(0);
		}
		return list;
	}

	/// <summary>
	/// Both totals are stored as int preferences and handed to the raffle as longs.
	/// </summary>
	private void CarregarTelemetria()
	{
		long num = PlayerPrefs.GetInt(ChaveRtpApostado, 0);
		long num2 = PlayerPrefs.GetInt(ChaveRtpPremiado, 0);
		raffleSystem.SyncPersistentTotals(num, num2);
	}

	/// <summary>
	/// Totals are capped near the int maximum before saving, because PlayerPrefs holds ints.
	/// </summary>
	private void SalvarTelemetria()
	{
		PlayerPrefs.SetInt(ChaveRtpApostado, (int)Mathf.Min((float)raffleSystem.TelemetryTotalBid, 2.1474836E+09f));
		PlayerPrefs.SetInt(ChaveRtpPremiado, (int)Mathf.Min((float)raffleSystem.TelemetryTotalGain, 2.1474836E+09f));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A database credit of 1000 with a coin of 10 gives 100 visible credits. This also refreshes
	/// the pot, its display and the raffle's jackpot state.
	/// </summary>
	public void GetDbValues()
	{
		database.GetAdmin();
		// Credito do jogador eh INTEIRO em creditos visiveis. Mathf.Max(1,...)
		// evita dividir por zero se CurrentGameCoin chegar vazio.
		Creditos = database.GetCredito() / Mathf.Max(1, variaveis.CurrentGameCoin);
		pote = database.GetAcumulado(5);
		txtJackpot.text = valorFormatado((int)(pote * percentualPote / 100.0));
		Jackpot = PoteEmCreditos() / 10;
		percentualAcumulado = database.acupor;
		raffleSystem.AccumulatedReward = (int)pote;
		raffleSystem.AccumulatedActive = TodasCartelasAbertas();
		AtualizarTextoCreditos();
	}

	/// <summary>
	/// A payin of 4 with a coin of 10 is 40 cents; with percentualAcumulado at 5 the pot grows by
	/// 2. The pot stops growing at acum6max.
	/// </summary>
	public void SetAcumulado(int payin)
	{
		// Payin (creditos visiveis) tem que virar centavos do pote acumulado.
		double centsIn = (double)payin * (double)Mathf.Max(1, variaveis.CurrentGameCoin);
		if (pote < database.acum6max)
		{
			pote = System.Math.Min(pote + centsIn / 100.0 * percentualAcumulado, database.acum6max);
		}
		txtJackpot.text = valorFormatado((int)(pote * percentualPote / 100.0));
		database.SetAcumulado(5, pote);
		raffleSystem.AccumulatedReward = (int)pote;
		Jackpot = PoteEmCreditos() / 10;
		CartelaChampion2[] array = cartelas;
		foreach (CartelaChampion2 cartelaChampion in array)
		{
			cartelaChampion.setAcumulado(PoteEmCreditos());
		}
	}

	public void SetDbValues()
	{
		// Pareado com GetDbValues: o banco guarda o credito multiplicado
		// pelo CurrentGameCoin.
		database.SetCredito(Creditos, Mathf.Max(1, variaveis.CurrentGameCoin));
	}

	private void AtualizarTextoCreditos()
	{
		if (txtCreditos != null)
		{
			txtCreditos.text = Creditos.ToString();
		}
	}

	/// <summary>
	/// Pays in steps of prize/30, clamped to 1..50. A prize of 100 pays 3 per tick over 34 ticks,
	/// the last tick paying 1; 3000 pays 50 per tick over 60 ticks.
	/// </summary>
	private IEnumerator PagarPremio(int prize)
	{
		if (prize > 0)
		{
			int num = prize;
			int num2 = Mathf.Clamp(prize / 30, 1, 50);
			float num3 = ((!turbo) ? 0.03f : 0.01f);
			int num4 = 0;
			AudioManagerCH2.instance.PlayPayCredits();
			while (num > 0)
			{
				int num5 = Mathf.Min(num2, num);
				Creditos += num5;
				SetDbValues();
				num4 += num5;
				num -= num5;
				txtInf.text = Idioma.Get("Paid").ToUpper() + ": " + num4;
				AtualizarTextoCreditos();
				yield return new WaitForSeconds(num3);
			}
			// Credits are written to the database at each step and again after counting ends.
			SetDbValues();
		}
	}

	/// <summary>
	/// With the screen closed and credits present, it disables controls, shows the credits and
	/// their money value (Creditos*coin/100), shows seconds since 1970 as the validation code, and
	/// sends charge type 0. With the screen open, it cashes out, zeroes the credits and closes the
	/// screen.
	/// </summary>
	public void RetirarPagamento()
	{
		server.resetActivity();
		if (!sPgt && GlobalDatabase.Instance.Credits > 0)
		{
			HabilitarControles(false);
			DateTime t = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			sPgt = true;
			pgtScreen.SetActive(sPgt);
			AudioManagerCH2.instance.PlayTelaPagamento();
			pgtCredito.text = Idioma.Get("Credits").ToUpper() + ": " + Creditos.ToString();
			float cashoutValue = Creditos * variaveis.CurrentGameCoin / 100f;
			pgtDinheiro.text = cashoutValue.ToString("C", ci);
			pgtDisp.text = Idioma.Get("Device").ToUpper() + ": " + server.dispositivo;
			GameObject val = GameObject.Find("pgt_Valida");
			if (val != null)
			{
				Text component = val.GetComponent<Text>();
				if (component != null)
				{
					component.text = Idioma.Get("Validation").ToUpper() + ": " + (long)(DateTime.UtcNow - t).TotalSeconds;
				}
			}
			StartCoroutine(EnviarCobranca(0));
		}
		else if (sPgt)
		{
			if (GlobalDatabase.Instance.Credits > 0)
			{
				database.CashOut();
			}
			Creditos = 0;
			GetDbValues();
			cliquesPagamento = 0;
			pagamentoIniciado = false;
			sPgt = false;
			pgtScreen.SetActive(sPgt);
			HabilitarControles(true);
		}
	}

	/// <summary>
	/// R always requests payment unless Pix is open. Credit keys work only in keyboard-credit mode,
	/// with amounts set by InterfaceMode, so mode 2 key 3 adds 1000. While the help screen is open,
	/// the keys after T are skipped.
	/// </summary>
	private void LerTeclado()
	{
		if (Input.GetKeyDown(KeyCode.R) && !PixManager.PixAberto)
		{
			RetirarPagamento();
			return;
		}
		if (PixManager.PixAberto || sPgt)
		{
			return;
		}
		// Credito por teclado so e aceito quando o terminal esta no modo teclado.
		if (database.GetCreditosPorTeclado())
		{
			if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
			{
				contadorCredito = 0;
				poeCredito(100);
			}
			if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					contadorCredito = 0;
					poeCredito(100);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					contadorCredito = 0;
					poeCredito(100);
				}
			}
			if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					contadorCredito = 0;
					poeCredito(200);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					contadorCredito = 0;
					poeCredito(500);
				}
			}
			if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					contadorCredito = 0;
					poeCredito(500);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					contadorCredito = 0;
					poeCredito(1000);
				}
			}
			if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
			{
				if (SystemConfig.Instance.InterfaceMode == 0 && !sPgt)
				{
					AdmScreen.Instance.showAdm();
				}
				else if (SystemConfig.Instance.InterfaceMode == 1)
				{
					contadorCredito = 0;
					poeCredito(1000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					contadorCredito = 0;
					poeCredito(2000);
				}
			}
			if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					contadorCredito = 0;
					poeCredito(2000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					contadorCredito = 0;
					poeCredito(5000);
				}
			}
			if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					contadorCredito = 0;
					poeCredito(5000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					contadorCredito = 0;
					poeCredito(10000);
				}
			}
			if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					contadorCredito = 0;
					poeCredito(10000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					contadorCredito = 0;
					poeCredito(20000);
				}
			}
			if (Input.GetKeyDown(KeyCode.X))
			{
				poeCredito(50);
			}
		}
		if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
		{
			if (!sPgt && SystemConfig.Instance.InterfaceMode == 0 && !database.GetCreditosPorTeclado())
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
		if (Input.GetKeyDown(KeyCode.T) && !sPgt && !autoPlay && podeJogar)
		{
			if (!helpScr.activeInHierarchy)
			{
				helpScr.SetActive(value: true);
			}
			else
			{
				helpScr.GetComponent<HelpCH2>().NextByKey();
			}
		}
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
		// Y and N also toggle card 0 and renumber the cards when pressed, so reaching the menu
		// this way changes them first.
		if (teclaN && teclaY)
		{
			Menu();
		}
		else
		{
			if (Input.GetKeyDown(KeyCode.R) && podeJogar)
			{
				RetirarPagamento();
			}
			if (Input.GetKeyDown(KeyCode.F) && podeJogar)
			{
				turboToggle.isOn = !turboToggle.isOn;
			}
			if (Input.GetKeyDown(KeyCode.V))
			{
				if (!autoPlay && podeJogar)
				{
					autoToggle.isOn = true;
				}
				else if (autoPlay)
				{
					autoToggle.isOn = false;
				}
			}
			if (Input.GetKeyDown(KeyCode.G) && podeJogar)
			{
				betUp();
			}
			if (Input.GetKeyDown(KeyCode.B) && podeJogar && !autoPlay)
			{
				Jogar();
			}
			if (Input.GetKeyDown(KeyCode.Y) && podeJogar && !autoPlay)
			{
				ToggleCard(0);
			}
			if (Input.GetKeyDown(KeyCode.J) && podeJogar && !autoPlay)
			{
				ToggleCard(1);
			}
			if (Input.GetKeyDown(KeyCode.H) && podeJogar && !autoPlay)
			{
				ToggleCard(2);
			}
			if (Input.GetKeyDown(KeyCode.M) && podeJogar && !autoPlay)
			{
				ToggleCard(3);
			}
			if (Input.GetKeyDown(KeyCode.N) && podeJogar && !autoPlay)
			{
				for (int i = 0; i < cartelas.Length; i++)
				{
					ConfigurarCartela(i);
				}
			}
		}
	}

	/// <summary>
	/// Amounts of zero or less are ignored. The database is created here if Start has not run, and
	/// errors are logged without changing credits.
	/// </summary>
	public void poeCredito(int coins)
	{
		Debug.Log("[Champion2.poeCredito] valor=" + coins);
		if (coins <= 0)
		{
			return;
		}
		if (server != null)
		{
			server.resetActivity();
		}
		if (database == null)
		{
			database = new Database("hallo");
		}
		try
		{
			database.GetCredito();
			database.InsertCreditsFromExternal(coins, 1);
			creditoPendente = 0.0;
			contadorFix = 0;
			GetDbValues();
			AtualizarTextoCreditos();
			Debug.Log("[Champion2.poeCredito] gravado, credito=" + database.GetCredito());
		}
		catch (Exception ex)
		{
			Debug.LogWarning("[Champion2.poeCredito] falha: " + ex.Message);
		}
	}

	/// <summary>
	/// Restarts itself, lowering contadorFix by one each time, so a count of 3 means three short
	/// waits before FixEntrada applies any pending credit.
	/// </summary>
	public IEnumerator preFix()
	{
		if (contadorFix < 1)
		{
			if (creditoPendente > 0.0)
			{
				FixEntrada();
			}
			contadorFix = 0;
			yield break;
		}
		yield return new WaitForSeconds(0.001f);
		contadorFix--;
		callPrefix();
	}

	public void callPrefix()
	{
		StartCoroutine(preFix());
	}

	/// <summary>
	/// Closes the payment screen, adds the pending amount divided by the coin, writes it to the
	/// database and reloads.
	/// </summary>
	public void FixEntrada()
	{
		if (creditoPendente > 0.0)
		{
			if (sPgt)
			{
				sPgt = false;
				pgtScreen.SetActive(sPgt);
			}
			Creditos += (int)creditoPendente / variaveis.CurrentGameCoin;
			database.InsertCreditsFromExternal((int)creditoPendente, 1);
			creditoPendente = 0.0;
			GetDbValues();
		}
	}

	/// <summary>
	/// Unsubscribes the onPay handler that Start added.
	/// </summary>
	private void OnDestroy()
	{
		if (LockCheck.instance != null)
		{
			LockCheck.instance.onPay -= ZerarCreditos;
		}
	}

	/// <summary>
	/// Starts a new server poll whenever the previous one has finished.
	/// </summary>
	private void Update()
	{
		LerTeclado();
		if (!servidorRodando)
		{
			StartCoroutine(onServer());
		}
	}
}
