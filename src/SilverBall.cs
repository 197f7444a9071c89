/*
 * Runs one bingo machine screen, with up to four 15-number cards drawn from 1 to 90 and a bet of 1
 * to 10 per card. Start loads credits and the jackpot from the database, deals cards with NewCards
 * and calls Reset. Joga charges the bet and starts DrawRound, which draws 33 balls from the raffle
 * manager and marks them on the active cards. CheckResults then either offers extra balls, bought
 * through TurboPlay and BuyExtra, or leaves the prize for Joga to pay through PayPrize. Reset and
 * ClearRound prepare the next round. Credits and the pending prize are written back to storage as
 * they change, and cash-out goes through RetirarPagamento and the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BestHTTP;
using Leguar.TotalJSON;
using UnityEngine;
using UnityEngine.UI;

public partial class SilverBall : MonoBehaviour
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
	/// Counts taps on showPass; the third tap opens an empty password field and the count starts
	/// again.
	/// </summary>
	private int passTapCount;
	public Button[] btnsMenus;
	/// <summary>
	/// Set to true only when a type-0 server request answers success 1 with the message
	/// "Descreditado"; every other outcome leaves it false.
	/// </summary>
	private bool debitedOnServer;
	/// <summary>
	/// Set while pagamentoServer is waiting for the server. pagamentoClick also sets it, so that
	/// repeated clicks do not start a second cash-out.
	/// </summary>
	private bool paymentPending;
	/// <summary>
	/// True from the moment Joga starts DrawRound until the draw ends. checkLock waits on it so
	/// that it never interrupts the balls being drawn.
	/// </summary>
	private bool drawRunning;
	/// <summary>
	/// Handle of the running checkLock coroutine, or null when none runs. CheckServerCredits tests
	/// it so that only one checkLock is started.
	/// </summary>
	private Coroutine lockCoroutine;
	private bool serverBusy;
	private bool logSent;
	private bool keyYHeld;
	private bool keyNHeld;
	private int creditKeyTimer;
	private bool paymentRequested;
	/// <summary>
	/// Set when DrawRound logs the start of a round. Reset, fastPay and PayPrize clear it after
	/// they send the closing log, so each round closes its log once.
	/// </summary>
	private bool roundLogPending;
	/// <summary>
	/// Counts the extras bought this round. atraso compares it with extrasToBuy, the per-round
	/// target chosen in AutoSet, to decide whether auto-play buys another extra.
	/// </summary>
	private int extrasBought;
	private int extrasToBuy;
	public Transform game;
	public GameObject[] cancelada;
	public Animator ApostaAnim;
	public AudioSource sndIniPg;
	public AudioSource sndBolaTurbo;
	public AudioSource sndBola;
	public Text[] txtcAposta;
	public Transform stpos1;
	public Transform stpos2;
	public Transform stpos3;
	public GameObject ligaExtra;
	public Text txtExtraPrice;
	public GameObject animExtra;
	/// <summary>
	/// Start positions of the four fim objects, read in Start and put back by Reset.
	/// </summary>
	private float fim1StartX;
	private float fim2StartX;
	private float fim3StartY;
	private float fim4StartY;
	public GameObject fim1;
	public GameObject fim2;
	public GameObject fim3;
	public GameObject fim4;
	/// <summary>
	/// Set to true once a prize has been paid and cleared by ClearRound. While it is true,
	/// TurboPlay and BuyExtra refuse to buy extras.
	/// </summary>
	public bool anular;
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
	/// True while the cash-out screen is shown. While it is up, play, auto-play and most keys are
	/// blocked.
	/// </summary>
	public bool sPgt;
	private ServerGame server;
	/// <summary>
	/// Clicks counted toward a cash-out by pagamentoClick; three clicks are needed. Play and turbo
	/// set it back to zero.
	/// </summary>
	public int cliques;
	public string pais;
	public GameObject jxz;
	public Text[] txtPremios;
	public AudioSource sndExtra;
	public AudioSource sndAbreExtra;
	/// <summary>
	/// False while DrawRound is drawing balls, so that Joga cannot start or finish a round in the
	/// middle of a draw.
	/// </summary>
	private bool canPlay;
	/// <summary>
	/// Jackpot value in the minor units that valorFormatado formats; cards get it divided by the
	/// game coin.
	/// </summary>
	private double accumulated;
	private Database database;
	/// <summary>
	/// Percentage of each bet, taken from the database admin values, that SetAcumulado adds to the
	/// jackpot.
	/// </summary>
	private double accumulatedPercent;
	/// <summary>
	/// Inserted money is added here and only moved to creditos by FixEntrada once creditTicks has
	/// counted down, so quick inserts end up as one entry.
	/// </summary>
	private double pendingCredit;
	private int creditTicks;
	private bool card1Active;
	private bool card2Active;
	private bool card3Active;
	private bool card4Active;
	private Animator extraAnimator;
	private bool extraShown;
	public GameObject Cartela1;
	public GameObject Cartela2;
	public GameObject Cartela3;
	public GameObject Cartela4;
	public bool firstExtra;
	private CartelaSilver card1;
	private CartelaSilver card2;
	private CartelaSilver card3;
	private CartelaSilver card4;
	/// <summary>
	/// Index in raffledNumbers of the next ball. It runs to 33 for the base draw and to 41 with
	/// extras, and Reset sets it back to zero.
	/// </summary>
	private int drawnCount;
	/// <summary>
	/// True after ClearRound and false from the moment a paid round starts. btTroca and btAposta
	/// call Reset first when it is false.
	/// </summary>
	private bool roundCleared;
	public GameObject bola;
	public GameObject bola2;
	public GameObject bola3;
	public GameObject bola4;
	public GameObject bola5;
	private float ballSpeed;
	private bool payingPrize;
	/// <summary>
	/// Stays true after the draw ends until ClearRound. A Joga press on a finished round therefore
	/// finishes or pays it instead of starting a new one.
	/// </summary>
	private bool roundActive;
	private bool autoPlay;
	private GameObject clone;
	public GameObject bolasFrame;
	/// <summary>
	/// Switches between 0 and 1 on each SpawnBall, so that balls take turns between two prefabs and
	/// start points.
	/// </summary>
	public int vez;
	private bool extraLocked;
	public GameObject divider;
	/// <summary>
	/// Cost of one round in credits: aposta times activeCards.
	/// </summary>
	private int betCost;
	/// <summary>
	/// Prize waiting in credits. SetPremio and ClearPremio store it in PlayerPrefs each time it
	/// changes.
	/// </summary>
	private int premio;
	public GameObject portaAcumulado;
	public GameObject fundo1;
	public GameObject fundo2;
	public GameObject fundo3;
	public GameObject fundo4;
	public Text txtPremio;
	public Text txtCredito;
	public Text txtValor;
	private bool extraOffered;
	public Text txtAcumulado;
	public GameObject[] extraGratis;
	/// <summary>
	/// A free extra is on offer when freeExtraActive is set. freeExtraIndex is the drawnCount
	/// value, from 33 to 39, at which the extra costs 0.
	/// </summary>
	private bool freeExtraActive;
	private int freeExtraIndex;
	/// <summary>
	/// Price of the next extra as last worked out by ComputeExtraPrice, which is called every frame
	/// while an extra is on offer.
	/// </summary>
	private int Price;
	public GameObject bolao;
	private bool turbo;
	public Text txtJoga;
	public Text txtTurbo;
	public Text txtAuto;
	private int ballIndex;
	public Transform[] extraPos;
	/// <summary>
	/// Next slot in extraPos and cancelada; it goes up by one for each extra bought.
	/// </summary>
	public int extraI;
	public RaffleManager raffleManager;
	/// <summary>
	/// Set once NewCards has handed cards to the raffle manager. The buttons do nothing until then.
	/// </summary>
	private bool cardsReady;
	/// <summary>
	/// Set when the extra panel first opens. The next Joga then cancels the remaining extras
	/// instead of playing.
	/// </summary>
	private bool extraPending;
	private bool buyingExtra;
	/// <summary>
	/// Maps the object names of cards and their background panels to switch cases. Built on the
	/// first click and shared by all instances.
	/// </summary>
	private static Dictionary<string, int> cardNameIndex;
	private int[] card1Numbers = new int[15];
	private int[] card2Numbers = new int[15];
	private int[] card3Numbers = new int[15];
	private int[] card4Numbers = new int[15];
	/// <summary>
	/// Keeps the Reset that Start calls from sending a round log before any round has been played.
	/// </summary>
	private bool firstRound = true;
	public CultureInfo ci = CultureInfo.CreateSpecificCulture("PT-BR");
	/// <summary>
	/// Base prize table that UpdateBet multiplies by aposta.
	/// </summary>
	private int[] premios = new int[] { 4, 100, 1000 };
	private int speedStep = 1;
	/// <summary>
	/// Numbers in draw order. NewCards fills it first, and each DrawRound replaces it with the
	/// raffle manager's sequence.
	/// </summary>
	private int[] raffledNumbers = new int[60];
	/// <summary>
	/// Filled with 1 to 90 in Start and shuffled before cards are dealt.
	/// </summary>
	private int[] numberPool = new int[90];
	/// <summary>
	/// Bet per card, from 1 to 10.
	/// </summary>
	private int aposta = 1;
	private int activeCards = 4;
	/// <summary>
	/// The database value loaded by GetDbValues in Start replaces this starting value.
	/// </summary>
	private int creditos = 5000;
	/// <summary>
	/// The four sorted card number lists passed to the raffle manager.
	/// </summary>
	public List<List<int>> cards = new List<List<int>>();

	/// <summary>
	/// Uses Button.enabled rather than interactable, so the menu buttons stop responding without
	/// being drawn in the disabled style.
	/// </summary>
	private void SetMenuButtonsEnabled(bool enabledState)
	{
		foreach (Button button in btnsMenus)
		{
			button.enabled = enabledState;
		}
	}

	public void showPass()
	{
		passTapCount++;
		if (passTapCount > 2)
		{
			pgPass.text = string.Empty;
			pgPass.gameObject.SetActive(value: true);
			passTapCount = 0;
		}
	}

	/// <summary>
	/// Finishes a cash-out only while the payment screen is open and the typed text matches the
	/// "pgtPass" preference. RetirarPagamento, called with sPgt true, then cashes out.
	/// </summary>
	public void pagamentoManual()
	{
		if (sPgt && pgPass.text == PlayerPrefs.GetString("pgtPass", "1234"))
		{
			GlobalDatabase.MarcaOrigemSaida("senha");
			pgPass.text = string.Empty;
			pgPass.gameObject.SetActive(value: false);
			passTapCount = 0;
			RetirarPagamento();
		}
	}

	/// <summary>
	/// Type 0 asks the server to debit the device and records the answer in debitedOnServer. Type 1
	/// reports the cash-out and starts a new request of the same type whenever the answer is not
	/// success 1 with "Cobrado". If no response comes back, debitedOnServer is left false.
	/// </summary>
	private IEnumerator pagamentoServer(int tipo)
	{
		print("sendcobrar " + tipo);
		paymentPending = true;
		if (tipo == 0)
		{
			debitedOnServer = false;
		}
		// Request URL: the configured server address plus cobrar.php, the device ID and the type.
		string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID.ToString() + "&tipo=" + tipo.ToString();
		HTTPRequest request = new HTTPRequest(new Uri(url));
		yield return request.Send();
		if (request.Response != null)
		{
			JSON json = null;
			// A body that does not parse leaves json null, and that is handled below as a failed
			// debit.
			try { json = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
			if (json == null)
			{
				debitedOnServer = false;
				paymentPending = false;
				yield break;
			}
			if (tipo == 0)
			{
				if (json.ContainsKey("success"))
				{
					if (json.GetInt("success") == 1 && json.GetString("msg") == "Descreditado")
					{
						debitedOnServer = true;
					}
					else
					{
						debitedOnServer = false;
					}
				}
				else
				{
					debitedOnServer = false;
				}
			}
			else if (json.ContainsKey("success"))
			{
				if (json.GetInt("success") == 1 && json.GetString("msg") == "Cobrado")
				{
					debitedOnServer = false;
				}
				else
				{
					StartCoroutine(pagamentoServer(tipo));
				}
			}
			else
			{
				StartCoroutine(pagamentoServer(tipo));
			}
		}
		else
		{
			debitedOnServer = false;
		}
		paymentPending = false;
	}

	/// <summary>
	/// Raises the bet by one, going back from 10 to 1: 9 becomes 10, 10 becomes 1.
	/// </summary>
	private void Aposta()
	{
		if (aposta < 10)
		{
			aposta++;
		}
		else
		{
			aposta = 1;
		}
		UpdateBet();
	}

	/// <summary>
	/// Leaves for the game menu only when no prize is waiting or being paid and the game is not
	/// running in single-game mode.
	/// </summary>
	private void showMenu()
	{
		if (!payingPrize && premio <= 0 && !SingleGameCfg.isSingleGame)
		{
			SceneUtils.LoadGameMenu(false);
		}
	}

	/// <summary>
	/// Play and turbo are locked only while a round is active, and auto only when auto-play is off,
	/// so that auto-play can still be stopped.
	/// </summary>
	private void LockButtons()
	{
		if (roundActive)
		{
			btnJoga.GetComponent<Button>().interactable = false;
			btnTurbo.GetComponent<Button>().interactable = false;
		}
		if (!autoPlay)
		{
			btnAuto.GetComponent<Button>().interactable = false;
		}
		btnAposta.GetComponent<Button>().interactable = false;
		btnTroca.GetComponent<Button>().interactable = false;
		SetMenuButtonsEnabled(enabledState: false);
	}

	/// <summary>
	/// Auto is always enabled again. Bet, swap and menu are enabled only outside auto-play. Play
	/// and turbo are left for ClearRound and DrawRound to handle.
	/// </summary>
	private void UnlockButtons()
	{
		btnAuto.GetComponent<Button>().interactable = true;
		if (!autoPlay)
		{
			btnAposta.GetComponent<Button>().interactable = true;
			btnTroca.GetComponent<Button>().interactable = true;
			SetMenuButtonsEnabled(enabledState: true);
		}
	}

	/// <summary>
	/// Works out the round cost and shows or hides the jackpot. For example, aposta 3 with 4 cards
	/// gives betCost 12 and flag false, so the jackpot is in play.
	/// </summary>
	private void UpdateBet()
	{
		betCost = aposta * activeCards;
		int num = premios[0] * aposta;
		int num2 = premios[1] * aposta;
		int num3 = premios[2] * aposta;
		ApostaAnim.SetInteger("state", aposta);
		txtValor.text = betCost.ToString(string.Empty);
		// The jackpot counts only with all four cards and a bet of 3 or more. Aposta 2 with 4
		// cards gives flag true, so the jackpot cover is shown and AccumulatedActive is false.
		bool flag = activeCards != 4 || aposta <= 2;
		portaAcumulado.SetActive(flag);
		raffleManager.AccumulatedActive = !flag;
		divider.SetActive(!flag);
		card1.desativaAcumulado(!flag);
		card2.desativaAcumulado(!flag);
		card3.desativaAcumulado(!flag);
		card4.desativaAcumulado(!flag);
		for (int i = 0; i < txtcAposta.Length; i++)
		{
			txtcAposta[i].text = Idioma.Get("BetColon") + " " + aposta;
		}
	}

	/// <summary>
	/// Clicking an active card turns it off and shows its background panel; clicking the panel
	/// turns the card back on. Clicks are ignored during a round or auto-play, and the last active
	/// card cannot be turned off.
	/// </summary>
	private void onClick(GameObject clicked)
	{
		server.resetActivity();
		if (roundActive || autoPlay)
		{
			return;
		}
		string name = clicked.name;
		if (name != null)
		{
			if (cardNameIndex == null)
			{
				Dictionary<string, int> obj = new Dictionary<string, int>(8)
				{
					{ "Cartela1", 0 },
					{ "Cartela2", 1 },
					{ "Cartela3", 2 },
					{ "Cartela4", 3 },
					{ "fundo1", 4 },
					{ "fundo2", 5 },
					{ "fundo3", 6 },
					{ "fundo4", 7 }
				};
				cardNameIndex = obj;
			}
			if (cardNameIndex.TryGetValue(name, out var value))
			{
				switch (value)
				{
				case 0:
					// With one card active the click does nothing, so at least one card always
					// stays in play.
					if (!(activeCards <= 1))
					{
						fundo1.SetActive(value: true);
						clicked.SetActive(value: false);
						card1Active = false;
						activeCards--;
						UpdateBet();
					}
					break;
				case 1:
					if (!(activeCards <= 1))
					{
						fundo2.SetActive(value: true);
						clicked.SetActive(value: false);
						card2Active = false;
						activeCards--;
						UpdateBet();
					}
					break;
				case 2:
					if (!(activeCards <= 1))
					{
						fundo3.SetActive(value: true);
						clicked.SetActive(value: false);
						card3Active = false;
						activeCards--;
						UpdateBet();
					}
					break;
				case 3:
					if (!(activeCards <= 1))
					{
						clicked.SetActive(value: false);
						fundo4.SetActive(value: true);
						card4Active = false;
						activeCards--;
						UpdateBet();
					}
					break;
				// Turning a card back on only raises the count; the UpdateBet after the switch
				// works out the new cost.
				case 4:
					fundo1.SetActive(value: false);
					Cartela1.SetActive(value: true);
					card1Active = true;
					activeCards++;
					break;
				case 5:
					fundo2.SetActive(value: false);
					Cartela2.SetActive(value: true);
					card2Active = true;
					activeCards++;
					break;
				case 6:
					fundo3.SetActive(value: false);
					Cartela3.SetActive(value: true);
					card3Active = true;
					activeCards++;
					break;
				case 7:
					clicked.SetActive(value: false);
					Cartela4.SetActive(value: true);
					card4Active = true;
					activeCards++;
					break;
				}
			}
		}
		UpdateBet();
	}

	/// <summary>
	/// Picks a culture from the cfgMoeda code and formats a money amount. Codes 188 and 47 multiply
	/// by 10; all other codes divide by 100. For example, 1250 becomes 12500 in the first case and
	/// 12.50 in the second. The result is also stored in the ci field, which RetirarPagamento uses
	/// afterwards.
	/// </summary>
	public string valorFormatado(int centavos)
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
			return ((double)(centavos * 10f)).ToString("C", ci);
		}
		return ((double)(centavos / 100f)).ToString("C", ci);
	}

	/// <summary>
	/// Adds a share of a bet to the jackpot, capped at acum6max. Example: incremento 12, game coin
	/// 10 and 5 percent give 120 minor units and add 6. A jackpot already at the cap stays the same
	/// but is still saved and shown.
	/// </summary>
	public void SetAcumulado(int incremento)
	{
		double num = (double)incremento * (double)Mathf.Max(1, variaveis.CurrentGameCoin);
		if (accumulated < database.acum6max)
		{
			accumulated = Math.Min(accumulated + num / 100.0 * accumulatedPercent, database.acum6max);
		}
		database.SetAcumulado(5, accumulated);
		txtAcumulado.text = valorFormatado((int)accumulated);
		raffleManager.AccumulatedReward = (int)accumulated;
		// The cards show the jackpot in credits: the value rounded up, then divided by the game
		// coin.
		double num2 = Math.Ceiling(accumulated) / variaveis.CurrentGameCoin;
		card1.setAcumulado((int)num2);
		card2.setAcumulado((int)num2);
		card3.setAcumulado((int)num2);
		card4.setAcumulado((int)num2);
	}

	/// <summary>
	/// The database keeps credits in minor units, and integer division by the game coin turns them
	/// into credits, dropping any remainder.
	/// </summary>
	public void GetDbValues()
	{
		database.GetAdmin();
		creditos = database.GetCredito() / variaveis.CurrentGameCoin;
		accumulated = database.GetAcumulado(5);
		txtAcumulado.text = valorFormatado((int)accumulated);
		accumulatedPercent = database.acupor;
		raffleManager.AccumulatedReward = (int)accumulated;
	}

	public void SetDbValues()
	{
		database.SetCredito(creditos, variaveis.CurrentGameCoin);
	}

	private void OnDestroy()
	{
		if (LockCheck.instance != null)
		{
			LockCheck.instance.onPay -= OnPay;
		}
		if (PixManager.instance != null)
		{
			PixManager.instance.onPix -= OnPix;
		}
	}

	private void OnPay()
	{
		GetDbValues();
	}

	/// <summary>
	/// Removes the handler before adding it, so that opening Pix again never registers OnPix twice.
	/// </summary>
	public void goToPix()
	{
		if (SystemConfig.Instance.pixEnabled && PixManager.instance != null && PixManager.instance.pixUI != null)
		{
			PixManager.instance.pixUI.SetActive(value: true);
			PixManager.instance.onPix -= OnPix;
			PixManager.instance.onPix += OnPix;
		}
	}

	private void OnPix()
	{
		GetDbValues();
		UpdateExtraPrice();
	}

	/// <summary>
	/// Runs as a coroutine. It subscribes to payments, looks up the server component, builds the
	/// raffle manager and culture, reads the database, and starts with all four cards on. It then
	/// starts NewCards, fills the number pool and calls Reset.
	/// </summary>
	private IEnumerator Start()
	{
		if (LockCheck.instance != null)
		{
			LockCheck.instance.onPay -= OnPay;
		}
		LockCheck.instance.onPay += OnPay;
		pgtScreen.SetActive(value: false);
		server = GetComponent<ServerGame>();
		if (txtID != null)
		{
			txtID.text = "ID: " + server.dispositivo;
		}
		raffleManager = new NineBallsRaffleManager();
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
		fim1StartX = fim1.transform.position.x;
		fim2StartX = fim2.transform.position.x;
		fim3StartY = fim3.transform.position.y;
		fim4StartY = fim4.transform.position.y;
		ligaExtra.SetActive(value: false);
		txtExtraPrice.text = string.Empty;
		variaveis.path = Application.persistentDataPath + "/entrada.xml";
		variaveis.path2 = Application.persistentDataPath + "/saidas.xml";
		canPlay = true;
		database = new Database("hallo");
		GetDbValues();
		card1 = Cartela1.GetComponent<CartelaSilver>();
		card2 = Cartela2.GetComponent<CartelaSilver>();
		card3 = Cartela3.GetComponent<CartelaSilver>();
		card4 = Cartela4.GetComponent<CartelaSilver>();
		card1Active = true;
		card2Active = true;
		card3Active = true;
		card4Active = true;
		fundo1.SetActive(value: false);
		fundo2.SetActive(value: false);
		fundo3.SetActive(value: false);
		fundo4.SetActive(value: false);
		for (int i = 0; i < 8; i++)
		{
			extraGratis[i].SetActive(value: false);
			cancelada[i].SetActive(value: false);
		}
		UpdateBet();
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(NewCards());
		// NewCards reads numberPool and writes raffledNumbers only after its own 0.05 s wait, so
		// the arrays replaced and filled here are the ones the first cards are dealt from.
		raffledNumbers = new int[60];
		numberPool = new int[90];
		for (int j = 0; j < 90; j++)
		{
			numberPool[j] = j + 1;
		}
		Reset();
		if (txtID != null)
		{
			txtID.text = "ID: " + server.dispositivo;
		}
		pixButton.SetActive(SystemConfig.Instance.pixEnabled);
	}

	/// <summary>
	/// Spawns the animated ball for the current ballIndex. Balls 0 to 17 and 18 to 31 switch
	/// between two prefabs based on vez, and from 32 on bola5 starts at stpos3. Turbo raises the
	/// path speed to 40. The "clone" tag lets ClearRound destroy the ball.
	/// </summary>
	private void SpawnBall(string pText)
	{
		int tag = raffledNumbers[ballIndex];
		if (vez == 0)
		{
			if (ballIndex < 18)
			{
				clone = UnityEngine.Object.Instantiate(bola, stpos1.position, stpos1.rotation);
			}
			else if (ballIndex < 32)
			{
				clone = UnityEngine.Object.Instantiate(bola3, stpos1.position, stpos1.rotation);
			}
			else
			{
				clone = UnityEngine.Object.Instantiate(bola5, stpos3.position, stpos3.rotation);
			}
			PlaceBall(clone, 0.220417f);
			// The two branches order siblings differently but both leave the ball at index 1 and
			// the big ball last, so it is drawn on top.
			bolao.transform.SetAsLastSibling();
			clone.transform.SetSiblingIndex(1);
			myPathSilver component = clone.GetComponent<myPathSilver>();
			component.cor = tag;
			component.setCor(tag);
			if (turbo)
			{
				component.speed = 40f;
			}
			component.terminou = false;
			vez = 1;
		}
		else
		{
			if (ballIndex < 18)
			{
				clone = UnityEngine.Object.Instantiate(bola2, stpos2.position, stpos2.rotation);
			}
			else if (ballIndex < 32)
			{
				clone = UnityEngine.Object.Instantiate(bola4, stpos1.position, stpos1.rotation);
			}
			else
			{
				clone = UnityEngine.Object.Instantiate(bola5, stpos3.position, stpos3.rotation);
			}
			PlaceBall(clone, 0.220417f);
			clone.transform.SetSiblingIndex(1);
			bolao.transform.SetAsLastSibling();
			myPathSilver component2 = clone.GetComponent<myPathSilver>();
			component2.cor = tag;
			component2.setCor(tag);
			if (turbo)
			{
				component2.speed = 40f;
			}
			component2.terminou = false;
			vez = 0;
		}
		clone.tag = "clone";
		clone.tag = "clone";
		clone.SetActive(value: true);
	}

	/// <summary>
	/// Sends the round's closing log if it is still unsent, returns the fim objects and the big
	/// ball to their starting positions, reshuffles, clears cards, the prize text and the free
	/// extras, then calls ClearRound. The first call, from Start, skips the log.
	/// </summary>
	private void Reset()
	{
		extrasBought = 0;
		if (!logSent && !firstRound)
		{
			double accumulatedValue = accumulated / 100.0;
			if (roundLogPending)
			{
				FechamentoRodada.Protegido("sendBingoLog", () => LogJogada.instance.sendBingoLog(card1.Ganho(aposta), card2.Ganho(aposta), card3.Ganho(aposta), card4.Ganho(aposta), premio, accumulatedValue, creditos + premio));
				logSent = true;
				roundLogPending = false;
			}
		}
		firstRound = false;
		bolao.transform.localScale = new Vector3(0.8063932f, 0.9183921f, 1f);
		bolao.SetActive(value: false);
		ligaExtra.SetActive(value: false);
		txtExtraPrice.text = string.Empty;
		Vector3 position = fim1.transform.position;
		position.x = fim1StartX;
		fim1.transform.position = position;
		position = fim2.transform.position;
		position.x = fim2StartX;
		fim2.transform.position = position;
		position = fim3.transform.position;
		position.y = fim3StartY;
		fim3.transform.position = position;
		position = fim4.transform.position;
		position.y = fim4StartY;
		fim4.transform.position = position;
		drawnCount = 0;
		shuffle(raffledNumbers);
		shuffle(numberPool);
		card1.Reset();
		card2.Reset();
		card3.Reset();
		card4.Reset();
		txtPremio.text = Idioma.Get("PressPlayA");
		extraOffered = false;
		pnExtra.SetActive(extraOffered);
		freeExtraActive = false;
		UpdateBet();
		for (int i = 0; i < 8; i++)
		{
			extraGratis[i].SetActive(value: false);
			cancelada[i].SetActive(value: false);
		}
		freeExtraActive = false;
		ClearRound();
	}

	/// <summary>
	/// Runs while LockCheck reports payment mode. After any draw in progress ends, it stops
	/// auto-play, closes an open extra offer and pays a waiting prize, checking every 0.5 s. When
	/// payment mode ends it unlocks the buttons, resets the round and clears its handle.
	/// </summary>
	private IEnumerator checkLock()
	{
		while (LockCheck.instance.sPgt)
		{
			while (drawRunning)
			{
				yield return new WaitForEndOfFrame();
			}
			if (autoPlay)
			{
				autoPlay = false;
				pnAuto.SetActive(autoPlay);
				btnAuto.GetComponent<Button>().interactable = false;
				CancelInvoke("jogaAuto");
				CancelInvoke("atraso");
				txtAuto.text = Idioma.Get("PlayAuto");
				yield return new WaitForSeconds(0.5f);
			}
			if (extraOffered)
			{
				extraOffered = false;
				pnExtra.SetActive(extraOffered);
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
		UnlockButtons();
		Reset();
		lockCoroutine = null;
	}

	/// <summary>
	/// Pays a waiting prize at once, without the sound, delay or Reset that PayPrize uses. A
	/// jackpot won on any card resets the stored jackpot and reloads the database values before the
	/// prize is added.
	/// </summary>
	private void fastPay()
	{
		double accumulatedValue = accumulated / 100.0;
		if (roundLogPending)
		{
			FechamentoRodada.Protegido("sendBingoLog", () => LogJogada.instance.sendBingoLog(card1.Ganho(aposta), card2.Ganho(aposta), card3.Ganho(aposta), card4.Ganho(aposta), premio, accumulatedValue, creditos + premio));
			logSent = true;
			roundLogPending = false;
		}
		if (premio > 0)
		{
			if (card1.pagouAcumulado || card2.pagouAcumulado || card3.pagouAcumulado || card4.pagouAcumulado)
			{
				FechamentoRodada.Protegido("ResetAcumBingo", () => database.ResetAcumBingo());
				accumulated = database.acum6ini;
				FechamentoRodada.Protegido("GetDbValues", GetDbValues);
			}
			creditos += premio;
			database.SetCredito(creditos, variaveis.CurrentGameCoin);
			txtPremio.text = Idioma.Get("Paid") + ": " + premio.ToString(string.Empty);
			FechamentoRodada.Protegido("IncreasePremiado", () => database.IncreasePremiado(premio * variaveis.CurrentGameCoin));
			ClearPremio();
			anular = true;
			payingPrize = false;
			LockCheck.instance.updatePGS();
		}
	}

	/// <summary>
	/// Polls the server value. A positive value is multiplied by GetCentavosBingo and added as
	/// credits; for example 5 times 100 with coin 10 gives 50 credits. The value -7 starts a
	/// cash-out, or a lock check when play cannot stop yet.
	/// </summary>
	private IEnumerator CheckServerCredits()
	{
		yield return new WaitForSeconds(0.1f);
		if (LockCheck.instance != null && LockCheck.instance.sPgt && lockCoroutine == null)
		{
			lockCoroutine = StartCoroutine(checkLock());
		}
		yield return new WaitForSeconds(0.4f);
		int valor = (int)server.getValor();
		if (valor > 0)
		{
			valor *= database.GetCentavosBingo();
			creditos += valor / variaveis.CurrentGameCoin;
			database.InsertCreditsFromExternal(valor, 2);
			server.resetValor();
		}
		else if (valor == -7)
		{
			GlobalDatabase.MarcaOrigemSaida("site");
			helpScr.SetActive(value: false);
			// Without lock mode the usual two-step RetirarPagamento runs. In lock mode the else-if
			// below cashes out directly instead.
			if (!autoPlay && premio <= 0 && canPlay && (LockCheck.instance == null || !LockCheck.instance.sPgt))
			{
				server.resetValor();
				RetirarPagamento();
			}
			else if (!autoPlay && premio <= 0 && canPlay && LockCheck.instance != null && LockCheck.instance.sPgt)
			{
				server.resetValor();
				database.CashOut();
				creditos = 0;
				GetDbValues();
				cliques = 0;
				sPgt = false;
				pgtScreen.SetActive(sPgt);
				UnlockButtons();
				btnTurbo.GetComponent<Button>().interactable = true;
			}
			else if (LockCheck.instance != null && LockCheck.instance.sPgt && lockCoroutine == null)
			{
				lockCoroutine = StartCoroutine(checkLock());
			}
		}
	}

	/// <summary>
	/// Runs when the player turns down the extra offer. It fetches the full sequence from the
	/// raffle manager and fills each unused extra slot, from extraI to 7, with a ball marked as
	/// cancelled. For example, extraI 2 shows six cancelled balls and moves drawnCount on by six.
	/// </summary>
	private void CancelExtras()
	{
		raffledNumbers = raffleManager.GetAllRaffledNumbers().ToArray();
		for (int i = 0; i < 8; i++)
		{
			extraGratis[i].SetActive(value: false);
		}
		for (int j = extraI; j < 8; j++)
		{
			clone = UnityEngine.Object.Instantiate(bola, extraPos[j].position, extraPos[j].rotation);
			myPathSilver component = clone.GetComponent<myPathSilver>();
			component.cor = raffledNumbers[drawnCount];
			component.setCor(raffledNumbers[drawnCount]);
			clone.tag = "clone";
			cancelada[j].SetActive(value: true);
			drawnCount++;
		}
	}

	/// <summary>
	/// Destroys every object tagged "clone", enables play and turbo, and sets the per-round
	/// counters back to zero, ending with roundCleared true and anular false.
	/// </summary>
	private void ClearRound()
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("clone");
		for (int i = 0; i < array.Length; i++)
		{
			UnityEngine.Object.Destroy(array[i]);
		}
		roundActive = false;
		btnJoga.GetComponent<Button>().interactable = true;
		btnTurbo.GetComponent<Button>().interactable = true;
		contanine.conta = 0;
		ballIndex = 0;
		vez = 0;
		extraLocked = false;
		extraI = 0;
		jxz.SetActive(value: false);
		roundCleared = true;
		anular = false;
	}

	/// <summary>
	/// Main play action. A pending extra offer is cancelled instead of playing. Otherwise a
	/// finished round is closed in the raffle manager, a waiting prize is paid, or, with enough
	/// credits, a new round is charged and drawn. After a round with no prize, one press runs Reset
	/// and the next press starts a draw.
	/// </summary>
	private void Joga()
	{
		if (ServerCreditManager.Instance != null && ServerCreditManager.Instance.IsBlocked())
		{
			return;
		}
		if (extraPending)
		{
			CancelExtras();
			extraOffered = false;
			pnExtra.SetActive(extraOffered);
			extraPending = false;
		}
		else
		{
			if (!canPlay)
			{
				return;
			}
			// Closing a finished round also disarms a forced bingo and re-arms the jackpot lock
			// for this device.
			if (roundActive && !payingPrize)
			{
				raffleManager.FinishGame(premio);
				if (raffleManager.BingoForcado)
				{
					raffleManager.PararDeForcarBingo();
					TravaBonus.RearmarAcumulado(database, GlobalDatabase.Instance.DeviceID);
				}
			}
			if (premio > 0)
			{
				payingPrize = true;
				roundActive = true;
				StartCoroutine(PayPrize());
				return;
			}
			if (payingPrize)
			{
				return;
			}
			if (betCost <= creditos)
			{
				// A new round needs an idle machine. The bet is taken off, recorded as wagered,
				// saved and partly added to the jackpot before the draw starts.
				if (!roundActive && !extraLocked && contanine.conta == 0)
				{
					roundActive = true;
					bolao.SetActive(value: true);
					creditos -= betCost;
					database.IncreaseApostado(betCost * variaveis.CurrentGameCoin);
					database.SetCredito(creditos, variaveis.CurrentGameCoin);
					roundCleared = false;
					SetAcumulado(betCost);
					drawRunning = true;
					StartCoroutine(DrawRound());
				}
				else if (ballIndex >= 33)
				{
					if (premio > 0)
					{
						StartCoroutine(PayPrize());
					}
					else
					{
						Reset();
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends the closing log if it is still pending, resets the jackpot if any card won it, and
	/// adds the prize to credits and the paid-out total. After 1.5 s it resets the round and
	/// unlocks the buttons. In payment mode it then refreshes LockCheck.
	/// </summary>
	private IEnumerator PayPrize()
	{
		if (roundLogPending)
		{
			double accumulatedValue = accumulated / 100.0;
			FechamentoRodada.Protegido("sendBingoLog", () => LogJogada.instance.sendBingoLog(card1.Ganho(aposta), card2.Ganho(aposta), card3.Ganho(aposta), card4.Ganho(aposta), premio, accumulatedValue, creditos + premio));
			logSent = true;
			roundLogPending = false;
		}
		if (premio > 0)
		{
			if (card1.pagouAcumulado || card2.pagouAcumulado || card3.pagouAcumulado || card4.pagouAcumulado)
			{
				FechamentoRodada.Protegido("ResetAcumBingo", () => database.ResetAcumBingo());
				accumulated = database.acum6ini;
				FechamentoRodada.Protegido("GetDbValues", GetDbValues);
			}
			sndIniPg.Play();
			creditos += premio;
			database.SetCredito(creditos, variaveis.CurrentGameCoin);
			txtPremio.text = Idioma.Get("Paid") + ": " + premio.ToString(string.Empty);
			FechamentoRodada.Protegido("IncreasePremiado", () => database.IncreasePremiado(premio * variaveis.CurrentGameCoin));
			ClearPremio();
			anular = true;
			yield return new WaitForSeconds(1.5f);
			payingPrize = false;
			Reset();
			UnlockButtons();
		}
		if (LockCheck.instance != null && LockCheck.instance.sPgt)
		{
			LockCheck.instance.updatePGS();
		}
	}

	/// <summary>
	/// Collects inserted money. Each call restarts a 33-step countdown, and only the first call
	/// starts the preFix chain. Two quick 100 inserts therefore reach FixEntrada as a single 200.
	/// </summary>
	public void poeCredito(int valor)
	{
		server.resetActivity();
		pendingCredit += valor;
		if (creditTicks <= 0)
		{
			creditTicks = 33;
			StartCoroutine(preFix());
		}
		else
		{
			creditTicks = 33;
		}
	}

	/// <summary>
	/// Each step waits at least a frame, counts down once and starts the next step. At zero, the
	/// collected money is credited.
	/// </summary>
	public IEnumerator preFix()
	{
		if (creditTicks < 1)
		{
			if (pendingCredit > 0.0)
			{
				FixEntrada();
			}
			creditTicks = 0;
		}
		else
		{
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
	/// Closes an open cash-out screen, then adds the money. Credits get the amount divided by the
	/// game coin with integer division, while the database gets the full amount; 250 with coin 100
	/// adds 2 credits.
	/// </summary>
	public void FixEntrada()
	{
		if (pendingCredit > 0.0)
		{
			if (sPgt)
			{
				sPgt = false;
				pgtScreen.SetActive(sPgt);
				cliques = 0;
				paymentRequested = false;
				UnlockButtons();
				btnTurbo.GetComponent<Button>().interactable = true;
			}
			creditos += (int)pendingCredit / variaveis.CurrentGameCoin;
			database.InsertCreditsFromExternal((int)pendingCredit, 1);
			pendingCredit = 0.0;
		}
	}

	/// <summary>
	/// Reads the keyboard each frame. R cashes out unless Pix is open. Pix or the payment screen
	/// blocks everything else. Credit keys work only when the database allows keyboard credits,
	/// with amounts that depend on InterfaceMode. The help screen blocks game keys, and holding Y
	/// and N together opens the menu.
	/// </summary>
	private void HandleKeys()
	{
		bool flag = PixManager.instance != null && PixManager.instance.pixUI != null && PixManager.PixAberto;
		if (Input.GetKeyDown(KeyCode.R) && !flag)
		{
			RetirarPagamento();
			return;
		}
		if (flag || sPgt)
		{
			return;
		}
		if (database.GetCreditosPorTeclado())
		{
			if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
			{
				creditKeyTimer = 0;
				poeCredito(100);
			}
			if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					creditKeyTimer = 0;
					poeCredito(100);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					creditKeyTimer = 0;
					poeCredito(100);
				}
			}
			if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					creditKeyTimer = 0;
					poeCredito(200);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					creditKeyTimer = 0;
					poeCredito(500);
				}
			}
			if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					creditKeyTimer = 0;
					poeCredito(500);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					creditKeyTimer = 0;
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
					creditKeyTimer = 0;
					poeCredito(1000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					creditKeyTimer = 0;
					poeCredito(2000);
				}
			}
			if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					creditKeyTimer = 0;
					poeCredito(2000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					creditKeyTimer = 0;
					poeCredito(5000);
				}
			}
			if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					creditKeyTimer = 0;
					poeCredito(5000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					creditKeyTimer = 0;
					poeCredito(10000);
				}
			}
			if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					creditKeyTimer = 0;
					poeCredito(10000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					creditKeyTimer = 0;
					poeCredito(20000);
				}
			}
			// X adds 50 in every interface mode.
			if (Input.GetKeyDown(KeyCode.X))
			{
				poeCredito(50);
			}
		}
		if ((Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4)) && !sPgt && SystemConfig.Instance.InterfaceMode == 0 && !database.GetCreditosPorTeclado())
		{
			AdmScreen.Instance.showAdm();
		}
		if (Input.GetKeyDown(KeyCode.L) && !sPgt)
		{
			if (SystemConfig.Instance.InterfaceMode == 1)
			{
				AdmScreen.Instance.showAdm();
			}
			else if (SystemConfig.Instance.InterfaceMode == 2)
			{
				AdmScreen.Instance.showAdm();
			}
		}
		if (Input.GetKeyDown(KeyCode.T) && !sPgt && canPlay && !autoPlay)
		{
			helpScr.SetActive(!helpScr.activeInHierarchy);
		}
		if (helpScr.activeInHierarchy)
		{
			return;
		}
		if (Input.GetKeyUp(KeyCode.N))
		{
			keyNHeld = false;
		}
		if (Input.GetKeyUp(KeyCode.Y))
		{
			keyYHeld = false;
		}
		if (Input.GetKeyDown(KeyCode.N))
		{
			keyNHeld = true;
		}
		if (Input.GetKeyDown(KeyCode.Y))
		{
			keyYHeld = true;
		}
		// Y and N also have single-key actions below. Those run only while the two are not held
		// together.
		if (keyNHeld && keyYHeld)
		{
			btMenu();
		}
		else
		{
			if (Input.GetKeyDown(KeyCode.R) && !autoSet.activeInHierarchy)
			{
				RetirarPagamento();
			}
			if (Input.GetKeyDown(KeyCode.F) && btnTurbo.GetComponent<Button>().interactable && !autoSet.activeInHierarchy && !autoPlay)
			{
				btTurbo();
			}
			if (Input.GetKeyDown(KeyCode.V) && btnAuto.GetComponent<Button>().interactable)
			{
				if (!autoSet.activeInHierarchy)
				{
					btAuto();
				}
				else
				{
					autoSet.GetComponent<AutoSet>().btConfirma();
				}
			}
			if (Input.GetKeyDown(KeyCode.G) && btnAposta.GetComponent<Button>().interactable)
			{
				if (!autoSet.activeInHierarchy)
				{
					btAposta();
				}
				else
				{
					autoSet.GetComponent<AutoSet>().setCompra();
				}
			}
			if (Input.GetKeyDown(KeyCode.B) && btnJoga.GetComponent<Button>().interactable)
			{
				if (!autoSet.activeInHierarchy)
				{
					btJoga();
				}
				else
				{
					autoSet.GetComponent<AutoSet>().btCancela();
				}
			}
			if (Input.GetKeyDown(KeyCode.Y))
			{
				if (fundo1.activeInHierarchy)
				{
					if (!autoSet.activeInHierarchy)
					{
						onClick(fundo1);
					}
				}
				else if (!autoSet.activeInHierarchy)
				{
					onClick(Cartela1);
				}
			}
			if (Input.GetKeyDown(KeyCode.J))
			{
				if (fundo2.activeInHierarchy)
				{
					if (!autoSet.activeInHierarchy)
					{
						onClick(fundo2);
					}
				}
				else if (!autoSet.activeInHierarchy)
				{
					onClick(Cartela2);
				}
			}
			if (Input.GetKeyDown(KeyCode.H))
			{
				if (fundo3.activeInHierarchy)
				{
					if (!autoSet.activeInHierarchy)
					{
						onClick(fundo3);
					}
				}
				else if (!autoSet.activeInHierarchy)
				{
					onClick(Cartela3);
				}
			}
			if (Input.GetKeyDown(KeyCode.M))
			{
				if (fundo4.activeInHierarchy)
				{
					if (!autoSet.activeInHierarchy)
					{
						onClick(fundo4);
					}
				}
				else if (!autoSet.activeInHierarchy)
				{
					onClick(Cartela4);
				}
			}
			if (Input.GetKeyDown(KeyCode.N) && btnTroca.GetComponent<Button>().interactable && !autoSet.activeInHierarchy)
			{
				btTroca();
			}
		}
	}

	/// <summary>
	/// Three clicks start a cash-out. If RetirarPagamento did not open the screen, for example with
	/// zero credits, the flags are cleared so that clicks count again.
	/// </summary>
	private void pagamentoClick()
	{
		if (!autoPlay && premio <= 0 && canPlay && !paymentPending && !paymentRequested)
		{
			cliques++;
			if (cliques >= 3 && !sPgt)
			{
				paymentPending = true;
				paymentRequested = true;
				RetirarPagamento();
				if (!sPgt) { paymentPending = false; paymentRequested = false; }
			}
		}
	}

	/// <summary>
	/// Closes the cash-out screen without paying and unlocks the buttons.
	/// </summary>
	private void cancelarPagamento()
	{
		cliques = 0;
		sPgt = false;
		pgtScreen.SetActive(sPgt);
		paymentRequested = false;
		UnlockButtons();
		btnTurbo.GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// Works in two steps. The first call with credits locks the buttons, shows credits and money,
	/// and asks the server to debit. The second call, with the screen open, empties the credits in
	/// the database and reports the cash-out. Example: 37 credits with coin 50 shows 18.50.
	/// </summary>
	public void RetirarPagamento()
	{
		server.resetActivity();
		if (!sPgt && creditos > 0)
		{
			LockButtons();
			btnTurbo.GetComponent<Button>().interactable = false;
			sPgt = true;
			pgtScreen.SetActive(sPgt);
			pgtCredito.text = Idioma.Get("Credits") + ": " + creditos;
			float num = creditos * variaveis.CurrentGameCoin / 100f;
			pgtDinheiro.text = num.ToString("C", ci);
			pgtDisp.text = Idioma.Get("Device") + ": " + server.dispositivo;
			StartCoroutine(pagamentoServer(0));
		}
		else if (sPgt && creditos > 0)
		{
			database.CashOut();
			creditos = 0;
			GetDbValues();
			cliques = 0;
			sPgt = false;
			pgtScreen.SetActive(sPgt);
			UnlockButtons();
			btnTurbo.GetComponent<Button>().interactable = true;
			paymentRequested = false;
			StartCoroutine(pagamentoServer(1));
		}
	}

	/// <summary>
	/// Every frame starts onServer, reads keys, refreshes the extra price and shows the credits.
	/// </summary>
	private void Update()
	{
		StartCoroutine(onServer());
		HandleKeys();
		UpdateExtraPrice();
		txtCredito.text = creditos.ToString(string.Empty);
	}

	/// <summary>
	/// Clears card 1 and plays one or more fixed marking sequences on it, picked at random.
	/// </summary>
	private void DemoChecks()
	{
		card1.Reset();
		switch (UnityEngine.Random.Range(1, 7))
		{
		case 1:
			StartCoroutine(DemoPattern1());
			break;
		case 2:
			StartCoroutine(DemoPattern2());
			break;
		case 3:
			StartCoroutine(DemoPattern3());
			break;
		case 4:
			StartCoroutine(DemoPattern1());
			StartCoroutine(DemoPattern2());
			StartCoroutine(DemoPattern3());
			break;
		case 5:
			StartCoroutine(DemoPattern2());
			StartCoroutine(DemoPattern3());
			break;
		case 6:
			StartCoroutine(DemoPattern1());
			StartCoroutine(DemoPattern3());
			break;
		case 7:
			StartCoroutine(DemoPattern1());
			StartCoroutine(DemoPattern2());
			break;
		}
	}

	/// <summary>
	/// Marks five values on card 1, with 0.667 s between marks.
	/// </summary>
	private IEnumerator DemoPattern1()
	{
		card1.check(1);
		yield return new WaitForSeconds(0.667f);
		card1.check(2);
		yield return new WaitForSeconds(0.667f);
		card1.check(3);
		yield return new WaitForSeconds(0.667f);
		card1.check(4);
		yield return new WaitForSeconds(0.667f);
		card1.check(5);
	}

	private IEnumerator DemoPattern2()
	{
		card1.check(1);
		yield return new WaitForSeconds(0.667f);
		card1.check(9);
		yield return new WaitForSeconds(0.667f);
		card1.check(10);
		yield return new WaitForSeconds(0.667f);
		card1.check(14);
		yield return new WaitForSeconds(0.667f);
		card1.check(15);
	}

	private IEnumerator DemoPattern3()
	{
		card1.check(5);
		yield return new WaitForSeconds(0.667f);
		card1.check(6);
		yield return new WaitForSeconds(0.667f);
		card1.check(12);
		yield return new WaitForSeconds(0.667f);
		card1.check(13);
		yield return new WaitForSeconds(0.667f);
		card1.check(15);
	}

	/// <summary>
	/// Runs one base draw. It records which cards are active, applies an administrator jackpot
	/// release, gets the 33-ball sequence from the raffle manager and logs it. Each ball waits for
	/// card sounds to end, is checked on the active cards and is spawned. Afterwards it runs
	/// CheckResults and opens play again.
	/// </summary>
	private IEnumerator DrawRound()
	{
		int[] activeFlags = new int[4];
		if (card1Active)
		{
			activeFlags[0] = 1;
		}
		if (card2Active)
		{
			activeFlags[1] = 1;
		}
		if (card3Active)
		{
			activeFlags[2] = 1;
		}
		if (card4Active)
		{
			activeFlags[3] = 1;
		}
		Debug.Log("[destrava] bingo: sorteio iniciado, destrava lido = " + (database != null ? database.GetDestrava().ToString() : "dbase NULO"));
		// A release value of 6 forces a bingo only when this bet has the jackpot in play.
		// Otherwise it stays armed for a later round.
		if (database != null && database.GetDestrava() == 6 && !raffleManager.BingoForcado)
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
		raffledNumbers = raffleManager.StartRaffle(betCost, activeCards).ToArray();
		logSent = false;
		LogJogada.instance.initBingo(creditos, betCost, activeFlags, raffledNumbers, card1Numbers, card2Numbers, card3Numbers, card4Numbers, autoPlay, "SilverBall");
		roundLogPending = true;
		if (activeCards == 4 && aposta > 2)
		{
			card1.desativaAcumulado(true);
			card2.desativaAcumulado(true);
			card3.desativaAcumulado(true);
			card4.desativaAcumulado(true);
		}
		canPlay = false;
		LockButtons();
		txtPremio.text = Idioma.Get("GoodLuck");
		bolao.SetActive(value: true);
		vez = 0;
		ballIndex = 0;
		yield return new WaitForSeconds(0.01f);
		if (Lotto != null)
		{
			Lotto.IncSeq();
		}
		while (drawnCount < 33)
		{
			yield return new WaitForFixedUpdate();
			// Card sounds can hold the next ball back for at most 6 s.
			float soundDeadline = Time.time + 6f;
			while ((card1.anySound() || card2.anySound() || card3.anySound() || card4.anySound()) && Time.time < soundDeadline)
			{
				yield return new WaitForSeconds(0.2f);
			}
			bolao.GetComponent<myPathSilver>().setCor(raffledNumbers[drawnCount]);
			if (card1Active)
			{
				card1.check(raffledNumbers[drawnCount]);
			}
			if (card2Active)
			{
				card2.check(raffledNumbers[drawnCount]);
			}
			if (card3Active)
			{
				card3.check(raffledNumbers[drawnCount]);
			}
			if (card4Active)
			{
				card4.check(raffledNumbers[drawnCount]);
			}
			// From the 31st ball on, the cards get desativaAcumulado(false), the value UpdateBet
			// passes when the jackpot is out of play.
			if (ballIndex == 30)
			{
				card1.desativaAcumulado(false);
				card2.desativaAcumulado(false);
				card3.desativaAcumulado(false);
				card4.desativaAcumulado(false);
				yield return new WaitForSeconds(0.1f);
			}
			SpawnBall(raffledNumbers[drawnCount].ToString());
			drawnCount++;
			if (turbo)
			{
				yield return new WaitForSeconds(0.03f);
			}
			else
			{
				yield return new WaitForSeconds(0.15f);
			}
			ballIndex++;
		}
		StartCoroutine(CheckResults());
		btnJoga.GetComponent<Button>().interactable = true;
		btnTurbo.GetComponent<Button>().interactable = true;
		yield return new WaitForSeconds(1f);
		SyncCards();
		canPlay = true;
		turbo = false;
		drawRunning = false;
	}

	private void SyncCards()
	{
		if (card1Active)
		{
			card1.sync();
		}
		if (card2Active)
		{
			card2.sync();
		}
		if (card3Active)
		{
			card3.sync();
		}
		if (card4Active)
		{
			card4.sync();
		}
	}

	/// <summary>
	/// Buys one extra ball. The purchase needs an open offer, drawnCount no higher than 40, and a
	/// price covered by credits plus the waiting prize, so credits can drop below zero until that
	/// prize is paid. ballIndex goes up even when nothing is bought.
	/// </summary>
	private IEnumerator BuyExtra()
	{
		if (anular)
		{
			yield break;
		}
		ComputeExtraPrice();
		ballIndex++;
		if (extraOffered && drawnCount + 1 < 42 && Price <= creditos + premio)
		{
			sndExtra.Play();
			creditos -= Price;
			SetAcumulado(Price);
			database.IncreaseApostado(Price * variaveis.CurrentGameCoin);
			database.SetCredito(creditos, variaveis.CurrentGameCoin);
			// The raffle manager picks the extra number at the price paid, and it goes into the
			// sequence at drawnCount.
			raffledNumbers[drawnCount] = raffleManager.RaffleExtra(Price);
			if (Price == 0)
			{
				StartCoroutine(HideFreeExtra());
			}
			clone = UnityEngine.Object.Instantiate(animExtra, extraPos[extraI].position, extraPos[extraI].rotation);
			PlaceBall(clone, 0.2805448f);
			clone.tag = "clone";
			yield return new WaitForSeconds(1f);
			clone.SetActive(value: false);
			bolao.GetComponent<myPathSilver>().setCor(raffledNumbers[drawnCount]);
			clone = UnityEngine.Object.Instantiate(bola, extraPos[extraI].position, extraPos[extraI].rotation);
			PlaceBall(clone, 0.220417f);
			clone.GetComponent<myPathSilver>().setCor(raffledNumbers[drawnCount]);
			clone.tag = "clone";
			LogJogada.instance.addExtra(extraI, raffledNumbers[drawnCount], Price);
			extrasBought++;
			extraI++;
			// Extras are checked on all four cards, active or not, unlike the base draw.
			card1.check(raffledNumbers[drawnCount]);
			card2.check(raffledNumbers[drawnCount]);
			card3.check(raffledNumbers[drawnCount]);
			card4.check(raffledNumbers[drawnCount]);
			drawnCount++;
			StartCoroutine(CheckResults());
		}
		// With 33 base balls and 8 extras, drawnCount reaches 41 and the offer closes.
		if (drawnCount == 41)
		{
			extraOffered = false;
			pnExtra.SetActive(extraOffered);
			txtPremio.text = Idioma.Get("PressPlayA");
			txtTurbo.text = Idioma.Get("Turbo");
			txtJoga.text = Idioma.Get("Play");
			UnlockButtons();
		}
		yield return new WaitForSeconds(0.5f);
		buyingExtra = false;
		SyncCards();
	}

	/// <summary>
	/// freeExtraIndex minus 33 is the extraGratis slot RollFreeExtra lit; for example, 35 hides
	/// slot 2.
	/// </summary>
	private IEnumerator HideFreeExtra()
	{
		freeExtraActive = false;
		yield return new WaitForSeconds(0.3f);
		extraGratis[freeExtraIndex - 33].SetActive(value: false);
	}

	private void UpdateExtraPrice()
	{
		if (extraOffered)
		{
			txtExtraPrice.text = ComputeExtraPrice();
		}
		else
		{
			txtExtraPrice.text = string.Empty;
		}
	}

	/// <summary>
	/// The extra is free when the free slot matches the next ball. Otherwise the price is the sum
	/// of the cards' valorExtra times aposta, and never less than aposta. Example: 3+0+5+0 with
	/// aposta 2 gives 16, and all zeros give 2.
	/// </summary>
	private string ComputeExtraPrice()
	{
		if (freeExtraActive && freeExtraIndex == drawnCount)
		{
			Price = 0;
			jxz.SetActive(value: true);
			return "0";
		}
		jxz.SetActive(value: false);
		int num = card1.valorExtra() + card2.valorExtra() + card3.valorExtra() + card4.valorExtra();
		num *= aposta;
		if (num <= 0)
		{
			num = aposta;
		}
		Price = num;
		return num.ToString(string.Empty);
	}

	/// <summary>
	/// A roll from 1 to 9 above 5, which happens in 4 of 9 cases, makes one of the first seven
	/// extras free. For example, slot 2 sets freeExtraIndex 35.
	/// </summary>
	private void RollFreeExtra()
	{
		if (UnityEngine.Random.Range(1, 10) > 5)
		{
			int num = UnityEngine.Random.Range(0, 7);
			extraGratis[num].SetActive(value: true);
			freeExtraActive = true;
			freeExtraIndex = 33 + num;
		}
	}

	/// <summary>
	/// Adds up the cards' prizes and saves the total as the waiting prize. When a card can still
	/// win with an extra and the base draw has just ended, it shrinks the big ball, may grant a
	/// free extra and opens the offer, turning play into cancel and turbo into extra. If no card
	/// can still win, the offer closes.
	/// </summary>
	private IEnumerator CheckResults()
	{
		int total = card1.Ganho(aposta) + card2.Ganho(aposta) + card3.Ganho(aposta) + card4.Ganho(aposta);
		SetPremio(total);
		if (premio > 0)
		{
			txtPremio.text = Idioma.Get("Prize") + ": " + premio.ToString(string.Empty);
		}
		if (card1.temExtra() || card2.temExtra() || card3.temExtra() || card4.temExtra())
		{
			// BuyExtra raises ballIndex past 33, so the opening steps run once per round, while
			// later calls keep the offer open.
			if (ballIndex == 33)
			{
				if (!freeExtraActive)
				{
					sndAbreExtra.Play();
					// Thirty steps shrink the big ball from x 0.806 to about 0.506. Reset restores
					// the scale.
					for (int i = 0; i < 30; i++)
					{
						Vector3 scale = bolao.transform.localScale;
						scale.x -= 0.01f;
						scale.y -= 0.011f;
						bolao.transform.localScale = scale;
						yield return new WaitForSeconds(0.01f);
					}
					extraPending = true;
					RollFreeExtra();
				}
				extraOffered = true;
				pnExtra.SetActive(extraOffered);
				LockButtons();
				txtTurbo.text = Idioma.Get("Extra");
				txtJoga.text = Idioma.Get("Cancel");
				btnJoga.GetComponent<Button>().interactable = true;
				btnTurbo.GetComponent<Button>().interactable = true;
				if (freeExtraActive && freeExtraIndex == drawnCount)
				{
					jxz.SetActive(value: true);
				}
				else
				{
					jxz.SetActive(value: false);
				}
			}
		}
		else
		{
			extraOffered = false;
			pnExtra.SetActive(extraOffered);
			if (premio == 0)
			{
				txtPremio.text = Idioma.Get("PressPlayA");
				UnlockButtons();
			}
		}
		ligaExtra.SetActive(extraOffered);
	}

	/// <summary>
	/// Puts the ball under the game transform and gives it an even scale n.
	/// </summary>
	private void PlaceBall(GameObject ball, float n)
	{
		ball.transform.SetParent(game);
		ball.transform.localScale = Vector3.one * n;
	}

	/// <summary>
	/// Deals cards. After a shuffle and a short wait, the first 60 numbers of the pool go to the
	/// cards in blocks of 15, so no number is on two cards. Each card is sorted before its cells
	/// are set, then all four go to the raffle manager.
	/// </summary>
	private IEnumerator NewCards()
	{
		int[] pool = new int[90];
		card1Numbers = new int[15];
		card2Numbers = new int[15];
		card3Numbers = new int[15];
		card4Numbers = new int[15];
		shuffle(numberPool);
		yield return new WaitForSeconds(0.05f);
		for (int i = 0; i < 90; i++)
		{
			pool[i] = numberPool[i];
		}
		for (int j = 0; j < 15; j++)
		{
			card1Numbers[j] = pool[j];
			card2Numbers[j] = pool[j + 15];
			card3Numbers[j] = pool[j + 30];
			card4Numbers[j] = pool[j + 45];
			raffledNumbers[j] = pool[j];
			raffledNumbers[j + 15] = pool[j + 15];
			raffledNumbers[j + 30] = pool[j + 30];
			raffledNumbers[j + 45] = pool[j + 45];
		}
		shuffle(raffledNumbers);
		card1Numbers = card1Numbers.OrderBy(n => n).ToArray();
		card2Numbers = card2Numbers.OrderBy(n => n).ToArray();
		card3Numbers = card3Numbers.OrderBy(n => n).ToArray();
		card4Numbers = card4Numbers.OrderBy(n => n).ToArray();
		for (int k = 0; k < 15; k++)
		{
			card1.setNum(k, card1Numbers[k]);
			card2.setNum(k, card2Numbers[k]);
			card3.setNum(k, card3Numbers[k]);
			card4.setNum(k, card4Numbers[k]);
		}
		card1.Reset();
		card2.Reset();
		card3.Reset();
		card4.Reset();
		cards.Clear();
		cards.Add(ToList(card1Numbers));
		cards.Add(ToList(card2Numbers));
		cards.Add(ToList(card3Numbers));
		cards.Add(ToList(card4Numbers));
		raffleManager.SetCards(cards);
		cardsReady = true;
	}

	private List<int> ToList(int[] input)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < input.Length; i++)
		{
			list.Add(input[i]);
		}
		return list;
	}

	/// <summary>
	/// In-place shuffle. Each position swaps with a random index from itself to the end, because
	/// the int Range excludes the upper bound.
	/// </summary>
	private void shuffle(int[] shuffled)
	{
		for (int i = 0; i < shuffled.Length; i++)
		{
			int num = shuffled[i];
			int num2 = UnityEngine.Random.Range(i, shuffled.Length);
			shuffled[i] = shuffled[num2];
			shuffled[num2] = num;
		}
	}

	/// <summary>
	/// StartCoroutine runs PayPrize up to its 1.5 s wait, so any prize is already credited and
	/// cleared when showMenu checks premio.
	/// </summary>
	private void btMenu()
	{
		if (cardsReady)
		{
			StartCoroutine(PayPrize());
			raffleManager.FinishGame();
			if (raffleManager.BingoForcado)
			{
				raffleManager.PararDeForcarBingo();
				TravaBonus.RearmarAcumulado(database, GlobalDatabase.Instance.DeviceID);
			}
			showMenu();
		}
	}

	/// <summary>
	/// Any unfinished round state is cleared first; new cards are dealt only when no round, extra
	/// offer or auto-play is in progress.
	/// </summary>
	private void btTroca()
	{
		server.resetActivity();
		if (cardsReady)
		{
			if (!roundCleared)
			{
				Reset();
			}
			if (!roundActive && !extraOffered && !autoPlay)
			{
				StartCoroutine(NewCards());
			}
		}
	}

	private void btAposta()
	{
		server.resetActivity();
		if (cardsReady)
		{
			if (!roundCleared)
			{
				Reset();
			}
			if (!roundActive && !extraOffered && !autoPlay)
			{
				Aposta();
			}
		}
	}

	public void btTurbo()
	{
		server.resetActivity();
		if (cardsReady)
		{
			cliques = 0;
			TurboPlay();
		}
	}

	/// <summary>
	/// With an extra on offer, buys it, and buyingExtra blocks a second buy until BuyExtra ends.
	/// Otherwise it starts a turbo round from a cleared table or sends a finished round to Joga.
	/// </summary>
	private void TurboPlay()
	{
		if (buyingExtra || anular)
		{
			return;
		}
		if (extraOffered && !buyingExtra)
		{
			buyingExtra = true;
			StartCoroutine(BuyExtra());
		}
		else if (!autoPlay && !extraOffered)
		{
			txtJoga.text = Idioma.Get("Play");
			txtTurbo.text = Idioma.Get("Turbo");
			if (!roundActive && roundCleared)
			{
				turbo = true;
				Joga();
			}
			else if (roundActive && !roundCleared)
			{
				Joga();
			}
		}
	}

	/// <summary>
	/// Called every 0.9 s while auto-play runs; it blinks the auto label, and each call starts an
	/// atraso that acts 4 s later.
	/// </summary>
	private void jogaAuto()
	{
		if (txtAuto.text == string.Empty)
		{
			txtAuto.text = Idioma.Get("PlayAuto");
		}
		else
		{
			txtAuto.text = string.Empty;
		}
		if (autoPlay)
		{
			turbo = false;
			StartCoroutine(atraso());
		}
	}

	/// <summary>
	/// Buys another extra while the AutoSet target has not been reached, or otherwise presses play.
	/// </summary>
	private IEnumerator atraso()
	{
		yield return new WaitForSeconds(4f);
		print(extrasToBuy + " " + extraOffered + " " + extrasBought);
		if (autoPlay)
		{
			turbo = false;
			if (extrasToBuy > 0 && extraOffered && extrasBought < extrasToBuy)
			{
				btTurbo();
			}
			else
			{
				btJoga();
			}
		}
	}

	private void btAuto()
	{
		dAuto();
	}

	/// <summary>
	/// Turns auto-play off when it is on. Otherwise it opens AutoSet, re-subscribing its onSet
	/// handler so that it is registered only once.
	/// </summary>
	public void dAuto()
	{
		server.resetActivity();
		if (sPgt)
		{
			return;
		}
		if (autoPlay)
		{
			autoPlay = false;
			pnAuto.SetActive(autoPlay);
			CancelInvoke("jogaAuto");
			txtAuto.text = Idioma.Get("PlayAuto");
			return;
		}
		autoSet.GetComponent<AutoSet>().onSet -= OnAutoSet;
		autoSet.GetComponent<AutoSet>().onSet += OnAutoSet;
		autoSet.SetActive(value: true);
		extrasToBuy = 0;
	}

	/// <summary>
	/// A negative value means the setup was cancelled. Zero or more is the number of extras to buy
	/// per round, and auto ticks then start at once.
	/// </summary>
	private void OnAutoSet(int i)
	{
		if (i > -1)
		{
			extrasToBuy = i;
			InvokeRepeating("jogaAuto", 0f, 0.9f);
			autoPlay = true;
			pnAuto.SetActive(autoPlay);
			Debug.Log("Comprar: " + extrasToBuy);
			extrasBought = 0;
		}
	}

	public void btJoga()
	{
		server.resetActivity();
		if (cardsReady && !sPgt)
		{
			if (!sPgt)
			{
				cliques = 0;
				Joga();
				txtJoga.text = Idioma.Get("Play");
				txtTurbo.text = Idioma.Get("Turbo");
			}
		}
	}

	public void playPainel()
	{
		AudioSource component = GameObject.Find("sndPainel").GetComponent<AudioSource>();
		AudioSource.PlayClipAtPoint(component.GetComponent<AudioSource>().clip, new Vector3(0f, 0f, 0f));
	}

	private void OnSetCredits(DatabaseHandler.OnSetCreditsEvent a)
	{
		creditos = a.Value;
	}

	private void ClearPremio()
	{
		premio = 0;
		SavePremio();
	}

	public void SetPremio(int valor)
	{
		premio = valor;
		SavePremio();
	}

	/// <summary>
	/// Stores the prize in PlayerPrefs and saves right away, so a waiting prize survives a restart.
	/// </summary>
	private void SavePremio()
	{
		PlayerPrefs.SetInt("premio", premio);
		PrefsDisco.SalvarPremioPendente();
		PlayerPrefs.Save();
	}
}
