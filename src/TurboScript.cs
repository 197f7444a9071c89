/*
 * Runs a bingo-style machine round with four 15-number cards dealt from 1–90. A round takes the
 * bet from credit, animates 33 drawn balls, offers up to three paid extra balls, and then pays and
 * logs the prize. Unity's Update polls the keyboard every frame and sends keys to the same
 * handlers the on-screen buttons use. Shared fields (limpar, pagando, naometoque, TemExtra,
 * extracnt, sorteadas) decide what joga does next, and sorteadas indexes the ball order held in
 * bolas. Credit is kept in game units and written to Database scaled by variaveis.CurrentGameCoin.
 * fastReset must finish and set ready before play, bet or buy actions respond.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Leguar.TotalJSON;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Globalization;
using BestHTTP;

public partial class TurboScript : MonoBehaviour
{
	/// <summary>
	/// Optional; when set, its sequence is advanced once for each round started in jogaTodaNumera.
	/// </summary>
	public LottoSeq Lotto;

	/// <summary>
	/// Shown or hidden once in Start, according to SystemConfig.pixEnabled.
	/// </summary>
	public GameObject pixButton;

	public Toggle tMenu;

	/// <summary>
	/// pnAuto is visible while auto play is on; pnExtra is visible while an extra-ball offer is
	/// open.
	/// </summary>
	public GameObject pnAuto;
	public GameObject pnExtra;

	/// <summary>
	/// Auto-play settings panel. While it is active, the V, G and B keys drive its confirm,
	/// purchase and cancel buttons instead of the game.
	/// </summary>
	public GameObject autoSet;

	/// <summary>
	/// Toggled with T only while no round, payout or auto play is running; while it is open,
	/// teclado stops before any game key.
	/// </summary>
	public GameObject helpScr;

	public Text txtID;

	public Text pgtDisp;

	/// <summary>
	/// Hidden entry field revealed by showPass; pagamentoManual compares its text with the stored
	/// pgtPass preference.
	/// </summary>
	public SubmitInputField pgPass;

	/// <summary>
	/// Counts showPass calls. The third call reveals the field and sets the counter back to 0.
	/// </summary>
	int hiddIndex;

	public Button[] btnsMenus;

	/// <summary>
	/// logPendente is set once initBingo has logged a round and stays set until its result is sent.
	/// logEnviado stops reset from sending that result a second time.
	/// </summary>
	bool logPendente;
	bool logEnviado;
	/// <summary>
	/// True from the moment joga charges the bet until the 33-ball draw ends; OnPrintCo and the T
	/// key wait on it.
	/// </summary>
	bool emJogo;
	bool servidorOcupado;
	/// <summary>
	/// Cleared every time a keyboard key adds credit.
	/// </summary>
	int clu;
	/// <summary>
	/// extrasNoAuto counts extras bought since auto play started or the last reset; atraso compares
	/// it with eAuto, the per-round extra limit chosen in the auto panel.
	/// </summary>
	int extrasNoAuto;
	int eAuto;
	/// <summary>
	/// Stops the first reset from trying to send a round log before any round has been played.
	/// </summary>
	bool primeiraRodada = true;
	/// <summary>
	/// Blocks a second comprarExtra from running while one is still inside its waits.
	/// </summary>
	bool comprandoExtra;

	/// <summary>
	/// ServerGame component on the same object, fetched in Start. It supplies the device id and
	/// remote credit value and takes activity resets.
	/// </summary>
	ServerGame server;
	public string pais;
	/// <summary>
	/// Jackpot value in database units, stored in accumulated slot 5; logs receive it divided by
	/// 100. acupor is the percentage of each stake added to it.
	/// </summary>
	public double acumMin;
	public Database dbase;
	public double acupor;

	/// <summary>
	/// Whether each card is in play. abre_fecha toggles them and never turns off the last active
	/// one.
	/// </summary>
	public bool cart1a;
	public bool cart2a;
	public bool cart3a;
	public bool cart4a;

	public bool modoAuto;
	/// <summary>
	/// True from the start of a round until its prize is paid; while set, bet changes, card toggles
	/// and new cards are refused.
	/// </summary>
	public bool pagando;

	public AudioSource beep;

	/// <summary>
	/// Holds 1..90 (filled in Start) and is shuffled in place each time cards are dealt.
	/// </summary>
	public int[] numeros = new int[90];
	/// <summary>
	/// Credit in game units, which is the database value divided by CurrentGameCoin.
	/// </summary>
	public float credito = 4000f;
	/// <summary>
	/// Number of active cards; valorAposta is aposta times this.
	/// </summary>
	public int cartelas = 4;

	/// <summary>
	/// Switches the Button components on or off rather than their interactable flag.
	/// </summary>
	void ctrlMenu(bool x){
		foreach(Button b in btnsMenus){
			b.enabled=x;
		}
	}

	/// <summary>
	/// Example: the first two calls only count; the third clears and shows the entry field.
	/// </summary>
	public void showPass(){
		hiddIndex++;
		if(hiddIndex > 2){
			
			pgPass.text=string.Empty;
			pgPass.gameObject.SetActive(true);
			hiddIndex=0;
		}
	}

	/// <summary>
	/// Acts only while the payout screen is open. A matching entry closes the field and calls
	/// RetirarPagamento, which, with sPgt already true, performs the cash-out.
	/// </summary>
	public void pagamentoManual(){

		if(!sPgt)return;

		if(pgPass.text != PlayerPrefs.GetString("pgtPass","1234"))return;

		GlobalDatabase.MarcaOrigemSaida("senha");
		pgPass.text=string.Empty;
		pgPass.gameObject.SetActive(false);
		hiddIndex=0;

		RetirarPagamento();
	}

	/// <summary>
	/// Set while sendCobrar runs and while pagamentoClick opens a payout; the R key and payout
	/// clicks check it.
	/// </summary>
	bool assincPgt;

	/// <summary>
	/// Reports the payout to the server. tipo 0, sent when the payout screen opens, sets
	/// descreditado only on a success reply whose msg is Descreditado. tipo 1, sent after cash-out,
	/// starts a new attempt until a success reply with msg Cobrado arrives. With no response at
	/// all, it clears descreditado and makes no further attempt.
	/// </summary>
	IEnumerator sendCobrar(int tipo){
		print("sendcobrar "+tipo);
		assincPgt = true;

		if(tipo==0){
			descreditado=false;
		}

		// The device id and request type go as query parameters to cobrar.php on the configured
		// server address.
		string url=Configs.Instance.Server.Address+ "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID + "&tipo=" + tipo; 
		HTTPRequest request = new HTTPRequest(new Uri(url));
		yield return request.Send();
		if (request.Response != null) {
				JSON js = null;
				// Parse errors are swallowed, leaving js null so the branch below handles an
				// unreadable body.
				try { js = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
				if (js == null) {
					// On an unreadable body, tipo 0 simply clears the flag, while tipo 1 starts
					// another request.
					if (tipo == 0) descreditado = false; else StartCoroutine(sendCobrar(tipo));
					assincPgt = false;
					yield break;
				}

				if(tipo == 0){
				if(js.ContainsKey("success")){
					if(js.GetInt("success") == 1 && js.GetString("msg") == "Descreditado"){
						descreditado = true;
					}else{
						descreditado = false;
					}
				}else{
					descreditado = false;
				}
			
				}else{
				if(js.ContainsKey("success")){
					if(js.GetInt("success") == 1 && js.GetString("msg") == "Cobrado"){
						descreditado = false; 
					}else{
						StartCoroutine(sendCobrar(tipo));
					}
				}else{
					StartCoroutine(sendCobrar(tipo));
				}
				}
		}else{
			descreditado = false;
		}
		assincPgt=false;
	}

	/// <summary>
	/// Ball order of the current round. StartRaffle replaces it, and index sorteadas is the next
	/// ball to show.
	/// </summary>
	public int[] bolas = new int[60];

	/// <summary>
	/// Runs when the player cancels the extra offer. It rereads the full raffle order and drops
	/// each extra slot the player did not buy into its end position, so the unbought balls are
	/// revealed. Slots flagged in dup were already bought and are skipped.
	/// </summary>
	private void extraSort(){
		bolas = raffleManager.GetAllRaffledNumbers ().ToArray ();
		int sorteadas = 32; // the draw's 33 balls: slot k's extra is ball 32 + k of the order, bought or not

	beep.Stop ();

		if (!dup [0]) {
			int corA = bolas [sorteadas + 1];
			clone = (GameObject)Instantiate (Extras [0], extraFim1.position, extraFim1.rotation);
			addClone (clone);
			myPathTurbo mp = clone.GetComponent<myPathTurbo> ();
			mp.setCor (corA);
			mp.cor = corA;
		clone.tag = "clone";
		extraX1.SetActive(true);
		}

		if (!dup [1]) {
			int corB = bolas [sorteadas + 2];
			clone = (GameObject)Instantiate (Extras [1], extraFim2.position, extraFim2.rotation);
			addClone (clone);
			myPathTurbo mp = clone.GetComponent<myPathTurbo> ();
			mp.setCor (corB);
			mp.cor = corB;
		clone.tag = "clone";
		extraX2.SetActive(true);
		}

		if (!dup [2]) {
			int corC = bolas [sorteadas + 3];
			clone = (GameObject)Instantiate (Extras [2], extraFim3.position, extraFim3.rotation);
			addClone (clone);
			myPathTurbo mp = clone.GetComponent<myPathTurbo> ();
			mp.setCor (corC);
			mp.cor = corC;
			clone.tag = "clone";

		extraX3.SetActive(true);
		}
	}

	/// <summary>
	/// Parents the clone under the game transform and applies a fixed scale, because the prefab is
	/// instantiated at a world position and then reparented.
	/// </summary>
	void addClone(GameObject go){
		go.transform.SetParent (game);
		go.transform.localScale = Vector3.one * 0.00552869f;
	}

	void globoProblem(bool x){
	}

	/// <summary>
	/// Play and turbo are locked only while a round is on the board (limpar). The auto button stays
	/// usable during auto play so the player can stop it.
	/// </summary>
	void lockMenuButtons(){
		if (limpar) {
			btnJoga.GetComponent<Button> ().interactable = false;
			btnTurbo.GetComponent<Button> ().interactable = false;
		}
		if (!modoAuto) {
			btnAuto.GetComponent<Button> ().interactable = false;
		}
		btnAposta.GetComponent<Button> ().interactable = false;
		btnTroca.GetComponent<Button> ().interactable = false;
		ctrlMenu (false);
	}

	/// <summary>
	/// The auto button is always re-enabled. In auto mode the bet, card-change and menu buttons
	/// stay locked.
	/// </summary>
	void checkMenuButtons(){
		btnAuto.GetComponent<Button> ().interactable = true;
		if (modoAuto)
			return;
		btnAposta.GetComponent<Button> ().interactable = true;
		btnTroca.GetComponent<Button> ().interactable = true;
		ctrlMenu (true);
	}

	/// <summary>
	/// Clears the board for a new round. If the previous round's result was logged with initBingo
	/// but never sent, it is sent first.
	/// </summary>
	void reset(){
		extrasNoAuto = 0;
		if (!logEnviado && !primeiraRodada) {
			double corrigido = (acumMin / 100d);
			if (logPendente) {
				FechamentoRodada.Protegido ("sendBingoLog", delegate {
					LogJogada.instance.sendBingoLog (
						Cartela1.Ganho (aposta), 
						Cartela2.Ganho (aposta), 
						Cartela3.Ganho (aposta), 
						Cartela4.Ganho (aposta), 
						premio, corrigido, ((int)credito + premio));
				});
				logEnviado = true;
				logPendente = false;
			}
		}
		primeiraRodada = false;

		// Removes every ball created by jaBola, comprarExtra and extraSort, since each of them is
		// tagged clone.
		GameObject[] clones = GameObject.FindGameObjectsWithTag ("clone");
		foreach (GameObject c in clones) {
			Destroy (c);
		}

		// A fresh array clears which extra slots were bought.
		dup = new bool[3];
		naometoque = false;
		novarodada = true;
		limpar = false;
		sorteadas = 0;

		// Moves fim and fim2 back to the x positions recorded in Start.
		Vector3 pos = fim.position;
		pos.x = posF;
		fim.position = pos;
		pos = fim2.position;
		pos.x = posF2;
		fim2.position = pos;

		// Resetting vez makes the next ball use the bola1 prefab again.
		vez = 0;
		extra.SetActive (false);

		Cartela1.reset ();
		Cartela2.reset ();
		Cartela3.reset ();
		Cartela4.reset ();

		TemExtra = false;
		pnExtra.SetActive (TemExtra);
		extracnt = 0;
		txtInfo.text = Idioma.Get ("PressPlayA");
		invocou = false;
		txtJoga.text = Idioma.Get ("PlayLabel");
		txtTurbo.text = Idioma.Get ("Turbo");
		turbo = false;

		extraX1.SetActive (false);
		extraX2.SetActive (false);
		extraX3.SetActive (false);
	}

	GameObject clone;
	public GameObject divisor;
	public GameObject bola1;
	public GameObject bola2;
	public GameObject startPos;
	public myPathTurbo cScript;
	public Transform lastClone;

	/// <summary>
	/// vez alternates between 0 and 1 to pick the bola1 or bola2 prefab. sorteadas counts the balls
	/// shown this round and indexes bolas.
	/// </summary>
	public int vez;
	public int sorteadas;

	/// <summary>
	/// True while balls are being drawn; it keeps joga from taking its reset branch mid-draw.
	/// </summary>
	public bool naometoque;
	public bool novarodada;

	public Transform game;

	public GameObject fundo1;
	public GameObject fundo2;
	public GameObject fundo3;
	public GameObject fundo4;

	public GameObject Cartela_1;
	public GameObject Cartela_2;
	public GameObject Cartela_3;
	public GameObject Cartela_4;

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

	public GameObject globo;
	public GameObject boca;
	public GameObject bolao;

	public bool limpar;

	/// <summary>
	/// The four cards' numbers, each sorted ascending; they are sent with the round log.
	/// </summary>
	private int[] sorteados9090 = new int[15];
	private int[] sorteados9091 = new int[15];
	private int[] sorteados9092 = new int[15];
	private int[] sorteados9093 = new int[15];

	/// <summary>
	/// Deals new cards. Shuffled positions 0–14, 15–29, 30–44 and 45–59 of 1..90 become cards 1–4.
	/// The same 60 numbers also seed bolas, which StartRaffle replaces when a round starts. The
	/// sorted cards are handed to raffleManager, and only then is ready set.
	/// </summary>
	IEnumerator fastReset(){
		int[] clus = new int[90];
		sorteados9090 = new int[15];
		sorteados9091 = new int[15];
		sorteados9092 = new int[15];
		sorteados9093 = new int[15];
		shuffle (numeros);

		yield return new WaitForSeconds (0.05f);
		for (int i = 0; i < 90; i++) {
			clus [i] = numeros [i];
		}
		for (int j = 0; j < 15; j++) {
			sorteados9090 [j] = clus [j];
			sorteados9091 [j] = clus [j + 15];
			sorteados9092 [j] = clus [j + 30];
			sorteados9093 [j] = clus [j + 45];

			// Example: if numeros starts 17, 3, 58 after shuffling, card 1 holds 17, 3 and 58
			// among its fifteen and shows them as 3, 17, 58.
			bolas [j] = clus [j];
			bolas [j + 15] = clus [j + 15];
			bolas [j + 30] = clus [j + 30];
			bolas [j + 45] = clus [j + 45];
		}
		shuffle (bolas);

		sorteados9090 = sorteados9090.OrderBy (m => m).ToArray ();
		sorteados9091 = sorteados9091.OrderBy (m => m).ToArray ();
		sorteados9092 = sorteados9092.OrderBy (m => m).ToArray ();
		sorteados9093 = sorteados9093.OrderBy (m => m).ToArray ();

		for (int i = 0; i < 15; i++) {
			Cartela1.setNum (i, sorteados9090 [i]);
			Cartela2.setNum (i, sorteados9091 [i]);
			Cartela3.setNum (i, sorteados9092 [i]);
			Cartela4.setNum (i, sorteados9093 [i]);
		}
		Cartela1.reset ();
		Cartela2.reset ();
		Cartela3.reset ();
		Cartela4.reset ();

		cards.Clear();
		cards.Add(jForList(sorteados9090));
		cards.Add(jForList(sorteados9091));
		cards.Add(jForList(sorteados9092));
		cards.Add(jForList(sorteados9093));
		raffleManager.SetCards(cards);

		ready=true;
	}

	/// <summary>
	/// Invoked every second while an offer is open and cycles three texts: the upper-case title,
	/// then the press prompt, then the price and prize, then back to the title. ExtraExtra, called
	/// here, also refreshes premio.
	/// </summary>
	void extraInf(){
		if (txtInfo.text == Idioma.Get ("ExtraBall").ToUpper ()) {
			txtInfo.text = Idioma.Get ("PressExtra");
		} else if (txtInfo.text == Idioma.Get ("PressExtra")) {
			txtInfo.text = Idioma.Get ("ExtraBall") + ": " + ExtraExtra() + "    " + Idioma.Get ("Prize") + ": " + premio;
		}else{
			txtInfo.text = Idioma.Get ("ExtraBall").ToUpper ();
		}
	}

	/// <summary>
	/// Prize table labels filled by setInit.
	/// </summary>
	public Text txtBingo;
	public Text txtDupla;
	public Text txtLinha;
	public Text txtCanto;
	public Text txtInfo;
	public Text txtCredito;

	/// <summary>
	/// Scene points whose x positions are saved in posF and posF2 at Start and restored on reset.
	/// </summary>
	public Transform fim;
	public Transform fim2;

	/// <summary>
	/// Keeps extraInf from being scheduled twice during one offer.
	/// </summary>
	public bool invocou;

	public float posF;
	public float posF2;

	/// <summary>
	/// Shown exactly while an extra-ball offer is open.
	/// </summary>
	public GameObject extra;

	public Text txtAcumulado;
	public Text txtAposta;
	/// <summary>
	/// aposta is the stake per card, from 1 to 20; valorAposta is the total stake, aposta times
	/// cartelas.
	/// </summary>
	public int aposta;
	public int valorAposta;

	public CartelaTurbo Cartela1;
	public CartelaTurbo Cartela2;
	public CartelaTurbo Cartela3;
	public CartelaTurbo Cartela4;

	/// <summary>
	/// Extras holds one prefab per extra slot, indexed by extracnt, the count of extras bought this
	/// round.
	/// </summary>
	public bool TemExtra;
	public GameObject[] Extras;
	public int extracnt;

	/// <summary>
	/// Pays a pending prize at once, without the count-up, for OnPrintCo. It sends any pending log,
	/// resets the jackpot if a card paid it, adds the prize to credit, saves, and clears the stored
	/// prize.
	/// </summary>
	void fastPay(){
		double corrigido = (acumMin / 100d);
		if (logPendente) {
			FechamentoRodada.Protegido ("sendBingoLog", delegate {
				LogJogada.instance.sendBingoLog (
					Cartela1.Ganho (aposta), 
					Cartela2.Ganho (aposta), 
					Cartela3.Ganho (aposta), 
					Cartela4.Ganho (aposta), 
					premio, corrigido, ((int)credito + premio));
			});
			logEnviado = true;
			logPendente = false;
		}
		if (premio > 0) {
			if (Cartela1.pagouAcumulado ||
				Cartela2.pagouAcumulado ||
				Cartela3.pagouAcumulado ||
				Cartela4.pagouAcumulado) {
				FechamentoRodada.Protegido ("ResetAcumBingo", () =>
					dbase.ResetAcumBingo ());
				acumMin = dbase.acum6ini;
				FechamentoRodada.Protegido ("GetDbValues", () =>
					GetDbValues ());
			}
			credito += premio;
			dbase.SetCredito ((int)credito, variaveis.CurrentGameCoin);
			FechamentoRodada.Protegido ("IncreasePremiado", () =>
				dbase.IncreasePremiado (premio * variaveis.CurrentGameCoin));
			zeraPremio ();
			pagando = false;
			LockCheck.instance.updatePGS ();
		}
	}

	/// <summary>
	/// Set only by a sendCobrar(0) reply.
	/// </summary>
	bool descreditado;

	/// <summary>
	/// Culture used for currency text; valorFormatado replaces it on every call.
	/// </summary>
	public System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CreateSpecificCulture ("PT-BR");

	/// <summary>
	/// False until the first fastReset finishes; most player actions return early while it is
	/// false.
	/// </summary>
	bool ready;

	/// <summary>
	/// Removing before adding keeps OnPix subscribed only once, however often the Pix screen is
	/// opened.
	/// </summary>
	public void goToPix(){
		if (SystemConfig.Instance.pixEnabled) {
			if (PixManager.instance != null && PixManager.instance.pixUI != null) {
				PixManager.instance.pixUI.SetActive (true);
				PixManager.instance.onPix -= OnPix;
				PixManager.instance.onPix += OnPix;
			}
		}
	}

	/// <summary>
	/// Reloads credit and jackpot from the database after a Pix event.
	/// </summary>
	void OnPix(){
		GetDbValues();
	}

	/// <summary>
	/// After 0.1 s, starts the print coroutine if LockCheck has a payout pending and none is
	/// running. After 0.4 s more, it reads the server value. A positive value is scaled by the
	/// cents factor, added to credit divided by CurrentGameCoin, and recorded as external entry
	/// type 2. A value of -7 is a remote payout request.
	/// </summary>
	IEnumerator atualizaSaidas(){
		yield return new WaitForSeconds (0.1f);
		if (LockCheck.instance != null && LockCheck.instance.sPgt && oPrt == null){
			oPrt = StartCoroutine(OnPrintCo());
		}
		yield return new WaitForSeconds (0.4f);

		float xx = server.getValor ();
		if (xx > 0) {
			xx = xx * dbase.GetCentavosBingo();
			credito += xx / variaveis.CurrentGameCoin;

			dbase.InsertCreditsFromExternal((int)xx, 2);
			server.resetValor ();
		}else if (xx == -7){
			GlobalDatabase.MarcaOrigemSaida("site");

			helpScr.SetActive (false);
			// When idle, with no prize and no LockCheck payout, it opens the payout screen. With a
			// LockCheck payout it cashes out directly. During play it only makes sure the print
			// coroutine runs.
			if (!modoAuto && premio <= 0 && !pagando && (LockCheck.instance == null || !LockCheck.instance.sPgt)) {
				server.resetValor ();
				RetirarPagamento();
			}else if (!modoAuto && premio <= 0 && !pagando && LockCheck.instance != null && LockCheck.instance.sPgt) {
				server.resetValor ();
				dbase.CashOut();
				credito=0;
				GetDbValues();
				cliques = 0;
				sPgt = false;
				pgtScreen.SetActive (sPgt);
				checkMenuButtons();
				btnTurbo.GetComponent<Button> ().interactable = true;
			} else {
				if(LockCheck.instance != null && LockCheck.instance.sPgt && oPrt == null) {
					oPrt = StartCoroutine(OnPrintCo());
				}
			}
		}
	}

	/// <summary>
	/// Each countdown step of preFix starts the next step as a new coroutine through this method.
	/// </summary>
	public void callPrefix(){
		StartCoroutine (preFix ());
	}

	/// <summary>
	/// Unsubscribes so LockCheck and PixManager stop calling into this destroyed component.
	/// </summary>
	void OnDestroy(){
		if (LockCheck.instance != null) {
			LockCheck.instance.onPay -= OnPay;
		}
		if (PixManager.instance != null) {
			PixManager.instance.onPix -= OnPix;
		}
	}

	void OnPay(){
		GetDbValues();
	}

	/// <summary>
	/// Handle of the running OnPrintCo; null means none is running, and OnPrintCo sets it back to
	/// null when it ends.
	/// </summary>
	Coroutine oPrt;

	/// <summary>
	/// Order matters here. dbase and raffleManager must exist before GetDbValues, which writes the
	/// jackpot into raffleManager. Cards are dealt by fastReset after its own short wait.
	/// </summary>
	IEnumerator Start(){

		if (LockCheck.instance != null) {
			LockCheck.instance.onPay -= OnPay;
			LockCheck.instance.onPay += OnPay;
		}

		// The payout screen is looked up by its scene name and starts hidden.
		pgtScreen=GameObject.Find("pagamento");
		pgtScreen.SetActive (false);

		server=GetComponent<ServerGame> ();

		raffleManager = new Turbo90RaffleManager();
		raffleManager.AccumulatedActive = false;

		// XML paths under persistent data for entry and exit records.
		variaveis.path = Application.persistentDataPath + "/entrada.xml";
		variaveis.path2 = Application.persistentDataPath + "/saidas.xml";

		dbase = new Database ("hallo");

		GetDbValues ();

		lastClone = startPos.transform;

		boca.SetActive (false);
		bolao.SetActive (false);

		bolas = new int[60];
		numeros = new int[90];
		for(int i=0; i<90; i++){
			numeros [i] = i + 1;
		}

		posF = fim.position.x;
		posF2 = fim2.position.x;

		extra.SetActive (false);

		globoProblem (false);

		// Initial stake: 1 per card on 4 cards, so valorAposta is 4.
		aposta = 1;
		cartelas = 4;
		valorAposta = aposta * cartelas;
		Cartela1.setAposta (aposta);
		Cartela2.setAposta (aposta);
		Cartela3.setAposta (aposta);
		Cartela4.setAposta (aposta);

		cart1a=true;
		cart2a=true;
		cart3a=true;
		cart4a=true;

		fundo1.SetActive (false);
		fundo2.SetActive (false);
		fundo3.SetActive (false);
		fundo4.SetActive (false);

		divisor.SetActive (false);

		extraX1.SetActive (false);
		extraX2.SetActive (false);
		extraX3.SetActive (false);

		StartCoroutine (fastReset ());

		yield return new WaitForSeconds (0.1f);

		if (txtID != null) {
			txtID.text = "ID: " + server.dispositivo;
		}

		pixButton.SetActive(SystemConfig.Instance.pixEnabled);
	}

	/// <summary>
	/// Debounces credit entry. Each call adds to eFix and restarts a 33-step countdown, and preFix
	/// applies the total when the countdown runs out. Example: pressing 100 and then 200 within the
	/// countdown applies a single entry of 300.
	/// </summary>
	public void poeCredito(int a){
		server.resetActivity ();

		eFix +=a;
		if(waiter <= 0){
			waiter = 33;
			StartCoroutine (preFix ());
		}else{
			waiter = 33;
		}
	}

	public double eFix;
	public int waiter;

	/// <summary>
	/// Each step waits at least one frame, decrements waiter and chains the next step. Once waiter
	/// drops below 1, any pending eFix is applied.
	/// </summary>
	public IEnumerator preFix(){
		if (waiter < 1) {
			if (eFix > 0)
				FixEntrada ();
			waiter = 0;
		} else {
			yield return new WaitForSeconds (0.001f);
			waiter--;
			callPrefix ();
		}
	}

	/// <summary>
	/// Incoming credit closes an open payout screen first. eFix is truncated to an integer, divided
	/// by CurrentGameCoin, added to credit and recorded as external entry type 1. Example: eFix 300
	/// with coin 10 adds 30 credits.
	/// </summary>
	public void FixEntrada(){
		if (eFix > 0) {

		if (sPgt) {
			sPgt = false;
			pgtScreen.SetActive (sPgt);
			cliques = 0;
			checkMenuButtons();
			btnTurbo.GetComponent<Button> ().interactable = true;
			btnLock=false;
		}
			credito += (int)eFix / (float)variaveis.CurrentGameCoin;
			dbase.InsertCreditsFromExternal((int)eFix, 1);
			eFix = 0;
		}
	}

	/// <summary>
	/// Payout by on-screen clicks, refused during auto play, prize, payout or pending request. The
	/// third click opens the payout screen; if nothing opened (for example with zero credit), the
	/// locks are released again.
	/// </summary>
	void pagamentoClick(){
		if(modoAuto || premio>0 || pagando || assincPgt || btnLock)
			return;

		cliques++;
		if (cliques >= 3 && !sPgt) {
			assincPgt = true;
			btnLock = true;
			RetirarPagamento ();
			if (!sPgt) { assincPgt = false; btnLock = false; }
		}
	}

	public int cliques;

	void cancelarPagamento(){
		cliques = 0;
		btnLock = false;
		sPgt = false;
		pgtScreen.SetActive (sPgt);
	}

	/// <summary>
	/// Set while a click-started payout is open; cleared on cancel, cash-out and credit entry.
	/// </summary>
	bool btnLock;

	/// <summary>
	/// A two-step payout. With credit and the screen closed, it locks the menu, shows credit and
	/// money, and sends sendCobrar(0). With the screen already open, it cashes out in the database,
	/// zeroes credit, reloads, reopens the menu and sends sendCobrar(1). With no credit it does
	/// nothing.
	/// </summary>
	public void RetirarPagamento(){
		server.resetActivity ();

		// The currency culture comes from the Country preference and falls back to pt-BR.
		string country = PlayerPrefs.GetString ("Country", string.Empty);
		CultureInfo ci = System.Globalization.CultureInfo.CreateSpecificCulture ("PT-BR");
		if (country == "Brazil") {
			ci = System.Globalization.CultureInfo.CreateSpecificCulture ("pt-BR");
		} else if (country == "Portugal") {
			ci = System.Globalization.CultureInfo.CreateSpecificCulture ("pt-PT");
		} else if (country == "Spain") {
			ci = System.Globalization.CultureInfo.CreateSpecificCulture ("es-ES");
		} else if (country == "France") {
			ci = System.Globalization.CultureInfo.CreateSpecificCulture ("fr-FR");
		} else if (country == "England") {
			ci = System.Globalization.CultureInfo.CreateSpecificCulture ("en-GB");
		} else if (country == "Germany") {
			ci = System.Globalization.CultureInfo.CreateSpecificCulture ("de-DE");
		}

		if (!sPgt && credito > 0) {
			lockMenuButtons ();

			btnTurbo.GetComponent<Button> ().interactable = false;

			DateTime now = DateTime.Now;
			string date = now.ToString ("d", ci) + " - " + now.ToString ("t", ci);
			DateTime ano = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

			sPgt = true;
			pgtScreen.SetActive (sPgt);
			pgtCredito.text = Idioma.Get ("Credits") + ": " + credito;
			// Money shown equals credits times the coin value divided by 100. Example: 250 credits
			// at coin 10 show as 25.00 in the chosen currency.
			float valorPgt = (credito * variaveis.CurrentGameCoin) / 100;
			pgtDinheiro.text = valorPgt.ToString ("C", ci);
			pgtDisp.text = Idioma.Get ("Device") + ": " + server.dispositivo;

			StartCoroutine(sendCobrar(0));

		} else if (sPgt && credito > 0) {
			dbase.CashOut();
			credito = 0;
			GetDbValues ();
			cliques = 0;
			sPgt = false;
			pgtScreen.SetActive (sPgt);
			checkMenuButtons();
			btnTurbo.GetComponent<Button> ().interactable = true;
			btnLock=false;
		StartCoroutine(sendCobrar(1));
		}
	}

	void Update(){

		// A new onServer coroutine is started every frame.
		StartCoroutine(onServer());

		teclado();

		txtCredito.text = Idioma.Get ("Credit") + " " + Mathf.Floor (credito);
		txtAposta.text = valorAposta.ToString ();
	}

	/// <summary>
	/// Keyboard handler. R is checked first, so it works even while the payout screen is open (this
	/// is how the second R confirms the cash-out). After that, an open Pix or payout screen blocks
	/// all other keys.
	/// </summary>
	void teclado(){
		if (Input.GetKeyDown (KeyCode.R) && !PixManager.PixAberto) {
			RetirarPagamento ();
			return;
		}

		if(PixManager.PixAberto || sPgt)
			return;

		// Credit keys work only when the database allows keyboard credits, and the amount per key
		// depends on InterfaceMode. Example: in mode 2, key 3 adds 1000.
		if (dbase.GetCreditosPorTeclado ()) {
			if (Input.GetKeyDown (KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0) {
				clu=0;
				poeCredito (100);
			}

			if (Input.GetKeyDown (KeyCode.Alpha1) || Input.GetKeyDown (KeyCode.Keypad1)) {
				if (SystemConfig.Instance.InterfaceMode == 1) {
					clu=0;
					poeCredito (100);
				} else if (SystemConfig.Instance.InterfaceMode == 2) {
					clu=0;
					poeCredito (100);
				}
			}

			if (Input.GetKeyDown (KeyCode.Alpha2) || Input.GetKeyDown (KeyCode.Keypad2)) {
				if (SystemConfig.Instance.InterfaceMode == 1) {
					clu=0;
					poeCredito (200);
				} else if (SystemConfig.Instance.InterfaceMode == 2) {
					clu=0;
					poeCredito (500);
				}
			}

			if (Input.GetKeyDown (KeyCode.Alpha3) || Input.GetKeyDown (KeyCode.Keypad3)) {
				if (SystemConfig.Instance.InterfaceMode == 1) {
					clu=0;
					poeCredito (500);
				} else if (SystemConfig.Instance.InterfaceMode == 2) {
					clu=0;
					poeCredito (1000);
				}
			}

			if (Input.GetKeyDown (KeyCode.Alpha4) || Input.GetKeyDown (KeyCode.Keypad4)) {
				if (SystemConfig.Instance.InterfaceMode == 0) {
					if(!sPgt)
			AdmScreen.Instance.showAdm();
			} else if (SystemConfig.Instance.InterfaceMode == 1) {
				clu=0;
				poeCredito (1000);
			} else if (SystemConfig.Instance.InterfaceMode == 2) {
				clu=0;
				poeCredito (2000);
				}
			}

			if (Input.GetKeyDown (KeyCode.Alpha5) || Input.GetKeyDown (KeyCode.Keypad5)) {
				if (SystemConfig.Instance.InterfaceMode == 1) {
					clu=0;
					poeCredito (2000);
				} else if (SystemConfig.Instance.InterfaceMode == 2) {
					clu=0;
					poeCredito (5000);
				}
			}

			if (Input.GetKeyDown (KeyCode.Alpha6) || Input.GetKeyDown (KeyCode.Keypad6)) {
				if (SystemConfig.Instance.InterfaceMode == 1) {
					clu=0;
					poeCredito (5000);
				} else if (SystemConfig.Instance.InterfaceMode == 2) {
					clu=0;
					poeCredito (10000);
				}
			}

			if (Input.GetKeyDown (KeyCode.Alpha7) || Input.GetKeyDown (KeyCode.Keypad7)) {
				if (SystemConfig.Instance.InterfaceMode == 1) {
					clu=0;
					poeCredito (10000);
				} else if (SystemConfig.Instance.InterfaceMode == 2) {
					clu=0;
					poeCredito (20000);
				}
			}

			if (Input.GetKeyDown (KeyCode.X)) {
				poeCredito (50);
			}
		}

		// Covers key 4 in mode 0 when keyboard credit is off, because the block above is skipped
		// in that case.
		if (Input.GetKeyDown (KeyCode.Alpha4) || Input.GetKeyDown (KeyCode.Keypad4)) {
			if (!sPgt && SystemConfig.Instance.InterfaceMode == 0 && !dbase.GetCreditosPorTeclado ()) {
				AdmScreen.Instance.showAdm ();
			}
		}

		if (Input.GetKeyDown (KeyCode.L)) {
			if (SystemConfig.Instance.InterfaceMode == 1) {
				if (!sPgt)
					AdmScreen.Instance.showAdm ();
			} else if (SystemConfig.Instance.InterfaceMode == 2) {
				if (!sPgt)
					AdmScreen.Instance.showAdm ();
				
			}
		}

		if (Input.GetKeyDown (KeyCode.T) && !sPgt  && !modoAuto && !pagando && !emJogo) {
			helpScr.SetActive (!helpScr.activeInHierarchy);
		}

		if (helpScr.activeInHierarchy)
			return;


		if (Input.GetKeyUp (KeyCode.N)) {
			nDown = false;
		}

		if (Input.GetKeyUp (KeyCode.Y)) {
			yDown = false;
		}

		if (Input.GetKeyDown (KeyCode.N)) {
			nDown = true;
		}

		if (Input.GetKeyDown (KeyCode.Y)) {
			yDown = true;
		}

		// Holding Y and N together opens the menu and stops here, before Y's own card toggle
		// further down.
		if(nDown && yDown){
			showMenu ();
		return;
		}
		

		if (Input.GetKeyDown (KeyCode.R) && !assincPgt && !autoSet.activeInHierarchy) {
			RetirarPagamento ();
		}

		// Turbo or buy-extra works only while the turbo button is interactable and auto play is
		// off.
		if (Input.GetKeyDown (KeyCode.F) && btnTurbo.GetComponent<Button> ().interactable && !autoSet.activeInHierarchy && !modoAuto) {
			Extra();
		}

		if (Input.GetKeyDown (KeyCode.V) && btnAuto.GetComponent<Button> ().interactable) {
			if (!autoSet.activeInHierarchy) {
				btAuto ();
			} else {
				autoSet.GetComponent<AutoSet> ().btConfirma ();
			}
		}

		if (Input.GetKeyDown (KeyCode.G) && btnAposta.GetComponent<Button> ().interactable) {
			if (!autoSet.activeInHierarchy) {
				setAposta ();
			} else {
				autoSet.GetComponent<AutoSet> ().setCompra ();
			}
		}

		if (Input.GetKeyDown (KeyCode.B) && btnJoga.GetComponent<Button> ().interactable) {
			if (!autoSet.activeInHierarchy) {
				joga ();
			} else {
				autoSet.GetComponent<AutoSet> ().btCancela ();
			}
		}

		if (Input.GetKeyDown (KeyCode.Y) && !autoSet.activeInHierarchy) {
			abre_fecha (0);
		}

		if (Input.GetKeyDown (KeyCode.J) && !autoSet.activeInHierarchy) {
			abre_fecha (1);
		}

		if (Input.GetKeyDown (KeyCode.H) && !autoSet.activeInHierarchy) {
			abre_fecha (2);
		}

		if (Input.GetKeyDown (KeyCode.M) && !autoSet.activeInHierarchy) {
			abre_fecha (3);
		}

		if (Input.GetKeyDown (KeyCode.N) && btnTroca.GetComponent<Button> ().interactable && !autoSet.activeInHierarchy) {
			numera ();
		}
	}

	bool yDown;
	bool nDown;

	/// <summary>
	/// Copies the array into a new list for raffleManager.SetCards.
	/// </summary>
	List<int> jForList(int[] arr){
		List<int> nLis = new List<int> ();
		for (int i = 0; i < arr.Length; i++) {
			nLis.Add (arr [i]);
		}
		return nLis;
	}

	/// <summary>
	/// A Turbo90RaffleManager created in Start; it supplies the ball order and extra balls and is
	/// told when rounds finish.
	/// </summary>
	public RaffleManager raffleManager;
	public List<List<int>> cards = new List<List<int>> ();

	/// <summary>
	/// Marks extra slots 0–2 bought this round so extraSort leaves them alone.
	/// </summary>
	bool[] dup = new bool[3];

	/// <summary>
	/// Runs one draw. It logs the round start, shows 30 balls, pauses 1 s and shows 3 more, then
	/// restores play and turbo and lets checkExtra decide between an extra offer and settling the
	/// round. The bl flags record which cards are active for the log.
	/// </summary>
	IEnumerator jogaTodaNumera(){
		int[] bl = new int[4];
		if(cart1a){
			bl[0] = 1;
		}
		if(cart2a){
			bl[1] = 1;
		}
		if(cart3a){
			bl[2] = 1;
		}
		if(cart4a){
			bl[3] = 1;
		}

		Debug.Log ("[destrava] bingo: sorteio iniciado, destrava lido = "
			+ (dbase != null ? dbase.GetDestrava ().ToString () : "dbase NULO"));
		// When the database flag reads 6 and no bingo is already forced, a bingo is forced only if
		// the current stake qualifies for the jackpot; otherwise the request is left as it is.
		if (dbase != null &&
			dbase.GetDestrava () == 6 &&
			!raffleManager.BingoForcado)
		{
			if (raffleManager.AccumulatedActive) {
				Debug.Log ("[destrava] acumulado 6 (bingo) solto pelo administrador — proxima cartela sai premiada");
				raffleManager.ForcarBingo ();
			} else {
				Debug.Log ("[destrava] acumulado 6 pedido, mas a aposta atual nao da direito ao acumulado — pedido CONTINUA armado");
			}
		}

		bolas = raffleManager.StartRaffle (valorAposta, cartelas).ToArray ();
		logEnviado = false;
		LogJogada.instance.initBingo (((int)credito), valorAposta, bl, bolas,
			sorteados9090,
			sorteados9091,
			sorteados9092,
			sorteados9093,
			modoAuto,"Turbo90");
		logPendente = true;

		// Cards are eligible for the jackpot only with all four active and a stake above 2, and
		// only for the first 30 balls, since the flags are cleared before the last three.
		if (cartelas == 4 && aposta > 2) {
			Cartela1.isAcumulado = true;
			Cartela2.isAcumulado = true;
			Cartela3.isAcumulado = true;
			Cartela4.isAcumulado = true;
		}

		limpar = true;
		boca.SetActive (true);
		globo.SetActive (false);
		bolao.SetActive (true);
		pagando = true;
		naometoque = true;
		novarodada = false;
		txtInfo.text = Idioma.Get ("GoodLuck");

		lockMenuButtons();

		if (Lotto != null) {
			Lotto.IncSeq ();
		}

		// jaBola increments sorteadas before its first yield, so each pass advances exactly one
		// ball. Between balls it waits 0.1 s, or 0.04 s in turbo (0.09 s on mobile).
		while (sorteadas < 30) {
			StartCoroutine (jaBola ());
			if (!turbo)
				yield return new WaitForSeconds (0.1f);
			else if (Application.isMobilePlatform)
				yield return new WaitForSeconds (0.09f);
			else
				yield return new WaitForSeconds (0.04f);
		}

		Cartela1.isAcumulado = false;
		Cartela2.isAcumulado = false;
		Cartela3.isAcumulado = false;
		Cartela4.isAcumulado = false;
		yield return new WaitForSeconds (1f);

		while (sorteadas < 33) {
			StartCoroutine (jaBola ());
			if (!turbo)
				yield return new WaitForSeconds (0.1f);
			else
				yield return new WaitForSeconds (0.04f);
		}

		boca.SetActive (false);
		globo.SetActive (true);
		bolao.SetActive (false);
		yield return new WaitForSeconds (0.1f);

		naometoque = false;
		novarodada = true;
		btnJoga.GetComponent<Button> ().interactable = true;
		btnTurbo.GetComponent<Button> ().interactable = true;
		checkExtra ();
		emJogo = false;
	}

	/// <summary>
	/// Shows ball bolas[sorteadas], alternating the bola1 and bola2 prefabs, and marks it on every
	/// active card. In turbo the ball moves at speed 40; the bola2 sound plays only outside turbo.
	/// </summary>
	IEnumerator jaBola(){
		int bl = bolas [sorteadas];
		bolao.GetComponent<myPathTurbo> ().setCor (bl);
		if (vez == 0) {
			vez = 1;
			clone = (GameObject)Instantiate (bola1, startPos.transform.position, startPos.transform.rotation);
			addClone (clone);

			// Reorders siblings so bolao is last and the new ball sits at index 1.
			bolao.transform.SetAsLastSibling ();
			clone.transform.SetSiblingIndex (1);

			myPathTurbo mp = clone.GetComponent<myPathTurbo> ();
			mp.cor = bl;
			mp.setCor (bl);
			if (turbo)
				mp.speed = 40;
			mp.terminou = false;
			sndBola.Play ();
		} else {
			vez = 0;
			clone = (GameObject)Instantiate (bola2, startPos.transform.position, startPos.transform.rotation);
			addClone (clone);
			clone.transform.SetSiblingIndex (1);
			bolao.transform.SetAsLastSibling ();

			myPathTurbo mp = clone.GetComponent<myPathTurbo> ();
			mp.cor = bl;
			mp.setCor (bl);
			if (turbo)
				mp.speed = 40;
			else
				sndBola.Play ();
			mp.terminou = false;
		}
		clone.tag = "clone";


		if(cart1a)
			Cartela1.check (bl);

		if(cart2a)
			Cartela2.check (bl);

		if(cart3a)
			Cartela3.check (bl);

		if(cart4a)
			Cartela4.check (bl);

		sorteadas++;

		yield return new WaitForFixedUpdate ();
	}

	public bool turbo;

	/// <summary>
	/// While an offer is open, it buys if credit plus the pending prize covers the price;
	/// otherwise, in auto mode, it stops auto play. With no offer and nothing being paid, it starts
	/// a turbo round. Example: credit 20, prize 0, price 12 buys one extra.
	/// </summary>
	public void Extra(){
		server.resetActivity ();

		if (!ready)
			return;

		cliques = 0;

		if (TemExtra) {
			if (credito + premio >= ExtraExtra ()) {
				StartCoroutine (comprarExtra ());
			} else if (modoAuto) {
				modoAuto = false;
				pnAuto.SetActive (modoAuto);
				CancelInvoke ("jogaAuto");
				txtAuto.text = Idioma.Get ("PlayAuto");
			}
		} else if (!pagando) {
			turbo = true;
			joga ();
		}
	}

	/// <summary>
	/// Buys one extra ball: debits the price, records the stake, raises the jackpot and marks the
	/// slot in dup. RaffleExtra's ball overwrites bolas[sorteadas]. After 0.5 s the ball is shown,
	/// logged and checked on the cards, and checkExtra reopens the offer or settles the round. A
	/// fourth attempt only closes the offer.
	/// </summary>
	IEnumerator comprarExtra(){
		if(comprandoExtra)
			yield break;

		print ("Compradas: "+extracnt+" pode comprar: "+comprandoExtra);

		if(extracnt < 3){

			int valorCompraExtra = ExtraExtra ();

			credito -= valorCompraExtra;

			dbase.SetCredito ((int)credito, variaveis.CurrentGameCoin);
			dbase.IncreaseApostado (valorCompraExtra * variaveis.CurrentGameCoin);

			SetAcumulado (valorCompraExtra);

		dup [extracnt] = true;
			comprandoExtra = true;
			sndExtra.Play ();

			bolas [sorteadas] = raffleManager.RaffleExtra (valorCompraExtra);

			int corExtra = bolas[sorteadas];
			globo.SetActive(false);
			boca.SetActive(true);
			bolao.SetActive(true);
			bolao.GetComponent<myPathTurbo> ().setCor (corExtra);

			yield return new WaitForSeconds (0.5f);

			clone = (GameObject)Instantiate (Extras [extracnt], startPos.transform.position, startPos.transform.rotation);
			addClone (clone);
			myPathTurbo cScript = clone.GetComponent<myPathTurbo> ();
			cScript.setCor (corExtra);
			cScript.girar = false;
			cScript.terminou = false;
			clone.tag = "clone";

			LogJogada.instance.addExtra (extracnt, bolas [sorteadas], valorCompraExtra);

			extracnt++;//limita compras de extras
			sorteadas++;
			extrasNoAuto++;

			if (cart1a) {
				Cartela1.check (corExtra);
				Cartela1.sync ();
			}

			if (cart2a) {
				Cartela2.check (corExtra);
				Cartela2.sync ();
			}

			if (cart3a) {
				Cartela3.check (corExtra);
				Cartela3.sync ();
			}

			if (cart4a) {
				Cartela4.check (corExtra);
				Cartela4.sync ();
			}
			globo.SetActive(true);
			boca.SetActive(false);
			bolao.SetActive(false);
			checkExtra ();
		} else {
			TemExtra = false;
			pnExtra.SetActive (TemExtra);
		}
		yield return new WaitForSeconds (0.5f);
		comprandoExtra = false;
	}

	/// <summary>
	/// Grows the jackpot by the stake times the coin value (at least 1), divided by 100, times
	/// acupor, capped at acum6max. Example: valor 4, coin 10, acupor 5 gives val 40 and adds 2.
	/// Cards receive the rounded-up jackpot divided by the coin value.
	/// </summary>
	public void SetAcumulado(int valor){
		double val = (double)valor * (double)Mathf.Max(1, variaveis.CurrentGameCoin);

		if (acumMin < dbase.acum6max) {
			acumMin = Math.Min (acumMin + val / 100 * acupor, dbase.acum6max);
		}

		dbase.SetAcumulado (5, acumMin);
		txtAcumulado.text = valorFormatado ((int)acumMin);
		raffleManager.AccumulatedReward = (int)acumMin;

		double n = (Math.Ceiling (acumMin) / variaveis.CurrentGameCoin);

		Cartela1.setAcumulado((int)n);
		Cartela2.setAcumulado((int)n);
		Cartela3.setAcumulado((int)n);
		Cartela4.setAcumulado((int)n);
	}

	/// <summary>
	/// Reloads credit (stored value divided by CurrentGameCoin), the jackpot from slot 5 and
	/// acupor, and passes the jackpot to raffleManager.
	/// </summary>
	public void GetDbValues(){
		dbase.GetAdmin ();
		credito = dbase.GetCredito () / variaveis.CurrentGameCoin;

		acumMin = dbase.GetAcumulado (5);
		txtAcumulado.text = valorFormatado ((int)acumMin);

		acupor = dbase.acupor;
		raffleManager.AccumulatedReward = (int)acumMin;
	}

	public void SetDbValues(){
		dbase.SetCredito ((int)credito, variaveis.CurrentGameCoin);
	}

	/// <summary>
	/// Invoked every 0.9 s during auto play; it blinks the auto label by swapping it with empty
	/// text. Each call made while in auto mode starts its own atraso.
	/// </summary>
	public void jogaAuto(){
		if(!ready)
			return;

		if (txtAuto.text == string.Empty) {
			txtAuto.text = Idioma.Get ("PlayAuto");
		} else {
			txtAuto.text = string.Empty;
		}
		if (modoAuto) {
			StartCoroutine (atraso ());
		}
	}

	/// <summary>
	/// After 4 s, if auto play is still on, it buys an extra while the offer is open and fewer than
	/// eAuto were bought; otherwise it calls joga, which starts, clears or closes the round
	/// depending on state.
	/// </summary>
	IEnumerator atraso(){
		yield return new WaitForSeconds (4);
		if (modoAuto) {
			turbo = false;
			if(eAuto > 0 && TemExtra && extrasNoAuto < eAuto)
				Extra();
			else
				joga ();
		}
	}

	void btAuto(){
		dAuto();
	}

	/// <summary>
	/// Stops auto play if it is on. Otherwise it opens the settings panel with eAuto reset, and the
	/// re-subscription keeps setAutos attached once.
	/// </summary>
	public void dAuto(){
		server.resetActivity ();

		if (sPgt)
			return;

		if (modoAuto) {
			modoAuto = false;
			pnAuto.SetActive (modoAuto);
			CancelInvoke ("jogaAuto");
			txtAuto.text = Idioma.Get ("PlayAuto");
		} else {
			
			autoSet.GetComponent<AutoSet> ().onSet -= setAutos;
			autoSet.GetComponent<AutoSet> ().onSet += setAutos;
			autoSet.SetActive(true);
			eAuto = 0;
		}
	}

	/// <summary>
	/// A value of -1 or less means the panel was cancelled. Otherwise jogaAuto starts at once and
	/// repeats every 0.9 s.
	/// </summary>
	void setAutos(int valorA){
		if (valorA > -1) {
			eAuto = valorA;
			InvokeRepeating ("jogaAuto", 0f, 0.9f);
			modoAuto = true;
			pnAuto.SetActive (modoAuto);
			extrasNoAuto = 0;
		}
	}

	int contaAcusetada(){
		int cn = 0;
		if (cart1a) {
			cn++;
		}

		if (cart2a) {
			cn++;
		}

		if (cart3a) {
			cn++;
		}

		if (cart4a) {
			cn++;
		}

		return cn;
	}

	/// <summary>
	/// Toggles card x (0–3) unless a round is being paid; the last active card cannot be closed.
	/// The stake is then recomputed. Example: with 4 cards at aposta 3, closing one gives cartelas
	/// 3, valorAposta 9, and the jackpot switches off in setInit.
	/// </summary>
	void abre_fecha(int x){
		server.resetActivity ();

		if (pagando) {
			return;
		}

		if (x == 0) {
			if (cart1a && contaAcusetada () > 1) {
				cart1a = false;
				Cartela_1.SetActive (false);
				fundo1.SetActive (true);
				cartelas--;
			}else if(!cart1a) {
				cart1a = true;
				Cartela_1.SetActive (true);
				fundo1.SetActive (false);
				cartelas++;
			}
		}

		if (x == 1) {
			if (cart2a && contaAcusetada () > 1) {
				cart2a = false;
				Cartela_2.SetActive (false);
				fundo2.SetActive (true);
				cartelas--;
			} else if(!cart2a) {
				cart2a = true;
				Cartela_2.SetActive (true);
				fundo2.SetActive (false);
				cartelas++;
			}
		}

		if (x == 2) {
			if (cart3a && contaAcusetada () > 1) {
				cart3a = false;
				Cartela_3.SetActive (cart3a);
				fundo3.SetActive (!cart3a);
				cartelas--;
			} else if(!cart3a) {
				cart3a = true;
				Cartela_3.SetActive (cart3a);
				fundo3.SetActive (!cart3a);
				cartelas++;
			}
		}

		if (x == 3) {
			if (cart4a && contaAcusetada () > 1) {
				cart4a = false;
				Cartela_4.SetActive (false);
				fundo4.SetActive (true);
				cartelas--;
			} else if(!cart4a){
				cart4a = true;
				Cartela_4.SetActive (true);
				fundo4.SetActive (false);
				cartelas++;
			}
		}

		Cartela1.reset ();
		Cartela2.reset ();
		Cartela3.reset ();
		Cartela4.reset ();

		setInit ();

		valorAposta = aposta * cartelas;
	}

	/// <summary>
	/// Steps the per-card stake from 1 to 20 and wraps back to 1.
	/// </summary>
	void setAposta(){
		server.resetActivity ();

		if (!ready)
			return;

		if (!pagando) {
			if(aposta < 20) {
				aposta++;
			} else{
				aposta = 1;
			}

			setInit ();
		}
	}

	/// <summary>
	/// Applies the stake to the cards and labels: bingo pays 1000×, dupla 100×, linha 4× and canto
	/// 1× the stake. The jackpot is declared only with four cards and a stake above 2, and tampa
	/// covers its display otherwise.
	/// </summary>
	void setInit(){

		if (!pagando) {
			Cartela1.setAposta (aposta);
			Cartela2.setAposta (aposta);
			Cartela3.setAposta (aposta);
			Cartela4.setAposta (aposta);

			valorAposta = aposta * cartelas;

			txtAposta.text = valorAposta.ToString ();

			int bin = 1000 * aposta;
			int dup = 100 * aposta;
			int lin = 4 * aposta;
			int can = aposta;

			txtBingo.text = bin.ToString ();
			txtDupla.text = dup.ToString ();
			txtLinha.text = lin.ToString ();
			txtCanto.text = can.ToString ();

			bool acumuladoDeclarado = cartelas == 4 && aposta > 2;

			Cartela1.isAcumulado = acumuladoDeclarado;
			Cartela2.isAcumulado = acumuladoDeclarado;
			Cartela3.isAcumulado = acumuladoDeclarado;
			Cartela4.isAcumulado = acumuladoDeclarado;

			tampa.SetActive(!acumuladoDeclarado);
			raffleManager.AccumulatedActive = acumuladoDeclarado;
			divisor.SetActive (acumuladoDeclarado);

			Cartela1.reset ();
			Cartela2.reset ();
			Cartela3.reset ();
			Cartela4.reset ();
		}

	}

	public GameObject tampa;

	/// <summary>
	/// The same action does three things. When idle, it charges the stake and starts a draw. After
	/// a finished round, it clears the board. While an extra offer is open, it cancels the offer,
	/// reveals the unbought extras and settles through jogada. Example: credit 10 with valorAposta
	/// 12 starts nothing and ends auto play.
	/// </summary>
	public void joga(){
		server.resetActivity ();

		if(!ready || sPgt)
			return;

		if (sPgt)
			return;

		cliques = 0;

		if (!limpar && !pagando) {
			if (valorAposta <= credito) {

				credito -= valorAposta;
				dbase.IncreaseApostado (valorAposta * variaveis.CurrentGameCoin);

				dbase.SetCredito ((int)credito, variaveis.CurrentGameCoin);
				SetAcumulado (valorAposta);

				emJogo = true;
				StartCoroutine(jogaTodaNumera());
			} else {
				if (modoAuto) {
					modoAuto = false;
					pnAuto.SetActive (modoAuto);
					CancelInvoke ("jogaAuto");
					txtAuto.text = Idioma.Get ("PlayAuto");
					checkMenuButtons ();
				}
			}
		} else if (!naometoque && !pagando) {
			reset ();
		} else {
			if (TemExtra) {
				TemExtra = false;

				pnExtra.SetActive (TemExtra);
				extraSort ();

				CancelInvoke ("extraInf");

				StartCoroutine (jogada ());
			}
		}
	}

	/// <summary>
	/// Refused during play or while a prize is pending. The raffle is finished, any forced bingo is
	/// dropped and rearmed, and the game menu loads unless this is a single-game build.
	/// </summary>
	void showMenu(){
		if (!ready || pagando || premio > 0)
			return;

		if (logPendente) StartCoroutine (jogada ()); // only a round not yet settled: one already paid is not paid again
		raffleManager.FinishGame ();
		if (raffleManager.BingoForcado) {
			raffleManager.PararDeForcarBingo ();
			TravaBonus.RearmarAcumulado (dbase, GlobalDatabase.Instance.DeviceID);
		}

		if (SingleGameCfg.isSingleGame)
			return;

		SceneUtils.LoadGameMenu (false);
	}

	/// <summary>
	/// Pending prize in game units. Every change is stored in the premio preference so it survives
	/// a restart.
	/// </summary>
	public int premio;

	void zeraPremio(){
		premio = 0;
		setPremiacao ();
	}

	public void SetPremio(int value){
		premio = value;
		setPremiacao ();
	}

	void setPremiacao(){
		PlayerPrefs.SetInt ("premio", premio);
		PrefsDisco.SalvarPremioPendente ();
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Price of the next extra: the sum of the cards' extra values times aposta, or aposta when
	/// that sum is zero. Example: values 2, 0, 3, 0 with aposta 2 cost 10. It also refreshes premio
	/// from the cards' current wins.
	/// </summary>
	int ExtraExtra(){
		int tudoExtra = Cartela1.valorExtra () + Cartela2.valorExtra () + Cartela3.valorExtra () + Cartela4.valorExtra ();
		tudoExtra = tudoExtra * aposta;
		if(tudoExtra <= 0)
			tudoExtra = aposta;

		SetPremio (Cartela1.Ganho (aposta) + Cartela2.Ganho (aposta) + Cartela3.Ganho (aposta) + Cartela4.Ganho (aposta));

		return tudoExtra;
	}

	/// <summary>
	/// Replaces credit with the event's value.
	/// </summary>
	void OnSetCredits(DatabaseHandler.OnSetCreditsEvent e){
		credito = e.Value;
	}

	/// <summary>
	/// Opens the extra offer when any card reports an extra chance and fewer than three extras were
	/// bought: it locks the menu, relabels turbo as Extra and play as Cancel, and starts the
	/// blinking info. Otherwise it restores the labels, and once all 33 balls are out it settles
	/// the round.
	/// </summary>
	void checkExtra(){
		TemExtra = false;
		if (Cartela1.temExtra () && extracnt < 3 || 
			Cartela2.temExtra () && extracnt < 3 || 
			Cartela3.temExtra () && extracnt < 3 || 
			Cartela4.temExtra () && extracnt < 3) {

			if (extracnt <= 2) {

				if (!invocou) {
					invocou = true;
					InvokeRepeating ("extraInf", 1f, 1f);
				}

				TemExtra = true;
				pnExtra.SetActive (TemExtra);

				lockMenuButtons ();

				txtInfo.text = Idioma.Get ("ExtraBall").ToUpper ();

				txtTurbo.text = Idioma.Get("Extra");
				txtJoga.text = Idioma.Get ("Cancel");

				btnJoga.GetComponent<Button> ().interactable = true;
				btnTurbo.GetComponent<Button> ().interactable = true;

			} else {
				TemExtra = false;
				pnExtra.SetActive (TemExtra);

				CancelInvoke ("extraInf");
				invocou = false;
				txtInfo.text = Idioma.Get ("PressPlayA");

				txtTurbo.text = Idioma.Get("Turbo");
				txtJoga.text = Idioma.Get ("PlayLabel");
			}
		} else {
			TemExtra = false;
			pnExtra.SetActive (TemExtra);

			CancelInvoke ("extraInf");
			txtInfo.text = Idioma.Get ("PressPlayA");
			invocou = false;
			txtTurbo.text = Idioma.Get("Turbo");
			txtJoga.text = Idioma.Get ("PlayLabel");
		}

		extra.SetActive (TemExtra);
		if (TemExtra == false && sorteadas >= 33) {
			StartCoroutine (jogada ());
		}
	}

	public Text txtAuto;

	public Text txtJoga;
	public Text txtTurbo;

	/// <summary>
	/// Runs while LockCheck reports a payout. Each pass waits for any draw to end, stops auto play,
	/// closes an extra offer without buying, and pays a pending prize at once. When the payout
	/// clears, it unlocks the menu and clears the board.
	/// </summary>
	IEnumerator OnPrintCo(){
		while (LockCheck.instance.sPgt) {
			while (emJogo) {
				yield return new WaitForEndOfFrame ();
			}

			if (modoAuto) {
				modoAuto = false;
				pnAuto.SetActive (modoAuto);
				btnAuto.GetComponent<Button> ().interactable = false;
				CancelInvoke ("jogaAuto");
				CancelInvoke ("atraso");
				txtAuto.text = Idioma.Get ("PlayAuto");
				yield return new WaitForSeconds (0.5f);
			}

			if (TemExtra) {
				TemExtra = false;
				pnExtra.SetActive (TemExtra);
				txtAposta.text = Idioma.Get ("Bet");
				txtTurbo.text = Idioma.Get ("Turbo");
				txtJoga.text = Idioma.Get ("PlayLabel");
				yield return new WaitForSeconds (0.5f);
			}

			if (premio > 0) {
				fastPay ();
				yield return new WaitForSeconds (0.5f);
			}

			yield return new WaitForSeconds (0.5f);
		}
		checkMenuButtons ();
		reset ();
		oPrt = null;
	}

	/// <summary>
	/// Settles a round: the prize is the sum of each card's win at the current stake, and the
	/// raffle is told the result. The log is sent only if still pending, and a jackpot win resets
	/// the jackpot to its initial value.
	/// </summary>
	IEnumerator jogada(){
		SetPremio (Cartela1.Ganho (aposta) + Cartela2.Ganho (aposta) + Cartela3.Ganho (aposta) + Cartela4.Ganho (aposta));
		raffleManager.FinishGame (premio);
		if (raffleManager.BingoForcado) {
			raffleManager.PararDeForcarBingo ();
			TravaBonus.RearmarAcumulado (dbase, GlobalDatabase.Instance.DeviceID);
		}
			if (logPendente) {
				double corrigido = (acumMin / 100d);
				FechamentoRodada.Protegido ("sendBingoLog", delegate {
					LogJogada.instance.sendBingoLog (
						Cartela1.Ganho (aposta), 
						Cartela2.Ganho (aposta), 
						Cartela3.Ganho (aposta), 
						Cartela4.Ganho (aposta), 
						premio, corrigido, ((int)credito + premio));
				});
				logEnviado = true;
				logPendente = false;
			}

		SetPremio (Cartela1.Ganho (aposta) + Cartela2.Ganho (aposta) + Cartela3.Ganho (aposta) + Cartela4.Ganho (aposta));
			raffleManager.FinishGame (premio);
			if (raffleManager.BingoForcado) {
				raffleManager.PararDeForcarBingo ();
				TravaBonus.RearmarAcumulado (dbase, GlobalDatabase.Instance.DeviceID);
			}

		if (premio > 0) {

			if (Cartela1.pagouAcumulado ||
				Cartela2.pagouAcumulado ||
				Cartela3.pagouAcumulado ||
				Cartela4.pagouAcumulado) {
				FechamentoRodada.Protegido ("ResetAcumBingo", () =>
					dbase.ResetAcumBingo ());
				acumMin = dbase.acum6ini;
				FechamentoRodada.Protegido ("GetDbValues", () =>
					GetDbValues ());
			}
		
			txtInfo.text = Idioma.Get ("Prize") + ": " + premio;
		yield return new WaitForSeconds (2f);

			int x;
			int premioRestante = premio;
			int paid = 0;
			// The smallest step is a thirtieth of the prize, so large prizes count up in about 30
			// steps. Example: a prize of 250 gives a minimum step of 8, so it counts down by 11
			// until 96 remain, then by 8.
			var minChunk = Mathf.Max (1, premioRestante / 30);
			if (minChunk < 1)
				minChunk = 1;
			// The prize total is recorded, the credits including the prize are saved and the stored
			// prize cleared before the count-up, so a restart during it keeps the prize.
			FechamentoRodada.Protegido ("IncreasePremiado", () =>
				dbase.IncreasePremiado (premio * variaveis.CurrentGameCoin));
			dbase.SetCredito ((int)credito + premio, variaveis.CurrentGameCoin);
			zeraPremio ();
		while (premioRestante > 0) {
			if (premioRestante > 10000) {
					x = 1001;
				}
				else if (premioRestante > 1000) {
					x = 101;
				}
				else if (premioRestante > 100) {
					x = 11;
				} else {
					x = 1;
				}
				if (x < minChunk)
					x = minChunk;
				if (x > premioRestante)
					x = premioRestante;
				premioRestante -= x;
				paid += x;
				credito += x;
				yield return new WaitForSeconds (0.03f);
				txtInfo.text = Idioma.Get ("Prize") + ": " + premioRestante + "\t\t\t" + Idioma.Get ("Paid") + ": " + paid;
				txtCredito.text = Idioma.Get ("Credit") + " " + Mathf.Floor (credito);
		}

		// The prize was saved with the credits before the count-up, and any credit or cash-out
		// during it went to the database, so the balance is read back from it.
		credito = dbase.GetCredito () / variaveis.CurrentGameCoin;

		txtInfo.text = Idioma.Get ("Paid") + ": " + paid;

		yield return new WaitForSeconds (1f);

			txtInfo.text = Idioma.Get ("PressPlayA");
			pagando = false;
			txtTurbo.text = Idioma.Get("Turbo");
			txtJoga.text = Idioma.Get ("PlayLabel");
			checkMenuButtons();
		}else{
					// With no prize during auto play, it waits an extra second before unlocking.
					if(modoAuto){
					yield return new WaitForSeconds (1f);
					}
			txtInfo.text = Idioma.Get ("PressPlayA");
			pagando = false;
			txtTurbo.text = Idioma.Get("Turbo");
			txtJoga.text = Idioma.Get ("PlayLabel");
			checkMenuButtons();
		}
		// Lets LockCheck refresh after the round if a payout is pending there.
		if(LockCheck.instance != null && LockCheck.instance.sPgt)
			LockCheck.instance.updatePGS ();
	}

	public AudioSource sndBola;
	public AudioSource sndExtra;

	/// <summary>
	/// End positions for unbought extras revealed by extraSort; the extraX markers appear with them
	/// and are hidden on reset.
	/// </summary>
	public Transform extraFim1;
	public Transform extraFim2;
	public Transform extraFim3;

	public GameObject extraX1;
	public GameObject extraX2;
	public GameObject extraX3;

	/// <summary>
	/// Deals new cards on request, but not while a round is being paid.
	/// </summary>
	void numera(){
		server.resetActivity ();

		if (!ready)
			return;

		if (!pagando) {
			StartCoroutine (fastReset ());
		}
	}

	/// <summary>
	/// Fisher–Yates shuffle. Random.Range with int bounds excludes the maximum, so r lies between i
	/// and the last index.
	/// </summary>
	void shuffle(int[] array) {
		for (int i = 0; i < array.Length; i++) {
			int tmp = array[i];
			int r = UnityEngine.Random.Range(i, array.Length);
			array[i] = array[r];
			array[r] = tmp;
		}
	}

	/// <summary>
	/// Currency codes 188 and 47 multiply the value by 10; every other code divides it by 100.
	/// Example: 12345 under the default pt-BR culture formats as 123.45 in reais.
	/// </summary>
	public string valorFormatado(int valor){
		if (Configs.Instance.cfgMoeda == 188) {
			ci = System.Globalization.CultureInfo.CreateSpecificCulture ("es-PY");
		} else if (Configs.Instance.cfgMoeda == 47) {
			ci = System.Globalization.CultureInfo.CreateSpecificCulture ("es-CL");
		} else if (Configs.Instance.cfgMoeda == 69) {
			ci = System.Globalization.CultureInfo.CreateSpecificCulture ("en-US");
		} else {
			ci = System.Globalization.CultureInfo.CreateSpecificCulture ("pt-BR");
		}

		if(Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47)
	return ((double)(valor*10f)).ToString ("C", ci);
		else
	return ((double)(valor / 100f)).ToString ("C", ci);
	}
}
