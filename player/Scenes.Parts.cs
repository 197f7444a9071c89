// The scenes of the small parts: Idioma (the flag bar and the texts and images per language), Teclado (a field
// typed through the on-screen keyboard), TecladoFisico (the physical keyboard), Navegador (the club's site in the
// embedded browser, with the search box and its hidden words), Popups, Componentes (the small components, the
// long press among them) and Amostras (the plug-ins' samples kept in the program).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The three language codes of the flag bar, in index order: PT is 0, EN is 1 and ES is 2.
    /// Every array built from it (highlights, logo sprites) takes its length, so a new code here
    /// adds a flag, a highlight and a logo sprite.
    /// </summary>
    static readonly string[] Bandeiras = { "PT", "EN", "ES" };

    /// <summary>
    /// The bar is made before the hiding manager further down, because that manager is handed the
    /// bar object. The per-language texts and logo are loose objects at the scene root.
    /// </summary>
    static void BuildIdioma()
    {
        // The flag bar: one button a language, each with its outline; the selector lights the current one.
        GameObject barra = new GameObject("BarraIdioma");
        SeletorIdioma seletor = barra.AddComponent<SeletorIdioma>();
        // One highlight per flag, in the same order as Bandeiras, so highlight 1 belongs to the EN
        // flag.
        seletor.destaqueIdioma = new GameObject[Bandeiras.Length];
        for (int i = 0; i < Bandeiras.Length; i++)
        {
            GameObject flag = new GameObject("bandeira" + Bandeiras[i]);
            flag.transform.SetParent(barra.transform, false);
            flag.AddComponent<Image>();
            flag.AddComponent<Button>();
            BotaoIdioma botao = flag.AddComponent<BotaoIdioma>();
            // The flag's language number is its position in Bandeiras, the same index its
            // highlight and its logo sprite sit at.
            botao.idioma = i;
            botao.contorno = Panel(flag.transform, "contorno" + Bandeiras[i]);
            Label(botao.contorno.transform, "lblContorno" + Bandeiras[i], "[" + Bandeiras[i] + "]");
            // The highlights hang off the bar, not the flag, so hiding a flag's outline leaves its
            // highlight untouched.
            seletor.destaqueIdioma[i] = Panel(barra.transform, "destaque" + Bandeiras[i]);
            Label(seletor.destaqueIdioma[i].transform, "lblIdiomaAtual", Bandeiras[i]);
        }

        // A text of the lobby per language.
        Label(null, "txtJogar", "").gameObject.AddComponent<TextoIdioma>().chave = "Play";
        // Each text gets its language key through TextoIdioma; both labels start empty.
        Label(null, "txtCreditos", "").gameObject.AddComponent<TextoIdioma>().chave = "Credits";

        // The logo drawn per language (blank placeholder art, named after the language).
        GameObject logo = new GameObject("logoIdioma");
        logo.AddComponent<Image>();
        ImagemIdioma imagem = logo.AddComponent<ImagemIdioma>();
        // Sized by Bandeiras so sprite i matches language i: index 1 holds the sprite named
        // logo_EN.
        imagem.porIdioma = new Sprite[Bandeiras.Length];
        for (int i = 0; i < Bandeiras.Length; i++) imagem.porIdioma[i] = new Sprite { name = "logo_" + Bandeiras[i] };

        // The screens over which the flag bar hides.
        OcultarBarraIdioma ocultar = Add<OcultarBarraIdioma>("GerenteDeUI");
        // Without this reference the manager has no bar to hide.
        ocultar.barra = barra;
        GameObject opcoes = Panel(ocultar.transform, "Opcoes");
        Label(opcoes.transform, "lblOpcoes", "OPCOES");
        GameObject menu = Panel(ocultar.transform, "Menu");
        Label(menu.transform, "lblMenu", "MENU");
        // Index 0 is Opcoes and 1 is Menu.
        ocultar.telasQueEscondem = new[] { opcoes, menu };
        // Abrir gets the very same array instance, so its indices match the hiding list and a
        // change to one is seen by the other.
        Add<Abrir>("Telas").telas = ocultar.telasQueEscondem;
    }

    /// <summary>What the scene's buttons do with its screens: opens or closes the screen at an index.</summary>
    public class Abrir : MonoBehaviour
    {
        public GameObject[] telas;
        /// <summary>
        /// The index must lie inside telas; an index of 2 with the two screens here throws
        /// IndexOutOfRangeException. Mostrar(0) shows Opcoes.
        /// </summary>
        public void Mostrar(int indice) { telas[indice].SetActive(true); }
        public void Fechar(int indice) { telas[indice].SetActive(false); }
    }

    /// <summary>
    /// The camera and the EventSystem come first; Unity UI receives no clicks or typing without an
    /// EventSystem in the scene.
    /// </summary>
    static void BuildTeclado()
    {
        AddCamera();
        Add<EventSystem>("EventSystem");
        Add<OnScreenKeyboardManager>("OnScreenKeyboardManager");

        // The keyboard: its body "Main" has its top edge at y 300 of the screen.
        OnScreenKeyboard teclado = Add<OnScreenKeyboard>("OnScreenKeyboard");
        GameObject main = new GameObject("Main");
        // With worldPositionStays false in the SetParent call below, this position is kept as the
        // position relative to the keyboard object.
        main.AddComponent<RectTransform>().localPosition = new Vector3(960f, 300f, 0f);
        main.transform.SetParent(teclado.transform, false);
        // The keyboard's body reaches the component through Set with the member name "main", not
        // through a direct assignment.
        Set(teclado, "main", main);
        Label(main.transform, "lblTeclado", "Q W E R T Y U I O P");

        Label(null, "lblNome", "NOME");
        SubmitInputField campo = Field(null, "txtNome");
        // OnScreenKeyboardShower sits on the field itself, beside the input component.
        campo.gameObject.AddComponent<OnScreenKeyboardShower>();
        Text enviado = Label(null, "txtEnviado", "");
        // Each submit replaces the line: submitting ANA shows "Enviado: ANA".
        campo.onSubmit.AddListener(t => enviado.text = "Enviado: " + t);
    }

    static void BuildTecladoFisico()
    {
        RealKeyboard teclado = Add<RealKeyboard>("RealKeyboard");
        Label(null, "lblCodigo", "CODIGO");
        // The field only gets text through the callback handed to StartInput by the button below.
        SubmitInputField campo = Field(null, "txtCodigo");
        // The button that starts the typing; StopInput hands the text typed to the field.
        Button(null, "btnDigitar", () => teclado.StartInput(t => campo.text = t));
    }

    /// <summary>
    /// One DatabaseHandler is made first and shared by the level-up popup, the credits popup and
    /// the credits label.
    /// </summary>
    static void BuildPopups()
    {
        Add<PopupManager>("PopupManager");
        Add<ScoreManager>("ScoreManager");
        DatabaseHandler handler = Add<DatabaseHandler>("DatabaseHandler");

        LevelUpPopup levelUp = Add<LevelUpPopup>("LevelUpPopup");
        GameObject content = Panel(levelUp.transform, "levelUpContent");
        Label(content.transform, "lblNivel", "NOVO NIVEL");
        Set(levelUp, "content", content);
        Set(levelUp, "levelText", Label(content.transform, "levelText", ""));
        Set(levelUp, "prizeText", Label(content.transform, "prizeText", ""));
        Set(levelUp, "databaseHandler", handler);
        Text creditos = Label(null, "txtCreditos", "");
        // Each credit event rewrites the label: a Value of 50 shows "Creditos: 50". The handler
        // stays subscribed for the scene's lifetime.
        handler.OnSetCredits += e => creditos.text = "Creditos: " + e.Value;

        MessagePopup message = Add<MessagePopup>("MessagePopup");
        GameObject messageContent = Panel(message.transform, "messageContent");
        Set(message, "content", messageContent);
        Set(message, "messageText", Label(messageContent.transform, "messageText", ""));

        GetCreditsPopup credits = Add<GetCreditsPopup>("GetCreditsPopup");
        GameObject creditsContent = Panel(credits.transform, "getCreditsContent");
        Set(credits, "content", creditsContent);
        Set(credits, "titleText", Label(creditsContent.transform, "titleText", ""));
        // The credits popup points at the MessagePopup built just above, so that popup must exist
        // before this line.
        Set(credits, "messagePopup", message);
        Set(credits, "databaseHandler", handler);
        // The popup opens with the insufficient-credits title.
        credits.TitleToShow = GetCreditsPopup.Title.InsufficientCredits;
    }

    static void BuildComponentes()
    {
        AddCamera();

        // What a prefab is: kept out of the scene (under an inactive holder) until it is copied.
        GameObject prefabs = new GameObject("Prefabs");
        // The holder is made inactive before Core and its components are added, so LifeCycle and
        // VisibleLog get no Awake or Start until a copy is made.
        prefabs.SetActive(false);
        GameObject core = new GameObject("Core");
        core.transform.SetParent(prefabs.transform, false);
        core.AddComponent<LifeCycle>();
        core.AddComponent<VisibleLog>();
        Label(core.transform, "lblCore", "CORE");
        // CoreInitializer gets the inactive Core as its prefab.
        Set(Add<TorveRo.CoreInitializer>("CoreInitializer"), "corePrefab", core);

        // The logo: a long press opens the settings, whose exit button closes them.
        GameObject configs = Panel(null, "Configs");
        Label(configs.transform, "lblConfigs", "CONFIGURACOES");
        TorveRo.ConfigsBehavior behavior = configs.AddComponent<TorveRo.ConfigsBehavior>();
        // The exit button's own listener does nothing; the button is handed to ConfigsBehavior.
        Set(behavior, "exitButton", Button(configs.transform, "btnSair", () => { }));
        GameObject logo = new GameObject("Logo");
        logo.AddComponent<Image>();
        // A long press on the logo only ever activates Configs.
        logo.AddComponent<TorveRo.ButtonLongPress>().onLongPress.AddListener(() => configs.SetActive(true));
        logo.AddComponent<TorveRo.AnimationEndNotifier>();
        logo.AddComponent<AnimNotifier>();

        // A bonus pick: the box that opens to show its figure.
        jackCtl jack = Add<jackCtl>("jackCtl");
        // Clicking the box calls the jackCtl's own OnClick.
        jack.openBtn = Button(jack.transform, "openBtn", jack.OnClick);
        jack.marca = Panel(jack.transform, "marca");
        Label(jack.marca.transform, "lblMarca", "GANHOU");
        jack.anim = jack.gameObject.AddComponent<Animator>();
        jack.selectionColor = new GameObject("selectionColor").AddComponent<Animator>();
        jack.selectionColor.transform.SetParent(jack.transform, false);
        jack.figureResult = new GameObject("figureResult").AddComponent<Image>();
        jack.figureResult.transform.SetParent(jack.transform, false);
        // The on and off sprites are parallel: index i pairs figura{i}_on with figura{i}_off.
        jack.figuresOn = new Sprite[3];
        jack.figuresOff = new Sprite[3];
        for (int i = 0; i < 3; i++)
        {
            jack.figuresOn[i] = new Sprite { name = "figura" + i + "_on" };
            jack.figuresOff[i] = new Sprite { name = "figura" + i + "_off" };
        }

        // The bet label and its value beside it.
        Text rotulo = Label(null, "rot_aposta", "APOSTA");
        rotulo.alignment = TextAnchor.MiddleLeft;
        rotulo.gameObject.AddComponent<RectTransform>();
        Text valor = Label(null, "val_aposta", "100");
        valor.gameObject.AddComponent<RectTransform>();
        // The value label gets a reference to the "APOSTA" label beside it.
        valor.gameObject.AddComponent<ValorAposLabel>().rotulo = rotulo;

        Add<EventosBonus>("EventosBonus");
        Add<RotataryScript>("RotataryScript");
        PiscaAlvo pisca = Add<PiscaAlvo>("PiscaAlvo");
        pisca.btImage = pisca.gameObject.AddComponent<Image>();
        // Ctrl sits on the same object as the Animator that Add creates.
        Add<Animator>("Ctrl").gameObject.AddComponent<Ctrl>();
        Add<RayCtl>("RayCtl");
        Add<RestartApp>("RestartApp");
        Add<ResolutionAdjuster>("ResolutionAdjuster");
        ResolutionManager resolution = Add<ResolutionManager>("ResolutionManager");
        // The list holds only the logo's transform.
        Set(resolution, "objectsToMaintain", new System.Collections.Generic.List<Transform> { logo.transform });
        ReSkinAnimation skin = Add<ReSkinAnimation>("ReSkinAnimation");
        // The sheet name is "Moedas"; the child frame below starts on the sprite named moeda_0.
        skin.spriteSheetName = "Moedas";
        SpriteRenderer frame = new GameObject("moeda").AddComponent<SpriteRenderer>();
        frame.sprite = new Sprite { name = "moeda_0" };
        frame.transform.SetParent(skin.transform, false);
    }

    static void BuildAmostras()
    {
        AddCamera();

        LogoCinematic cinematic = Add<LogoCinematic>("LogoCinematic");
        cinematic.lean = new GameObject("lean");
        cinematic.tween = new GameObject("tween");

        PathSpline2d path = Add<PathSpline2d>("PathSpline2d");
        path.trans = new Transform[5];
        for (int i = 0; i < path.trans.Length; i++)
        {
            path.trans[i] = new GameObject("ponto" + i).transform;
            // The points zigzag: (0,0), (2,1), (4,0), (6,1), (8,0).
            path.trans[i].position = new Vector3(i * 2f, i % 2, 0f);
        }
        path.spriteTexture = new Texture2D(100, 100);
        new GameObject("sprite1");
        new GameObject("sprite2");

        LevelMenu2D menu = Add<LevelMenu2D>("LevelMenu2D");
        // Three labels, PROMO 1 to PROMO 3, go into menu.items, so that list must already exist
        // once Add returns.
        for (int i = 0; i < 3; i++) menu.items.Add(Label(menu.transform, "item" + i, "PROMO " + (i + 1)).gameObject);
        Add<SwipeDetector>("SwipeDetector");
        Add<VerticalDemoClicker>("VerticalDemoClicker");

        GameObject tela = new GameObject("BrowserBola");
        tela.AddComponent<ZenFulcrum.EmbeddedBrowser.Browser>();
        ZenFulcrum.EmbeddedBrowser.BallBrowserSpawner spawner = tela.AddComponent<ZenFulcrum.EmbeddedBrowser.BallBrowserSpawner>();
        // Spawning starts from the browser object's own transform, at size 0.5.
        spawner.spawnPosition = tela.transform;
        spawner.size = 0.5f;
        Add<ZenFulcrum.EmbeddedBrowser.ActionTimer>("ActionTimer");
        // The player object carries a BoxCollider beside its inventory.
        Add<ZenFulcrum.EmbeddedBrowser.PlayerInventory>("Player").gameObject.AddComponent<BoxCollider>();
        Add<LocalHTMLSceneManager>("LocalHTMLSceneManager");
        Add<RunJavaScriptInWebSceneManager>("RunJavaScriptInWebSceneManager");
    }
}
