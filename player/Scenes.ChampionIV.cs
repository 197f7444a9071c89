// Scene ChampionIV: the game (ChampionIV) with its four cards of five spinners, the ball prefab and the six ball
// places, the speed and auto toggles, the prize tables, the multiplier display, the help pages and the pay screen;
// beside it what every game scene holds: GlobalDatabase and its senders, WatchDog, LockCheck, LogJogada, PixManager,
// ServerGame and the readings panel.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildChampionIV()
    {
        ClubServer();

        AddMachine();

        ServerGame server = Add<ServerGame>("ServerGame");
        GameObject cobrar = new GameObject("btnCobrar");
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        server.noPayButtonMode = new[] { cobrar };

        AddAdmScreen();

        Add<AudioManagerCHIV>("AudioManagerCHIV").gameObject.AddComponent<AudioSource>();

        ChampionIV jogo = Add<ChampionIV>("ChampionIV");
        Transform tela = jogo.transform;
        jogo.server = server;

        jogo.txtCreditos = Label(tela, "txtCreditos", "");
        jogo.txtAposta = Label(tela, "txtAposta", "");
        jogo.txtJackpot = Label(tela, "txtJackpot", "");
        jogo.capJackpot = Label(tela, "capJackpot", "");
        jogo.txtInf = Label(tela, "txtInf", "");

        // The prize tables: one label a line of PremiosPrim (the last one is the line, which shows the pot) and of PremiosAny.
        jogo.txtPremiosPrim = new Text[CHIVMath.PremiosPrim.Length];
        for (int i = 0; i < jogo.txtPremiosPrim.Length; i++) jogo.txtPremiosPrim[i] = Label(tela, "premioPrim" + (i + 1), i == 4 ? "ACUMULADO" : "");
        jogo.txtPremiosAny = new Text[CHIVMath.PremiosAny.Length];
        for (int i = 0; i < jogo.txtPremiosAny.Length; i++) jogo.txtPremiosAny[i] = Label(tela, "premioAny" + (i + 2), "");

        // The four cards, five spinners each, and the button that opens or closes each one.
        jogo.cartelas = new CartelaCHIV[4];
        jogo.btnToggleCard = new Button[4];
        for (int c = 0; c < 4; c++)
        {
            int indice = c;
            CartelaCHIV cartela = new GameObject("cartela" + c).AddComponent<CartelaCHIV>();
            cartela.transform.SetParent(tela, false);
            cartela.spinners = new SpinnerCHIV[CHIVMath.DigitosCartela];
            for (int s = 0; s < cartela.spinners.Length; s++)
            {
                SpinnerCHIV spinner = new GameObject("spinner" + c + s).AddComponent<SpinnerCHIV>();
                spinner.transform.SetParent(cartela.transform, false);
                spinner.txtNumero = Label(spinner.transform, "c" + c + "n" + s, "");
                spinner.marca = Panel(spinner.transform, "c" + c + "marca" + s);
                Label(spinner.marca.transform, "c" + c + "acerto" + s, "*");
                cartela.spinners[s] = spinner;
            }
            cartela.tampa = Panel(cartela.transform, "tampa" + c);
            Label(cartela.tampa.transform, "c" + c + "fechada", "FECHADA");
            cartela.marcaAcumulado = Panel(cartela.transform, "acumulado" + c);
            cartela.txtAposta = Label(cartela.transform, "c" + c + "aposta", "");
            cartela.txtAcumulado = Label(cartela.marcaAcumulado.transform, "c" + c + "pote", "");
            cartela.txtPremio = Label(cartela.transform, "c" + c + "premio", "");
            cartela.btnNumerar = Button(cartela.transform, "btnNumerar" + c, () => jogo.NumerarCartela(indice));
            jogo.cartelas[c] = cartela;
            jogo.btnToggleCard[c] = Button(tela, "btnCartela" + c, () => jogo.ToggleCard(indice));
        }

        // The ball: a prefab kept inactive, as assets are; the six places where the drawn balls stop.
        GameObject prefabs = Panel(null, "prefabs");
        GameObject bola = new GameObject("bola");
        bola.transform.SetParent(prefabs.transform, false);
        BallCHIV ball = bola.AddComponent<BallCHIV>();
        ball.txtNumero = Label(bola.transform, "bola", "");
        ball.colorida = Panel(bola.transform, "colorida");
        ball.txtMultiplicador = Label(ball.colorida.transform, "multBola", "");
        jogo.ballPrefab = bola;
        jogo.ballContainer = new GameObject("ballContainer").transform;
        jogo.ballContainer.SetParent(tela, false);
        jogo.startPos = new GameObject("startPos").transform;
        jogo.startPos.position = new Vector3(-10, 5, 0);
        jogo.outPos = new GameObject("outPos").transform;
        jogo.outPos.position = new Vector3(10, 5, 0);
        jogo.destPos = new Transform[CHIVMath.QtdBolas];
        for (int i = 0; i < jogo.destPos.Length; i++)
        {
            jogo.destPos[i] = new GameObject("destPos" + i).transform;
            jogo.destPos[i].position = new Vector3(i, 0, 0);
        }

        // Speed (slow, normal, turbo: one of the three) and auto play.
        ToggleGroup velocidade = new GameObject("velocidade").AddComponent<ToggleGroup>();
        jogo.slowToggle = ToggleCHIV(tela, "slowToggle", velocidade);
        jogo.normalToggle = ToggleCHIV(tela, "normalToggle", velocidade);
        jogo.turboToggle = ToggleCHIV(tela, "turboToggle", velocidade);
        jogo.normalToggle.SetIsOnWithoutNotify(true);
        foreach (Toggle t in new[] { jogo.slowToggle, jogo.normalToggle, jogo.turboToggle }) t.onValueChanged.AddListener(jogo.ToggleTurboMode);
        jogo.autoToggle = ToggleCHIV(tela, "autoToggle", null);
        jogo.autoToggle.onValueChanged.AddListener(jogo.ToggleAutoMode);
        jogo.btnAuto = Button(tela, "btnAuto", () => jogo.autoToggle.isOn = !jogo.autoToggle.isOn);
        jogo.pnAuto = Panel(tela, "pnAuto");
        Label(jogo.pnAuto.transform, "lblAuto", "AUTO");

        MultDisplay mult = new GameObject("multDisplay").AddComponent<MultDisplay>();
        mult.transform.SetParent(tela, false);
        mult.painel = Panel(mult.transform, "painelMult");
        mult.txtMult = Label(mult.painel.transform, "txtMult", "");
        jogo.multDisplay = mult;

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

    static Toggle ToggleCHIV(Transform parent, string name, ToggleGroup group)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        Toggle t = go.AddComponent<Toggle>();
        t.group = group;
        return t;
    }
}
