/*
 * Runs a four-card bingo machine screen in Unity. It deals 60 of 90 numbers into four 15-number
 * cards, charges the bet from credits and draws balls one by one in coroutines. Once the cards
 * offer extras late in the draw, it sells extra balls, then pays the winnings back into credits.
 * Credits and the jackpot live in local fields and are written through the Database object
 * servidores, while raffleManager supplies the drawn and extra numbers. Progress is tracked by the
 * modos value and by bool flags (livre, mesaLimpa, type, zaera, extraEmAndamento, busy) that
 * coroutines poll, so entry points such as Joga, compraExtra, fechaCompra and Paga act only when
 * those flags allow. Keyboard shortcuts in Shifts, the self-rescheduling gameTimer and the server
 * checks in VerificaServidor bring credits in and start cash-outs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Globalization;
using System;
using BestHTTP;

public partial class BigBingo : MonoBehaviour
{
	/// <summary>
	/// Holder of the extra-price display. Start and fechaCompra hide it, and IniciaExtra shows it
	/// half a second after the extra phase begins.
	/// </summary>
	public	GameObject	pnExtraPlace;
	public	GameObject	btnJoga;
	public	GameObject	btnTurbo;
	public  GameObject  btnAposta;
	public  GameObject  btnTroca;
	public  GameObject  btnAuto;
	public  GameObject  btnFechaCompra;
	public  GameObject  btnCompra;
	public  GameObject  helpScr;
	public  Text        txtID;
	public  Text				pgtDisp;
	public  SubmitInputField	pgPass;
	public  GameObject	pgtScreen;
	public  Text			pgtCredito;
	public  Text        pgtDinheiro;
	public  Text        txtMsg2;
	public  GameObject	demoScr;
	/// <summary>
	/// Message generator that gameTimer uses to show and hide the no-credit notice.
	/// </summary>
	public  msgGen        msg;
	/// <summary>
	/// Card covers that gameTimer force-closes when credits run out and AbreCartelas force-opens
	/// again.
	/// </summary>
	public  TampaCartelaBig[] tampaCartela;
	public  Text        txtBolas;
	/// <summary>
	/// Cached in Awake. The methods below still look the component up with GetComponent on
	/// pnMarcasExtras each time.
	/// </summary>
	private pnExtraBigBingo painelExtras = null;
	public	GameObject	pnMarcasExtras;
	public	AudioClip	sndPinoBaixo;

	///		0 = modo_auto
	///		1 = modo_jogando
	///		2	= modo_extra
	///		3 = modo_espera
	///		4 = modo_cancelando_extra
	///		5 = modo_pulando
	enum modos
    {
		modo_auto,
		modo_jogando,
		modo_extra,
		modo_espera,
		modo_cancelando_extra,
		modo_pulando
	}

	/// <summary>
	/// Written throughout, but in this file it is read only by onJoga (a play request acts only in
	/// modo_espera) and by AtualizaTextos.
	/// </summary>
	modos modo = modos.modo_auto;
	public	Button		btJoga;
	public	Text      txtJoga;
	public	SemCreditoGen semCreditos;
	public	Button[]  botoes;
	public  Transform[]  extrax;
	public  Transform[]  Fim;
	public	GameObject	PlacaAcumulado;
	public	Text			txtJackpot;

	/// <summary>
	/// Remaining auto rounds. setqJogadas stores 255, which DescontaRodadaAuto never decrements, so
	/// such a run continues until cancelaAuto.
	/// </summary>
	int qAutoPlay;
	/// <summary>
	/// Number of extras auto mode buys per round: jogaAuto keeps calling compraExtra while qCompras
	/// &gt; da.
	/// </summary>
	int qCompras = 0;

	/// <summary>
	/// Pool of 1..90 that GeraCartelas shuffles and takes the first 60 of to deal the cards.
	/// </summary>
	int[] dc = new int[90];
	/// <summary>
	/// Draw order indexed by cy. It is first filled with the dealt numbers, then replaced by
	/// raffleManager's arrays in Sorteio and fechaCompra.
	/// </summary>
	int[] db = new int[60];

	//      1  2  3  4  5  6  7  8  9  10  11  12
	int[] premios = { 	3, 3, 8,10,40,40,100,100, 200,500, 750, 1500};
	/// <summary>
	/// Bet multiplier per Aposta index; each open card is bet vezes[Aposta] and each prize label
	/// shows premios[i] times it. Example: Aposta 4 gives 5 per card, so four cards make apostaMax
	/// 20, and the top prize label shows 1500 × 5 = 7500.
	/// </summary>
	int[] vezes = 	{ 	1, 2, 3, 4, 5, 6,  7,  8,  9, 10, 15,  20};
	/// <summary>
	/// Which of the four cards are in play. Each loop over the cards skips closed ones, and at
	/// least one is kept open by fechaCartela and the key handlers.
	/// </summary>
	bool[] aCartela = { true, true, true, true };

	/// <summary>
	/// Gate for buying an extra. It is cleared as soon as one is paid for and set again when
	/// ConfereExtra finishes, so a second purchase cannot start while one is being resolved.
	/// </summary>
	bool zaera = true;
	/// <summary>
	/// True after reset. Joga starts a round only on a clean table, and AtualizaAposta calls reset
	/// when it is false.
	/// </summary>
	bool mesaLimpa = true;
	/// <summary>
	/// Cleared when a round starts and set back by reset. Joga, the T key and VerificaServidor's
	/// cash-out check it.
	/// </summary>
	bool livre = true;
	/// <summary>
	/// Set once a draw finishes. It lets Joga take the ReiniciaEJoga path, which clears the table
	/// and starts the next round.
	/// </summary>
	bool tempInterval = true;
	public  GameObject  pnCfgAuto;
	public  GameObject  tabelaScreen;
	public  Text[]    txtVpremios;
	public  Button[]  cartelaToglle;
	public  Text      txtAposta;
	public  Text      txtGanho;
	public  Text      txtCreditos;
	/// <summary>
	/// Total bet per round: vezes[Aposta] times the number of open cards, recomputed by
	/// AtualizaAposta.
	/// </summary>
	int apostaMax = 0;

	//VARIAVEIS DO EXTRA
	float[]	speed = { 4f, 7f, 14f };
	/// <summary>
	/// Delay in seconds after each drawn ball, indexed by velF like speed above. btnJogaClick uses
	/// 0 and btnTurboClick uses 2.
	/// </summary>
	float[] velEx = { 0.2f, 0.1f, 0.03f };
	int     velF;
	//

	bool[] clp = { true, true, true, true, true, true, true, true, true, true, true };
	/// <summary>
	/// Slot picked in compraExtraOnPos while the by-ball animation runs, -1 before any pick. The
	/// clp array above marks which of the 11 extrax slots are still free and is refilled by reset.
	/// </summary>
	int    comprandoExtra = -1;

	int logo;
	/// <summary>
	/// Each list holds one card's 15 numbers, sorted; cartelas holds references to these same four
	/// lists for raffleManager.
	/// </summary>
	List<int> letraB = new List<int>();
	List<int> letraI = new List<int>();
	List<int> letraN = new List<int>();
	List<int> letraG = new List<int>();
	List<List<int>> cartelas = new List<List<int>>();
	/// <summary>
	/// Culture used to format money. Start replaces it according to the stored country; an unlisted
	/// country keeps this pt-BR default.
	/// </summary>
	CultureInfo ci = CultureInfo.CreateSpecificCulture("PT-BR");
	string pais = "Brazil";

	public GameObject pnExtra;
	public GameObject pnAuto;
	public GameObject[] bola;

	public GameObject bolaExtra;
	public Transform[] startPos;

	/// <summary>
	/// Most recently instantiated ball. Sorteio waits on its BallBigBingo.terminou before starting
	/// extras and before finishing the draw.
	/// </summary>
	private GameObject clone;

	/// <summary>
	/// Extras shown this round. ConfereExtra closes buying at 11, fechaCompra sets 11 to block
	/// more, and PedeExtra refuses at 12.
	/// </summary>
	int da = 0;
	/// <summary>
	/// Price of the next extra: the sum of the open cards' ExtraPrice, never below 1.
	/// </summary>
	int extraPrize;

	public GameObject Cartela1;
	public GameObject Cartela2;
	public GameObject Cartela3;
	public GameObject Cartela4;

	public CartelaBigBingo Cartela1_s;
	public CartelaBigBingo Cartela2_s;
	public CartelaBigBingo Cartela3_s;
	public CartelaBigBingo Cartela4_s;

	/// <summary>
	/// Index into db of the ball being drawn, so it is also the count of balls out; extras continue
	/// to advance it.
	/// </summary>
	int cy = 0;

	public bool turbo = false;

	/// <summary>
	/// Starts true and is cleared by the first reset, so the round log in reset is sent only on
	/// later resets.
	/// </summary>
	bool Game = true;
	/// <summary>
	/// True during the extra-ball phase. Many key and play handlers branch on it.
	/// </summary>
	bool type = false;
	/// <summary>
	/// Winnings of the current round. Each recompute sums the open cards' prizes and subtracts
	/// qDesconto.
	/// </summary>
	int Ganho = 0;
	/// <summary>
	/// Index into vezes: ChangeBet cycles 0..11, while apostaPlus stops at 9.
	/// </summary>
	int Aposta = 0;

	/// <summary>
	/// Credits in game units: the stored amount divided by variaveis.CurrentGameCoin.
	/// </summary>
	int Creditos = 0;
	/// <summary>
	/// Part of extra prices paid out of Ganho. It is subtracted again after each prize recompute so
	/// the spent winnings are not counted twice.
	/// </summary>
	int qDesconto;

	public AudioSource sndTrigger;
	public AudioSource sndTriggerExtra;
	public AudioSource sndJoga;
	public AudioSource sndApostaMaxima;
	public AudioSource sndPaga;
	public AudioSource sndExtra;
	public AudioSource sndFechaCompra;
	public AudioSource sndNumera;
	public AudioSource bgMusic;
	public SorteadorBigBingo Sorteador;
	public AudioSource sndCtl;

	bool musicOn;
	bool sndOn;
	bool full_scr;
	float volSnd;
	float musicVol = 1f;
	/// <summary>
	/// Extras are sold through the Sorteador filar animation instead of appearing at once. It is
	/// set when a card reports isFilar or Melada.
	/// </summary>
	bool byBola;

	public ServerGame server;
	public RaffleManager raffleManager;
	public GameObject textoGratis;
	public PainelAuto displayAuto;
	public float EsperaTurbo = 0.02f;

	bool extraEmAndamento;
	bool teclaN;
	bool teclaY;
	bool showhelp;
	/// <summary>
	/// Makes the count-up in Paga end on its next step. It is set by a mouse click during payment
	/// and by auto mode.
	/// </summary>
	bool forcePayment;
	/// <summary>
	/// True while Paga counts the payout. showMenu, Menu, jogaAuto and pagamentoClick wait for it
	/// or refuse while it is set.
	/// </summary>
	bool busy;
	bool stopSorteio;
	bool sorteando;
	bool showedtab;
	bool sendBingoLog;
	/// <summary>
	/// A round log was opened by Sorteio and not yet sent. Whichever of reset, Paga or fastPay runs
	/// first sends it and clears the flag.
	/// </summary>
	bool logPendente;
	bool paymentDone;
	/// <summary>
	/// A cash-out request is in flight; pagamentoClick ignores clicks while set.
	/// </summary>
	bool cobrando;

	/// <summary>
	/// Loads audio and turbo settings from PlayerPrefs. A missing music or sound key counts as on,
	/// and the music volume key is seeded with 1 first so the GetFloat below always has a value.
	/// </summary>
	void updCfg()
	{
		if (!PlayerPrefs.HasKey("musicvol"))
		{
			PlayerPrefs.SetFloat("musicvol", 1f);
		}
		if (!PlayerPrefs.HasKey("music_on"))
		{
			musicOn = true;
		}
		else
		{
			musicOn = PlayerPrefs2.GetBool("music_on");
		}
		if (!PlayerPrefs.HasKey("snd_on"))
		{
			sndOn = true;
			sndCtl.volume = 1f;
			volSnd = 1f;
		}
		else
		{
			sndOn = PlayerPrefs2.GetBool("snd_on");
		}
		musicVol = PlayerPrefs.GetFloat("musicvol");
		full_scr = PlayerPrefs2.GetBool("full_scr");
		// Sound is all or nothing: volSnd is 1 or 0 and is copied to every effect source below.
		if (sndOn)
		{
			sndCtl.volume = 1f;
			volSnd = 1f;
		}
		else
		{
			sndCtl.volume = 0f;
			volSnd = 0f;
		}
		if (PlayerPrefs.HasKey("turbo_on"))
		{
			turbo = PlayerPrefs2.GetBool("turbo_on");
		}
		else
		{
			turbo = false;
		}
		sndTrigger.volume = volSnd;
		sndTriggerExtra.volume = volSnd;
		sndJoga.volume = volSnd;
		sndApostaMaxima.volume = volSnd;
		sndPaga.volume = volSnd;
		sndExtra.volume = volSnd;
		sndNumera.volume = volSnd;
		if (musicOn)
		{
			bgMusic.Play();
			bgMusic.volume = musicVol;
		}
		else
		{
			bgMusic.volume = 0f;
		}
	}

	/// <summary>
	/// Spawns the animated ball for db[cy]. Its pitch rises with velF (1, 1.1, 1.2), and cy parity
	/// alternates between the two start positions, so balls 0,2,4 leave from startPos[0]. It
	/// requires cy &lt; bola.Length, which the Sorteio loop guarantees.
	/// </summary>
	void LancaBola()
	{
		sndTrigger.Stop();

		if (velF == 0)
		{
			sndTrigger.pitch = 1;
		}
		else
		{
			if (velF == 1)
			{
				sndTrigger.pitch = 1.1f;
			}
			else
			{
				sndTrigger.pitch = 1.2f;
			}
		}
		int zes = cy % 2;

		clone = Instantiate (bola [cy], startPos [zes].position,startPos[zes].rotation);
		clone.transform.SetParent (bola [0].transform.parent);
		clone.transform.localScale = bola [0].transform.localScale;

		// The "clone" tag is how reset and SorteiaTudo find and destroy every spawned ball.
		clone.tag = "clone";
		BallBigBingo bb = clone.GetComponent<BallBigBingo>();
		bb.setNum (db [cy]);
		bb.Velocidade = speed [velF];
		Sorteador.showBolao (db [cy]);
		bb.terminou = false;
		sndTrigger.Play ();
	}

	/// <summary>
	/// Slot button handler. It works only in the extra phase. While a filar animation is running,
	/// only the slot already chosen may be pressed again, and only free slots buy.
	/// </summary>
	public void compraNumerada(int a)
	{
		if(!type)
			return;
		if (Sorteador.filando && a != comprandoExtra)
			return;
		if (clp [a]) {
			compraExtraOnPos (a);
		}
	}

	/// <summary>
	/// First free extra slot, or -1 when all are taken.
	/// </summary>
	int ProximaPosicaoLivre()
	{
		for (int i = 0; i < clp.Length; i++) {
			if (clp [i])
				return i;
		}
		return -1;
	}

	/// <summary>
	/// onEndFilar callback for slot purchases: marks the chosen slot used and shows the extra
	/// there.
	/// </summary>
	void AoTerminarFilar()
	{
		clp [comprandoExtra] = false;
		StartCoroutine( MostraExtraNaPosicao(comprandoExtra));
	}

	/// <summary>
	/// Buys an extra into slot a. The price is taken from Ganho first and the rest from Creditos;
	/// the part from Ganho is added to qDesconto so the next prize recompute keeps it deducted.
	/// Example: price 10, Ganho 4, Creditos 50 gives Ganho 0, qDesconto 4 and Creditos 44. When the
	/// player can pay but zaera is false, nothing happens.
	/// </summary>
	public void compraExtraOnPos(int a)
	{
		// The first extra button doubles as a lock: while desativaBotoesExtras has it disabled, no
		// purchase starts.
		if (!pnMarcasExtras.GetComponent<pnExtraBigBingo> ().btns [0].interactable)
			return;
		if (!byBola) {
			if (zaera && extraPrize <= Creditos + Ganho) {
				clp [a] = false;
				pnMarcasExtras.GetComponent<pnExtraBigBingo> ().desativaBotoesExtras ();
				int at = Math.Min (extraPrize, Ganho);
				Ganho -= at;
				qDesconto += at;
				Creditos -= extraPrize - at;

				SetAcumulado (extraPrize);
                servidores.IncreaseApostado(extraPrize*variaveis.CurrentGameCoin);

				SetDbValues ();
				zaera = false;
				// raffleManager picks the extra's number; it overwrites db[cy], which
				// MostraExtraNaPosicao then reads.
				db[cy] = raffleManager.RaffleExtra(extraPrize);

				StartCoroutine(MostraExtraNaPosicao(a));
			}
			else if(extraPrize > Creditos + Ganho){
				AvisaCreditoInsuficiente (1);
				cancelaAuto ();
				qCompras = 0;
			}
		} else {
			// By-ball path, first press: pays, starts the filar animation and subscribes
			// AoTerminarFilar to show the ball when it ends. A press after Sorteador reports
			// preparadoFilar only calls filar to release it.
			if (!Sorteador.preparadoFilar) {
				if (zaera && extraPrize <= Creditos + Ganho) {
					int at = Math.Min (extraPrize, Ganho);
					Ganho -= at;
					qDesconto += at;
					Creditos -= extraPrize - at;
					db[cy] = raffleManager.RaffleExtra(extraPrize);

					SetAcumulado (extraPrize);
                    servidores.IncreaseApostado(extraPrize*variaveis.CurrentGameCoin);

                    SetDbValues ();
					zaera = false;

					sndTriggerExtra.Play ();
					Sorteador.showFilar (db [cy]);
					comprandoExtra = a;
					// Removing both handlers before adding one keeps a single callback:
					// AoTerminarFilar for slot purchases, never also compraExtra's Dispara.
					Sorteador.onEndFilar -= Dispara;
					Sorteador.onEndFilar -= AoTerminarFilar;

					Sorteador.onEndFilar += AoTerminarFilar;
					Sorteador.onStep -= AtivaFilar;
					Sorteador.onStep += AtivaFilar;
					pnMarcasExtras.GetComponent<pnExtraBigBingo> ().desativaBotoesExtras ();
				}
				else if(extraPrize > Creditos + Ganho){
					AvisaCreditoInsuficiente (1);
					cancelaAuto ();
					qCompras = 0;
				}
			} else {
				pnMarcasExtras.GetComponent<pnExtraBigBingo> ().desativaBotoesExtras ();
				Sorteador.filar ();
			}
		}
	}

	/// <summary>
	/// Shows a bought extra in slot a. It waits for card pauses and any running extra, waits for
	/// the globe to be ready and for the ball animation to end, then scores it.
	/// </summary>
	IEnumerator MostraExtraNaPosicao(int a)
	{
		BallBigBingo bb;
		while (EmPausa () || extraEmAndamento) {
			yield return 0;
		}
		extraEmAndamento = true;
		zaera = false;

		LogJogada.instance.addExtra (cy, db [cy], extraPrize);
		int numero = db [cy];

		Sorteador.showBolaoExtra (numero, byBola);
		while (!Sorteador.preparado) {
			yield return new WaitForSeconds (0.1f);
		}
		sndTrigger.Play ();
		clone = Instantiate (bolaExtra, extrax [a].position, extrax [a].rotation);
		clone.transform.SetParent (bolaExtra.transform.parent);
		clone.transform.localScale = bolaExtra.transform.localScale;
		clone.tag = "clone";
		bb = clone.GetComponent<BallBigBingo> ();
		bb.setNum (numero);
		while (!bb.terminou || EmPausa()) {
			yield return new WaitForSeconds (0.1f);
		}
		yield return new WaitForSeconds (1);

		// ConfereExtra reads db[cy] before its first yield, so it is started before cy++ and
		// scores the ball just shown.
		if (da <= 11) {
			StartCoroutine (ConfereExtra());
			txtBolas.text = ((cy + 1)).ToString();
			da++;
			cy++;
		}
	}

	/// <summary>
	/// Same sequence as MostraExtraNaPosicao, but it places the ball in the first free slot and
	/// marks that slot used.
	/// </summary>
	IEnumerator MostraExtra()
	{
		BallBigBingo bb;
		while (EmPausa () || extraEmAndamento) {
			yield return 0;
		}
		extraEmAndamento = true;
		zaera = false;

		LogJogada.instance.addExtra (cy,db[cy],extraPrize);
		int numero = db [cy];
		Sorteador.showBolaoExtra (numero, byBola);
		while (!Sorteador.preparado) {
			yield return new WaitForSeconds (0.1f);
		}
		sndTrigger.Play ();
		clone = Instantiate (bolaExtra, extrax [ProximaPosicaoLivre()].position, extrax [ProximaPosicaoLivre()].rotation);
		clp [ProximaPosicaoLivre ()] = false;

		clone.transform.SetParent (bolaExtra.transform.parent);
		clone.transform.localScale = bolaExtra.transform.localScale;
		clone.tag = "clone";
		bb = clone.GetComponent<BallBigBingo> ();
		bb.setNum (numero);
		while (!bb.terminou || EmPausa()) {
			yield return new WaitForSeconds (0.1f);
		}
		yield return new WaitForSeconds (1);

		if (da <= 11) {
			StartCoroutine (ConfereExtra ());
			txtBolas.text = ((cy + 1)).ToString ();
			da++;
			cy++;
		}
	}

	/// <summary>
	/// Scores an extra ball and prepares the next offer. Each open card checks the ball in turn,
	/// and after each check the method waits until no card has pending pauses. It then waits up to
	/// 6 seconds for card sounds, recomputes Ganho and extraPrize, and decides whether the extra
	/// phase continues. It also clears zaera and extraEmAndamento so another purchase can start.
	/// </summary>
	IEnumerator ConfereExtra()
    {
		int bolaExtra = db [cy];
		extraPrize = 0;

		if(aCartela[0])
		{
			Cartela1_s.check (bolaExtra);
		}

		while (EmPausa() || Cartela1_s.pausas.Count > 0 || Cartela2_s.pausas.Count > 0
            || Cartela3_s.pausas.Count > 0 || Cartela4_s.pausas.Count > 0)
		{
			yield return new WaitForEndOfFrame ();
		}
		
		if (aCartela[1])
		{
			Cartela2_s.check(bolaExtra);
		}

		while (EmPausa() || Cartela1_s.pausas.Count > 0 || Cartela2_s.pausas.Count > 0
            || Cartela3_s.pausas.Count > 0 || Cartela4_s.pausas.Count > 0)
		{
			yield return new WaitForEndOfFrame ();
		}
		if (aCartela[2])
		{
			Cartela3_s.check(bolaExtra);
		}

		while (EmPausa() || Cartela1_s.pausas.Count > 0 || Cartela2_s.pausas.Count > 0
            || Cartela3_s.pausas.Count > 0 || Cartela4_s.pausas.Count > 0)
		{
			yield return new WaitForEndOfFrame ();
		}
		if (aCartela[3])
		{
			Cartela4_s.check(bolaExtra);
		}

		while (EmPausa() || Cartela1_s.pausas.Count > 0 || Cartela2_s.pausas.Count > 0
            || Cartela3_s.pausas.Count > 0 || Cartela4_s.pausas.Count > 0)
		{
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForSeconds (1);

		// The sound wait is capped with Time.time so a looping card sound cannot hold the phase
		// forever.
		float limiteSom = Time.time + 6f;
		while ((Cartela1_s.sndCtl.isPlaying || Cartela2_s.sndCtl.isPlaying || Cartela3_s.sndCtl.isPlaying
			|| Cartela4_s.sndCtl.isPlaying) && Time.time < limiteSom)
		{
			yield return new WaitForEndOfFrame ();
		}

		Cartela1_s.calculaPremio ();
		Cartela2_s.calculaPremio ();
		Cartela3_s.calculaPremio ();
		Cartela4_s.calculaPremio ();

		// Prizes are totalled from zero because the cards report their whole round prize, not a
		// delta.
		Ganho = 0;

		if (aCartela [0]) {
			print ("Ganho Atual: " + Ganho);
			Ganho += Cartela1_s.getPremio();
			print ("Ganho Atual: " + Ganho + " Cartela1: " + Cartela1_s.getPremio());
		}
		if (aCartela [1]) {
			
			Ganho += Cartela2_s.getPremio();
		}
		if (aCartela [2]) {
			
			Ganho += Cartela3_s.getPremio();
		}
		if (aCartela [3]) {
			
			Ganho += Cartela4_s.getPremio();
		}

		// The extra phase continues only if some open card still offers an extra; the byBola
		// choice is refreshed from isFilar here.
		if((aCartela[0] && Cartela1_s.temExtra) || (aCartela[1] && Cartela2_s.temExtra)
            || (aCartela[2] && Cartela3_s.temExtra) || (aCartela[3] && Cartela4_s.temExtra))
        {
			type = true;
			modo = modos.modo_extra;
			if((aCartela[0] && Cartela1_s.isFilar) || (aCartela[1] && Cartela2_s.isFilar)
			    || (aCartela[2] && Cartela3_s.isFilar) || (aCartela[3] && Cartela4_s.isFilar))
			{
				byBola = true;
			}
        }
        else 
			type = false;
        if (qDesconto > 0)
			Ganho -= qDesconto;

        txtGanho.text = Ganho.ToString();

        if (aCartela[0])
        {
            extraPrize += Cartela1_s.ExtraPrice();
            Cartela1_s.sync();
        }
        if (aCartela[1])
        {
            extraPrize += Cartela2_s.ExtraPrice();
            Cartela2_s.sync();
        }
        if (aCartela[2])
        {
            extraPrize += Cartela3_s.ExtraPrice();
            Cartela3_s.sync();
        }
        if (aCartela[3])
        {
            extraPrize += Cartela4_s.ExtraPrice();
            Cartela4_s.sync();
        }

        // A price below 1 is raised to 1, so an extra is never free.
        if (extraPrize < 1)
            extraPrize = 1;

        zaera = true;
        extraEmAndamento = false;

        // After 11 extras the phase closes on its own: type is cleared and fechaCompra runs after
        // pauses end and one more second.
        if (da >= 11)
        {
			UnityEngine.Debug.LogError("aqui");
			type = false;
			while (EmPausa())
			{
				yield return 0;
			}
			yield return new WaitForSeconds(1);
			fechaCompra();
        }

		while (EmPausa() ) {
			yield return 0;
		}

        // Still offering: the animated globe and the buy buttons return. Otherwise, after one
        // second, the extra panel closes and the screen goes back to waiting.
        if (type)
        {
            Sorteador.showGloboAnimado();
			pnMarcasExtras.GetComponent<pnExtraBigBingo>().ativaBotoesExtras();
		} else {
			yield return new WaitForSeconds (1);
			pnExtra.SetActive (false);
			modo = modos.modo_espera;
			txtJoga.text = Idioma.Get("Play");
		}

        print("O preço da extra é: " + extraPrize);
		txtMsg2.text = "" + Idioma.Get("ExtraBall") + ": " + extraPrize;
        zaera = true;
        extraEmAndamento = false;
		 
    }

	/// <summary>
	/// Shows a short insufficient-credit notice through MostraAviso.
	/// </summary>
	void AvisaCreditoInsuficiente(int a)
	{
		StartCoroutine (MostraAviso (a));
	}

	/// <summary>
	/// Re-enables the extra buttons after half a second, then shows one of two localized notices
	/// for 2 seconds and puts back the previous message. The cancel text is chosen only in the
	/// extra phase with msg 1 when Creditos + Ganho now covers extraPrize.
	/// </summary>
	IEnumerator MostraAviso(int msg)
	{
		yield return new WaitForSeconds (0.5f);
		pnMarcasExtras.GetComponent<pnExtraBigBingo> ().ativaBotoesExtras ();
		if (type
		    && msg == 1 && Creditos + Ganho >= extraPrize) {
			msgAnterior = txtMsg2.text;
			txtMsg2.text = Idioma.Get("InsufCreditsCancel");
			sndCtl.PlayOneShot(sndPinoBaixo);
            yield return new WaitForSeconds(2.0f);
            txtMsg2.text = msgAnterior;
		} else {
            msgAnterior = txtMsg2.text;
            txtMsg2.text = Idioma.Get("InsufCreditsMore");
			sndCtl.PlayOneShot(sndPinoBaixo);
			yield return new WaitForSeconds (2.0f);
			txtMsg2.text = msgAnterior;
		}
	}

	/// <summary>
	/// Runs after Awake: sets the screen, culture and config, then creates servidores and loads
	/// credits and the jackpot from it.
	/// </summary>
	void Start ()
    {
		ScreenHelper.Apply(800, 480, true);
		Application.targetFrameRate = 60;

		pnExtraPlace.SetActive (false);

		pais = PlayerPrefs.GetString ("Country", string.Empty);

		if (pais == "Brazil")
		{
			ci = CultureInfo.CreateSpecificCulture("pt-BR");
		}
		else if (pais == "Portugal")
		{
			ci = CultureInfo.CreateSpecificCulture("pt-PT");
		}
		else if(pais == "Spain")
		{
			ci = CultureInfo.CreateSpecificCulture("es-ES");
		}
		else if(pais == "France")
		{
			ci = CultureInfo.CreateSpecificCulture("fr-FR");
		}
		else if(pais == "England")
		{
			ci = CultureInfo.CreateSpecificCulture("en-GB");
		}
		else if(pais == "Germany")
		{
			ci = CultureInfo.CreateSpecificCulture("de-DE");
		}

		modo = modos.modo_espera;
		updCfg ();
		servidores = new Database("hallo");
		GetDbValues ();

		txtID.text = "ID: " + GlobalDatabase.Instance.DeviceID;
	}

	/// <summary>
	/// Opened in Start; poeCredito opens one again if it is still null.
	/// </summary>
	Database servidores;

    /// <summary>
    /// Runs once a second by re-invoking itself while the object is active. When nothing is on the
    /// table (no credits, no winnings, no extra, no draw), qTimer reaches 5 after about five ticks,
    /// shows the no-credit message and closes all cards. qDemo reaches 30 and shows the demo
    /// screen. Once credits or winnings return, the message is hidden and the cards reopen.
    /// </summary>
    void gameTimer()
    {

        if (Creditos == 0 && Ganho == 0 && !type && !sorteando)
        {
            if (qDemo < 30 && !demoScr.activeInHierarchy)
            {
                qDemo++;
            }
            else if(qDemo >= 30 && !demoScr.activeInHierarchy)
            {
                qDemo = 0;
                reset();
                txtMsg2.text = string.Empty;
                demoScr.SetActive(true);
            }
            if (!msg.isNoCredit)
            {
                if (qTimer < 5)
                {
                    qTimer++;
                }
                if (qTimer >= 5)
                {
                    msg.showNoCredit();
                    reset();
                    txtMsg2.text = string.Empty;
					foreach (TampaCartelaBig t in tampaCartela) 
					{
						t.forceClose ();
					}
					for(int i=0; i<4; i++){
						aCartela[i]=false;
					}
					foreach (Button t in cartelaToglle)
					{
						t.interactable = false;
					}
                    qTimer = 0;
                }
            }

        } else
        {
            if (msg.isNoCredit)
            {
                msg.hideAllMsg();
                qTimer = 0;
				AbreCartelas();
            }
        }

        if (gameObject.activeInHierarchy)
        {
            Invoke("gameTimer", 1);
        }

    }

	/// <summary>
	/// Reopens all four cards and their toggles. The bet is refreshed only on a clean table,
	/// because AtualizaAposta would reset a table in use.
	/// </summary>
	void AbreCartelas()
	{
		foreach (TampaCartelaBig t in tampaCartela) 
		{
			t.forceOpen ();
		}
		for(int i=0; i<4; i++){
			aCartela[i]=true;
		}
		foreach (Button t in cartelaToglle)
		{
			t.interactable = true;
		}
		if (mesaLimpa)
			AtualizaAposta ();
	}

	/// <summary>
	/// Leaves the demo screen and runs FinalizaRodada, which pays any winnings or returns to
	/// waiting.
	/// </summary>
	public void endDemo()
	{
		StartCoroutine (FinalizaRodada ());
		demoScr.SetActive(false);
    }

    /// <summary>
    /// Adds credits directly to the local count, then leaves the demo and reopens the cards.
    /// </summary>
    public void putCredit(int a)
    {
        qDemo = 0;
        Creditos += a;
        endDemo();
		AbreCartelas ();
    }

	int CartelasAbertas()
	{
		int i = 0;
		for (int a = 0; a < aCartela.Length; a++) {
			if (aCartela [a])
				i++;
		}
		return i;
	}

	/// <summary>
	/// Toggles card a open or closed. When two cards are open and a is one of them, the other one's
	/// toggle is disabled so the last open card cannot be closed. Reopening a card re-enables every
	/// toggle.
	/// </summary>
	public void fechaCartela(int a)
	{
			int t = CartelasAbertas ();
			if (t == 2 && aCartela [a]) {
				for (int i = 0; i < aCartela.Length; i++) {
					if (aCartela[i] && i != a) {
						cartelaToglle [i].interactable = false;
					}
				}
			}
			if (aCartela [a]) {
				aCartela [a] = false;
			} else {
				aCartela [a] = true;
				for (int i = 0; i < aCartela.Length; i++) {
					cartelaToglle [i].interactable = true;
				}
			}
			AtualizaAposta ();
			print ("Cartelas Abertas: " + CartelasAbertas ());
	}
		
	/// <summary>
	/// Language-change handler. It rewrites the idle texts only while waiting, so texts of a
	/// running round are left alone.
	/// </summary>
	private void AtualizaTextos()
	{
		if(modo != modos.modo_espera)
			return;

		if (txtJoga != null)
		{
			txtJoga.text = Idioma.Get("Play");
		}
		if (txtGanho != null)
		{
			txtGanho.text = Idioma.Get("Play");
		}
		if (txtMsg2 != null)
		{
			txtMsg2.text = Idioma.Get("PressPlay");
		}
	}

	/// <summary>
	/// Creates raffleManager before anything uses it, fills dc with 1..90 and starts dealing cards.
	/// The language subscription is removed again in OnDestroy.
	/// </summary>
	void Awake()
	{
		raffleManager = new ShowBallRaffleManager ();
		painelExtras = pnMarcasExtras.GetComponent <pnExtraBigBingo> ();
		AtualizaAposta ();
		txtGanho.text = Idioma.Get("Play");
		txtMsg2.text = Idioma.Get("PressPlay");
		dc = new int[90];
		for (int i = 0; i < 90; i++) {
			dc [i] = i + 1;
		}
		AtualizaAposta ();
		Idioma.OnLanguageChanged += AtualizaTextos;
		StartCoroutine (GeraCartelas());
	}
	void OnDestroy()
	{
		Idioma.OnLanguageChanged -= AtualizaTextos;
	}
	/// <summary>
	/// Enters the extra phase. Each open card switches to extra mode, and their extra prices are
	/// summed into extraPrize, at least 1. The extra panel is shown only outside auto mode. The
	/// price text appears half a second later.
	/// </summary>
	IEnumerator IniciaExtra()
	{
		Sorteador.showGloboAnimado();
		if (!showhelp) {
			pnExtra.SetActive (true);
			modo = modos.modo_extra;
		}
		pnMarcasExtras.SetActive(true);
		sndExtra.Play();
		extraPrize = 0;
		if (aCartela[0])
		{
			Cartela1_s.setToExtra();
			extraPrize += Cartela1_s.ExtraPrice();
		}
		if (aCartela[1])
		{
			Cartela2_s.setToExtra();
			extraPrize += Cartela2_s.ExtraPrice();
		}
		if (aCartela[2])
		{
			Cartela3_s.setToExtra();
			extraPrize += Cartela3_s.ExtraPrice();
		}
		if (aCartela[3])
		{
			Cartela4_s.setToExtra();
			extraPrize += Cartela4_s.ExtraPrice();
		}

		if (extraPrize < 1)
			extraPrize = 1;

		if((aCartela[0] && Cartela1_s.temExtra) || (aCartela[1] && Cartela2_s.temExtra)
			|| (aCartela[2] && Cartela3_s.temExtra) || (aCartela[3] && Cartela4_s.temExtra))
		{
			if((aCartela[0] && Cartela1_s.isFilar) || (aCartela[1] && Cartela2_s.isFilar)
				|| (aCartela[2] && Cartela3_s.isFilar) || (aCartela[3] && Cartela4_s.isFilar))
			{
				byBola = true;
			}
		}
		
		yield return new WaitForSeconds (0.5f);
		pnExtraPlace.SetActive (true);
		txtMsg2.text = "" + Idioma.Get("ExtraBall") + ": " + extraPrize;
	}

	public void lobby()
	{
		SceneManager.LoadSceneAsync (SceneUtils.MenuSceneName);
	}

    /// <summary>
    /// Clears the winnings and saves the cleared value.
    /// </summary>
    void ZeraGanho()
    {
        Ganho = 0;
		SalvaPremio ();
    }

	/// <summary>
	/// Persists Ganho under "premio" and records a pending prize, then flushes PlayerPrefs so the
	/// value survives a restart.
	/// </summary>
	void SalvaPremio()
	{
		PlayerPrefs.SetInt ("premio", Ganho);
		PrefsDisco.SalvarPremioPendente ();
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Clears the table for a new round. It frees all 11 extra slots, sends a pending round log
	/// (never on the first reset, when Game is still true), destroys the spawned balls, resets the
	/// cards and counters and returns to waiting.
	/// </summary>
	void reset()
    {
		clp = new bool[]{true, true, true, true, true, true, true, true, true, true, true};

		if (!sendBingoLog && !Game) {
			// The jackpot is copied to a local; the card prizes, Ganho and Creditos are read from
			// fields whenever the delegate runs.
			double jackpot = JP / 100d;
			if (logPendente) {
				FechamentoRodada.Protegido ("sendBingoLog", () => LogJogada.instance.sendBingoLog (Cartela1_s.Ganho(), Cartela2_s.Ganho(), Cartela3_s.Ganho(), Cartela4_s.Ganho(), Ganho, jackpot, Creditos + Ganho));
				sendBingoLog = true;
				logPendente = false;
			}
		}
		Game = false;
        GameObject[] toDestroy = GameObject.FindGameObjectsWithTag("clone");
		Sorteador.showGloboAnimado ();
		// db is shuffled again here, but Sorteio replaces it with raffleManager's array when the
		// next round starts.
		shuffle (db);
        foreach (GameObject t in toDestroy)
        {
            Destroy(t);
        }
        Cartela1_s.Reset();
        Cartela2_s.Reset();
        Cartela3_s.Reset();
        Cartela4_s.Reset();

        cy = 0;
        da = 0;
        qDesconto = 0;
        mesaLimpa = true;
        Ganho = 0;
		txtGanho.text = Idioma.Get("Play");
		txtMsg2.text = Idioma.Get("PressPlay");
        livre = true;
        modo = modos.modo_espera;
        byBola = false;
        txtBolas.text = "0";
		pnMarcasExtras.SetActive (false);
    }

    /// <summary>
    /// Keyboard handler called every frame from Update; it does nothing while the Pix screen or the
    /// payment screen is open. Credit keys work only when servidores allows keyboard credits, and
    /// their amounts depend on InterfaceMode. In mode 1, keys 1..7 add 100, 200, 500, 1000, 2000,
    /// 5000 and 10000. In mode 2 they add 100, 500, 1000, 2000, 5000, 10000 and 20000. In mode 0, P
    /// adds 100. X adds 50 in every mode.
    /// </summary>
    void Shifts()
    {
        if (PixManager.PixAberto || sPgt)
            return;

		if (servidores.GetCreditosPorTeclado ())
        {
			if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
			{
				logo = 0;
				poeCredito (100);
			}
            if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
            {
				if (SystemConfig.Instance.InterfaceMode == 1) 
				{
					logo = 0;
					poeCredito (100);
				} 
				else if (SystemConfig.Instance.InterfaceMode == 2) 
				{
					logo = 0;
					poeCredito (100);
				}
			}
            if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
            {
				if (SystemConfig.Instance.InterfaceMode == 1) 
				{
					logo = 0;
					poeCredito (200);
				} 
				else if (SystemConfig.Instance.InterfaceMode == 2) 
				{
					logo = 0;
					poeCredito (500);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
            {
				if (SystemConfig.Instance.InterfaceMode == 1) 
				{
					logo = 0;
					poeCredito (500);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2) 
				{
					logo = 0;
					poeCredito (1000);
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
				else if(SystemConfig.Instance.InterfaceMode == 1)
				{
					logo = 0;
					poeCredito (1000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2) 
				{
					logo = 0;
					poeCredito (2000);
				}
			}
            if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
            {
				if (SystemConfig.Instance.InterfaceMode == 1) 
				{
					logo = 0;
					poeCredito (2000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2) 
				{
					logo = 0;
					poeCredito (5000);
				}
			}
            if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
            {
				if (SystemConfig.Instance.InterfaceMode == 1) 
				{
					logo = 0;
					poeCredito (5000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2) 
				{
					logo = 0;
					poeCredito (10000);
				}
			}
            if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
            {
				if (SystemConfig.Instance.InterfaceMode == 1) 
				{
					logo = 0;
					poeCredito (10000);
				}
				else if (SystemConfig.Instance.InterfaceMode == 2) 
				{
					logo = 0;
					poeCredito (20000);
				}
			}

			if (Input.GetKeyDown(KeyCode.X))
			{
				poeCredito(50);
			}
		}
		// Key 4 opens the admin screen in mode 0 also when keyboard credits are off; the branch
		// above covers the case when they are on.
		if(Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
		{
			if (!sPgt && SystemConfig.Instance.InterfaceMode == 0 && !servidores.GetCreditosPorTeclado())
			{
				AdmScreen.Instance.showAdm ();
			}
		}

		if (Input.GetKeyDown(KeyCode.L))
		{
			if (SystemConfig.Instance.InterfaceMode == 1) 
			{
				if(!sPgt)
				{
					AdmScreen.Instance.showAdm ();
				}
			} 
			else if (SystemConfig.Instance.InterfaceMode == 2) 
			{
				if(!sPgt)
				{
					AdmScreen.Instance.showAdm ();
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.T) && !sPgt && livre && !showhelp) {
			helpScr.SetActive (!helpScr.activeInHierarchy);
		}
		// While the help screen is up, all keys below are ignored.
		if(helpScr.activeInHierarchy)
			return;
        if (Input.GetKeyUp(KeyCode.N))
			teclaN = false;
		if (Input.GetKeyUp(KeyCode.Y))
			teclaY = false;

		if (Input.GetKeyDown(KeyCode.N))
			teclaN = true;
		if (Input.GetKeyDown(KeyCode.Y))
			teclaY = true;

		// Holding N and Y together opens the menu and skips the rest of this frame's keys.
		if (teclaN && teclaY)
		{
			Menu();
			return;
		}

		if (Input.GetKeyDown(KeyCode.R) && !pnCfgAuto.activeInHierarchy && !AdmScreen.Instance.uiScr.activeInHierarchy)
            RetirarPagamento();

		// F buys an extra in the extra phase and starts a turbo round otherwise. B closes the
		// purchase or plays. In the auto config panel, V, G and B act on that panel instead.
		if (Input.GetKeyDown(KeyCode.F) && btnTurbo.GetComponent<Button> ().interactable 
			|| Input.GetKeyDown(KeyCode.F) && btnCompra.GetComponent<Button>().interactable)
		{
			if (!pnCfgAuto.activeInHierarchy && !showhelp)
			{
				if (type)
				{
					compraExtra();
				}
				else
					btnTurboClick ();
			}
		}

		if (Input.GetKeyDown(KeyCode.V))
		{
			if (!pnCfgAuto.activeInHierarchy)
			{
				if (!showhelp)
				{
					togleAuto();
				}
				else
				{
					cancelaAuto();
				}
			} else {
				pnCfgAuto.GetComponent<AutoSet> ().btConfirma ();
			}
		}

		if (Input.GetKeyDown(KeyCode.G) && btnAposta.GetComponent<Button>().interactable)
        {
			if (!pnCfgAuto.activeInHierarchy)
			{
				ChangeBet();
			} else {
				pnCfgAuto.GetComponent<AutoSet> ().setCompra ();
			}
        }

			

		if (Input.GetKeyDown(KeyCode.B) && btnJoga.GetComponent<Button>().interactable
            || Input.GetKeyDown(KeyCode.B) && btnFechaCompra.GetComponent<Button>().interactable)
        {
			if (!pnCfgAuto.activeInHierarchy)
			{
				if (type)
				{
					fechaCompra();
				}
				else
					btnJogaClick ();
			} else {
				pnCfgAuto.GetComponent<AutoSet> ().btCancela ();
			}
        }

		// Y, J, H and M toggle cards 1 to 4. A card can be closed only while more than one is
		// open, and the cover animation follows the new state.
		if (Input.GetKeyDown(KeyCode.Y) && !pnCfgAuto.activeInHierarchy && btnTroca.GetComponent<Button>().interactable)
		{
			if (CartelasAbertas () > 1 || aCartela [0] == false) {
				fechaCartela (0);	
				Cartela1_s.tampa.toggle (aCartela [0]);
			}
        }
		if (Input.GetKeyDown(KeyCode.J) && !pnCfgAuto.activeInHierarchy && btnTroca.GetComponent<Button>().interactable)
		{
			if (CartelasAbertas () > 1 || aCartela [1] == false) {
				fechaCartela(1);
				Cartela2_s.tampa.toggle (aCartela [1]);
			}
		}
		if (Input.GetKeyDown(KeyCode.H) && !pnCfgAuto.activeInHierarchy && btnTroca.GetComponent<Button>().interactable)
		{
			if (CartelasAbertas () > 1 || aCartela [2] == false) {
				fechaCartela(2);
				Cartela3_s.tampa.toggle (aCartela [2]);
			}
		}
		if (Input.GetKeyDown(KeyCode.M) && !pnCfgAuto.activeInHierarchy && btnTroca.GetComponent<Button>().interactable)
		{
			if (CartelasAbertas () > 1 || aCartela [3] == false) {
				fechaCartela(3);
				Cartela4_s.tampa.toggle (aCartela [3]);
			}
		}
		if (Input.GetKeyDown(KeyCode.N) && btnTroca.GetComponent<Button>().interactable && !pnCfgAuto.activeInHierarchy)
        {
            Numera();
        }
    }
		
    int qTimer = 0;
    int qDemo;
    /// <summary>
    /// Adds credits through the database, then reloads Creditos from it with GetDbValues so the
    /// local count matches the stored value. Non-positive amounts are ignored, and a database
    /// failure is only logged.
    /// </summary>
    public void poeCredito(int a)
    {
		Debug.Log("[BigBingo.poeCredito] valor=" + a);
        
        if (a <= 0)
            return;
        
        if (server != null)
            server.resetActivity();
        
        if (servidores == null)
            servidores = new Database("hallo");

        try
        {
            servidores.GetCredito();
            servidores.InsertCreditsFromExternal(a, 1);

            ValorESalvar = 0;
            SalvarTempo = 0;
            GetDbValues();
            Debug.Log("[BigBingo.poeCredito] gravado, credito=" + servidores.GetCredito());
        }
        catch (Exception exc)
        {
            Debug.LogWarning("[BigBingo.poeCredito] falha: " + exc.Message);
        }
    }

	double ValorESalvar = 0;
    int SalvarTempo = 0;
    /// <summary>
    /// Countdown on SalvarTempo. Each pass waits a moment, decrements it and restarts itself
    /// through callPrefix, and FixEntrada runs once it drops below 1. Example: SalvarTempo 3
    /// restarts three times and then applies ValorESalvar.
    /// </summary>
    public IEnumerator preFix()
    {
        if (SalvarTempo < 1)
        {
            if (ValorESalvar > 0)
            {
                FixEntrada();
            }
            SalvarTempo = 0;
        }
        else
        {
            yield return new WaitForSeconds(0.001f);
            SalvarTempo--;
            callPrefix();
        }
    }

    public void callPrefix()
    {
        StartCoroutine(preFix());
    }

    /// <summary>
    /// Applies a pending external amount: closes the payment screen, adds the amount divided by
    /// CurrentGameCoin to Creditos and stores the full amount. Example: 250 with a coin of 50 adds
    /// 5 credits.
    /// </summary>
    public void FixEntrada()
    {
        if (ValorESalvar > 0)
        {
			if (sPgt) 
			{
				sPgt = false;
				pgtScreen.SetActive(sPgt);
			}
            Creditos += (int)ValorESalvar / variaveis.CurrentGameCoin;
			servidores.InsertCreditsFromExternal((int)ValorESalvar, 1);
            ValorESalvar = 0;
        }
    }

    double JP;
    double acumPor;
	string msgAnterior = string.Empty;

	/// <summary>
	/// JP is shown divided by 100 as currency in the current culture; the onServer coroutine is
	/// started once per frame.
	/// </summary>
	void Update () {
		txtJackpot.text = (JP/100d).ToString("c",ci);
		txtCreditos.text = Creditos.ToString ();
        Shifts();
        StartCoroutine(onServer());
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle: each position swaps with a random index from itself to the
    /// end. embaralhando is cleared before it returns.
    /// </summary>
    void shuffle(int[] a)
	{
		embaralhando = true;
		for (int i = 0; i < a.Length; i++) {
			int tempGO = a [i];
			int randomIndex = UnityEngine.Random.Range (i, a.Length);
			a [i] = a [randomIndex];
			a [randomIndex] = tempGO;
		}
		embaralhando = false;
	}

	bool embaralhando = false;

	/// <summary>
	/// Deals four new cards, starting from fresh 60- and 90-element arrays.
	/// </summary>
	public void Numera()
	{
		sndNumera.Play ();
		db = new int[60];
		dc = new int[90];
		for (int i = 0; i < 90; i++) {
			dc [i] = i + 1;
		}
		StartCoroutine (GeraCartelas());
	}

	/// <summary>
	/// Deals the cards from a shuffled 1..90. Positions 0–14 go to card 1, 15–29 to card 2, 30–44
	/// to card 3 and 45–59 to card 4, each sorted, so no number appears on two cards. The same 60
	/// numbers, shuffled, become db. The four lists are then handed to raffleManager.
	/// </summary>
	IEnumerator GeraCartelas()
	{
		int[] zz = new int[60];
		shuffle(dc);

		letraB.Clear ();
		letraI.Clear ();

		letraN.Clear ();
		letraG.Clear ();
		yield return new WaitForSeconds(0.05f);

		for (int i = 0; i < 60; i++) {
			zz [i] = dc [i];
		}
		for (int i = 0; i < 15; i++) {
			letraB.Add (zz [i]);
			letraI.Add (zz [i + 15]);
			letraN.Add (zz [i + 30]);
			letraG.Add (zz [i + 45]);

			db [i] = zz [i];
			db [i + 15] = zz [i + 15];
			db [i + 30] = zz [i + 30];
			db [i + 45] = zz [i + 45];
		}
		shuffle (db);
		while (embaralhando == true) {
			yield return new WaitForSeconds (0.001f);
		}
		letraB.Sort ();
		letraI.Sort ();
		letraN.Sort ();
		letraG.Sort ();
		print ("bolas: " + db.Length);
		yield return new WaitForSeconds (0.05f);

		for (int i = 0; i < 15; i++) {
			Cartela1_s.setNum (i, letraB [i]);
			Cartela2_s.setNum (i, letraI [i]);
			Cartela3_s.setNum (i, letraN [i]);
			Cartela4_s.setNum (i, letraG [i]);
		}

		Cartela1_s.Reset ();
		Cartela2_s.Reset ();
		Cartela3_s.Reset ();
		Cartela4_s.Reset ();

		cartelas.Clear ();
		cartelas.Add (letraB);
		cartelas.Add (letraI);
		cartelas.Add (letraN);
		cartelas.Add (letraG);

		raffleManager.SetCards(cartelas);
	}

	/// <summary>
	/// True while any open card is in a pause; draws, extras and play requests wait on it.
	/// </summary>
	bool EmPausa()
	{
		if (aCartela [0] && Cartela1_s.inPause () ||
			aCartela [1] && Cartela2_s.inPause () ||
			aCartela [2] && Cartela3_s.inPause () ||
			aCartela [3] && Cartela4_s.inPause ())
			return true;
		return false;
	}

	/// <summary>
	/// Shows an extra in the next free slot, only while fewer than 12 have been shown.
	/// </summary>
	void PedeExtra()
	{
		if (da < 12) {
			StartCoroutine (MostraExtra ());
		}
	}

	/// <summary>
	/// Grows the jackpot from an amount of credits. The credits are converted to money with the
	/// coin (at least 1), and acumPor percent of it is added, capped at acum6max. The result is
	/// saved into jackpot slot 5. Example: 20 credits with coin 10 and acumPor 5 add 200/100 × 5 =
	/// 10 to JP. The cards get ceil(JP)/coin as their jackpot value.
	/// </summary>
	public void SetAcumulado(int a)
    {
        double toSet = (double)a * (double)UnityEngine.Mathf.Max(1, variaveis.CurrentGameCoin);
		if (JP < servidores.acum6max) {
			JP = Math.Min(JP + ((toSet / 100f) * acumPor), servidores.acum6max);
		}
		servidores.SetAcumulado (5, JP);
		raffleManager.AccumulatedReward = (int)JP;
		double cobertura = Math.Ceiling(JP) / variaveis.CurrentGameCoin;
        Cartela1_s.setAcumulado((int)cobertura);
        Cartela2_s.setAcumulado((int)cobertura);
        Cartela3_s.setAcumulado((int)cobertura);
        Cartela4_s.setAcumulado((int)cobertura);
    }

	/// <summary>
	/// Reloads state from the database: credits divided by the coin, jackpot slot 5 and the jackpot
	/// percentage, which is copied to raffleManager.
	/// </summary>
	public void GetDbValues(){
		servidores.GetAdmin ();
		Creditos = servidores.GetCredito()/variaveis.CurrentGameCoin;
		JP = servidores.GetAcumulado (5);
		acumPor = servidores.acupor;
		raffleManager.AccumulatedReward = (int)JP;
	}

	/// <summary>
	/// Writes the local credits back through the database using the current coin.
	/// </summary>
	public void SetDbValues(){
		servidores.SetCredito (Creditos, variaveis.CurrentGameCoin);
	}

	/// <summary>
	/// Menu button. It pays and finishes the raffle, and a forced bingo is cleared with the jackpot
	/// rearmed. showMenu then waits for payment to end before loading the menu.
	/// </summary>
	public void btMenu(){
		StartCoroutine (Paga ());
		raffleManager.FinishGame();
		if (raffleManager.BingoForcado) 
		{
			raffleManager.PararDeForcarBingo ();
			TravaBonus.RearmarAcumulado(servidores, GlobalDatabase.Instance.DeviceID);
		}
		StartCoroutine (showMenu ());
	}

	IEnumerator showMenu()
	{
		while (busy || Ganho > 0)
			yield return new WaitForEndOfFrame ();
		if (!SingleGameCfg.isSingleGame)
			SceneUtils.LoadGameMenu (false);
	}
		
	/// <summary>
	/// Buys an extra into the next free slot. Payment works as in compraExtraOnPos: winnings first,
	/// the rest from credits, with the winnings part added to qDesconto. The by-ball path
	/// subscribes Dispara rather than AoTerminarFilar. While a filar animation is already running,
	/// a press only releases it.
	/// </summary>
	public void compraExtra()
	{
		if (!pnMarcasExtras.GetComponent<pnExtraBigBingo> ().btns [0].interactable)
			return;

		if (Sorteador.filando) {
			pnMarcasExtras.GetComponent<pnExtraBigBingo> ().desativaBotoesExtras ();
			Sorteador.filar ();
			return;
		}

		if (!byBola) {
			if (zaera && extraPrize <= Creditos + Ganho) {
				pnMarcasExtras.GetComponent<pnExtraBigBingo> ().desativaBotoesExtras ();
				int at = Math.Min (extraPrize, Ganho);
				Ganho -= at;
				qDesconto += at;
				Creditos -= extraPrize - at;

				SetAcumulado (extraPrize);
                servidores.IncreaseApostado(extraPrize*variaveis.CurrentGameCoin);

				SetDbValues ();
				zaera = false;
				db[cy] = raffleManager.RaffleExtra(extraPrize);
				PedeExtra ();
			}
			else if(extraPrize > Creditos + Ganho){
				AvisaCreditoInsuficiente (1);
				cancelaAuto ();
				qCompras = 0;
			}
		} else {
			if (!Sorteador.preparadoFilar) {
				if (zaera && extraPrize <= Creditos + Ganho) {
					int at = Math.Min (extraPrize, Ganho);
					Ganho -= at;
					qDesconto += at;
					Creditos -= extraPrize - at;
					db[cy] = raffleManager.RaffleExtra(extraPrize);

					SetAcumulado (extraPrize);
                    servidores.IncreaseApostado(extraPrize*variaveis.CurrentGameCoin);

                    SetDbValues ();
					zaera = false;

					sndTriggerExtra.Play ();
					Sorteador.showFilar (db [cy]);

					Sorteador.onEndFilar -= AoTerminarFilar;
					Sorteador.onEndFilar -= Dispara;

					Sorteador.onEndFilar += Dispara;
					Sorteador.onStep -= AtivaFilar;
					Sorteador.onStep += AtivaFilar;
					pnMarcasExtras.GetComponent<pnExtraBigBingo> ().desativaBotoesExtras ();
				}
				else if(extraPrize > Creditos + Ganho){
					AvisaCreditoInsuficiente (1);
					cancelaAuto ();
					qCompras = 0;
				}
			} else {
				pnMarcasExtras.GetComponent<pnExtraBigBingo> ().desativaBotoesExtras ();
				Sorteador.filar ();
			}
		}
	}

	/// <summary>
	/// onStep callback: lets the extra panel enable its filar control.
	/// </summary>
	void AtivaFilar()
	{
		pnExtraBigBingo a = pnMarcasExtras.GetComponent<pnExtraBigBingo> ();
		a.ativaFilar ();
	}

	/// <summary>
	/// onEndFilar callback for compraExtra: shows the extra once the animation ends.
	/// </summary>
	void Dispara()
	{
		PedeExtra ();
	}

	/// <summary>
	/// Sets the bet to index 9 (10 per card) and plays at once; it does nothing with no open card.
	/// </summary>
	public void ApostaMaxima()
	{
		if (CartelasAbertas () == 0)
			return;
		Aposta = 9;
		sndApostaMaxima.Play();
		AtualizaAposta ();
		Joga ();
	}

	/// <summary>
	/// Fills every remaining extra slot with the next numbers of db, tinted grey, and advances cy
	/// for each. It requires db, which fechaCompra has just refreshed, to hold those numbers. The
	/// last one is shown in the globe.
	/// </summary>
	void RevelaExtrasRestantes()
	{
		Color32 mistura = new Color32 (48, 48, 48, 255);
		for (int i = da; i < extrax.Length; i++) {
			int s = ProximaPosicaoLivre ();
			clone = Instantiate (bolaExtra, extrax [s].position, extrax [s].rotation);
			clp [s] = false;
			clone.transform.SetParent (bola [0].transform.parent);
			clone.transform.localScale = bola [0].transform.localScale;
			clone.tag = "clone";
			BallBigBingo bb = clone.GetComponent<BallBigBingo> ();

			bb.setNum (db [cy]);
			bb.setSprColor (mistura);
			cy++;
		}
		Sorteador.showUltimaExtra (db [cy - 1]);
	}

	/// <summary>
	/// Ends the extra phase; it does nothing while an extra is still animating. With fewer than 10
	/// extras bought, the first call reveals the rest, clears type and calls itself again after 1
	/// second, and that second call takes the closing branch. The closing branch sets da to 11 so
	/// no more extras are sold, finishes the raffle with the winnings and pays or returns to
	/// waiting.
	/// </summary>
	public void fechaCompra()
	{
		if (extraEmAndamento)
			return;
		pnExtraPlace.SetActive (false);
		db = raffleManager.GetAllRaffledNumbers ().ToArray ();
		if (da < 10 && type) {
			pnExtraBigBingo a = pnMarcasExtras.GetComponent<pnExtraBigBingo> ();
			a.desativaBotoesExtras ();
			RevelaExtrasRestantes ();
			type = false;
			modo = modos.modo_cancelando_extra;
			Invoke ("fechaCompra", 1f);
		} else {
			Sorteador.showGloboAnimado();
			type = false;
			pnExtra.SetActive (false);
			txtGanho.text = Idioma.Get("Play");
			txtMsg2.text = Idioma.Get("PressPlay");
			da = 11;
			Sorteador.showGloboAnimado();
			if (showhelp)
				pnAuto.SetActive (true);
			raffleManager.FinishGame (Ganho);
			if (raffleManager.BingoForcado)
			{
				raffleManager.PararDeForcarBingo();
				TravaBonus.RearmarAcumulado(servidores, GlobalDatabase.Instance.DeviceID);
			}
			StartCoroutine (FinalizaRodada());
			zaera = true;
		}
	}

	/// <summary>
	/// Pays when there are winnings. Otherwise it waits one second, then returns to waiting with
	/// the buttons enabled.
	/// </summary>
	IEnumerator FinalizaRodada()
	{
		if (Ganho > 0) {
			StartCoroutine (Paga ());
		} else {
			yield return new WaitForSeconds(1f);
			txtJoga.text = Idioma.Get("Play");
			modo = modos.modo_espera;
			AtivaBotoes (true);
		}
	}

	/// <summary>
	/// Pushes the bet to the open cards, recomputes apostaMax and the prize labels, and switches
	/// the jackpot on or off. The jackpot is active only with all four cards open and Aposta ≥ 4 (5
	/// or more per card). A bet change after a played round also clears the table.
	/// </summary>
	void AtualizaAposta()
	{
		if (aCartela[0])
		{
			Cartela1_s.setAposta(vezes[Aposta]);
		}
		if (aCartela[1])
		{
			Cartela2_s.setAposta(vezes[Aposta]);
		}
		if (aCartela[2])
		{
			Cartela3_s.setAposta(vezes[Aposta]);
		}
		if (aCartela[3])
		{
			Cartela4_s.setAposta(vezes[Aposta]);
		}
		apostaMax = vezes[Aposta] * CartelasAbertas ();

		txtAposta.text = apostaMax.ToString ();
		int aposta;
		for (int i = 0; i < premios.Length; i++) {
			aposta = premios [i] * vezes [Aposta];
			txtVpremios[i].text = aposta.ToString();
		}
		if (aCartela [0] && aCartela [1] && aCartela [2] && aCartela [3] && Aposta >= 4) {
			raffleManager.AccumulatedActive = true;
			PlacaAcumulado.SetActive (false);
			Cartela1_s.ativaAcumulado ();
			Cartela2_s.ativaAcumulado ();
			Cartela3_s.ativaAcumulado ();
			Cartela4_s.ativaAcumulado ();
		} else {
			raffleManager.AccumulatedActive = false;
			PlacaAcumulado.SetActive (true);
			Cartela1_s.desativaAcumulado ();
			Cartela2_s.desativaAcumulado ();
			Cartela3_s.desativaAcumulado ();
			Cartela4_s.desativaAcumulado ();
		}
		if (!mesaLimpa) {
			reset ();
		}
	}

	/// <summary>
	/// Mutes or unmutes all audio through the global listener.
	/// </summary>
	public void togleAudio(bool a)
	{
		if (a) {
			AudioListener.volume = 1f;
		} else {
			AudioListener.volume = 0;
		}
	}

	/// <summary>
	/// Steps the bet through all 12 levels, wrapping from the last back to 0.
	/// </summary>
	public void ChangeBet()
	{
		if (CartelasAbertas () == 0)
			return;
		
		if(Aposta < vezes.Length-1)
		{
			Aposta++;
		}
		else
		{
			Aposta = 0;
		}
		AtualizaAposta ();
	}

	/// <summary>
	/// Raises the bet index up to 9, below ChangeBet's top levels.
	/// </summary>
	public void apostaPlus()
	{
		if (CartelasAbertas () == 0)
			return;

		if (Aposta < 9) {
			Aposta++;
		}
		AtualizaAposta ();
	}

	public void apostaMinus()
	{
		if (CartelasAbertas () == 0)
			return;
		
		if (Aposta > 0) {
			Aposta--;
		}
		AtualizaAposta ();
	}

	/// <summary>
	/// Clears the table, disables the buttons, and one second later plays if the start conditions
	/// of Joga still hold.
	/// </summary>
	IEnumerator ReiniciaEJoga()
	{
		reset ();
		AtivaBotoes(false);
		yield return new WaitForSeconds (1);
		if (livre && mesaLimpa && cy == 0 && Creditos >= apostaMax && Ganho == 0) {
			Joga();
		}
	}

	/// <summary>
	/// A draw is in progress once a ball is out and until the last ball index is reached.
	/// </summary>
	bool EmSorteio()
	{
		if (cy > 0 && cy < bola.Length)
			return true;
		return false;
	}

	/// <summary>
	/// In auto mode, counts down a finite round total, showing one more than the new value, and
	/// cancels auto once it is 0.
	/// </summary>
	void DescontaRodadaAuto()
	{
		if (showhelp)
		{
			if (qAutoPlay < 255 && qAutoPlay > 0)
			{
				qAutoPlay--;

                displayAuto.setRestante(qAutoPlay+1);
			}
            else if (qAutoPlay == 0)
            {
				cancelaAuto();
            }
		}
	}


	public void setqCompras(int a)
	{
		qCompras = a;
	}

	/// <summary>
	/// showhelp is the auto-play flag here; jogaAuto runs every second, starting after one second.
	/// </summary>
	public void iniciaAuto()
	{
		pnCfgAuto.SetActive (false);
		showhelp = true;
		InvokeRepeating ("jogaAuto", 1, 1);
		pnAuto.SetActive (true);
	}

	/// <summary>
	/// Stops auto play and picks the mode from the table state: playing during a draw, extra when
	/// extras are on offer with no draw, waiting otherwise.
	/// </summary>
	public void cancelaAuto()
	{
		pnAuto.SetActive (false);
		showhelp = false;
		CancelInvoke ("jogaAuto");
		qCompras = 0;
		if (EmSorteio () && !type) {
			modo = modos.modo_jogando;
		} else if (!EmSorteio () && !type) {
			modo = modos.modo_espera;
		} else if (!EmSorteio () && type) {
			pnExtra.SetActive (true);
			modo = modos.modo_extra;
		}
		pnAuto.SetActive (false);
	}

	/// <summary>
	/// Opens the auto config panel with an 11-extra limit. Removing the handler before adding it
	/// keeps one subscription however often the panel is opened.
	/// </summary>
	public void togleAuto()
	{
		pnCfgAuto.GetComponent<AutoSet>().maxBall = 11;
		pnCfgAuto.SetActive (true);
		pnCfgAuto.GetComponent<AutoSet> ().onSet -= setqJogadas;
		pnCfgAuto.GetComponent<AutoSet> ().onSet += setqJogadas;
	}

	/// <summary>
	/// Callback from the config panel; negative values leave auto play off.
	/// </summary>
	public void setqJogadas(int a)
	{
		if (a > -1) {
			setqCompras (a);
			qAutoPlay = 255;
			AtivaCartelas (false);
			iniciaAuto ();
			modo = modos.modo_auto;
		}
	}

	/// <summary>
	/// One auto step, skipped during a draw, a pause or a payment. Winnings are paid first at full
	/// speed, then a round is played. In the extra phase, extras are bought while qCompras exceeds
	/// da, so 3 buys at da 0, 1 and 2, and then the purchase is closed.
	/// </summary>
	void jogaAuto()
	{
		if (EmSorteio () || EmPausa () || busy)
			return;
		if (!type) {
			if (Ganho > 0) {
				StartCoroutine (Paga ());
				forcePayment = true;
				return;
			}
			Joga ();
		} else {
			if (qCompras > 0 && qCompras > da) {
				compraExtra ();
			} else {
				fechaCompra ();
				print ("Desativar extras e jogar?");
			}
		}
		print ("Rodadas: " + qAutoPlay);
	}

	/// <summary>
	/// Short delay before the draw coroutine starts.
	/// </summary>
	IEnumerator IniciaSorteio()
	{
		yield return new WaitForSeconds (0.2f);
		StartCoroutine (Sorteio ());
	}

	public void onJoga()
	{
		if (EmPausa ()) {
			return;
		}
		if (modo == modos.modo_espera) {
			Joga ();
		}
	}

	public void btnJogaClick()
	{
		velF = 0;
		Joga ();
	}

	public void btnTurboClick()
	{
        velF = 2;
        Joga();
    }

    /// <summary>
    /// Play request. A new round starts only on a free, clean table with cy at 0, enough credits,
    /// no winnings and no extra phase. It debits apostaMax, grows the jackpot, saves the credits
    /// and starts the draw. Other states finish the raffle, pay winnings or restart through
    /// ReiniciaEJoga.
    /// </summary>
    public void Joga()
	{
		if (EmPausa() || EmSorteio()) {
			print ("esta em pausa ou sorteando");
			print ("em pausa: " + EmPausa ());
			print ("Sorteado: " + EmSorteio ());
			print ("modo: " + modo);
            return;
		}

		print ("Nao esta em pausa ou sorteando");

		// Too few credits and nothing to collect: the request stops here and auto play ends.
		if (Creditos < apostaMax && Ganho == 0) {
            modo = modos.modo_espera;
            txtJoga.text = Idioma.Get("Play");
			if (showhelp)
				cancelaAuto ();
			return;
        }
		if (livre && mesaLimpa && cy == 0 && Creditos >= apostaMax && Ganho == 0 && !type) {

				Creditos -= apostaMax;
			SetAcumulado (apostaMax);
			servidores.SetCredito (Creditos, variaveis.CurrentGameCoin);
            servidores.IncreaseApostado(apostaMax*variaveis.CurrentGameCoin);
            tempInterval = false;
			mesaLimpa = false;
			livre = false;

			sndJoga.Play ();

			modo = modos.modo_jogando;

			DescontaRodadaAuto ();
			StartCoroutine (IniciaSorteio());
			txtGanho.text = Idioma.Get("GoodLuck");
			txtMsg2.text = Idioma.Get("GoodLuckMsg");
		} else if (type) {
			raffleManager.FinishGame (Ganho);
            if (raffleManager.BingoForcado)
            {
                raffleManager.PararDeForcarBingo();
                TravaBonus.RearmarAcumulado(servidores, GlobalDatabase.Instance.DeviceID);
            }
		} else if (Ganho > 0) {
			raffleManager.FinishGame ( Ganho);
            if (raffleManager.BingoForcado)
            {
                raffleManager.PararDeForcarBingo();
                TravaBonus.RearmarAcumulado(servidores, GlobalDatabase.Instance.DeviceID);
            }
            StartCoroutine (Paga ());
		} else if (tempInterval && showhelp) {
			StartCoroutine (ReiniciaEJoga());
            raffleManager.FinishGame(Ganho);
            if (raffleManager.BingoForcado)
            {
                raffleManager.PararDeForcarBingo();
                TravaBonus.RearmarAcumulado(servidores, GlobalDatabase.Instance.DeviceID);
            }
        } else if(tempInterval) {
			StartCoroutine (ReiniciaEJoga());
		}
    }

    /// <summary>
    /// A click during payment skips the rest of the count-up.
    /// </summary>
    void OnMouseDown()
    {
        if (busy)
        {
			forcePayment = true;
        }
    }
  
    void OnMouseUp()
    {
    }

	/// <summary>
	/// Refused while paying or while winnings are uncollected; in single-game setups the scene is
	/// not changed.
	/// </summary>
	void Menu()
	{
		if (busy || Ganho > 0)
			return;
		StartCoroutine (Paga ());
		raffleManager.FinishGame ();
        if (raffleManager.BingoForcado)
        {
            raffleManager.PararDeForcarBingo();
            TravaBonus.RearmarAcumulado(servidores, GlobalDatabase.Instance.DeviceID);
        }
        if (SingleGameCfg.isSingleGame)
			return;
		SceneUtils.LoadGameMenu (false);
	}

	/// <summary>
	/// Pays the winnings. It disables the buttons, sends a pending log and resets the jackpot to
	/// its initial value if any card paid it. It stores Creditos + Ganho before the count-up runs.
	/// The count-up steps by Ganho/10 above 100 and by 1 otherwise, one step per wait. Example: 250
	/// takes 10 steps of 25. Then the winnings move into Creditos and the table is reset.
	/// </summary>
	IEnumerator Paga()
	{
		AtivaBotoes (false);
		txtGanho.text = Idioma.Get("Paying");
		txtMsg2.text = Idioma.Get("PayingMsg");

		int gudeb = Ganho;

		if (logPendente) {
			double jackpot = JP / 100d;
			FechamentoRodada.Protegido ("sendBingoLog", () => LogJogada.instance.sendBingoLog (Cartela1_s.Ganho (), Cartela2_s.Ganho (), Cartela3_s.Ganho (), Cartela4_s.Ganho (), Ganho, jackpot, (Creditos + Ganho)));
			sendBingoLog = true;
			logPendente = false;
		}
		if (Ganho > 0) {
			if (Cartela1_s.pagouAcumulado || Cartela2_s.pagouAcumulado || Cartela3_s.pagouAcumulado || Cartela4_s.pagouAcumulado) {

				FechamentoRodada.Protegido ("ResetAcumBingo", () => servidores.ResetAcumBingo ());
				JP = servidores.acum6ini;
			}
		}
		servidores.SetCredito (Creditos + Ganho, variaveis.CurrentGameCoin);
		FechamentoRodada.Protegido ("IncreasePremiado", () => servidores.IncreasePremiado (Ganho * variaveis.CurrentGameCoin));

		int passo = 1;
		if (Ganho > 100) {
			passo = Ganho / 10;
		}
		if (passo < 1)
			passo = 1;
		sndPaga.Play ();
		busy = true;
		if(showhelp)
			forcePayment = true;
		while (gudeb > 0) {
			gudeb -= passo;

			yield return new WaitForSeconds (0.001f);
			if (forcePayment)
				gudeb = 0;
		}
		Creditos += Ganho;
		Ganho = 0;

		sndPaga.Stop ();
		yield return new WaitForSeconds (1f);
		forcePayment = false;
		busy = false;
		reset ();
		AtivaBotoes (true);
		txtJoga.text = Idioma.Get("Play");
		modo = modos.modo_espera;
	}

	/// <summary>
	/// Asks the running draw to finish at once; Sorteio sees stopSorteio and calls SorteiaTudo.
	/// </summary>
	public void StopJogada()
	{
		if (EmPausa ())
			return;
		txtJoga.text = Idioma.Get("Play");
		stopSorteio = true;
	}

	/// <summary>
	/// Finishes the draw instantly. It destroys the animated balls and places every ball at its
	/// final position from index 0. Each ball is checked on the open cards with the same rules as
	/// Sorteio: the jackpot is turned off at index 29, and from index 29 on extras are offered and
	/// by-ball set on Melada.
	/// </summary>
	void SorteiaTudo()
	{
		btJoga.interactable = false;
		GameObject[] toDestroy = GameObject.FindGameObjectsWithTag("clone");
		foreach (GameObject t in toDestroy)
		{
			Destroy(t);
		}
		cy = 0;
		for (int i = cy; i < bola.Length; i++) {

			clone = Instantiate (bola [i], Fim [i].transform.position, Fim [i].transform.rotation);
			clone.transform.SetParent (bola [0].transform.parent);
			clone.transform.localScale = bola [0].transform.localScale;

			clone.tag = "clone";
			BallBigBingo bb = clone.GetComponent<BallBigBingo>();
			bb.setNum (db [cy]);

			Ganho = 0;

			if (aCartela [0]) {
				Cartela1_s.check (db [cy]);
			}
			if (aCartela [1]) {
				Cartela2_s.check (db [cy]);
			}
			if (aCartela [2]) {
				Cartela3_s.check (db [cy]);
			}
			if (aCartela [3]) {
				Cartela4_s.check (db [cy]);
			}

			if (cy == 29) {
				if (aCartela [0]) {
					Cartela1_s.desativaAcumulado ();
				}
				if (aCartela [1]) {
					Cartela2_s.desativaAcumulado ();
				}
				if (aCartela [2]) {
					Cartela3_s.desativaAcumulado ();
				}
				if (aCartela [3]) {
					Cartela4_s.desativaAcumulado ();
				}
			}
			if (cy > 28) {
				if ((aCartela [0] && Cartela1_s.temExtra) || (aCartela [1] && Cartela2_s.temExtra) || (aCartela [2] && Cartela3_s.temExtra) || (aCartela [3] && Cartela4_s.temExtra)) {
					type = true;
					modo = modos.modo_extra;
					StartCoroutine (IniciaExtra ());
				}
				if ((aCartela [0] && Cartela1_s.Melada ()) || (aCartela [1] && Cartela2_s.Melada ()) || (aCartela [2] && Cartela3_s.Melada ()) || (aCartela [3] && Cartela4_s.Melada ())) {
					byBola = true;
				}
			}

			if (aCartela [0]) {
				
				Ganho += Cartela1_s.getPremio ();
			}
			if (aCartela [1]) {
				
				Ganho += Cartela2_s.getPremio ();
			}
			if (aCartela [2]) {
				
				Ganho += Cartela3_s.getPremio ();
			}
			if (aCartela [3]) {
				
				Ganho += Cartela4_s.getPremio ();
			}

			if (qDesconto > 0)
				Ganho -= qDesconto;

			txtGanho.text = Ganho.ToString ();
			cy++;
		}
		if (!type) {
			modo = modos.modo_espera;
			txtJoga.text = Idioma.Get("Play");
		}
        stopSorteio = false;
    }

    public void autoCfg()
    {


    }

	/// <summary>
	/// Enables or disables the card toggle buttons.
	/// </summary>
	void AtivaCartelas(bool a)
    {
		for (int i = 0; i < cartelaToglle.Length; i++) {
			cartelaToglle [i].enabled = a;
			cartelaToglle [i].interactable = a;
		}
    }

    /// <summary>
    /// Enables or disables the card toggles and every control button.
    /// </summary>
    void AtivaBotoes(bool a)
    {
        AtivaCartelas(a);
        for (int i = 0; i < botoes.Length; i++)
        {
            botoes[i].interactable = a;
        }
    }

    /// <summary>
    /// Main draw loop, refused if a draw is already under way. db comes from
    /// raffleManager.StartRaffle, and the round log is opened with the open cards and the dealt
    /// numbers. Each ball is launched, checked on the open cards and the winnings recomputed, then
    /// the loop waits velEx[velF] seconds and any card pause. When the loop ends, the buttons and
    /// mode are restored unless the extra phase started.
    /// </summary>
    IEnumerator Sorteio()
    {
        if (cy > 0)
            yield break;

        sorteando = true;
        livre = false;
        type = false;
        AtivaBotoes(false);
        tempInterval = false;
        cy = 0;
        Debug.Log(apostaMax + " " + CartelasAbertas());
        Debug.Log("[destrava] bingo: sorteio iniciado, destrava lido = " + (servidores != null ? servidores.GetDestrava().ToString() : "dbase NULO"));
        // When GetDestrava returns 6 and no bingo is already forced, raffleManager forces one only
        // if the jackpot is active for this bet; otherwise the request is left as is.
        if (servidores != null && servidores.GetDestrava() == 6 && !raffleManager.BingoForcado)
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
        db = raffleManager.StartRaffle(apostaMax, CartelasAbertas()).ToArray();
        int[] abertas = new int[4];
        if (aCartela[0])
            abertas[0] = 1;
        if (aCartela[1])
            abertas[1] = 1;
        if (aCartela[2])
            abertas[2] = 1;
        if (aCartela[3])
            abertas[3] = 1;
        sendBingoLog = false;
        LogJogada.instance.initBingo(Creditos, apostaMax, abertas, db, letraB.ToArray(), letraI.ToArray(), letraN.ToArray(), letraG.ToArray(), showhelp, "BigBingo");
        logPendente = true;

        while (cy < bola.Length)
        {
            if (stopSorteio)
            {
                SorteiaTudo();
                break;
            }
            while (EmPausa())
            {
                yield return 0;
            }
            LancaBola();
            txtBolas.text = (cy + 1).ToString();
            Ganho = 0;
            if (aCartela[0])
                Cartela1_s.check(db[cy]);
            if (aCartela[1])
                Cartela2_s.check(db[cy]);
            if (aCartela[2])
                Cartela3_s.check(db[cy]);
            if (aCartela[3])
                Cartela4_s.check(db[cy]);

            // After ball index 29 the cards' jackpot is turned off, so only balls up to index 29
            // can win it.
            if (cy == 29)
            {
                if (aCartela[0])
                    Cartela1_s.desativaAcumulado();
                if (aCartela[1])
                    Cartela2_s.desativaAcumulado();
                if (aCartela[2])
                    Cartela3_s.desativaAcumulado();
                if (aCartela[3])
                    Cartela4_s.desativaAcumulado();
            }
            // From index 29 on, an extra offer waits for the current ball's animation before
            // IniciaExtra runs; the loop itself goes on drawing.
            if (cy > 28)
            {
                if ((aCartela[0] && Cartela1_s.temExtra) || (aCartela[1] && Cartela2_s.temExtra) || (aCartela[2] && Cartela3_s.temExtra) || (aCartela[3] && Cartela4_s.temExtra))
                {
                    type = true;
                    print("tem extra simmmmm");
                    BallBigBingo ultima = clone.GetComponent<BallBigBingo>();
                    while (!ultima.terminou)
                    {
                        yield return 0;
                    }
                    StartCoroutine(IniciaExtra());
                }
                if ((aCartela[0] && Cartela1_s.Melada()) || (aCartela[1] && Cartela2_s.Melada()) || (aCartela[2] && Cartela3_s.Melada()) || (aCartela[3] && Cartela4_s.Melada()))
                {
                    byBola = true;
                }
            }

            if (aCartela[0])
                Ganho += Cartela1_s.getPremio();
            if (aCartela[1])
                Ganho += Cartela2_s.getPremio();
            if (aCartela[2])
                Ganho += Cartela3_s.getPremio();
            if (aCartela[3])
                Ganho += Cartela4_s.getPremio();

            if (qDesconto > 0)
                Ganho -= qDesconto;

            yield return new WaitForSeconds(velEx[velF]);
            while (EmPausa())
            {
                yield return new WaitForSeconds(0.1f);
            }
            cy++;
        }

        if (clone != null)
        {
            BallBigBingo ultimaBola = clone.GetComponent<BallBigBingo>();
            while (!ultimaBola.terminou)
            {
                yield return 0;
            }
        }
        txtGanho.text = Ganho.ToString();
        if (turbo && showhelp)
        {
            yield return new WaitForSeconds(3f);
        }
        if (cy >= bola.Length)
        {
            tempInterval = true;
            if (!type)
                AtivaBotoes(true);
            if (!type)
            {
                if (showhelp)
                {
                    pnAuto.SetActive(true);
                    modo = modos.modo_auto;
                }
                else
                {
                    modo = modos.modo_espera;
                    pnAuto.SetActive(false);
                    txtJoga.text = Idioma.Get("Play");
                }
            }
        }
        sorteando = false;
    }

    /// <summary>
    /// Saves the chosen speed under "velBB" and closes the table screen.
    /// </summary>
    public void fechaTabela(int a){
		PlayerPrefs.SetInt ("velBB",a);
		PlayerPrefs.Save ();
		showedtab = false;
		tabelaScreen.SetActive (false);
	}
	public void showTabela(){
		showedtab = true;
		tabelaScreen.SetActive (true);
	}

    /// <summary>
    /// Runs while LockCheck reports a payment. It waits for any draw to end, stops auto play,
    /// leaves the extra phase and pays winnings at once, then checks again every half second.
    /// Afterwards it resets the table and clears proof so VerificaServidor can start it again.
    /// </summary>
    IEnumerator AguardaFimPagamento()
    {
        while (LockCheck.instance.sPgt)
        {
            while (sorteando)
            {
                yield return new WaitForEndOfFrame();
            }
            if (showhelp)
            {
                showhelp = false;
                pnAuto.SetActive(showhelp);
                CancelInvoke("jogaAuto");
                CancelInvoke("atraso");
                yield return new WaitForSeconds(0.5f);
            }
            if (type)
            {
                type = false;
                pnExtra.SetActive(type);
                yield return new WaitForSeconds(0.5f);
            }
            if (Ganho > 0)
            {
                fastPay();
                yield return new WaitForSeconds(0.5f);
            }
            yield return new WaitForSeconds(0.5f);
        }
        reset();
        proof = null;
    }

    /// <summary>
    /// Pays the winnings at once without the count-up. It sends a pending log, resets the jackpot
    /// if a card paid it, stores the credits, records the prize and clears and saves Ganho.
    /// </summary>
    void fastPay()
    {
		double k = JP / 100d;
		if (logPendente)
		{
			FechamentoRodada.Protegido("sendBingoLog", () => LogJogada.instance.sendBingoLog(Cartela1_s.Ganho(), Cartela2_s.Ganho(), Cartela3_s.Ganho(), Cartela4_s.Ganho(), Ganho, k, (Creditos + Ganho)));
			sendBingoLog = true;
			logPendente = false;
		}
			
        if (Ganho > 0)
        {
			if (Cartela1_s.pagouAcumulado || Cartela2_s.pagouAcumulado || Cartela3_s.pagouAcumulado || Cartela4_s.pagouAcumulado) {

				FechamentoRodada.Protegido ("ResetAcumBingo", () => servidores.ResetAcumBingo ());
				JP = servidores.acum6ini;
			}
            Creditos += Ganho;
            servidores.SetCredito(Creditos, variaveis.CurrentGameCoin);
            FechamentoRodada.Protegido("IncreasePremiado", () => servidores.IncreasePremiado(Ganho * variaveis.CurrentGameCoin));

            ZeraGanho();
            busy = false;
			if (LockCheck.instance != null)
				LockCheck.instance.updatePGS ();
        }
    }

    int qpc = 0; // quantidade de cliques do botao de RETIRAR

	bool sPgt;

	/// <summary>
	/// Cash-out button: a third click starts RetirarPagamento. Clicks are ignored in auto mode,
	/// with winnings pending, while paying or while a request is in flight.
	/// </summary>
	public void pagamentoClick()
	{
		if (showhelp || Ganho > 0 || busy || cobrando)
		{
			return;
		}

		qpc++;
		if (qpc >= 3 && sPgt == false)
		{
			qpc = 0;
			cobrando = GlobalDatabase.Instance.Credits > 0;
			RetirarPagamento();
		}
	}

	/// <summary>
	/// The third tap shows an empty password field.
	/// </summary>
	public void showPass()
	{
		qd++;
		if (qd > 2) {
			pgPass.text= string.Empty;
			pgPass.gameObject.SetActive (true);
			qd = 0;
		}
	}
	int qd = 0;
	/// <summary>
	/// Second step of a cash-out by password. It works only while the payment screen is open and
	/// the text matches the stored pgtPass value or its default.
	/// </summary>
	public void pagamentoManual(){
		if (sPgt && pgPass.text == PlayerPrefs.GetString ("pgtPass", "1234")) {
			GlobalDatabase.MarcaOrigemSaida("senha");
			pgPass.text = string.Empty;
			pgPass.gameObject.SetActive (false);
			qd = 0;
			RetirarPagamento ();
		}
	}
	
	/// <summary>
	/// Two-step cash-out. The first call, with credits, opens the payment screen showing credits
	/// and money (Creditos × coin / 100, so 150 credits with coin 10 show 15.00 in the culture's
	/// currency) and sends request type 0. A call while the screen is open cashes out, reloads the
	/// now-empty credits, closes the screen and sends type 1.
	/// </summary>
	public void RetirarPagamento()
	{
        server.resetActivity();
		if (!sPgt && GlobalDatabase.Instance.Credits > 0) {
			sPgt = true;
			pgtScreen.SetActive (sPgt);
			pgtCredito.text = Idioma.Get("Credits") + ": " + Creditos.ToString();
			float dinheiro = (float)Creditos* variaveis.CurrentGameCoin / 100f;
			pgtDinheiro.text = dinheiro.ToString ("C",ci);
			pgtDisp.text = Idioma.Get("Device") + ": " + server.dispositivo;
            StartCoroutine (EnviaCobranca (0));
		} else {
			if (sPgt) {
				if(GlobalDatabase.Instance.Credits > 0)
				{
					servidores.CashOut ();	
				}
				Creditos = 0;
				GetDbValues ();
				qpc = 0;
				sPgt = false;
				pgtScreen.SetActive (sPgt);
                StartCoroutine(EnviaCobranca (1));
            }
		}
			
	}

    /// <summary>
    /// Sends the cash-out request for the device and type, then parses the JSON answer. For type 0,
    /// paymentDone becomes true only on success 1 with msg "Descreditado". For type 1, anything but
    /// success 1 with "Cobrado" starts another request. No response or unparsable text leaves
    /// paymentDone false.
    /// </summary>
    IEnumerator EnviaCobranca(int an)
    {
        print("sendcobrar " + an);
        cobrando = true;
        if (an == 0)
        {
            paymentDone = false;
        }
        string URL = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID + "&tipo=" + an;
        HTTPRequest request = new HTTPRequest(new Uri(URL));
        yield return request.Send();
        if (request.Response != null)
        {
            Leguar.TotalJSON.JSON resMsg = null;
            try { resMsg = Leguar.TotalJSON.JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
            if (resMsg == null)
            {
                paymentDone = false;
                cobrando = false;
                yield break;
            }
            if (an == 0)
            {
                if (resMsg.ContainsKey("success"))
                {
                    if (resMsg.GetInt("success") == 1 && resMsg.GetString("msg") == "Descreditado")
                    {
                        paymentDone = true;
                    }
                    else
                    {
                        paymentDone = false;
                    }
                }
                else
                {
                    paymentDone = false;
                }
            }
            else
            {
                if (resMsg.ContainsKey("success"))
                {
                    if (resMsg.GetInt("success") == 1 && resMsg.GetString("msg") == "Cobrado")
                    {
                        paymentDone = false;
                    }
                    else
                    {
                        StartCoroutine(EnviaCobranca(an));
                    }

                }
                else
                {
                    StartCoroutine(EnviaCobranca(an));
                }
            }
        }
        else
        {
            paymentDone = false;
        }
        cobrando = false;
    }

    /// <summary>
    /// Handle of the running AguardaFimPagamento, so at most one is started from here.
    /// </summary>
    Coroutine proof = null;

    /// <summary>
    /// Checks the server shortly after being started. If LockCheck reports a payment, it starts the
    /// waiter. A positive value from server.getValor is scaled by GetCentavosBingo and credited.
    /// The value -7 marks the exit origin as "site" and cashes out as the table state allows: it
    /// opens the payment screen, cashes out directly while LockCheck's payment is on, or leaves it
    /// to the waiter when a round is busy.
    /// </summary>
    IEnumerator VerificaServidor()
    {
		yield return new WaitForSeconds(0.1f);
		if (LockCheck.instance != null && LockCheck.instance.sPgt && proof == null) {
            proof = StartCoroutine(AguardaFimPagamento());
        }
		yield return new WaitForSeconds(0.4f);
		int valor = (int)server.getValor();
		if (valor > 0) 
		{
			valor = valor * servidores.GetCentavosBingo(); //esse valor envolve escolha de maquina
			Creditos += valor / variaveis.CurrentGameCoin;
			servidores.InsertCreditsFromExternal(valor, 2);
			server.resetValor();
		} 
		else if (valor == -7) 
		{
			GlobalDatabase.MarcaOrigemSaida("site");
			helpScr.SetActive (false);
			if (showhelp == false && Ganho <= 0 && livre && (LockCheck.instance == null || LockCheck.instance.sPgt == false)) {
				server.resetValor();
				RetirarPagamento ();
			} else if (showhelp == false && Ganho <= 0 && livre && LockCheck.instance != null && LockCheck.instance.sPgt == true) {
				server.resetValor();
				servidores.CashOut ();	
				Creditos = 0;
				GetDbValues ();
				qpc = 0;
				sPgt = false;
				pgtScreen.SetActive (sPgt);
			} else if (LockCheck.instance != null && LockCheck.instance.sPgt && proof == null) {
                proof = StartCoroutine(AguardaFimPagamento());
            }
		}
    }
}
