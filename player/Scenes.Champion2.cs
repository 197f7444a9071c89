// Scene Champion2: the Champion 2 bingo (Champion2) with its four cards of 25 stones (CartelaChampion2, PedraCH2), the
// ball prefab and the 50 ball places, the three extra-ball places and the extra panel, the Magic Ball box, the turbo
// and auto toggles (auto shows its own settings panel, AutoConfigCH2), the prize table, the help pages and the pay
// screen; beside it what every game scene holds: GlobalDatabase and its senders, WatchDog, LockCheck, LogJogada,
// PixManager, ServerGame, the readings panel and the game's sounds.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildChampion2()
    {
        ClubServer();

        AddMachine();

        ServerGame server = Add<ServerGame>("ServerGame");
        AddAdmScreen();

        Add<AudioManagerCH2>("AudioManagerCH2").gameObject.AddComponent<AudioSource>();

        Champion2 jogo = Add<Champion2>("Champion2");
        Transform tela = jogo.transform;
        jogo.server = server;

        // The cash-out button (three clicks), which the site's no-pay-button mode hides.
        Button cobrar = Button(tela, "btnCobrar", jogo.pagamentoClick);
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        server.noPayButtonMode = new[] { cobrar.gameObject };

        jogo.txtCreditos = Label(tela, "txtCreditos", "");
        jogo.txtAposta = Label(tela, "txtAposta", "");
        jogo.txtJackpot = Label(tela, "txtJackpot", "");
        jogo.capJackpot = Label(tela, "capJackpot", "");
        jogo.txtInf = Label(tela, "txtInf", "");

        // The prize table: one label a figure (cantos, linha, duas linhas, X, tres linhas, perimetro, quatro linhas, cheia).
        jogo.txtPremios = new Text[Champion2Math.Premios.Length];
        for (int i = 0; i < jogo.txtPremios.Length; i++) jogo.txtPremios[i] = Label(tela, "txtPremios" + i, "");

        // The four cards, 25 stones each (a stone is a button: the Magic Ball pick), and the button that opens or closes each.
        jogo.cartelas = new CartelaChampion2[4];
        jogo.btnToggleCard = new Button[4];
        for (int c = 0; c < 4; c++)
        {
            int n = c + 1, indice = c;
            CartelaChampion2 cartela = new GameObject("CartelaChampion2_" + n).AddComponent<CartelaChampion2>();
            cartela.transform.SetParent(tela, false);
            cartela.pedras = new PedraCH2[25];
            for (int i = 0; i < 25; i++)
            {
                PedraCH2 pedra = new GameObject("pedra" + n + "_" + i).AddComponent<PedraCH2>();
                pedra.transform.SetParent(cartela.transform, false);
                pedra.gameObject.AddComponent<Button>();
                pedra.txtNumero = Label(pedra.transform, "c" + n + "_" + i, "");
                pedra.marca = Panel(pedra.transform, "marca" + n + "_" + i);
                Label(pedra.marca.transform, "m" + n + "_" + i, "*");
                pedra.melhorMagic = Panel(pedra.transform, "melhor" + n + "_" + i);
                Label(pedra.melhorMagic.transform, "mb" + n + "_" + i, "MAGIC");
                cartela.pedras[i] = pedra;
            }
            cartela.tampa = Panel(cartela.transform, "tampa" + n);
            Label(cartela.tampa.transform, "lblTampa" + n, "CARTELA " + n + " DESLIGADA");
            cartela.objAcumulado = Panel(cartela.transform, "acumCartela" + n);
            cartela.txtAcumulado = Label(cartela.objAcumulado.transform, "txtAcumCartela" + n, "");
            cartela.txtAposta = Label(cartela.transform, "apostaCartela" + n, "");
            cartela.txtGanho = Label(cartela.transform, "ganho" + n, "");
            cartela.sndGanho = cartela.gameObject.AddComponent<AudioSource>();
            jogo.cartelas[c] = cartela;
            jogo.btnToggleCard[c] = Button(tela, "btnCartela" + n, () => jogo.ToggleCard(indice));
        }

        // The ball: a prefab kept inactive, as assets are; where the balls come from, the 50 places and the three extras.
        GameObject prefabs = Panel(null, "prefabs");
        GameObject bola = new GameObject("bola");
        bola.transform.SetParent(prefabs.transform, false);
        BallCH2 ball = bola.AddComponent<BallCH2>();
        ball.txtNum = Label(bola.transform, "numBola", "");
        jogo.ballPrefab = bola;
        jogo.ballContainer = new GameObject("ballContainer").transform;
        jogo.ballContainer.SetParent(tela, false);
        jogo.startPos = new GameObject("startPos").transform;
        jogo.startPos.position = new Vector3(-10, 5, 0);
        jogo.destPos = new Transform[Champion2.BolasNaRodada];
        for (int i = 0; i < jogo.destPos.Length; i++)
        {
            jogo.destPos[i] = new GameObject("destPos" + i).transform;
            jogo.destPos[i].position = new Vector3(i % 10, -(i / 10), 0);
        }
        GameObject extras = new GameObject("extras");
        extras.transform.SetParent(tela, false);
        jogo.extraPos = new GameObject[Champion2.MaxExtras];
        for (int i = 0; i < jogo.extraPos.Length; i++)
        {
            jogo.extraPos[i] = new GameObject("extraPos" + i);
            jogo.extraPos[i].transform.SetParent(extras.transform, false);
            jogo.extraPos[i].transform.position = new Vector3(i, -6, 0);
            jogo.extraPos[i].AddComponent<Image>();
            Label(jogo.extraPos[i].transform, "lblExtraPos" + i, "EXTRA");
        }
        jogo.pnExtra = Panel(tela, "pnExtra");
        Label(jogo.pnExtra.transform, "lblExtra", "BOLA EXTRA?");

        // The Magic Ball box, its curtain and the marker left on the extra it replaced.
        MagicBallPlus3 magic = new GameObject("MagicBall").AddComponent<MagicBallPlus3>();
        magic.transform.SetParent(tela, false);
        Label(magic.transform, "lblMagic", "MAGIC BALL");
        magic.gameObject.SetActive(false);
        jogo.sMagicBall = magic.gameObject;
        jogo.CurtainMagicBall = Panel(tela, "CurtainMagicBall");
        jogo.MagicBallMarker = Panel(tela, "MagicBallMarker");
        Label(jogo.MagicBallMarker.transform, "lblMagicMarker", "MAGIC");

        // Turbo and auto, and their banners.
        jogo.turboToggle = ToggleCH2(tela, "turboToggle");
        jogo.turboToggle.onValueChanged.AddListener(jogo.ToggleTurboMode);
        jogo.autoToggle = ToggleCH2(tela, "autoToggle");
        jogo.autoToggle.onValueChanged.AddListener(jogo.ToggleAutoMode);
        jogo.turboBanner = Panel(tela, "turboBanner");
        Label(jogo.turboBanner.transform, "lblTurbo", "TURBO");
        jogo.autoBanner = Panel(tela, "autoBanner");
        Label(jogo.autoBanner.transform, "lblAuto", "AUTO");
        jogo.auto_turboBanner = Panel(tela, "auto_turboBanner");
        Label(jogo.auto_turboBanner.transform, "lblAutoTurbo", "AUTO TURBO");

        // Help: three pages, key T opens it and goes on page by page.
        jogo.helpScr = Panel(tela, "helpScr");
        HelpCH2 ajuda = jogo.helpScr.AddComponent<HelpCH2>();
        ajuda.paginas = new GameObject[3];
        for (int i = 0; i < ajuda.paginas.Length; i++)
        {
            ajuda.paginas[i] = Panel(jogo.helpScr.transform, "pagina" + (i + 1));
            Label(ajuda.paginas[i].transform, "ajuda" + (i + 1), "AJUDA " + (i + 1));
        }

        // The pay screen; pgt_Valida is found by name.
        jogo.pgtScreen = Panel(tela, "pgtScreen");
        jogo.pgtCredito = Label(jogo.pgtScreen.transform, "pgt_Credito", "");
        jogo.pgtDinheiro = Label(jogo.pgtScreen.transform, "pgt_Dinheiro", "");
        Label(jogo.pgtScreen.transform, "pgt_Valida", "");
        jogo.pgtDisp = Label(jogo.pgtScreen.transform, "pgt_Disp", "");
        jogo.pgPass = Field(jogo.pgtScreen.transform, "pgPass");
        jogo.pgPass.gameObject.SetActive(false);
    }

    static Toggle ToggleCH2(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<Toggle>();
    }
}
