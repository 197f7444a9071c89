/*
 * Runs one machine's four-card bingo game: taking credit, setting the bet, drawing balls, selling
 * extra balls, paying prizes and cashing out. Start deals the cards with ShuffleTrue. Joga debits
 * the bet and starts preparaJogada, which draws 33 balls from raffleManager, checks each against
 * the active cards and spawns a ball object for it. FinalCartela then totals the prize and may
 * open an extra-ball phase, where btTurbo and addExtra sell balls up to index 42. A later Joga,
 * showMenu or aguardaPagamento pays the prize through bonusEnd or fastPay, and Reset clears the
 * round. Update polls the server through onServer and reads the keyboard in ForcaPagamento;
 * credits, the pending prize and the round flags are shared by all these paths and persisted
 * through dbase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Globalization;
using DG.Tweening;
using System.Collections.Generic;

public class Farao : MonoBehaviour {

	public int curAposta = 1;

	public LottoSeq Lotto;

	/// <summary>
	/// The 15 numbers dealt to each card by ShuffleTrue; preparaJogada passes them to the play log.
	/// </summary>
	private int[] numsCartela1 = new int[15];
	private int[] numsCartela2 = new int[15];
	private int[] numsCartela3 = new int[15];
	private int[] numsCartela4 = new int[15];
	/// <summary>
	/// Draw buffer: ShuffleTrue seeds it with the dealt numbers, preparaJogada replaces it with the
	/// raffle sequence, and addExtra writes purchased balls at curBall.
	/// </summary>
	public int[] bolas = new int[60];
	/// <summary>
	/// Number pool 1–90, rebuilt in Start and reshuffled before each deal.
	/// </summary>
	public int[] numeros = new int[90];

	public GameObject pixButton;

	public Toggle tMenu;

	public GameObject pnAuto, pnExtra, autoSet, helpScr;

	public Text txtID, pgtDisp;
	public SubmitInputField pgPass;
	/// <summary>
	/// Counts calls to showPass; the password field appears on every third one.
	/// </summary>
	int attempts;

	/// <summary>
	/// isEligable is false from the start of a draw until one second after its last ball, so Joga
	/// refuses a new round meanwhile; cartelasProntas becomes true once ShuffleTrue has dealt, and
	/// the buttons ignore input until then.
	/// </summary>
	private bool isEligable, cartelasProntas, connected;

	public Button[] btnsMenus;

	/// <summary>
	/// Replaced in Start by the stored country and again by valorFormatado from the currency
	/// setting.
	/// </summary>
	public CultureInfo ci = CultureInfo.CreateSpecificCulture("PT-BR");

	private ServerGame server;

	public ApostaCtrl apCtrl;
	public GameObject apTab;

	private int cliqueTeclado;
	/// <summary>
	/// Hold state of N and Y, so that pressing both together opens the menu.
	/// </summary>
	private bool teclaN, teclaY;

	/// <summary>
	/// Switches Button.enabled on the menu buttons, separately from the interactable flag used
	/// elsewhere.
	/// </summary>
	void checkConn(bool a){
		foreach(Button b in btnsMenus){
			b.enabled = a;
		}
	}

	public void showPass(){
		attempts++;
		if(attempts > 2){
			pgPass.text = string.Empty;
			pgPass.gameObject.SetActive(true);
			attempts = 0;
		}
	}

	/// <summary>
	/// Accepted only while the payment screen is open and the typed text matches the password
	/// stored under "pgtPass"; because sPgt is already true, RetirarPagamento then performs the
	/// cash-out.
	/// </summary>
	public void pagamentoManual(){
		if(sPgt && pgPass.text == PlayerPrefs.GetString("pgtPass", "1234")){
			GlobalDatabase.MarcaOrigemSaida("senha");
			pgPass.text = string.Empty;
			pgPass.gameObject.SetActive(false);
			attempts = 0;
			RetirarPagamento();
		}
	}

	/// <summary>
	/// callingServer is set while Verifica waits for a reply and also blocks pagamentoClick; onCash
	/// marks a cash-out in progress.
	/// </summary>
	private bool callingServer = false, onCash;
	/// <summary>
	/// Handle to the running aguardaPagamento, so only one instance runs at a time.
	/// </summary>
	private Coroutine waitingPayment;
	/// <summary>
	/// Reports to the server's cobrar.php with the device ID and a type. With type 0, sent when the
	/// payment screen opens, connected becomes true only on success 1 with msg "Descreditado". Any
	/// other type is sent after a cash-out: success 1 with msg "Cobrado" ends it, while any other
	/// parsed reply starts the same request again in a new coroutine with no delay. A null response
	/// or a reply that fails to parse ends the request with no retry.
	/// </summary>
	IEnumerator Verifica(int a){
		Debug.Log("sendcobrar " + a);
		callingServer = true;
		if(a == 0){
			connected = false;
		}
		string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID + "&tipo=" + a;
		BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(url));
		yield return request.Send();
		if(request.Response != null){
			Leguar.TotalJSON.JSON json = null;
			// A parse exception is swallowed; json stays null and is handled as a failed reply
			// just below.
			try { json = Leguar.TotalJSON.JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
			if(json == null){
				connected = false;
				callingServer = false;
				yield break;
			}
			if(a == 0){
				if(json.ContainsKey("success")){
					if(json.GetInt("success") == 1 && json.GetString("msg") == "Descreditado"){
						connected = true;
					} else {
						connected = false;
					}
				} else {
					connected = false;
				}
			} else {
				if(json.ContainsKey("success")){
					if(json.GetInt("success") == 1 && json.GetString("msg") == "Cobrado"){
						connected = false;
					} else {
						StartCoroutine(Verifica(a));
					}
				} else {
					StartCoroutine(Verifica(a));
				}
			}
		} else {
			connected = false;
		}
		callingServer = false;
	}

	private bool sorteando;
	private bool logPendente;
	/// <summary>
	/// Runs while LockCheck reports a pending payment. Each pass waits for any draw to end, stops
	/// auto mode, closes an open extra-ball phase, pays a pending prize through fastPay, and then
	/// rechecks every half second. When the flag clears, it unlocks the interface, resets the round
	/// and clears waitingPayment so returnJogada may start it again.
	/// </summary>
	IEnumerator aguardaPagamento(){
		while(LockCheck.instance.sPgt){
			while(sorteando){
				yield return new WaitForEndOfFrame();
			}
			if(modoAuto){
				modoAuto = false;
				pnAuto.SetActive(modoAuto);
				btnAuto.GetComponent<Button>().interactable = false;
				CancelInvoke("jogaAuto");
				CancelInvoke("atraso");
				txtAuto.text = Idioma.Get("PlayAuto");
				yield return new WaitForSeconds(0.5f);
			}
			if(temExtra){
				temExtra = false;
				pnExtra.SetActive(temExtra);
				txtAposta.text = Idioma.Get("Bet");
				txtPremio.text = Idioma.Get("PressPlayA");
				txtTurbo.text = Idioma.Get("Turbo");
				txtJoga.text = Idioma.Get("Play");
				yield return new WaitForSeconds(0.5f);
			}
			if(premio > 0){
				fastPay();
				yield return new WaitForSeconds(0.5f);
			}
			yield return new WaitForSeconds(0.5f);
		}
		UnblockInterface();
		Reset();
		waitingPayment = null;
	}

	private bool consultando, logEnviado;
	/// <summary>
	/// One polling step, started by onServer. It first starts aguardaPagamento when LockCheck flags
	/// a payment, then reads the server value. A positive value is credit: it is scaled by
	/// GetCentavosBingo, saved as "lastReceived", added to creditos after dividing by the game
	/// coin, and recorded with origin 2. For example, with val 5, a scale of 100 and a coin of 10,
	/// 500 is stored and 50 credits are added. A value of -7 asks for a cash-out.
	/// </summary>
	IEnumerator returnJogada(){
		yield return new WaitForSeconds(0.1f);
		if(LockCheck.instance != null){
			if(LockCheck.instance.sPgt){
				if(waitingPayment == null){
					waitingPayment = StartCoroutine(aguardaPagamento());
				}
			}
		}
		yield return new WaitForSeconds(0.4f);
		int val = (int)server.getValor();
		if(val > 0){
			val = val * dbase.GetCentavosBingo();
			PlayerPrefs.SetInt("lastReceived", val);
			PlayerPrefs.Save();
			creditos += val / variaveis.CurrentGameCoin;
			dbase.InsertCreditsFromExternal(val, 2);
			server.resetValor();
		} else if(val == -7){
			GlobalDatabase.MarcaOrigemSaida("site");
			helpScr.SetActive(false);
			// The machine is idle (no auto mode, no pending prize, not drawing) and this
			// controller has no payment lock, so RetirarPagamento acts on this controller's sPgt.
			if(!modoAuto && premio <= 0 && isEligable && !LockCheck.instance.sPgt){
				server.resetValor();
				RetirarPagamento();
			} else if(!modoAuto && premio <= 0 && isEligable && LockCheck.instance.sPgt){
				server.resetValor();
				dbase.CashOut();
				creditos = 0;
				GetDbValues();
				cliques = 0;
				sPgt = false;
				pgtScreen.SetActive(sPgt);
				UnblockInterface();
				btnTurbo.GetComponent<Button>().interactable = true;
			} else {
				if(LockCheck.instance != null){
					if(LockCheck.instance.sPgt){
						if(waitingPayment == null){
							waitingPayment = StartCoroutine(aguardaPagamento());
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs as a coroutine. OnPay is removed before it is added so the handler is never subscribed
	/// twice. The method finds the payment screen by name, picks a culture from the stored country,
	/// opens the database, caches the four card scripts and starts with all four cards active.
	/// </summary>
	private IEnumerator Start () {
		if(LockCheck.instance != null){
			LockCheck.instance.onPay -= OnPay;
			LockCheck.instance.onPay += OnPay;
		}
		pgtScreen = GameObject.Find("pagamento");
		pgtScreen.SetActive(false);
		server = GetComponent<ServerGame>();
		raffleManager = new PharaosRaffleManager();
		pais = PlayerPrefs.GetString("Country", string.Empty);
		if(txtID != null){
			txtID.text = "ID: " + server.dispositivo;
		}
		if (pais == "Brazil") {
			ci = CultureInfo.CreateSpecificCulture ("pt-BR");
		} else if (pais == "Portugal") {
			ci = CultureInfo.CreateSpecificCulture ("pt-PT");
		} else if (pais == "Spain") {
			ci = CultureInfo.CreateSpecificCulture ("es-ES");
		} else if (pais == "France") {
			ci = CultureInfo.CreateSpecificCulture ("fr-FR");
		} else if (pais == "England") {
			ci = CultureInfo.CreateSpecificCulture ("en-GB");
		} else if (pais == "Germany") {
			ci = CultureInfo.CreateSpecificCulture ("de-DE");
		}
		variaveis.path = Application.persistentDataPath + "/entrada.xml";
		variaveis.path2 = Application.persistentDataPath + "/saidas.xml";
		isEligable = true;
		dbase = new Database("hallo");
		GetDbValues();
		cart_script1 = Cartela1.GetComponent <cartelaFarao> ();
		cart_script2 = Cartela2.GetComponent <cartelaFarao> ();
		cart_script3 = Cartela3.GetComponent <cartelaFarao> ();
		cart_script4 = Cartela4.GetComponent <cartelaFarao> ();
		apCtrl = apTab.GetComponent <ApostaCtrl> ();
		cart1a = true;
		cart2a = true;
		cart3a = true;
		cart4a = true;
		fundo1.SetActive(false);
		fundo2.SetActive(false);
		fundo3.SetActive(false);
		fundo4.SetActive(false);
		bar.SetActive (false);
		for(int i = 0; i < 9; i++){
			extraGratis[i].SetActive(false);
		}
		AtualizaAposta();
		yield return new WaitForSeconds(0.1f);
		// ShuffleTrue shuffles and then yields before copying numeros, so the deal reads the array
		// rebuilt just below and shuffled again by Reset. Reordering these steps changes which
		// array the cards come from.
		StartCoroutine(ShuffleTrue());
		bolas = new int[60];
		numeros = new int[90];
		for (int i = 0; i < 90; i++) {
			numeros[i] = i+1;
		}
		// Resting x of the prize panel; Reset, Joga and preparaJogada slide it back here.
		pnx = e_painel.transform.localPosition.x;
		Reset();
		if(txtID != null){
			txtID.text = "ID: " + server.dispositivo;
		}
		pixButton.SetActive(SystemConfig.Instance.pixEnabled);
	}
	/// <summary>
	/// Opens the pix screen only when pix is enabled and its UI exists; OnPix is re-subscribed
	/// without duplication.
	/// </summary>
	public void goToPix(){
		if(SystemConfig.Instance.pixEnabled && PixManager.instance != null && PixManager.instance.pixUI != null){
			PixManager.instance.pixUI.SetActive(true);
			PixManager.instance.onPix -= OnPix;
			PixManager.instance.onPix += OnPix;
		}
	}
	/// <summary>
	/// After a pix credit, reloads balances from the database and redraws the price.
	/// </summary>
	void OnPix(){
		GetDbValues();
		atualizaPreco();
	}
	void OnDestroy(){
		if(LockCheck.instance != null){
			LockCheck.instance.onPay -= OnPay;
		}
		if(PixManager.instance != null){
			PixManager.instance.onPix -= OnPix;
		}
	}
	/// <summary>
	/// Payment event from LockCheck: zeroes local credits, then reloads them from the database.
	/// </summary>
	void OnPay(){
		creditos = 0;
		GetDbValues();
	}

	/// <summary>
	/// Spawns the ball for a drawn number, cycling the three prefabs through vez 0→1→2→0. The ball
	/// is reparented to bolasFrame, shifted one unit in world x and frozen in x and y. In turbo it
	/// gets a tiny mass. The "clone" tag is what LimpaTela uses to destroy it.
	/// </summary>
	void INNumByGrp(string num){
		if (vez == 0)
		{
			vez = 1;
			clone = Instantiate(bola, bola.transform.position, bola.transform.rotation);
		}
		else if (vez == 1)
		{
			vez = 2;
			clone = Instantiate(bola2, bola2.transform.position, bola2.transform.rotation);
		}
		else if (vez == 2)
		{
			vez = 0;
			clone = Instantiate(bola3, bola3.transform.position, bola3.transform.rotation);
		}
		clone.GetComponentInChildren<Text>().text = num;
		UpdateClonePosition(clone);
		Vector3 cl = clone.transform.position;
		cl.x = cl.x + 1;
		clone.transform.position = cl;
		clone.GetComponentInChildren<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
		if(turbo){
			clone.GetComponentInChildren<Rigidbody2D>().mass = .002f;
		}
		clone.tag = "clone";
		clone.SetActive(true);
	}

	void UpdateClonePosition(GameObject curClone){
		curClone.transform.SetParent(bolasFrame.transform);
		// The scale is set after reparenting, so it applies relative to bolasFrame.
		curClone.transform.localScale = Vector3.one * 0.95f;
	}

	public bool limpo;

	/// <summary>
	/// Ends a round and prepares the next. GameBegin is true only until the first Reset (called
	/// from Start), so a pending play log is sent at most once and never on that first call. The
	/// cards stay as dealt; only the draw buffer and pool are reshuffled, and the card scripts,
	/// labels, extra-ball state and panel position are cleared.
	/// </summary>
	void Reset(){
		contaModoAuto = 0;
		if(!logEnviado && !GameBegin){
			double ac = acumMin / 100d;
			if(logPendente){
				FechamentoRodada.Protegido("sendBingoLog", () => {
					LogJogada.instance.sendBingoLog(cart_script1.Ganho(aposta), cart_script2.Ganho(aposta), cart_script3.Ganho(aposta), cart_script4.Ganho(aposta), premio, ac, (creditos + premio));
				});
				logEnviado = true;
				logPendente = false;
			}
		}
		GameBegin = false;
		anular = false;
		bolao.SetActive (false);
		txtSorteado.text = string.Empty;
		curBall = 0;
		shuffle(bolas);
		shuffle(numeros);
		cart_script1.Reset ();
		cart_script2.Reset ();
		cart_script3.Reset ();
		cart_script4.Reset ();
		bar.SetActive(false);
		txtPremio.text = Idioma.Get("PressPlayA");
		txtAposta.text = Idioma.Get("BetColon");
		temExtra = false;
		pnExtra.SetActive(temExtra);
		temGratis = false;
		AtualizaAposta();
		if (painel_aberto) {
			Vector3 ppP = e_painel.transform.localPosition;
			ppP.x = pnx;
			e_painel.transform.localPosition = ppP;
		}
		for(int i = 0; i < 9; i++){
			extraGratis[i].SetActive(false);
		}
		temGratis = false;
		LimpaTela();
	}

	/// <summary>
	/// Destroys every spawned ball and re-enables play, turbo and the other controls for a fresh
	/// round.
	/// </summary>
	void LimpaTela(){
		GameObject[] gos = GameObject.FindGameObjectsWithTag("clone");
		foreach (GameObject o in gos) {
			Destroy(o);
		}
		limpo = true;
		Jogou = false;
		btnJoga.GetComponent<Button>().interactable = true;
		btnTurbo.GetComponent<Button>().interactable = true;
		UnblockInterface();
		conta.Conta = 0;
		sorteadas = 0;
		vez = 0;
		painel_aberto = false;
	}

	public double acumMin;
	public Database dbase;
	public double acupor;
	
	/// <summary>
	/// Grows the jackpot from a bet of a credits. valor is the bet in money units with a coin of at
	/// least 1, and the code adds valor/100 × acupor without exceeding acum6max. For example, a =
	/// 4, coin 10 and acupor 2 give valor 40 and add 0.8. Once the cap is reached, the value only
	/// gets stored and shown. The cards receive ceil(acumMin) converted to credits.
	/// </summary>
	public void SetAcumulado(int a)
	{
		double valor = ((double)a) * Math.Max(1, variaveis.CurrentGameCoin);
		if(acumMin < dbase.acum6max){
			acumMin = Math.Min(acumMin + (valor/100) * acupor, dbase.acum6max);
		}
		dbase.SetAcumulado(5, acumMin);
		txtAcumulado.text = valorFormatado((int)acumMin);
		raffleManager.AccumulatedReward = (int)acumMin;
		double fix = Math.Ceiling(acumMin) / variaveis.CurrentGameCoin;
		cart_script1.setAcumulado((int)fix);
		cart_script2.setAcumulado((int)fix);
		cart_script3.setAcumulado((int)fix);
		cart_script4.setAcumulado((int)fix);
	}

	/// <summary>
	/// Reloads admin settings, then credits (database value divided by the game coin), the jackpot
	/// stored in slot 5 and its growth percentage.
	/// </summary>
	public void GetDbValues(){
		dbase.GetAdmin();
        creditos = dbase.GetCredito() / variaveis.CurrentGameCoin;
		acumMin = dbase.GetAcumulado(5);
		txtAcumulado.text = valorFormatado((int)acumMin);
		acupor = dbase.acupor;
		raffleManager.AccumulatedReward = (int)acumMin;
	}

	/// <summary>
	/// eFix collects credit amounts entered by key or call until preFix commits them; waiter is the
	/// countdown of steps before the commit.
	/// </summary>
	public double eFix = 0d;
	public int waiter = 0;
	public bool cart1a, cart2a, cart3a, cart4a, anular;

	/// <summary>
	/// Debounces credit entry. Only the first call while waiter is 0 starts a preFix chain. Later
	/// calls just reset the countdown to 33, so rapid presses such as 100+100+500 are committed
	/// together as 700 in a single FixEntrada.
	/// </summary>
	public void poeCredito(int valor){
		server.resetActivity();
		eFix += valor;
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

	public void callPrefix(){
		StartCoroutine(preFix());
	}

	/// <summary>
	/// Each step waits a moment, decrements waiter and starts itself again as a new coroutine. When
	/// waiter drops below 1, the collected amount is committed.
	/// </summary>
	public IEnumerator preFix(){
		if(waiter < 1) {
			if (eFix > 0d) {
				FixEntrada ();
			}
			waiter = 0;
		} else {
			yield return new WaitForSeconds(0.001f);
			waiter--;
			callPrefix();
		}
	}

	/// <summary>
	/// New credit closes an open payment screen and cancels that cash-out. The amount goes into
	/// credits divided by the coin (eFix 500 with coin 10 gives 50 credits) and into the database
	/// with origin 1.
	/// </summary>
	public void FixEntrada(){
		if (eFix > 0d) {
			if (sPgt) {
				sPgt = false;
				pgtScreen.SetActive (sPgt);
				cliques = 0;
				onCash = false;
				UnblockInterface();
				btnTurbo.GetComponent<Button>().interactable = true;
			}
			creditos += (int)eFix / variaveis.CurrentGameCoin;
			dbase.InsertCreditsFromExternal((int) eFix, 1);
			eFix = 0d;
		}
	}

	public int cliques = 0;

	public string pais;

	/// <summary>
	/// The third click made while nothing is busy starts a cash-out. The busy flags are held across
	/// the call and released at once if the screen did not open, which happens when there are no
	/// credits.
	/// </summary>
	void pagamentoClick(){
		if(modoAuto || premio > 0 || pagando || callingServer || onCash){
			return;
		}
		cliques++;
		if(cliques >= 3 && !sPgt){
			callingServer = true;
			onCash = true;
			RetirarPagamento();
			if(!sPgt){ callingServer = false; onCash = false; }
		}
	}

	/// <summary>
	/// Closes the payment screen without cashing out and restores the controls.
	/// </summary>
	void cancelarPagamento(){
		cliques = 0;
		sPgt = false;
		pgtScreen.SetActive (sPgt);
		onCash = false;
		UnblockInterface();
		btnTurbo.GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// Works in two steps. The first call, with the screen closed and credits above 0, locks the
	/// controls, shows credits and their money value, and sends Verifica(0). A call while the
	/// screen is open cashes out: it saves "lastPay", empties the database balance, reloads, closes
	/// the screen and sends Verifica(1). With the screen closed and no credits, nothing happens.
	/// </summary>
	public void RetirarPagamento(){
		server.resetActivity();
		if(!sPgt && GlobalDatabase.Instance.Credits > 0){
			BlockInterface();
			btnTurbo.GetComponent<Button>().interactable = false;
			sPgt = true;
			pgtScreen.SetActive (sPgt);
			pgtCredito.text = Idioma.Get("Credits") + ": " + creditos.ToString();
			// Money value of the credits: for example, 250 credits at coin 10 give 2500/100 = 25,
			// shown in the current culture's currency.
			float dolar1 = ((float) creditos * variaveis.CurrentGameCoin) / 100f;
			pgtDinheiro.text = dolar1.ToString("C", ci);
			pgtDisp.text = Idioma.Get("Device") + ": " + server.dispositivo;
			StartCoroutine(Verifica(0));
		} else if(sPgt){
			if(GlobalDatabase.Instance.Credits > 0){
				PlayerPrefs.SetInt("lastPay", GlobalDatabase.Instance.Credits);
				PlayerPrefs.Save();
				dbase.CashOut();
			}
			creditos = 0;
			GetDbValues();
			cliques = 0;
			sPgt = false;
			pgtScreen.SetActive(sPgt);
			UnblockInterface();
			btnTurbo.GetComponent<Button>().interactable = true;
			onCash = false;
			StartCoroutine(Verifica(1));
		}
	}

	void Update(){
		// A new onServer starts every frame, but each one returns at once while another is
		// running, so the server is polled about every two seconds.
		StartCoroutine(onServer());
		ForcaPagamento();
		atualizaPreco();
		txtCredito.text = Idioma.Get("Credits") + ": " + creditos.ToString("");
	}

	/// <summary>
	/// Keyboard handling. R toggles the payment screen unless pix is open, and nothing else is read
	/// while pix or the payment screen is open. When keyboard credit is enabled, InterfaceMode
	/// picks the amounts: mode 1 maps keys 1–7 to 100, 200, 500, 1000, 2000, 5000, 10000, and mode
	/// 2 maps them to 100, 500, 1000, 2000, 5000, 10000, 20000. Mode 0 uses P for 100 and 4 for the
	/// admin screen, and X adds 50 in any mode.
	/// </summary>
	void ForcaPagamento() {
		if (Input.GetKeyDown(KeyCode.R) && !PixManager.PixAberto) {
			RetirarPagamento();
			return;
		}
		if(PixManager.PixAberto || sPgt){
			return;
		}
		if (dbase.GetCreditosPorTeclado()) {
			if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0) {
				cliqueTeclado = 0;
				poeCredito(100);
			}
			if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1)) {
				if(SystemConfig.Instance.InterfaceMode == 1){
					cliqueTeclado = 0;
					poeCredito(100);
				} else if(SystemConfig.Instance.InterfaceMode == 2){
					cliqueTeclado = 0;
					poeCredito(100);
				}
			}
			if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2)) {
				if(SystemConfig.Instance.InterfaceMode == 1){
					cliqueTeclado = 0;
					poeCredito(200);
				} else if(SystemConfig.Instance.InterfaceMode == 2){
					cliqueTeclado = 0;
					poeCredito(500);
				}
			}
			if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3)) {
				if(SystemConfig.Instance.InterfaceMode == 1){
					cliqueTeclado = 0;
					poeCredito(500);
				} else if(SystemConfig.Instance.InterfaceMode == 2){
					cliqueTeclado = 0;
					poeCredito(1000);
				}
			}
			if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4)) {
				if(SystemConfig.Instance.InterfaceMode == 0){
					if(!sPgt){
						AdmScreen.Instance.showAdm();
					}
				} else if(SystemConfig.Instance.InterfaceMode == 1){
					cliqueTeclado = 0;
					poeCredito(1000);
				} else if(SystemConfig.Instance.InterfaceMode == 2){
					cliqueTeclado = 0;
					poeCredito(2000);
				}
			}
			if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5)) {
				if(SystemConfig.Instance.InterfaceMode == 1){
					cliqueTeclado = 0;
					poeCredito(2000);
				} else if(SystemConfig.Instance.InterfaceMode == 2){
					cliqueTeclado = 0;
					poeCredito(5000);
				}
			}
			if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6)) {
				if(SystemConfig.Instance.InterfaceMode == 1){
					cliqueTeclado = 0;
					poeCredito(5000);
				} else if(SystemConfig.Instance.InterfaceMode == 2){
					cliqueTeclado = 0;
					poeCredito(10000);
				}
			}
			if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7)) {
				if(SystemConfig.Instance.InterfaceMode == 1){
					cliqueTeclado = 0;
					poeCredito(10000);
				} else if(SystemConfig.Instance.InterfaceMode == 2){
					cliqueTeclado = 0;
					poeCredito(20000);
				}
			}
			if (Input.GetKeyDown(KeyCode.X)) {
				poeCredito(50);
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4)){
			if (!sPgt && SystemConfig.Instance.InterfaceMode == 0 && !dbase.GetCreditosPorTeclado()) {
				AdmScreen.Instance.showAdm();
			}
		}
		if(Input.GetKeyDown(KeyCode.L)){
			if(SystemConfig.Instance.InterfaceMode == 1){
				if(!sPgt){
					AdmScreen.Instance.showAdm();
				}
			} else if(SystemConfig.Instance.InterfaceMode == 2){
				if(!sPgt){
					AdmScreen.Instance.showAdm();
				}
			}
		}
		if(Input.GetKeyDown(KeyCode.T) && !sPgt && isEligable && !modoAuto){
			helpScr.SetActive(!helpScr.activeInHierarchy);
		}
		// While help is shown, no game key below is read.
		if(helpScr.activeInHierarchy){
			return;
		}
		if (Input.GetKeyUp (KeyCode.N)) {
			teclaN = false;
		}
		if (Input.GetKeyUp (KeyCode.Y)) {
			teclaY = false;
		}
		if (Input.GetKeyDown(KeyCode.N)) {
			teclaN = true;
		}
		if (Input.GetKeyDown(KeyCode.Y)) {
			teclaY = true;
		}
		// N and Y held together open the menu and skip the other keys for this frame.
		if (teclaN && teclaY) {
			btMenu();
			return;
		}
		if ((Input.GetKeyDown(KeyCode.R)) && !autoSet.activeInHierarchy) {
			RetirarPagamento();
		}
		if (Input.GetKeyDown(KeyCode.F) && btnTurbo.GetComponent<Button>().interactable && !autoSet.activeInHierarchy) {
			btTurbo();
		}
		// While the auto setup panel is open, V, G and B drive that panel (confirm, purchase
		// count, cancel) instead of the game.
		if(Input.GetKeyDown(KeyCode.V) && btnAuto.GetComponent<Button>().interactable){
			if(!autoSet.activeInHierarchy){
				btAuto();
			} else {
				autoSet.GetComponent<AutoSet>().btConfirma();
			}
		}
		if (Input.GetKeyDown(KeyCode.G) && btnAposta.GetComponent<Button>().interactable) {
			if(!autoSet.activeInHierarchy){
				btAposta();
			} else {
				autoSet.GetComponent<AutoSet>().setCompra();
			}
		}
		if (Input.GetKeyDown(KeyCode.B) && btnJoga.GetComponent<Button>().interactable) {
			if(!autoSet.activeInHierarchy){
				btJoga();
			} else {
				autoSet.GetComponent<AutoSet>().btCancela();
			}
		}
		// Y, J, H and M toggle cards 1–4. They click the card's back when it is showing, so the
		// card comes back, and otherwise click the card, which turns it off.
		if (Input.GetKeyDown(KeyCode.Y)) {
			if(fundo1.activeInHierarchy){
				if(!autoSet.activeInHierarchy){
					onClick(fundo1);
				}
			} else {
				if(!autoSet.activeInHierarchy){
					onClick(Cartela1);
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.J)) {
			if(fundo2.activeInHierarchy){
				if(!autoSet.activeInHierarchy){
					onClick(fundo2);
				}
			} else {
				if(!autoSet.activeInHierarchy){
					onClick(Cartela2);
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.H)) {
			if(fundo3.activeInHierarchy){
				if(!autoSet.activeInHierarchy){
					onClick(fundo3);
				}
			} else {
				if(!autoSet.activeInHierarchy){
					onClick(Cartela3);
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.M)) {
			if(fundo4.activeInHierarchy){
				if(!autoSet.activeInHierarchy){
					onClick(fundo4);
				}
			} else {
				if(!autoSet.activeInHierarchy){
					onClick(Cartela4);
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.N) && btnTroca.GetComponent<Button>().interactable){
			if(!autoSet.activeInHierarchy){
				btTroca();
			}
		}
	}

	/// <summary>
	/// Maps clickable object names to cases; built once on the first click and shared by all
	/// instances.
	/// </summary>
	static Dictionary<string,int> faq;

	/// <summary>
	/// Toggles a card between active and its back, and is ignored during a round or in auto mode. A
	/// card can be switched off only while more than one is active, so cartelas stays between 1 and
	/// 4. The method always ends by recomputing the bet, since ValorAposta = aposta × cartelas.
	/// </summary>
	void onClick(GameObject a){
		server.resetActivity();
		if (Jogou || modoAuto){
			return;
		}
		string name = a.name;
		if (name != null) {
			int num;
			if (faq == null)
			{
				faq = new Dictionary<string, int>(8)
				{
					{ "cartela1Farao", 0 },
					{ "cartela2Farao", 1 },
					{ "cartela3Farao", 2 },
					{ "cartela4Farao", 3 },
					{ "fundo1", 4 },
					{ "fundo2", 5 },
					{ "fundo3", 6 },
					{ "fundo4", 7 }
				};
			}

			if (faq.TryGetValue(name, out num))
			{
				switch (num)
				{
				case 0:
					if (cartelas > 1) {
						fundo1.SetActive(true);
						a.SetActive(false);
						cart1a = false;
						cartelas--;
						AtualizaAposta();
					}
					break;
				case 1:
					if (cartelas > 1) {
						fundo2.SetActive(true);
						a.SetActive(false);
						cart2a = false;
						cartelas--;
						AtualizaAposta();
					}
					break;
				case 2:
					if (cartelas > 1) {
						fundo3.SetActive(true);
						a.SetActive(false);
						cart3a = false;
						cartelas--;
						AtualizaAposta();
					}
					break;
				case 3:
					if (cartelas > 1) {
						a.SetActive(false);
						fundo4.SetActive(true);
						cart4a = false;
						cartelas--;
						AtualizaAposta();
					}
					break;
				case 4:
					fundo1.SetActive(false);
					Cartela1.SetActive(true);
					cart1a = true;
					cartelas++;
					break;
				case 5:
					fundo2.SetActive(false);
					Cartela2.SetActive(true);
					cart2a = true;
					cartelas++;
					break;
				case 6:
					fundo3.SetActive(false);
					Cartela3.SetActive(true);
					cart3a = true;
					cartelas++;
					break;
				case 7:
					a.SetActive(false);
					Cartela4.SetActive(true);
					cart4a = true;
					cartelas++;
					break;
				}
			}
		}
		AtualizaAposta();
    }

	/// <summary>
	/// Picks the culture from the currency code. For two codes the value is multiplied by 10;
	/// otherwise it is divided by 100, so 12345 in pt-BR prints as 123,45 in reais.
	/// </summary>
	public string valorFormatado(int valor){
		if (Configs.Instance.cfgMoeda == 188) {
			ci = CultureInfo.CreateSpecificCulture ("es-PY");
		} else if (Configs.Instance.cfgMoeda == 47) {
			ci = CultureInfo.CreateSpecificCulture ("es-CL");
		} else if (Configs.Instance.cfgMoeda == 69) {
			ci = CultureInfo.CreateSpecificCulture ("en-US");
		} else {
			ci = CultureInfo.CreateSpecificCulture ("pt-BR");
		}
		if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47) {
			return ((double)(valor * 10f)).ToString("C", ci);
		} else {
			return ((double)(valor / 100f)).ToString("C", ci);
		}
	}

	/// <summary>
	/// Steps the bet per card through 1..10 and wraps from 10 back to 1.
	/// </summary>
	void Aposta(){
		if(aposta < 10){
			aposta++;
		} else {
			aposta = 1;
		}
		AtualizaAposta();
	}

	/// <summary>
	/// aposta is the bet per card; cartelas is the number of active cards, and it always matches
	/// the cart1a..cart4a flags.
	/// </summary>
	public int aposta = 1, cartelas = 4;
	public int creditos = 5000;

	/// <summary>
	/// Refused while a payment is running or a prize is pending. It closes the raffle, rearms a
	/// forced jackpot if one was set, and loads the game menu unless the game runs alone.
	/// </summary>
	void showMenu(){
		if(pagando || premio > 0){
			return;
		}
		StartCoroutine(bonusEnd());
		raffleManager.FinishGame();
		if(raffleManager.BingoForcado){
			raffleManager.PararDeForcarBingo();
			TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
		}
		if(SingleGameCfg.isSingleGame){
			return;
		}
		SceneUtils.LoadGameMenu(false);
	}

	/// <summary>
	/// Play and turbo are locked only once a round has started. Auto stays usable in auto mode so
	/// it can be switched off.
	/// </summary>
	void BlockInterface()
	{
		if(Jogou){
			btnJoga.GetComponent<Button>().interactable = false;
			btnTurbo.GetComponent<Button>().interactable = false;
		}
		if(!modoAuto){
			btnAuto.GetComponent<Button>().interactable = false;
		}
		btnAposta.GetComponent<Button>().interactable = false;
		btnTroca.GetComponent<Button>().interactable = false;
		checkConn(false);
	}

	/// <summary>
	/// Auto is always re-enabled; bet, card change and menu only outside auto mode.
	/// </summary>
	void UnblockInterface()
	{
		btnAuto.GetComponent<Button>().interactable = true;
		if(!modoAuto){
			btnAposta.GetComponent<Button>().interactable = true;
			btnTroca.GetComponent<Button>().interactable = true;
			checkConn(true);
		}
	}

	public GameObject clone;
	public GameObject bolasFrame;

	public List <List <int>> cards = new List<List<int>>();

	/// <summary>
	/// The jackpot is only in play with all four cards and a bet above 2 per card. For example,
	/// aposta 3 gives ValorAposta 12 with the jackpot active, while aposta 2 gives 8 without it.
	/// </summary>
	public void AtualizaAposta(){
		ValorAposta = aposta*cartelas;
		apCtrl.setState(aposta);
		txtAposta.text = Idioma.Get("BetColon");
		txtValor.text = ValorAposta.ToString("");
		if(cartelas == 4 && aposta > 2){
			portaAcumulado.SetActive (false);
			divider.SetActive(true);
			raffleManager.AccumulatedActive = true;
			cart_script1.desativaAcumulado (true);
			cart_script2.desativaAcumulado (true);
			cart_script3.desativaAcumulado (true);
			cart_script4.desativaAcumulado (true);
		} else {
			portaAcumulado.SetActive (true);
			divider.SetActive(false);
			raffleManager.AccumulatedActive = false;
			cart_script1.desativaAcumulado (false);
			cart_script2.desativaAcumulado (false);
			cart_script3.desativaAcumulado (false);
			cart_script4.desativaAcumulado (false);
		}
	}

	/// <summary>
	/// Pays the pending prize at once, without bonusEnd's pause and Reset; used by
	/// aguardaPagamento. If any card paid the jackpot, the jackpot restarts at acum6ini. anular
	/// then blocks further extra-ball purchases in this round.
	/// </summary>
	void fastPay(){
		double acm = acumMin / 100d;
		if(logPendente){
			FechamentoRodada.Protegido("sendBingoLog", () => {
				LogJogada.instance.sendBingoLog(cart_script1.Ganho(aposta), cart_script2.Ganho(aposta), cart_script3.Ganho(aposta), cart_script4.Ganho(aposta), premio, acm, (creditos + premio));
			});
			logEnviado = true;
			logPendente = false;
		}
		if(premio > 0){
			if(cart_script1.pagouAcumulado || cart_script2.pagouAcumulado || cart_script3.pagouAcumulado || cart_script4.pagouAcumulado){
				FechamentoRodada.Protegido("ResetAcumBingo", () => dbase.ResetAcumBingo());
				acumMin = dbase.acum6ini;
				FechamentoRodada.Protegido("GetDbValues", () => GetDbValues());
			}
			creditos += premio;
			dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
			txtPremio.text = Idioma.Get("Paid") + ": " + premio.ToString("");
			FechamentoRodada.Protegido("IncreasePremiado", () => dbase.IncreasePremiado(premio * variaveis.CurrentGameCoin));
			ZeraPremio();
			anular = true;
			pagando = false;
			LockCheck.instance.updatePGS();
		}
	}

	/// <summary>
	/// consultando lets only one polling cycle run: returnJogada, then a two-second wait. The
	/// finally block clears the flag when the cycle ends.
	/// </summary>
	public IEnumerator onServer(){
		if(consultando) yield break;
		consultando = true;
		try {
			yield return StartCoroutine(returnJogada());
			yield return new WaitForSeconds(2f);
		} finally {
			consultando = false;
		}
		yield return null;
	}

	public void playPainel(){
		AudioSource audioSource = GameObject.Find("sndPainel").GetComponent<AudioSource>();
		AudioSource.PlayClipAtPoint (audioSource.GetComponent<AudioSource>().clip, new Vector3(0, 0, 0));
	}

	private void OnSetCredits( DatabaseHandler.OnSetCreditsEvent e){
		creditos = e.Value;
	}

	/// <summary>
	/// Every change to premio goes through ZeraPremio or SetPremio, so the value stored under
	/// "premio" follows it.
	/// </summary>
	private void ZeraPremio(){
		premio = 0;
		AtualizaPremioSalvo();
	}
	public void SetPremio(int num){
		premio = num;
		AtualizaPremioSalvo();
	}

	private void AtualizaPremioSalvo(){
		PlayerPrefs.SetInt("premio", premio);
		PrefsDisco.SalvarPremioPendente();
		PlayerPrefs.Save();
	}
	public int premio;

	public GameObject Cartela1, Cartela2, Cartela3, Cartela4;
	public cartelaFarao cart_script1, cart_script2, cart_script3, cart_script4;
	public Text txtSorteado;
	public GameObject e_painel;
	public bool firstExtra;

	private List <int> ImpToLog(int[] narr){
		List <int> lgrr = new List<int>();
		for (int i = 0; i < narr.Length; i++){
			lgrr.Add(narr[i]);
		}
		return lgrr;
	}

	/// <summary>
	/// The menu, change, bet and turbo buttons all ignore input until the cards are dealt.
	/// </summary>
	private void btMenu(){
		if(!cartelasProntas){
			return;
		}
		showMenu();
	}
	/// <summary>
	/// New cards can only be dealt between rounds, outside an extra-ball phase and outside auto
	/// mode.
	/// </summary>
	private void btTroca(){
		server.resetActivity();
		if(!cartelasProntas){
			return;
		}
		if(!Jogou && !temExtra && !modoAuto){
			StartCoroutine(ShuffleTrue());
		}
	}
	private void btAposta(){
		server.resetActivity();
		if(!cartelasProntas){
			return;
		}
		if(!Jogou && !temExtra && !modoAuto){
			Aposta();
		}
	}
	/// <summary>
	/// During the extra-ball phase this buys one ball; comprou blocks another purchase until
	/// addExtra finishes its half-second wait. Otherwise it plays, in turbo only if the round is
	/// fresh and the balls are cleared.
	/// </summary>
	private void btTurbo(){
		server.resetActivity();
		if(!cartelasProntas){
			return;
		}
		cliques = 0;
		if(comprou || anular){
			return;
		}
		if(temExtra && !comprou){
			comprou = true;
			StartCoroutine(addExtra());
		} else if(!modoAuto && !temExtra){
			txtJoga.text = Idioma.Get("Play");
			txtTurbo.text = Idioma.Get("Turbo");
			if(!Jogou && limpo){
				turbo = true;
			}
			Joga();
		}
	}

	/// <summary>
	/// Invoked every 0.9 s in auto mode. It blinks the auto label and schedules atraso.
	/// </summary>
	private void jogaAuto(){
		if(txtAuto.text == string.Empty){
			txtAuto.text = Idioma.Get("PlayAuto");
		} else {
			txtAuto.text = string.Empty;
		}
		if(modoAuto){
			StartCoroutine(atraso());
		}
	}

	/// <summary>
	/// After 4 s, if auto mode is still on, it buys extra balls while fewer than pifias were bought
	/// this round; otherwise it plays.
	/// </summary>
	IEnumerator atraso(){
		yield return new WaitForSeconds(4f);
		if(modoAuto){
			turbo = false;
			if(pifias > 0 && temExtra && contaModoAuto < pifias){
				btTurbo();
			} else {
				btJoga();
			}
		}
	}

	/// <summary>
	/// pifias is the number of extra balls auto mode buys per round, as set in AutoSet;
	/// contaModoAuto counts the balls bought and is zeroed by Reset.
	/// </summary>
	int pifias = 0, contaModoAuto = 0;

	private void btAuto(){
		dAuto();
	}
	/// <summary>
	/// Switching auto off stops the repeat at once. Switching it on only opens the setup panel, and
	/// OnSetAuto starts play after confirmation.
	/// </summary>
	public void dAuto(){
		server.resetActivity();
		if(sPgt){
			return;
		}
		if(modoAuto){
			modoAuto = false;
			CancelInvoke("jogaAuto");
			txtAuto.text = Idioma.Get("PlayAuto");
			pnAuto.SetActive(modoAuto);
		} else {
			autoSet.GetComponent<AutoSet>().onSet -= OnSetAuto;
			autoSet.GetComponent<AutoSet>().onSet += OnSetAuto;
			autoSet.SetActive(true);
			pifias = 0;
		}
	}

	/// <summary>
	/// A value below 0 means the setup was cancelled and auto mode stays off.
	/// </summary>
	private void OnSetAuto(int a){
		if(a > -1){
			pifias = a;
			InvokeRepeating("jogaAuto", 0f, 0.9f);
			modoAuto = true;
			print("Comprar: " + pifias);
			contaModoAuto = 0;
		}
		pnAuto.SetActive(modoAuto);
	}

	private void btJoga(){
		server.resetActivity();
		if(!cartelasProntas || sPgt){
			return;
		}
		cliques = 0;
		turbo = false;
		Joga();
		txtJoga.text = Idioma.Get("Play");
		txtTurbo.text = Idioma.Get("Turbo");
	}

	public GameObject pgtScreen;
	public Text pgtCredito, pgtDinheiro;
	public bool sPgt = false;

	public bool comprou;
	public GameObject btnJoga, btnTurbo, btnAposta, btnTroca, btnAuto, btnMenu;

	public GameObject portaAcumulado;
	public UnityEngine.GameObject fundo1, fundo2, fundo3, fundo4;
	public Text txtAposta, txtPremio, txtCredito, txtValor;

	public int curBall;
	public GameObject bola, bola2, bola3;

	public int vez=0;

	public bool painel_aberto;
	public float pnx;

	public bool pagando;

	public GameObject bar;
	public bool Jogou;
	public bool modoAuto;

	public bool temExtra;
	public GameObject divider;
	public int ValorAposta;

	public Text txtAcumulado;

	public GameObject[] extraGratis;
	public bool temGratis;
	public int GratisPos,Price;

	public GameObject bolao;

	public bool turbo;

	public Text txtJoga, txtTurbo, txtAuto;

	public int sorteadas;

	bool GameBegin = true;

	public RaffleManager raffleManager;

	/// <summary>
	/// Runs one draw. control marks the active cards for the log. When the admin release reads 6
	/// and the bet qualifies for the jackpot, the raffle is forced to give it; otherwise the
	/// request stays armed. Balls 0–29 come every 0.15 s (0.02 s in turbo). After a one-second
	/// pause, balls 30–32 each wait up to 6 s for card sounds to finish. FinalCartela then settles
	/// the round, and play is allowed again one second later.
	/// </summary>
	IEnumerator preparaJogada()
	{
		int[] control = new int[4];
		if(cart1a){
			control[0] = 1;
		}
		if(cart2a){
			control[1] = 1;
		}
		if(cart3a){
			control[2] = 1;
		}
		if(cart4a){
			control[3] = 1;
		}
		Debug.Log("[destrava] bingo: sorteio iniciado, destrava lido = " + (!ReferenceEquals(dbase, null) ? dbase.GetDestrava().ToString() : "dbase NULO"));
		if(!ReferenceEquals(dbase, null) && dbase.GetDestrava() == 6 && !raffleManager.BingoForcado){
			if(raffleManager.AccumulatedActive){
				Debug.Log("[destrava] acumulado 6 (bingo) solto pelo administrador — proxima cartela sai premiada");
				raffleManager.ForcarBingo();
			} else {
				Debug.Log("[destrava] acumulado 6 pedido, mas a aposta atual nao da direito ao acumulado — pedido CONTINUA armado");
			}
		}
		// The raffle sequence replaces the buffer; indices 0–32 are read here, and extra balls
		// later overwrite positions from 33 on.
		bolas = raffleManager.StartRaffle(ValorAposta, cartelas).ToArray();
		logEnviado = false;
		LogJogada.instance.initBingo(creditos, ValorAposta, control, bolas, numsCartela1, numsCartela2, numsCartela3, numsCartela4, modoAuto, "Pharaos");
		// From here a play log is pending, to be sent once by Reset, fastPay or bonusEnd.
		logPendente = true;
		if(cartelas == 4 && aposta > 2){
			cart_script1.desativaAcumulado (true);
			cart_script2.desativaAcumulado (true);
			cart_script3.desativaAcumulado (true);
			cart_script4.desativaAcumulado (true);
		}
		isEligable = false;
		BlockInterface();
		txtPremio.text = Idioma.Get("GoodLuck");
		bolao.SetActive(true);
		vez = 0;
		sorteadas = 0;
		bar.SetActive (false);
		Vector3 ppS = e_painel.transform.localPosition;
		ppS.x = pnx;
		e_painel.transform.localPosition = ppS;
		yield return new WaitForSeconds(.09f);
		if(Lotto!=null) {
			Lotto.IncSeq();
		}
		while(curBall < 30){
			txtSorteado.text = bolas[curBall].ToString("");
			if (cart1a) {
				cart_script1.check (bolas [curBall]);
			}
			if (cart2a) {
				cart_script2.check (bolas [curBall]);
			}
			if (cart3a) {
				cart_script3.check (bolas [curBall]);
			}
			if (cart4a) {
				cart_script4.check (bolas [curBall]);
			}
			INNumByGrp(txtSorteado.text);
			curBall++;
			if(turbo){
				yield return new WaitForSeconds(0.02f);
			} else {
				yield return new WaitForSeconds(0.15f);
			}
			sorteadas++;
		}
		cart_script1.desativaAcumulado (false);
		cart_script2.desativaAcumulado (false);
		cart_script3.desativaAcumulado (false);
		cart_script4.desativaAcumulado (false);
		yield return new WaitForSeconds(1f);
		bar.SetActive(true);
		while(curBall < 33){
			float w = Time.time + 6f;
			while((cart_script1.anySound() || cart_script2.anySound() || cart_script3.anySound() || cart_script4.anySound()) && Time.time < w) {
				yield return new WaitForSeconds(0.2f);
			}
			txtSorteado.text = bolas[curBall].ToString("");
			if (cart1a) {
				cart_script1.check (bolas [curBall]);
			}
			if (cart2a) {
				cart_script2.check (bolas [curBall]);
			}
			if (cart3a) {
				cart_script3.check (bolas [curBall]);
			}
			if (cart4a) {
				cart_script4.check (bolas [curBall]);
			}
			INNumByGrp(txtSorteado.text);
			curBall++;
			if(turbo){
				yield return new WaitForSeconds(0.001f);
			} else {
				yield return new WaitForSeconds(0.15f);
			}
			sorteadas++;
		}
		FinalCartela();
		btnJoga.GetComponent<Button>().interactable = true;
		btnTurbo.GetComponent<Button>().interactable = true;
		yield return new WaitForSeconds(1f);
		isEligable = true;
		turbo = false;
		sorteando = false;
	}

	/// <summary>
	/// Slides the prize panel left by 0.1 per step for up to 8 steps, stopping early once x reaches
	/// -3.72.
	/// </summary>
	IEnumerator abrePainel(){
		if(painel_aberto){
			yield break;
		}
		playPainel();
		if(e_painel.transform.localPosition.x == pnx - 0.08f){
			painel_aberto = true;
			yield break;
		}
		for(int i = 0; i < 8; i++){
			if(e_painel.transform.localPosition.x > -3.72f){
				Vector3 ppA = e_painel.transform.localPosition;
				ppA.x -= 0.1f;
				e_painel.transform.localPosition = ppA;
			}
			yield return new WaitForSeconds(0.01f);
		}
		painel_aberto = true;
	}

	void demoPadroes(){
		cart_script1.Reset();
		switch(UnityEngine.Random.Range(1, 7)){
		case 1:
			StartCoroutine(demoPadrao1());
			break;
		case 2:
			StartCoroutine(demoPadrao2());
			break;
		case 3:
			StartCoroutine(demoPadrao3());
			break;
		case 4:
			StartCoroutine(demoPadrao1());
			StartCoroutine(demoPadrao2());
			StartCoroutine(demoPadrao3());
			break;
		case 5:
			StartCoroutine(demoPadrao2());
			StartCoroutine(demoPadrao3());
			break;
		case 6:
			StartCoroutine(demoPadrao1());
			StartCoroutine(demoPadrao3());
			break;
		case 7:
			StartCoroutine(demoPadrao1());
			StartCoroutine(demoPadrao2());
			break;
		}
	}

	IEnumerator demoPadrao1(){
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

	IEnumerator demoPadrao2(){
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

	IEnumerator demoPadrao3(){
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
	/// Sums the winnings of the four cards into premio. If any card offers an extra ball, it opens
	/// the extra-ball phase with Extra/Cancel on the turbo and play buttons. A free-ball slot is
	/// drawn only on the first settle after the base 33 balls.
	/// </summary>
	void FinalCartela(){
		int Ganho = cart_script1.Ganho(aposta) + cart_script2.Ganho(aposta) + cart_script3.Ganho(aposta) + cart_script4.Ganho(aposta);
		SetPremio(Ganho);
		if(premio > 0){
			txtPremio.text = Idioma.Get("Prize") + ": " + premio.ToString("");
		}
		if (cart_script1.temExtra () || cart_script2.temExtra () || cart_script3.temExtra () || cart_script4.temExtra ()) {
			temExtra = true;
			pnExtra.SetActive (temExtra);
			BlockInterface();
			txtTurbo.text = Idioma.Get("Extra");
			txtJoga.text = Idioma.Get("Cancel");
			btnJoga.GetComponent<Button>().interactable = true;
			btnTurbo.GetComponent<Button>().interactable = true;
			turbo = false;
			StartCoroutine (abrePainel ());
			txtAposta.text = Idioma.Get("ExtraBall");
			if(conta.Conta == 63){
				firstExtra = true;
			}
			if(!temGratis && sorteadas == 33){
				geraGratis();
			}
		} else {
			temExtra = false;
			pnExtra.SetActive (temExtra);
			txtAposta.text = Idioma.Get("BetColon");
			if(premio == 0){
				txtPremio.text = Idioma.Get("PressPlayA");
			}
		}
	}

	/// <summary>
	/// Deals the cards: the first 60 numbers of the shuffled pool 1–90 go 15 per card, so no number
	/// is shared between cards. The buffer is seeded with the same 60 numbers and shuffled, and the
	/// cards are handed to raffleManager before play is allowed.
	/// </summary>
	IEnumerator ShuffleTrue() {
		numsCartela1 = new int[15];
		numsCartela2 = new int[15];
		numsCartela3 = new int[15];
		numsCartela4 = new int[15];
		int[] ccnum;
		ccnum = new int[90];
		shuffle(numeros);
		yield return new WaitForSeconds(.05f);
		for (int i = 0; i < 90; i++) {
			ccnum [i] = numeros [i];
		}
		for (int i = 0; i < 15; i++) {
			numsCartela1 [i] = ccnum [i];
			numsCartela2 [i] = ccnum [i + 15];
			numsCartela3 [i] = ccnum [i + 30];
			numsCartela4 [i] = ccnum [i + 45];
			cart_script1.setNum (i, ccnum [i]);
			cart_script2.setNum (i, ccnum [i + 15]);
			cart_script3.setNum (i, ccnum [i + 30]);
			cart_script4.setNum (i, ccnum [i + 45]);
			bolas [i] = ccnum [i];
			bolas [i + 15] = ccnum [i + 15];
			bolas [i + 30] = ccnum [i + 30];
			bolas [i + 45] = ccnum [i + 45];
		}
		shuffle(bolas);
		cards.Clear();
		cards.Add(ImpToLog(numsCartela1));
		cards.Add(ImpToLog(numsCartela2));
		cards.Add(ImpToLog(numsCartela3));
		cards.Add(ImpToLog(numsCartela4));
		raffleManager.SetCards(cards);
		cartelasProntas = true;
	}

	public void atualizaPreco() {
		if(temExtra){
			txtValor.text = atualizaPreco2();
		} else {
			txtValor.text = ValorAposta.ToString("");
		}
	}

	/// <summary>
	/// Price of the next extra ball. It is free when the current ball index is the free slot.
	/// Otherwise it is the sum of the cards' extra values times aposta, with a minimum of aposta:
	/// values 3+0+5+0 at aposta 2 give 16, and all zeros give 2.
	/// </summary>
	string atualizaPreco2() {
		if(temGratis && GratisPos == curBall){
			Price = 0;
			return "0";
		}
		int preco = cart_script1.valorExtra() + cart_script2.valorExtra() + cart_script3.valorExtra() + cart_script4.valorExtra();
		preco = preco * aposta;
		if(preco <= 0){
			preco = aposta;
		}
		Price = preco;
		return preco.ToString("");
	}

	/// <summary>
	/// Picks a slot from 0 to 7 (Range excludes 8) and shows its marker; GratisPos 33+slot is the
	/// ball index that will be free.
	/// </summary>
	void geraGratis() {
		int gera = UnityEngine.Random.Range(1,10);
		if(gera > 0){
			int num = UnityEngine.Random.Range(0,8);
			extraGratis[num].SetActive(true);
			temGratis = true;
			GratisPos = 33 + num;
		}
	}

	/// <summary>
	/// Sells one extra ball unless the round was annulled by a payment. The sale happens only while
	/// the phase is open, curBall + 1 &lt; 43, and the price fits within credits plus the pending
	/// prize. The price is taken from credits, feeds the jackpot, is counted as bet, and the drawn
	/// ball is checked on all four cards. When curBall reaches 42, the phase closes.
	/// </summary>
	IEnumerator addExtra() {
		if(!anular){
			atualizaPreco2();
			if (sorteadas == 33){
				vez = 0;
			}
			sorteadas++;
			if(temExtra && curBall + 1 < 43 && Price <= creditos + premio){
				bolas[curBall] = raffleManager.RaffleExtra(Price);
				txtSorteado.text = bolas[curBall].ToString("");
				creditos -= Price;
				SetAcumulado(Price);
				dbase.IncreaseApostado(Price * variaveis.CurrentGameCoin);
				dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
				INNumByGrp(txtSorteado.text);
				cart_script1.check(bolas[curBall]);
				cart_script2.check(bolas[curBall]);
				cart_script3.check(bolas[curBall]);
				cart_script4.check(bolas[curBall]);
				LogJogada.instance.addExtra(curBall, bolas[curBall], Price);
				if(Price == 0){
					StartCoroutine(addGratis());
				}
				contaModoAuto++;
				curBall++;
				FinalCartela();
			}
			if(curBall == 42){
				temExtra = false;
				pnExtra.SetActive (temExtra);
				txtAposta.text = Idioma.Get("BetColon");
				txtPremio.text = Idioma.Get("PressPlayA");
				txtTurbo.text = Idioma.Get("Turbo");
				txtJoga.text = Idioma.Get("Play");
			}
			yield return new WaitForSeconds(.5f);
			comprou = false;
		} else {
			yield break;
		}
	}

	/// <summary>
	/// Ends the free offer at once and hides its marker 0.3 s later.
	/// </summary>
	IEnumerator addGratis() {
		temGratis = false;
		yield return new WaitForSeconds(.3f);
		extraGratis[GratisPos-33].SetActive(false);
	}

	/// <summary>
	/// Fisher–Yates shuffle in place: Random.Range with ints excludes the upper bound, so rand lies
	/// in [i, Length-1].
	/// </summary>
	void shuffle(int[] array) {
		for(int i = 0; i < array.Length; i++) {
			int temp = array[i];
			int rand = UnityEngine.Random.Range(i, array.Length);
			array[i] = array[rand];
			array[rand] = temp;
		}
	}

	/// <summary>
	/// Pays a pending prize like fastPay. After a 1.5 s pause it clears the paying flag and resets
	/// the round, then refreshes LockCheck if a payment is pending there.
	/// </summary>
	IEnumerator bonusEnd(){
		if(logPendente){
			double acm = acumMin / 100d;
			FechamentoRodada.Protegido("sendBingoLog", () => {
				LogJogada.instance.sendBingoLog(cart_script1.Ganho(aposta), cart_script2.Ganho(aposta), cart_script3.Ganho(aposta), cart_script4.Ganho(aposta), premio, acm, (creditos + premio));
			});
			logEnviado = true;
			logPendente = false;
		}
		if(premio > 0){
			if(cart_script1.pagouAcumulado || cart_script2.pagouAcumulado || cart_script3.pagouAcumulado || cart_script4.pagouAcumulado){
				FechamentoRodada.Protegido("ResetAcumBingo", () => dbase.ResetAcumBingo());
				acumMin = dbase.acum6ini;
				FechamentoRodada.Protegido("GetDbValues", () => GetDbValues());
			}
			creditos += premio;
			dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
			txtPremio.text = Idioma.Get("Paid") + ": " + premio.ToString("");
			FechamentoRodada.Protegido("IncreasePremiado", () => dbase.IncreasePremiado(premio * variaveis.CurrentGameCoin));
			ZeraPremio();
			anular = true;
			yield return new WaitForSeconds(1.5f);
			pagando = false;
			Reset();
		}
		if(LockCheck.instance != null && LockCheck.instance.sPgt){
			LockCheck.instance.updatePGS();
		}
	}

	/// <summary>
	/// Handles each press of Play. It returns early while server credit is blocked or a draw is
	/// still settling. A press after a round closes the raffle, and a pending prize is paid instead
	/// of playing. A fresh round with enough credit debits the bet, grows the jackpot and starts
	/// the draw. After all 33 balls, a press without a prize just resets the round.
	/// </summary>
	void Joga(){
		if ((UnityEngine.Object)ServerCreditManager.Instance != (UnityEngine.Object)null && ServerCreditManager.Instance.IsBlocked()) {
			return;
		}
		temExtra = false;
		pnExtra.SetActive(temExtra);
		if (!isEligable) {
			return;
		}
		if(Jogou && !pagando){
			raffleManager.FinishGame(premio);
			if(raffleManager.BingoForcado){
				raffleManager.PararDeForcarBingo();
				TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
			}
		}
		if (premio > 0) {
			pagando = true;
			Jogou = true;
			StartCoroutine(bonusEnd());
			return;
		}
		if(pagando){
			return;
		}
		if (ValorAposta <= creditos) {
			if(!Jogou && !painel_aberto && curBall == 0){
				Jogou = true;
				bolao.SetActive (true);
				creditos = creditos - ValorAposta;
				dbase.IncreaseApostado(ValorAposta * variaveis.CurrentGameCoin);
				dbase.SetCredito(creditos, variaveis.CurrentGameCoin);
				Vector3 ppC = e_painel.transform.localPosition;
				ppC.x = pnx;
				e_painel.transform.localPosition = ppC;
				SetAcumulado(ValorAposta);
				sorteando = true;
				StartCoroutine (preparaJogada());
			} else {
				if(curBall >= 33){
					if(premio > 0){
						StartCoroutine(bonusEnd());
					} else {
						Reset();
					}
				}
			}
		}
	}
}
