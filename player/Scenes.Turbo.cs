// Scene Turbo90: the 90-ball bingo (TurboScript) with ServerGame on the same object, the machine's parts beside it
// (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada, PixManager, the readings panel), its four cards
// (CartelaTurbo: 15 numbers, their marks, the card's prize and jackpot), the ball templates (myPathTurbo) the draw copies
// into the game's frame, the globe and its mouth, the extra-ball panel and its three slots, the buttons, the auto-play
// picker and the payout screen ("pagamento", which the game finds by name).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildTurbo90()
    {
        ClubServer();

        AddMachine();

        AddAdmScreen();

        TurboScript turbo = Add<TurboScript>("TurboScript");
        GameObject jogo = turbo.gameObject;
        Transform tela = jogo.transform;

        // The game's handlers are private: its buttons call them by message.
        (turbo.tMenu, turbo.btnMenu, turbo.Lotto) = AddBingoFrame(tela, () => jogo.SendMessage("pagamentoClick"),
            () => jogo.SendMessage("showMenu"));

        turbo.txtID = Label(tela, "txtID", "");
        turbo.txtCredito = Label(tela, "txtCredito", "");
        turbo.txtAposta = Label(tela, "txtAposta", "");
        turbo.txtInfo = Label(tela, "txtInfo", "");
        // The prize table as the scene shows it for the first bet (1); setInit rewrites it as the bet changes.
        turbo.txtBingo = Label(tela, "txtBingo", "1000");
        turbo.txtDupla = Label(tela, "txtDupla", "100");
        turbo.txtLinha = Label(tela, "txtLinha", "4");
        turbo.txtCanto = Label(tela, "txtCanto", "1");
        turbo.txtAcumulado = Label(tela, "txtAcumulado", "");
        turbo.tampa = Panel(tela, "tampa");
        Label(turbo.tampa.transform, "lblTampa", "ACUMULADO: 4 CARTELAS E APOSTA 3");
        turbo.tampa.SetActive(true);
        turbo.divisor = Panel(tela, "divisor");
        turbo.pixButton = Panel(tela, "pixButton");
        turbo.helpScr = Panel(tela, "helpScr");
        Label(turbo.helpScr.transform, "lblAjuda", "AJUDA");

        // The cards and the covers shown in place of a card turned off.
        GameObject[] cartelas = new GameObject[4];
        CartelaTurbo[] scripts = new CartelaTurbo[4];
        GameObject[] fundos = new GameObject[4];
        for (int c = 0; c < 4; c++)
        {
            int n = c + 1;
            cartelas[c] = new GameObject("CartelaTurbo" + n);
            cartelas[c].transform.SetParent(tela, false);
            CartelaTurbo card = scripts[c] = cartelas[c].AddComponent<CartelaTurbo>();
            for (int i = 0; i < 15; i++)
            {
                card.txtNumeros[i] = Label(cartelas[c].transform, "c" + n + "_" + i, "");
                card.marcas[i] = Label(cartelas[c].transform, "m" + n + "_" + i, "*").gameObject;
                card.marcas[i].SetActive(false);
            }
            card.txtAcumulado = Label(cartelas[c].transform, "acumCartela" + n, "");
            card.txtGanho = Label(cartelas[c].transform, "ganho" + n, "");
            card.txtAposta = Label(cartelas[c].transform, "apostaCartela" + n, "");

            fundos[c] = Panel(tela, "fundo" + n);
            Label(fundos[c].transform, "lblFundo" + n, "CARTELA " + n + " DESLIGADA");
        }
        turbo.Cartela_1 = cartelas[0]; turbo.Cartela_2 = cartelas[1]; turbo.Cartela_3 = cartelas[2]; turbo.Cartela_4 = cartelas[3];
        turbo.Cartela1 = scripts[0]; turbo.Cartela2 = scripts[1]; turbo.Cartela3 = scripts[2]; turbo.Cartela4 = scripts[3];
        turbo.fundo1 = fundos[0]; turbo.fundo2 = fundos[1]; turbo.fundo3 = fundos[2]; turbo.fundo4 = fundos[3];

        // The balls: the frame the drawn balls are copied into, the templates (kept aside, as prefabs are), the
        // globe, its mouth and the big ball that shows each ball as it comes out.
        turbo.game = new GameObject("game").transform;
        turbo.game.SetParent(tela, false);
        GameObject prefabs = new GameObject("prefabs");
        prefabs.transform.SetParent(tela, false);
        prefabs.SetActive(false);
        turbo.bola1 = BolaTurbo(prefabs.transform, "bola");
        turbo.bola2 = BolaTurbo(prefabs.transform, "bola");
        turbo.Extras = new GameObject[3];
        for (int i = 0; i < 3; i++) turbo.Extras[i] = BolaTurbo(prefabs.transform, "extra" + (i + 1));
        turbo.startPos = new GameObject("startPos");
        turbo.startPos.transform.SetParent(tela, false);
        turbo.fim = new GameObject("fim").transform;
        turbo.fim.SetParent(tela, false);
        turbo.fim2 = new GameObject("fim2").transform;
        turbo.fim2.SetParent(tela, false);
        turbo.globo = Panel(tela, "globo");
        turbo.globo.SetActive(true);
        turbo.boca = Panel(tela, "boca");
        turbo.bolao = BolaTurbo(tela, "bolao");
        turbo.cScript = turbo.bolao.GetComponent<myPathTurbo>();

        // The extra-ball offer, its three slots (where a ball not bought is shown after declining) and their marks.
        turbo.extra = Panel(tela, "extra");
        turbo.pnExtra = Panel(tela, "pnExtra");
        Label(turbo.pnExtra.transform, "lblExtra", "BOLA EXTRA?");
        turbo.extraFim1 = new GameObject("extraFim1").transform;
        turbo.extraFim1.SetParent(tela, false);
        turbo.extraFim2 = new GameObject("extraFim2").transform;
        turbo.extraFim2.SetParent(tela, false);
        turbo.extraFim3 = new GameObject("extraFim3").transform;
        turbo.extraFim3.SetParent(tela, false);
        turbo.extraX1 = Panel(tela, "extraX1");
        turbo.extraX2 = Panel(tela, "extraX2");
        turbo.extraX3 = Panel(tela, "extraX3");

        // The buttons.
        turbo.btnJoga = Button(tela, "btnJoga", turbo.joga).gameObject;
        turbo.txtJoga = Label(turbo.btnJoga.transform, "txtJoga", "");
        turbo.btnTurbo = Button(tela, "btnTurbo", turbo.Extra).gameObject;
        turbo.txtTurbo = Label(turbo.btnTurbo.transform, "txtTurbo", "");
        turbo.btnAposta = Button(tela, "btnAposta", () => jogo.SendMessage("setAposta")).gameObject;
        turbo.btnTroca = Button(tela, "btnTroca", () => jogo.SendMessage("numera")).gameObject;
        turbo.btnAuto = Button(tela, "btnAuto", turbo.dAuto).gameObject;
        turbo.txtAuto = Label(turbo.btnAuto.transform, "txtAuto", "");
        turbo.btnsMenus = new[] { turbo.btnMenu.GetComponent<Button>() };

        // Auto play: the picker of how many extras to buy each round, and the panel shown while it runs.
        turbo.pnAuto = Panel(tela, "pnAuto");
        Label(turbo.pnAuto.transform, "lblAuto", "AUTO");
        AutoSet autoSet = Add<AutoSet>("AutoSet");
        autoSet.maxBall = 3;
        autoSet.tQnt = OperatorToggles(autoSet.transform, "qnt", 4);
        autoSet.gameObject.SetActive(false);
        turbo.autoSet = autoSet.gameObject;

        // The payout screen.
        GameObject pagamento = new GameObject("pagamento");
        pagamento.transform.SetParent(tela, false);
        turbo.pgtCredito = Label(pagamento.transform, "pgtCredito", "");
        turbo.pgtDinheiro = Label(pagamento.transform, "pgtDinheiro", "");
        turbo.pgtDisp = Label(pagamento.transform, "pgtDisp", "");
        turbo.pgPass = Field(tela, "pgPass");
        turbo.pgPass.gameObject.SetActive(false);

        foreach (string som in new[] { "beep", "sndBola", "sndExtra" })
            new GameObject(som).AddComponent<AudioSource>().transform.SetParent(tela, false);
        turbo.beep = tela.Find("beep").GetComponent<AudioSource>();
        turbo.sndBola = tela.Find("sndBola").GetComponent<AudioSource>();
        turbo.sndExtra = tela.Find("sndExtra").GetComponent<AudioSource>();
    }

    /// <summary>A Turbo90 ball: its path component and the text with its number.</summary>
    static GameObject BolaTurbo(Transform parent, string name)
    {
        GameObject bola = new GameObject(name);
        bola.transform.SetParent(parent, false);
        myPathTurbo path = bola.AddComponent<myPathTurbo>();
        path.txtNumero = Label(bola.transform, name + "Num", "");
        path.caminho = new[] { new Vector3(0f, -1f, 0f) };
        return bola;
    }
}
