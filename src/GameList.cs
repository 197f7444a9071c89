/*
 * Drives the game-selection menu of a credit terminal: it builds game buttons from a server list
 * or from the copy cached in PlayerPrefs, filters and selects them, and loads the chosen game's
 * scene. Start launches a one-shot parameters request whose success chains into the menu-list
 * request. It also launches a 5-second polling loop that updates jackpot values, lock limits and
 * site credits, and can reload the menu scene when the menu hash changes. Credits arrive from
 * keys, tickets and the site, all written through dbase and shown by CreditText. Paga runs payout
 * as two calls: the first opens the payment screen, the second cashes out. The flags menuCriado,
 * launching and sPgt are shared across these paths and stop double menu builds, double launches
 * and input during payment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts;
using BestHTTP;
using Copa2002H;
using DG.Tweening;
using Leguar.TotalJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Unity lifecycle order matters here: Awake creates dbase and the culture before Start reads
/// accumulations and starts the network coroutines, and Update only reads keys.
/// </summary>
public class GameList : MonoBehaviour {

	public void ReseteGame() {
		RestartApp.RestartAndroid();
	}

	 
	private bool IsPixOpen()
	{
		return PixManager.PixAberto;
	}

	/// <summary>
	/// Reports false when no LockCheck instance exists, so callers treat a missing lock component
	/// as "not paying".
	/// </summary>
	private bool IsLockPaying()
	{
		return LockCheck.instance != null && LockCheck.instance.sPgt;
	}

	/// <summary>
	/// Opens the Pix panel only when the manager, its UI object and the pixEnabled setting are all
	/// present; otherwise the call does nothing.
	/// </summary>
	public void showPix(){
		if(PixManager.instance!=null) {
			if(PixManager.instance.pixUI!=null) {
				if(SystemConfig.Instance.pixEnabled)
					PixManager.instance.pixUI.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Filter button positions; selecao is moved onto one of them, and NextFilter cycles CurType
	/// over this array's length.
	/// </summary>
	public Transform[] ButtonPos;
	public Transform selecao;

	/// <summary>
	/// Games holds only the buttons visible under the current filter and is what curSel and lastSel
	/// index; AllGames keeps every instantiated button so filters can be rebuilt from it.
	/// </summary>
	List<GameObject> Games = new List<GameObject>();
	List<GameObject> AllGames = new List<GameObject>();
	/// <summary>
	/// When true, the final menu order is by id descending, which replaces the rank order sorted
	/// just before it; the rank then survives only in gamePos.
	/// </summary>
	public bool MaiorParaMenor = true;
	public GameObject botaoKiosky;
	public GameObject [] noPayButtonMode;
	public GameObject pixButton;
	public Text txtIDNO;
	public CreditsCodePopup credCode;
	public Animator credAni;
	public Animator priceAni;
	public GameObject noGame;
	public Cortina cortina;
	[SerializeField] private List<Game> SkinedGames;
	public List<GameObject> Jogos;
	public Transform ListContent;
	public Button btLeft, btRight;
	public ScrollRect scroller;
	public GameObject pgtScreen;
	public Text pgtCredito;
	public Text pgtDinheiro;
	public Text pgtValida;
	public Text pgtDisp;
	public SubmitInputField pgPass;
	public int credito;
	public string dispositivo;
	public Database dbase;
	public Text creditPrice;
	public double acumMin;
	public double acumMed;
	public double acumMax;
	public double acumMax2;
	public double acumBingoIni;
	public double acumBingo;
	public double acumBingoMax;
	public Text versaoTxt;
	public Text txtGanho;
	public Text txtDispositivo;
	public GameObject kioskButton;
	public int lastversion;
	public CultureInfo ci;
	/// <summary>
	/// Starts at 33 until Awake loads the saved value; SetCulture and FormatMoney both branch on
	/// it.
	/// </summary>
	int moeda=33;
	/// <summary>
	/// Count of enabled games per GameType index, filled by CreateMenu and used to pick the first
	/// filter that has any game.
	/// </summary>
	private int[] GamesTypes = new int[5];
	public int waiter;
	string menuHashAtual = string.Empty;  // hash da versao do cardapio que esta na tela
	/// <summary>
	/// eFix is an amount waiting to be credited by FixEntrada; waiter is the countdown that preFix
	/// spends before applying it.
	/// </summary>
	public double eFix=0;
	/// <summary>
	/// lastSync counts seconds since the last JSON reply from the polling loop, and lastActivity is
	/// the idle counter that sends a kiosk back to the main scene.
	/// </summary>
	public int lastSync;
	public int lastActivity;
	public bool kioskAtivado;
	/// <summary>
	/// Both index into Games, not AllGames, so every filter change resets them to 0.
	/// </summary>
	int lastSel, curSel;
	/// <summary>
	/// True while the payment screen is open; HandleInput ignores credit and navigation keys while
	/// it is set.
	/// </summary>
	bool sPgt;
	/// <summary>
	/// cliques counts presses toward the three needed by clickPGT, and it is cleared only when a
	/// payout completes.
	/// </summary>
	int cliques;
	/// <summary>
	/// Counts presses toward showing the password field in showPass.
	/// </summary>
	int pgClick;
	string SingleGameScene = string.Empty;
	GameCfg[] gameCfg;
	int GameCount;
	bool menuCriado;
	/// <summary>
	/// Set when a launch starts and blocks further LaunchGame calls; it is cleared only when the
	/// scene is missing from the build.
	/// </summary>
	bool launching;
	string nextScene = "Menu";
	string lastDB = "";
	string lastPrice = "";
	bool isAll = true;
	/// <summary>
	/// filterIndex maps a CurType button slot to a filter key (slot 3 becomes key 4, "all").
	/// FilterClick maps a filter key to a button slot (key 3 shares slot 0, key 4 uses slot 3).
	/// </summary>
	int[] filterIndex = new int[]{0, 1, 2, 4};
	int[] FilterClick = new int[]{0,1,2,0,3};
	bool isRoulette;

	int CurType;
	/// <summary>
	/// pediuCobrar and comunicando stop clickPGT from starting a second payout while one is
	/// running. podeCobrar records the server's answer to the type-0 charge request.
	/// </summary>
	bool pediuCobrar;
	bool podeCobrar;
	bool comunicando;

    /// <summary>
    /// Runs before Start, so dbase and the culture exist before Start reads accumulations and
    /// formats credit text. The saved moeda is written back to Configs because FormatMoney reads it
    /// from there.
    /// </summary>
    void Awake() {
		Screen.SetResolution(800, 600, true);
		ScreenHelper.SetResolution(800,  600);
        nextScene = SceneUtils.MenuSceneName;
		kioskAtivado = SystemConfig.Instance.KioskStart;
		versaoTxt.text = "v " + Application.version;
        dbase = new Database("hallo");
        dbase.GetAdmin();
        if (Application.platform == RuntimePlatform.WebGLPlayer) ApplyWebLayout();
		moeda = PlayerPrefs.GetInt("MoedaPadrao", Configs.Instance.cfgMoeda);
		Configs.Instance.cfgMoeda = moeda;
		SetCulture();
	}

	// Versao WebGL: some o botao do Kiosk e a linha "ID:" e reposicionada e alargada.
	private void ApplyWebLayout() {
		kioskButton.SetActive(false);
		RectTransform rt = txtDispositivo.GetComponent<RectTransform>();
		Vector3 lp = rt.localPosition;
		lp.x = 274.49f;
		rt.localPosition = lp;
		Vector2 sd = rt.sizeDelta;
		sd.x = 550.9f;
		rt.sizeDelta = sd;
	}

	// ==========================================================================
	// MENU PELO CACHE: enquanto a internet nao responde, o menu e montado com o
	// cardapio salvo na ultima carga online (PlayerPrefs "menuCfgCache"); o
	// polling so recarrega a cena se o hash do cardapio no site for diferente do
	// hash do cardapio que esta na tela.
	// ==========================================================================
	private static string menuRecargaHash = string.Empty; // ultimo hash pedido por recarga de cena
	private static float menuRecargaEm = -9999f;           // tempo da ultima recarga por cardapio novo

	/// <summary>
	/// The currency chain below assigns ci on every path, including the pt-BR fallback, so the
	/// culture left in ci is always decided by moeda.
	/// </summary>
	private void SetCulture() {
		string cI = PlayerPrefs.GetString("Country", string.Empty);
		if ( cI == "Brazil") ci = CultureInfo.CreateSpecificCulture("pt-BR");
		else if (cI == "Portugal") ci = CultureInfo.CreateSpecificCulture("pt-PT");
		else if ( cI == "Spain") ci = CultureInfo.CreateSpecificCulture("es-ES");
		else if (cI == "France") ci = CultureInfo.CreateSpecificCulture("fr-FR");
		else if (cI == "England") ci = CultureInfo.CreateSpecificCulture("en-GB");
		else if (cI == "Germany") ci = CultureInfo.CreateSpecificCulture("de-DE");
		
		if (moeda == 33)  ci = CultureInfo.CreateSpecificCulture("pt-BR");
		else if(moeda == 188) ci = CultureInfo.CreateSpecificCulture("es-PY");
		else if(moeda == 47) ci = CultureInfo.CreateSpecificCulture("es-CL");
		else if(moeda == 69) ci = CultureInfo.CreateSpecificCulture("en-US");
		else ci = CultureInfo.CreateSpecificCulture("pt-BR");

	}

	/// <summary>
	/// Fetches the enabled-game list for this device. Any failure (no network, no response, or a
	/// body that is not a JSON array of objects) falls back to LoadMenuFromCache. Success caches
	/// the raw text and hash, then builds the menu.
	/// </summary>
	IEnumerator HTTPRequestPokerList() {
		
		string uri = Configs.Instance.Server.Address + "get_jogos_habilitados.php?id=" + dispositivo;
		// PONTO 1: sem internet, menu do cache
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			LoadMenuFromCache();
			yield break;
		}
		var request = new HTTPRequest(new Uri(uri));
		request.ConnectTimeout = System.TimeSpan.FromSeconds(6);
		request.Timeout = System.TimeSpan.FromSeconds(12);
		yield return request.Send();

		if (request.Response == null) {
			Debug.Log("WWW Error");
			LoadMenuFromCache();
			yield break;
		}

		// Requires the trimmed body to start with "[" followed by "{", so an empty array "[]" is
		// also treated as bad and the cached menu is used instead.
		if (!request.Response.DataAsText.Trim().StartsWith("[") || request.Response.DataAsText.Trim().Substring(1,1) != "{")
		{
			Debug.LogError("Temos internet, porem servidor retornou algo diferente de/no JSON, Retorno: " + request.Response.DataAsText.Trim() + "\nde: " + request.Uri);
			LoadMenuFromCache();
			yield break;
		}

		if (request.Response.DataAsText.Trim().StartsWith("[")) {
			string getString = request.Response.DataAsText.Trim();
			// The cache and hash are saved before parsing, so the next offline start uses this
			// exact response text.
			PlayerPrefs.SetString("menuCfgCache", getString);               // PONTO 1: cache do cardapio
			string hashServidor = request.Response.GetFirstHeaderValue("X-Menu-Hash"); // PONTO 2: versao do cardapio
			// A missing X-Menu-Hash header leaves menuHashAtual empty, and the polling loop never
			// reloads the menu while it is empty.
			menuHashAtual = hashServidor == null ? "" : hashServidor.Trim();
			PlayerPrefs.SetString("menuCfgHash", menuHashAtual);
			PlayerPrefs.Save();
			print(getString);
			JSON[] jo = JArray.ParseString(getString).AsJSONArray();

			// Server entry i is matched to the prefab Jogos[i] by position; entries beyond
			// Jogos.Count are logged and leave a null slot.
			gameCfg = new GameCfg[jo.Length];
			for (int i = 0; i < gameCfg.Length; i++) {
				if (i < Jogos.Count) {
					gameCfg[i] = new GameCfg();
					// A game is enabled only when habilitado plus ativo exceeds 1. For example, 1
					// and 1 give 2 and the game is enabled, while 1 and 0 give 1 and it stays
					// disabled unless TesteJogosForcados forces index i.
					int isEnable = jo[i].GetInt("habilitado") + int.Parse(jo[i].GetString("ativo"));
					int credVal = 1;
					// Games without vrcredito get a credit value of 1.
					if (jo[i].ContainsKey("vrcredito"))
						credVal = jo[i].GetInt("vrcredito");
					gameCfg[i].credVal = credVal;
					gameCfg[i].isEnable = isEnable > 1 || TesteJogosForcados.Forcado(i);
					gameCfg[i].gameRank = int.Parse(jo[i].GetString("pos"));
					gameCfg[i].jogo = Jogos[i];
					gameCfg[i].id = i;
				} else {
					Debug.LogError(jo[i].CreateString() + " é intruso e foi descartado");
				}
			}

			// Truncating to the smaller count and then dropping nulls removes the slots left by
			// discarded entries.
			Array.Resize(ref gameCfg, Mathf.Min(jo.Length, Jogos.Count));

			gameCfg = gameCfg.Where(x => x != null).ToArray();
			gameCfg = gameCfg.OrderBy(x => x.gameRank).ToArray();

			if (MaiorParaMenor) 
				gameCfg = gameCfg.OrderByDescending(x => x.id).ToArray();
			CreateMenu();
		}
	}

	// PONTO 1: monta o menu a partir do cache salvo da ultima carga online (sem internet ou timeout do WWW).
	private void LoadMenuFromCache() {
		if (menuCriado) return;
		try {
			string cW = PlayerPrefs.GetString("menuCfgCache", string.Empty);
			if (!string.IsNullOrEmpty(cW)) {
				menuHashAtual = PlayerPrefs.GetString("menuCfgHash", string.Empty);
				BuildMenuConfig(cW);
				return;
			}
		} catch (Exception e) {
			Debug.LogWarning("cache do menu invalido: " + e.Message);
		}
		// PONTO 1: sem internet e sem cache usavel: abre a cortina e mostra o aviso de nenhum jogo.
		if (!menuCriado) {
			cortina.Abre();
			noGame.SetActive(true);
		}
	}

	// PONTO 1: rede de seguranca: ~20 s depois da cena abrir, monta pelo cache se o menu ainda nao foi montado.
	private IEnumerator MenuTimeout() {
		yield return new WaitForSecondsRealtime(20f);
		if (!menuCriado) {
			Debug.LogWarning("[GameList] menu nao montou em 20 s; montando pelo cache");
			LoadMenuFromCache();
		}
	}

	/// <summary>
	/// Same parsing and ordering as the online path, but nothing is cached or hashed here.
	/// </summary>
	void BuildMenuConfig(string getString) {
		JSON[] jo = JArray.ParseString(getString).AsJSONArray();

		gameCfg = new GameCfg[jo.Length];
		for (int i = 0; i < gameCfg.Length; i++) {
			if (i < Jogos.Count) {
				gameCfg[i] = new GameCfg();
				int isEnable = jo[i].GetInt("habilitado") + int.Parse(jo[i].GetString("ativo"));
				int credVal = 1;
				if (jo[i].ContainsKey("vrcredito"))
					credVal = jo[i].GetInt("vrcredito");
				gameCfg[i].credVal = credVal;
				gameCfg[i].isEnable = isEnable > 1 || TesteJogosForcados.Forcado(i);
				gameCfg[i].gameRank = int.Parse(jo[i].GetString("pos"));
				gameCfg[i].jogo = Jogos[i];
				gameCfg[i].id = i;
			} else {
				Debug.LogError(jo[i].CreateString() + " intruso, descartado");
			}
		}

		Array.Resize(ref gameCfg, Mathf.Min(jo.Length, Jogos.Count));
		gameCfg = gameCfg.Where(x => x != null).ToArray();
		gameCfg = gameCfg.OrderBy(x => x.gameRank).ToArray();
		if (MaiorParaMenor)
			gameCfg = gameCfg.OrderByDescending(x => x.id).ToArray();
		CreateMenu();
	}
    
    
	/// <summary>
	/// menuCriado is set before any work, so any later call (cache, timeout or network) returns at
	/// once even if this build fails partway.
	/// </summary>
	void CreateMenu() {
		if (menuCriado) return;
		menuCriado = true;
		
		int aux = 0;

		foreach (var cfg in gameCfg) {
			cfg.jogo.GetComponent<GameButtonCtl>().gamePos = cfg.gameRank;
		}

		foreach (var gameCfg in gameCfg) {
			if (gameCfg.jogo != null) {
				if (gameCfg.isEnable) {

					// Instances are parented under ListContent; the unsubscribe before each
					// subscribe keeps a single handler on each event.
					GameObject jogo = Instantiate(gameCfg.jogo, ListContent);
					GameButtonCtl oldJogo = gameCfg.jogo.GetComponent<GameButtonCtl>();
					var curJogo = jogo.GetComponent<GameButtonCtl>();
					curJogo.gamePos = oldJogo.gamePos;
                    curJogo.index = GameCount;
					curJogo.skinIndex = oldJogo.skinIndex;
                    curJogo.onClickGame -= updateSelection;
                    curJogo.onClickGame += updateSelection;
                    curJogo.onLauncheGame -= LaunchGame;
                    curJogo.onLauncheGame += LaunchGame;
					curJogo.CredVal = gameCfg.credVal;
					// A game whose scene is not in the build is still listed and counted, but only
					// marked; LaunchGame refuses to load it.
					if (!Application.CanStreamedLevelBeLoaded(curJogo.GameScene)) {
						// A cena do jogo nao esta no build: sinaliza no menu.
						MarkComingSoon(jogo);
					}
					GameCount++;
					Games.Add(jogo);
					AllGames.Add(jogo);
					// Buttons are created inactive and then all activated after the loop;
					// filterGames later hides the ones outside the chosen filter.
					jogo.SetActive(false);
					GamesTypes[(int)oldJogo.gameType]++;
				}
			}
			aux++;
		}
		foreach (var allgame in AllGames) {
			allgame.SetActive(true);
		}
		 
		// Reorders the prefab list only after the instances exist, so it does not change the order
		// of this build.
		Jogos = Jogos.OrderBy(x => x.GetComponent<GameButtonCtl>().gameType).ToList();

		btLeft.gameObject.SetActive(curSel > 0);

		// More than one game shows the menu. Exactly one game becomes a single-game setup that
		// launches directly unless the lock is in payment, in which case OnPay loads it later.
		// Zero games shows the no-game notice.
		if (GameCount > 1) {
			updateSelection(0);
			cortina.Abre();
			SingleGameCfg.isSingleGame = false;
		} else if (GameCount == 1) {
			GameButtonCtl game = GetSelectedGame();
			if (game != null) {
				SingleGameScene = game.GameScene;
				SingleGameCfg.isSingleGame = true;
				if (!LockCheck.instance.sPgt)
					LaunchGame(game);
			} else {
				noGame.SetActive(true);
			}
		} else {
			noGame.SetActive(true);
		}

		if (GameCount > 0) {
			
			// Picks the first type index 0 to 3 that has a game, otherwise key 4 (all). For
			// example, counts {0,2,0,1} select key 1.
			int aux2ToFilter = 4;
			for (int i = 0; i < 4; i++) {
				if (GamesTypes[i] > 0) {
					aux2ToFilter = i;
					break;
				}
			}
			filterGames(aux2ToFilter);
		}
	}

	/// <summary>
	/// Runs after Awake, so dbase already exists here. It loads credit and jackpot values, starts
	/// the network coroutines and applies pending credit adjustments stored in PlayerPrefs.
	/// </summary>
	void Start() {
		if (LockCheck.instance!=null) { LockCheck.instance.waitBonus=false; }
		Rtp.Conta = null;
		botaoKiosky.SetActive( variaveis.UsarKiosky);
		GC.Collect();
		Resources.UnloadUnusedAssets();
		// Each menu start points the server back at kServer; updateSelection and LaunchGame switch
		// it per game.
		Configs.Instance.Server.address = Configs.Instance.Server.kServer;
		noGame.SetActive(false);
		credito = GlobalDatabase.Instance.Credits;
		dispositivo = GlobalDatabase.Instance.DeviceID;

		txtDispositivo.text = "ID: " + dispositivo;

		// Indices 0 to 3 and 5 of the accumulation table; index 4 is written only by POSTHTTP2.
		acumMin = dbase.GetAcumulado(0);
		acumMed = dbase.GetAcumulado(1);
		acumMax = dbase.GetAcumulado(2);
		acumMax2 = dbase.GetAcumulado(3);
		acumBingoIni = dbase.acum6ini;
		acumBingo = dbase.GetAcumulado(5);
		acumBingoMax = dbase.acum6max;

		txtIDNO.text = txtDispositivo.text;
		lastversion = PlayerPrefs.GetInt("lastversion", 0);

		cortina.gameObject.SetActive(true);

		// PONTO 1: sem internet, nao espera timeout do WWW: menu pelo cache salvo
		if (Application.internetReachability == NetworkReachability.NotReachable) LoadMenuFromCache();
		// PONTO 1: timeout de seguranca: o menu e montado pelo cache em <= ~20 s
		StartCoroutine(MenuTimeout());
		StartCoroutine(POSTHTTP2());
		StartCoroutine(POSTHTTP());
		// A destrava value of -1 starts the retry loop that keeps calling the server until it
		// confirms.
		if (dbase.GetDestrava() == -1) StartCoroutine(HTTPTravaAcum());
        GlobalDatabase.Instance.OnLeituraUpdate -= OnLeituraUpdated;
		GlobalDatabase.Instance.OnLeituraUpdate += OnLeituraUpdated;
        // A negative bingo credit is raised by the stored last bingo prize, and the prize is
        // zeroed so it is applied once.
        int bingo = (int) dbase.GetCreditoBingo();
        if(bingo < 0) {
            int lastPrizeBingo = PlayerPrefs.GetInt("lastPrizeBingo");
            if(lastPrizeBingo > 0) {
                dbase.SetCreditoBingo(bingo + lastPrizeBingo);
                PlayerPrefs.SetInt("lastPrizeBingo", 0);
                PlayerPrefs.Save();
            }
        }
		// A positive rllc value is added to credit and then cleared, so a restart does not add it
		// again.
		int rl = PlayerPrefs.GetInt("rllc", 0);
		if (rl > 0) {
			credito += rl;
			dbase.SetCredito(credito);
			PlayerPrefs.SetInt("rllc", 0);
		}

		txtGanho.text = CreditText();
		// The -= before += on onPay avoids a double handler, because LockCheck.instance can
		// outlive this scene.
		credCode.onAcceptCode += addTicket;
		LockCheck.instance.onPay -= OnPay;
		LockCheck.instance.onPay += OnPay;
	}

	/// <summary>
	/// Only single-game setups react: when payment ends, the one game's scene is loaded directly.
	/// </summary>
	private void OnPay() {
		if (SingleGameCfg.isSingleGame) {
			Rtp.Conta = SingleGameScene;
			SceneManager.LoadScene(SingleGameScene);
		}

	}

	// Sinaliza um jogo sem cena no build: camada escura com o texto "EM BREVE" piscando por cima.
	private static void MarkComingSoon(GameObject jogo) {
		GameObject overlay = new GameObject("EmBreveOverlay", typeof(RectTransform));
		overlay.transform.SetParent(jogo.transform, false);
		RectTransform ort = (RectTransform)overlay.transform;
		ort.anchorMin = Vector2.zero;
		ort.anchorMax = Vector2.one;
		ort.offsetMin = Vector2.zero;
		ort.offsetMax = Vector2.zero;
		Image img = overlay.AddComponent<Image>();
		img.color = new Color(0f, 0f, 0f, 0.55f);
		img.raycastTarget = false;

		GameObject textoObj = new GameObject("EmBreveTexto", typeof(RectTransform));
		textoObj.transform.SetParent(overlay.transform, false);
		RectTransform trt = (RectTransform)textoObj.transform;
		trt.anchorMin = Vector2.zero;
		trt.anchorMax = Vector2.one;
		trt.offsetMin = Vector2.zero;
		trt.offsetMax = Vector2.zero;
		Text txt = textoObj.AddComponent<Text>();
		txt.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
		txt.fontStyle = FontStyle.Bold;
		txt.alignment = TextAnchor.MiddleCenter;
		txt.color = new Color(1f, 0.85f, 0.2f);
		txt.resizeTextForBestFit = true;
		txt.resizeTextMinSize = 8;
		txt.resizeTextMaxSize = 48;
		txt.raycastTarget = false;
		TextoIdioma ti = textoObj.AddComponent<TextoIdioma>();
		ti.chave = "ComingSoon";
		ti.maiusculas = true;
		ti.Aplica();

		overlay.AddComponent<PiscaEmBreve>();
	}

	/// <summary>
	/// Sets the wallet base name and server for the chosen game, configures slot skins, rejects
	/// scenes missing from the build, sets the coin value and then loads the scene behind the
	/// curtain. A disabled game leaves launching false and does nothing.
	/// </summary>
	public void LaunchGame(GameButtonCtl gameToLaunch) {
		if (launching||IsLockPaying())
			return;
		launching = gameToLaunch.GameEnabled;
		if (gameToLaunch.GameEnabled) {
			// Jogos com AlternateDB "roulette" usam a carteira global, evitando carteira separada.
			if (gameToLaunch.AlternateDB == "roulette") {
				Debug.LogWarning("[GameList] Ignorando AlternateDB='roulette' para evitar carteira separada.");
				GlobalDatabase.Instance.baseName = string.Empty;
			} else {
				GlobalDatabase.Instance.baseName = gameToLaunch.AlternateDB;
			}

            // Each game picks its backend here, overriding the choice made when it was selected.
            if(gameToLaunch.UseRouletteServer)
            	Configs.Instance.Server.address = Configs.Instance.Server.rServer;
            else
            	Configs.Instance.Server.address = Configs.Instance.Server.kServer;

			// Only multi-line slots with a skin index take this path; slotName must match a
			// Skin.GameName member for Enum.Parse to succeed.
			if (gameToLaunch.gameType == GameButtonCtl.GameType.Slot  && gameToLaunch.GameLines >1 && gameToLaunch.skinIndex > -1) {
				Skin.Manager.Instance.GameLines = gameToLaunch.GameLines;
				Skin.Manager.Instance.CurrentGame = (Skin.GameName) Enum.Parse(typeof(Skin.GameName),gameToLaunch.slotName.ToString());
			}
			nextScene = gameToLaunch.GameScene;

			// Jogo sem cena no build: ignora o lancamento.
			if (!Application.CanStreamedLevelBeLoaded(nextScene)) {
				Debug.LogError("[GameList] cena \"" + nextScene + "\" nao esta no build settings; jogo \"" + gameToLaunch.GameName + "\" ignorado.");
				launching = false;
				return;
			}

			// A credit value below 1 (including the -1 shown as "M") uses a coin value of 10.
			if (gameToLaunch.CredVal < 1)
				variaveis.CurrentGameCoin = 10;
			else
				variaveis.CurrentGameCoin = gameToLaunch.CredVal;
			// In menu mode the scene loads when the curtain finishes closing; a single game skips
			// the curtain and loads at once.
			if (!SingleGameCfg.isSingleGame) {
				cortina.EndClose -= LoadNextScene;
				cortina.EndClose += LoadNextScene;
				cortina.Close();
			}  else 
				LoadNextScene();
		}
	}

	/// <summary>
	/// Marks state dirty and records the scene in Rtp.Conta before loading. Devices reporting more
	/// than 1500 MB use a normal load, and all others use LowMemoryLoader.
	/// </summary>
	void LoadNextScene() {
		variaveis.isDirty = true;
		Rtp.Conta = nextScene;
		// PONTO 3: mais de 1500 MB de RAM carrega direto; o resto usa o carregador de pouca memoria.
		if (SystemInfo.systemMemorySize > 1500)
			SceneManager.LoadScene(nextScene);
		else
			LowMemoryLoader.Load(nextScene);
	}

    
    /// <summary>
    /// With kiosk use on, the NewKiosky pref chooses the scene: 0 loads "Main", and any other value
    /// (default 1) loads "Kiosky".
    /// </summary>
    public void LoadKiosk() {
		if(variaveis.UsarKiosky)
   			SceneManager.LoadScene(PlayerPrefs.GetInt("NewKiosky", 1) == 0 ? "Main" : "Kiosky");
		else
        	SceneManager.LoadScene(SceneUtils.MenuSceneName);
    }

	GameButtonCtl GetSelectedGame() {
		// Lista vazia devolve null; indice invalido volta para o primeiro.
		if (Games == null || Games.Count == 0)
			return null;
		if (curSel < 0 || curSel >= Games.Count)
			curSel = 0;
		return Games[curSel].GetComponent<GameButtonCtl>();
	}

	/// <summary>
	/// Moves the highlight to idx, then applies that game's wallet, server and price to the header.
	/// It clamps idx and lastSel to 0 when out of range.
	/// </summary>
	public void updateSelection(int idx) {
		// Protege o acesso Games[idx]/Games[lastSel] com a lista vazia ou idx desatualizado.
		if (Games == null || Games.Count == 0) return;
		if (idx < 0 || idx >= Games.Count) idx = 0;
		if (lastSel < 0 || lastSel >= Games.Count) lastSel = 0;

		if (idx != lastSel) {
			Games[idx].GetComponent<GameButtonCtl>().setSelected(true);
			Games[lastSel].GetComponent<GameButtonCtl>().setSelected(false);
			lastSel = idx;
			curSel = idx;
		} else if (lastSel == 0 && idx == 0) {
			Games[idx].GetComponent<GameButtonCtl>().setSelected(true);
		}

		// Scrolls only when there are more than 12 games; smaller lists are assumed to fit the
		// viewport.
		if (Games.Count > 12) {
			ScrollTo(Games[curSel].GetComponent<RectTransform>());
		}
		
		GameButtonCtl get_gameCtl = Games[curSel].GetComponent<GameButtonCtl>();
		if (get_gameCtl == null) return;

		if(dbase == null)
			dbase = new Database("hallo");
		string alternateDb = get_gameCtl.AlternateDB;
		if (alternateDb == null)
			alternateDb = string.Empty;
		// Jogos com AlternateDB "roulette" nao trocam a carteira global ao serem selecionados.
		if (alternateDb == "roulette") {
			Debug.LogWarning("[GameList] Ignorando AlternateDB='roulette' para evitar carteira separada.");
			if (GlobalDatabase.Instance != null)
				GlobalDatabase.Instance.baseName = string.Empty;
		} else if (GlobalDatabase.Instance != null) {
			GlobalDatabase.Instance.baseName = alternateDb;
		}
		// An empty base name switches dbase back to "hallo", and GetAdmin reloads its settings for
		// that base.
		dbase.nBase = alternateDb.Length > 0 ? alternateDb : "hallo";
		dbase.GetAdmin();

		credito = GlobalDatabase.Instance != null ? GlobalDatabase.Instance.Credits : 0;
		if (txtGanho != null)
			txtGanho.text = CreditText();

		if (Configs.Instance != null && Configs.Instance.Server != null) {
			// The roulette backend is chosen by the exact display name "Roleta Twister", and
			// isRoulette then selects the "Rol" PlayerPrefs keys used for received and paid
			// amounts.
			if (get_gameCtl.GameName == "Roleta Twister") {
				Configs.Instance.Server.address = Configs.Instance.Server.rServer;
				isRoulette = true;
				Configs.Instance.isRoulette = true;
			} else {
				Configs.Instance.Server.address = Configs.Instance.Server.kServer;
				isRoulette = false;
				Configs.Instance.isRoulette = false;
			}
		}
		
		// The credit animation replays only when the wallet base changes; the price animation
		// replays only when the formatted price text changes.
		if (lastDB != get_gameCtl.AlternateDB) {
			lastDB = get_gameCtl.AlternateDB;
			credAni.gameObject.SetActive(false);
			credAni.gameObject.SetActive(true);
			credAni.Play("callAttention");
		}
		
		creditPrice.text = PriceText(get_gameCtl.CredVal);
		if (lastPrice != creditPrice.text) {
			lastPrice =  creditPrice.text;
			priceAni.gameObject.SetActive(false);
			priceAni.gameObject.SetActive(true);
			priceAni.Play("coinFlip");
		}
	}
	
	/// <summary>
	/// -1 is displayed as "M"; every other value goes through FormatMoney.
	/// </summary>
	string PriceText(int value) {
		if (value == -1)
			return "M";
		return FormatMoney(value);
	}

	/// <summary>
	/// Arrow visibility is recomputed even when at an end, so the arrows stay correct after
	/// external selection changes.
	/// </summary>
	public void onLeft() {
		if (curSel > 0) {
			curSel--;
			updateSelection(curSel);
		}
		btLeft.gameObject.SetActive(curSel > 0);
		btRight.gameObject.SetActive(curSel + 1 < Games.Count);
	}

	public void onRight() {
		if (curSel + 1 < Games.Count) {
			curSel++;
			updateSelection(curSel);
		}
		btLeft.gameObject.SetActive(curSel > 0);
		btRight.gameObject.SetActive(curSel + 1 < Games.Count);
	}

	/// <summary>
	/// Places the content so the selected item sits 50 units below the top. For example, an item at
	/// local y -300 sets the content y to 250.
	/// </summary>
	void ScrollTo(RectTransform rt) {
		Canvas.ForceUpdateCanvases();
		var contentPos = (Vector2)scroller.viewport.localPosition;
		var selectPos = (Vector2)rt.localPosition;
		var hh = 0 - selectPos.y - 50;
		var noose = new Vector2(0, 0 - (contentPos.y - 50));
		scroller.content.localPosition = new Vector2(0, hh);
		Canvas.ForceUpdateCanvases();
	}

	private static bool MatchesType(GameButtonCtl.GameType gameType, GameButtonCtl.GameType active) {
		if (active == GameButtonCtl.GameType.Todos)
			return true;
		if (active == GameButtonCtl.GameType.Outros)
			return gameType == GameButtonCtl.GameType.Outros
			    || gameType == GameButtonCtl.GameType.OutrosSlots;
		return gameType == active;
	}

	/// <summary>
	/// Same filtering as filterGames, but the selection marker and CurType are left unchanged,
	/// which NextFilter relies on since it moves the marker itself.
	/// </summary>
	public void filterGamesByKey(int key) {
		isAll = false;
		GameButtonCtl.GameType type;
		if (key == 0) type = GameButtonCtl.GameType.Slot;
		else if (key == 1) type = GameButtonCtl.GameType.Bingo;
		else if (key == 2) type = GameButtonCtl.GameType.Outros;
		else if (key == 3) type = GameButtonCtl.GameType.OutrosSlots;
		else {
			type = GameButtonCtl.GameType.Todos;
			isAll = true;
		}

		var listF = new List<GameObject>();
		int aux = 0;
		foreach (var game in AllGames) {
			game.GetComponent<GameButtonCtl>().setSelected(false);
			if (game != null) {
				game.SetActive(false);
				GameButtonCtl get_ctl = game.GetComponent<GameButtonCtl>();
				if (MatchesType(get_ctl.gameType, type)) {
					game.SetActive(true);
					game.GetComponent<GameButtonCtl>().index = aux;
					listF.Add(game);
					aux++;
				} else {
					game.SetActive(false);
				}
			}
		}

		Games = listF;
		lastSel = 0;
		curSel = 0;
		if (Games.Count > 0) {
			updateSelection(0);
			ScrollTo(Games[0].GetComponent<RectTransform>());
		}

		btLeft.gameObject.SetActive(false);
		btRight.gameObject.SetActive(Games.Count > 1);
	}

	/// <summary>
	/// Moves the marker to FilterClick[key], then shows only the matching games, renumbers their
	/// index from 0 and selects the first. For example, key 4 moves the marker to slot 3 and shows
	/// all games.
	/// </summary>
	public void filterGames(int key) {
		selecao.position = ButtonPos[FilterClick[key]].position;
		CurType = FilterClick[key];
		isAll = false;
		GameButtonCtl.GameType type;
		if (key == 0) type = GameButtonCtl.GameType.Slot;
		else if (key == 1) type = GameButtonCtl.GameType.Bingo;
		else if (key == 2) type = GameButtonCtl.GameType.Outros;
		else if (key == 3) type = GameButtonCtl.GameType.OutrosSlots;
		else {
			type = GameButtonCtl.GameType.Todos;
			isAll = true;
		}

		var listF = new List<GameObject>();
		int aux = 0;
		foreach (var game in AllGames) {
			game.GetComponent<GameButtonCtl>().setSelected(false);
			if (game != null) {
				game.SetActive(false);
				GameButtonCtl get_ctl = game.GetComponent<GameButtonCtl>();
				if (MatchesType(get_ctl.gameType, type)) {
					game.SetActive(true);
					game.GetComponent<GameButtonCtl>().index = aux;
					listF.Add(game);
					aux++;
				} else {
					game.SetActive(false);
				}
			}
		}

		Games = listF;
		lastSel = 0;
		curSel = 0;
		if (Games.Count > 0) {
			updateSelection(0);
			ScrollTo(Games[0].GetComponent<RectTransform>());
		}

		btLeft.gameObject.SetActive(false);
		btRight.gameObject.SetActive(Games.Count > 1);
	}

	/// <summary>
	/// The singletons outlive this scene, so their events must be detached here or they would call
	/// into a destroyed menu.
	/// </summary>
	void OnDestroy() {
        if(GlobalDatabase.Instance != null)
            GlobalDatabase.Instance.OnLeituraUpdate -= OnLeituraUpdated;
		if (LockCheck.instance != null)
			LockCheck.instance.onPay -= OnPay;
	}

	/// <summary>
	/// All keyboard handling pauses while the credit code popup is shown.
	/// </summary>
	void Update() {
		if (!credCode.showing) 
			HandleInput();
	}

	/// <summary>
	/// On resume, credit is reread from GlobalDatabase, since it may have changed while paused.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (!pause) {
			credito = GlobalDatabase.Instance.Credits;		
			txtGanho.text = CreditText();
		}
	}

	/// <summary>
	/// The interface mode comes from SystemConfig. When that is 0 and the saved iMode (default 1)
	/// is not 0, the saved mode is used.
	/// </summary>
	void HandleInput() {
		int sIMode = (SystemConfig.Instance != null) ? SystemConfig.Instance.InterfaceMode : 0;
		int pIMode = PlayerPrefs.GetInt("iMode", 1);
		if (sIMode == 0 && pIMode != 0)
			sIMode = pIMode;

		// R starts or advances payout when no popup, Pix or lock payment is active; during a lock
		// payment it forwards to LockCheck.Paga instead.
		if (Input.GetKeyDown(KeyCode.R)) {
			if (!credCode.showing && !IsPixOpen()  && !IsLockPaying()) {
				Paga();
				return;
			}
			if (IsLockPaying() && LockCheck.instance != null) {
				LockCheck.instance.Paga();
			}
		}

		// While Pix, the payment screen or the code popup is open, no other key is handled.
		if (IsPixOpen() || sPgt || credCode.showing) return;
		if (dbase == null)
			dbase = new Database("hallo");
		// Keyboard credits are allowed only when the server enabled them. Mode 1 maps keys 1 to 7
		// to 100, 200, 500, 1000, 2000, 5000 and 10000. Mode 2 maps them to 100, 500, 1000, 2000,
		// 5000, 10000 and 20000. Mode 0 uses P for 100 and key 4 for the admin screen.
		if (dbase.GetCreditosPorTeclado()) {
			if (Input.GetKeyDown(KeyCode.P) && sIMode == 0) {
				lastActivity = 0;
				poeCredito(100);
			}
			if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1) ) {
				if (sIMode == 1) {
					lastActivity = 0;
					poeCredito(100);
				} else if (sIMode == 2) {
					lastActivity = 0;
					poeCredito(100);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2) ) {
				if (sIMode == 1) {
					lastActivity = 0;
					poeCredito(200);
				} else if (sIMode == 2) {
					lastActivity = 0;
					poeCredito(500);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3) ) {
				if (sIMode == 1) {
					lastActivity = 0;
					poeCredito(500);
				} else if (sIMode == 2) {
					lastActivity = 0;
					poeCredito(1000);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4) ) {
				if (sIMode == 0) {
					if(!sPgt) {
						AdmScreen.Instance.showAdm();
						return;
					}
				} else if (sIMode == 1) {
					lastActivity = 0;
					poeCredito(1000);
				} else if (sIMode == 2) {
					lastActivity = 0;
					poeCredito(2000);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5) ) {
				if (sIMode == 1) {
					lastActivity = 0;
					poeCredito(2000);
				} else if (sIMode == 2) {
					lastActivity = 0;
					poeCredito(5000);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6) ) {
				if (sIMode == 1) {
					lastActivity = 0;
					poeCredito(5000);
				} else if (sIMode == 2) {
					lastActivity = 0;
					poeCredito(10000);
				}
			}

			if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7) ) {
				if (sIMode == 1) {
					lastActivity = 0;
					poeCredito(10000);
				} else if (sIMode == 2) {
					lastActivity = 0;
					poeCredito(20000);
				}
			}

			// X adds 50 in any interface mode, as long as keyboard credits are enabled.
			if (Input.GetKeyDown(KeyCode.X)) {
				poeCredito(50);
			}
		}

		// Opens the admin screen in mode 0 even when keyboard credits are off. When they are on,
		// the block above has already returned on the same key press.
		if(Input.GetKeyDown(KeyCode.Keypad4)||Input.GetKeyDown(KeyCode.Alpha4)){
			if(!sPgt && sIMode == 0) {
				AdmScreen.Instance.showAdm();
			}
        }

		// Y, N and G move left, right and to the next filter; B launches the selected game.
		if (Input.GetKeyDown(KeyCode.Y)) {
			onLeft();
		}
		if (Input.GetKeyDown(KeyCode.N)) {
			onRight();
		}
		if(Input.GetKeyDown(KeyCode.G)) {
			NextFilter();
		}
		if (Input.GetKeyDown(KeyCode.B)) {
			var get_game = GetSelectedGame();
			if (get_game != null)
				LaunchGame(get_game);
		}

        if(Input.GetKeyDown(KeyCode.L)) {
            if(sIMode == 1 || sIMode == 2) {
                if(!sPgt) {
					if (AdmScreen.Instance != null) {
						AdmScreen.Instance.showAdm();
					} else {
						Debug.LogWarning("[AdmScreen] tecla L: componente ausente na cena '" + SceneManager.GetActiveScene().name + "' — tela de leitura nao abre.");
					}
				}
            }
        }

	}

	/// <summary>
	/// The first press only reveals a hidden marker. Later presses advance CurType, wrapping to 0,
	/// and filter by filterIndex[CurType].
	/// </summary>
	void NextFilter() {
		if (!selecao.gameObject.activeInHierarchy) {
			selecao.gameObject.SetActive(true);
			return;
		}

		if (CurType < ButtonPos.Length - 1)
			CurType++;
		else
			CurType = 0;

		selecao.position = ButtonPos[CurType].position;
		filterGamesByKey(filterIndex[CurType]);
	}

	/// <summary>
	/// Ignores zero or negative amounts. It writes through dbase with source 1, rereads the stored
	/// credit for display and clears any pending eFix and waiter. Exceptions are logged rather than
	/// thrown.
	/// </summary>
	public void poeCredito(int val) {
		Debug.Log("[GameList.poeCredito] valor=" + val);
		if (val <= 0) return;
		if(dbase == null)
			dbase = new Database("hallo");
		try {
			int antes = dbase.GetCredito();
			dbase.InsertCreditsFromExternal(val, 1);
			credito = dbase.GetCredito();
			if (txtGanho != null)
				txtGanho.text = CreditText();
			eFix = 0;
			waiter = 0;
			Debug.Log("[GameList.poeCredito] gravado, credito agora=" + credito);
		} catch (Exception ex) {
			Debug.LogWarning("[GameList.poeCredito] excecao: " + ex.Message);
		}
	}

	/// <summary>
	/// While waiter is positive, each pass waits briefly, decrements it and restarts itself through
	/// callPrefix; once it reaches 0, any pending eFix is credited.
	/// </summary>
	public IEnumerator preFix() {
		if (waiter < 1) {
			if (eFix > 0)
				FixEntrada();
			waiter = 0;
		} else {
			yield return new WaitForSeconds(0.001f);
			waiter--;
			callPrefix();
		}
	}

	public void callPrefix () {
		StartCoroutine(preFix());
	}

	/// <summary>
	/// Credits the amount with source 4 and stores it as the last received value under the roulette
	/// or normal key.
	/// </summary>
	public void addTicket (int val) {
		dbase.InsertCreditsFromExternal(val, 4);
		txtGanho.text = CreditText();
		credito = dbase.GetCredito();
		if (isRoulette)
			PlayerPrefs.SetInt("lastReceivedRol", val);
		else
			PlayerPrefs.SetInt("lastReceived", val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A positive eFix also closes an open payment screen before the amount is credited with source
	/// 1 and then cleared.
	/// </summary>
	public void FixEntrada() {
		if(eFix > 0) {
			if(sPgt)
			{
				sPgt = false;
				pgtScreen.SetActive(sPgt);
			}
			credito += (int)eFix;
			dbase.InsertCreditsFromExternal((int)eFix, 1);
			txtGanho.text = CreditText();
			credito = dbase.GetCredito();
			if(isRoulette)
				PlayerPrefs.SetInt("lastReceivedRol", (int)eFix);
			else
				PlayerPrefs.SetInt("lastReceived", (int)eFix);
			PlayerPrefs.Save();
			eFix = 0;
		}
	}

	/// <summary>
	/// Codes 188 and 47 multiply by 10, and all others divide by 100 before currency formatting
	/// with ci. For example, 250 shows as 2500 in the first case and as 2.50 in the second (2,50
	/// under pt-BR).
	/// </summary>
	string FormatMoney(int value) {
		if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47)
			return ((double)(value * 10f)).ToString("C", ci);
		else
			return ((double)(value / 100f)).ToString("C", ci);
	}

	/// <summary>
	/// The third press starts payout while no payment is active. If Paga did not open the payment
	/// screen (no credit), the flags are cleared so later presses can try again.
	/// </summary>
	public void clickPGT() {
		if(comunicando  || pediuCobrar)
			return;
		cliques++;
		if (cliques >= 3 && !sPgt) {
			comunicando = true;
			pediuCobrar = true;
            Paga();
			if (!sPgt) {
				comunicando = false;
				pediuCobrar = false;
			}
		}
	}

	/// <summary>
	/// Every third press shows the password field and restarts the count.
	/// </summary>
	public void showPass() {
		pgClick++;
		if (pgClick >2) {
			pgPass.gameObject.SetActive(true);
			pgClick = 0;
		}

	}
			
	/// <summary>
	/// Works only while the payment screen is open. The entered text must equal the stored pgtPass
	/// (or its built-in default), and then Paga completes the payout.
	/// </summary>
	public void pagamentoManual() {
		if (sPgt) {
			if (pgPass.text == PlayerPrefs.GetString ("pgtPass", "1234")){
				// Saida confirmada pela senha digitada na maquina.
				GlobalDatabase.MarcaOrigemSaida("senha");
				pgPass.gameObject.SetActive(false);
				pgClick = 0;
				Paga();
			}
		}
	}

	private void OnEnable() {
		if(LogJogada.instance != null) LogJogada.instance.CheckPendences();
	}

	/// <summary>
	/// The first call with credit and no open payment shows the payment screen with credit, amount,
	/// device and a validation value in Unix seconds, then sends the type-0 request. A call while
	/// the screen is open records the paid amount, cashes out, resets the payment state and sends
	/// the type-1 request.
	/// </summary>
	public void Paga() {
		credito = GlobalDatabase.Instance.Credits;
		print("paga: " + credito + " " + sPgt);
		lastActivity = 0;
		if (!sPgt && credito > 0) {
			DateTime pT = DateTime.Now;
			string pTD = pT.ToString("d", ci) + " - " + pT.ToString("t", ci);
			DateTime init = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			double unixTime = (DateTime.UtcNow - init).TotalSeconds;
			
			sPgt = true;
			pgtScreen.SetActive(sPgt);
			pgtDinheiro = GameObject.Find("pgt_Dinheiro").GetComponent<Text>();
			pgtCredito = GameObject.Find("pgt_Credito").GetComponent<Text>();
			pgtValida = GameObject.Find("pgt_Valida").GetComponent<Text>();
			pgtCredito.text = Idioma.Get ("Credits") + ": " + credito.ToString();
			pgtDinheiro.text = CreditText ();
			pgtValida.text = Idioma.Get ("Validation") + ": " + unixTime.ToString();
			pgPass.gameObject.SetActive(false);
			pgtDisp.text = Idioma.Get ("Device") + ": " + dispositivo;
			pgClick = 0;
            StartCoroutine(POSTCobrar(0));
		} else if (sPgt) {
			// Pagamento confirmado: registra a saida e zera os creditos.
			int paidValue = GlobalDatabase.Instance.Credits;
			if(paidValue > 0) {
				if(isRoulette)
					PlayerPrefs.SetInt("lastPayRol", paidValue);
				else
					PlayerPrefs.SetInt("lastPay", paidValue);
				PlayerPrefs.Save();
				dbase.CashOut();
			}
			credito = 0;
			cliques = 0;
			sPgt = false;
			pgtScreen.SetActive(sPgt);
			txtGanho.text = CreditText ();
			if(LockCheck.instance!=null){ LockCheck.instance.checkLock(); }
			pediuCobrar = false;
			StartCoroutine(POSTCobrar(1));
		}
	}
 
	/// <summary>
	/// Reads credit straight from dbase instead of the credito field, and plays the credit
	/// animation on each call.
	/// </summary>
	string CreditText () {
		credAni.Play("callAttention");
		return FormatMoney(dbase.GetCredito());
	}

	/// <summary>
	/// Type 0 sets podeCobrar only when the reply reports success with "Descreditado". Type 1
	/// restarts itself until it gets success with "Cobrado", although a missing response ends it.
	/// comunicando is true while a request is running.
	/// </summary>
	IEnumerator POSTCobrar(int val) {

		comunicando = true;
		if (val == 0)
			podeCobrar = false;
		string uri = Configs.Instance.Server.Address + "cobrar.php?idprod=" + dispositivo + "&tipo=" + val;
		var request = new HTTPRequest(new Uri(uri));
		yield return request.Send();

		if (request.Response != null) {
			if (val == 0) {
				JSON jroot = null;
				try { jroot = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
				if (jroot != null && jroot.ContainsKey("success")) {
					if (jroot.GetInt("success") == 1 && jroot.GetString("msg") == "Descreditado")
						podeCobrar = true;
					else
						podeCobrar = false;
				} else {
					podeCobrar = false;
				}
			} else {
				JSON jroot = null;
				try { jroot = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
				if (jroot != null && jroot.ContainsKey("success")) {
					if (jroot.GetInt("success") == 1 && jroot.GetString("msg") == "Cobrado")
						podeCobrar = false;
					else {
						StartCoroutine(POSTCobrar(val));
					}
				} else {
					StartCoroutine(POSTCobrar(val));
				}
			}
		} else {
			podeCobrar = false;
		}
		comunicando = false;
	}

	/// <summary>
	/// Called when GlobalDatabase reports a reading update; the display is refreshed from dbase and
	/// the lock is rechecked.
	/// </summary>
	void OnLeituraUpdated() {
		credito = 0;
		txtGanho.text = CreditText();
		LockCheck.instance.checkLock();
	}

	/// <summary>
	/// Cashes out without the payment screen, storing the current credito as the last payout under
	/// the roulette or normal key.
	/// </summary>
	void CashOutLocal() {
		lastActivity = 0;
		if (isRoulette)
			PlayerPrefs.SetInt("lastPayRol", credito);
		else
			PlayerPrefs.SetInt("lastPay", credito);
		PlayerPrefs.Save();
		PlayerPrefs.Save();
		dbase.CashOut();
		credito = 0;
		txtGanho.text = CreditText();
		LockCheck.instance.checkLock();
	}

	// ==========================================================================
	// POLLING (verificar_realtime_novo.php) a cada 5 s: acumulados, credito do
	// site, limite negativo, pagamento automatico, destravamento, leituras e
	// DETECCAO DE CARDAPIO NOVO: o servidor manda "menu_hash"; se difere do
	// menuHashAtual e o menu ja foi montado, recarrega a cena.   [PONTO 2]
	// ==========================================================================
	IEnumerator POSTHTTP() {
		// Runs until the scene ends or a menu reload exits it. Each pass reports jackpot values
		// and versions, applies the server's reply, then waits 5 seconds and advances the sync and
		// idle counters.
		while (true) {
			// These values are stored times 100 by POSTHTTP2, so dividing by 100 sends the
			// server's original scale.
			double grandHM = PlayerPrefs.GetInt("GrandHM");
			double majorHM = PlayerPrefs.GetInt("MajorHM");
			double minorHM = PlayerPrefs.GetInt("MinorHM");
			double miniHM = PlayerPrefs.GetInt("MiniHM");

			string uRealtime = Configs.Instance.Server.Address + "verificar_realtime_novo.php?idprod=" + dispositivo
				+ "&acum1=" + acumMin.ToString(CultureInfo.InvariantCulture)
				+ "&acum2=" + acumMed.ToString(CultureInfo.InvariantCulture)
				+ "&acum3=" + acumMax.ToString(CultureInfo.InvariantCulture)
				+ "&acum4=" + acumMax2.ToString(CultureInfo.InvariantCulture)
				+ "&dispversion=" + lastversion
				+ "&acum7=" + (miniHM / 100d).ToString(CultureInfo.InvariantCulture)
				+ "&acum8=" + (minorHM / 100d).ToString(CultureInfo.InvariantCulture)
				+ "&acum9=" + (majorHM / 100d).ToString(CultureInfo.InvariantCulture)
				+ "&acum10=" + (grandHM / 100d).ToString(CultureInfo.InvariantCulture)
				+ "&platform=" + SystemInfo.operatingSystem
				+ "&version=" + Application.version;

			var request = new HTTPRequest(new Uri(uRealtime));
			yield return request.Send();
			print(request.Uri.AbsoluteUri);
			
			if (request.Response != null) {
				if (!request.Response.DataAsText.Trim().StartsWith("{")) {
					Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + request.Response.DataAsText.Trim() + "\nde: " + uRealtime);
				} else if (request.Response.DataAsText.Trim().StartsWith("{")) {
					// Non-roulette replies are always processed. Roulette replies are skipped only
					// when their URL contains kServer but not rServer.
					if (isRoulette && request.Uri.AbsoluteUri.Contains(Configs.Instance.Server.rServer) || (!isRoulette || !request.Uri.AbsoluteUri.Contains(Configs.Instance.Server.kServer))) {
						JSON jroot = JSON.ParseString(request.Response.DataAsText.Trim());
						lastSync = 0;
						// PONTO 2: cardapio novo no site (hash do cardapio tela x hash do polling): recarrega so a cena do menu
						if (jroot.ContainsKey("menu_hash")) {
							string hashPoller = jroot.GetString("menu_hash");
							// Reloads only after a menu is built and no launch is in progress. The
							// same new hash can trigger another reload only after 600 seconds,
							// which stops reload loops.
							if (!string.IsNullOrEmpty(hashPoller) && !string.IsNullOrEmpty(menuHashAtual) && hashPoller != menuHashAtual && menuCriado && !launching) {
								if (hashPoller != menuRecargaHash || Time.realtimeSinceStartup - menuRecargaEm > 600f) {
									menuRecargaHash = hashPoller;
									menuRecargaEm = Time.realtimeSinceStartup;
									Debug.Log("[GameList] cardapio mudou no site (" + menuHashAtual + " -> " + hashPoller + "): remontando o menu");
									SceneUtils.LoadGameMenu(false);
									yield break;
								}
							}
						}
						// Turns a positive limit negative. For example, 50 becomes 50 - 100 = -50.
						int limiteNegativo = jroot.GetInt("limiteNegativo");
						if (limiteNegativo > 0)
							limiteNegativo = limiteNegativo - (limiteNegativo * 2);

						if (LockCheck.instance != null) {
							LockCheck.instance.valor = limiteNegativo;
							int nAutoPagamento = jroot.GetInt("pagamentoAutomatico");
							if (nAutoPagamento != LockCheck.instance.maxCredit) {
								LockCheck.instance.maxCredit = nAutoPagamento;
								LockCheck.instance.checkLock();
							}
							LockCheck.instance.uPass = jroot.GetString("codigoLiberacao");
						}

						// The pay buttons are refreshed only when AplicarPermissaoCobrar reports a
						// change.
						if (Configs.AplicarPermissaoCobrar(jroot)) {
							Configs.AtualizarBotoesCobrar(noPayButtonMode);
						}

						// "OFF" locks the terminal scene. Otherwise, destrava values are taken
						// from the server only when the local value is not -1.
						if (jroot.GetString("servidor") == "OFF") {
							SceneManager.LoadScene("Bloqueado");
						} else if (dbase.GetDestrava() != -1) {
							dbase.SetDestrava(SafeParse(jroot.GetString("destrava")));
							if (dbase.GetDestrava2() != -1)
								dbase.SetDestrava2(Database.SafeInt(jroot.GetString("destrava2")));
						}

						string curServer = Configs.Instance.Server.kServer;
						if (isRoulette)
							curServer = Configs.Instance.Server.rServer;

						// A reset request is honored only with no credit left. Global virtual
						// counters are cleared and sent, then the local counters are cleared and
						// the menu scene reloaded.
						if (SafeParse(jroot.GetString("zerarLeituraVirtual")) == 1 && credito < 1) {
							GlobalDatabase.Instance.ClearVirtual(dbase);
							StartCoroutine(LockCheck.instance.SendProcess(
								GlobalDatabase.Instance.Entrada,
								GlobalDatabase.Instance.Saida,
								GlobalDatabase.Instance.EntradaVirtual,
								GlobalDatabase.Instance.SaidaVirtual,
								curServer));
							if (SafeParse(jroot.GetString("zerarLeituraVirtual")) == 1 && credito < 1) {
								dbase.ClearVirtual();
								SceneUtils.LoadGameMenu(false);
								Debug.Log("Limpou Virtual");
							}
							Debug.Log("Limpou Virtual");
						}
						if (AdmScreen.Instance != null) {
						    // A tela de leitura so sincroniza quando existe AdmScreen na cena.
						    AdmScreen.Instance.SyncServidor(jroot.GetString("enviar_leitura"));
						}

						// "SC" means no site credit. A positive value is multiplied by 100 before
						// insertion with source 2; for example, 5 becomes 500.
						if (jroot.GetString("creditos") != "SC") {
							lastActivity = 0;

							int cRes = int.Parse(jroot.GetString("creditos"));
							if (cRes > 0) {
								cRes *= 100;
								dbase.InsertCreditsFromExternal(cRes, 2);
								txtGanho.text = CreditText();
								credito = dbase.GetCredito();
								if (isRoulette)
									PlayerPrefs.SetInt("lastReceivedRol", cRes);
								else
									PlayerPrefs.SetInt("lastReceived", cRes);
								PlayerPrefs.Save();
							}
							// -7 means the site asked for payout. Without a lock payment in
							// progress, Paga runs (opening or completing the screen); otherwise
							// the credit is cashed out locally.
							if (cRes == -7) {
								// Site pediu a saida do saldo.
								GlobalDatabase.MarcaOrigemSaida("site");
								if (!LockCheck.instance.sPgt)
									Paga();
								else
									CashOutLocal();
							}
						}
					}
				}
			} else {
				// Only failed requests are checked. Since each pass adds 5 and a JSON reply resets
				// it to 0, the ninth straight failure finds 40 and loads "Bloqueado".
				if (lastSync >= 40)
					SceneManager.LoadScene("Bloqueado");
				Debug.Log("WWW Error: " + uRealtime);
			}
			yield return new WaitForSeconds(5f);
			lastSync += 5;
			// Grows by 6 per pass and is reset by credit and payout actions. For example, 59 idle
			// passes give 354, which is over 350, so a kiosk returns to the main scene.
			lastActivity += 6;

			// Ociosa por mais de 350 s com kiosk ativo: volta para a tela principal.
			if (lastActivity > 350)
			{
				if (kioskAtivado)
					SceneUtils.LoadMainScene();
			}
			
		}
		
	}
	
	// Converte para int; texto invalido vira 0.
	static int SafeParse(string s) { int v = 0; Int32.TryParse(s, out v); return v; }

	/// <summary>
	/// Fetches device parameters once. Any failure goes straight to the menu request (which may
	/// fall back to the cache). Success applies the parameters and then requests the menu, so the
	/// menu waits for this reply.
	/// </summary>
	IEnumerator POSTHTTP2() {
		string uRealtime = Configs.Instance.Server.Address + "verificar_parametros_novo.php?idprod=" + dispositivo;

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			if (!menuCriado) StartCoroutine(HTTPRequestPokerList());
			
		} else {

			var request = new HTTPRequest(new Uri(uRealtime));
			request.ConnectTimeout = System.TimeSpan.FromSeconds(6);
			request.Timeout = System.TimeSpan.FromSeconds(12);
			yield return request.Send();

			if (request.Response == null) {
				Debug.Log("WWW Error: " + uRealtime);
				if (!menuCriado) StartCoroutine(HTTPRequestPokerList());
			} else if (!request.Response.DataAsText.Trim().StartsWith("{")) {
				Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + request.Response.DataAsText.Trim() + "\nde: " + uRealtime);
				if (!menuCriado) StartCoroutine(HTTPRequestPokerList());
			}
			else if (request.Response.DataAsText.Trim().StartsWith("{")) {


				JSON jroot = JSON.ParseString(request.Response.DataAsText.Trim());
				
				
				// Accumulation limits, jackpot ranges and game math settings are rewritten only
				// when the server's version differs from the saved lastversion; the new version is
				// then saved.
				int jrootsv = int.Parse(jroot.GetString("lastversion"));
				try {
					// The acum6 range is applied on every reply, not only on version changes. A
					// bad value is logged and skipped without stopping the rest.
					dbase.SetAcum6Ini(double.Parse(jroot.GetString("acum6min"), CultureInfo.InvariantCulture) * 100);
					dbase.setAcum6Max(double.Parse(jroot.GetString("acum6max"), CultureInfo.InvariantCulture) * 100);
				} catch (Exception ex) {
					Debug.LogWarning("acum6 min/max invalido do servidor: " + ex.Message);
				}
				
				if (jrootsv != lastversion) {
					acumMin = double.Parse(jroot.GetString("acum1med"), CultureInfo.InvariantCulture);
					acumMed = double.Parse(jroot.GetString("acum2med"), CultureInfo.InvariantCulture);
					acumMax = double.Parse(jroot.GetString("acum3med"), CultureInfo.InvariantCulture);
					acumMax2 = double.Parse(jroot.GetString("acum4med"), CultureInfo.InvariantCulture);
					acumBingo = double.Parse(jroot.GetString("acum6med"), CultureInfo.InvariantCulture);
					
					dbase.SetAcumulado(0, acumMin);
					dbase.SetAcumulado(1, acumMed);
					dbase.SetAcumulado(2, acumMax);
					dbase.SetAcumulado(3, acumMax2);
					dbase.SetAcumulado(5, acumBingo * 100);
					
					PlayerPrefs.SetInt("GrandHM", (int)(double.Parse(jroot.GetString("acum10med"), CultureInfo.InvariantCulture) * 100));
					PlayerPrefs.SetInt("MajorHM", (int)(double.Parse(jroot.GetString("acum9med"), CultureInfo.InvariantCulture) * 100));
					PlayerPrefs.SetInt("MinorHM", (int)(double.Parse(jroot.GetString("acum8med"), CultureInfo.InvariantCulture) * 100));
					PlayerPrefs.SetInt("MiniHM", (int)(double.Parse(jroot.GetString("acum7med"), CultureInfo.InvariantCulture) * 100));
					
					Debug.LogError("Site Alterou parametro: ");
					Debug.LogError("Anterior: " + lastversion + " atual: " + jrootsv);
					dbase.SetAcum1Ini(double.Parse(jroot.GetString("acum1min"), CultureInfo.InvariantCulture));
					dbase.SetAcum2Ini(double.Parse(jroot.GetString("acum2min"), CultureInfo.InvariantCulture));
					dbase.SetAcum3Ini(double.Parse(jroot.GetString("acum3min"), CultureInfo.InvariantCulture));
					dbase.SetAcum4Ini(double.Parse(jroot.GetString("acum4min"), CultureInfo.InvariantCulture));
					
					dbase.SetAcum1Max(double.Parse(jroot.GetString("acum1max"), CultureInfo.InvariantCulture));
					dbase.SetAcum2Max(double.Parse(jroot.GetString("acum2max"), CultureInfo.InvariantCulture));
					dbase.SetAcum3Max(double.Parse(jroot.GetString("acum3max"), CultureInfo.InvariantCulture));
					dbase.SetAcum4Max(double.Parse(jroot.GetString("acum4max"), CultureInfo.InvariantCulture));
					dbase.SetAcumulado(4, double.Parse(jroot.GetString("acum5max"), CultureInfo.InvariantCulture));
					dbase.SetAcuPor(double.Parse(jroot.GetString("porcent_acumu"), CultureInfo.InvariantCulture));
					
					PlayerPrefs.SetInt("GrandHMMin", (int)(double.Parse(jroot.GetString("acum10min"), CultureInfo.InvariantCulture) * 100));
					PlayerPrefs.SetInt("MajorHMMin", (int)(double.Parse(jroot.GetString("acum9min"), CultureInfo.InvariantCulture) * 100));
					PlayerPrefs.SetInt("MinorHMMin", (int)(double.Parse(jroot.GetString("acum8min"), CultureInfo.InvariantCulture) * 100));
					PlayerPrefs.SetInt("MiniHMMin", (int)(double.Parse(jroot.GetString("acum7min"), CultureInfo.InvariantCulture) * 100));
					
					PlayerPrefs.SetInt("GrandHMMax", (int)(double.Parse(jroot.GetString("acum10max"), CultureInfo.InvariantCulture) * 100));
					PlayerPrefs.SetInt("MajorHMMax", (int)(double.Parse(jroot.GetString("acum9max"), CultureInfo.InvariantCulture) * 100));
					PlayerPrefs.SetInt("MinorHMMax", (int)(double.Parse(jroot.GetString("acum8max"), CultureInfo.InvariantCulture) * 100));
					PlayerPrefs.SetInt("MiniHMMax", (int)(double.Parse(jroot.GetString("acum7max"), CultureInfo.InvariantCulture) * 100));

					dbase.SetCentavosBingo(int.Parse(jroot.GetString("centavosbingo")));
					dbase.SetMatematicaSlot(int.Parse(jroot.GetString("matematica_slot")));
					dbase.SetModoSlot(int.Parse(jroot.GetString("modo_slot")));
					dbase.SetDificul(int.Parse(jroot.GetString("dificuldade")));
					
					lastversion = jrootsv;
					PlayerPrefs.SetInt("lastversion", lastversion);
				}
				// The reset flags, keyboard credit, pay buttons, destrava, auto-payment, roulette
				// and Pix settings below are applied on every successful reply.
				bool zerarVirtual = int.Parse(jroot.GetString("zerarleituravirtual")) == 1;
				bool zerarParcial = int.Parse(jroot.GetString("zerarleituraparcial")) == 1;
				if (zerarVirtual) {
					GlobalDatabase.Instance.ClearVirtual(dbase);
					Debug.LogError("Recebeu zerar virtual do site");
				}

				if (zerarParcial) {
					GlobalDatabase.Instance.ZeraParcial();
					Debug.LogError("Recebeu zerar parcial do site");
				}
				
				// The same creditoteclado flag enables keyboard credits and shows the pay buttons.
				dbase.SetCreditosPorTeclado(int.Parse(jroot.GetString("creditoteclado")) == 1);
				Configs.AplicarPermissaoCobrar(jroot);
				Configs.Instance.showCobrar = int.Parse(jroot.GetString("creditoteclado")) == 1;
				print("Botao cobrar: " + Configs.Instance.showCobrar);
				foreach (var item in noPayButtonMode) {
					item.SetActive(Configs.Instance.showCobrar);
				}

				if (dbase.GetDestrava() != -1) {
					dbase.SetDestrava(int.Parse(jroot.GetString("destrava")));
					if (dbase.GetDestrava2() != -1)
						dbase.SetDestrava2(Database.SafeInt(jroot.GetString("destrava2")));
				}
				if (LockCheck.instance != null) {
					int nAutoPagamento = LockCheck.instance.maxCredit;
					// The current maxCredit stays unless the value parses. A change rechecks the
					// lock.
					if (Int32.TryParse(jroot.GetString("pagamento_automatico"), out nAutoPagamento)) {
						if (nAutoPagamento != LockCheck.instance.maxCredit) {
							LockCheck.instance.maxCredit = nAutoPagamento;
							LockCheck.instance.checkLock();
						}
					}
				}
				JSON jroleta = jroot.GetJSON("dadosroleta");
				GlobalDatabase.Instance.RoletaMulti = false;
				if (jroleta.GetString("roleta_multi") == "1")
					GlobalDatabase.Instance.RoletaMulti = true;
				// A new id_pais becomes moeda. It is saved, the culture rebuilt and the credit
				// text reformatted, and Configs is updated so FormatMoney uses it.
				if (int.Parse(jroleta.GetString("id_pais")) != moeda) {
					moeda = int.Parse(jroleta.GetString("id_pais"));
					Debug.Log("moeda: " + moeda.ToString());
					PlayerPrefs.SetInt("MoedaPadrao", moeda);
					SetCulture();
					txtGanho.text = CreditText();
					PlayerPrefs.Save();
					Configs.Instance.cfgMoeda = moeda;
				}


				if(PixManager.instance!=null)
				{
					PixManager.instance.setPixState(int.Parse(jroot.GetString("pix_habilitado")) == 1);
				}
				SystemConfig.Instance.pixChecked=true;
				pixButton.SetActive(SystemConfig.Instance.pixEnabled);
				// The menu request starts only here in the online path, after the parameters are
				// applied.
				StartCoroutine(HTTPRequestPokerList());
			}
		}
	}

	/// <summary>
	/// Marks destrava as -1, then calls the server once a second until the body is exactly "OK". It
	/// then stores 0, which lets the polling loops start updating destrava again.
	/// </summary>
	IEnumerator HTTPTravaAcum() {
		if (dbase.GetDestrava() != -1) {
			dbase.SetDestrava(-1);
		}
		string tUri = Configs.Instance.Server.Address + "travar_acumulado.php?idprod=" + dispositivo;
		HTTPRequest request;
		
		while (true) {
			Debug.Log("Travando...");
			request = new HTTPRequest(new Uri(tUri));
			yield return request.Send();
			if (request.Response == null) {
				Debug.Log("WWW Error: " + tUri);
			} else {
				if(request.Response.DataAsText.Trim().Equals("OK")) {
					Debug.Log("Travado!");
					dbase.SetDestrava(0);
					break;
				} else {
					Debug.Log("Server Error: " + tUri);
				}
            }
			yield return new WaitForSeconds(1f);
		}
	}
	
}
