/*
 * Runs a five-reel, three-row slot game of up to 30 lines: it keeps credit, bet, a pending prize
 * and four jackpot pools, and persists them through a Database object and PlayerPrefs. A spin
 * starts in joga, which debits the bet, has gera fill the reels from the generator and starts the
 * reel animations. prepareStop and finishStop, or stopNow, halt the reels and call Verifica, which
 * pays line prizes and jackpots, queues bonus minigames loaded as additive scenes, and lets
 * finalizaJogada feed losses into the jackpots. Start launches two server coroutines:
 * getGlobalParams once, and verificaTempoReal every five seconds, which syncs jackpots, limits,
 * remote credits and payout commands. The flags jogando, jogaAuto, sPgt, pgAgendado, TemBonus and
 * bonusShow are shared by every input path, buttons and the keyboard handler teclado alike, and
 * decide which actions may run.
 */
using System.Collections;
using Leguar.TotalJSON;
using UnityEngine.UI;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Globalization;
using BestHTTP;
using DG.Tweening;

/// <summary>
/// Scene controller. Public fields are either wired in the inspector or, for texts, slots and line
/// overlays, looked up by object name on the first Update and in iniciaSlots, so those scene object
/// names must not change.
/// </summary>
public class MainScript : MonoBehaviour
{
    public GeneratorNew2 gen;
    public int start = 0;
    public int startXl, startXr;
    /// <summary>
    /// Symbol index per [reel, row]. gera copies it from gen.slotVal on every spin, and Verifica
    /// reads it through slotLinhas to build plna.
    /// </summary>
    public int[,] slotTileValues = new int[5,3];
    public string dispositivo;
    public int lastversion;
    private int cliquesSenha = 0;
    public LottoSeq Lotto;
    public string usuario;

    public bool TemBonus;
    public GameObject[] noPayButtonMode;

    public int[] bonusToCall = new int[4];

    public Database dbase;
    public bool keyboard = false;

    public int tabelaTime = 0;
    public string jogoSelecionado;
    public bool sincronizar;
    public bool saiAcum;

    public int lineBet = 30;
    public int apBet = 1;
    /// <summary>
    /// Verifica fills plna with the symbol on each reel along each bet line, as [line, reel]. Rows
    /// 20 to 24 are left untouched because those lines are whole-reel lines.
    /// </summary>
    public int[,] plna = new int[30, 5];
    /// <summary>
    /// Holds the row (0 to 2) that each bet line crosses on each reel, as [line, reel]. iniciaSlots
    /// fills it from its desenho table.
    /// </summary>
    public int[,] slotLinhas = new int[30, 5];
    /// <summary>
    /// Marks the lit bet lines. ShowLine and changeToBet set entries, ocultarLinhas clears them,
    /// and mostraLinhasTeclado/mostraLinhasTela copy them to lineObjects on every OnGUI.
    /// </summary>
    public bool[] linhas = new bool[30];
    public GameObject [] lineObjects;
    /// <summary>
    /// Set when a three-click cash-out starts. While it is set, pagamentoClick ignores clicks. It
    /// is cleared by cancelarPagamento, by the second Paga step, by FixEntrada and by the server
    /// payout command.
    /// </summary>
    private bool pagamentoIniciado = false;
    /// <summary>
    /// In-memory half of the jackpot confirmation state. It only ever goes from false to true.
    /// </summary>
    private bool acumuladoTratado = false;

    public int gameLines;
    public bool demoMode;
    public int lineTest;
    /// <summary>
    /// Ten entries of -1. gera resets them before each spin, and they are handed to LogJogada with
    /// each play record.
    /// </summary>
    public int[] BonusPagos = new int[]{-1, -1, -1, -1, -1, -1, -1, -1, -1, -1};

    public int erros;
    public int btest;
    /// <summary>
    /// Chooses which pool the next SetAcumulado contribution goes to: 2 feeds acumMin, 0 feeds
    /// acumMed, 1 feeds acumMax and 3 feeds acumMax2.
    /// </summary>
    public int acuVez;
    /// <summary>
    /// The four displayed jackpot pools in money units. They are stored through dbase.SetAcumulado
    /// under indices 0 to 3, in the order acumMin, acumMed, acumMax, acumMax2.
    /// </summary>
    public double acumMin;
    public double acumBingo;
    public double acumMed;
    public double acumMax;
    public double acumMax2;
    public double acupor;

    // Ultimos valores de acumulado enviados ao servidor
    private double snapAcumMin = double.NaN;
    /// <summary>
    /// The NaN start value means nothing has been sent yet. resolverAcumulado then keeps the local
    /// value instead of merging. verificaTempoReal fills these four fields just before each send.
    /// </summary>
    private double snapAcumMed = double.NaN;
    private double snapAcumMax = double.NaN;
    private double snapAcumMax2 = double.NaN;

    public SkinBtnAuto autoSkin;
    public Text txtID;
    public GameObject scrLog;
    public Slot[,] slots = new Slot[5, 3];

    /// <summary>
    /// PlayerPrefs key whose value is the "club|deviceId" marker of the installation that last had
    /// its jackpots confirmed by the server.
    /// </summary>
    private const string acumulado_confirmado_em_chave = "AcumConfirmadoEm";

    /// Junta o Clube Salvo (persistido no device) com o Device ID.
    private string montarMarcadorClube() {
        // With no device ID, the result ends in "|" (for example club "C1" gives "C1|"). Both
        // callers use that ending to treat the marker as invalid.
        string clube = PlayerPrefs.GetString("ClubeSalvo", string.Empty);
        string dev = GlobalDatabase.Instance != null ? GlobalDatabase.Instance.DeviceID : string.Empty;
        return clube + "|" + dev;
    }

    /// Determina se o acumulado ja foi tratado:
    ///   1) Cache em memoria (acumuladoTratado)
    ///   2) Device ID presente E PlayerPrefs[marca] == marcador atual
    private bool acumuladoJaTratadoNaSessao() {
        // Once a server response has been applied in this session, the answer stays true without
        // reading PlayerPrefs again.
        if (acumuladoTratado) return true;
        string marcador = montarMarcadorClube();
        // Example: a stored "C1|D9" matches a current "C1|D9", so the result is true and the pools
        // load from the database. If the club becomes "C2", the result is false: GetDbValues shows
        // zero pools and SetAcumulado only grows the effective balance until getGlobalParams
        // applies server values.
        return !marcador.EndsWith("|") && PlayerPrefs.GetString(acumulado_confirmado_em_chave, string.Empty) == marcador;
    }

    /// Grava o marcador em PlayerPrefs e seta a flag em memoria. Uma vez tratada, nao reseta.
    /// So grava o marcador quando o Device ID esta presente.
    private void marcarAcumuladoTratado() {
        // The flag is set even when no device ID exists, so this session counts as confirmed, but
        // a restart without an ID will ask again.
        acumuladoTratado = true;
        string marcador = montarMarcadorClube();
        // The marker is persisted only with a device ID present, so a later start with the same
        // club and ID skips the zeroed state.
        if (!marcador.EndsWith("|")) PlayerPrefs.SetString(acumulado_confirmado_em_chave, marcador);
    }

    /// Resolve o valor definitivo de um acumulado.
    ///   dbValue    - valor local do device
    ///   serverValue- valor recebido do servidor
    ///   snapshot   - ultimo valor enviado ao servidor (NaN quando ainda nao houve envio)
    private double resolverAcumulado(double dbValue, double serverValue, double snapshot,
                                      bool wVirou, bool tratado) {
        // A newer server parameter version, or a device/club pair not yet confirmed, means local
        // values are not a valid base, so the server figure is taken as is.
        if (wVirou || !tratado) return serverValue;
        // With no snapshot there is no common reference point to merge against, so the local value
        // is kept.
        if (double.IsNaN(snapshot)) return dbValue;
        // Both sides have moved since the last send. The three values go to
        // AcumuladoMerge.Resolver, which returns the value to keep.
        return AcumuladoMerge.Resolver(dbValue, serverValue, snapshot);
    }
    
    public bool canDouble = false;
    public GameObject dobra;
    public bool bonusShow;

    public Text txtCredito,txtPremio,txtAposta,txtAposta2,txtLinha;
    public Text txtAcum1,txtAcum2,txtAcum3,txtAcum4;
    public Roll[] rolos = new Roll[5];
    public bool[] rolo = new bool[5];
    public bool canTouch = false;

    public GameObject[] lcut = new GameObject[30];
    
    public int lastActivity;
    public int lastSync;

    public GameObject pgtScreen;
    public Text pgtCredito, pgtDinheiro,pgtDisp,pgtValida;
    public bool sPgt=false;
    public SubmitInputField pgPass;
    public Text txtPago;
    
    public int entrada,saida,dificuldade;
    
    public GameObject ic;
    public GameObject autoSpr;
    public bool pgAgendado;
    public bool kioskAtivado;
    public CultureInfo ci;

	public int waiter = 0;
	
	public double eFix=0;

    /// <summary>
    /// Reads of this property return false, whatever was last written. Writes go to the public
    /// canDouble field. So every CanDouble test in this class (changeToBet, apostaMaxima, Update,
    /// Aposta, jAutoRelease, liberaJogada) sees false.
    /// </summary>
    private bool CanDouble {
        get {
            return false;
        }
        set {
            canDouble = value;
        }
    }

    // ===================== sons de acumulado, bonus e linha =====================

    [Header("Sons")]
    [Tooltip("Um som por acumulado: 0=acum1, 1=acum2, 2=acum3, 3=acum4. Vazio cai no clipe do sndAcumulado.")]
    public AudioClip[] sonsAcumulado;

    [Tooltip("Sons de bonus. Toca um por vez, alternando a cada chamada.")]
    public AudioClip[] sonsBonus;

    [Tooltip("Sons de linha premiada, do mais calmo ao mais animado. Sobe conforme as linhas saem.")]
    public AudioClip[] sonsLinha;

    [Range(0f, 1f)]
    public float volumeAcumulado = 1f;

    [Range(0f, 1f)]
    public float volumeBonus = 1f;

    [Range(0f, 1f)]
    public float volumeLinha = 1f;

    [Tooltip("Quanto o tom sobe por linha, quando os sons de linha acabam.")]
    public float passoDeTomPorLinha = 0.06f;
    public float tomMaximoLinha = 1.5f;

    // Fonte dedicada aos efeitos
    private AudioSource audioEfeitos;
    /// <summary>
    /// Rotating position in sonsBonus. It only grows and is used modulo the array length.
    /// </summary>
    private int proximoSomBonus = 0;
    /// <summary>
    /// Counts the winning lines shown in the current spin. Verifica resets it to zero, and ShowLine
    /// uses it to pick the line sound and pitch.
    /// </summary>
    private int contadorLinhas = 0;
    /// <summary>
    /// Set when ExitRoleta writes its play record. ShowRoleta clears it, so the roulette's
    /// LockCheck release happens only on the first full exit.
    /// </summary>
    private bool roletaLogada = false;
    /// <summary>
    /// Track whether Y and N are held down. teclado opens the menu when both are down at once.
    /// </summary>
    private bool teclaYPressionada = false;
    private bool teclaNPressionada = false;
    /// <summary>
    /// Marks that the generator already forced a bonus for the current destrava2 value. It is
    /// cleared when the database value returns to 0.
    /// </summary>
    private bool bonusForcado = false;

    private AudioSource obterAudioEfeitos()
    {
        // The effects source is created once on this GameObject the first time a sound plays, and
        // then reused for every effect.
        if (audioEfeitos == null)
        {
            audioEfeitos = gameObject.AddComponent<AudioSource>();
            audioEfeitos.playOnAwake = false;
        }
        return audioEfeitos;
    }

    private void tocarEfeito(AudioClip clip, float volume, float pitch)
    {
        // A missing clip is skipped quietly, so a scene without sound assets still plays.
        if (clip == null) return;

        AudioSource fonte = obterAudioEfeitos();
        // Pitch belongs to the shared source rather than to a shot, so it is set before every
        // PlayOneShot. Bonus and jackpot sounds pass 1 to undo a raised line pitch.
        fonte.pitch = pitch;
        fonte.PlayOneShot(clip, volume);
    }

    // Fallback pro clipe que a cena ja tinha embutido: um GameObject cujo AudioSource
    // leva o clipe dali.
    private AudioClip clipeFallback(String nomeObjeto)
    {
        // GameObject.Find only returns active objects. The result is null when the object is
        // missing, inactive or has no AudioSource.
        GameObject objeto = GameObject.Find(nomeObjeto);
        if (objeto == null) return null;

        AudioSource fonte = objeto.GetComponent<AudioSource>();
        return fonte != null ? fonte.clip : null;
    }

    // Toca o som do acumulado pelo indice, ou cai no sndAcumulado da cena.
    public void playAcumulado(int indice)
    {
        AudioClip clip = null;
        // An index outside the array, such as the -1 from the overload without an index, leaves
        // clip null and falls through to the sndAcumulado clip in the scene.
        if (sonsAcumulado != null && indice >= 0 && indice < sonsAcumulado.Length)
            clip = sonsAcumulado[indice];

        if (clip == null) clip = clipeFallback("sndAcumulado");

        tocarEfeito(clip, volumeAcumulado, 1f);
    }

    // Sem indice, cai so no fallback.
    public void playAcumulado()
    {
        playAcumulado(-1);
    }

    // Alterna entre os sonsBonus, ou cai no sndBonus da cena.
    public void playBonus()
    {
        AudioClip clip = null;
        if (sonsBonus != null && sonsBonus.Length > 0)
        {
            // With three clips, successive calls play clips 0, 1, 2, 0, 1 and so on.
            clip = sonsBonus[proximoSomBonus % sonsBonus.Length];
            proximoSomBonus++;
        }

        if (clip == null) clip = clipeFallback("sndBonus");

        tocarEfeito(clip, volumeBonus, 1f);
    }

    // Na linha i, acende e toca o som de linha da vez.
    public void ShowLine(int i)
    {
        // lcut[i] must exist here. iniciaSlots only fills entries whose lcut_i object was found.
        linhas[i] = true;
        lcut[i].SetActive(true);

        AudioClip clip = null;
        float tom = 1f;
        if (sonsLinha != null && sonsLinha.Length > 0)
        {
            // The first lines of a spin step through sonsLinha in order, from calm to lively.
            int indice = contadorLinhas;
            if (indice >= sonsLinha.Length)
            {
                // Acabaram os sons: repete o ultimo subindo o tom, ate o limite.
                tom = 1f + passoDeTomPorLinha * (indice - sonsLinha.Length + 1);
                if (tom > tomMaximoLinha) tom = tomMaximoLinha;
                indice = sonsLinha.Length - 1;
            }
            clip = sonsLinha[indice];
        }

        if (clip == null) clip = clipeFallback("");

        tocarEfeito(clip, volumeLinha, tom);

        contadorLinhas++;
        // Each lit line starts its own checkBonus. All of them wait 0.5 s, and only the first to
        // find bonusShow false calls CallBonus.
        StartCoroutine(checkBonus());
    }
    // ==============================================================================

    private void OnDestroy() {
        // Handlers are removed so that singleton events do not call into this destroyed component.
        if (LockCheck.instance != null) {
            LockCheck.instance.onPay -= OnPayed;
        }
        if (PixManager.instance != null) PixManager.instance.onPix -= OnPix;
    }

    /// <summary>
    /// LockCheck raises onPay after a payment it handles, and credit and pools are then reloaded
    /// from the database.
    /// </summary>
    private void OnPayed()
    {
        GetDbValues();
    }

    void Start()
    {
        // A Database must exist before the next lines use it. A fresh one is created again further
        // down, just before GetDbValues.
        if ( this.dbase == null ) {
            this.dbase = new Database("hallo");
        }
        variaveis.curScene = variaveis.mainScene;
        if ( LockCheck.instance != null ) {
            LockCheck.instance.waitBonus = false;
        }
        // CallBonus and the Exit handlers index slots 0 to 3, one per bonus type: morango,
        // caldeirão, roleta and dados.
        if ( this.bonusToCall == null || this.bonusToCall.Length < 4 ) {
            this.bonusToCall = new int[4];
        }
        
        gen = GeneratorNew2.GetInstance();
        if (Skin.Manager.Instance != null)
        {
            gameLines = Skin.Manager.Instance.GameLines;
        }
        // The generator must know the line count before gera runs the first spin.
        gen.gameLines = gameLines;
        // skSlot runs before the first Update. getRollsInfo then finds TextAcum objects by name,
        // and GameObject.Find skips the ones skSlot has deactivated.
        skSlot();
        SetCulture();
        if (LockCheck.instance != null) {
            // Removing before adding keeps one subscription even if Start runs again on the same
            // singleton.
            LockCheck.instance.onPay -= OnPayed;
            LockCheck.instance.onPay += OnPayed;
        }
        if ( SceneManager.GetActiveScene().name == "GameClassico" ) {
            this.keyboard = true;
        } else {
            this.keyboard = false;
        }
        
        if (Skin.Manager.Instance != null && Skin.Manager.Instance.CurrentGameConfig != null)
        {
            jogoSelecionado = Skin.Manager.Instance.CurrentGameConfig.Name.ToString();
        }
        if ( SystemConfig.Instance != null ) {
            kioskAtivado = SystemConfig.Instance.KioskStart;
        }
        // GetDbValues below reads credit and, when confirmed, the pools from this Database.
        dbase = new Database("hallo");
        GetDbValues();

        if ( GlobalDatabase.Instance != null ) {
            dispositivo = GlobalDatabase.Instance.DeviceID;
        }
        if ( this.txtID != null ) {
            this.txtID.text = "ID: " + this.dispositivo;
        }
        if ( GlobalDatabase.Instance != null ) {
            usuario = GlobalDatabase.Instance.Username;
        }
        lastversion = PlayerPrefs.GetInt("lastversion",0);
        // getGlobalParams runs once. verificaTempoReal loops for the life of this component.
        StartCoroutine(getGlobalParams());
        StartCoroutine(verificaTempoReal());
        // -1 marks a lock request the server has not yet acknowledged, so the request is resent.
        if ( dbase.GetDestrava() == -1 ) {
            StartCoroutine(resetDestrava());
        }
        Application.targetFrameRate = 40;
        
        variaveis.path = Application.persistentDataPath+"/entrada.xml";
        variaveis.path2 = Application.persistentDataPath + "/saidas.xml";
        // sPgt is false at start, so the payment screen begins hidden.
        pgtScreen.SetActive(sPgt);
        // iniciaSlots needs gameLines from the skin, because it sets lineBet to the full line
        // count.
        iniciaSlots();
        
        if (LogJogada.instance != null) LogJogada.instance.altGameName = null;
        
        if(pixButton != null && SystemConfig.Instance != null) {
            pixButton.SetActive(SystemConfig.Instance.pixEnabled);
        }
    }

    public GameObject pixButton;  // recebe do inspector
/// <summary>
/// Opens the Pix panel only when Pix is enabled and its UI exists. OnPix is removed and re-added so
/// that repeated opens keep a single handler.
/// </summary>
public void goToPix(){
    if( SystemConfig.Instance.pixEnabled && PixManager.instance != null && PixManager.instance.pixUI != null ) {
        PixManager.instance.pixUI.SetActive(true);
        PixManager.instance.onPix -= OnPix;
        PixManager.instance.onPix += OnPix;
    }
}

/// <summary>
/// The Pix flow writes credit to the database. It is read back and redrawn at once instead of
/// waiting for OnGUI.
/// </summary>
void OnPix() {
    GetDbValues();
    updateGuiValues();
}

    /// <summary>
    /// valor is the spin loss in credits, passed by finalizaJogada. A thousandth of it, times
    /// acupor percent, goes into one pool. Example: a loss of 30 with acupor 5 gives val 0.03, and
    /// 0.03 / 100 * 5 adds 0.0015 to the selected pool.
    /// </summary>
    public void SetAcumulado(int valor){
        double  val = valor/1000f;
        // spent is the full current bet, not the loss. Every call also adds spent * acupor / 100
        // to the general effective balance, for example 60 * 5 / 100 = 3.
        double spent = lineBet * apBet;

        // Until the server has confirmed the jackpots, only the effective balance grows. The pools
        // and the acuVez rotation stay put.
        if(!acumuladoJaTratadoNaSessao()){
            dbase.SetAcumefect(dbase.GetAcumefect() + spent * dbase.acupor / 100d);
            return;
        }
        // With 20 lines only acuVez 1 is used, so only acumMax grows. This matches getRollsInfo,
        // which wires a single label, txtAcum3, in that layout.
        if(gameLines == 20) {
            acuVez = 1;
        }
		// Each pool grows only while it is below its configured maximum, and is clamped to that
		// maximum after the addition.
		if((acumMin < dbase.acum1max) && acuVez == 2){
			acumMin += (val / 100d) * acupor;
            if(acumMin>dbase.acum1max) acumMin = dbase.acum1max;
		}
		if((acumMed < dbase.acum2max) && acuVez == 0){
			acumMed += (val / 100d) * acupor;
            if(acumMed>dbase.acum2max) acumMed = dbase.acum2max;
        }
        if ((acumMax < dbase.acum3max) && acuVez == 1){
			acumMax += (val / 100d) * acupor;
            if(acumMax>dbase.acum3max) acumMax = dbase.acum3max;
        }
        if ((acumMax2 < dbase.acum4max) && acuVez == 3) {
            acumMax2 += (val / 100d) * acupor;
            if(acumMax2 > dbase.acum4max) acumMax2 = dbase.acum4max;
        }

        // Rotation: 30 lines give numSlots 3, so acuVez cycles 0, 1, 2, 3, 0. Other line counts
        // give numSlots 2, so it cycles 0, 1, 2, 0, and acumMax2 (acuVez 3) receives nothing after
        // the first pass.
        if(gameLines != 20) {
            int numSlots = gameLines == 30 ? 3 : 2;
			if(acuVez<numSlots){
				++acuVez;
			}else{
				acuVez = 0;
			}
        }
		
        // All four pools are written back on every call, including the ones left unchanged.
        dbase.SetAcumulado(0, acumMin);
        dbase.SetAcumulado(1, acumMed);
        dbase.SetAcumulado(2, acumMax);
        dbase.SetAcumulado(3, acumMax2);
        dbase.SetAcumefect(dbase.GetAcumefect() + spent * dbase.acupor / 100d);
    }

    public void GetDbValues()
    {
        dbase.GetAdmin();
        // Database credit is converted to game credits with integer division, so fractions are
        // dropped: 250 with a coin of 100 gives 2.
        credito = (dbase.GetCredito() / variaveis.CurrentGameCoin);

        if (acumuladoJaTratadoNaSessao()) {
            acumMin  = dbase.GetAcumulado(0);
            acumMed  = dbase.GetAcumulado(1);
            acumMax  = dbase.GetAcumulado(2);
            acumMax2 = dbase.GetAcumulado(3);
        } else {
            // Unconfirmed pools display as zero until getGlobalParams applies server values and
            // the next reload runs.
            acumMin = acumMed = acumMax = acumMax2 = 0;
        }
        // Copied locally because SetAcumulado scales pool growth by this percentage.
        acupor = dbase.acupor;
    }

    void getRollsInfo()
    {
        // Reels come from rollsParent's children in hierarchy order. The code indexes five of
        // them, so that order defines reels 0 to 4.
        rolos = rollsParent.GetComponentsInChildren<Roll>();
        txtPago = GameObject.Find("TextPago").GetComponent<Text>();
        autoSpr = GameObject.Find("auto");
        autoSpr.SetActive(false);
        txtPremio = GameObject.Find("TextPremio").GetComponent<Text>();
        txtCredito = GameObject.Find("TextCredito").GetComponent<Text>();
        txtAposta = GameObject.Find("TextAposta").GetComponent<Text>();
        txtAposta2 = GameObject.Find("TextAposta2").GetComponent<Text>();
        // Labels are mapped to pools by line count. With 30 lines, TextAcum_3 shows acumMin,
        // TextAcum_2 acumMed, TextAcum_4 acumMax and TextAcum_1 acumMax2. Labels not mapped stay
        // null and are skipped by updateGuiValues.
        if (gameLines == 20) {
            txtAcum3 = GameObject.Find("TextAcum_1").GetComponent<Text>();
        } else if (gameLines == 25) {
            txtAcum1 = GameObject.Find("TextAcum_1").GetComponent<Text>();
            txtAcum2 = GameObject.Find("TextAcum_2").GetComponent<Text>();
            txtAcum3 = GameObject.Find("TextAcum_3").GetComponent<Text>();
        } else if (gameLines == 30) {
            txtAcum1 = GameObject.Find("TextAcum_3").GetComponent<Text>();
            txtAcum2 = GameObject.Find("TextAcum_2").GetComponent<Text>();
            txtAcum3 = GameObject.Find("TextAcum_4").GetComponent<Text>();
            txtAcum4 = GameObject.Find("TextAcum_1").GetComponent<Text>();
        }
        // Skin-specific text colours, chosen by the game name taken in Start.
        if (jogoSelecionado == "EraDoGelo") {
            Color32 cor = new Color32(3, 119, 142, 255);
            txtCredito.color = cor;
            txtPremio.color = cor;
            txtAposta.color = cor;
            if (txtAcum1) txtAcum1.color = cor;
            if (txtAcum2) txtAcum2.color = cor;
            if (txtAcum3) txtAcum3.color = cor;
            if (txtAcum4) txtAcum4.color = cor;
        }
        if (jogoSelecionado == "AmazoniaFantasy") {
            txtAposta2.color = Color.black;
        }
        if (jogoSelecionado == "Bucaneiras") {
            txtLinha.color = new Color32(245, 217, 0, 255);
        }
    }

    void iniciaSlots()
    {
        // The opening bet is 2 per line on every line.
        apBet = 2;
        lineBet = gameLines;
        for (int i = 0; i < 30; i++) {
            GameObject linha = GameObject.Find("lcut_" + i);
            if (linha) {
                lcut[i] = linha;
                lcut[i].SetActive(false);
            }
        }
        for (int i = 0; i < 15; i++) {
            // Object slot_i maps to reel i / 3 and row i % 3, so slot_7 is reel 2, row 1. All
            // fifteen objects must exist, or GetComponent throws.
            slots[i / 3, i % 3] = GameObject.Find("slot_" + i).GetComponent<Slot>();
        }
        // The X positions of the top-left and bottom-right slots, truncated to whole units.
        startXl = (int)slots[0, 0].transform.position.x;
        startXr = (int)slots[4, 2].transform.position.x;

        // Linha de cada rolo em cada uma das 30 linhas de aposta
        int[][] desenho = {
            new[] {1,1,1,1,1}, new[] {0,0,0,0,0}, new[] {2,2,2,2,2}, new[] {0,1,2,1,0}, new[] {2,1,0,1,2},
            new[] {0,0,1,2,2}, new[] {2,2,1,0,0}, new[] {1,2,2,2,1}, new[] {1,0,0,0,1}, new[] {1,0,1,2,1},
            new[] {1,2,1,0,1}, new[] {2,1,0,0,0}, new[] {0,1,2,2,2}, new[] {0,0,0,1,2}, new[] {2,2,2,1,0},
            new[] {0,0,0,0,1}, new[] {2,2,2,2,1}, new[] {1,0,0,0,0}, new[] {1,2,2,2,2}, new[] {2,1,1,1,0},
            new[] {0,1,2}, new[] {0,1,2}, new[] {0,1,2}, new[] {0,1,2}, new[] {0,1,2},
            new[] {0,1,1,2,1}, new[] {1,1,2,1,1}, new[] {1,1,0,1,1}, new[] {1,0,1,1,1}, new[] {0,1,1,1,2}
        };
        for (int l = 0; l < desenho.Length; l++) {
            for (int r = 0; r < desenho[l].Length; r++) {
                slotLinhas[l, r] = desenho[l][r];
            }
        }
        // Every 10 seconds, starting after 10, monitCred checks whether to enter demo mode.
        InvokeRepeating("monitCred", 10f, 10f);
    }

    public void randSlot()
    {
        for (int i = 0; i < 5; i++) {
            // Random.Range with ints excludes the upper bound, so these are symbols 0 to 9, shown
            // on the first Update before any spin.
            SetSlot(i, UnityEngine.Random.Range(0, 10), UnityEngine.Random.Range(0, 10), UnityEngine.Random.Range(0, 10));
        }
    }

    public void SetSlot(int rolo, int a, int b, int c)
    {
        slots[rolo, 0].SpriteIndex = a;
        slots[rolo, 1].SpriteIndex = b;
        slots[rolo, 2].SpriteIndex = c;
    }

    public void SetDbValues()
    {
        dbase.SetCredito(credito, variaveis.CurrentGameCoin);
    }

    public void Verifica()
    {
        // Ignored while any reel is still flagged as spinning, so a second stop path cannot
        // evaluate a spin twice.
        if (rolando()) return;
        ResetPremio();
        // A new array discards bonus counts from the previous spin before the generator's counters
        // are read.
        bonusToCall = new int[4];
        for (int l = 0; l < lineBet; l++) {
            if (l < 20 || l > 24) {
                for (int r = 0; r < 5; r++) {
                    plna[l, r] = slotTileValues[r, slotLinhas[l, r]];
                }
            }
        }
        // The prize starts from the generator's total. The loop below only lights and animates
        // lines; it adds no value.
        IncreasePremio(gen.nBonus);
        bonusToCall[0] = gen.ctrba;
        bonusToCall[1] = gen.ctrbb;
        bonusToCall[2] = gen.ctrbc;
        bonusToCall[3] = gen.ctrbd;
        contadorLinhas = 0;
        // Each generator prize names a line and a symbol value. Lines beyond the active layout are
        // not shown.
        for (int i = 0; i < gen.premios.Count; i++) {
            if (gen.premios[i].linha < gameLines) {
                ShowAnimSlotWin(plna, gen.premios[i].linha, gen.premios[i].valor);
                ShowLine(gen.premios[i].linha);
            }
        }
        // Captured before any jackpot is added, so a jackpot is paid only on a spin that already
        // won something.
        bool temPremio = premio > 0;
        // A jackpot hit stops auto play and plays the sound of the first raised flag, checked in
        // order 1 to 4 and mapped to indices 0 to 3.
        if (gen.saiuac1 || gen.saiuac2 || gen.saiuac3 || gen.saiuac4) {
            canTouch = false;
            jogaAuto = false;
            pnAuto.SetActive(jogaAuto && autoSkin.HaveSkin);
            playAcumulado(gen.saiuac1 ? 0 : gen.saiuac2 ? 1 : gen.saiuac3 ? 2 : 3);
            // Flags map to pools crosswise: saiuac1 pays acumMax (pool 2, balance 3), saiuac2 pays
            // acumMin (0, 1), saiuac3 pays acumMed (1, 2) and saiuac4 pays acumMax2 (3, 4). Paying
            // saiuac1 clears saiuac2 so acumMin is not paid on the same spin.
            if (gen.saiuac1 && temPremio && pagaAcumulado(acumMax, 2, 3, dbase.acum3ini)) {
                gen.saiuac2 = false;
                // Reloaded from the database, where pagaAcumulado has just reset the pool to its
                // initial value.
                acumMax = dbase.GetAcumulado(2);
            }
            if (gen.saiuac2 && temPremio && pagaAcumulado(acumMin, 0, 1, dbase.acum1ini)) {
                acumMin = dbase.GetAcumulado(0);
            }
            if (gen.saiuac3 && temPremio && pagaAcumulado(acumMed, 1, 2, dbase.acum2ini)) {
                acumMed = dbase.GetAcumulado(1);
            }
            if (gen.saiuac4 && temPremio && pagaAcumulado(acumMax2, 3, 4, dbase.acum4ini)) {
                acumMax2 = dbase.GetAcumulado(3);
            }
        }
        // With no bonus pending, the play is logged now and LockCheck may continue. Otherwise the
        // Exit handler of the last bonus does both.
        if (bonusToCall[0] == 0 && bonusToCall[1] == 0 && bonusToCall[2] == 0 && bonusToCall[3] == 0) {
            LogJogada.instance.setLastParms(premio, credito + premio, Skin.Manager.Instance.CurrentGame.ToString(), jogaAuto, BonusPagos);
            if (LockCheck.instance != null) {
                LockCheck.instance.waitBonus = false;
            }
        }
        // SetPremio only schedules collection. The prize reaches credito later, through Paga,
        // pagamentoClick, pagaPremio or joga.
        SetPremio();
        finalizaJogada();
    }

    // Paga o acumulado se o saldo efetivo cobre o valor e o volta ao valor inicial.
    private bool pagaAcumulado(double valorAcumulado, int indice, int efetivo, double inicial)
    {
        // The pool is converted to cents and truncated, so 12.345 becomes 1234. If the effective
        // balance for this pool is below that, nothing is paid and the caller leaves the pool
        // unchanged.
        int valor = (int)(valorAcumulado * 100);
        if (dbase.GetAcumefect(efetivo) < valor) return false;
        IncreasePremio(valor);
        // SetDbValues stores credito only. The prize just added is still pending and is persisted
        // through updatePremioProp.
        SetDbValues();
        dbase.SetAcumulado(indice, inicial);
        // The paid amount leaves the effective balance. resetDestrava then marks the lock as
        // pending and retries until the server confirms it.
        dbase.SetAcumefect(efetivo, dbase.GetAcumefect(efetivo) - valor);
        StartCoroutine(resetDestrava());
        return true;
    }

    public void ShowAnimSlotWin(int[,] valores, int linha, int valor)
    {
        for (int r = 0; r < 5; r++) {
            if (linha < 20 || linha > 24) {
                if (valores[linha, r] == valor) {
                    slots[r, slotLinhas[linha, r]].StartWinAnimation();
                }
            } else {
                for (int s = 0; s < 3; s++) {
                    slots[linha - 20, slotLinhas[linha, r]].StartWinAnimation();
                }
            }
        }
        CanDouble = true;
    }

    void mostraLinhas()
    {
        // Pushes the linhas flags to the lcut overlays of the active lines.
        for (int i = 0; i < gameLines; i++) {
            lcut[i].SetActive(linhas[i]);
        }
    }

    public void SetPremio()
    {
        // The prize only waits here. pgAgendado tells the pay and play paths to move premio into
        // credito before doing anything else.
        if (premio > 0) {
            pgAgendado = true;
        }
    }

    void paraAnimacaoSlots()
    {
        for (int r = 0; r < 5; r++) {
            for (int s = 0; s < 3; s++) {
                slots[r, s].StopWinAnimation();
            }
        }
    }

    Color corRGB(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    void OnGUI()
    {
        // start is 0 until the first Update has found the texts, so nothing is drawn before then.
        if (start == 0) return;
        if (variaveis.curScene == variaveis.mainScene) {
            updateGuiValues();
            txtPago.text = Idioma.Get("Paid") + ": " + pago.ToString();
            autoSpr.SetActive(jogaAuto);
            if (keyboard) {
                mostraLinhasTeclado();
            } else {
                mostraLinhasTela();
            }
        }
    }

    void updateGuiValues()
    {
        if (start == 0) return;
        // The displayed total bet is lineBet * apBet, for example 30 * 2 = 60.
        int aposta = lineBet * apBet;
        if (txtCredito) txtCredito.text = credito.ToString();
        if (txtAposta2) txtAposta2.text = apBet.ToString();
        if (txtAposta) txtAposta.text = aposta.ToString();
        if (txtPremio) txtPremio.text = premio.ToString();
        // Two decimals, with a comma forced as decimal mark: 1234.5 shows as "1234,50".
        if (txtAcum1) txtAcum1.text = acumMin.ToString("F2").Replace(".", ",");
        if (txtAcum2) txtAcum2.text = acumMed.ToString("F2").Replace(".", ",");
        if (txtAcum3) txtAcum3.text = acumMax.ToString("F2").Replace(".", ",");
        if (txtAcum4) txtAcum4.text = acumMax2.ToString("F2").Replace(".", ",");
        if (txtLinha) txtLinha.text = lineBet.ToString();
    }

    void mostraLinhasTeclado()
    {
        for (int i = 0; i < linhas.Length; i++) {
            lineObjects[i].SetActive(linhas[i]);
        }
    }

    void mostraLinhasTela()
    {
        for (int i = 0; i < linhas.Length; i++) {
            lineObjects[i].SetActive(linhas[i]);
        }
    }

    /// <summary>
    /// Clears the flags and overlays of every active line, so each spin or line change starts from
    /// a blank display.
    /// </summary>
    void ocultarLinhas()
    {
        for (int i = 0; i < gameLines; i++) {
            linhas[i] = false;
            lcut[i].SetActive(false);
        }
    }

    void changeToBet(int linhasAposta)
    {
        if (jogaAuto) return;
        if (CanDouble) {
            variaveis.curScene = variaveis.dobraScene;
            SceneManager.LoadScene("dobra", LoadSceneMode.Additive);
            CanDouble = false;
            return;
        }
        ocultarLinhas();
        lineBet = linhasAposta;
        for (int i = 0; i < linhasAposta; i++) {
            linhas[i] = true;
        }
        mostraLinhas();
        // The scene must contain an active object named "linha" with an AudioSource.
        GameObject.Find("linha").GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// gera sets the final symbols on the slots before the reel animations start. step grows by
    /// five on every spin.
    /// </summary>
    void setRollsAnimate()
    {
        GameObject.Find("sndSlot").GetComponent<AudioSource>().Play();
        CanDouble = false;
        gera();
        for (int i = 0; i < 5; i++) {
            rolos[i].StartAnimation();
            rolo[i] = true;
            step++;
        }
    }

    /// <summary>
    /// Reels stop at growing intervals of 0.07, 0.12, 0.17, 0.22 and 0.27 s, about 0.85 s in all,
    /// before evaluation. skip is checked once on entry, so a quick stop already under way makes
    /// this coroutine exit.
    /// </summary>
    IEnumerator finishStop()
    {
        float espera = 0.07f;
        if (skip) yield break;
        for (int i = 0; i < 5; i++) {
            rolos[i].StopAnimation();
            rolo[i] = false;
            // The spin is evaluated only after the fifth reel has stopped, when rolando() is
            // false.
            yield return new WaitForSeconds(espera);
            espera += 0.05f;
        }
        pago = 0;
        Verifica();
    }

    /// <summary>
    /// Quick stop: all reels halt together, and evaluation waits 0.5 s so the last frames settle.
    /// </summary>
    IEnumerator stopNow()
    {
        for (int i = 0; i < 5; i++) {
            rolos[i].StopAnimation();
            rolo[i] = false;
        }
        pago = 0;
        yield return new WaitForSeconds(0.5f);
        Verifica();
    }

    bool rolando()
    {
        for (int i = 0; i < 5; i++) {
            if (rolo[i]) return true;
        }
        return false;
    }

    /// <summary>
    /// Produces the result of one spin. Mathematics mode 1 selects Generate, anything else
    /// NewGenerate, and both receive bet, lines and credit.
    /// </summary>
    void gera()
    {
        BonusPagos = new int[]{-1, -1, -1, -1, -1, -1, -1, -1, -1, -1};
        lastActivity = 0;
        if (dbase.GetMatematicaSlot() == 1) {
            gen.Generate(apBet, lineBet, credito);
        } else {
            gen.NewGenerate(apBet, lineBet, credito);
        }
        // A forced bonus can happen again only after the server value has gone back to 0 and then
        // risen again.
        if (bonusForcado && dbase.GetDestrava2() == 0) {
            bonusForcado = false;
        }
        // A positive destrava2 asks the generator to force a bonus. Only if it succeeds is the
        // flag set and TravaBonus rearmed.
        if (dbase.GetDestrava2() > 0 && !bonusForcado && gen.ForcarBonus(dbase.GetDestrava2())) {
            bonusForcado = true;
            TravaBonus.Rearmar(dbase, dispositivo);
        }
        if (Lotto != null) Lotto.IncSeq();
        WatchDog.Instance.LimitValues(gen.slotVal);
        // WatchDog limits the values first. Array.Copy then copies the 2D generator array flat in
        // row-major order, so both arrays must share rank and [reel, row] layout.
        Array.Copy(gen.slotVal, 0, slotTileValues, 0, gen.slotVal.Length);
        // The score grows by bet times ajuste, for example 2 * 30 * 0.0001 = 0.006 per spin.
        score += apBet * lineBet * ajuste;
        dbase.SetScore(score);
        for (int i = 0; i < 5; i++) {
            SetSlot(i, slotTileValues[i, 0], slotTileValues[i, 1], slotTileValues[i, 2]);
        }
        // The log record takes ten jackpot slots: the four pools in storage order, then zeros.
        double[] acumulados = new double[]{acumMin, acumMed, acumMax, acumMax2, 0d, 0d, 0d, 0d, 0d, 0d};
        LogJogada.instance.setSlot(slotTileValues, acumulados, dispositivo, apBet, lineBet, credito);
        // Only from here may joga or the reel keys stop the reels early.
        podeFrear = true;
    }

    void finalizaJogada()
    {
        // Only losses feed the jackpots: a bet of 60 with a prize of 20 calls SetAcumulado(40),
        // and a prize at or above the bet adds nothing. Clearing jogando lets auto play and the
        // buttons go on.
        int aposta = lineBet * apBet;
        if (aposta > premio) {
            SetAcumulado(aposta - premio);
        }
        jogando = false;
    }

    /// <summary>
    /// A country not listed leaves ci unchanged, and null at start. Formatting with a null culture
    /// falls back to the current culture.
    /// </summary>
    void SetCulture()
    {
		string country = PlayerPrefs.GetString("Country", string.Empty);
        if (country == "Brazil") {
            this.ci = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        if (country == "Portugal") {
            this.ci = CultureInfo.CreateSpecificCulture("pt-PT");
        }
        if (country == "Spain") {
            this.ci = CultureInfo.CreateSpecificCulture("es-ES");
        }
        if (country == "France") {
            this.ci = CultureInfo.CreateSpecificCulture("fr-FR");
        }
        if (country == "England") {
            this.ci = CultureInfo.CreateSpecificCulture("en-GB");
        }

        if (country == "Germany") {
            this.ci = CultureInfo.CreateSpecificCulture("de-DE");
        }
    }

    /// <summary>
    /// Culture and scale depend on cfgMoeda. Codes 188 (es-PY) and 47 (es-CL) multiply the amount
    /// by 10. Every other code divides it by 100, so 1500 formats as 15.00 in pt-BR, or en-US for
    /// code 69.
    /// </summary>
    public string valorFormatado(int total)
    {
        // RULE: Cada país tem sua formatação de moeda.
        // Esta função centraliza toda formatação da variável credito. Se precisar mudar o formatador do usuário, use ela.
        if (Configs.Instance.cfgMoeda == 188)
        {
            this.ci = CultureInfo.CreateSpecificCulture("es-PY");
        }
        else if (Configs.Instance.cfgMoeda == 47)
        {
            this.ci = CultureInfo.CreateSpecificCulture("es-CL");
        }
        else if (Configs.Instance.cfgMoeda == 69) 
        {
            this.ci = CultureInfo.CreateSpecificCulture("en-US");
        } 
        else 
        {
            this.ci = CultureInfo.CreateSpecificCulture("pt-BR");
        }

        if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47) {
            return ((double)total * 10).ToString("C", ci);
        }
        return ((double)total / 100).ToString("C", ci);
    }

    private string dinheiroFormatado()
    {
        // Passes the raw database credit, not the game credit divided by CurrentGameCoin.
        return this.valorFormatado(dbase.GetCredito());
    }

    // Buttons
    void menuClik()
    {
        StartCoroutine(menu());
    }

    /// <summary>
    /// The prize is paid in parallel. The one-second wait covers pagaPremio's 0.5 s delay before
    /// the menu loads, which is skipped in single-game mode.
    /// </summary>
    IEnumerator menu()
    {
        StartCoroutine(pagaPremio());
        yield return new WaitForSeconds(1f);
        if(!SingleGameCfg.isSingleGame) SceneUtils.LoadGameMenu(false);
    }

    /// <summary>
    /// While a bonus is pending the prize stays put, and only the LockCheck display refreshes.
    /// Otherwise, after 0.5 s, the prize moves into credit, is counted as paid in database units
    /// (times CurrentGameCoin) and premio is zeroed.
    /// </summary>
    IEnumerator pagaPremio()
    {
        if (!TemBonus) {
            yield return new WaitForSeconds(0.5f);
            CanDouble = false;
            pgAgendado = false;
            if (premio > 0)
            {
                pago = premio;
            }
            credito += premio;
            dbase.SetCredito(credito, variaveis.CurrentGameCoin);
            dbase.IncreasePremiado(premio*variaveis.CurrentGameCoin);
            ResetPremio();
        }
        if (LockCheck.instance != null) {
            LockCheck.instance.updatePGS();
        }
    }

    public int cliques = 0;

    public void showPass()
    {
        // Every third call shows an empty password field and restarts the count.
        cliquesSenha += 1;
        if (cliquesSenha > 2)
        {
            pgPass.text = string.Empty;
            pgPass.gameObject.SetActive(true);
            cliquesSenha = 0;
        }
    }

    public void pagamentoManual()
    {
        // Compared against the password stored in PlayerPrefs, and only while the payment screen
        // is open. A match records "senha" as the payout origin and runs the second Paga step.
        if (sPgt && pgPass.text == PlayerPrefs.GetString("pgtPass", "1234"))
        {
            GlobalDatabase.MarcaOrigemSaida("senha");
            pgPass.gameObject.SetActive(false);
            cliquesSenha = 0;
            Paga();
        }
    }

    void apmClick()
    {
        cliques = 0;
        StartCoroutine(apostaMaxima());
    }

    /// <summary>
    /// Maximum bet: confAposta per line on every line. A 0.25 s pause lets the lines show before
    /// the spin. Nothing happens during auto play, while doubling or while a spin runs.
    /// </summary>
    IEnumerator apostaMaxima()
    {
        lastActivity = 0;
        if (!jogaAuto && variaveis.curScene == variaveis.mainScene && !CanDouble && !jogando) {
            apBet = confAposta;
            changeToBet(gameLines);
            yield return new WaitForSeconds(0.25f);
            joga();
        }
    }

    private bool enviandoCobranca = false;
    void pagamentoClick()
    {
        // Clicks during play, auto play, a pending charge or a started payout do not count.
        if (jogaAuto || jogando || enviandoCobranca || pagamentoIniciado){
            cliques = 0;
            return;
        }
        else if (pgAgendado)
        {
            CanDouble = false;
            pgAgendado = false;
            if (premio > 0)
            {
                pago = premio;
            }
            credito += premio;
            dbase.SetCredito(credito, variaveis.CurrentGameCoin);
            dbase.IncreasePremiado(premio*variaveis.CurrentGameCoin);
            ResetPremio();
            cliques = 0;
            return;
        } else {
            cliques += 1;
        }
		// Three consecutive clicks with credit and no open screen start a payout. Most other
		// buttons reset cliques, which breaks the sequence.
		if(cliques >= 3 && !sPgt && credito > 0){
            enviandoCobranca = true;
            pagamentoIniciado = true;
			Paga();
		}
    }

    private bool cobrancaDescreditada = false;

    /// <summary>
    /// Closes the payment screen and re-enables pagamentoClick. No charge is sent to the server.
    /// </summary>
    void cancelarPagamento()
    {
        cliques = 0;
        sPgt = false;
        pgtScreen.SetActive(sPgt);
        pagamentoIniciado = false;
    }

public bool podeFrear = false;

    void jAutoClick()
    {
        cliques = 0;
        if (variaveis.curScene == variaveis.mainScene && !sPgt) {
            StartCoroutine(jAutoRelease());
        }
    }

    /// <summary>
    /// Auto-play loop: spin, wait 1.5 s, repeat. A normal spin (0.3 s plus about 0.85 s of stops)
    /// has finished by the next check. The loop ends when auto is off or a check finds jogando
    /// true.
    /// </summary>
    IEnumerator emAbertoReverse(){
        while (!jogando && jogaAuto) {
            joga();
            yield return new WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// Three outcomes. A scheduled prize is collected. A first call with credit opens the payment
    /// screen and sends charge type 0. A call while the screen is open cashes out all credit and
    /// sends type 1.
    /// </summary>
    public void Paga()
    {
        if (jogaAuto || jogando) return;
        if (pgAgendado)
        {
            CanDouble = false;
            pgAgendado = false;
            if (premio > 0)
            {
                pago = premio;
            }
            credito += premio;
            dbase.SetCredito(credito, variaveis.CurrentGameCoin);
            dbase.IncreasePremiado(premio*variaveis.CurrentGameCoin);
            ResetPremio();
            return;
        }
        lastActivity = 0;
        if (this.sPgt == false && credito > 0 && !jogando && !jogaAuto && !pgAgendado)
		{
			ocultarLinhas();
			paraAnimacaoSlots();
            DateTime currentData = DateTime.Now;
            string dataHora = currentData.ToString("d", ci) + " - " + currentData.ToString("t", ci);
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan tspan = DateTime.UtcNow - epoch;
            // Unix seconds, shown on the screen as the validation number.
            double txSeconds = tspan.TotalSeconds;
            
            this.sPgt = true;
            this.pgtScreen.SetActive(this.sPgt);

            // Looked up on each payout because the texts can only be found by name after pgtScreen
            // has been activated above.
            pgtDinheiro = UnityEngine.GameObject.Find("pgt_Dinheiro").GetComponent<Text>();
            pgtCredito = UnityEngine.GameObject.Find("pgt_Credito").GetComponent<Text>();
            pgtValida = UnityEngine.GameObject.Find("pgt_Valida").GetComponent<Text>();

            pgtCredito.text = Idioma.Get("Credits") + ": " + credito.ToString();
            pgtDinheiro.text = dinheiroFormatado();
            pgtValida.text = Idioma.Get("Validation") + ": " + txSeconds.ToString();
            this.pgPass.gameObject.SetActive(false);
            pgtDisp.text = Idioma.Get("Device") + ": " + dispositivo;
            cliquesSenha = 0;
            StartCoroutine(sendCobrar(0));
		}
		else if(this.sPgt == true && credito > 0 && !jogando && !jogaAuto && !pgAgendado)
		{
            // The amount paid is kept in PlayerPrefs before the database cash-out zeroes the
            // credit.
            PlayerPrefs.SetInt("lastPay", credito);
            PlayerPrefs.Save();
            dbase.CashOut();
            credito = 0;
			SetDbValues();
			GetDbValues();
            cliques = 0;
			this.sPgt = false;
			this.pgtScreen.SetActive(this.sPgt);
			pagamentoIniciado = false;
			StartCoroutine(sendCobrar(1));
		}
    }

    void Update()
    {
        // First-frame setup runs here, after every Start, so the scene objects that skSlot
        // adjusted are in place when getRollsInfo looks them up.
        if (start == 0)
        {
            randSlot();
            getRollsInfo();
            start = 1;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        // ic is shown while there is less than one credit.
        ic.SetActive(credito < 1);
        if(start==1) dobra.SetActive(CanDouble);
        teclado();
    }
	
    /// <summary>
    /// Attract mode: lights one line per second and shows the paytable after the last one, then
    /// starts over.
    /// </summary>
    void linhaDemo()
	{
		if(variaveis.curScene == variaveis.mainScene){
            if(lineTest == gameLines){
				lineTest = 0;
				ShowTabela();
			}else{
				TestaLinha(lineTest);
				lineTest++;
			}
		}
    }

	/// <summary>
	/// Enters demo mode when neither credit nor a bonus prize is left. The demoMode check stops
	/// InvokeRepeating from being stacked every 10 seconds.
	/// </summary>
	void monitCred()
	{
        if(demoMode == false && ((credito + gen.nBonus) < 1)){
			callEmAberto();
		}
	}

    /// <summary>
    /// Resets counter 1 once it reaches 10000.
    /// </summary>
    void reduzTempTabela()
    {
        if(dbase.GetIncSlot(1)>=10000) dbase.SetIncSlot(1,0);
    }

	/// <summary>
	/// Demo mode starts only in the main scene with nothing pending and no spin running. poeCredito
	/// cancels it.
	/// </summary>
	void callEmAberto()
	{
		if(variaveis.curScene == variaveis.mainScene && ((credito + gen.nBonus) < 1) && pgAgendado == false && !jogando){
			demoMode = true;
			InvokeRepeating("linhaDemo",1f,1f);
		}
	}

	/// <summary>
	/// Clears every active line and lights only line a.
	/// </summary>
	public void TestaLinha(int a){
		for(int i=0; i<gameLines;i++){
			linhas[i] = false;
			lcut[i].SetActive(false);
		}
		linhas[a] = true;
		lcut[a].SetActive(true);
	}

    /// <summary>
    /// Any pending bonus marks TemBonus and stops auto play. After 0.5 s the next bonus opens,
    /// unless one is already showing.
    /// </summary>
    public IEnumerator checkBonus()
    {
        if (bonusToCall[0] > 0 || bonusToCall[1] > 0 || bonusToCall[2] > 0 || bonusToCall[3] > 0)
        {
            TemBonus = true;
            jogaAuto = false;
            pnAuto.SetActive(jogaAuto && autoSkin.HaveSkin);
            yield return new WaitForSeconds(0.5f);
            if (!bonusShow) CallBonus();
        } else {
            TemBonus = false;
        }
    }

    /// <summary>
    /// Bonus order is fixed: morango, then caldeirão, roleta and dados. Each Exit handler clears
    /// its count and runs checkBonus again, which chains to the next one.
    /// </summary>
    public void CallBonus()
    {
        bonusShow = true;
        bool chamou = false;
        if (bonusToCall[0] > 0) {
            ShowMorango();
            chamou = true;
        } else if (bonusToCall[1] > 0) {
            bonusShow = true;
            StartCoroutine(ShowCaldeirao());
            chamou = true;
        } else if (bonusToCall[2] > 0) {
            ShowRoleta();
            chamou = true;
        } else if (bonusToCall[3] > 0) {
            ShowDados();
            chamou = true;
        }
        // Ends up false only when no count was positive.
        bonusShow = chamou;
    }

    private bool liberaJogada()
    {
        // Returns true only when idle in the main scene with no bonus and no prize. As a side
        // effect, doubling and the payment schedule are cleared.
        if (variaveis.curScene != variaveis.mainScene || jogando || jogaAuto || bonusShow || premio != 0) {
            return false;
        }
        CanDouble = false;
        pgAgendado = false;
        return true;
    }
	
	public int pago;
    public int credito;
    public float score;
    public Transform rollsParent;
    public bool jogando;
    public bool jogaAuto;
    public GameObject pnAuto;
    public bool canStop;
    public bool skip;
    public int step;
	/// <summary>
	/// Fetches the full configuration once. With no response and lastSync (seconds since the last
	/// good realtime reply) at 40 or more, the block screen loads.
	/// </summary>
	private IEnumerator getGlobalParams(){
        string url = Configs.Instance.Server.Address + "verificar_parametros_novo.php?idprod="+dispositivo;
		HTTPRequest request = new HTTPRequest(new Uri(url));
        yield return request.Send();

		if (request.Response == null) {
            if (lastSync >= 40) {
                SceneManager.LoadScene("Bloqueado");
            }
            Debug.Log("WWW Error: " + url);
		} else if(!request.Response.DataAsText.Trim().StartsWith("{")){
			Debug.LogError ("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + request.Response.DataAsText.Trim() + "\nde: "+ url);
		}else{
            JSON resposeObj = JSON.ParseString(request.Response.DataAsText.Trim());
            
            // These parses are outside any try, so a missing or malformed field ends the coroutine
            // here. Only the two blocks below catch exceptions.
            int respVers = int.Parse(resposeObj.GetString("lastversion"));
            bool versaoNova = respVers > lastversion;
            // Read before marcarAcumuladoTratado, so the first confirmed response on this device
            // and club takes the server pools outright.
            bool jaTratadoNaSessao = acumuladoJaTratadoNaSessao();

            acumMin  = resolverAcumulado(acumMin,  double.Parse(resposeObj.GetString("acum1med"), CultureInfo.InvariantCulture), snapAcumMin,  versaoNova, jaTratadoNaSessao);
            acumMed  = resolverAcumulado(acumMed,  double.Parse(resposeObj.GetString("acum2med"), CultureInfo.InvariantCulture), snapAcumMed,  versaoNova, jaTratadoNaSessao);
            acumMax  = resolverAcumulado(acumMax,  double.Parse(resposeObj.GetString("acum3med"), CultureInfo.InvariantCulture), snapAcumMax,  versaoNova, jaTratadoNaSessao);
            acumMax2 = resolverAcumulado(acumMax2, double.Parse(resposeObj.GetString("acum4med"), CultureInfo.InvariantCulture), snapAcumMax2, versaoNova, jaTratadoNaSessao);
            acumBingo = double.Parse(resposeObj.GetString("acum6med"), CultureInfo.InvariantCulture);

            // The resolved pools are saved and the session is then marked confirmed, so
            // SetAcumulado and GetDbValues start using them.
            dbase.SetAcumulado(0, acumMin);
            dbase.SetAcumulado(1, acumMed);
            dbase.SetAcumulado(2, acumMax);
            dbase.SetAcumulado(3, acumMax2);
            // The bingo pool is stored scaled by 100. The four slot pools are stored unscaled.
            dbase.SetAcumulado(5, acumBingo * 100);
            marcarAcumuladoTratado();

            try{
                // valores invalidos do servidor nao devem interromper o metodo
                dbase.SetAcum6Ini(double.Parse(resposeObj.GetString("acum6min"), CultureInfo.InvariantCulture) * 100);
                dbase.setAcum6Max(double.Parse(resposeObj.GetString("acum6max"), CultureInfo.InvariantCulture) * 100);
            }catch(Exception ex){ UnityEngine.Debug.LogWarning("acum6 min/max invalido do servidor: " + ex.Message); }

            try{
                dbase.SetAcum1Ini(double.Parse(resposeObj.GetString("acum1min"), CultureInfo.InvariantCulture));
                dbase.SetAcum2Ini(double.Parse(resposeObj.GetString("acum2min"), CultureInfo.InvariantCulture));
                dbase.SetAcum3Ini(double.Parse(resposeObj.GetString("acum3min"), CultureInfo.InvariantCulture));
                dbase.SetAcum4Ini(double.Parse(resposeObj.GetString("acum4min"), CultureInfo.InvariantCulture));

                dbase.SetAcum1Max(double.Parse(resposeObj.GetString("acum1max"), CultureInfo.InvariantCulture));
                dbase.SetAcum2Max(double.Parse(resposeObj.GetString("acum2max"), CultureInfo.InvariantCulture));
                dbase.SetAcum3Max(double.Parse(resposeObj.GetString("acum3max"), CultureInfo.InvariantCulture));
                dbase.SetAcum4Max(double.Parse(resposeObj.GetString("acum4max"), CultureInfo.InvariantCulture));

                dbase.SetAcumulado(4, double.Parse(resposeObj.GetString("acum5max"), CultureInfo.InvariantCulture));
                dbase.SetAcuPor(double.Parse(resposeObj.GetString("porcent_acumu"), CultureInfo.InvariantCulture));
            }catch(Exception ex){ UnityEngine.Debug.LogWarning("config de acumulado invalida do servidor: " + ex.Message); }
            
            // Any version difference, not only a newer one, reapplies the extra jackpot limits,
            // game mode and difficulty, and stores the new version.
            if (respVers != lastversion)
            {
                // These PlayerPrefs values are integers of the server figure times 100, truncated.
                PlayerPrefs.SetInt("GrandHM", (int)(double.Parse(resposeObj.GetString("acum10med"), CultureInfo.InvariantCulture) * 100));
                PlayerPrefs.SetInt("MajorHM", (int)(double.Parse(resposeObj.GetString("acum9med"), CultureInfo.InvariantCulture) * 100));
                PlayerPrefs.SetInt("MinorHM", (int)(double.Parse(resposeObj.GetString("acum8med"), CultureInfo.InvariantCulture) * 100));
                PlayerPrefs.SetInt("MiniHM", (int)(double.Parse(resposeObj.GetString("acum7med"), CultureInfo.InvariantCulture) * 100));

                Debug.LogError("Site Alterou parametro: ");
                Debug.LogError("Anterior: " + lastversion + " atual: " + respVers);

                PlayerPrefs.SetInt("GrandHMMin", (int)(double.Parse(resposeObj.GetString("acum10min"), CultureInfo.InvariantCulture) * 100));
                PlayerPrefs.SetInt("MajorHMMin", (int)(double.Parse(resposeObj.GetString("acum9min"), CultureInfo.InvariantCulture) * 100));
                PlayerPrefs.SetInt("MinorHMMin", (int)(double.Parse(resposeObj.GetString("acum8min"), CultureInfo.InvariantCulture) * 100));
                PlayerPrefs.SetInt("MiniHMMin", (int)(double.Parse(resposeObj.GetString("acum7min"), CultureInfo.InvariantCulture) * 100));

                PlayerPrefs.SetInt("GrandHMMax", (int)(double.Parse(resposeObj.GetString("acum10max"), CultureInfo.InvariantCulture) * 100));
                PlayerPrefs.SetInt("MajorHMMax", (int)(double.Parse(resposeObj.GetString("acum9max"), CultureInfo.InvariantCulture) * 100));
                PlayerPrefs.SetInt("MinorHMMax", (int)(double.Parse(resposeObj.GetString("acum8max"), CultureInfo.InvariantCulture) * 100));
                PlayerPrefs.SetInt("MiniHMMax", (int)(double.Parse(resposeObj.GetString("acum7max"), CultureInfo.InvariantCulture) * 100));
                
                dbase.SetCentavosBingo(int.Parse(resposeObj.GetString("centavosbingo")));
                dbase.SetMatematicaSlot(int.Parse(resposeObj.GetString("matematica_slot")));
                dbase.SetModoSlot(int.Parse(resposeObj.GetString("modo_slot")));
                dbase.SetDificul(int.Parse(resposeObj.GetString("dificuldade")));
                Rtp.AplicarParametro(resposeObj);
                lastversion = respVers;
                PlayerPrefs.SetInt("lastversion", lastversion);
            }
            
            bool zerarLeituraVirtualServ = int.Parse(resposeObj.GetString("zerarleituravirtual")) == 1;
            bool zerarLeituraParcialServ = int.Parse(resposeObj.GetString("zerarleituraparcial")) == 1;
            
            // The server can order the virtual counters or the partial meters to be zeroed.
            if (zerarLeituraVirtualServ) {
                GlobalDatabase.Instance.ClearVirtual(dbase);
                Debug.LogError("Recebeu zerar virtual do site");
            }
            if (zerarLeituraParcialServ) {
                GlobalDatabase.Instance.ZeraParcial();
                Debug.LogError("Recebeu zerar parcial do site");
            }
            
            dbase.SetCreditosPorTeclado(int.Parse(resposeObj.GetString("creditoteclado")) == 1);

            Configs.AplicarPermissaoCobrar(resposeObj);
            Configs.Instance.showCobrar = int.Parse(resposeObj.GetString("creditoteclado")) == 1;
            print("Botao cobrar: " + Configs.Instance.showCobrar); foreach(GameObject b in noPayButtonMode) { b.SetActive(Configs.Instance.showCobrar); }
            // While a lock is pending (-1), the server destrava values are not applied, so
            // resetDestrava's state is kept.
            if ( dbase.GetDestrava() != -1 ) {
                dbase.SetDestrava(int.Parse(resposeObj.GetString("destrava")));
                if ( dbase.GetDestrava2() != -1 ) dbase.SetDestrava2(Database.SafeInt(resposeObj.GetString("destrava2")));
            }
            int oldMaxCredit = LockCheck.instance.maxCredit;
            int newMaxCredit = oldMaxCredit;
            // The automatic-payout limit changes only when the field parses and differs, and then
            // the lock is checked again.
            if(int.TryParse(resposeObj.GetString("pagamento_automatico"), out newMaxCredit)){
                if ( LockCheck.instance.maxCredit != newMaxCredit ) {
                    LockCheck.instance.maxCredit = newMaxCredit;
                    LockCheck.instance.checkLock();
                }
            }
            JSON jsonDadosRoleta = resposeObj.GetJSON("dadosroleta");
            GlobalDatabase.Instance.RoletaMulti = false;
            if (jsonDadosRoleta.GetString("roleta_multi") == "1") {
                GlobalDatabase.Instance.RoletaMulti = true;
            }

            if(PixManager.instance != null) PixManager.instance.setPixState(int.Parse(resposeObj.GetString("pix_habilitado"))==1);

            SystemConfig.Instance.pixChecked = true;
            // Shows the Pix button once the server has confirmed the Pix state.
            pixButton?.SetActive(SystemConfig.Instance.pixEnabled);

            carregarConfigNoteiro(resposeObj);
		}
    }

    /// <summary>
    /// Creates a NoteiroManager that persists across scenes if none exists, points its credit
    /// callback here, and applies the server's "noteiro" config or a local mode. Errors are logged,
    /// not thrown.
    /// </summary>
    private void carregarConfigNoteiro(JSON resposeObj)
    {
        try {
            if (NoteiroManager.instance == null)
            {
                GameObject go = new GameObject("NoteiroManager");
                DontDestroyOnLoad(go);
                go.AddComponent<NoteiroManager>();
            }

            NoteiroManager.Creditar = creditarNoteiro;

            if (resposeObj != null && resposeObj.ContainsKey("noteiro"))
            {
                NoteiroManager.instance.AplicarConfig(resposeObj.GetJSON("noteiro"));
            }
            else
            {
                NoteiroManager.instance.AplicarModoLocal();
            }
        } catch (Exception e) {
            Debug.LogError("Noteiro: config ignorada - " + e.Message);
        }
    }

    /// <summary>
    /// Rejects counts of zero or less. Otherwise the amount is added with source 1, as in
    /// FixEntrada, and the display values are reloaded. A database error returns false.
    /// </summary>
    private bool creditarNoteiro(int count)
    {
        try {
            if (count <= 0) return false;
            dbase.InsertCreditsFromExternal(count, 1);
            GetDbValues();
            return true;
        } catch (Exception e) {
            Debug.LogError("Noteiro: falha ao creditar - " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Older '#'-separated response read by position. [0] is the version, [1] the difficulty, and
    /// groups of initial, current and maximum values follow per pool. For example [3], [4] and [5]
    /// hold acumMin's initial, current and maximum.
    /// </summary>
    private IEnumerator getParametrosAntigos()
    {
        string url = Configs.Instance.Server.Address + "verificar_parametros.php?idprod=" + dispositivo;
        HTTPRequest request = new HTTPRequest(new Uri(url));
        yield return request.Send();

        if (request.Response == null) {
            Debug.Log("WWW Error: " + url);
            yield break;
        }
        string[] res = request.Response.DataAsText.Trim().Split('#');
        int respVers = int.Parse(res[0]);
        // Pool values are taken only from a newer version. The limits and settings below are
        // applied on every response.
        if (respVers > lastversion) {
            acumMin = double.Parse(res[4], CultureInfo.InvariantCulture);
            acumMed = double.Parse(res[7], CultureInfo.InvariantCulture);
            acumMax = double.Parse(res[10], CultureInfo.InvariantCulture);
            acumMax2 = double.Parse(res[15], CultureInfo.InvariantCulture);
            dbase.SetAcumulado(0, acumMin);
            dbase.SetAcumulado(1, acumMed);
            dbase.SetAcumulado(2, acumMax);
            dbase.SetAcumulado(3, acumMax2);
            marcarAcumuladoTratado();
            if (txtAcum1) txtAcum1.text = acumMin.ToString("F2").Replace(".", ",");
            if (txtAcum2) txtAcum2.text = acumMed.ToString("F2").Replace(".", ",");
            if (txtAcum3) txtAcum3.text = acumMax.ToString("F2").Replace(".", ",");
            if (txtAcum4) txtAcum4.text = acumMax2.ToString("F2").Replace(".", ",");
        }
        dbase.SetAcum1Ini(double.Parse(res[3], CultureInfo.InvariantCulture));
        dbase.SetAcum2Ini(double.Parse(res[6], CultureInfo.InvariantCulture));
        dbase.SetAcum3Ini(double.Parse(res[9], CultureInfo.InvariantCulture));
        dbase.SetAcum4Ini(double.Parse(res[14], CultureInfo.InvariantCulture));
        dbase.SetAcum1Max(double.Parse(res[5], CultureInfo.InvariantCulture));
        dbase.SetAcum2Max(double.Parse(res[8], CultureInfo.InvariantCulture));
        dbase.SetAcum3Max(double.Parse(res[11], CultureInfo.InvariantCulture));
        dbase.SetAcum4Max(double.Parse(res[16], CultureInfo.InvariantCulture));
        dbase.SetAcumulado(4, double.Parse(res[19], CultureInfo.InvariantCulture));
        dbase.SetAcuPor(double.Parse(res[12], CultureInfo.InvariantCulture));
        bool mudouDificuldade = dbase.dificul() != int.Parse(res[1]);
        bool zerarVirtual = int.Parse(res[29]) == 1;
        // A difficulty change or the zero flag clears the virtual counters before the new
        // difficulty is stored.
        if (mudouDificuldade || zerarVirtual) {
            GlobalDatabase.Instance.ClearVirtual(dbase);
        }
        dbase.SetDificul(int.Parse(res[1]));
        dbase.SetCreditosPorTeclado(int.Parse(res[23]) == 1);
        Configs.Instance.showCobrar = int.Parse(res[23]) == 1;
        print("Botao cobrar: " + Configs.Instance.showCobrar);
        foreach (GameObject b in noPayButtonMode) { b.SetActive(Configs.Instance.showCobrar); }
        dbase.SetCentavosBingo(int.Parse(res[24]));
        dbase.SetMatematicaSlot(int.Parse(res[30]));
        dbase.SetModoSlot(int.Parse(res[31]));
        if (dbase.GetDestrava() != -1) {
            dbase.SetDestrava(int.Parse(res[13]));
        }
        lastversion = respVers;
        PlayerPrefs.SetInt("lastversion", lastversion);
    }

    /// <summary>
    /// Sets the lock to pending (-1) and retries every second until the server answers "OK", then
    /// stores 0. While it is -1, server destrava updates are ignored.
    /// </summary>
    IEnumerator resetDestrava()
    {
        if ( dbase.GetDestrava() != -1 ) {
            dbase.SetDestrava(-1);
        }
        string url = Configs.Instance.Server.Address + "travar_acumulado.php?idprod=" + dispositivo;
        while (true) {
            Debug.Log("Travando...");
            HTTPRequest request = new HTTPRequest(new Uri(url));
            yield return request.Send();
            if (request.Response == null) {
                Debug.Log("WWW Error: " + url);
            } else {
                if (request.Response.DataAsText.Trim().Equals("OK")) {
                    Debug.Log("Travado!");
                    dbase.SetDestrava(0);
                    yield break;
                }
                Debug.Log("Server Error: " + url);
            }
            yield return new WaitForSeconds(1f);
        }
    }

	/// <summary>
	/// eFix is the raw amount gathered by poeCredito. Credit grows by eFix / CurrentGameCoin,
	/// truncated (250 with a coin of 100 adds 2), while the database gets all 250.
	/// </summary>
	public void FixEntrada(){
		if(eFix > 0){
			int ce = (int)eFix / ( variaveis.CurrentGameCoin );
			credito += ce;
			dbase.InsertCreditsFromExternal((int)eFix,1);
			// New credit closes an open payment screen and resets the payout flow.
			if(sPgt){
                sPgt = false;
                pgtScreen.SetActive(sPgt);
                pagamentoIniciado = false;
            }
			// Above the automatic-payout limit, auto play stops and the payout screen waits until
			// the spin and any bonus end.
			if(LockCheck.instance != null && credito > LockCheck.instance.maxCredit){
				LockCheck.instance.waitBonus = true;
				if ( this.jogaAuto ) {
					this.jogaAuto = false;
                    pnAuto.SetActive(this.jogaAuto && this.autoSkin.HaveSkin);
				}
				StartCoroutine(waitForTravaPgt());
			}
			eFix = 0;
		}
	}
	
	IEnumerator waitForTravaPgt(){
		// Waits frame by frame so the payout screen never covers a spin or bonus in progress.
		while ( jogando || TemBonus ) {
			yield return new WaitForEndOfFrame();
		}
		if ( LockCheck.instance != null ) {
			LockCheck.instance.waitBonus = false;
			LockCheck.instance.showPgt();
            LockCheck.instance.updatePGS();
		}
	}

    /// <summary>
    /// The reels spin for 0.3 s before the staggered stop begins.
    /// </summary>
    public IEnumerator prepareStop()
    {
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(finishStop());
    }

    /// <summary>
    /// Logs the official and partial meters in pt-BR currency, in cents divided by 100. Float
    /// division by zero gives NaN or Infinity in the percentages rather than an exception.
    /// </summary>
    void printCalc()
    {
        NumberFormatInfo nfi = new CultureInfo("pt-BR", false).NumberFormat;
        float entradaOfi = GlobalDatabase.Instance.Entrada;
        float entradaPar = dbase.GetEntrada();
        float saidaOfi = GlobalDatabase.Instance.Saida;
        float saidaPar = dbase.GetSaida();
        float premiadoOfi = dbase.GetPremiado();
        float apostadoOfi = dbase.GetApostado();
        float premiadoPar = dbase.GetPremiado();
        float apostadoPar = dbase.GetApostado();
        float saldoOfi = entradaOfi - saidaOfi;
        float saldoPar = entradaPar - saidaPar;
        float saldoApostasOfi = apostadoOfi - premiadoOfi;
        float saldoApostasPar = apostadoPar - premiadoPar;
        float percentualOfi = saidaOfi / entradaOfi * 100f;
        float percentualPar = saidaPar / entradaPar * 100f;
        float rejogoOfi = premiadoOfi / apostadoOfi * 100f;
        float rejogoPar = premiadoPar / apostadoPar * 100f;

        Debug.Log("Entrada Oficial........: " + (entradaOfi / 100f).ToString("C", nfi));
        Debug.Log("Saida Oficial..........: " + (saidaOfi / 100f).ToString("C", nfi));
        Debug.Log("Saldo Oficial..........: " + (saldoOfi / 100f).ToString("C", nfi));
        Debug.Log("Percentual Oficial.....: " + Math.Round((double)percentualOfi, 2));
        Debug.Log("Apostado Oficial.......: " + (apostadoOfi / 100f).ToString("C", nfi));
        Debug.Log("Premiado Oficial.......: " + (premiadoOfi / 100f).ToString("C", nfi));
        Debug.Log("Saldo Apostas Oficial..: " + (saldoApostasOfi / 100f).ToString("C", nfi));
        Debug.Log("Rejogo Oficial.........: " + Math.Round((double)rejogoOfi, 2));
        Debug.Log("*******************************************");
        Debug.Log("Entrada Parcial........: " + (entradaPar / 100f).ToString("C", nfi));
        Debug.Log("Saida Parcial..........: " + (saidaPar / 100f).ToString("C", nfi));
        Debug.Log("Saldo Parcial..........: " + (saldoPar / 100f).ToString("C", nfi));
        Debug.Log("Percentual Parcial.....: " + Math.Round((double)percentualPar, 2));
        Debug.Log("Apostado Parcial.......: " + (apostadoPar / 100f).ToString("C", nfi));
        Debug.Log("Premiado Parcial.......: " + (premiadoPar / 100f).ToString("C", nfi));
        Debug.Log("Saldo Apostas Parcial..: " + (saldoApostasPar / 100f).ToString("C", nfi));
        Debug.Log("Rejogo Parcial.........: " + Math.Round((double)rejogoPar, 2));
    }

    /// <summary>
    /// Cashes out and clears the virtual counters through the global database.
    /// </summary>
    void zeraGeral()
    {
        GlobalDatabase.Instance.CashOut(0);
        GlobalDatabase.Instance.ClearVirtual(null);
    }

    /// <summary>
    /// Loads the "telabot" sprite variant for the given line count into the background, when both
    /// exist.
    /// </summary>
    private void buildItemCarrierMenu(GameObject instance, int index)
    {
        if (instance == null) return;
        Skin.GameConfig gameConfig = Skin.Manager.Instance.CurrentGameConfig;
        if (gameConfig == null) return;
        Sprite spr = gameConfig.CarregaVariante(index, "telabot");
        if (spr == null) return;
        SpriteRenderer rend = instance.GetComponent<SpriteRenderer>();
        if (rend != null) rend.sprite = spr;
    }

	/// <summary>
	/// filesPrefix must be numeric: "3" selects auto skin 2. The Halloween skin also swaps the
	/// background and moves the jackpot labels to fit 20 or 30 lines.
	/// </summary>
	void skSlot()
    {
        print(Skin.Manager.Instance.CurrentGameConfig.filesPrefix);
        this.autoSkin.setSkin(int.Parse(Skin.Manager.Instance.CurrentGameConfig.filesPrefix)-1);
        if (gameLines == 25) {
            GameObject.Find("TextAcum_4").SetActive(false);
        }
        if ( !Skin.Manager.EhHalloween(Skin.Manager.Instance.CurrentGame) ) return;
        switch (gameLines)
        {
            case 20:
                background25.SetActive(false);
                background20.SetActive(true);
                buildItemCarrierMenu(background20, 20);
                GameObject.Find("TextAcum_2").SetActive(false);
                GameObject.Find("TextAcum_3").SetActive(false);
                GameObject.Find("TextAcum_4").SetActive(false);
                GameObject.Find("TextAcum_1").transform.localPosition = new Vector3(183f, -239.7f, 0);
                break;
            case 30:
                background25.SetActive(false);
                background30.SetActive(true);
                buildItemCarrierMenu(background30, 30);
                GameObject.Find("TextAcum_1").transform.localPosition = new Vector3(-299.7f, -239.7f, 0);
                GameObject.Find("TextAcum_2").transform.localPosition = new Vector3(-129.4f, -239.7f, 0);
                GameObject.Find("TextAcum_3").transform.localPosition = new Vector3(40f, -239.7f, 0);
                GameObject.Find("lcut_24").transform.localPosition = new Vector3(1.863f, -1.937f, -0.1f);
                break;
        }
    }

    /// <summary>
    /// confAposta caps the bet per line, and is also the maximum used by apostaMaxima. ajuste
    /// scales bet into score in gera.
    /// </summary>
    public int confAposta = 40;
    public float ajuste = 0.0001f;
    
    /// <summary>
    /// Toggles auto play. If a spin is running, it waits 2.5 s before the loop starts, so the new
    /// loop does not stop at once on a true jogando.
    /// </summary>
    IEnumerator jAutoRelease()
    {
        lastActivity = 0;
        if (variaveis.curScene == variaveis.mainScene && !CanDouble) {
            jogaAuto = !jogaAuto;
            if (jogando)
            {
                yield return new WaitForSeconds(2.5f);
            }
            StartCoroutine(emAbertoReverse());
            pnAuto.SetActive(jogaAuto && autoSkin.HaveSkin);
        }
    }

    /// <summary>
    /// Order matters: an open payment screen is handled first, then a scheduled prize, then a spin
    /// or an early stop.
    /// </summary>
    private void joga()
    {
        lastActivity = 0;
        cliques = 0;
        if(sPgt){
            Paga();
            return;
        } else if (pgAgendado) {
            StartCoroutine(pagaPremio());
            return;
        }
        if (!jogando && !rolando() && !TemBonus) {
            if (ServerCreditManager.Instance != null && ServerCreditManager.Instance.IsBlocked()) {
                return;
            }
            int spent = this.apBet * this.lineBet;
            // Under auto play, an unaffordable bet first drops apBet one step at a time, then
            // lines go gameLines, 15, 9, 5, 1, retrying each time. Example: credit 20, apBet 1, 30
            // lines: 15 lines cost 15, so that spin runs.
            if (spent > this.credito) {
                if (this.credito > 0 && this.apBet > 1 && this.jogaAuto) {
                    this.apBet--;
                    this.joga();
                } else if (this.credito > 0 && this.apBet == 1 && this.lineBet > 1 && this.jogaAuto) {
                    if (this.lineBet == this.gameLines) {
                        this.lineBet = 15;
                    } else {
                        int lb = this.lineBet;
                        if (lb != 15) {
                            if (lb != 9) {
                                if (lb == 5) {
                                    this.lineBet = 1;
                                }
                            } else {
                                this.lineBet = 5;
                            }
                        } else {
                            this.lineBet = 9;
                        }
                    }
                    this.joga();
                } else {
                    this.jogaAuto = false;
                    this.pnAuto.SetActive(this.jogaAuto && this.autoSkin.HaveSkin);
                }
            } else {
                if ( LockCheck.instance != null ) {
                    LockCheck.instance.waitBonus = true;
                }
                this.pago = 0;
                // The bet is debited and saved before the reels turn. Apostado counts in database
                // units, and each of the four effective jackpot balances gains spent * acupor /
                // 100: 60 at 5 % adds 3 to each.
                this.credito -= spent;
                this.podeFrear = false;
                this.jogando = true;
                paraAnimacaoSlots();
                ocultarLinhas();
                setRollsAnimate();
                SetDbValues();
                this.dbase.IncreaseApostado(spent * variaveis.CurrentGameCoin);
                dbase.SetAcumefect(1, dbase.GetAcumefect(1) + (spent * (dbase.acupor / 100d)));
                dbase.SetAcumefect(2, dbase.GetAcumefect(2) + (spent * (dbase.acupor / 100d)));
                dbase.SetAcumefect(3, dbase.GetAcumefect(3) + (spent * (dbase.acupor / 100d)));
                dbase.SetAcumefect(4, dbase.GetAcumefect(4) + (spent * (dbase.acupor / 100d)));
                this.skip = false;

                StartCoroutine(prepareStop());
            }
        } else if (jogando && rolando() && podeFrear) {
            skip = true;
            StartCoroutine(stopNow());
        }
    }

    /// <summary>
    /// Every change goes through updatePremioProp, so a pending prize is written to PlayerPrefs and
    /// PrefsDisco and survives a restart.
    /// </summary>
    private int premio = 0;

    public void SetPremio(int val) {
        premio = val;
        updatePremioProp();
    }

    public int GetPremio() {
        return premio;
    }

    public void IncreasePremio(int val) {
        premio += val;
        updatePremioProp();
    }

    public void ResetPremio() {
        premio = 0;
        updatePremioProp();
    }

    private void updatePremioProp() {
        PlayerPrefs.SetInt("premio", premio);
        PrefsDisco.SalvarPremioPendente();
        PlayerPrefs.Save();
    }

/// <summary>
/// Credit entries are debounced. Each one adds to eFix and resets the counter to 33, and only when
/// preFix counts down to zero is the total credited. Two quick entries of 100 become one FixEntrada
/// of 200.
/// </summary>
public void poeCredito(int v){
		lastActivity = 0;
		CancelInvoke("linhaDemo");
		ocultarLinhas();
		demoMode = false;
		eFix += v;
		if(waiter <= 0){
			waiter = 33;
			StartCoroutine(preFix());
		}else{
			waiter = 33;
		}
	}
	
	/// <summary>
	/// Counts down one step per short wait, which is about one frame each, and calls FixEntrada
	/// once the counter goes below 1.
	/// </summary>
	public IEnumerator preFix(){
		if(waiter < 1){
			if(eFix > 0){
				FixEntrada();
			}
			waiter = 0;
		}else{
			yield return new WaitForSeconds(0.001f);
            waiter--;
			callPrefix();
		}
	}
	
	public void callPrefix(){
		StartCoroutine(preFix());
	}

    public static int sleepTimeout;

    public GameObject background20;
    public GameObject background25;
    public GameObject background30;

    /// <summary>
    /// Static values pass bonus, credit and prize to the caldeirão scene.
    /// </summary>
    public void SetCaldPremio(int premio) {
        variaveis.caldPremio = premio;
    }

    public void SetCaldBonus(int premio) {
        variaveis.caldBonus = premio;
    }

    public void SetCaldCredito(int premio) {
        variaveis.caldCredito = premio;
    }

    public void ExitTabela() {
        SceneManager.UnloadSceneAsync("tabela");
    }

    /// <summary>
    /// Clears the roulette count and schedules the prize. The next bonus check is restarted. Only
    /// the first full exit releases LockCheck; each exit writes a log record.
    /// </summary>
    public void ExitRoleta()
    {
        this.bonusToCall[2] = 0;
        this.canTouch = false;
        this.bonusShow = false;
        this.bonusShow = false;
        this.SetPremio();
        StartCoroutine(checkBonus());
        this.pgAgendado = true;
        this.CanDouble = true;
        if ( this.bonusToCall[0] == 0 && this.bonusToCall[1] == 0 && this.bonusToCall[2] == 0 && this.bonusToCall[3] == 0 ) {
            if ( !this.roletaLogada ) {
                if ( LockCheck.instance != null ) {
                    LockCheck.instance.waitBonus = false;
                }
            }
            LogJogada.instance.setLastParms( this.premio, this.credito + this.premio, Skin.Manager.Instance.CurrentGame.ToString(), this.jogaAuto, this.BonusPagos );
            this.roletaLogada = true;
        }
        SceneManager.UnloadSceneAsync("roleta");
    }

    public void ExitDobra()
    {
        this.CanDouble = false;
        this.SetPremio();
    }

    /// <summary>
    /// Like the other exits, but it also resets database counter 5.
    /// </summary>
    public void ExitMorango() {
        this.canTouch = false;
        this.bonusShow = false;
        this.bonusToCall[0] = 0;
        this.bonusShow = false;
        this.SetPremio();
        StartCoroutine(checkBonus());
        this.pgAgendado = true;
        this.CanDouble = true;
        this.dbase.SetIncSlot(5, 0);
        if ( this.bonusToCall[0] == 0 && this.bonusToCall[1] == 0 && this.bonusToCall[2] == 0 && this.bonusToCall[3] == 0 ) {
            LockCheck.instance.waitBonus = false;
            LogJogada.instance.setLastParms( this.premio, this.credito + this.premio, Skin.Manager.Instance.CurrentGame.ToString(), this.jogaAuto, this.BonusPagos );
        }
        SceneManager.UnloadSceneAsync("morango");
    }

    public void ShowMorango() {
        this.playBonus();
        this.bonusShow = true;
        variaveis.curScene = variaveis.morangoScene;
        SceneManager.LoadScene("morango", LoadSceneMode.Additive);
    }

    public void ShowDados() {
        this.playBonus();
        this.bonusShow = true;
        variaveis.curScene = variaveis.dadoScene;
        variaveis.credito = this.credito;
        SceneManager.LoadScene("dados", LoadSceneMode.Additive);
    }

    public void ExitDados()
    {
        this.bonusToCall[3] = 0;
        this.canTouch = false;
        this.bonusShow = false;
        this.bonusShow = false;
        this.SetPremio();
        StartCoroutine(checkBonus());
        this.pgAgendado = true;
        this.CanDouble = true;
        if ( this.bonusToCall[0] == 0 && this.bonusToCall[1] == 0 && this.bonusToCall[2] == 0 && this.bonusToCall[3] == 0 ) {
            LockCheck.instance.waitBonus = false;
            LogJogada.instance.setLastParms( this.premio, this.credito + this.premio, Skin.Manager.Instance.CurrentGame.ToString(), this.jogaAuto, this.BonusPagos );
        }
        SceneManager.UnloadSceneAsync("dados");
    }

    /// <summary>
    /// A nonzero result opens the pumpkin stage with the same count. Zero finishes the caldeirão
    /// and chains to the next bonus.
    /// </summary>
    public void ExitCaldeirao(int retorno)
    {
        SceneManager.UnloadSceneAsync("caldeirao");
        if ( retorno != 0 ) {
            this.ShowAbobora();
        } else {
            variaveis.isAbobora = false;
            this.canTouch = false;
            this.bonusShow = false;
            this.bonusToCall[1] = 0;
            this.bonusShow = false;
            this.SetPremio();
            StartCoroutine(checkBonus());
            this.pgAgendado = true;
            this.CanDouble = true;
        }
        if ( this.bonusToCall[0] == 0 && this.bonusToCall[1] == 0 && this.bonusToCall[2] == 0 && this.bonusToCall[3] == 0 ) {
            LockCheck.instance.waitBonus = false;
            LogJogada.instance.setLastParms( this.premio, this.credito + this.premio, Skin.Manager.Instance.CurrentGame.ToString(), this.jogaAuto, this.BonusPagos );
        }
    }

    /// <summary>
    /// Hands the bonus data to the caldeirão scene and waits one second before loading it.
    /// </summary>
    public IEnumerator ShowCaldeirao() {
        this.playBonus();
        this.bonusShow = true;
        this.SetCaldBonus( this.bonusToCall[1] );
        this.SetCaldCredito( this.credito );
        this.SetCaldPremio( this.premio );
        yield return new WaitForSeconds( 1f );
        variaveis.curScene = variaveis.caldeiraoScene;
        variaveis.credito = this.credito;
        SceneManager.LoadScene("caldeirao", LoadSceneMode.Additive);
    }

    public void ShowRoleta() {
        this.roletaLogada = false;
        this.playBonus();
        this.bonusShow = true;
        variaveis.curScene = variaveis.roletaScene;
        variaveis.credito = this.credito;
        SceneManager.LoadScene("roleta", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Not opened while the log screen is active.
    /// </summary>
    public void ShowTabela() {
        if (scrLog.activeInHierarchy) return;
        variaveis.curScene = variaveis.tabelaScene;
		SceneManager.LoadScene("tabela", LoadSceneMode.Additive);
    }

    public void ShowAbobora()
    {
        this.playBonus();
        this.bonusShow = true;
        // The pumpkin stage receives the count multiplied by the current per-line bet.
        this.SetCaldBonus( this.apBet * this.bonusToCall[1] );
        this.SetCaldCredito( this.credito );
        this.SetCaldPremio( this.premio );
        variaveis.isAbobora = true;
        variaveis.curScene = variaveis.caldeiraoScene;
        variaveis.credito = this.credito;
        SceneManager.LoadScene("caldeirao", LoadSceneMode.Additive);
    }

    public void Tabela_Click()
    {
        cliques = 0;
        if (scrLog.activeInHierarchy) return;
        if (!this.jogaAuto && variaveis.curScene == variaveis.mainScene && !this.jogando) { this.ShowTabela(); }
    }

    void Jogar() { if ( !this.jogaAuto && variaveis.curScene == variaveis.mainScene && !this.sPgt ) { this.joga(); } }

    /// <summary>
    /// Bet per line steps up by one and wraps from confAposta back to 1.
    /// </summary>
    private void Aposta()
    {
        cliques = 0;
		lastActivity = 0;
        if (!this.jogaAuto && variaveis.curScene == variaveis.mainScene && !this.jogando && !CanDouble) {
            if (this.apBet < this.confAposta) {
                ++this.apBet;
            } else {
                this.apBet = 1;
            }
            GameObject.Find("linha").GetComponent<AudioSource>().Play();
        }
    }

		/// <summary>
		/// Cycles the line count 1, 5, 9, 15, gameLines, then back to 1.
		/// </summary>
		private void Linhas()
    {
        if(jogando) return;
		if (variaveis.curScene == variaveis.mainScene)
		{
			if (this.lineBet == 1){
				this.changeToBet(5);
			} else if (this.lineBet == 5) {
				this.changeToBet(9);
			} else if (this.lineBet == 9) {
				this.changeToBet(15);
			} else if ( this.lineBet == 15 ) {
                this.changeToBet( gameLines );
            } else if ( this.lineBet == gameLines ) {
				this.changeToBet(1);
			}
		}
		txtLinha.text = this.lineBet.ToString();
	}

public string INTERFACE_LINHA = "Y";
    /// <summary>
    /// Keyboard map. R pays even when no other key is handled. With keyboard credit enabled,
    /// interface modes 1 and 2 give number keys fixed credit amounts. Y, J, H, M and N choose line
    /// counts when idle, or stop reels 0 to 4 during a spin.
    /// </summary>
    void teclado()
    {
        bool pixAberto = PixManager.instance != null && PixManager.instance.pixUI != null && PixManager.PixAberto;

        if(Input.GetKeyDown(KeyCode.R) && !pixAberto) {
            Paga();
            return;
        }
        // An open Pix panel or payment screen blocks every key below.
        if (pixAberto || sPgt) return;

        if (this.dbase != null && this.dbase.GetCreditosPorTeclado()) {
            if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0) { lastActivity = 0; this.poeCredito(100); }

            bool keyKeyPad1 = Input.GetKeyDown(KeyCode.Keypad1);
            bool key1 = Input.GetKeyDown(KeyCode.Alpha1);
            if ((key1 || keyKeyPad1)) {
                if (SystemConfig.Instance.InterfaceMode == 1) { lastActivity = 0; this.poeCredito(100); }
                else if (SystemConfig.Instance.InterfaceMode == 2) { lastActivity = 0; this.poeCredito(100); }
            }
            if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2)) {
                if (SystemConfig.Instance.InterfaceMode == 1) { lastActivity = 0; this.poeCredito(200); }
                else if (SystemConfig.Instance.InterfaceMode == 2) { lastActivity = 0; this.poeCredito(500); }
            }
            if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3)) {
                if (SystemConfig.Instance.InterfaceMode == 1) { lastActivity = 0; this.poeCredito(500); }
                else if (SystemConfig.Instance.InterfaceMode == 2) { lastActivity = 0; this.poeCredito(1000); }
            }

            bool keyKeyPad4 = Input.GetKeyDown(KeyCode.Keypad4);
            bool key4 = Input.GetKeyDown(KeyCode.Alpha4);
            if ((key4 || keyKeyPad4)) {
                if (SystemConfig.Instance.InterfaceMode == 0) {
                    if (!this.sPgt) AdmScreen.Instance.showAdm();
                } else if (SystemConfig.Instance.InterfaceMode == 1) {
                    lastActivity = 0; this.poeCredito(1000);
                } else if (SystemConfig.Instance.InterfaceMode == 2) {
                    lastActivity = 0; this.poeCredito(2000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5)) {
                if (SystemConfig.Instance.InterfaceMode == 1) { lastActivity = 0; this.poeCredito(2000); }
                else if (SystemConfig.Instance.InterfaceMode == 2) { lastActivity = 0; this.poeCredito(5000); }
            }
            if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6)) {
                if (SystemConfig.Instance.InterfaceMode == 1) { lastActivity = 0; this.poeCredito(5000); }
                else if (SystemConfig.Instance.InterfaceMode == 2) { lastActivity = 0; this.poeCredito(10000); }
            }
            if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7)) {
                if (SystemConfig.Instance.InterfaceMode == 1) { lastActivity = 0; this.poeCredito(10000); }
                else if (SystemConfig.Instance.InterfaceMode == 2) { lastActivity = 0; this.poeCredito(20000); }
            }
            // X adds 50 in any interface mode while keyboard credit is enabled.
            if (Input.GetKeyDown(KeyCode.X)) { this.poeCredito(50); }
        }

        if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4)) {
            // Key 4 still opens admin in mode 0 when keyboard credit is disabled.
            if (!sPgt && SystemConfig.Instance != null && SystemConfig.Instance.InterfaceMode == 0 && dbase != null && !dbase.GetCreditosPorTeclado()) {
                AdmScreen.Instance.showAdm();
            }
        }
        if (Input.GetKeyDown(KeyCode.L)) {
            if (SystemConfig.Instance.InterfaceMode == 1) {
                if (!sPgt) AdmScreen.Instance.showAdm();
            } else if (SystemConfig.Instance.InterfaceMode == 2) {
                if (!sPgt) AdmScreen.Instance.showAdm();
            }
        }

        if (Input.GetKeyDown(KeyCode.B)) { lastActivity = 0; Jogar(); }

        // The keys below act only in the main scene with no bonus pending.
        if(variaveis.curScene != variaveis.mainScene || TemBonus) return;
        if(sPgt && !Input.GetKeyDown(KeyCode.R)) return;

        if (Input.GetKeyDown(KeyCode.T)) { lastActivity = 0; this.Tabela_Click(); }
        if (Input.GetKeyUp(KeyCode.N)) teclaNPressionada = false;
        if (Input.GetKeyUp(KeyCode.Y)) teclaYPressionada = false;
        if (Input.GetKeyDown(KeyCode.N)) teclaNPressionada = true;
        if (Input.GetKeyDown(KeyCode.Y)) teclaYPressionada = true;
        // Holding Y and N together opens the menu. Each key alone changes lines.
        if (teclaNPressionada && teclaYPressionada) {
            this.menuClik();
            return;
        }
        if (Input.GetKeyDown(KeyCode.R)) { this.Paga(); }
        if (Input.GetKeyDown(KeyCode.F)) { lastActivity = 0; apmClick(); }
        if (Input.GetKeyDown(KeyCode.V)) { lastActivity = 0; jAutoClick(); }

        if (Input.GetKeyDown(KeyCode.G)) { lastActivity = 0; this.Aposta(); }
        if(Input.GetKeyDown(KeyCode.Y))
        {
            if(!this.jogando && !this.jogaAuto)
            {
                this.changeToBet(1);
            }else if(!this.jogaAuto && this.jogando && this.rolando() && this.podeFrear)
            {
                this.rolos[0].StopAnimation();
                this.rolo[0] = false;
            }
        }
        if(Input.GetKeyDown(KeyCode.J))
        {
            if(!this.jogando && !this.jogaAuto)
            {
                this.changeToBet(5);
            }else if(!this.jogaAuto && this.jogando && this.rolando() && this.podeFrear)
            {
                this.rolos[1].StopAnimation();
                this.rolo[1] = false;
            }
        }
        if(Input.GetKeyDown(KeyCode.H))
        {
            if(!this.jogando && !this.jogaAuto)
            {
                this.changeToBet(9);
            }else if(!this.jogaAuto && this.jogando && this.rolando() && this.podeFrear)
            {
                this.rolos[2].StopAnimation();
                this.rolo[2] = false;
            }
        }
        if(Input.GetKeyDown(KeyCode.M))
        {
            if(!this.jogando && !this.jogaAuto)
            {
                this.changeToBet(15);
            }else if(!this.jogaAuto && this.jogando && this.rolando() && this.podeFrear)
            {
                this.rolos[3].StopAnimation();
                this.rolo[3] = false;
            }
        }
        if(Input.GetKeyDown(KeyCode.N))
        {
            if(!this.jogando && !this.jogaAuto)
            {
                this.changeToBet( gameLines );
            }else if(!this.jogaAuto && this.jogando && this.rolando() && this.podeFrear)
            {
                this.rolos[4].StopAnimation();
                this.rolo[4] = false;
            }
        }
    }

    /// <summary>
    /// Polls about every five seconds. Pools are sent only once confirmed, and the values sent are
    /// kept as the snapshot that resolverAcumulado later merges against.
    /// </summary>
    IEnumerator verificaTempoReal () {
        while(true){
            string acmArg = string.Empty;
            if (acumuladoJaTratadoNaSessao()) {
                snapAcumMin = acumMin;
                snapAcumMed = acumMed;
                snapAcumMax = acumMax;
                snapAcumMax2 = acumMax2;
                acmArg = "&acum1=" + acumMin.ToString(CultureInfo.InvariantCulture) + "&acum2=" + acumMed.ToString(CultureInfo.InvariantCulture) + "&acum3=" + acumMax.ToString(CultureInfo.InvariantCulture) + "&acum4=" + acumMax2.ToString(CultureInfo.InvariantCulture);
            }
            string url = Configs.Instance.Server.Address + "verificar_realtime_novo.php?idprod=" + dispositivo + acmArg
                + "&dispversion=" + lastversion + "&platform=" + SystemInfo.operatingSystem + "&version=" + Application.version;
            HTTPRequest request = new HTTPRequest(new System.Uri(url));
            yield return request.Send();

            if (request.Response == null) {
                // With no reply and lastSync at 300 or more (roughly 60 failed polls), the block
                // screen loads.
                if (lastSync >= 300) {
                    SceneManager.LoadScene("Bloqueado");
                }
                Debug.Log("WWW Error: " + url);
                
            } else if(!request.Response.DataAsText.Trim().StartsWith("{")){
                Debug.LogError ("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + request.Response.DataAsText.Trim() + "\nde: "+ url);
            } else {
                JSON resposeObj = JSON.ParseString(request.Response.DataAsText.Trim());
                lastSync = 0;
            
                int limNeg = resposeObj.GetInt("limiteNegativo");
                // A positive limit becomes its negative: 50 - 100 gives -50.
                if (limNeg > 0) limNeg = limNeg - (limNeg * 2);
                LockCheck.instance.valor = limNeg;
                int pag = resposeObj.GetInt("pagamentoAutomatico");
                if ( pag != LockCheck.instance.maxCredit ) {
                    LockCheck.instance.maxCredit = pag;
                    LockCheck.instance.checkLock();
                }
                LockCheck.instance.uPass = resposeObj.GetString("codigoLiberacao");
                if ( Configs.AplicarPermissaoCobrar( resposeObj ) ) {
                    Configs.AtualizarBotoesCobrar( noPayButtonMode );
                }
                // O servidor avisa quando o teste do noteiro deve ser feito
                try {
                    if (resposeObj.ContainsKey("noteiro_teste")
                        && resposeObj.GetString("noteiro_teste") == "1"
                        && NoteiroManager.instance != null)
                        NoteiroManager.instance.PedirTeste();
                } catch (Exception) { }
                // The server can block the machine with "OFF". Otherwise destrava values are
                // applied unless a lock is pending.
                if(resposeObj.GetString("servidor")=="OFF"){
                    SceneManager.LoadScene("Bloqueado");
                }else{
                    if (dbase.GetDestrava()!=-1) {
                        dbase.SetDestrava(int.Parse(resposeObj.GetString("destrava")));
                        if ( dbase.GetDestrava2() != -1 ) dbase.SetDestrava2(Database.SafeInt(resposeObj.GetString("destrava2")));
                    }
                }
                // The virtual counters are cleared on request only when there is no credit, and
                // the menu is reloaded.
                if (int.Parse(resposeObj.GetString("zerarLeituraVirtual")) == 1 && credito < 1)
                {
                    dbase.ClearVirtual();
                    SceneUtils.LoadGameMenu(false);
                    Debug.Log("Limpou Virtual");
                }
                if ( AdmScreen.Instance != null ) {
                    AdmScreen.Instance.SyncServidor(resposeObj.GetString("enviar_leitura"));
                }
                // "SC" means nothing to credit. Positive numbers are whole units: 5 becomes 500 in
                // the database and, with a coin of 100, 5 credits. -7 is a payout command.
                if(resposeObj.GetString("creditos")!="SC"){this.lastActivity=0;
                    int creds = int.Parse(resposeObj.GetString("creditos"));
                    if(creds > 0){
                        if(sPgt){
                            Paga();
                        }
                        CancelInvoke("linhaDemo");
                        ocultarLinhas();
                        demoMode = false;
                        creds = creds * 100;
                        credito += (creds / variaveis.CurrentGameCoin);
                        PlayerPrefs.SetInt("lastReceived", creds);
                        PlayerPrefs.Save();
                        dbase.InsertCreditsFromExternal(creds, 2);
                        if(credito > LockCheck.instance.maxCredit){
                            LockCheck.instance.waitBonus = true;
                            if ( this.jogaAuto ) {
                                this.jogaAuto = false;
                                pnAuto.SetActive(this.jogaAuto && this.autoSkin.HaveSkin);
                            }
                            // Waits inside the poll loop, so polling pauses until the spin and
                            // bonus end.
                            while ( this.jogando || TemBonus ) {
                                yield return new WaitForEndOfFrame();
                            }
                            LockCheck.instance.waitBonus = false;
                            LockCheck.instance.showPgt();
                            LockCheck.instance.updatePGS();
                        }
                    }
                    if(creds==-7){ // Pagamento
						GlobalDatabase.MarcaOrigemSaida("site");
                        print("recebi -7");
                        // If the LockCheck screen is closed, Paga runs its first step. Otherwise
                        // credit is cashed out directly, as in Paga's second step.
                        if(!LockCheck.instance.sPgt){
                            Paga();
                        }else{
                            PlayerPrefs.SetInt("lastPay", credito);
                            PlayerPrefs.Save();
                            dbase.CashOut();
                            credito = 0;
                            cliques = 0;
                            this.sPgt = false;
                            this.pgtScreen.SetActive(this.sPgt);
                            pagamentoIniciado = false;
                            GetDbValues();
                            this.updateGuiValues();
                            LockCheck.instance.checkLock();
                        }
                    }
                }
            }
            yield return new WaitForSeconds(5f);
            // Idle time rises 6 per poll only without credit. Once it passes 303, about 51 polls,
            // the main scene reloads.
            if(credito <= 0) lastActivity += 6;
            lastSync += 5;
            if(lastActivity > 303 && credito <= 0) {
                SceneUtils.LoadMainScene();
            }
        }
    }
    
    /// <summary>
    /// Type 0 announces a payout and type 1 confirms it. A type 1 reply without success "Cobrado"
    /// starts a new attempt at once. enviandoCobranca holds pagamentoClick off during each request.
    /// </summary>
    private IEnumerator sendCobrar(int tipo)
    {
        UnityEngine.MonoBehaviour.print("sendcobrar " + tipo);
        this.enviandoCobranca = true;
        if (tipo == 0) { this.cobrancaDescreditada = false; }

        string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" +
            this.dispositivo + "&tipo=" + tipo;
        HTTPRequest request = new HTTPRequest(new Uri(url));
        yield return request.Send();
        if (request.Response != null) {
            JSON response = null;
            try { response = JSON.ParseString(request.Response.DataAsText.Trim()); } catch (Exception) { }
            if (response == null) { this.cobrancaDescreditada = false; this.enviandoCobranca = false; yield break; }
            if (tipo == 0) {
                if (response.ContainsKey("success") &&
                    response.GetInt("success") == 1 &&
                    response.GetString("msg") == "Descreditado")
                {
                    this.cobrancaDescreditada = true;
                } else {
                    this.cobrancaDescreditada = false;
                }
            } else {
                if (response.ContainsKey("success") &&
                    response.GetInt("success") == 1 &&
                    response.GetString("msg") == "Cobrado")
                {
                    this.cobrancaDescreditada = false;
                } else {
                    StartCoroutine(sendCobrar(tipo));
                }
            }
        } else {
            this.cobrancaDescreditada = false;
        }
        this.enviandoCobranca = false;
    }
}
