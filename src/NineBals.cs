/*
 * Runs a four-card bingo round on a credit machine. The player picks cards and a bet, and Joga
 * takes the stake and starts jogar, which draws 33 balls from raffleManager and marks them on the
 * cartelaNine cards. fimSorteio then totals the prize and may offer extra balls, and pagamento or
 * fastPay moves the prize into credits. Each frame, Update polls the keys, refreshes the price
 * display and starts onServer, which asks the server for deposited value or a remote cash-out
 * code. Shared flags such as Jogou, pagando, dbdone, temExtra, anular and sPgt decide which
 * buttons, keys and coroutines may act at any moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System.Globalization;
using BestHTTP;
using Leguar.TotalJSON;

public class NineBals : MonoBehaviour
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
	/// atualizaAposta multiplies entries 1 and 2 by aposta for the two upper prize labels; the
	/// lowest label uses a literal 4 rather than entry 0.
	/// </summary>
	public int[] premios = new int[3] { 4, 100, 1000 };
	/// <summary>
	/// Each sortedN array holds one card's 15 numbers; shuffleAll fills them and sorts them
	/// ascending before handing them to the card scripts and raffleManager.
	/// </summary>
	public int[] sorted = new int[15];
	public int[] sorted2 = new int[15];
	public int[] sorted3 = new int[15];
	public int[] sorted4 = new int[15];
	public int curAposta = 1;

	public Button[] btnsMenus;
	
	private bool hasSend;
	private bool pgtV;
	private bool enviandoPgt;
	
	private bool closed;
	private bool enlock;
	private bool sorteando;
	private bool consultandoServidor;
	public bool Jogou;
	public bool modoAuto;
	/// <summary>
	/// Counts calls to showPass; the third call shows the password field and resets it to zero.
	/// </summary>
	private int onlyOnce;
	private int extrasCompradas;
	private bool esKey = false, endKey = false;
  private int clu;

	/// <summary>
	/// shuffleAll fills this with the 60 card numbers, but jogar replaces it with the StartRaffle
	/// sequence, and comprarBola writes extra balls at index curBall.
	/// </summary>
	public int[] bolas = new int[60];
	public Text[] txtcAposta;
	public int[] numCartela = new int[60];
	/// <summary>
	/// Pool of 1 to 90, reshuffled by Reset and shuffleAll; its first 60 entries become the cards,
	/// so no number appears on two cards.
	/// </summary>
	public int[] numeros = new int[90];
	
	public GameObject jwi;
  public GameObject clone;
  public GameObject bola;
	public GameObject bola2;
	public GameObject bola3;
  public GameObject bolasFrame;
	public AudioSource sndBola;
	public Text[] txtPremios;
	public AudioSource sndExtra;
	public AudioSource sndAbreExtra;

	private bool dbdone;
	
	public double acumMin;
	
	public Database dbase;
	public double acupor, eFix;
	/// <summary>
	/// Countdown used by poeCredito and preFix to batch credit entries; it is reset to 33 on every
	/// new entry.
	/// </summary>
	public int waiter;
	public bool cart1a, cart2a, cart3a, cart4a;
	public Animator cor;
	public bool abrindo, anular;
	/// <summary>
	/// aposta is the per-card bet (1 to 10, cycled by Aposta) and cartelas the number of active
	/// cards (1 to 4); their product is the round price.
	/// </summary>
	public int aposta = 1, cartelas = 4;
	
	public GameObject Cartela1, Cartela2, Cartela3, Cartela4;
	public GameObject e_painel;
	
	public bool firstExtra;
	public cartelaNine cart_script1, cart_script2, cart_script3, cart_script4;
	public int curBall;
	public bool painel_aberto = false;
	public bool limpo;
	/// <summary>
	/// Alternates between 0 and 1 after each ball so sendBola switches between two ball prefabs.
	/// </summary>
	public int vez = 0;
	public GameObject divider;

	public float pnx;
	
	public List<List<int>> cards = new List<List<int>>();
	
	public bool pagando;
	public GameObject bar;
	
    public int ValorAposta;
    public int premio;
    public GameObject portaAcumulado;
    public GameObject fundo1, fundo2, fundo3, fundo4;
	public Text txtAposta, txtPremio, txtCredito, txtValor;
	public bool temExtra;
    public Text txtAcumulado;
    public int creditos, centavos;
    
	public GameObject[] extraGratis;
	public bool temGratis;
	public int GratisPos;
	public int Price;
	public GameObject bolao;
	public bool turbo = false;
	public Text txtJoga, txtTurbo, txtAuto;
	/// <summary>
	/// Balls shown in the current round, extras included; 30, 33 and 36 trigger the bar, the extra
	/// offer and the panel slide.
	/// </summary>
	public int sorteadas;
	public Transform[] extraPos;
	/// <summary>
	/// Zero while extras fall with the normal physics; from the fourth extra it counts up and picks
	/// the extraPos slot where the ball is placed.
	/// </summary>
	public int extraI;
	public RaffleManager raffleManager;

	public GameObject btnJoga, btnTurbo, btnAposta, btnTroca, btnAuto, btnMenu, pgtScreen;
	public Text pgtCredito, pgtDinheiro;
	public bool sPgt;
	private ServerGame server;
	/// <summary>
	/// Clicks on the payment area; pagamentoClick opens cash-out on the third, and play buttons
	/// reset it.
	/// </summary>
	public int cliques;
	public string pais;
	public CultureInfo ci = CultureInfo.CreateSpecificCulture("PT-BR");
	public bool comprou = false;
	private bool cartelasProntas = false;
	/// <summary>
	/// Enables or disables every menu button together; travaBotoes and liberaBotoes call it.
	/// </summary>
	private void habilitaMenus(bool a) {
		foreach (Button s in btnsMenus) {
			s.enabled = a;
		}
	}
	public void showPass()
	{
		// Every third call clears the password field and shows it.
		onlyOnce++;
		if (onlyOnce > 2)
		{
			pgPass.text = String.Empty;
			pgPass.gameObject.SetActive(true);
			onlyOnce = 0;
		}
	}
	
	public void pagamentoManual()
	{
		// Acts only while the payment screen is open and the typed text equals the stored pgtPass
		// preference, or the built-in default when none is stored. RetirarPagamento then takes its
		// second branch and completes the cash-out.
		if (sPgt && pgPass.text == PlayerPrefs.GetString("pgtPass", "1234"))
		{
			GlobalDatabase.MarcaOrigemSaida("senha");
			pgPass.text = String.Empty;
			pgPass.gameObject.SetActive(false);
			onlyOnce = 0;
			RetirarPagamento();
		}
	}
	
	/// <summary>
	/// Cash-out handshake with the server. tipo 0 asks for the debit and sets pgtV only on success
	/// 1 with msg "Descreditado". tipo 1 confirms; it retries immediately, with no limit or delay,
	/// until it gets "Cobrado" or the response is null or not JSON.
	/// </summary>
	IEnumerator sendRetiro(int todo)
	{
		print("sendcobrar " + todo);
		
		// Set here and cleared at the end or on a bad reply; pagamentoClick refuses to start while
		// it is true.
		enviandoPgt = true;
		if (todo == 0) pgtV = false;
		
		// The request carries the device ID and the step number; the reply must be JSON with
		// success and msg fields.
		string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID.ToString() + "&tipo=" + todo;		
		var request = new HTTPRequest(new Uri(url));
		yield return request.Send();
		
		if (request.Response != null)
		{
			// ParseString throws on a body that is not JSON; such a body is treated like a missing
			// response.
			JSON j = null;
			try { j = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
			if (j == null)
			{
				pgtV = false;
				enviandoPgt = false;
				yield break;
			}
			
			if (todo == 0)
			{
				if (j.ContainsKey("success"))
				{
					if (j.GetInt("success") == 1 && j.GetString("msg") == "Descreditado") pgtV = true;
					else pgtV = false;
				}
				else pgtV = false;
			}
			else if (j.ContainsKey("success"))
			{
				if (j.GetInt("success") == 1 && j.GetString("msg") == "Cobrado") pgtV = false;
				else StartCoroutine(sendRetiro(todo));
			}
			else StartCoroutine(sendRetiro(todo));
		}
		else pgtV = false;
		
		enviandoPgt = false;
	}

    /// <summary>
    /// Runs as a coroutine so that it can wait before dealing the cards. OnPay is removed before
    /// being added, so a reloaded scene keeps a single subscription.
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
		raffleManager = new NineBallsRaffleManager();

		// An unknown or empty country keeps the culture set in the field initializer.
		// valorFormatado later overwrites ci from the currency setting on each call.
		pais = PlayerPrefs.GetString("Country", String.Empty);
		if (pais == "Brazil")
		ci = CultureInfo.CreateSpecificCulture("pt-BR");
		else if (pais == "Portugal")
		ci = CultureInfo.CreateSpecificCulture("pt-PT");
		else if (pais == "Spain")
		ci = CultureInfo.CreateSpecificCulture("es-ES");
		else if (pais == "France")
		ci = CultureInfo.CreateSpecificCulture("fr-FR");
		else if (pais == "England")
		ci = CultureInfo.CreateSpecificCulture("en-GB");
		else if (pais == "Germany")
		ci = CultureInfo.CreateSpecificCulture("de-DE");
		
		variaveis.path = Application.persistentDataPath + "/entrada.xml";
		variaveis.path2 = Application.persistentDataPath + "/saidas.xml";
		// Lets Joga start a round; jogar clears it while balls are drawn and restores it at the
		// end.
		dbdone = true;
		
		dbase = new Database("hallo");
		GetDbValues();
		cart_script1 = Cartela1.GetComponent<cartelaNine>();
		cart_script2 = Cartela2.GetComponent<cartelaNine>();
		cart_script3 = Cartela3.GetComponent<cartelaNine>();
		cart_script4 = Cartela4.GetComponent<cartelaNine>();
		cart1a = true;
		cart2a = true;
		cart3a = true;
		cart4a = true;
		fundo1.SetActive(false);
        fundo2.SetActive(false);
        fundo3.SetActive(false);
		fundo4.SetActive(false);
		bar.SetActive(false);
        // extraGratis must have at least nine entries, one for each possible extra-ball position
        // 33 to 41.
        for (int i = 0; i < 9; i++)
        {
			extraGratis[i].SetActive(false);
		}
		atualizaAposta();
		// shuffleAll runs up to its own 0.05 s wait and then returns here; cartelasProntas stays
		// false until it finishes, and every button handler checks that flag.
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(shuffleAll());
		
		// These arrays are rebuilt while shuffleAll is paused. The Reset call below shuffles the
		// new numeros, and shuffleAll then copies its first 60 entries once it resumes, so the
		// first cards come from this array.
		bolas = new int[60];
		numeros = new int[90];
		
		for (int i = 0; i < 90; i++)
		{
			numeros[i] = (i + 1);
		}
		
		// The closed x position of the extra panel; abre slides the panel right and Reset moves it
		// back to this value.
		pnx = e_painel.transform.localPosition.x;
		
		// primeiraRodada is still true, so this first Reset sends no round log.
		Reset();
		
		if (txtID != null) txtID.text = "ID: " + server.dispositivo;
		pixButton.SetActive(SystemConfig.Instance.pixEnabled);
	}

	void atualizaAposta()
	{
		// Example: aposta 3 with 4 cards gives ValorAposta 12 and prize labels 3000, 300 and 12.
		ValorAposta = aposta * cartelas;
		
		int v1 = 4 * aposta;
		int v2 = premios[1] * aposta;
		int v3 = premios[2] * aposta;
		
		// The "n0" format's thousands separator is replaced with dots, so a culture that writes
		// 3,000 shows 3.000.
		txtPremios[0].text = v3.ToString("n0").Replace(",", ".");
		txtPremios[1].text = v2.ToString("n0").Replace(",", ".");
		txtPremios[2].text = v1.ToString("n0").Replace(",", ".");
		txtAposta.text = Idioma.Get("Bet");
		txtValor.text = ValorAposta.ToString(String.Empty);
		// The accumulated jackpot is available only with all four cards and a bet of 3 or more;
		// jogar reads raffleManager.AccumulatedActive before it forces a bingo.
		bool esconderAcum = (cartelas != 4 || aposta <= 2);
		// portaAcumulado covers the jackpot area, so it is shown exactly when the jackpot text is
		// hidden.
		portaAcumulado.SetActive(esconderAcum);
		txtAcumulado.gameObject.SetActive(!esconderAcum);
		divider.SetActive(!esconderAcum);
		
		raffleManager.AccumulatedActive = !esconderAcum;
		
		cart_script1.desativaAcumulado(!esconderAcum);
		cart_script2.desativaAcumulado(!esconderAcum);
		cart_script3.desativaAcumulado(!esconderAcum);
		cart_script4.desativaAcumulado(!esconderAcum);

		for (int i = 0; i < txtcAposta.Length; i++)
		{
			txtcAposta[i].text = aposta.ToString();
		}
    }
    void onClick(GameObject clicked)
    {
        // Any card click counts as activity, even when the click is then ignored during a round or
        // in auto mode.
        server.resetActivity();
        if (Jogou || modoAuto) return;

        switch (clicked.name)
		{
			case "cartelaNine1":
				// A card can be removed only while more than one is active, so cartelas never
				// falls below 1; its background (fundoN) takes its place and is clicked to bring
				// the card back.
				if (cartelas > 1)
				{
					fundo1.SetActive(true);
					clicked.SetActive(false);
					cart1a = false;
					cartelas--;
                    atualizaAposta();
				}
				break;
			case "cartelaNine2":
				if (cartelas > 1)
				{
					fundo2.SetActive(true);
					clicked.SetActive(false);
					cart2a = false;
					cartelas--;
                    atualizaAposta();
				}
				break;
			case "cartelaNine3":
				if (cartelas > 1)
				{
					fundo3.SetActive(true);
					clicked.SetActive(false);
					cart3a = false;
					cartelas--;
                    atualizaAposta();
				}
				break;
			case "cartelaNine4":
				if (cartelas > 1)
				{
					clicked.SetActive(false);
					fundo4.SetActive(true);
					cart4a = false;
					cartelas--;
                    atualizaAposta();
				}
				break;
			case "fundo1":
				fundo1.SetActive(false);
                Cartela1.SetActive(true);
				cart1a = true;
				cartelas++;
				break;
			case "fundo2":
				fundo2.SetActive(false);
                Cartela2.SetActive(true);
				cart2a = true;
				cartelas++;
				break;
			case "fundo3":
				fundo3.SetActive(false);
                Cartela3.SetActive(true);
				cart3a = true;
				cartelas++;
				break;
			case "fundo4":
				// Here the clicked object is hidden rather than fundo4 by name; the key handler
				// passes fundo4 itself, so the result is the same.
				clicked.SetActive(false);
                Cartela4.SetActive(true);
				cart4a = true;
				cartelas++;
				break;
		}

        // Recomputes the price after every click, whether or not anything changed.
        atualizaAposta();

    }
	
	/// <summary>
	/// Formats an amount as currency chosen from Configs.Instance.cfgMoeda. Codes 188 and 47
	/// multiply by 10; all others treat the value as cents. Example: 1234 with code 69 becomes
	/// 12.34 in en-US currency.
	/// </summary>
	public string valorFormatado(int value)
	{
		//// 188 paraguai / 69 usa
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
			return ((value * 10f).ToString("C", ci));
		}
		else
		{
			return ((value / 100f).ToString("C", ci));
		}
	}
	
	/// <summary>
	/// Grows the persisted jackpot by a share of each stake. vRep is the stake in database units
	/// (at least 1 per credit). Example: stake 12 with coin 10 gives vRep 120 and adds 1.2 ×
	/// acupor, capped at acum6max. Once the cap is reached, no more is added.
	/// </summary>
	public void SetAcumulado(int value)
    {
        double vRep = (double)value * (double)Mathf.Max(1, variaveis.CurrentGameCoin);
        if (acumMin < dbase.acum6max) acumMin = Math.Min(acumMin + (vRep / 100) * acupor, dbase.acum6max);
        dbase.SetAcumulado(5, acumMin);
        txtAcumulado.text = valorFormatado((int)acumMin);
		raffleManager.AccumulatedReward = (int)acumMin;
        
        // The cards receive the jackpot in game credits, rounded up and then truncated, while the
        // text shows the raw amount formatted as money.
        double vCent = Math.Ceiling(acumMin) / variaveis.CurrentGameCoin;
        cart_script1.setAcumulado((int)vCent);
        cart_script2.setAcumulado((int)vCent);
        cart_script3.setAcumulado((int)vCent);
        cart_script4.setAcumulado((int)vCent);

    }

    public void GetDbValues()
    {
        dbase.GetAdmin();
        // The database holds value units; integer division by the coin size gives whole credits,
        // so 250 with coin 10 becomes 25 and any remainder is not shown.
        creditos = dbase.GetCredito() / variaveis.CurrentGameCoin;
        acumMin = dbase.GetAcumulado(5);
        txtAcumulado.text = valorFormatado((int)acumMin);
        acupor = dbase.acupor;
		raffleManager.AccumulatedReward = (int)acumMin;
    }

    public void SetDbValues()
    {
        dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
    }

	/// <summary>
	/// Detaches both event handlers so the singletons do not call into a destroyed object.
	/// </summary>
	void OnDestroy()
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
	
	/// <summary>
	/// A payment reported by LockCheck reloads credits and the jackpot from the database.
	/// </summary>
	void OnPay()
	{
		GetDbValues();
	}
    
    public void goToPix()
	{
		// The PIX handler is attached only when the PIX screen is opened, removed first so that
		// repeated opens do not stack it.
		if (SystemConfig.Instance.pixEnabled && PixManager.instance != null && PixManager.instance.pixUI != null)
		{
            PixManager.instance.pixUI.SetActive(true);
            PixManager.instance.onPix -= OnPix;
            PixManager.instance.onPix += OnPix;
		}
	}
	
	void OnPix()
	{
		GetDbValues();
		atualizaValor();
	}

	void sendBola(string n)
    {
		// vez picks the prefab; balls 31 and 32 (sorteadas 30 and 31) always use the first prefab,
		// whatever vez is.
		if (vez == 0 || (sorteadas > 29 && sorteadas < 32))
        {
            clone = (GameObject)Instantiate(bola, bola.transform.position, bola.transform.rotation);
        }
        else if (vez == 1)
        {
			clone = (GameObject)Instantiate(bola2, bola2.transform.position, bola2.transform.rotation);
        }
		
		// The ball's animator shows its number through the integer "state", so n must be a numeric
		// string.
		clone.GetComponentInChildren<Animator>().SetInteger("state", int.Parse(n));
		encaixaBola(clone);
		Vector3 pos = clone.transform.position;
		pos.x += .6f;
		clone.transform.position = pos;
		// Normal and early extra balls are frozen in place in the frame; turbo lowers their mass.
		// From the fourth extra on, the ball is placed directly at an extraPos slot instead.
		if (extraI == 0)
		{
			clone.GetComponentInChildren<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
			if (turbo) clone.GetComponentInChildren<Rigidbody2D>().mass = .002f;
		}
		else
		{
			pos = clone.transform.position;
			pos.x = extraPos[extraI - 1].transform.position.x;
			pos.y = extraPos[extraI - 1].transform.position.y;
			clone.transform.position = pos;
		}
		// The tag lets locaProblema find and destroy every spawned ball when the round is reset.
		clone.tag = "clone";
		clone.SetActive(true);

    }

	void encaixaBola(GameObject b)
	{
		b.transform.SetParent(bolasFrame.transform);
		b.transform.localScale = Vector3.one * 0.9f;
	}

  /// <summary>
  /// Closes the previous round and prepares the board without redealing the cards. The result log
  /// is sent only if jogar logged a round (hasSend) and it is not yet closed. pagamento and fastPay
  /// set closed, so each round is logged once.
  /// </summary>
  void Reset()
  {
		extrasCompradas = 0;
		if (!closed && !primeiraRodada)
		{
			double valorp = acumMin / 100;
			if (hasSend)
			{
				FechamentoRodada.Protegido("sendBingoLog", delegate
				{
					LogJogada.instance.sendBingoLog(cart_script1.Ganho(aposta), cart_script2.Ganho(aposta), cart_script3.Ganho(aposta), cart_script4.Ganho(aposta), premio, valorp, creditos+premio);
				});
				closed = true;
				hasSend = false;
			}
		}
		primeiraRodada = false;
		anular = false;
		
		bolao.SetActive(false);
		curBall = 0;
		// Reshuffles the pool for the next shuffleAll; the current cards keep their numbers.
		shuffle(numeros);
		cart_script1.Reset();
		cart_script2.Reset();
		cart_script3.Reset();
		cart_script4.Reset();
		bar.SetActive(false);
		txtPremio.text = Idioma.Get("PressPlayA");
		txtAposta.text = Idioma.Get("Bet");
		temExtra = false;
		pnExtra.SetActive(temExtra);
		temGratis = false;
		atualizaAposta();
		// Moves the extra panel back to its saved closed position if abre had slid it open.
		if (painel_aberto)
		{
			Vector3 pos = e_painel.transform.localPosition;
			pos.x = pnx;
			e_painel.transform.localPosition = pos;
		}
        for (int i = 0; i < 9; i++)
        {
			extraGratis[i].SetActive(false);
		}
		temGratis = false;
		
		locaProblema();
	}
	
	/// <summary>
	/// Clears the spawned balls and the round counters, and reenables Play and Turbo. After this,
	/// Joga sees Jogou false and can start a new round.
	/// </summary>
	void locaProblema()
	{
		GameObject[] obs = GameObject.FindGameObjectsWithTag("clone");
		foreach (GameObject ob in obs)
		{
			Destroy(ob);
		}
		
		Jogou = false;
		btnJoga.GetComponent<Button>().interactable = true;
		btnTurbo.GetComponent<Button>().interactable = true;
		contanine.conta = 0;
		sorteadas = 0;
		vez = 0;
		painel_aberto = false;
		extraI = 0;
		jwi.SetActive(false);
		limpo = true;
	}

    bool primeiraRodada = true;
	
	/// <summary>
	/// Deals 60 distinct numbers from 1 to 90, 15 per card. The unsorted copy goes into bolas, and
	/// the sorted copy goes to the card scripts and raffleManager. btTroca calls it only while no
	/// round or extra offer is active.
	/// </summary>
	private IEnumerator shuffleAll()
	{
		for (int i = 0; i < 15; i++)
        {
			sorted[i] = 0;
            sorted2[i] = 0;
			sorted3[i] = 0;
			sorted4[i] = 0;
		}

		shuffle(numeros);
		
		// The pause splits dealing across frames; callers must wait for cartelasProntas rather
		// than read the cards right away.
		yield return new WaitForSeconds(0.05f);
		
		for (int i = 0; i < 60; i++)
        {
            numCartela[i] = numeros[i];
        }
        for (int i = 0; i < 15; i++)
        {
			sorted[i] = numCartela[i];
            sorted2[i] = numCartela[i + 15];
			sorted3[i] = numCartela[i + 30];
			sorted4[i] = numCartela[i + 45];
			bolas[i] = numCartela[i];
			bolas[i + 15] = numCartela[i + 15];
			bolas[i + 30] = numCartela[i + 30];
			bolas[i + 45] = numCartela[i + 45];
		}
        shuffle(bolas);
        sorted = sorted.OrderBy(x => x).ToArray();
        sorted2 = sorted2.OrderBy(x => x).ToArray();
		sorted3 = sorted3.OrderBy(x => x).ToArray();
		sorted4 = sorted4.OrderBy(x => x).ToArray();

		for (int i = 0; i < 15; i++)
		{
			cart_script1.setNum(i, sorted[i]);
			cart_script2.setNum(i, sorted2[i]);
			cart_script3.setNum(i, sorted3[i]);
			cart_script4.setNum(i, sorted4[i]);
		}
		cart_script1.Reset();
		cart_script2.Reset();
		cart_script3.Reset();
		cart_script4.Reset();
		cards.Clear();
		cards.Add(paraLista(sorted));
		cards.Add(paraLista(sorted2));
		cards.Add(paraLista(sorted3));
		cards.Add(paraLista(sorted4));
		
		// raffleManager receives the card contents so that StartRaffle can pick the round's ball
		// sequence against them.
		raffleManager.SetCards(cards);

        cartelasProntas = true;
	}

	/// <summary>
	/// Fisher–Yates shuffle in place. Unity's integer Random.Range excludes its upper bound, so j
	/// runs from 0 to i; arrays of zero or one element are left unchanged.
	/// </summary>
	private static void shuffle(int[] a)
	{
		for (int i = a.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			int tmp = a[i];
			a[i] = a[j];
			a[j] = tmp;
		}
	}

    /// <summary>
    /// Play button logic; the order of the checks matters. A pending prize is paid before anything
    /// else. A new round starts only with enough credits, no round running, the panel closed and
    /// contanine.conta at zero.
    /// </summary>
    void Joga()
    {
		if (ServerCreditManager.Instance != null && ServerCreditManager.Instance.IsBlocked())
		{
			return;
		}
		
		temExtra = false;
		pnExtra.SetActive(false);
		
		if (!dbdone) return;

		// Closing a finished, unpaid round tells raffleManager the prize; a forced jackpot is then
		// disarmed and rearmed through TravaBonus.
		if (Jogou && !pagando)
        {
            raffleManager.FinishGame(premio);
            if (raffleManager.BingoForcado)
            {
                raffleManager.PararDeForcarBingo();
                TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
            }
        }
        if (premio > 0)
        {
			pagando = true;
			Jogou = true;
			StartCoroutine(pagamento());
			return;
		}
		
		if (pagando) return;

        // Example: a price of 12 with 10 credits skips the round and only resets the board.
        if (ValorAposta <= creditos)
        {
            if (!Jogou && !painel_aberto && contanine.conta == 0)
            {
                Jogou = true;
                bolao.SetActive(true);
                // The stake is taken from credits and saved, added to the database's wagered total
                // in value units, and fed into the jackpot before the draw starts.
                creditos -= ValorAposta;
                dbase.IncreaseApostado(ValorAposta * variaveis.CurrentGameCoin);
                dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
                limpo = false;
                SetAcumulado(ValorAposta);
				StartCoroutine(jogar());
                sorteando = true;
            }
			else if (sorteadas >= 33)
			{
				if (premio > 0)
				{
					StartCoroutine(pagamento());
				}
				else
				{
					Reset();
				}
			}
        }
        else
        {
            Reset();
        }
    }
	
	/// <summary>
	/// Pays the round's prize. If any card won the jackpot, the database jackpot returns to
	/// acum6ini before the prize is credited. Each database step runs through
	/// FechamentoRodada.Protegido under its own name. The 1.5 s wait with anular set blocks extra
	/// purchases until Reset.
	/// </summary>
	private IEnumerator pagamento()
	{
		double valorp = acumMin / 100;
		if (hasSend) {
			FechamentoRodada.Protegido("sendBingoLog", delegate
			{
				LogJogada.instance.sendBingoLog(cart_script1.Ganho(aposta), cart_script2.Ganho(aposta), cart_script3.Ganho(aposta), cart_script4.Ganho(aposta), premio, valorp, creditos+premio);
			});
			closed = true;
			hasSend = false;
		}

		if (premio > 0)
        {
			if (cart_script1.pagouAcumulado || cart_script2.pagouAcumulado || cart_script3.pagouAcumulado || cart_script4.pagouAcumulado)
			{
				FechamentoRodada.Protegido("ResetAcumBingo", delegate { dbase.ResetAcumBingo(); });
				acumMin = dbase.acum6ini;
				FechamentoRodada.Protegido("GetDbValues", delegate { GetDbValues(); });
			}
			creditos += premio;
			dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
			txtPremio.text = Idioma.Get("Paid") + ": " + premio;
			FechamentoRodada.Protegido("IncreasePremiado", delegate
			{
				dbase.IncreasePremiado(premio * variaveis.CurrentGameCoin);
			});
			// SetPremio(0) also persists the zero, so a restart does not pay the same prize again.
			SetPremio(0);
			anular = true;
			yield return new WaitForSeconds(1.5f);
			pagando = false;
			Reset();
			liberaBotoes();
		}

		// With no prize, only the LockCheck payment state is refreshed.
		if (LockCheck.instance != null && LockCheck.instance.sPgt) {
			LockCheck.instance.updatePGS();
		}
	}
	
	/// <summary>
	/// Draws and shows the 33 main balls. s records which cards are active for the round log.
	/// StartRaffle decides the whole sequence up front; the loop only animates it and marks the
	/// cards. It ends in fimSorteio, which sets the prize and extra offer.
	/// </summary>
	IEnumerator jogar()
    {
		int[] s = new int[4];
		if (cart1a) { s[0] = 1; }
		if (cart2a) { s[1] = 1; }
		if (cart3a) { s[2] = 1; }
		if (cart4a) { s[3] = 1; }

		// Destrava seleção 6 = BINGO: o pedido só é atendido quando a aposta atual
		// permite o acumulado; caso contrário continua armado.
		Debug.Log("[destrava] bingo: sorteio iniciado, destrava lido = "
			+ (!ReferenceEquals(dbase, null) ? dbase.GetDestrava().ToString() : "dbase NULO"));
		// Admin release code 6 forces a bingo only when the current bet qualifies for the jackpot;
		// otherwise the request stays armed for a later round.
		if (!ReferenceEquals(dbase, null) && dbase.GetDestrava() == 6 && !raffleManager.BingoForcado)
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

        bolas = raffleManager.StartRaffle(ValorAposta, cartelas).ToArray();
		
		closed = false;
		LogJogada.instance.initBingo(creditos, ValorAposta, s, bolas, sorted, sorted2, sorted3, sorted4, modoAuto, "NineBalls");
		// hasSend marks a round as logged, so Reset, pagamento or fastPay will send its result.
		hasSend = true;
		
		if (cartelas == 4 && aposta > 2)
        {
            cart_script1.desativaAcumulado(true);
            cart_script2.desativaAcumulado(true);
            cart_script3.desativaAcumulado(true);
            cart_script4.desativaAcumulado(true);
        }

        // While false, Joga, R-key cash-out and pagamentoClick ignore input.
        dbdone = false;
		travaBotoes();
		txtPremio.text = Idioma.Get("GoodLuck");
        bolao.SetActive(true);

        vez = 0;
		sorteadas = 0;
		
        yield return new WaitForSeconds(0.01f);

        if (Lotto != null)
        {
            Lotto.IncSeq();
        }

        // Reset sets curBall to 0 before each round, so the loop runs 33 times.
        while (curBall < 33)
        {

			if (sorteadas > 29)
			{
				cart_script1.desativaAcumulado(false);
				cart_script2.desativaAcumulado(false);
				cart_script3.desativaAcumulado(false);
				cart_script4.desativaAcumulado(false);
				yield return new WaitForSeconds(0.1f);
			}
			
			yield return new WaitForFixedUpdate();
			float fimSom = Time.time + 6f;
			// Before each ball, waits while any card is still playing a sound, up to 6 s.
			while ((cart_script1.anySound() || cart_script2.anySound() || cart_script3.anySound() || cart_script4.anySound()) && Time.time < fimSom)
			{
				yield return new WaitForSeconds(0.2f);
			}

            bolao.GetComponentInChildren<Animator>().SetInteger("state", bolas[curBall]);

            // Only active cards are checked; removed cards keep no marks.
            if (cart1a)
            {
				cart_script1.check(bolas[curBall]);
			}
			
			if (cart2a)
            {
				cart_script2.check(bolas[curBall]);
			}
			
			if (cart3a)
            {
				cart_script3.check(bolas[curBall]);
			}
			
			if (cart4a)
            {
				cart_script4.check(bolas[curBall]);
			}

            // After 30 balls the divider bar appears, with shorter pauses in turbo.
            if (sorteadas == 30 && turbo)
            {
				yield return new WaitForSeconds(0.1f);
				bar.SetActive(true);
				yield return new WaitForSeconds(0.1f);
			}
			else if (sorteadas == 30)
			{
				yield return new WaitForSeconds(0.6f);
				bar.SetActive(true);
				yield return new WaitForSeconds(0.6f);
			}
			
			// abre sets abrindo while the panel slides, and the draw waits for it.
			while (abrindo)
            {
				yield return new WaitForSeconds(0.1f);
			}

			sendBola(bolas[curBall].ToString());
			
            if (vez == 0)
            {
                vez = 1;
            }
            else
            {
                vez = 0;
            }
			curBall++;
			if (turbo)
			{
				yield return new WaitForSeconds(0.001f);
			}
			else
			{
				yield return new WaitForSeconds(0.15f);
			}
			sorteadas++;
		}
		
		fimSorteio();

        btnJoga.GetComponent<Button>().interactable = true;
        btnTurbo.GetComponent<Button>().interactable = true;
        yield return new WaitForSeconds(0.5f);
        dbdone = true;
		turbo = false;
		sorteando = false;
    }
	
    /// <summary>
    /// Batches credit entries. Each call adds to eFix and resets the countdown to 33; preFix counts
    /// down one short wait at a time and inserts the whole sum once the countdown reaches zero.
    /// </summary>
    public void poeCredito(int v)
    {
		server.resetActivity();
		eFix += v;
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
	
	public IEnumerator preFix()
    {
        // Each pass waits about a frame and restarts itself through callPrefix, so a new
        // poeCredito entry only refills waiter and does not start a second chain.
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
	
	void Aposta()
    {
        // Cycles the per-card bet 1, 2, … 10 and back to 1.
        if (aposta < 10)
        {
            aposta += 1;
        }
        else
        {
            aposta = 1;
        }
        atualizaAposta();
    }

	void pagamentoClick()
	{
		// Ignored in auto mode, with a pending prize, during a draw or while a cash-out request is
		// in flight.
		if (modoAuto || premio > 0 || !dbdone || enviandoPgt || enlock) return;
		
		cliques++;
		if (cliques >= 3 && !sPgt)
		{
			enlock = true;
			enviandoPgt = true;
			RetirarPagamento();
			// The locks stay set only if the payment screen actually opened, which needs credits
			// above zero.
			if (!sPgt)
			{
				enlock = false;
				enviandoPgt = false;
			}
		}
	}
	
	void cancelarPagamento()
    {
        cliques = 0;
        sPgt = false;
        pgtScreen.SetActive(sPgt);
        enlock = false;
        liberaBotoes();
        btnTurbo.GetComponent<Button>().interactable = true;
	}
	
	/// <summary>
	/// Two-stage cash-out. The first call with credits above zero locks the buttons, shows the
	/// amount and sends step 0. A second call while the screen is open cashes out in the database,
	/// zeroes credits and sends step 1. With zero credits, neither branch runs.
	/// </summary>
	public void RetirarPagamento()
    {
		server.resetActivity();
        if (!sPgt && creditos > 0)
        {
			travaBotoes();
			btnTurbo.GetComponent<Button>().interactable = false;
            sPgt = true;
            pgtScreen.SetActive(sPgt);
            pgtCredito.text = Idioma.Get("Credits") + ": " + creditos.ToString();
            // Credits are converted to money as credits × coin ÷ 100; 25 credits with coin 10
            // shows 2.50 in the ci currency.
            float v = (((float)creditos * variaveis.CurrentGameCoin) / 100f);
			pgtDinheiro.text = v.ToString("C", (IFormatProvider)ci);
            pgtDisp.text = Idioma.Get("Device") + ": " + server.dispositivo;
            StartCoroutine(sendRetiro(0));

        }
        else
        {
            if (sPgt && creditos > 0)
            {
				dbase.CashOut();
                creditos = 0;
                GetDbValues();
                cliques = 0;
                sPgt = false;
                pgtScreen.SetActive(sPgt);
				liberaBotoes();
				btnTurbo.GetComponent<Button>().interactable = true;
				enlock = false;
                StartCoroutine(sendRetiro(1));
			}
		}
	}

    /// <summary>
    /// Runs while LockCheck reports a remote cash-out. It waits for any draw to finish, then stops
    /// auto play, closes an open extra offer and pays a pending prize, checking again every half
    /// second or more. Clearing ie_for_codes at the end lets consultaServidor start it again later.
    /// </summary>
    private IEnumerator casoCobrado()
    {
		while (LockCheck.instance.sPgt)
		{
			while (sorteando) yield return new WaitForEndOfFrame();
			if (modoAuto)
			{
				modoAuto = false;
				pnAuto.SetActive(modoAuto);
				btnAuto.GetComponent<Button>().interactable = false;
				CancelInvoke("jogaAuto");
				CancelInvoke("atraso");
				txtAuto.text = Idioma.Get("PlayAuto");
				yield return new WaitForSeconds(0.5f);
			}
			
			if (temExtra)
			{
				temExtra = false;
				pnExtra.SetActive(temExtra);
				txtAposta.text = Idioma.Get("Bet");
				txtPremio.text = Idioma.Get("PressPlayA");
				txtTurbo.text = Idioma.Get("Turbo");
				txtJoga.text = Idioma.Get("PlayLabel");
				yield return new WaitForSeconds(0.5f);
			}
			if (premio > 0)
			{
				fastPay();
				yield return new WaitForSeconds(0.5f);
			}
			yield return new WaitForSeconds(0.5f);
		}

        liberaBotoes();
        Reset();
        ie_for_codes = null;
    }
    /// <summary>
    /// Same payout as pagamento, but without the wait and without Reset; casoCobrado calls Reset
    /// when the cash-out ends.
    /// </summary>
    private void fastPay()
	{
		double valorp = acumMin / 100;
		if (hasSend)
		{
			FechamentoRodada.Protegido("sendBingoLog", delegate
			{
				LogJogada.instance.sendBingoLog(cart_script1.Ganho(aposta), cart_script2.Ganho(aposta), cart_script3.Ganho(aposta), cart_script4.Ganho(aposta), premio, valorp, creditos+premio);
			});
			closed = true;
			hasSend = false;
		}	
		
		if (premio > 0)
        {
			if (cart_script1.pagouAcumulado || cart_script2.pagouAcumulado || cart_script3.pagouAcumulado || cart_script4.pagouAcumulado)
			{
				FechamentoRodada.Protegido("ResetAcumBingo", delegate { dbase.ResetAcumBingo(); });
				acumMin = dbase.acum6ini;
				FechamentoRodada.Protegido("GetDbValues", delegate { GetDbValues(); });
			}
			creditos += premio;
			dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
			txtPremio.text = Idioma.Get("Paid") + ": " + premio;
			FechamentoRodada.Protegido("IncreasePremiado", delegate
			{
				dbase.IncreasePremiado(premio * variaveis.CurrentGameCoin);
			});
			zeraPremio();
			anular = true;
			pagando = false;
			LockCheck.instance.updatePGS();
		}
	}

    /// <summary>
    /// Handle of the running casoCobrado; null means none is running, and both start points check
    /// it.
    /// </summary>
    private Coroutine ie_for_codes;
    /// <summary>
    /// Update starts this every frame; the flag makes all but the first concurrent call return at
    /// once, and finally clears it when the query ends.
    /// </summary>
    public IEnumerator onServer()    //Somar Creditos depositados na maquina
    {
		if (consultandoServidor) yield break;
		consultandoServidor = true;
		try
		{
			yield return StartCoroutine(consultaServidor());
		}
		finally
		{
			consultandoServidor = false;
		}
	}

    private IEnumerator consultaServidor()
    {
		yield return new WaitForSeconds(0.1f);
		
		if (LockCheck.instance != null && LockCheck.instance.sPgt && ie_for_codes == null)
		{
			ie_for_codes = StartCoroutine(casoCobrado());
		}
		
		yield return new WaitForSeconds(0.4f);

	    // A positive value is money deposited on the server; -7 is a remote cash-out request.
	    int codes_value = (int)server.getValor();
		if (codes_value > 0)
		{
			// Example: a value of 5, a cents factor of 100 and coin 10 insert 500 units and add 50
			// credits; the server value is then reset so it is counted once.
			codes_value *= dbase.GetCentavosBingo();

			creditos += (codes_value / variaveis.CurrentGameCoin);
			dbase.InsertCreditsFromExternal(codes_value, 2);

			server.resetValor();
		}
		else if (codes_value == -7)
		{
			GlobalDatabase.MarcaOrigemSaida("site");
			helpScr.SetActive(false);
			// A remote cash-out is honoured only outside auto mode, with no pending prize and no
			// draw running; otherwise casoCobrado is started to clear those states first.
			if (!modoAuto && premio <= 0 && dbdone && !LockCheck.instance.sPgt)
			{
				server.resetValor();
				RetirarPagamento();
			}
			else if (!modoAuto && premio <= 0 && dbdone && LockCheck.instance.sPgt)
			{
				server.resetValor();
				dbase.CashOut();
				creditos = 0;
				GetDbValues();
				cliques = 0;
				sPgt = false;
				pgtScreen.SetActive(sPgt);
				liberaBotoes();
				btnTurbo.GetComponent<Button>().interactable = true;
			}
			else if (LockCheck.instance != null && LockCheck.instance.sPgt && ie_for_codes == null)
			{
				ie_for_codes = StartCoroutine(casoCobrado());
			}
		}
	}
		
    /// <summary>
    /// Per frame: keys first, then the price display, then a server poll (guarded against overlap),
    /// then the credit label.
    /// </summary>
    void Update()
    {
		verificaTeclas();
		
		atualizaValor();
		
		StartCoroutine(onServer());
		
		txtCredito.text = Idioma.Get("Credit") + " " + creditos.ToString(String.Empty);
	}

    /// <summary>
    /// Slides the extra panel 12 steps of 0.1, which is 1.2 units right. abrindo makes jogar wait,
    /// and painel_aberto stops a second slide.
    /// </summary>
    IEnumerator abre()
    {
        int h = 0;
        if (!painel_aberto)
        {
			sndAbreExtra.Play();
			abrindo = true;
			playPainel();
			while (h < 12)
			{
				Vector3 pos = e_painel.transform.localPosition;
				pos.x += 0.1f;
				e_painel.transform.localPosition = pos;
				yield return new WaitForSeconds(0.01f);
				h++;
			}
			painel_aberto = true;
			abrindo = false;
		}
	}

    /// <summary>
    /// Clears card 1 and animates one or more fixed number patterns on it, picked at random.
    /// </summary>
    void verificaZerados()
    {
        cart_script1.Reset();
        switch (UnityEngine.Random.Range(1, 7))
        {
            case 1:
                StartCoroutine(primeiro());
                break;
            case 2:
                StartCoroutine(segundo());
                break;
            case 3:
                StartCoroutine(terceiro());
                break;
            case 4:
                StartCoroutine(primeiro());
                StartCoroutine(segundo());
                StartCoroutine(terceiro());
                break;
            case 5:
                StartCoroutine(segundo());
                StartCoroutine(terceiro());
                break;
            case 6:
                StartCoroutine(primeiro());
                StartCoroutine(terceiro());
                break;
            case 7:
                StartCoroutine(primeiro());
                StartCoroutine(segundo());
                break;
        }
    }

    /// <summary>
    /// Marks five fixed numbers on card 1 at intervals of about two thirds of a second.
    /// </summary>
    IEnumerator primeiro()
    {
        cart_script1.check(1);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(2);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(3);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(4);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(5);
    }

    IEnumerator segundo()
    {
        cart_script1.check(1);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(9);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(10);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(14);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(15);
    }
    IEnumerator terceiro()
    {
        cart_script1.check(5);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(6);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(12);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(13);
        yield return new WaitForSeconds(0.667f);
        cart_script1.check(15);
    }

	/// <summary>
	/// Buys one extra ball. It needs an open offer, curBall + 1 below 43 (so the last extra lands
	/// at index 41) and a price covered by credits plus the pending prize. The ball comes from
	/// raffleManager, and its price is charged, logged and added to the jackpot like a stake.
	/// </summary>
	IEnumerator comprarBola()
	{
		// Set after a payout, so a buy queued during payment does nothing.
		if (anular) yield break;
		precoExtra();
		vez = 1;
		sndExtra.Play();
		if (temExtra && curBall + 1 < 43 && Price <= creditos + premio)
		{
			sorteadas++;
			bolas[curBall] = raffleManager.RaffleExtra(Price);
			bolao.GetComponentInChildren<Animator>().SetInteger("state", bolas[curBall]);
			creditos -= Price;
			dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
			SetAcumulado(Price);
			dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
			vez = 1;
			LogJogada.instance.addExtra(extraI, bolas[curBall], Price);
			// The first three extras keep extraI at 0; from sorteadas 37 on, each extra goes to
			// the next extraPos slot.
			if (sorteadas > 36) extraI++;
			else extraI = 0;
			sendBola(bolas[curBall].ToString());
			cart_script1.check(bolas[curBall]);
			cart_script2.check(bolas[curBall]);
			cart_script3.check(bolas[curBall]);
			cart_script4.check(bolas[curBall]);
			if (Price == 0)
			{
				StartCoroutine(escondeGratis());
			}
			extrasCompradas++;
			curBall++;
			// Recomputes the prize and extra offer with the new ball included.
			fimSorteio();
		}
		// At 42 balls no further extra is possible, so the offer is closed and the buttons freed.
		if (curBall == 42)
		{
			temExtra = false;
			pnExtra.SetActive(temExtra);
			txtAposta.text = Idioma.Get("Bet");
			txtPremio.text = Idioma.Get("PressPlayA");
			txtTurbo.text = Idioma.Get("Turbo");
			txtJoga.text = Idioma.Get("PlayLabel");
			liberaBotoes();
		}
		yield return new WaitForSeconds(0.5f);
		// comprou blocks mtTurbo for half a second after each buy so one press buys one ball.
		comprou = false;
	}

	IEnumerator escondeGratis()
	{
		temGratis = false;
		yield return new WaitForSeconds(0.3f);
		// GratisPos lies from 33 to 40, so the marker index is 0 to 7.
		extraGratis[GratisPos - 33].SetActive(false);
	}

	void atualizaValor()
	{
		if (temExtra)
		{
			txtValor.text = precoExtra();
		}
		else
		{
			txtValor.text = ValorAposta.ToString(String.Empty);
		}
	}

	string precoExtra()
	{
		// The next extra is free when the free marker sits at the current ball index.
		if (temGratis && GratisPos == curBall)
		{
			Price = 0;
			jwi.SetActive(true);
			return "0";
		}
		jwi.SetActive(false);
		// Otherwise the price is the cards' extra values summed and multiplied by the bet, with
		// the bet as a floor. Example: a sum of 3 with bet 2 costs 6; a sum of 0 costs 2.
		int valor = cart_script1.valorExtra() + cart_script2.valorExtra() + cart_script3.valorExtra() + cart_script4.valorExtra();
		valor *= aposta;
		if (valor <= 0)
		{
			valor = aposta;
		}
		Price = valor;
		return valor.ToString(String.Empty);
	}

	void sorteiaGratis()
	{
		// Half of the offers get a free extra at a random position from 33 to 40.
		temGratis = Random.value < 0.5f;
		if (temGratis)
		{
			GratisPos = Random.Range(33, 41);
			extraGratis[GratisPos - 33].SetActive(true);
		}
	}

	/// <summary>
	/// Runs after the 33 main balls and after each extra. It sets and persists the prize from all
	/// four cards. The extra offer is opened only when sorteadas is 33, the first call; later calls
	/// leave temExtra as it is unless no card still offers an extra.
	/// </summary>
	void fimSorteio()
	{
		int ganho = cart_script1.Ganho(aposta) + cart_script2.Ganho(aposta) + cart_script3.Ganho(aposta) + cart_script4.Ganho(aposta);
		SetPremio(ganho);
		if (premio > 0)
		{
			txtPremio.text = Idioma.Get("Prize") + ": " + premio.ToString(String.Empty);
		}
		if (cart_script1.temExtra() || cart_script2.temExtra() || cart_script3.temExtra() || cart_script4.temExtra())
		{
			if (sorteadas == 33)
			{
				if (!temGratis && sorteadas == 33)
				{
					sorteiaGratis();
				}
				temExtra = true;
				pnExtra.SetActive(temExtra);
				travaBotoes();
				txtTurbo.text = Idioma.Get("Extra");
				txtJoga.text = Idioma.Get("Cancel");
				btnJoga.GetComponent<Button>().interactable = true;
				btnTurbo.GetComponent<Button>().interactable = true;
				if (temGratis && GratisPos == curBall)
				{
					jwi.SetActive(true);
				}
				else
				{
					jwi.SetActive(false);
				}
				txtAposta.text = Idioma.Get("ExtraBall");
				if (contanine.conta == 63)
				{
					firstExtra = true;
				}
			}
		}
		else
		{
			temExtra = false;
			pnExtra.SetActive(temExtra);
			txtAposta.text = Idioma.Get("Bet");
			// With nothing won and nothing to buy, the round ends here: buttons are freed and
			// dbdone set.
			if (premio == 0)
			{
				txtPremio.text = Idioma.Get("PressPlayA");
				liberaBotoes();
				dbdone = true;
			}
		}
		// The third extra makes sorteadas 36 and slides the extra panel open.
		if (sorteadas == 36)
		{
			StartCoroutine(abre());
		}
	}

	/// <summary>
	/// Play and Turbo are locked only once a round is running; Auto stays usable in auto mode so
	/// that it can be stopped.
	/// </summary>
	void travaBotoes()
	{
		if (Jogou)
		{
			btnJoga.GetComponent<Button>().interactable = false;
			btnTurbo.GetComponent<Button>().interactable = false;
		}
		if (!modoAuto)
		{
			btnAuto.GetComponent<Button>().interactable = false;
		}
		btnAposta.GetComponent<Button>().interactable = false;
		btnTroca.GetComponent<Button>().interactable = false;
		habilitaMenus(false);
	}

	/// <summary>
	/// In auto mode only the Auto button is reenabled.
	/// </summary>
	void liberaBotoes()
	{
		btnAuto.GetComponent<Button>().interactable = true;
		if (modoAuto) return;
		btnAposta.GetComponent<Button>().interactable = true;
		btnTroca.GetComponent<Button>().interactable = true;
		habilitaMenus(true);
	}

    /// <summary>
    /// pagamento runs up to its first wait before FinishGame, so a pending prize is credited and
    /// premio zeroed before showMenu checks it.
    /// </summary>
    void btMenu()
    {
		if (!cartelasProntas) return;
        StartCoroutine(pagamento());
        raffleManager.FinishGame();
        if (raffleManager.BingoForcado)
        {
            raffleManager.PararDeForcarBingo();
            TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
        }
        showMenu();
    }

    void btTroca()
	{
		server.resetActivity();
		if (!cartelasProntas) return;
        // A finished, uncleared round is reset before new cards are dealt.
        if (!limpo) Reset();
        if (!Jogou && !temExtra && !modoAuto) StartCoroutine(shuffleAll());
    }

	void btAposta()
	{
		server.resetActivity();
		if (!cartelasProntas) return;
		if (!limpo) Reset();
		if (!Jogou && !temExtra && !modoAuto) Aposta();
	}

    public void btTurbo()
    {
		server.resetActivity();
		if (!cartelasProntas) return;
		cliques = 0;
        mtTurbo();
	}
	/// <summary>
	/// Turbo doubles as the extra-buy button while an offer is open. Otherwise it starts a turbo
	/// round from a clean board, or passes to Joga to pay or close a finished one.
	/// </summary>
	void mtTurbo()
	{
		if (comprou || anular) return;
		if (temExtra && !comprou)
		{

			comprou = true;
			StartCoroutine(comprarBola());
		}
		else
		{
			if (!modoAuto && !temExtra)
			{
				txtJoga.text = Idioma.Get("PlayLabel");
				txtTurbo.text = Idioma.Get("Turbo");
				if (!Jogou && limpo)
				{
					turbo = true;
					Joga();
				}
				else if (Jogou && !limpo)
				{
					Joga();
				}
			}
		}
	}

	/// <summary>
	/// Called every 0.9 s in auto mode; toggling the label makes it blink, and each call schedules
	/// atraso. Overlapping atraso calls rely on the guards in Joga and mtTurbo.
	/// </summary>
	private void jogaAuto()
	{
		if (txtAuto.text == String.Empty) txtAuto.text = Idioma.Get("PlayAuto");
		else txtAuto.text = String.Empty;

		if (modoAuto)
		{
			turbo = false;
			StartCoroutine(atraso());
		}
	}
	
	
	IEnumerator atraso()
	{
		// After 4 s, buys extras up to the chosen count while an offer is open, and otherwise
		// presses Play.
		yield return new WaitForSeconds(4);
		print(extrasAuto + " " + temExtra + " " + extrasCompradas);
		if (modoAuto)
		{
			turbo = false;
			if (extrasAuto > 0 && temExtra && extrasCompradas < extrasAuto) btTurbo();
			else btJoga();
		}
	}

    void btAuto()
	{
		dAuto();
	}
	
	/// <summary>
	/// Stops auto mode if it is running; otherwise opens AutoSet, whose confirmation calls SetAuto.
	/// Blocked while the payment screen is open.
	/// </summary>
	public void dAuto()
	{
		server.resetActivity();
		if (sPgt) return;
		
		if (modoAuto)
		{
			modoAuto = false;
			pnAuto.SetActive(modoAuto);
			CancelInvoke("jogaAuto");
			txtAuto.text = Idioma.Get("PlayAuto");
		}
		else
		{
			autoSet.GetComponent<AutoSet>().onSet -= SetAuto;
			autoSet.GetComponent<AutoSet>().onSet += SetAuto;
			autoSet.SetActive(true);
			extrasAuto = 0;
        }
	}
	
	int extrasAuto = 0;
	
	/// <summary>
	/// A negative value leaves auto mode off; otherwise it sets how many extras to buy per round
	/// and starts the repeating jogaAuto.
	/// </summary>
	void SetAuto(int v)
	{
		if (v > -1)
		{
			extrasAuto = v;
			InvokeRepeating("jogaAuto", 0.0f, 0.9f);
			modoAuto = true;
			pnAuto.SetActive(modoAuto);
			print("Comprar: " + extrasAuto);
			extrasCompradas = 0;
		}
	}

    public void btJoga()
    {
		server.resetActivity();

		if (!cartelasProntas || sPgt) return;

		cliques = 0;
		Joga();
        txtTurbo.text = Idioma.Get("Turbo");
        txtJoga.text = Idioma.Get("PlayLabel");
	}

    /// <summary>
    /// R requests cash-out unless PIX is open or a draw is running. Other keys are skipped while paying. Holding
    /// N and Y together goes to the menu. Keypad credit values depend on InterfaceMode.
    /// </summary>
    void verificaTeclas() //Keystrokes
    {
		// This R check runs before the pay-screen guard, so R still completes a cash-out while the
		// screen is open.
		if (Input.GetKeyDown(KeyCode.R) && !PixManager.PixAberto)
		{
			if (dbdone) RetirarPagamento();
			return;
		}
		
		if (PixManager.PixAberto || sPgt) return;
		
		// Keypad credit entry works only when the database allows credits from the keyboard; each
		// entry goes through poeCredito's batching.
		if (dbase.GetCreditosPorTeclado())
		{
			if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
			{
				clu = 0;
				poeCredito(100);
			}

			if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					clu = 0;
					poeCredito(100);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					clu = 0;
					poeCredito(100);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					clu = 0;
					poeCredito(200);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					clu = 0;
					poeCredito(500);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					clu = 0;
					poeCredito(500);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					clu = 0;
					poeCredito(1000);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
			{
				if (SystemConfig.Instance.InterfaceMode == 0)
				{
					if (!sPgt) AdmScreen.Instance.showAdm();
				}
				else if (SystemConfig.Instance.InterfaceMode == 1)
				{
					clu = 0;
					poeCredito(1000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					clu = 0;
					poeCredito(2000);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					clu = 0;
					poeCredito(2000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					clu = 0;
					poeCredito(5000);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					clu = 0;
					poeCredito(5000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					clu = 0;
					poeCredito(10000);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
			{
				if (SystemConfig.Instance.InterfaceMode == 1)
				{
					clu = 0;
					poeCredito(10000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2)
				{
					clu = 0;
					poeCredito(20000);
				}
			}

			if (Input.GetKeyDown(KeyCode.X))
			{
				poeCredito(50);
			}
		}
		
		// With keyboard credits off, key 4 in interface mode 0 opens the admin screen instead.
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
				if (!sPgt) AdmScreen.Instance.showAdm();
			}
			else if (SystemConfig.Instance.InterfaceMode == 2)
			{
				if (!sPgt) AdmScreen.Instance.showAdm();
			}
		}

		if (Input.GetKeyDown(KeyCode.T) && !sPgt && dbdone && !modoAuto)
		{
			helpScr.SetActive(!helpScr.activeInHierarchy);
		}
		
		// While help is shown, no game key below acts.
		if (helpScr.activeInHierarchy) return;
		
		// esKey and endKey track whether N and Y are held, so pressing both goes to the menu
		// instead of their single-key actions.
		if (Input.GetKeyUp(KeyCode.N)) esKey = false;
		if (Input.GetKeyUp(KeyCode.Y)) endKey = false;

		if (Input.GetKeyDown(KeyCode.N)) esKey = true;
		if (Input.GetKeyDown(KeyCode.Y)) endKey = true;

		if (esKey && endKey) { btMenu(); }
		else
        {
            // This second R check is reached only when the first returned early, so it seldom
            // acts.
            if (Input.GetKeyDown(KeyCode.R) && !autoSet.activeInHierarchy)
            {
                RetirarPagamento();
            }
			if (Input.GetKeyDown(KeyCode.F) && btnTurbo.GetComponent<Button>().interactable && !autoSet.activeInHierarchy && !modoAuto)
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
            // Y, J, H and M toggle cards 1 to 4, choosing the background or the card depending on
            // which is visible.
            if (Input.GetKeyDown(KeyCode.Y))
            {
                if (fundo1.activeInHierarchy)
                {
					if (!autoSet.activeInHierarchy)
					{
						onClick(fundo1);
					}
                }
                else
                {
					if (!autoSet.activeInHierarchy)
					{
						onClick(Cartela1);
					}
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
                else
                {
					if (!autoSet.activeInHierarchy)
					{
						onClick(Cartela2);
					}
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
                else
                {
					if (!autoSet.activeInHierarchy)
					{
						onClick(Cartela3);
					}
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
				else
				{
					if (!autoSet.activeInHierarchy)
					{
						onClick(Cartela4);
					}
				}
			}

            if (Input.GetKeyDown(KeyCode.N) && btnTroca.GetComponent<Button>().interactable && !autoSet.activeInHierarchy)
			{
				btTroca();
			}
			
		}
    }
    /// <summary>
    /// Looks up the sndPainel object by name on every call and plays its clip at the world origin.
    /// </summary>
    public void playPainel()
    {
        AudioSource aux = GameObject.Find("sndPainel").GetComponent<AudioSource>();
        AudioSource.PlayClipAtPoint(aux.GetComponent<AudioSource>().clip, new Vector3(0, 0, 0));
    }

	private List<int> paraLista(int[] a)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < a.Length; i++)
		{
			list.Add(a[i]);
		}
		return list;
	}

	/// <summary>
	/// Replaces credits with the value carried by the database event.
	/// </summary>
	void OnSetCredits(DatabaseHandler.OnSetCreditsEvent e)
	{
		creditos = e.Value;
	}
	
	void showMenu()
	{
		// The menu is not loaded while a prize is being paid or is still pending, nor in
		// single-game mode.
		if (pagando || premio > 0)
		{
			return;
		}
		if (SingleGameCfg.isSingleGame)
		{
			return;
		}
		SceneUtils.LoadGameMenu(false);
	}

	public void SetPremio(int v)
    {
        premio = v;
		SalvarPremio();
    }

    private void zeraPremio()
    {
        premio = 0;
        SalvarPremio();
    }

    /// <summary>
    /// Writes the prize to PlayerPrefs, to PrefsDisco and then to disk, so an unpaid prize can be
    /// read after a restart.
    /// </summary>
    private void SalvarPremio()
    {
        PlayerPrefs.SetInt("premio", premio);
        PrefsDisco.SalvarPremioPendente();
        PlayerPrefs.Save();
    }

    public void callPrefix() { StartCoroutine(preFix()); }

    public void FixEntrada()
    {
		// Any inserted credit closes an open payment screen and frees the buttons.
		if (eFix > 0) {
			if (sPgt) {
				sPgt = false;
				pgtScreen.SetActive(sPgt);
				cliques = 0;
				enlock = false;
				liberaBotoes();
				btnTurbo.GetComponent<Button>().interactable = true;
            		}
            		// Credits get eFix divided by the coin size as an integer, while the database
            		// records the raw value with origin 1. Example: 150 with coin 100 adds 1
            		// credit and records 150.
            		creditos += ((int)eFix)/variaveis.CurrentGameCoin;
            		dbase.InsertCreditsFromExternal((int)eFix, 1);
			eFix = 0;
        	}
	}
}
