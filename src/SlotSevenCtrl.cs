/*
 * Runs a five-reel, three-row slot game with a bingo-card bonus on a Unity Canvas. Start wires the
 * buttons, sorts the 15 reel images into column-major order, draws a card and prepares the bonus
 * objects, while Update polls keys, the hold-to-autoplay timer and the server for received values.
 * Girar charges the bet in cents, gets the whole result from SlotSevenEngine up front and credits
 * the prize before RodadaRoutine animates reels, winning lines, the safe bonus and the rolling
 * counters. The girando flag stays set for that whole animation and blocks most input;
 * paradaPedida is the shared skip request that each animation loop reads and clears. Screen
 * credits are stored cents divided by the current coin; jackpot slot 2 grows from losing spins and
 * is released only on 20-line bets once a stored random target is reached or an unlock flag is
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Ponte entre a engine pura do Sete da Sorte e o Canvas.
///
/// FAIXA DE APOSTA LIVRE:
///   - linhas: 1..20
///   - aposta por linha: 1..10
///   - total: 1..200 creditos
/// </summary>
public partial class SlotSevenCtrl : MonoBehaviour
{
    #region Estado de UI

    /// <summary>
    /// ArrangeSymbols reorders this array so that index = column * 3 + row, with row 0 at the top.
    /// Every reel, win-glow and safe lookup in this class computes positions with that formula, so
    /// the 15 images must form a 5 by 3 grid with distinct column x positions.
    /// </summary>
    [Header("Rolos — 15 imagens, ordem: coluna 0 (topo,meio,base), coluna 1, ...")]
    public Image[] icones;

    /// <summary>
    /// The index is the symbol number returned by the engine; MostrarSimbolo ignores symbols
    /// outside the array or with a null sprite, and MostrarBrilhoCirculo never animates symbol 9.
    /// </summary>
    [Header("Sprites dos 10 simbolos, na ordem da prizeTable (9 = bonus)")]
    public Sprite[] spritesIcones;

    [Header("Textos")]
    public Text txtCredito;
    public Text txtPremio;
    public Text txtAposta;
    public Text txtLinhas;
    public Text txtAcumulado;
    public Text txtMensagem;

    [Header("Botoes")]
    public Button btGirar;
    public Button btApostaMais;
    public Button btApostaMenos;
    public Button btLinhasMais;
    public Button btLinhasMenos;
    public Button btMax;
    public Button btCard;
    public Button btAjuda;
    public Button btSair;

    [Header("Ajuda")]
    public GameObject painelAjuda;
    /// <summary>
    /// helpPagina indexes this array; AplicarPaginaAjuda activates only the matching page, shows
    /// the paytable object on pages 1 and 2 and the speed button on page 3, and AlternarAjuda
    /// closes the panel after the last page.
    /// </summary>
    [Tooltip("Page01..Page04 — clicar avanca; depois da ultima, fecha")]
    public GameObject[] paginasAjuda;
    [Tooltip("O Image de fundo da ajuda (ImageHelp) — troca por pagina")]
    public Image fundoAjuda;
    [Tooltip("Fundos help01_0..help04_0, um por pagina")]
    public Sprite[] fundosPagina;
    [Tooltip("O objeto Values (tabela de premios) — so aparece nas paginas de paytable")]
    public GameObject valoresPaytable;
    [Tooltip("Botao invisivel sobre a ajuda — clicar avanca a pagina / fecha na ultima")]
    public Button btAvancarAjuda;

    /// <summary>
    /// Besides being hidden in Start and PrepararVitrine, the entry named "SpinAll" also supplies
    /// the reel blur frames when spritesRoll is left empty.
    /// </summary>
    [Header("Overlays a esconder ao entrar (loading, anuncio, etc.)")]
    [Tooltip("Telas que o app original controla por estado e que aqui cobririam o jogo")]
    public GameObject[] overlaysEsconder;

    /// <summary>
    /// Entry i of numerosCartela is bit i of the marcadas, bonusFalta and engine card masks, so the
    /// array order must match the engine's card positions.
    /// </summary>
    [Header("Cartela de bingo (15 numeros, 5 colunas x 3 linhas)")]
    public Text[] numerosCartela;
    /// <summary>
    /// Marker i receives the number sprite for the i-th ball drawn in the bonus and is rolled to a
    /// stop position 105.5 units further left for each higher index.
    /// </summary>
    [Tooltip("As 15 bolas que rolam pelo cano no bonus (MainGame/Balls: Ball..Ball(14))")]
    public GameObject[] marcadoresBola;
    [Tooltip("Texto do premio acumulado da cartela")]
    public Text txtPremioCartela;

    /// <summary>
    /// The index of linhasPagamento is the payline id carried by SlotSevenLinha.linha and used in
    /// SlotSevenConf.Line, and LinhasMais/AcenderLinhasTodas light entries 0 to linhas-1.
    /// </summary>
    [Header("Animacao")]
    [Tooltip("As 20 linhas de pagamento (line..line(19)); acendem quando vencem")]
    public GameObject[] linhasPagamento;
    [Tooltip("fichasLinha20261111: ficha de linha INATIVA (circle_closed_0, a bola xadrez). As fichas b1..b20 das bordas so' ficam coloridas nas linhas apostadas")]
    public Sprite spriteFichaInativa;
    [Tooltip("Segundos que a linha vencedora fica acesa")]
    public float tempoLinhaAcesa = 1.4f;
    [Tooltip("As 5 colunas de blur do giro (Spin/Col..Col(4))")]
    public GameObject[] blurColunas;

    [Header("Som")]
    public AudioSource audioSource;
    public AudioClip somGiro;
    public AudioClip somParada;
    public AudioClip somPremio;
    [Tooltip("icN_1: simbolo com brilho (1o quadro do circulo)")]
    public Sprite[] spritesIconesGanho1;
    [Tooltip("icN_2: brilho + arco azul")]
    public Sprite[] spritesIconesGanho2;
    [Tooltip("icN_3: brilho + circulo azul completo (fica)")]
    public Sprite[] spritesIconesGanho3;
    [Tooltip("somPremio20261111: um som por simbolo 0..8 (sndPrize do original: 1,3,4,5,r5,r6,r7,8,9)")]
    public AudioClip[] sonsPremio;
    public AudioClip somSemCredito;

    /// <summary>
    /// spritesRoll frames cycle on each column's blur image while it spins; PrepararGiroCore fills
    /// them from the SpinAll children when none are assigned.
    /// </summary>
    [Header("Giro, cofre e velocidade (do original)")]
    [Tooltip("roll_0..roll_19: borrao que cobre a coluna durante o giro")]
    public Sprite[] spritesRoll;
    /// <summary>
    /// BonusRoutine picks frame (int)(tempoAnim * 10) % length, so an idle safe advances ten frames
    /// per second.
    /// </summary>
    [Tooltip("ic9_0..ic9_18: cofre animando (10 quadros/s)")]
    public Sprite[] spritesCofre;
    /// <summary>
    /// BonusRoutine uses this pair only when it has at least two entries, indexing it by the 0/1
    /// blink phase for the selected safe.
    /// </summary>
    [Tooltip("ic9a, ic9b: cofre selecionado piscando")]
    public Sprite[] spritesSelecaoCofre;
    /// <summary>
    /// Indexed by velocidade; AtualizarBotaoVelocidade leaves the button image alone when the index
    /// has no sprite.
    /// </summary>
    [Tooltip("change_speed_0..9: botao de velocidade (na ajuda)")]
    public Sprite[] spritesVelocidade;
    public AudioClip somAbreCofre;
    public AudioClip somBonusInicio;
    public AudioClip somBonusFim;
    public AudioClip somBola;
    public AudioClip somBingo;
    [Tooltip("anima00..anima40: BINGO sobre a cartela (cartela cheia)")]
    public Sprite[] spritesBingo;
    [Tooltip("anima_acm40: ACUMULADO com moedas")]
    public Sprite spriteAcumulado;
    /// <summary>
    /// Fallback for ballSprites when fewer than four SafeBalls children exist; entries are indexed
    /// by ball count minus 2, so entry 0 is two balls and entry 3 is five.
    /// </summary>
    [Tooltip("win2..win5: N BOLAS ao abrir o cofre")]
    public Sprite[] spritesBolas;
    public AudioClip somAcumulado;

    [Header("Bonus do cofre (como o original)")]
    [Tooltip("ic10_0..ic10_9: globo abrindo")]
    public Sprite[] spritesAbrindo;
    /// <summary>
    /// BonusRoutine uses numero - 1 as the index, so ball 1 is entry 0; numbers below 1 or beyond
    /// the array leave the marker's sprite unchanged.
    /// </summary>
    [Tooltip("bolas numeradas 01..90 (indice = numero-1)")]
    public Sprite[] spritesNumeroBola;
    [Tooltip("x: casa marcada da cartela")]
    public Sprite spriteMarca;
    /// <summary>
    /// Mini i shows card category 4 - i; the A0 or A1 sprite is chosen by the blink phase when that
    /// category is one ball away, and B once it is won.
    /// </summary>
    [Tooltip("minis pos0..4 (m05..m01): a_0, a_1 (falta 1, pisca) e b (ganho)")]
    public Sprite[] spritesMiniA0;
    public Sprite[] spritesMiniA1;
    public Sprite[] spritesMiniB;
    /// <summary>
    /// Indexed by card pattern bit 0..8; MostrarJogadaBonus treats patterns 6..8 drawn as thin
    /// sprites as horizontal lines aligned with a card row.
    /// </summary>
    [Tooltip("cl01..cl09: linhas desenhadas na cartela por padrao pago")]
    public Sprite[] spritesLinhaCartela;
    /// <summary>
    /// AnimacaoCategoria maps categoria 1..4 to these four arrays and 0 to spritesBingo;
    /// BingoCartela passes 4 - c for newly won category bit c.
    /// </summary>
    public Sprite[] animContorno;   // anima00..09: So contorno
    public Sprite[] animH;          // anima10..19: Linha H
    public Sprite[] animLinhaDupla; // anima20..29: Duas linhas
    public Sprite[] animLinha;      // anima30..39: Linha normal
    /// <summary>
    /// Indexed by the number of balls in an opened safe minus 2.
    /// </summary>
    [Tooltip("2balls..5balls")]
    public AudioClip[] sonsBolas;
    /// <summary>
    /// Indexed by the category bit c newly won in BingoCartela.
    /// </summary>
    [Tooltip("line, 2xline, h, square, bingo (categoria 1..5)")]
    public AudioClip[] sonsCartela;
    public AudioClip somPagar;
    public AudioClip somMudaGlobo;

    /// <summary>Giro em andamento (a UI bloqueia entrada).</summary>
    public bool EstaGirando { get { return girando; } }

    #endregion

    #region Sistema de credito (mesma infra dos outros jogos)

    [Header("Sistema de credito (mesma infra dos outros jogos)")]
    [Tooltip("Componente ServerGame no mesmo objeto — comunicacao com o backend")]
    public ServerGame server;

    /// <summary>
    /// Several methods create this lazily with the same game key, so they work whichever of them
    /// runs first.
    /// </summary>
    Database database;
    SlotSevenEngine engine;
    /// <summary>
    /// Set by RodadaRoutine for the whole spin, including lines, bonus and counters; most buttons
    /// and keys return early while it is true.
    /// </summary>
    bool girando;
    bool jogaAuto;
    /// <summary>
    /// Seconds the GIRAR button must stay pressed before TickHoldAuto switches autoplay on.
    /// </summary>
    const float holdLimite = 5f;
    Image imgBtGirar;
    /// <summary>
    /// Grows by 3 per spin so the blur frame sequence starts at a different point each time.
    /// </summary>
    int giroOffset;
    /// <summary>
    /// Shared skip request set by GIRAR, B and the line keys; GirarRolos, ContarPremio, PagarBonus
    /// and the safe wait loop read it and reset it when they finish.
    /// </summary>
    bool paradaPedida;
    /// <summary>
    /// Sum of prize already counted on screen this round, so a second counter (for example the
    /// jackpot after the line prize) continues from where the first stopped.
    /// </summary>
    int premioPendente;
    Image[] imgsBlur;
    GameObject btVelocidade;
    /// <summary>
    /// Card numbers from the engine; the bonus ball lists hold indices into this array, not the
    /// numbers themselves.
    /// </summary>
    int[] numerosAtuais;
    /// <summary>
    /// Bitmask of marked card cells, bit i for numerosCartela[i].
    /// </summary>
    int marcadas;
    const string JOGO = "hallo";
    int helpPagina;
    GameObject btSpeedAjuda;
    GameObject telaCobrar;
    Text txtCob1, txtCob2, txtCob3, txtCob4;
    bool cobrarAberta;
    InputField campoSenha;
    /// <summary>
    /// Taps on the cash-out panel since it opened; the third tap opens the PIN field.
    /// </summary>
    int cobrarSenhaToques;
    const int HISTORICO_MAX = 30;
    List<string> hist;
    GameObject histPainel;
    Text histTexto;
    GameObject telaMenu;
    /// <summary>
    /// True while ProcessarValorRecebidoRoutine runs, so Update never starts a second poll before
    /// the previous one finishes.
    /// </summary>
    bool fechandoReq;
    /// <summary>
    /// Latch that makes holding N and Y call Sair once, until one of the keys is released.
    /// </summary>
    bool cintoAtivo;
    /// <summary>
    /// A site cash-out request that arrives during a spin is stored here and run at the end of
    /// RodadaRoutine.
    /// </summary>
    bool cobrarPendente;
    /// <summary>
    /// Screen credit after the bet was charged but before the prize was added; the counters start
    /// from it so the displayed credit climbs to the real balance.
    /// </summary>
    int creditoBase;
    Coroutine piscaAuto;
    Image efeitoImg;
    SlotSevenBonus bonus;
    /// <summary>
    /// One flag per safe of the current bonus; null outside a bonus.
    /// </summary>
    bool[] cofresAbertos;
    /// <summary>
    /// True while BonusRoutine waits for a safe to be picked; GIRAR, B and the card button then act
    /// on the safe selection instead of their normal actions.
    /// </summary>
    bool bonusAguardandoCofre;
    Transform pipe;
    /// <summary>
    /// Resting local y of the pipe, restored by ResetarBolas after BonusRoutine raises it.
    /// </summary>
    float pipeY;
    /// <summary>
    /// SafeBalls images indexed by reel column; the ball under an opened safe shows how many balls
    /// it gave.
    /// </summary>
    Image[] balls;
    Sprite[] ballSprites;
    Image[] ballImgs;
    Text[] ballNums;
    Image[] numeroMarks;
    Image[] miniImgs;
    Text[] textMult;
    Image cardLinha, cardLinha2, anime;
    GameObject cardBack;
    bool txtMensagemCorSalva;
    /// <summary>
    /// Masks copied from the engine card reading: cells missing one ball, categories won,
    /// categories one ball away, and patterns completed.
    /// </summary>
    int bonusFalta, bonusCat, bonusCatFalta, bonusPadroes;
    /// <summary>
    /// ResetarBolas increments this; each RolarBola captures the value at start and stops as soon
    /// as it changes, so a new spin cancels balls still rolling.
    /// </summary>
    int ballSpinId;
    bool miniPisca;
    /// <summary>
    /// Real symbol at each flat reel position, written by MostrarSimbolo and used to undo the win
    /// glow.
    /// </summary>
    int[] roloDefasagem;
    /// <summary>
    /// Coroutine that turns lit winning lines off after tempoLinhaAcesa; restarted by AcenderLinhas
    /// and stopped when a new spin starts.
    /// </summary>
    Coroutine premioCor;
    /// <summary>
    /// PlayerPrefs key holding the current jackpot release target.
    /// </summary>
    const string CONTORNO_KEY = "seven_alvo_acumulado";
    /// <summary>
    /// Alpha of the full-screen backdrop behind the cash-out panel.
    /// </summary>
    const float FAIXA = 0.75f;
    Image[] lineFichas;
    Sprite[] lineFichaSprites;
    /// <summary>
    /// Coroutine that hides the preview of all bet lines after three seconds.
    /// </summary>
    Coroutine bonusCor;
    /// <summary>
    /// GarantirCameraUI runs its changes only once per controller.
    /// </summary>
    bool cameraAjustada;

    // autoplay: pisca entre verde e verde claro; parado = branco
    static readonly Color green = new Color(0.1f, 0.75f, 0.1f);
    static readonly Color darkgreen = new Color(0.45f, 1f, 0.45f);

    #endregion

    #region Propriedades (centavos)

    /// <summary>
    /// Cents per screen credit, with a floor of 1 so the divisions in GetServerCredito and Girar
    /// never divide by zero. With coin 25, a stored 1000 cents shows as 40 credits.
    /// </summary>
    int Coin
    {
        get
        {
            // 1 credito na tela = moeda atual (centavos)
            int c = variaveis.CurrentGameCoin;
            return c < 1 ? 1 : c;
        }
    }

    #endregion

    #region Estado

    // multiplicadores dos premios da cartela (por aposta)
    static readonly int[] ballPref = new int[] { 1000, 500, 300, 200, 50 };
    /// <summary>
    /// Scales that PintarCofre applies to the safe image: boxX for an idle safe, boxL while it
    /// opens, relogio for the blinking selected safe.
    /// </summary>
    static readonly UnityEngine.Vector2 boxX = new UnityEngine.Vector2(0.87f, 0.81f);
    static readonly UnityEngine.Vector2 boxL = new UnityEngine.Vector2(0.87f, 0.98f);
    static readonly UnityEngine.Vector2 relogio = new UnityEngine.Vector2(1.0918f, 1.2402f);
    /// <summary>
    /// aposta ranges 1..10 and linhas 1..20, so a spin costs 1 to 200 screen credits.
    /// </summary>
    int aposta = 1;
    int linhas = 20;
    /// <summary>
    /// Time the GIRAR button went down; -1 means no press is being tracked.
    /// </summary>
    float holdStart = -1f;
    /// <summary>
    /// Index into SlotSevenConf.StopStart and StopInc; GirarRolos clamps it to their range.
    /// </summary>
    int velocidade = 5;
    /// <summary>
    /// -1 while the current safe pick is pending; the wait loop in BonusRoutine ends when it
    /// becomes a safe index.
    /// </summary>
    int cofreEscolhido = -1;
    int bonusCofreSelecionado = -1;
    Color txtMensagemCor = Color.white;
    /// <summary>
    /// Per card-line image: base width, base height and world y, captured the first time that image
    /// is shown so later resizes start from the scene layout.
    /// </summary>
    readonly Dictionary<Image, Vector3> normSprites = new Dictionary<Image, Vector3>();
    /// <summary>
    /// Per flat reel index, the sizeDelta seen the first time the position was drawn;
    /// MostrarSimbolo restores it after a glow sprite resized the image.
    /// </summary>
    readonly Dictionary<int, Vector2> iconeBase = new Dictionary<int, Vector2>();
    /// <summary>
    /// Flat positions currently showing a glow sprite instead of their symbol.
    /// </summary>
    readonly List<int> iconesMascarados = new List<int>();

    #endregion

    #region Unity

    /// <summary>
    /// ArrangeSymbols must run before anything that uses flat reel indices, because
    /// MostrarRolosIniciais draws by index and PrepararGiro binds each image's click to its index
    /// after sorting.
    /// </summary>
    void Start()
    {
        database = new Database(JOGO);
        engine = new SlotSevenEngine();

        // Replaces GIRAR's click with pointer down/up handling so a long press can start autoplay.
        EstilizarBotao(btGirar);
        AddClick(btApostaMais, ApostaMais);
        AddClick(btApostaMenos, ApostaMenos);
        AddClick(btLinhasMais, LinhasMais);
        AddClick(btLinhasMenos, LinhasMenos);
        AddClick(btMax, ApostaMaxima);
        AddClick(btCard, TrocarCartela);
        AddClick(btAjuda, AlternarAjuda);
        AddClick(btAvancarAjuda, AlternarAjuda);
        AddClick(btSair, PressionarSair);
        if (painelAjuda != null) painelAjuda.SetActive(false);

        // Esconde telas do app original que se controlam por estado
        if (overlaysEsconder != null)
            foreach (GameObject g in overlaysEsconder)
                if (g != null) g.SetActive(false);

        // The game plays sounds through audioSource; a scene without any AudioListener would play
        // them silently.
        GarantirAudioListener();
        ArrangeSymbols();
        SortearCartela();
        MostrarRolosIniciais();
        PrepararGiro();
        PrepararCartelaBonus();
        StartCoroutine(PiscarMinis());
        PrepararEstiloOriginal();
        PrepararFichasLinha();
        GarantirCameraUI();
        AtualizarDisplay();
        if (txtPremio != null) txtPremio.text = "0";
        DefinirMensagem(TextoNoticia());
    }

    string TextoNoticia()
    {
        return "APOSTE DE 1 A\n" + 200 + " CREDITOS";
    }

    string TextoRodape()
    {
        return "BOA SORTE!";
    }

    /// <summary>
    /// Adds a listener only when none exists, on the main camera, else on any camera, else on this
    /// object.
    /// </summary>
    void GarantirAudioListener()
    {
        if (FindObjectOfType<AudioListener>() != null) return;
        Camera cam = (Camera.main != null) ? Camera.main : FindObjectOfType<Camera>();
        GameObject alvo = (cam != null) ? cam.gameObject : gameObject;
        alvo.AddComponent<AudioListener>();
    }

    /// <summary>
    /// Leaves the array untouched unless it has exactly 15 non-null images. Sorting all by x puts
    /// each column's three images together, and sorting each slice of three by descending y puts
    /// top, middle, bottom, giving index = column * 3 + row.
    /// </summary>
    void ArrangeSymbols()
    {
        if (icones == null || icones.Length != 15) return;
        for (int i = 0; i < icones.Length; i++)
            if (icones[i] == null) return;

        // Ordenar primeiro por x (esq->dir), depois dentro de cada coluna por y (topo->baixo)
        List<Image> ord = new List<Image>(icones);
        // List.Sort is not stable, so the order inside each column is only fixed by the per-column
        // sort that follows.
        ord.Sort(CompararX);
        for (int col = 0; col < 5; col++)
            ord.Sort(col * 3, 3, new ComparadorAltura());
        icones = ord.ToArray();
    }

    static int CompararX(Image ia, Image ib)
    {
        return ia.transform.position.x.CompareTo(ib.transform.position.x);
    }

    /// <summary>
    /// Compares b against a so larger y, which is higher on screen, sorts first.
    /// </summary>
    class ComparadorAltura : IComparer<Image>
    {
        public int Compare(Image ia, Image ib)
        {
            return ib.transform.position.y.CompareTo(ia.transform.position.y);
        }
    }

    /// <summary>
    /// Fills the reels with an engine draw so the first screen shows symbols before any spin.
    /// </summary>
    void MostrarRolosIniciais()
    {
        if (engine == null) return;
        int[,] r = engine.SortearRolos();
        for (int c = 0; c < 5; c++)
            for (int lin = 0; lin < 3; lin++)
                MostrarSimbolo(c, lin, r[c, lin]);
    }

    /// <summary>
    /// Removing before adding keeps one listener per action even if this is called again for the
    /// same button.
    /// </summary>
    void AddClick(Button btn, UnityAction acao)
    {
        if (btn == null) return;
        btn.onClick.RemoveListener(acao);
        btn.onClick.AddListener(acao);
    }

    /// <summary>
    /// Debug keys are read before game keys, so R and the admin key are handled even when a game
    /// key is pressed in the same frame.
    /// </summary>
    void Update()
    {
        TickDebugKeys();
        TickTeclasJogo();
        TickHoldAuto();

        // Starts a server poll every frame that none is running; each poll waits 0.1 s, so the
        // server is checked roughly ten times a second.
        if (server != null && !fechandoReq)
            StartCoroutine(ProcessarValorRecebidoRoutine());
    }

    #endregion

    #region Aposta, linhas e cartela

    /// <summary>
    /// Increase wraps from 10 back to 1, while ApostaMenos stops at 1.
    /// </summary>
    public void ApostaMais()
    {
        if (girando) return;
        aposta = aposta >= 10 ? 1 : aposta + 1;
        AtualizarDisplay();
    }

    public void ApostaMenos()
    {
        if (girando) return;
        if (aposta > 1) aposta--;
        AtualizarDisplay();
    }

    /// <summary>
    /// Increase wraps from 20 back to 1; each change previews the selected lines for three seconds.
    /// </summary>
    public void LinhasMais()
    {
        if (girando) return;
        linhas = linhas >= 20 ? 1 : linhas + 1;
        AtualizarDisplay();
        AcenderLinhasTodas();
    }

    public void LinhasMenos()
    {
        if (girando) return;
        if (linhas > 1) linhas--;
        AtualizarDisplay();
        AcenderLinhasTodas();
    }

    /// <summary>
    /// Sets the 10 x 20 = 200 credit bet and spins at once; Girar still refuses if credit is short.
    /// </summary>
    public void ApostaMaxima()
    {
        if (girando) return;
        aposta = 10;
        linhas = 20;
        AtualizarDisplay();
        Girar();
    }

    /// <summary>
    /// During a safe pick this runs even though girando is true, cycling the selection to the next
    /// unopened safe; otherwise it draws a new card only between spins.
    /// </summary>
    public void TrocarCartela()
    {
        if (bonusAguardandoCofre && bonus != null)
        {
            PlaySFX(somMudaGlobo);
            bonusCofreSelecionado = ProximoCofreLivre(bonusCofreSelecionado);
            return;
        }
        if (girando) return;
        PlaySFX(somMudaGlobo);
        SortearCartela();
    }

    void SortearCartela()
    {
        if (engine == null) return;
        LimparCartela();
        int[] numeros = engine.SortearCartela();
        numerosAtuais = numeros;
        // Numbers are shown with two digits, so 7 appears as "07".
        for (int i = 0; i < numerosCartela.Length && i < numeros.Length; i++)
            if (numerosCartela[i] != null) numerosCartela[i].text = numeros[i].ToString("00");
    }

    /// <summary>
    /// Builds a static showcase screen with fixed credit, bet and line texts and no database
    /// access, creating an engine with a fixed argument if none exists.
    /// </summary>
    public void PrepararVitrine()
    {
        if (engine == null) engine = new SlotSevenEngine(12345);
        if (painelAjuda != null) painelAjuda.SetActive(false);
        if (overlaysEsconder != null)
            foreach (GameObject g in overlaysEsconder)
                if (g != null) g.SetActive(false);
        int[,] r = engine.SortearRolos();
        for (int c = 0; c < 5; c++)
            for (int lin = 0; lin < 3; lin++)
                MostrarSimbolo(c, lin, r[c, lin]);
        marcadas = 0;
        SortearCartela();
        CriarLinhasPagamento();
        if (txtCredito != null) txtCredito.text = "5000";
        if (txtAposta != null) txtAposta.text = "1";
        if (txtLinhas != null) txtLinhas.text = "20";
        if (txtPremio != null) txtPremio.text = "0";
        if (txtMensagem != null) txtMensagem.text = TextoNoticia();
        AtualizarTotal();
    }

    void RedesenharCartela()
    {
        MostrarMarcasCarro(true);
    }

    void MostrarPremioCartela(int valor)
    {
        // A zero or negative prize clears the text instead of showing 0.
        if (txtPremioCartela != null) txtPremioCartela.text = valor > 0 ? valor.ToString() : string.Empty;
    }

    /// <summary>
    /// Resets marks and bonus masks before redrawing, so RedesenharCartela shows an empty card with
    /// no red cells and no minis.
    /// </summary>
    void LimparCartela()
    {
        marcadas = 0;
        bonusFalta = bonusCat = bonusCatFalta = bonusPadroes = 0;
        RedesenharCartela();
        MostrarPremioCartela(0);
        if (cardLinha != null) cardLinha.gameObject.SetActive(false);
        if (cardLinha2 != null) cardLinha2.gameObject.SetActive(false);
        if (anime != null) anime.gameObject.SetActive(false);
    }

    #endregion

    #region Ajuda

    /// <summary>
    /// Opening starts at page 0 and is refused during a spin or autoplay; each later call advances
    /// a page. With four pages, the fourth call after opening moves to index 4 and closes the
    /// panel.
    /// </summary>
    public void AlternarAjuda()
    {
        if (painelAjuda == null) return;
        if (!painelAjuda.activeSelf)
        {
            if (girando || jogaAuto) return;
            helpPagina = 0;
            painelAjuda.SetActive(true);
            AplicarPaginaAjuda();
            return;
        }
        helpPagina++;                                    // a ajuda multipagina avanca pagina a pagina
        if (paginasAjuda == null || helpPagina >= paginasAjuda.Length) { painelAjuda.SetActive(false); return; }   // ultima (ou sem paginacao) fecha
        AplicarPaginaAjuda();
    }

    /// <summary>
    /// BtSpeed is searched for once under the help panel, including inactive children, and then
    /// reused.
    /// </summary>
    void AplicarPaginaAjuda()
    {
        if (paginasAjuda != null)
            for (int i = 0; i < paginasAjuda.Length; i++)
                if (paginasAjuda[i] != null) paginasAjuda[i].SetActive(i == helpPagina);   // so a pagina ativa
        // fundo versao (help01_0..help04_0)
        if (fundoAjuda != null && fundosPagina != null && helpPagina >= 0 && helpPagina < fundosPagina.Length && fundosPagina[helpPagina] != null)
            fundoAjuda.sprite = fundosPagina[helpPagina];
        // tabela de premios (Values) so nas paginas de paytable
        if (valoresPaytable != null) valoresPaytable.SetActive(helpPagina == 1 || helpPagina == 2);
        // botao SPEED so na pagina da velocidade (3)
        if (btSpeedAjuda == null && painelAjuda != null)
            foreach (Transform t in painelAjuda.GetComponentsInChildren<Transform>(true))
                if (t.name == "BtSpeed") { btSpeedAjuda = t.gameObject; break; }
        if (btSpeedAjuda != null) btSpeedAjuda.SetActive(helpPagina == 3);
        AtualizarHintAjuda();
    }

    /// <summary>
    /// Rewrites the text children of the current page, with size and vertical position per page;
    /// pages with a missing child are skipped silently.
    /// </summary>
    void AtualizarHintAjuda()
    {
        if (paginasAjuda == null || helpPagina < 0 || helpPagina >= paginasAjuda.Length) return;
        GameObject paginaAtual = paginasAjuda[helpPagina];
        if (paginaAtual == null) return;

        if (helpPagina == 0)
        {
            DefinirTextoSetup(paginaAtual, "Top", "ESCOLHA DE 1 A 20 LINHAS PARA JOGAR, APOSTANDO DE 1 a 10 CRÉDITOS POR LINHA.", 1420f, 100f, 40, 260f);
            DefinirTextoSetup(paginaAtual, "Top (1)", "PARA CONCORRER AO BÔNUS DO COFRE É PRECISO APOSTAR EM TODAS AS LINHAS (VINTE) E FAZER 4 OU MAIS FIGURAS DO COFRE EM QUALQUER POSIÇÃO. ABRA UM COFRE POR VEZ E GANHE BOLAS PARA FAZER PRÊMIOS NA CARTELA DE BINGO.", 1400f, 220f, 38, -70f);
            DefinirTextoSetup(paginaAtual, "Top (2)", "LINHAS DE PREMIAÇÃO", 1300f, 50f, 30, -240f);
        }
        else if (helpPagina == 1)
        {
            DefinirTextoSetup(paginaAtual, "Top", "LINHAS DE PRÊMIO ESQUERDA PARA DIREITA: 4, 10, 18, 16, 1, 9, 17, 19, 11, 5", 1459f, 36f, 26, 310f);
        }
        else if (helpPagina == 2)
        {
            DefinirTextoSetup(paginaAtual, "Top", "LINHAS DE PRÊMIO DIREITA PARA ESQUERDA: 12, 2, 6, 8, 14, 15, 20, 7, 3, 13", 1459f, 36f, 26, 310f);
        }
        else if (helpPagina == 3)
        {
            DefinirTextoSetup(paginaAtual, "Top (1)", "CONCORRA AO ACUMULADO APOSTANDO EM TODAS AS LINHAS. APARECENDO 5 SETES EM QUALQUER LINHA DE PREMIAÇÃO VÁLIDA, VOCÊ GANHARÁ O VALOR DO ACUMULADO INDICADO NO ALTO DA TELA. BOA SORTE!", 1380f, 130f, 30, -209f);
        }
    }

    /// <summary>
    /// Moves the text to posY, keeping x, then applies the shared text settings through the other
    /// overload.
    /// </summary>
    static void DefinirTextoSetup(GameObject pagina, string nomeFilho, string valor, float largura, float altura, int tamanho, float posY)
    {
        Transform filho = pagina.transform.Find(nomeFilho);
        if (filho == null) return;
        Text txt = filho.GetComponent<Text>();
        if (txt == null) return;
        txt.rectTransform.anchoredPosition = new Vector2(txt.rectTransform.anchoredPosition.x, posY);
        DefinirTextoSetup(pagina, nomeFilho, valor, largura, altura, tamanho);
    }

    /// <summary>
    /// Best fit shrinks the text between 12 and tamanho; raycastTarget is off so clicks pass
    /// through to btAvancarAjuda.
    /// </summary>
    static void DefinirTextoSetup(GameObject pagina, string nomeFilho, string valor, float largura, float altura, int tamanho)
    {
        Transform filho = pagina.transform.Find(nomeFilho);
        if (filho == null) return;
        Text txt = filho.GetComponent<Text>();
        if (txt == null) return;
        txt.text = valor;
        txt.alignment = TextAnchor.MiddleCenter;
        txt.horizontalOverflow = HorizontalWrapMode.Wrap;
        txt.verticalOverflow = VerticalWrapMode.Truncate;
        txt.resizeTextForBestFit = true;
        txt.resizeTextMinSize = 12;
        txt.resizeTextMaxSize = tamanho;
        txt.raycastTarget = false;
        txt.rectTransform.sizeDelta = new Vector2(largura, altura);
    }

    #endregion

    #region Cobrar e Sair

    /// <summary>
    /// Marks the unlock flag as in progress (-1), then repeats the request every two seconds,
    /// without a limit, until the trimmed response body is "OK", and only then stores 0.
    /// </summary>
    IEnumerator UpdateTravarAcumulado()
    {
        if (Configs.Instance == null || Configs.Instance.Server == null) yield break;
        string id = GlobalDatabase.Instance != null ? GlobalDatabase.Instance.DeviceID : string.Empty;
        if (string.IsNullOrEmpty(id)) yield break;
        string addr = Configs.Instance.Server.Address + "travar_acumulado.php?idprod=" + id;
        // An address that does not parse as a URI ends the routine without a request, after the
        // flag was already set to -1.
        if (database != null && database.GetDestrava() != -1) database.SetDestrava(-1);
        Uri uri;
        try { uri = new Uri(addr); }
        catch { yield break; }
        // segue ate o servidor responder OK
        for (; ; )
        {
            HTTPRequest res = new HTTPRequest(uri);
            yield return res.Send();
            if (res.Response != null && res.Response.DataAsText.Trim().Equals("OK")) break;
            yield return new WaitForSeconds(2f);
        }
        if (database != null) database.SetDestrava(0);
    }

    public void Sair()
    {
        if (girando) return;
        SceneUtils.LoadGameMenu(false);
    }

    /// <summary>
    /// Stops autoplay, builds the screen on first use, refuses when there is no credit, and tells
    /// the server the cash-out screen opened (tipo 0, single attempt).
    /// </summary>
    void AbrirCobrar()
    {
        if (girando) return;
        SetJogaAuto(false);
        if (telaCobrar == null) MontarTelaCobrar();
        if (telaCobrar == null) return;
        int saldo = GetServerCredito();
        if (saldo <= 0) return;   // sem credito: nada pra cobrar
        AtualizarTelaCobrar(saldo);
        cobrarSenhaToques = 0;
        if (campoSenha != null) campoSenha.gameObject.SetActive(false);
        telaCobrar.SetActive(true);
        cobrarAberta = true;
        StartCoroutine(InsertCreditosRoutine(0));
    }

    /// <summary>
    /// Money is credits times coin cents over 100, so 150 credits at coin 25 shows R$ 37,50 in the
    /// current culture; the validation line is the current Unix time in whole seconds.
    /// </summary>
    void AtualizarTelaCobrar(int creditos)
    {
        double moeda = variaveis.CurrentGameCoin < 1 ? 1 : variaveis.CurrentGameCoin;
        double valor = creditos * moeda / 100d;
        if (txtCob1 != null) txtCob1.text = Idioma.Get("Credits") + ": " + creditos;
        if (txtCob2 != null) txtCob2.text = "R$ " + valor.ToString("N2");
        if (txtCob3 != null)
        {
            DateTime epoca = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            double segundos = (DateTime.UtcNow - epoca).TotalSeconds;
            txtCob3.text = Idioma.Get("Validation") + ": " + (long)segundos;
        }
        if (txtCob4 != null)
        {
            string id = GlobalDatabase.Instance != null ? GlobalDatabase.Instance.DeviceID : string.Empty;
            txtCob4.text = Idioma.Get("Device") + ": " + id;
        }
    }

    /// <summary>
    /// The database cash-out zeroes the credit before the server is told (tipo 1, up to five
    /// attempts); LockCheck is then told the credit is 0, ignoring any exception it throws.
    /// </summary>
    void ConfirmarCobrar()
    {
        if (girando) return;
        if (database != null && GlobalDatabase.Instance != null)
            database.CashOut();   // e ZERA o credito
        StartCoroutine(InsertCreditosRoutine(1));
        GetDbValues();
        AtualizarDisplay();
        if (telaCobrar != null) telaCobrar.SetActive(false);
        cobrarAberta = false;
        if (LockCheck.instance != null)
        {
            try { LockCheck.instance.updateCurrentCredit(0); }
            catch { }
        }
    }

    void MontarTelaCobrar()
    {
        try { MontarTelaCobrarPT(); }
        catch (Exception ex) { Debug.LogWarning("[SlotSeven] MontarTelaCobrar falhou: " + ex.Message); }
    }

    /// <summary>
    /// Builds the panel once under the canvas of btSair, or any canvas, and leaves it hidden;
    /// AbrirCobrar fills and shows it.
    /// </summary>
    void MontarTelaCobrarPT()
    {
        Canvas canvas = null;
        if (btSair != null) canvas = btSair.GetComponentInParent<Canvas>();
        if (canvas == null) canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
        if (canvas == null) return;
        Font arial = Resources.GetBuiltinResource<Font>("Arial.ttf");

        telaCobrar = new GameObject("TelaCobrarSlot", typeof(RectTransform), typeof(Image));
        RectTransform bg = telaCobrar.GetComponent<RectTransform>();
        bg.SetParent(canvas.transform, false);
        bg.anchorMin = Vector2.zero; bg.anchorMax = Vector2.one; bg.offsetMin = Vector2.zero; bg.offsetMax = Vector2.zero;
        telaCobrar.GetComponent<Image>().color = new Color(0f, 0f, 0f, FAIXA);

        GameObject painel = new GameObject("Painel", typeof(RectTransform), typeof(Image));
        RectTransform rp = painel.GetComponent<RectTransform>();
        rp.SetParent(telaCobrar.transform, false);
        rp.anchorMin = rp.anchorMax = new Vector2(0.5f, 0.5f);
        rp.pivot = new Vector2(0.5f, 0.5f);
        rp.sizeDelta = new Vector2(640, 560);
        rp.anchoredPosition = Vector2.zero;
        painel.GetComponent<Image>().color = new Color(0.10f, 0.10f, 0.14f, 0.98f);
        painel.AddComponent<Outline>().effectColor = new Color(0.85f, 0.05f, 0.05f, 1f);

        CriarTextoCobrar(painel.transform, "Titulo", new Vector2(0f, 195f), new Vector2(600, 60), "COBRAR", new Color(1f, 0.92f, 0.08f), 42, arial, FontStyle.Bold, TextAnchor.MiddleCenter);
        // Label rows start at y = 90 and step down 70 units each, so credit, money and validation
        // sit at 90, 20 and -50.
        float dx = 90f, dy = -70f;
        CriarTextoCobrar(painel.transform, "capCred", new Vector2(-140, dx), new Vector2(240, 40), "CREDITOS:", Color.white, 26, arial, FontStyle.Bold, TextAnchor.MiddleRight);
        txtCob1 = CriarTextoCobrar(painel.transform, "txtCred", new Vector2(140, dx), new Vector2(280, 40), "0", new Color(1f, 0.85f, 0.2f), 32, arial, FontStyle.Bold, TextAnchor.MiddleLeft);
        CriarTextoCobrar(painel.transform, "capValor", new Vector2(-140, dx + dy), new Vector2(240, 40), "DINHEIRO:", Color.white, 26, arial, FontStyle.Bold, TextAnchor.MiddleRight);
        txtCob2 = CriarTextoCobrar(painel.transform, "txtValor", new Vector2(140, dx + dy), new Vector2(280, 40), "R$ 0,00", new Color(0.5f, 1f, 0.5f), 32, arial, FontStyle.Bold, TextAnchor.MiddleLeft);
        CriarTextoCobrar(painel.transform, "capValida", new Vector2(-140, dx + dy * 2f), new Vector2(240, 40), "VALIDACAO:", Color.white, 26, arial, FontStyle.Bold, TextAnchor.MiddleRight);
        txtCob3 = CriarTextoCobrar(painel.transform, "txtValida", new Vector2(140, dx + dy * 2f), new Vector2(280, 40), "0", Color.white, 26, arial, FontStyle.Normal, TextAnchor.MiddleLeft);
        txtCob4 = CriarTextoCobrar(painel.transform, "txtDisp", new Vector2(0, dx + dy * 3f - 10), new Vector2(600, 30), string.Empty, new Color(0.8f, 0.8f, 0.8f), 20, arial, FontStyle.Normal, TextAnchor.MiddleCenter);
        CriarTextoCobrar(painel.transform, "hint", new Vector2(0, -195), new Vector2(600, 40), "AGUARDE O ATENDENTE", new Color(1f, 0.3f, 0.3f), 26, arial, FontStyle.Bold, TextAnchor.MiddleCenter);

        GameObject btCancel = new GameObject("btCancelar", typeof(RectTransform), typeof(Image), typeof(Button));
        RectTransform rc = btCancel.GetComponent<RectTransform>();
        rc.SetParent(painel.transform, false);
        rc.anchorMin = rc.anchorMax = new Vector2(0.5f, 0.5f);
        rc.pivot = new Vector2(0.5f, 0.5f);
        rc.sizeDelta = new Vector2(260, 60);
        rc.anchoredPosition = new Vector2(0, -245f);
        btCancel.GetComponent<Image>().color = new Color(0.7f, 0.1f, 0.1f);
        btCancel.GetComponent<Button>().onClick.AddListener(BtCobrarCancelar);
        CriarTextoCobrar(btCancel.transform, "Txt", Vector2.zero, new Vector2(260, 60), "CANCELAR", Color.white, 28, arial, FontStyle.Bold, TextAnchor.MiddleCenter);

        // toques no painel (3x) abrem o campo de senha
        Button btPainel = painel.AddComponent<Button>();
        btPainel.transition = Selectable.Transition.None;
        btPainel.onClick.AddListener(PressionarCobrar);

        CriarSenhaCobrar(painel.transform, arial);
        telaCobrar.SetActive(false);
    }

    /// <summary>
    /// The PIN field starts hidden and reports on end of edit; Pin content type accepts digits
    /// only, up to 12.
    /// </summary>
    void CriarSenhaCobrar(Transform parent, Font arial)
    {
        GameObject senha = new GameObject("Senha", typeof(RectTransform), typeof(Image), typeof(InputField));
        RectTransform rs = senha.GetComponent<RectTransform>();
        rs.SetParent(parent, false);
        rs.anchorMin = rs.anchorMax = new Vector2(0.5f, 0.5f);
        rs.pivot = new Vector2(0.5f, 0.5f);
        rs.anchoredPosition = new Vector2(0f, -140f);
        rs.sizeDelta = new Vector2(300, 50);
        senha.GetComponent<Image>().color = Color.white;
        Text txSenha = CriarTextoCobrar(senha.transform, "Texto", Vector2.zero, new Vector2(280, 44), string.Empty, Color.black, 30, arial, FontStyle.Bold, TextAnchor.MiddleCenter);
        Text placeholder = CriarTextoCobrar(senha.transform, "Placeholder", Vector2.zero, new Vector2(280, 44), "SENHA", new Color(0.5f, 0.5f, 0.5f), 24, arial, FontStyle.Italic, TextAnchor.MiddleCenter);
        campoSenha = senha.GetComponent<InputField>();
        campoSenha.textComponent = txSenha;
        campoSenha.placeholder = placeholder;
        campoSenha.contentType = InputField.ContentType.Pin;
        campoSenha.characterLimit = 12;
        campoSenha.onEndEdit.AddListener(ConfirmarCobrarSenha);
        senha.SetActive(false);
    }

    /// <summary>
    /// On the third tap the count restarts and an empty, focused field is shown.
    /// </summary>
    void PressionarCobrar()
    {
        cobrarSenhaToques++;
        if (cobrarSenhaToques < 3 || campoSenha == null) return;
        cobrarSenhaToques = 0;
        campoSenha.text = string.Empty;
        campoSenha.gameObject.SetActive(true);
        campoSenha.ActivateInputField();
    }

    /// <summary>
    /// Ignores empty input and calls after the screen closed; the field is cleared and hidden
    /// whether or not the value matches the stored "pgtPass" preference, which falls back to a
    /// literal when unset.
    /// </summary>
    void ConfirmarCobrarSenha(string valor)
    {
        if (!cobrarAberta || campoSenha == null || string.IsNullOrEmpty(valor)) return;
        bool senhaOk = valor == PlayerPrefs.GetString("pgtPass", "1234");
        campoSenha.text = string.Empty;
        campoSenha.gameObject.SetActive(false);
        if (!senhaOk) return;
        GlobalDatabase.MarcaOrigemSaida("senha");
        ConfirmarCobrar();
    }

    /// <summary>
    /// Texts are centered on the given offset, never wrap and ignore raycasts, so they do not block
    /// the panel's tap counter.
    /// </summary>
    Text CriarTextoCobrar(Transform parent, string nome, Vector2 pos, Vector2 tamanho, string texto, Color cor, int tamanhoFonte, Font fonte, FontStyle estilo, TextAnchor alinhamento)
    {
        GameObject o = new GameObject(nome, typeof(RectTransform), typeof(Text));
        RectTransform r = o.GetComponent<RectTransform>();
        r.SetParent(parent, false);
        r.anchorMin = r.anchorMax = new Vector2(0.5f, 0.5f);
        r.pivot = new Vector2(0.5f, 0.5f);
        r.anchoredPosition = pos;
        r.sizeDelta = tamanho;
        Text t = o.GetComponent<Text>();
        t.text = texto;
        t.color = cor;
        t.fontSize = tamanhoFonte;
        if (fonte != null) t.font = fonte;
        t.fontStyle = estilo;
        t.alignment = alinhamento;
        t.horizontalOverflow = HorizontalWrapMode.Overflow;
        t.verticalOverflow = VerticalWrapMode.Overflow;
        t.raycastTarget = false;
        return t;
    }

    #endregion

    #region Historico de jogadas (PlayerPrefs + tela unica, simples)

    /// <summary>
    /// Appends one line with time, total bet, prize and credit, keeping only the newest
    /// HISTORICO_MAX lines, then hands the reels and jackpot values to LogJogada, passing the
    /// credit minus this round's prize.
    /// </summary>
    void RegistrarJogada(SlotSevenResultado r, int totalReais)
    {
        if (hist == null) CarregarHistorico();
        int credMaquina = GetServerCredito();
        int apVal = aposta * linhas;
        // Fixed widths (3, 5 and 6) keep the columns aligned under the header that AbrirHistorico
        // writes.
        string linha = string.Format("{0}  ap:{1,3}  pr:{2,5}  cred:{3,6}", DateTime.Now.ToString("HH:mm:ss"), apVal, totalReais, credMaquina);
        hist.Add(linha);
        if (hist.Count > HISTORICO_MAX) hist.RemoveAt(0);
        SalvarHistorico();
        try
        {
            if (LogJogada.instance != null)
            {
                // A result without reels is sent as an all-zero 5 by 3 grid.
                int[,] m = r != null && r.rolos != null ? r.rolos : new int[5, 3];
                double[] acumAntes = new double[4];
                if (database != null) for (int a = 0; a < 4; a++) acumAntes[a] = database.GetAcumulado(a);
                string idProd = GlobalDatabase.Instance != null ? GlobalDatabase.Instance.DeviceID : string.Empty;
                LogJogada.instance.setSlot(m, acumAntes, idProd, aposta, linhas, credMaquina - totalReais);
                LogJogada.instance.setLastParms(totalReais, credMaquina, "SlotSeven", jogaAuto, new int[6]);
            }
        }
        catch (Exception e) { Debug.LogWarning("[SlotSeven] envio LogJogada falhou: " + e.Message); }
    }

    /// <summary>
    /// Writes the count and one key per line; keys above the count from longer lists stay stored
    /// but are never read back.
    /// </summary>
    void SalvarHistorico()
    {
        try
        {
            int qtd = hist.Count;
            PlayerPrefs.SetInt("SlotSeven_HistN", qtd);
            for (int i = 0; i < qtd; i++)
                PlayerPrefs.SetString("SlotSeven_Hist" + i, hist[i]);
        }
        catch { }
    }

    /// <summary>
    /// Appends to the existing list, so it is only called while hist is still null.
    /// </summary>
    void CarregarHistorico()
    {
        if (hist == null) hist = new List<string>();
        int qtd = PlayerPrefs.GetInt("SlotSeven_HistN", 0);
        for (int i = 0; i < qtd; i++)
        {
            string l = PlayerPrefs.GetString("SlotSeven_Hist" + i, string.Empty);
            if (!string.IsNullOrEmpty(l)) hist.Add(l);
        }
    }

    /// <summary>
    /// Shows lines newest first by walking the list backwards.
    /// </summary>
    void AbrirHistorico()
    {
        if (hist == null) CarregarHistorico();
        if (histPainel == null) MontarTelaHistorico();
        if (histPainel == null) return;
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("REGISTRO DE JOGADAS  (as " + HISTORICO_MAX + " ultimas)");
        sb.AppendLine("hora        aposta  premio  credito");
        sb.AppendLine("----------------------------------------");
        if (hist.Count == 0)
            sb.AppendLine("(sem jogadas ainda nesta sessao)");
        else
            for (int i = hist.Count - 1; i >= 0; i--)
                sb.AppendLine(hist[i]);
        if (histTexto != null) histTexto.text = sb.ToString();
        histPainel.SetActive(true);
    }

    void FecharHistorico()
    {
        if (histPainel != null) histPainel.SetActive(false);
    }

    /// <summary>
    /// The full-screen backdrop is a button that closes the panel; the inner panel has an empty
    /// handler so clicks on it are absorbed instead of reaching the backdrop.
    /// </summary>
    void MontarTelaHistorico()
    {
        try
        {
            Canvas canvas = null;
            if (btSair != null) canvas = btSair.GetComponentInParent<Canvas>();
            if (canvas == null) canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
            if (canvas == null) return;
            histPainel = new GameObject("TelaHistoricoSlot", typeof(RectTransform), typeof(Image), typeof(Button));
            RectTransform bg = histPainel.GetComponent<RectTransform>();
            bg.SetParent(canvas.transform, false);
            bg.anchorMin = Vector2.zero; bg.anchorMax = Vector2.one; bg.offsetMin = Vector2.zero; bg.offsetMax = Vector2.zero;
            histPainel.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.85f);
            histPainel.GetComponent<Button>().onClick.AddListener(FecharHistorico);
            GameObject panel = new GameObject("Painel", typeof(RectTransform), typeof(Image), typeof(Button));
            RectTransform rp = panel.GetComponent<RectTransform>();
            rp.SetParent(histPainel.transform, false);
            rp.anchorMin = rp.anchorMax = new Vector2(0.5f, 0.5f);
            rp.pivot = new Vector2(0.5f, 0.5f);
            rp.sizeDelta = new Vector2(1000, 800);
            rp.anchoredPosition = Vector2.zero;
            panel.GetComponent<Image>().color = new Color(0.08f, 0.08f, 0.12f, 0.98f);
            panel.GetComponent<Button>().onClick.AddListener(delegate { });   // clicks no painel nao fecham
            GameObject t = new GameObject("Txt", typeof(RectTransform), typeof(Text));
            RectTransform tr = t.GetComponent<RectTransform>();
            tr.SetParent(panel.transform, false);
            tr.anchorMin = Vector2.zero; tr.anchorMax = Vector2.one; tr.offsetMin = new Vector2(30, 60); tr.offsetMax = new Vector2(-30, -30);
            histTexto = t.GetComponent<Text>();
            histTexto.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            histTexto.color = Color.white;
            histTexto.alignment = TextAnchor.UpperLeft;
            histTexto.fontSize = 22;
            histTexto.horizontalOverflow = HorizontalWrapMode.Overflow;
            histTexto.verticalOverflow = VerticalWrapMode.Overflow;
            histTexto.raycastTarget = false;
            GameObject hint = new GameObject("Hint", typeof(RectTransform), typeof(Text));
            RectTransform hr = hint.GetComponent<RectTransform>();
            hr.SetParent(panel.transform, false);
            hr.anchorMin = new Vector2(0, 0); hr.anchorMax = new Vector2(1, 0); hr.pivot = new Vector2(0.5f, 0f);
            hr.anchoredPosition = new Vector2(0, 15); hr.sizeDelta = new Vector2(0, 30);
            Text ht = hint.GetComponent<Text>();
            ht.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            ht.text = "Clique fora do painel para fechar";
            ht.color = new Color(0.7f, 0.7f, 0.7f);
            ht.alignment = TextAnchor.MiddleCenter;
            ht.fontSize = 18;
            ht.raycastTarget = false;
            histPainel.SetActive(false);
        }
        catch (Exception e) { Debug.LogWarning("[SlotSeven] MontarTelaHistorico falhou: " + e.Message); }
    }

    #endregion

    #region Menu do jogo

    /// <summary>
    /// Toggles the menu; the COBRAR option's visibility is recomputed from Configs.showCobrar every
    /// time, and shown when no Configs exists.
    /// </summary>
    void PressionarSair()
    {
        if (girando) return;
        if (telaMenu == null) MontarTelaMenu();
        if (telaMenu == null) return;
        Transform btCobrar = AchaFilho(telaMenu.transform, "bt_COBRAR");
        if (btCobrar != null) btCobrar.gameObject.SetActive(Configs.Instance == null || Configs.Instance.showCobrar);
        telaMenu.SetActive(!telaMenu.activeSelf);
    }

    void FecharMenu()
    {
        if (telaMenu != null) telaMenu.SetActive(false);
    }

    void MontarTelaMenu()
    {
        try { MontarMenuJogo(); }
        catch (Exception e) { Debug.LogWarning("[SlotSeven] MontarMenuJogo falhou: " + e.Message); }
    }

    /// <summary>
    /// Same layering as the history screen: backdrop click closes, panel click is absorbed.
    /// </summary>
    void MontarMenuJogo()
    {
        Canvas canvas = null;
        if (btSair != null) canvas = btSair.GetComponentInParent<Canvas>();
        if (canvas == null) canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
        if (canvas == null) return;
        telaMenu = new GameObject("MenuJogoSlot", typeof(RectTransform), typeof(Image), typeof(Button));
        RectTransform bg = telaMenu.GetComponent<RectTransform>();
        bg.SetParent(canvas.transform, false);
        bg.anchorMin = Vector2.zero; bg.anchorMax = Vector2.one; bg.offsetMin = Vector2.zero; bg.offsetMax = Vector2.zero;
        telaMenu.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.55f);
        telaMenu.GetComponent<Button>().onClick.AddListener(FecharMenu);
        GameObject painel = new GameObject("Painel", typeof(RectTransform), typeof(Image));
        RectTransform rp = painel.GetComponent<RectTransform>();
        rp.SetParent(telaMenu.transform, false);
        rp.anchorMin = rp.anchorMax = new Vector2(0.5f, 0.5f);
        rp.pivot = new Vector2(0.5f, 0.5f);
        rp.sizeDelta = new Vector2(540, 640);
        rp.anchoredPosition = Vector2.zero;
        painel.GetComponent<Image>().color = new Color(0.15f, 0.08f, 0.08f, 0.95f);
        Button btPainel = painel.AddComponent<Button>();
        btPainel.onClick.AddListener(delegate { });   // clicks no painel nao fecham
        _MenuOpcao(painel.transform, 210f, "MENU", new Color(0.55f, 0.55f, 0.55f), MenuSair);
        _MenuOpcao(painel.transform, 70f, "REGISTRO DE JOGADA", new Color(0.1f, 0.55f, 0.85f), MenuHistorico);
        _MenuOpcao(painel.transform, -70f, "COBRAR", new Color(0.1f, 0.65f, 0.2f), MenuCobrar);
        _MenuOpcao(painel.transform, -210f, "PIX", new Color(0.9f, 0.7f, 0.1f), MenuPix);
        telaMenu.SetActive(false);
    }

    /// <summary>
    /// The object name is "bt_" plus the label with spaces as underscores, which is how
    /// PressionarSair finds "bt_COBRAR". A click closes the menu before running the action.
    /// </summary>
    void _MenuOpcao(Transform parent, float y, string texto, Color cor, UnityAction acao)
    {
        GameObject o = new GameObject("bt_" + texto.Replace(' ', '_'), typeof(RectTransform), typeof(Image), typeof(Button));
        RectTransform r = o.GetComponent<RectTransform>();
        r.SetParent(parent, false);
        r.anchorMin = r.anchorMax = new Vector2(0.5f, 0.5f);
        r.pivot = new Vector2(0.5f, 0.5f);
        r.sizeDelta = new Vector2(480, 120);
        r.anchoredPosition = new Vector2(0, y);
        o.GetComponent<Image>().color = cor;
        UnityEvent ev = o.GetComponent<Button>().onClick;
        ev.AddListener(delegate { FecharMenu(); acao(); });
        GameObject t = new GameObject("Txt", typeof(RectTransform), typeof(Text));
        RectTransform tr = t.GetComponent<RectTransform>();
        tr.SetParent(o.transform, false);
        tr.anchorMin = Vector2.zero; tr.anchorMax = Vector2.one; tr.offsetMin = Vector2.zero; tr.offsetMax = Vector2.zero;
        Text tx = t.GetComponent<Text>();
        tx.text = texto;
        tx.color = Color.white;
        tx.alignment = TextAnchor.MiddleCenter;
        tx.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        tx.resizeTextForBestFit = true;
        tx.resizeTextMinSize = 12;
        tx.resizeTextMaxSize = 60;
        tx.raycastTarget = false;
    }

    void MenuSair() { Sair(); }
    void MenuHistorico() { AbrirHistorico(); }
    /// <summary>
    /// Checks spin, open screen and credit first so the player gets a message instead of a silent
    /// refusal from AbrirCobrar.
    /// </summary>
    void MenuCobrar()
    {
        if (girando || cobrarAberta) return;
        if (GetServerCredito() <= 0) { DefinirMensagem("SEM CREDITO\nPARA COBRAR"); return; }
        AbrirCobrar();
    }

    void BtCobrarCancelar()
    {
        if (!cobrarAberta) return;
        if (campoSenha != null) campoSenha.gameObject.SetActive(false);
        if (telaCobrar != null) telaCobrar.SetActive(false);
        cobrarAberta = false;
        cobrarSenhaToques = 0;
    }

    /// <summary>
    /// Requires Pix to be enabled and the Pix UI to exist; unsubscribing before subscribing keeps a
    /// single handler across repeated opens.
    /// </summary>
    void MenuPix()
    {
        if (SystemConfig.Instance == null || !SystemConfig.Instance.pixEnabled) { Debug.Log("[SlotSeven] Pix: nao habilitado no SystemConfig"); return; }
        if (PixManager.instance == null || PixManager.instance.pixUI == null) { Debug.Log("[SlotSeven] Pix: PixManager.instance/pixUI == null (Persistent nao presente na cena)"); return; }
        GarantirCameraUI();
        PixManager.instance.onPix -= OnPixExecutado;
        PixManager.instance.onPix += OnPixExecutado;
        PixManager.instance.pixUI.SetActive(true);
    }

    /// <summary>
    /// The handler removes itself, so each menu open refreshes the display once after a payment.
    /// </summary>
    void OnPixExecutado()
    {
        if (PixManager.instance != null) PixManager.instance.onPix -= OnPixExecutado;
        AtualizarDisplay();
    }

    /// <summary>
    /// Subscribes here and unsubscribes in OnDisable, with the same remove-then-add pattern against
    /// duplicates.
    /// </summary>
    void OnEnable()
    {
        if (LockCheck.instance != null) { LockCheck.instance.onPay -= OnDatabasePay; LockCheck.instance.onPay += OnDatabasePay; }
    }

    void OnDisable()
    {
        if (PixManager.instance != null) PixManager.instance.onPix -= OnPixExecutado;
        if (LockCheck.instance != null) LockCheck.instance.onPay -= OnDatabasePay;
    }

    #endregion

    #region Teclas do jogo

    /// <summary>
    /// Order decides priority: Pix, PIN entry and the cash-out screen block all keys, N+Y exits, T
    /// drives help, open help takes only F/G for speed, an open menu blocks the rest.
    /// </summary>
    void TickTeclasJogo()
    {
        if (PixManager.PixAberto) return;
        if (campoSenha != null && campoSenha.gameObject.activeInHierarchy) return;
        if (cobrarAberta) return;

        // N + Y juntos: sair
        bool teclaN = Input.GetKey(KeyCode.N);
        bool teclaY = Input.GetKey(KeyCode.Y);
        // Y and N are also line keys, so pressing one of them alone selects 1 or 20 lines.
        if (teclaN && teclaY) { if (!cintoAtivo) { cintoAtivo = true; Sair(); } return; }
        cintoAtivo = false;

        if (Input.GetKeyDown(KeyCode.T)) { AlternarAjuda(); return; }
        if (painelAjuda != null && painelAjuda.activeInHierarchy)
        {
            if (helpPagina == 3)
            {
                if (Input.GetKeyDown(KeyCode.F)) AjustarVelocidade(-1);
                else if (Input.GetKeyDown(KeyCode.G)) AjustarVelocidade(1);
            }
            return;
        }
        if (telaMenu != null && telaMenu.activeSelf) return;

        if (Input.GetKeyDown(KeyCode.B)) { PressionarJogarModo(); return; }
        if (Input.GetKeyDown(KeyCode.F)) { if (!girando && !jogaAuto) ApostaMaxima(); return; }
        if (Input.GetKeyDown(KeyCode.G)) { ApostaMais(); return; }
        if (Input.GetKeyDown(KeyCode.V)) { AlternarJogaAuto(); return; }

        // Key k[i] selects c[i] lines, e.g. H gives 9 lines; during a spin any of them requests a
        // stop instead, and in autoplay they do nothing.
        int[] c = new int[] { 1, 5, 9, 15, 20 };
        KeyCode[] k = new KeyCode[] { KeyCode.Y, KeyCode.J, KeyCode.H, KeyCode.M, KeyCode.N };
        for (int i = 0; i < k.Length; i++)
            if (Input.GetKeyDown(k[i]))
            {
                if (girando) paradaPedida = true;
                else if (!jogaAuto) EscolherLinhas(c[i]);
                return;
            }
    }

    /// <summary>
    /// Same decision order as releasing GIRAR: confirm a safe pick, else leave autoplay, else skip
    /// the spin animation, else start a spin.
    /// </summary>
    void PressionarJogarModo()
    {
        if (bonusAguardandoCofre) { paradaPedida = true; return; }
        if (jogaAuto) { SetJogaAuto(false); return; }
        if (girando) { paradaPedida = true; return; }
        Girar();
    }

    /// <summary>
    /// Turning autoplay on also spins at once when idle; later spins are chained by the end of
    /// RodadaRoutine.
    /// </summary>
    void AlternarJogaAuto()
    {
        if (jogaAuto) { SetJogaAuto(false); return; }
        SetJogaAuto(true);
        if (!girando) Girar();
    }

    void EscolherLinhas(int n)
    {
        if (girando) return;
        linhas = Mathf.Clamp(n, 1, 20);
        AtualizarDisplay();
        AcenderLinhasTodas();
    }

    #endregion

    #region Display

    void OnDatabasePay()
    {
        GetDbValues();
        AtualizarDisplay();
    }

    void GetDbValues()
    {
        if (txtCredito != null) txtCredito.text = GetServerCredito().ToString();
        AtualizarTotal();
    }

    /// <summary>
    /// Shows jackpot slot 2 with two decimals.
    /// </summary>
    void AtualizarTotal()
    {
        if (txtAcumulado == null) return;
        if (database == null) database = new Database(JOGO);
        txtAcumulado.text = database.GetAcumulado(2).ToString("N2");
    }

    /// <summary>
    /// txtLinhas shows the total bet, aposta times linhas, not the line count: bet 5 on 20 lines
    /// shows 100.
    /// </summary>
    void AtualizarDisplay()
    {
        if (txtCredito != null) txtCredito.text = GetServerCredito().ToString();
        if (txtAposta != null) txtAposta.text = aposta.ToString();
        if (txtLinhas != null) txtLinhas.text = (aposta * linhas).ToString();
        AtualizarTotal();
        AtualizarGlobosAposta();
        AtualizarDisplayCartela();
    }

    void HabilitarBotoes(bool ativo)
    {
        if (btApostaMais != null) btApostaMais.interactable = ativo;
        if (btApostaMenos != null) btApostaMenos.interactable = ativo;
        if (btLinhasMais != null) btLinhasMais.interactable = ativo;
        if (btLinhasMenos != null) btLinhasMenos.interactable = ativo;
    }

    void DefinirMensagem(string texto)
    {
        if (txtMensagem != null) txtMensagem.text = texto;
    }

    void PlaySFX(AudioClip clip)
    {
        if (audioSource == null || clip == null) return;
        audioSource.PlayOneShot(clip);
    }

    #endregion

    #region Credito por tecla

    /// <summary>
    /// R opens the cash-out screen or confirms it when already open; the admin key is 4 in
    /// interface mode 0 and L otherwise; keyboard credit works only when the database allows it.
    /// </summary>
    void TickDebugKeys()
    {
        if (database == null) database = new Database(JOGO);
        if (PixManager.PixAberto) return;
        if (campoSenha != null && campoSenha.gameObject.activeInHierarchy) return;

        // Without a SystemConfig the key layout of interface mode 2 is used.
        int interfaceMode = SystemConfig.Instance != null ? SystemConfig.Instance.InterfaceMode : 2;

        // R: abre a tela de cobrar (ou confirma, se ja aberta)
        if (Input.GetKeyDown(KeyCode.R) && !girando)
        {
            if (cobrarAberta) ConfirmarCobrar();
            else AbrirCobrar();
            return;
        }

        bool teclaAdm = interfaceMode == 0
            ? Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4)
            : Input.GetKeyDown(KeyCode.L);
        if (teclaAdm && AdmScreen.Instance != null) { AdmScreen.Instance.showAdm(); return; }

        if (!database.GetCreditosPorTeclado()) return;

        if (interfaceMode == 0)
        {
            if (Input.GetKeyDown(KeyCode.P)) poeCredito(100);
            if (Input.GetKeyDown(KeyCode.X)) poeCredito(50);
            return;
        }

        // Alpha0 + k and Keypad0 + k rely on the digit key codes being consecutive in the enum, so
        // k = 3 reads the 3 keys.
        for (int k = 1; k <= 7; k++)
        {
            if (!Input.GetKeyDown(KeyCode.Alpha0 + k) && !Input.GetKeyDown(KeyCode.Keypad0 + k)) continue;
            int credit = EntradaPorTecla(k, interfaceMode);
            if (credit > 0)
            {
                Debug.Log("[SlotSeven] tecla " + k + " (interface " + interfaceMode + ") -> +" + credit + " credito");
                poeCredito(credit);
            }
        }
    }

    /// <summary>
    /// Credito por tecla. Retorna o credito adicionado (>0) ou 0 se a tecla nao manda nada neste interfaceMode.
    /// </summary>
    public int EntradaTecla(int valor)
    {
        // Same key table as TickDebugKeys, for callers outside the keyboard loop; returns 0 and
        // changes nothing when the key has no value.
        if (database == null) database = new Database(JOGO);
        int interfaceMode = SystemConfig.Instance != null ? SystemConfig.Instance.InterfaceMode : 2;
        int credit = EntradaPorTecla(valor, interfaceMode);
        if (credit > 0) poeCredito(credit);
        return credit;
    }

    /// <summary>So CALCULA o credito da tecla (sem mexer no saldo).</summary>
    static int EntradaPorTecla(int valor, int interfaceMode)
    {
        // Mode 1 key 3 gives 500 and mode 2 key 3 gives 1000; mode 0, any other mode and keys
        // outside 1..7 give 0.
        if (interfaceMode == 1)
            switch (valor)
            {
                case 1: return 100;
                case 2: return 200;
                case 3: return 500;
                case 4: return 1000;
                case 5: return 2000;
                case 6: return 5000;
                case 7: return 10000;
            }
        else if (interfaceMode == 2)
            switch (valor)
            {
                case 1: return 100;
                case 2: return 500;
                case 3: return 1000;
                case 4: return 2000;
                case 5: return 5000;
                case 6: return 10000;
                case 7: return 20000;
            }
        return 0;
    }

    public void poeCredito(int valor)
    {
        // Zero and negative amounts are ignored; the activity reset runs even when no
        // GlobalDatabase exists.
        if (valor <= 0) return;
        if (database == null) database = new Database(JOGO);
        if (server != null) server.resetActivity();
        if (GlobalDatabase.Instance != null)
        {
            database.GetCredito();
            database.InsertCreditsFromExternal(valor, 1);
        }
        GetDbValues();
        AtualizarDisplay();
    }

    #endregion

    #region Servidor (cobrar / valor recebido)

    /// <summary>
    /// tipo 0 makes one attempt; tipo 1 (confirmed cash-out) retries up to five times, three
    /// seconds apart, stopping at the first response without error.
    /// </summary>
    IEnumerator InsertCreditosRoutine(int tipo)
    {
        if (GlobalDatabase.Instance == null || Configs.Instance == null || Configs.Instance.Server == null) yield break;
        string url = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID + "&tipo=" + tipo;
        for (int dte = 0; dte < (tipo == 1 ? 5 : 1); dte++)
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error)) yield break;
            yield return new WaitForSeconds(3f);
        }
    }

    /// <summary>
    /// Reads the server value after 0.1 s; a positive value is added as credit, a -7 requests a
    /// cash-out, deferred with cobrarPendente while a spin is running.
    /// </summary>
    IEnumerator ProcessarValorRecebidoRoutine()
    {
        fechandoReq = true;
        yield return new WaitForSeconds(0.1f);
        if (server != null)
        {
            int valor = (int)server.getValor();
            if (valor > 0)
            {
                if (database != null && GlobalDatabase.Instance != null)
                {
                    database.GetCredito();
                    // With useCentavosBingo the value is scaled, e.g. 10 with a factor of 100
                    // inserts 1000.
                    int creditos = server.useCentavosBingo ? valor * database.GetCentavosBingo() : valor;
                    database.InsertCreditsFromExternal(creditos, 2);
                }
                server.resetValor();
                GetDbValues();
                AtualizarDisplay();
            }
            else if (valor == -7)
            {
                server.resetValor();
                if (girando) cobrarPendente = true;
                else CobrarPeloSite();
            }
        }
        fechandoReq = false;
    }

    /// <summary>
    /// Requires credit only when the screen is closed: the first request opens it, a request while
    /// it is open confirms it.
    /// </summary>
    void CobrarPeloSite()
    {
        if (!cobrarAberta && GetServerCredito() <= 0) return;
        GlobalDatabase.MarcaOrigemSaida("site");
        if (!cobrarAberta) AbrirCobrar();
        else ConfirmarCobrar();
    }

    public void CashOut()
    {
        if (girando) return;
        if (database != null && GlobalDatabase.Instance != null) database.CashOut();
        GetDbValues();
        AtualizarDisplay();
    }

    /// <summary>
    /// Integer division drops the remainder: 1030 cents at coin 25 shows 41 credits.
    /// </summary>
    int GetServerCredito()
    {
        if (database == null) database = new Database(JOGO);
        if (GlobalDatabase.Instance == null) return 0;
        return database.GetCredito() / Coin;
    }

    /// <summary>
    /// Adds a signed cent amount and clamps the stored credit at 0.
    /// </summary>
    void AjustarCredito(int centavos)
    {
        if (centavos == 0) return;
        if (database == null) database = new Database(JOGO);
        if (GlobalDatabase.Instance == null) return;
        database.SetCredito(Mathf.Max(0, database.GetCredito() + centavos));
    }

    #endregion

    #region Jogar Auto (GIRAR): hold-para-auto

    /// <summary>
    /// Clearing onClick keeps the button from spinning twice per tap; the image is kept so autoplay
    /// can tint it.
    /// </summary>
    void EstilizarBotao(Button btn)
    {
        if (btn == null) return;
        imgBtGirar = btn.GetComponent<Image>();
        btn.onClick.RemoveAllListeners();
        EventTrigger trig = btn.GetComponent<EventTrigger>();
        if (trig == null) trig = btn.gameObject.AddComponent<EventTrigger>();
        trig.triggers.Clear();
        EventTrigger.Entry ptDown = new EventTrigger.Entry();
        ptDown.eventID = EventTriggerType.PointerDown;
        ptDown.callback.AddListener((data) => { OnPressStart(); });
        trig.triggers.Add(ptDown);
        EventTrigger.Entry ptUp = new EventTrigger.Entry();
        ptUp.eventID = EventTriggerType.PointerUp;
        ptUp.callback.AddListener((data) => { OnPressEnd(); });
        trig.triggers.Add(ptUp);
    }

    void OnPressStart()
    {
        holdStart = Time.time;
    }

    /// <summary>
    /// Only a press shorter than holdLimite acts here; a longer press was already turned into
    /// autoplay by TickHoldAuto, which reset holdStart to -1, so this release returns at the first
    /// check.
    /// </summary>
    void OnPressEnd()
    {
        if (holdStart < 0f) return;
        float held = Time.time - holdStart;
        holdStart = -1f;
        if (held >= holdLimite) return;
        if (bonusAguardandoCofre) { paradaPedida = true; return; }
        if (jogaAuto) { SetJogaAuto(false); return; }
        if (girando) { paradaPedida = true; return; }
        Girar();
    }

    /// <summary>
    /// Fires while the button is still held, as soon as five seconds pass.
    /// </summary>
    void TickHoldAuto()
    {
        if (holdStart < 0f) return;
        if (Time.time - holdStart >= holdLimite)
        {
            holdStart = -1f;
            SetJogaAuto(true);
            Girar();
        }
    }

    /// <summary>
    /// Stops any previous blink before starting a new one so only one PiscarJogaAuto runs.
    /// </summary>
    void SetJogaAuto(bool ativo)
    {
        jogaAuto = ativo;
        if (piscaAuto != null) { StopCoroutine(piscaAuto); piscaAuto = null; }
        if (imgBtGirar != null) imgBtGirar.color = ativo ? green : Color.white;
        if (btGirar != null)
        {
            Text t = btGirar.GetComponentInChildren<Text>(true);
            if (t != null) t.text = ativo ? "JOGA\nAUTO" : "JOGAR";
        }
        if (ativo) piscaAuto = StartCoroutine(PiscarJogaAuto());
    }

    /// <summary>
    /// Alternates the two greens every 0.4 s while autoplay lasts, then restores white.
    /// </summary>
    IEnumerator PiscarJogaAuto()
    {
        bool claro = false;
        while (jogaAuto)
        {
            if (imgBtGirar != null) imgBtGirar.color = claro ? darkgreen : green;
            claro = !claro;
            yield return new WaitForSeconds(0.4f);
        }
        if (imgBtGirar != null) imgBtGirar.color = Color.white;
        piscaAuto = null;
    }

    #endregion

    #region Giro

    /// <summary>
    /// Everything that changes money happens here before any animation: bet of 5 x 20 = 100 credits
    /// at coin 25 removes 2500 cents, the engine decides the result, and the prize plus any jackpot
    /// is added to the stored credit at once.
    /// </summary>
    public void Girar()
    {
        if (girando || engine == null) return;
        // A blocked server credit manager stops the spin with no message or sound.
        if (ServerCreditManager.Instance != null && ServerCreditManager.Instance.IsBlocked()) return;
        int custo = aposta * linhas;
        int credito = GetServerCredito();
        if (cobrarAberta) return;
        if (credito < custo)
        {
            PlaySFX(somSemCredito);
            DefinirMensagem("CRÉDITO\nINSUFICIENTE");
            if (jogaAuto) SetJogaAuto(false);
            return;
        }
        int custoCentavos = custo * Coin;
        AjustarCredito(-custoCentavos);
        // Bet and prize statistics go to the database when one is active, otherwise to Rtp.
        if (database != null && GlobalDatabase.Instance != null) database.IncreaseApostado(custoCentavos);
        else Rtp.Apostou(custoCentavos);

        // The jackpot can only be released on a 20-line bet, either when slot 2 has reached the
        // stored random target or when the database unlock flag is 1.
        bool todasLinhas = linhas >= 20;
        bool destravado = database != null && database.GetDestrava() == 1 && todasLinhas;
        bool alvoAtingido = todasLinhas && database != null && database.GetAcumulado(2) >= AlvoAcumulado();
        bool liberaAcumulado = alvoAtingido || destravado;
        engine.permitirCincoSetes = liberaAcumulado;
        // The engine receives the credit left after the bet, the PodePagar check in screen
        // credits, and whether Rtp says a payout is needed.
        SlotSevenResultado r = engine.JogarComRtp(aposta, linhas, credito - custo, PodePagar, Rtp.PrecisaPagar());
        // When the jackpot is released but the engine's result did not win it, the result is
        // replaced by engine.Forcar with argument 3.
        if (liberaAcumulado && !r.ganhouAcumulado) r = engine.Forcar(3, aposta, linhas, credito - custo);
        // Only spins that do not win the jackpot feed it.
        if (!r.ganhouAcumulado) AlimentarAcumulado(custo, r.Total);

        int acumulado = 0;
        if (liberaAcumulado && r.ganhouAcumulado && database != null)
        {
            // Slot 2 is read as a currency value and turned into cents, e.g. 1234.56 becomes
            // 123456, before the slot is reset to its starting value and a new target is drawn.
            acumulado = (int)Math.Round(database.GetAcumulado(2) * 100d);
            database.SetAcumulado(2, database.acum3ini);
            if (server != null) server.acumMax = database.acum3ini;
            if (destravado) StartCoroutine(UpdateTravarAcumulado());
            NovoAlvoAcumulado();
        }

        // Read before the prize is added, so the counters can climb from this value to the real
        // balance.
        creditoBase = GetServerCredito();
        int premio = r.Total * Coin;
        int pago = premio + acumulado;
        if (pago > 0)
        {
            AjustarCredito(pago);
            if (database != null && GlobalDatabase.Instance != null) database.IncreasePremiado(premio);
            else Rtp.Premiou(premio);
        }
        // The jackpot is passed in screen credits, so 123456 cents at coin 25 becomes 4938.
        StartCoroutine(RodadaRoutine(r, acumulado / Coin));
    }

    /// <summary>
    /// Converts the engine's screen-credit amount to cents for Rtp.
    /// </summary>
    bool PodePagar(int valor)
    {
        return Rtp.PodePagar(valor * Coin);
    }

    /// <summary>
    /// Only animates a result already paid in Girar; it shows creditoBase first and lets the
    /// counters add the prize visually. premioPendente restarts at 0 so the displayed prize starts
    /// empty.
    /// </summary>
    IEnumerator RodadaRoutine(SlotSevenResultado r, int acumulado)
    {
        girando = true;
        paradaPedida = false;
        premioPendente = 0;
        if (!jogaAuto) TextoBotao(btGirar, "PARAR");
        HabilitarBotoes(false);
        DefinirMensagem(TextoRodape());
        CriarLinhasPagamento();
        LimparCartela();
        ResetarBolas();
        if (premioCor != null) { StopCoroutine(premioCor); premioCor = null; }
        if (txtPremio != null) txtPremio.text = string.Empty;
        if (txtCredito != null) txtCredito.text = creditoBase.ToString();
        PlaySFX(somGiro);
        // Waits for all five reels to stop before any prize display.
        yield return StartCoroutine(GirarRolos(r));

        if (!jogaAuto) TextoBotao(btGirar, "JOGAR");
        // The total message sums line prize, card prize and jackpot in screen credits.
        int total = r.premio + r.premioBingo + acumulado;
        if (r.bonusAberto && r.bonus != null)
        {
            // In a bonus round the line win is shown but not counted on its own; line and card
            // prizes are counted together after the card is played.
            if (r.premio > 0) yield return StartCoroutine(MostrarLinhasGanhadoras(r));
            yield return StartCoroutine(BonusRoutine(r));
            if (r.premio + r.premioBingo > 0) yield return StartCoroutine(PagarBonus(r.premio + r.premioBingo));
        }
        else if (r.premio > 0)
        {
            yield return StartCoroutine(MostrarLinhasGanhadoras(r));
            DefinirMensagem(Idioma.Get("Ganhou") + "\n" + r.premio);
            yield return StartCoroutine(ContarPremio(r.premio));
        }
        if (acumulado > 0)
        {
            DefinirMensagem("ACUMULADO! " + acumulado);
            yield return StartCoroutine(AnimarAcumulado());
            yield return StartCoroutine(ContarPremio(acumulado));
        }

        if (total <= 0) DefinirMensagem(TextoNoticia());
        else DefinirMensagem("VALOR TOTAL\n" + total);
        AtualizarDisplay();
        HabilitarBotoes(true);
        paradaPedida = false;
        girando = false;
        // A deferred site cash-out runs after girando is cleared, because AbrirCobrar and
        // ConfirmarCobrar refuse while a spin is running.
        if (cobrarPendente)
        {
            cobrarPendente = false;
            SetJogaAuto(false);
            CobrarPeloSite();
        }
        try { RegistrarJogada(r, total); }
        catch (Exception e) { Debug.LogWarning("[SlotSeven] RegistrarJogada falhou: " + e.Message); }

        // Autoplay chains the next spin after 0.6 s only if credit still covers the bet and
        // autoplay was not switched off during that pause.
        if (jogaAuto && GetServerCredito() >= aposta * linhas)
        {
            yield return new WaitForSeconds(0.6f);
            if (jogaAuto) Girar();
        }
        else if (jogaAuto && GetServerCredito() < aposta * linhas)
            SetJogaAuto(false);
    }

    void PrepararGiro()
    {
        try { PrepararGiroCore(); }
        catch (Exception e) { Debug.LogWarning("[SlotSeven] PrepararGiro falhou: " + e.Message); }
    }

    /// <summary>
    /// Hides the blur columns, finds blur frames, makes each reel image clickable for safe picks,
    /// and binds the speed button on the help panel.
    /// </summary>
    void PrepararGiroCore()
    {
        if (blurColunas != null)
        {
            imgsBlur = new Image[blurColunas.Length];
            for (int i = 0; i < blurColunas.Length; i++)
                if (blurColunas[i] != null)
                {
                    imgsBlur[i] = blurColunas[i].GetComponent<Image>();
                    blurColunas[i].SetActive(false);
                }
        }

        // sem sprites de borrao: usa os filhos do overlay SpinAll
        if (spritesRoll == null || spritesRoll.Length == 0)
        {
            if (overlaysEsconder != null)
                foreach (GameObject g in overlaysEsconder)
                {
                    if (g == null || g.name != "SpinAll") continue;
                    List<Sprite> sprites = new List<Sprite>();
                    for (int i = 0; i < g.transform.childCount; i++)
                    {
                        Transform filho = g.transform.GetChild(i);
                        Image img = filho.GetComponent<Image>();
                        SpriteRenderer sr = filho.GetComponent<SpriteRenderer>();
                        if (img != null && img.sprite != null) sprites.Add(img.sprite);
                        else if (sr != null && sr.sprite != null) sprites.Add(sr.sprite);
                    }
                    if (sprites.Count > 0) spritesRoll = sprites.ToArray();
                }
        }

        // clique no icone escolhe o cofre no bonus
        if (icones != null)
            for (int i = 0; i < icones.Length; i++)
            {
                if (icones[i] == null) continue;
                // Copies the loop index so each click handler keeps its own flat position.
                int flat = i;
                icones[i].raycastTarget = true;
                EventTrigger trig = icones[i].GetComponent<EventTrigger>();
                if (trig == null) trig = icones[i].gameObject.AddComponent<EventTrigger>();
                EventTrigger.Entry click = new EventTrigger.Entry();
                click.eventID = EventTriggerType.PointerClick;
                click.callback.AddListener((data) => { SelecionarCofre(flat); });
                trig.triggers.Add(click);
            }

        if (painelAjuda != null)
            foreach (Transform t in painelAjuda.GetComponentsInChildren<Transform>(true))
                if (t.name == "BtSpeed") { btVelocidade = t.gameObject; break; }
        if (btVelocidade != null)
        {
            // Moved to last sibling so it draws above the rest of the help page and receives
            // clicks.
            btVelocidade.transform.SetAsLastSibling();
            Image img = btVelocidade.GetComponent<Image>();
            if (img != null) img.raycastTarget = true;
            Button bt = btVelocidade.GetComponent<Button>();
            if (bt == null) bt = btVelocidade.AddComponent<Button>();
            bt.onClick.RemoveAllListeners();
            bt.onClick.AddListener(CiclarVelocidade);
            AtualizarBotaoVelocidade();
        }
    }

    /// <summary>
    /// The button cycles and wraps to 0; the F/G keys in AjustarVelocidade stop at both ends
    /// instead.
    /// </summary>
    void CiclarVelocidade()
    {
        velocidade = (velocidade + 1) % SlotSevenConf.StopStart.Length;
        AtualizarBotaoVelocidade();
    }

    void AjustarVelocidade(int delta)
    {
        velocidade = Mathf.Clamp(velocidade + delta, 0, SlotSevenConf.StopStart.Length - 1);
        AtualizarBotaoVelocidade();
    }

    void AtualizarBotaoVelocidade()
    {
        if (btVelocidade == null || spritesVelocidade == null) return;
        if (velocidade < 0 || velocidade >= spritesVelocidade.Length || spritesVelocidade[velocidade] == null) return;
        Image img = btVelocidade.GetComponent<Image>();
        if (img != null) img.sprite = spritesVelocidade[velocidade];
    }

    /// <summary>
    /// Each 50 ms tick, column c stops once tick passes StopStart[vel] + StopInc[vel] * c. With
    /// StopStart 10 and StopInc 4, column 0 stops at tick 11 and column 4 at tick 27. A stop
    /// request ends every column in the next tick; 400 ticks is the upper bound.
    /// </summary>
    IEnumerator GirarRolos(SlotSevenResultado r)
    {
        int colunas = 5;
        int vel = Mathf.Clamp(velocidade, 0, SlotSevenConf.StopStart.Length - 1);
        // Blur needs both frames and images; columns without a blur image show random symbols
        // instead.
        bool usaBlur = spritesRoll != null && spritesRoll.Length > 0 && imgsBlur != null;
        giroOffset += 3;
        for (int c = 0; c < colunas; c++)
        {
            bool blur = usaBlur && TemBlur(c);
            EsconderColuna(c, blur);
            MostrarBlur(c, blur);
        }
        bool[] parada = new bool[colunas];
        int paradas = 0;
        for (int tick = 0; paradas < colunas && tick < 400; tick++)
        {
            for (int c = 0; c < colunas; c++)
            {
                if (parada[c]) continue;
                // Still-spinning columns either advance their blur frame, (tick + giroOffset + 4c)
                // % frames so neighbouring columns are offset, or draw random symbols 0..9.
                if (paradaPedida || tick > SlotSevenConf.StopStart[vel] + SlotSevenConf.StopInc[vel] * c)
                {
                    parada[c] = true;
                    paradas++;
                    MostrarBlur(c, false);
                    for (int lin = 0; lin < 3; lin++) MostrarSimbolo(c, lin, r.rolos[c, lin]);
                    EsconderColuna(c, false);
                    if (!paradaPedida) PlaySFX(somParada);
                }
                else if (usaBlur && TemBlur(c))
                    imgsBlur[c].sprite = spritesRoll[(tick + giroOffset + 4 * c) % spritesRoll.Length];
                else
                    for (int lin = 0; lin < 3; lin++) MostrarSimbolo(c, lin, UnityEngine.Random.Range(0, 10));
            }
            if (paradas >= colunas) break;
            yield return new WaitForSeconds(0.05f);
        }
        // When skipped, the individual stop sounds were suppressed, so one stop sound plays here.
        if (paradaPedida) PlaySFX(somParada);
        paradaPedida = false;
    }

    bool TemBlur(int coluna)
    {
        return imgsBlur != null && coluna < imgsBlur.Length && imgsBlur[coluna] != null;
    }

    /// <summary>
    /// Disabling the Image components hides the symbols under the blur without deactivating their
    /// objects.
    /// </summary>
    void EsconderColuna(int coluna, bool esconder)
    {
        if (icones == null) return;
        for (int lin = 0; lin < 3; lin++)
        {
            int flat = coluna * 3 + lin;
            if (flat >= 0 && flat < icones.Length && icones[flat] != null) icones[flat].enabled = !esconder;
        }
    }

    void MostrarBlur(int coluna, bool ativo)
    {
        if (blurColunas == null || coluna < 0 || coluna >= blurColunas.Length) return;
        if (blurColunas[coluna] != null) blurColunas[coluna].SetActive(ativo);
    }

    /// <summary>
    /// Bit c of mascaraIcone marks the winning cell in column c, whose row comes from
    /// SlotSevenConf.Line for that payline.
    /// </summary>
    void EsmaecerLinha(SlotSevenLinha l, bool esmaecer)
    {
        if (icones == null) return;
        for (int c = 0; c < 5; c++)
        {
            if ((l.mascaraIcone & (1 << c)) == 0) continue;
            int flat = c * 3 + SlotSevenConf.Line[l.linha, c];
            if (flat < icones.Length && icones[flat] != null)
                icones[flat].color = esmaecer ? new Color(1f, 1f, 1f, 0.35f) : Color.white;
        }
    }

    /// <summary>
    /// Counts valor into the prize and credit texts in steps of aposta every 30 ms; from tick 50,
    /// every tenth tick adds aposta to the step. Bet 2 and prize 30 take 15 ticks. A stop request
    /// jumps straight to the final values.
    /// </summary>
    IEnumerator ContarPremio(int valor)
    {
        paradaPedida = false;
        int creditoIni = creditoBase + premioPendente;
        int passo = Mathf.Max(1, aposta);
        int contado = 0;
        for (int tick = 1; contado < valor && !paradaPedida; tick++)
        {
            contado = Mathf.Min(valor, contado + passo);
            if (tick >= 50 && tick % 10 == 0) passo += Mathf.Max(1, aposta);
            if (txtPremio != null) txtPremio.text = (premioPendente + contado).ToString();
            if (txtCredito != null) txtCredito.text = (creditoIni + contado).ToString();
            yield return new WaitForSeconds(0.03f);
        }
        paradaPedida = false;
        premioPendente += valor;
        if (txtPremio != null) txtPremio.text = premioPendente.ToString();
        if (txtCredito != null) txtCredito.text = (creditoBase + premioPendente).ToString();
    }

    #endregion

    #region Efeito (acumulado)

    /// <summary>
    /// Creates the overlay once, under the great-grandparent of the first reel image, hidden and
    /// not blocking clicks.
    /// </summary>
    Image ObterEfeito()
    {
        if (efeitoImg != null) return efeitoImg;
        try
        {
            Transform raiz = icones != null && icones.Length > 0 && icones[0] != null && icones[0].transform.parent != null && icones[0].transform.parent.parent != null
                ? icones[0].transform.parent.parent.parent : null;
            if (raiz == null) return null;
            GameObject o = new GameObject("EfeitoSlot", typeof(RectTransform), typeof(Image));
            RectTransform rt = o.GetComponent<RectTransform>();
            rt.SetParent(raiz, false);
            rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.pivot = new Vector2(0.5f, 0.5f);
            efeitoImg = o.GetComponent<Image>();
            efeitoImg.raycastTarget = false;
            efeitoImg.preserveAspect = true;
            o.SetActive(false);
        }
        catch (Exception e) { Debug.LogWarning("[SlotSeven] Efeito falhou: " + e.Message); }
        return efeitoImg;
    }

    /// <summary>
    /// Placed over the given target, else over icones[7], which is the middle row of the middle
    /// column (2 * 3 + 1).
    /// </summary>
    Image MostrarEfeito(Sprite sprite, Transform alvo, Vector2 tamanho)
    {
        Image img = ObterEfeito();
        if (img == null || sprite == null) return null;
        img.sprite = sprite;
        img.color = Color.white;
        RectTransform rt = img.rectTransform;
        rt.sizeDelta = tamanho;
        rt.localScale = Vector3.one;
        if (alvo != null) rt.position = alvo.position;
        else if (icones != null && icones.Length > 7 && icones[7] != null) rt.position = icones[7].transform.position;
        rt.SetAsLastSibling();
        img.gameObject.SetActive(true);
        return img;
    }

    void EsconderEfeito()
    {
        if (efeitoImg != null) efeitoImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scales from 0 to full size in 0.4 s with a 6% sine pulse for three seconds, then hides the
    /// overlay.
    /// </summary>
    IEnumerator AnimarAcumulado()
    {
        PlaySFX(somAcumulado);
        Image img = MostrarEfeito(spriteAcumulado, null, new Vector2(984f, 768f));
        if (img == null) yield break;
        for (float t = 0f; t < 3f; t += Time.deltaTime)
        {
            float escala = Mathf.Min(1f, t / 0.4f) * (1f + 0.06f * Mathf.Sin(t * 10f));
            img.rectTransform.localScale = new Vector3(escala, escala, 1f);
            yield return null;
        }
        EsconderEfeito();
    }

    #endregion

    #region Cartela do bonus

    void PrepararCartelaBonus()
    {
        try { PrepararCartelaCore(); }
        catch (Exception e) { Debug.LogWarning("[SlotSeven] PrepararCartelaBonus falhou: " + e.Message); }
    }

    static Transform AchaFilho(Transform raiz, string nome)
    {
        if (raiz == null) return null;
        foreach (Transform t in raiz.GetComponentsInChildren<Transform>(true))
            if (t.name == nome) return t;
        return null;
    }

    /// <summary>
    /// Looks up the pipe, SafeBalls, card cells, minis, prize texts, card lines and card back by
    /// name under the scene hierarchy above the reels and the card; any missing part is left null
    /// and the methods using it skip it.
    /// </summary>
    void PrepararCartelaCore()
    {
        Transform raiz0 = icones != null && icones.Length > 0 && icones[0] != null
            ? icones[0].transform.parent.parent.parent : null;
        if (raiz0 == null) return;

        // cano: guarda a altura de origem
        Transform mask = AchaFilho(raiz0, "ImageMask");
        if (mask != null) pipe = mask.Find("Pipe");
        if (pipe != null) pipeY = pipe.localPosition.y;
        // bolas SafeBalls do cano; as 4 primeiras dao os sprites de N bolas
        Transform safeBalls = AchaFilho(raiz0, "SafeBalls");
        if (safeBalls != null)
        {
            balls = new Image[safeBalls.childCount];
            List<Sprite> sprites = new List<Sprite>();
            for (int i = 0; i < safeBalls.childCount; i++)
            {
                balls[i] = safeBalls.GetChild(i).GetComponent<Image>();
                // The first four SafeBalls sprites are taken as the sprites for 2, 3, 4 and 5
                // balls.
                if (i < 4 && balls[i] != null) sprites.Add(balls[i].sprite);
            }
            ballSprites = sprites.ToArray();
        }
        // fallback: sprites win2..5
        if (ballSprites == null || ballSprites.Length < 4)
        {
            if (spritesBolas != null) ballSprites = spritesBolas;
        }

        // cartela: numeros (15) e marcas
        if (numerosCartela != null)
        {
            ballImgs = new Image[numerosCartela.Length];
            ballNums = numerosCartela;
            numeroMarks = new Image[numerosCartela.Length];
            for (int i = 0; i < numerosCartela.Length; i++)
                if (numerosCartela[i] != null)
                {
                    // Each card number is expected to have a sibling "Image"; a "Marca" image is
                    // created beside it when absent, copying its layout and placed just above it.
                    Transform prox = numerosCartela[i].transform.parent.Find("Image");
                    if (prox != null) ballImgs[i] = prox.GetComponent<Image>();
                    if (prox != null)
                    {
                        Transform marca = prox.parent.Find("Marca");
                        if (marca == null)
                        {
                            GameObject gMarca = new GameObject("Marca", typeof(RectTransform), typeof(Image));
                            marca = gMarca.transform;
                            marca.SetParent(prox.parent, false);
                            RectTransform rectmarca = (RectTransform)marca;
                            RectTransform rectProx = (RectTransform)prox;
                            rectmarca.anchorMin = rectProx.anchorMin;
                            rectmarca.anchorMax = rectProx.anchorMax;
                            rectmarca.pivot = rectProx.pivot;
                            rectmarca.anchoredPosition = rectProx.anchoredPosition;
                            rectmarca.sizeDelta = rectProx.sizeDelta;
                            rectmarca.localScale = Vector3.one;
                            marca.SetSiblingIndex(prox.GetSiblingIndex() + 1);
                        }
                        Image img = marca.GetComponent<Image>();
                        if (img != null)
                        {
                            img.sprite = spriteMarca;
                            img.preserveAspect = true;
                            img.raycastTarget = false;
                        }
                        numeroMarks[i] = img;
                        marca.gameObject.SetActive(false);
                    }
                    // numero por cima da marca
                    numerosCartela[i].transform.SetAsLastSibling();
                }
        }
        Transform raiz = numerosCartela != null && numerosCartela.Length > 0 && numerosCartela[0] != null ? numerosCartela[0].transform.parent.parent.parent : null;
        if (raiz != null)
        {
            Transform mini = raiz.Find("Mini");
            if (mini != null)
            {
                miniImgs = new Image[mini.childCount];
                for (int i = 0; i < mini.childCount; i++) miniImgs[i] = mini.GetChild(i).GetComponent<Image>();
            }
            Transform disp = raiz.Find("Display");
            if (disp != null)
            {
                // textMult[i] displays ballPref[i] times the bet, in the order of these child
                // names.
                textMult = new Text[5];
                string[] nm = new string[] { "Text", "Text (1)", "Text (2)", "Text (3)", "Text (4)" };
                for (int i = 0; i < 5; i++)
                {
                    Transform t = disp.Find(nm[i]);
                    if (t != null) textMult[i] = t.GetComponent<Text>();
                }
            }
            Transform cl = raiz.Find("CardLines");
            if (cl != null)
            {
                // The CardLines container is forced active so its line and animation images can be
                // toggled individually.
                cl.gameObject.SetActive(true);
                Transform l1 = cl.Find("line01");
                Transform l2 = cl.Find("line02");
                Transform an = cl.Find("anime");
                if (l1 != null) cardLinha = l1.GetComponent<Image>();
                if (l2 != null) cardLinha2 = l2.GetComponent<Image>();
                if (an != null) anime = an.GetComponent<Image>();
            }
            Transform cb = raiz.Find("CardBack");
            if (cb != null) cardBack = cb.gameObject;
        }
        if (marcadoresBola != null)
        {
            foreach (GameObject b in marcadoresBola)
                if (b != null) b.SetActive(true);
        }
        ResetarBolas();
        LimparCartela();
    }

    void ResetarBolas()
    {
        // Incrementing the id stops every RolarBola still running before the balls and markers are
        // moved back to their fixed start positions, SafeBalls stacked 10 units apart.
        ballSpinId++;
        if (pipe != null) pipe.localPosition = new Vector3(pipe.localPosition.x, pipeY, pipe.localPosition.z);
        if (balls != null)
            for (int i = 0; i < balls.Length; i++)
                if (balls[i] != null)
                {
                    balls[i].rectTransform.localPosition = new Vector3(1737f, -427f - 10f * i, 0f);
                    balls[i].rectTransform.localScale = Vector3.one;
                }
        if (marcadoresBola != null)
            foreach (GameObject b in marcadoresBola)
                if (b != null)
                {
                    b.transform.localPosition = new Vector3(2289f, -401f, 0f);
                    b.transform.localEulerAngles = Vector3.zero;
                }
    }

    void TextoBotao(Button btn, string texto)
    {
        if (btn == null) return;
        Text t = btn.GetComponentInChildren<Text>(true);
        if (t != null) t.text = texto;
    }

    /// <summary>
    /// The text's starting color is saved only on the first call, so RestaurarCorMensagem always
    /// returns to it.
    /// </summary>
    void MostrarMensagem(string texto, bool forte)
    {
        if (txtMensagem == null) return;
        if (!txtMensagemCorSalva)
        {
            txtMensagemCor = txtMensagem.color;
            txtMensagemCorSalva = true;
        }
        txtMensagem.text = texto;
        txtMensagem.color = forte ? new Color(1f, 1f, 0f) : new Color(1f, 0.5f, 0f);
    }

    void RestaurarCorMensagem()
    {
        if (txtMensagem != null && txtMensagemCorSalva) txtMensagem.color = txtMensagemCor;
    }

    /// <summary>
    /// Searches forward circularly from atual for an unopened safe: with 4 safes, atual 1 and safe
    /// 2 open, it returns 3; from -1 it starts at 0; when all are open it returns atual.
    /// </summary>
    int ProximoCofreLivre(int atual)
    {
        if (bonus == null) return -1;
        for (int tot = bonus.colunas.Length, passo = 1; passo <= tot; passo++)
        {
            int idx = ((atual < 0 ? -1 : atual) + passo + tot) % tot;
            if (!cofresAbertos[idx]) return idx;
        }
        return atual;
    }

    /// <summary>
    /// Opens every safe of the bonus one at a time; for each, waits for a pick, plays the opening,
    /// shows the ball count on the column's SafeBall, and plays its balls onto the card through
    /// BingoCartela.
    /// </summary>
    IEnumerator BonusRoutine(SlotSevenResultado r)
    {
        SlotSevenBonus b = r.bonus;
        int qtdCofres = b.colunas.Length;
        bonus = b;
        cofresAbertos = new bool[qtdCofres];
        paradaPedida = false;
        CriarLinhasPagamento();

        // ordem das bolas: as de cada cofre em sequencia
        List<int> ordem = new List<int>();
        // Balls are drawn in safe order, so the markers and masks follow the order in which safes
        // are listed, not the order they are opened.
        foreach (List<int> bolasCofre in b.bolas) ordem.AddRange(bolasCofre);
        if (marcadoresBola != null)
            for (int i = 0; i < marcadoresBola.Length && i < ordem.Count; i++)
            {
                if (marcadoresBola[i] == null) continue;
                Image img = marcadoresBola[i].GetComponent<Image>();
                int numero = numerosAtuais != null && ordem[i] < numerosAtuais.Length ? numerosAtuais[ordem[i]] : 0;
                if (img != null && spritesNumeroBola != null && numero >= 1 && numero <= spritesNumeroBola.Length)
                    img.sprite = spritesNumeroBola[numero - 1];
            }
        PlaySFX(somBonusInicio);
        // Raises the pipe 3 units per step for 15 steps, 42 units in all, before the first pick.
        for (int k = 0; k < 15 && pipe != null; k++)
        {
            pipe.localPosition = new Vector3(pipe.localPosition.x, pipeY + 3f * k, pipe.localPosition.z);
            yield return new WaitForSeconds(0.03f);
        }
        TextoBotao(btGirar, "PEGA\nBOLAS");
        TextoBotao(btCard, "MUDA\nGLOBO");
        bonusCofreSelecionado = ProximoCofreLivre(-1);

        int sorteadas = 0;
        float tempoAnim = 0f;
        for (int aberto = 0; aberto < qtdCofres; aberto++)
        {
            cofreEscolhido = -1;
            paradaPedida = false;
            bonusAguardandoCofre = true;
            float inicio = Time.time;
            float pisca = 0f;
            int quadro = 0;
            // A click only moves the selection (SelecionarCofre); the pick is made by a stop
            // request, by autoplay after 1 s, or by any wait over 15 s, always taking the selected
            // safe.
            while (cofreEscolhido < 0)
            {
                float espera = Time.time - inicio;
                pisca += Time.deltaTime;
                tempoAnim += Time.deltaTime;
                // The blink phase stays 0.3 s on phase 0 and 0.6 s on phase 1.
                if (pisca > 0.3f + 0.3f * quadro) { quadro = 1 - quadro; pisca = 0f; }
                if (paradaPedida || (jogaAuto && espera > 1f || espera > 15f)) cofreEscolhido = bonusCofreSelecionado;
                MostrarMensagem("ESCOLHA UM\nCOFRE", quadro > 0);
                for (int c = 0; c < qtdCofres; c++)
                {
                    if (cofresAbertos[c]) continue;
                    if (c == bonusCofreSelecionado && spritesSelecaoCofre != null && spritesSelecaoCofre.Length >= 2)
                        PintarCofre(c, spritesSelecaoCofre[quadro], relogio);
                    else if (spritesCofre != null && spritesCofre.Length > 0)
                        PintarCofre(c, spritesCofre[(int)(tempoAnim * 10f) % spritesCofre.Length], boxX);
                }
                yield return null;
            }
            bonusAguardandoCofre = false;
            paradaPedida = false;

            int cofre = cofreEscolhido;
            cofresAbertos[cofre] = true;
            // The ball count of the safe drives both the sound and the SafeBall sprite, via count
            // minus 2.
            int qtdBolas = b.bolas[cofre].Count;
            PlaySFX(somAbreCofre);
            if (spritesAbrindo != null)
                for (int q = 0; q < spritesAbrindo.Length; q++)
                {
                    PintarCofre(cofre, spritesAbrindo[q], boxL);
                    yield return new WaitForSeconds(0.07f);
                }
            if (sonsBolas != null && qtdBolas - 2 >= 0 && qtdBolas - 2 < sonsBolas.Length) PlaySFX(sonsBolas[qtdBolas - 2]);

            int col = b.colunas[cofre];
            // The SafeBall used is the one whose index matches the safe's reel column.
            Image bola = balls != null && col < balls.Length ? balls[col] : null;
            Image alvo = ImagemCofre(cofre);
            if (bola != null && alvo != null && ballSprites != null && qtdBolas - 2 >= 0 && qtdBolas - 2 < ballSprites.Length)
            {
                bola.sprite = ballSprites[qtdBolas - 2];
                bola.rectTransform.position = alvo.rectTransform.position;
                // Moves the ball onto the safe and scales it 0.5, 0.6 … 1.1 in 50 ms steps, then
                // settles it at 0.9.
                for (int p = 5; p >= -1; p--)
                {
                    float escala = 1f - 0.1f * p;
                    bola.rectTransform.localScale = new Vector3(escala, escala, 1f);
                    yield return new WaitForSeconds(0.05f);
                }
                for (int p = 0; p <= 1; p++)
                {
                    float escala = 1f - 0.1f * p;
                    bola.rectTransform.localScale = new Vector3(escala, escala, 1f);
                    yield return new WaitForSeconds(0.05f);
                }
            }
            bonusCofreSelecionado = ProximoCofreLivre(cofre);
            // sorteadas counts balls already played, so each safe continues the card from where
            // the previous one stopped.
            yield return StartCoroutine(BingoCartela(ordem, sorteadas, qtdBolas));
            sorteadas += qtdBolas;
        }
        PlaySFX(somBonusFim);
        TextoBotao(btCard, "MUDA\nCARTELA");
        TextoBotao(btGirar, jogaAuto ? "JOGA\nAUTO" : "JOGAR");
        bonus = null;
        cofresAbertos = null;
        bonusCofreSelecionado = -1;
    }

    /// <summary>
    /// For each new ball, rebuilds the card mask from the first idx + 1 balls, reads it through the
    /// engine and redraws; the prize text changes only when the card prize changes, and each newly
    /// won category plays its sound and animation once.
    /// </summary>
    IEnumerator BingoCartela(List<int> sorteadas, int inicio, int jogos)
    {
        int total = inicio + jogos;
        MostrarMensagem("TOTAL DE BOLAS\n" + total, true);
        SlotSevenCartela anterior = SlotSevenEngine.LerCartela(MascaraBolas(sorteadas, inicio));
        for (int k = 0; k < jogos; k++)
        {
            int idx = inicio + k;
            PlaySFX(somBola);
            if (marcadoresBola != null && idx < marcadoresBola.Length && marcadoresBola[idx] != null)
                StartCoroutine(RolarBola(marcadoresBola[idx].transform, 2584f - 105.5f * idx));
            // The mask always includes every ball so far, not only this one, so the engine reads
            // the whole card state.
            int mascara = MascaraBolas(sorteadas, idx + 1);
            SlotSevenCartela atual = SlotSevenEngine.LerCartela(mascara);
            MostrarJogadaBonus(mascara, atual);
            // The card prize is shown times the bet, matching the multipliers in textMult.
            if (atual.premio >= 1 && atual.premio != anterior.premio) MostrarPremioCartela(atual.premio * aposta);
            yield return new WaitForSeconds(0.1f);

            // Bits won now but not on the previous ball; a category already won never animates
            // twice.
            int novas = atual.categorias & ~anterior.categorias;
            for (int c = 0; c < 5; c++)
            {
                if ((novas & (1 << c)) == 0) continue;
                if (sonsCartela != null && c < sonsCartela.Length) PlaySFX(sonsCartela[c]);
                Sprite[] anim = AnimacaoCategoria(4 - c);
                if (anim == null || anime == null) continue;
                for (int f = 0; f < anim.Length; f++)
                {
                    anime.sprite = anim[f];
                    if (f == 0) anime.gameObject.SetActive(true);
                    yield return new WaitForSeconds(0.1f);
                }
                yield return new WaitForSeconds(0.6f);
                anime.gameObject.SetActive(false);
            }
            anterior = atual;
            yield return new WaitForSeconds(0.23f);
        }
        RestaurarCorMensagem();
    }

    /// <summary>
    /// Sets bit sorteadas[i] for the first qtd balls: [3, 0, 7] with qtd 2 gives 8 | 1 = 9.
    /// </summary>
    static int MascaraBolas(List<int> sorteadas, int qtd)
    {
        int mascara = 0;
        for (int i = 0; i < qtd && i < sorteadas.Count; i++) mascara |= 1 << sorteadas[i];
        return mascara;
    }

    Sprite[] AnimacaoCategoria(int categoria)
    {
        switch (categoria)
        {
            case 0: return spritesBingo;
            case 1: return animContorno;
            case 2: return animH;
            case 3: return animLinhaDupla;
            case 4: return animLinha;
            default: return null;
        }
    }

    // bola rola pelo cano ate a posicao final, girando em cada trecho
    IEnumerator RolarBola(Transform bola, float fim)
    {
        // Moves the ball along four fixed segments at 850 units per second (at least 0.1 per
        // frame) until it has travelled fim units, spinning at each segment's rate; after arriving
        // it keeps spinning until the angle would wrap, then rests at 0.
        int id = ballSpinId;
        Vector2[] de = new Vector2[] { new Vector2(133f, -368f), new Vector2(-836f, -368f), new Vector2(-889f, -425f), new Vector2(-889f, -484f) };
        Vector2[] para = new Vector2[] { new Vector2(-836f, -368f), new Vector2(-889f, -425f), new Vector2(-889f, -484f), new Vector2(726f, -484f) };
        float[] giro = new float[] { 1.2f, 0.8f, -0.5f, -1.2f };
        float percorrido = 0f;
        float angulo = 0f;
        float vel = 0f;
        bool chegou = false;
        while (id == ballSpinId && bola != null)
        {
            float passo = Mathf.Max(0.1f, Time.deltaTime * 850f);
            if (!chegou)
            {
                percorrido = Mathf.Min(percorrido + passo, fim);
                float resto = percorrido;
                for (int s = 0; s < de.Length; s++)
                {
                    float len = Vector2.Distance(de[s], para[s]);
                    // The last segment also takes any leftover distance, but Clamp01 keeps the
                    // ball at its end point.
                    if (resto <= len || s == de.Length - 1)
                    {
                        Vector2 p = de[s] + (para[s] - de[s]) * Mathf.Clamp01(resto / len);
                        bola.localPosition = new Vector3(p.x, p.y, 0f);
                        vel = giro[s];
                        break;
                    }
                    resto -= len;
                }
                angulo = Mathf.Repeat(angulo + vel * passo, 360f);
                if (percorrido >= fim) chegou = true;
            }
            else
            {
                float prox = angulo + vel * passo;
                if (prox >= 360f || prox < 0f)
                {
                    bola.localEulerAngles = Vector3.zero;
                    yield break;
                }
                angulo = prox;
            }
            bola.localEulerAngles = new Vector3(0f, 0f, angulo);
            yield return null;
        }
    }

    /// <summary>
    /// Copies the engine card reading into the shared masks, redraws marks and minis, and shows up
    /// to two pattern lines for the lowest completed pattern bits.
    /// </summary>
    void MostrarJogadaBonus(int mascara, SlotSevenCartela cartela)
    {
        marcadas = mascara;
        bonusFalta = cartela.falta & ~mascara;
        bonusCat = cartela.categorias;
        bonusCatFalta = cartela.categoriasFalta;
        bonusPadroes = cartela.padroes;
        MostrarMarcasCarro(true);

        Image[] linhasCartela = new Image[] { cardLinha, cardLinha2 };
        foreach (Image img in linhasCartela)
            if (img != null) img.gameObject.SetActive(false);

        for (int usadas = 0, p = 0; p < 9 && usadas < 2; p++)
        {
            if ((cartela.padroes & (1 << p)) == 0) continue;
            Image img = linhasCartela[usadas++];
            if (img == null || spritesLinhaCartela == null || p >= spritesLinhaCartela.Length) continue;
            img.sprite = spritesLinhaCartela[p];
            RectTransform rt = img.rectTransform;
            // Base size and y are cached per image the first time, so later resizes for thin lines
            // can be undone.
            if (!normSprites.ContainsKey(img)) normSprites[img] = new Vector3(rt.sizeDelta.x, rt.sizeDelta.y, rt.position.y);
            Vector3 norm = normSprites[img];
            Rect rect = img.sprite.rect;
            // Thin sprites for patterns 6..8 keep the base width with the sprite's aspect and move
            // to the y of the card row whose first number is at (p - 6) * 5, so pattern 7 aligns
            // with cell 5.
            if (rect.height < 20f && rect.width > 0f && p >= 6)
            {
                // linhas horizontais finas: largura base e altura da linha da cartela
                rt.sizeDelta = new Vector2(norm.x, norm.x * rect.height / rect.width);
                int idx = (p - 6) * 5;
                RectTransform linhaRef = numerosCartela != null && idx < numerosCartela.Length && numerosCartela[idx] != null
                    ? numerosCartela[idx].transform.parent as RectTransform : null;
                if (linhaRef != null) rt.position = new Vector3(rt.position.x, linhaRef.position.y, rt.position.z);
            }
            else
            {
                rt.sizeDelta = new Vector2(norm.x, norm.y);
                rt.position = new Vector3(rt.position.x, norm.z, rt.position.z);
            }
            img.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// principal is false on the blink's off phase: cells one ball away lose their red tint and
    /// minis one ball away switch to their A1 frame.
    /// </summary>
    void MostrarMarcasCarro(bool principal)
    {
        if (ballImgs != null)
            for (int i = 0; i < ballImgs.Length; i++)
            {
                Image mi = ballImgs[i];
                Text nt = ballNums != null && i < ballNums.Length ? ballNums[i] : null;
                bool marcada = (marcadas & (1 << i)) != 0;
                bool falta = (bonusFalta & (1 << i)) != 0;
                Image marca = numeroMarks != null && i < numeroMarks.Length ? numeroMarks[i] : null;
                if (mi != null)
                {
                    // When a Marca image exists the mark is drawn there and the cell's own image
                    // gets no sprite; otherwise the cell image shows the mark sprite itself.
                    mi.sprite = marca != null ? null : (marcada ? spriteMarca : null);
                    mi.color = falta && principal ? new Color(1f, 0f, 0f) : Color.white;
                }
                if (marca != null && marca.gameObject.activeSelf != marcada)
                    marca.gameObject.SetActive(marcada);
                if (nt != null)
                    nt.color = falta && principal ? Color.white : Color.black;
            }

        if (miniImgs != null)
            for (int i = 0; i < miniImgs.Length && i < 5; i++)
            {
                Image mi = miniImgs[i];
                if (mi == null) continue;
                // Mini i reflects category bit 4 - i, so mini 0 is the highest category.
                int bit = 1 << (4 - i);
                if ((bonusCat & bit) != 0)
                {
                    mi.sprite = spritesMiniB != null && i < spritesMiniB.Length ? spritesMiniB[i] : mi.sprite;
                    mi.gameObject.SetActive(true);
                }
                else if ((bonusCatFalta & bit) != 0)
                {
                    Sprite[] sp = principal ? spritesMiniA0 : spritesMiniA1;
                    if (sp != null && i < sp.Length) mi.sprite = sp[i];
                    mi.gameObject.SetActive(true);
                }
                else mi.gameObject.SetActive(false);
            }
    }

    /// <summary>
    /// Runs for the controller's whole life, toggling every 0.5 s and redrawing only while a cell
    /// or category is one ball away.
    /// </summary>
    IEnumerator PiscarMinis()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (bonusFalta == 0 && bonusCatFalta == 0) continue;
            miniPisca = !miniPisca;
            MostrarMarcasCarro(miniPisca);
        }
    }

    void AtualizarDisplayCartela()
    {
        if (textMult != null)
            for (int i = 0; i < textMult.Length; i++)
                if (textMult[i] != null) textMult[i].text = (ballPref[i] * aposta).ToString();
        // The card back covers the card whenever fewer than 20 lines are bet.
        if (cardBack != null) cardBack.SetActive(linhas < 20);
    }

    /// <summary>
    /// Counts the bonus total down in the message while the prize and credit texts count up by the
    /// same amount; the step grows after tick 50 like ContarPremio, and a stop request jumps to the
    /// end.
    /// </summary>
    IEnumerator PagarBonus(int valor)
    {
        paradaPedida = false;
        int creditoIni = creditoBase + premioPendente;
        int passo = Mathf.Max(1, aposta);
        int resta = valor;
        MostrarMensagem("VALOR TOTAL\n" + resta, true);
        if (txtPremio != null) txtPremio.text = (premioPendente + valor - resta).ToString();
        yield return new WaitForSeconds(0.1f);
        for (int tick = 1; resta > 0 && !paradaPedida; tick++)
        {
            PlaySFX(somPagar);
            resta = Mathf.Max(0, resta - passo);
            if (tick > 50 && tick % 10 == 0) passo += Mathf.Max(1, aposta);
            MostrarMensagem("VALOR TOTAL\n" + resta, true);
            if (txtPremio != null) txtPremio.text = (premioPendente + valor - resta).ToString();
            if (txtCredito != null) txtCredito.text = (creditoIni + valor - resta).ToString();
            yield return new WaitForSeconds(0.03f);
        }
        paradaPedida = false;
        premioPendente += valor;
        MostrarMensagem("VALOR TOTAL\n0", true);
        if (txtPremio != null) txtPremio.text = premioPendente.ToString();
        if (txtCredito != null) txtCredito.text = (creditoBase + premioPendente).ToString();
        yield return new WaitForSeconds(0.1f);
        RestaurarCorMensagem();
    }

    /// <summary>
    /// Only changes which unopened safe is selected; the pick itself is confirmed by the wait loop
    /// in BonusRoutine. The reel cell is matched by column and row of each safe.
    /// </summary>
    void SelecionarCofre(int flat)
    {
        if (!bonusAguardandoCofre || bonus == null || cofresAbertos == null || cofreEscolhido >= 0) return;
        int col = flat / 3;
        int row = flat % 3;
        for (int i = 0; i < bonus.colunas.Length; i++)
            if (bonus.colunas[i] == col && bonus.linhasTela[i] == row && !cofresAbertos[i])
            {
                if (bonusCofreSelecionado != i) PlaySFX(somMudaGlobo);
                bonusCofreSelecionado = i;
                return;
            }
    }

    Image ImagemCofre(int cofre)
    {
        if (bonus == null || icones == null) return null;
        // A safe's cell is its reel column times 3 plus its screen row.
        int flat = bonus.colunas[cofre] * 3 + bonus.linhasTela[cofre];
        return flat >= 0 && flat < icones.Length ? icones[flat] : null;
    }

    void PintarCofre(int cofre, Sprite sprite, Vector2 escala)
    {
        Image img = ImagemCofre(cofre);
        if (img == null || sprite == null) return;
        img.sprite = sprite;
        img.rectTransform.localScale = new Vector3(escala.x, escala.y, 1f);
    }

    #endregion

    #region Linhas de pagamento

    /// <summary>
    /// Puts real symbols back where glow sprites were drawn and hides every payline.
    /// </summary>
    void CriarLinhasPagamento()
    {
        ResetarLinhasPagamento();
        if (linhasPagamento == null) return;
        for (int l = 0; l < linhasPagamento.Length; l++)
            if (linhasPagamento[l] != null) linhasPagamento[l].SetActive(false);
    }

    void ResetarLinhasPagamento()
    {
        if (iconesMascarados.Count == 0) return;
        foreach (int flat in iconesMascarados)
        {
            int c = flat / 3;
            int row = flat % 3;
            // volta o simbolo real da posicao
            if (roloDefasagem != null && flat < roloDefasagem.Length)
            {
                MostrarSimbolo(c, row, roloDefasagem[flat]);
            }
        }
        iconesMascarados.Clear();
    }

    /// <summary>
    /// Scales the glow sprite by the same ratio the base symbol has between its image size and
    /// sprite pixels: base 150 units for a 100 px sprite gives 1.5, so a 120 px glow sprite becomes
    /// 180 units.
    /// </summary>
    void MostrarLinhaDevolvida(int flat, int simboIdx, Sprite sprite)
    {
        if (sprite == null || icones == null || flat < 0 || flat >= icones.Length || icones[flat] == null) return;
        if (spritesIcones == null || simboIdx < 0 || simboIdx >= spritesIcones.Length || spritesIcones[simboIdx] == null) return;
        RectTransform rt = icones[flat].rectTransform;
        if (!iconeBase.ContainsKey(flat)) iconeBase[flat] = rt.sizeDelta;
        Vector2 orig = iconeBase[flat];
        Rect oldRect = spritesIcones[simboIdx].rect;
        float sx = oldRect.width > 0f ? orig.x / oldRect.width : 1f;
        float sy = oldRect.height > 0f ? orig.y / oldRect.height : 1f;

        icones[flat].sprite = sprite;
        rt.sizeDelta = new Vector2(sprite.rect.width * sx, sprite.rect.height * sy);
        if (!iconesMascarados.Contains(flat)) iconesMascarados.Add(flat);
    }

    IEnumerator MostrarBrilhoCirculo(SlotSevenLinha l)
    {
        // Bonus symbol 9 lines and any missing sequence are skipped; each of the three glow stages
        // is applied to every winning cell, 0.07 s apart.
        if (l == null || icones == null || l.icone == 9) yield break;
        Sprite[][] seqs = new Sprite[][] { spritesIconesGanho1, spritesIconesGanho2, spritesIconesGanho3 };
        List<int> celulas = new List<int>();
        for (int c = 0; c < 5; c++)
            if ((l.mascaraIcone & (1 << c)) != 0)
                celulas.Add((c * 3) + SlotSevenConf.Line[l.linha, c]);
        foreach (Sprite[] seq in seqs)
        {
            if (seq == null || l.icone >= seq.Length) continue;
            foreach (int flat in celulas)
                MostrarLinhaDevolvida(flat, l.icone, seq[l.icone]);
            yield return new WaitForSeconds(0.07f);
        }
    }

    void AcenderLinhas(SlotSevenResultado r)
    {
        // Lights each winning payline and starts its glow, then schedules all of them to go off
        // after tempoLinhaAcesa.
        if (linhasPagamento == null) return;
        foreach (SlotSevenLinha l in r.linhas)
            if (l != null && l.linha >= 0 && l.linha < linhasPagamento.Length && linhasPagamento[l.linha] != null)
            {
                linhasPagamento[l.linha].SetActive(true);
                StartCoroutine(MostrarBrilhoCirculo(l));
            }
        if (premioCor != null) StopCoroutine(premioCor);
        premioCor = StartCoroutine(ApagarLinhasDepois());
    }

    IEnumerator ApagarLinhasDepois()
    {
        yield return new WaitForSeconds(tempoLinhaAcesa);
        CriarLinhasPagamento();
        premioCor = null;
    }

    /// <summary>
    /// Invalid positions, symbols or sprites are ignored; otherwise it restores the cell's
    /// first-seen size, scale and color and records the symbol for later glow undo.
    /// </summary>
    void MostrarSimbolo(int coluna, int linha, int simbolo)
    {
        if (icones == null || spritesIcones == null) return;
        int flat = coluna * 3 + linha;
        if (flat < 0 || flat >= icones.Length) return;
        if (icones[flat] == null) return;
        if (simbolo < 0 || simbolo >= spritesIcones.Length) return;
        if (spritesIcones[simbolo] == null) return;
        RectTransform rt = icones[flat].rectTransform;
        if (!iconeBase.ContainsKey(flat)) iconeBase[flat] = rt.sizeDelta;
        rt.sizeDelta = iconeBase[flat];
        // Recreated when the reel count changes, which also clears the recorded symbols.
        if (roloDefasagem == null || roloDefasagem.Length != icones.Length) roloDefasagem = new int[icones.Length];
        roloDefasagem[flat] = simbolo;
        icones[flat].sprite = spritesIcones[simbolo];
        rt.localScale = Vector3.one;
        icones[flat].color = Color.white;
    }

    #endregion

    #region Acumulado

    /// <summary>
    /// Keeps a random target in the top quarter between 1.2 times the starting value and the
    /// maximum. Start 500 and maximum 1500 give a floor of 600 + 0.75 * 900 = 1275 and a target
    /// between 1275 and 1500; a stored target outside that range is redrawn.
    /// </summary>
    double AlvoAcumulado()
    {
        if (database == null) return double.MaxValue;
        double maximo = database.acum3max > 0d ? database.acum3max : 1500d;
        double inicial = database.acum3ini;
        double minimo = inicial * 1.2;
        // When the maximum is not above 1.2 times the start, it is raised to at least 1500 so the
        // range is not empty.
        if (maximo <= minimo) maximo = Math.Max(minimo, 1500d);
        minimo = Math.Min(minimo, maximo);
        double piso = minimo + 0.75 * (maximo - minimo);
        double alvo = PlayerPrefs.GetFloat(CONTORNO_KEY, 0f);
        if (alvo < piso || alvo > maximo)
        {
            alvo = piso + UnityEngine.Random.value * (maximo - piso);
            PlayerPrefs.SetFloat(CONTORNO_KEY, (float)alvo);
            PlayerPrefs.Save();
        }
        return alvo;
    }

    void NovoAlvoAcumulado()
    {
        // Deleting the key makes AlvoAcumulado draw and store a fresh target.
        PlayerPrefs.DeleteKey(CONTORNO_KEY);
        AlvoAcumulado();
    }

    /// <summary>
    /// Adds a share of the loss to slot 2: bet 200, prize 0 and 5% give (200 / 1000) / 100 * 5 =
    /// 0.01; winning spins and a jackpot already at its maximum add nothing, and the result is
    /// capped at the maximum.
    /// </summary>
    void AlimentarAcumulado(int apostado, int premio)
    {
        if (premio >= apostado) return;
        if (database == null) database = new Database(JOGO);
        database.GetAdmin();
        double porcento = database.acupor;
        // A zero or negative configured percentage falls back to 5.
        if (porcento <= 0d) porcento = 5d;
        double maximo = database.acum3max > 0d ? database.acum3max : 1500d;
        double perda = (apostado - premio) / 1000f;
        double atual = database.GetAcumulado(2);
        if (atual >= maximo) return;
        atual = Math.Min(atual + perda / 100d * porcento, maximo);
        database.SetAcumulado(2, atual);
        if (server != null) server.acumMax = atual;
    }

    #endregion

    #region Estilo, fichas de linha e camera

    List<Transform> TodosOsTransforms()
    {
        List<Transform> todos = new List<Transform>();
        // Includes inactive objects, so name searches also find hidden parts of the scene.
        GameObject[] raizes = gameObject.scene.GetRootGameObjects();
        for (int i = 0; i < raizes.Length; i++)
            todos.AddRange(raizes[i].GetComponentsInChildren<Transform>(true));
        return todos;
    }

    void PrepararEstiloOriginal()
    {
        try { SlotSevenEstilo.AplicarOriginal(TodosOsTransforms()); }
        catch (Exception e) { Debug.LogWarning("[SlotSeven] estilo original: " + e.Message); }
    }

    /// <summary>Acha as 20 fichas de linha (Lines/Bet, sprites b1..b20).</summary>
    void PrepararFichasLinha()
    {
        // Only the first "Bet" object under a "Lines" parent is scanned; child images whose sprite
        // is named b1..b20 fill slots 0..19, and other names are skipped.
        lineFichas = new Image[20];
        lineFichaSprites = new Sprite[20];
        int achadas = 0;
        foreach (Transform t in TodosOsTransforms())
        {
            if (t == null || t.name != "Bet" || t.parent == null || t.parent.name != "Lines") continue;
            foreach (Image img in t.GetComponentsInChildren<Image>(true))
            {
                if (img == null || img.sprite == null) continue;
                string sp = img.sprite.name;
                int bi;
                if (sp.Length < 2 || sp[0] != 'b' || !int.TryParse(sp.Substring(1), out bi)) continue;
                if (bi < 1 || bi > lineFichas.Length) continue;
                lineFichas[bi - 1] = img;
                lineFichaSprites[bi - 1] = img.sprite;
                achadas++;
            }
            break;
        }
        if (achadas == 0) Debug.LogWarning("[SlotSeven] fichas de linha (Lines/Bet, sprites b1..b20) nao encontradas");
    }

    /// <summary>A ficha da linha apostada fica colorida; as demais mostram a ficha inativa.</summary>
    void AtualizarGlobosAposta()
    {
        // Lines inside the bet keep their own sprite; the rest show the inactive sprite, or are
        // hidden when none is assigned.
        if (lineFichas == null) return;
        for (int i = 0; i < lineFichas.Length; i++)
        {
            Image fi = lineFichas[i];
            if (fi == null) continue;
            if (i < linhas)
            {
                fi.sprite = lineFichaSprites[i];
                fi.enabled = true;
            }
            else if (spriteFichaInativa != null)
            {
                fi.sprite = spriteFichaInativa;
                fi.enabled = true;
            }
            else
                fi.enabled = false;
        }
    }

    /// <summary>
    /// Previews the first linhas paylines for three seconds, cancelling any win-line or earlier
    /// preview timer first.
    /// </summary>
    void AcenderLinhasTodas()
    {
        if (girando || linhasPagamento == null) return;
        if (premioCor != null) { StopCoroutine(premioCor); premioCor = null; }
        if (bonusCor != null) { StopCoroutine(bonusCor); bonusCor = null; }
        CriarLinhasPagamento();
        for (int l = 0; l < linhas && l < linhasPagamento.Length; l++)
            if (linhasPagamento[l] != null) linhasPagamento[l].SetActive(true);
        bonusCor = StartCoroutine(ApagarLinhasAcesasTodas());
    }

    IEnumerator ApagarLinhasAcesasTodas()
    {
        yield return new WaitForSeconds(3f);
        bonusCor = null;
        // Does not clear lines if a spin started meanwhile, so the spin's own line display is left
        // alone.
        if (!girando) CriarLinhasPagamento();
    }

    void GarantirCameraUI()
    {
        // Uses the first camera found in the scene, else the main camera; it is moved to z -10,
        // made orthographic with size 3, and every overlay canvas is switched to render through it
        // at distance 100.
        if (cameraAjustada) return;
        List<Transform> todos = TodosOsTransforms();
        Camera cam = null;
        foreach (Transform t in todos)
        {
            if (t == null) continue;
            cam = t.GetComponent<Camera>();
            if (cam != null) break;
        }
        if (cam == null) cam = Camera.main;
        if (cam == null) return;
        cameraAjustada = true;
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.orthographic = true;
        cam.orthographicSize = 3f;
        // Canvas em overlay passam a ser renderizados pela camera
        foreach (Transform t in todos)
        {
            if (t == null) continue;
            Canvas cv = t.GetComponent<Canvas>();
            if (cv == null || cv.renderMode != RenderMode.ScreenSpaceOverlay) continue;
            cv.renderMode = RenderMode.ScreenSpaceCamera;
            cv.worldCamera = cam;
            cv.planeDistance = 100f;
        }
    }

    #endregion
}
