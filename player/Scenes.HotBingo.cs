// Scene HotBingo: the 90-ball bingo with the spinner (HotBingo) and ServerGame on the same object, the machine's parts
// beside it (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada, PixManager, the readings panel), its four
// cards (CartelaHot: 15 numbers, their marks, the jackpot cover), the nine ball prefabs and nine extra-ball prefabs
// (myPathHot), the end markers of the two chutes, the nine places of the unbought extras, the spinner (Piao), the
// prize table, the buttons, the auto-play picker and the payout screen ("pagamento", found by name).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildHotBingo()
    {
        ClubServer();

        AddMachine();

        AddAdmScreen();

        HotBingo hot = Add<HotBingo>("HotBingo");
        GameObject jogo = hot.gameObject;
        Transform tela = jogo.transform;

        // The game's handlers are private: its buttons call them by message.
        (hot.tMenu, hot.btnMenu, hot.Lotto) = AddBingoFrame(tela, () => jogo.SendMessage("pagamentoClick"),
            () => jogo.SendMessage("showMenu"));
        hot.btnsMenus = new[] { hot.btnMenu.GetComponent<Button>() };

        hot.txtID = Label(tela, "txtID", "");
        hot.txtCredito = Label(tela, "txtCredito", "");
        hot.txtAposta = Label(tela, "txtAposta", "");
        hot.txtInfo = Label(tela, "txtInfo", "");
        hot.txtBola = Label(tela, "txtBola", "");
        hot.txtAcumulado = Label(tela, "txtAcumulado", "");
        hot.tampa = Panel(tela, "tampa");
        Label(hot.tampa.transform, "lblTampa", "ACUMULADO: 4 CARTELAS E APOSTA 3");
        // The prize table; the line's label blinks (HostPiscaLinha) while a card is one ball short of a line.
        hot.txtBingo = Label(tela, "txtBingo", "");
        hot.txtDupla = Label(tela, "txtDupla", "");
        hot.txtLinha = Label(tela, "txtLinha", "");
        hot.txtCanto = Label(tela, "txtCanto", "");
        HostPiscaLinha pisca = Add<HostPiscaLinha>("HostPiscaLinha");
        pisca.flashingText = Label(pisca.transform, "lblLinha", "LINHA");
        hot.pixButton = Panel(tela, "pixButton");
        hot.helpScr = Panel(tela, "helpScr");
        Label(hot.helpScr.transform, "lblAjuda", "AJUDA");

        // The cards and the covers shown in place of a card turned off.
        GameObject[] cartelas = new GameObject[4];
        GameObject[] fundos = new GameObject[4];
        CartelaHot[] cards = new CartelaHot[4];
        for (int c = 0; c < 4; c++)
        {
            int n = c + 1;
            cartelas[c] = new GameObject("Cartela_" + n);
            cartelas[c].transform.SetParent(tela, false);
            CartelaHot card = cards[c] = cartelas[c].AddComponent<CartelaHot>();
            for (int i = 0; i < 15; i++)
            {
                card.txtNumeros[i] = Label(cartelas[c].transform, "c" + n + "_" + i, "");
                card.marcas[i] = Label(cartelas[c].transform, "m" + n + "_" + i, "*").gameObject;
                card.marcas[i].SetActive(false);
            }
            card.objAcumulado = Panel(cartelas[c].transform, "acumCartela" + n);
            card.txtAcumulado = Label(card.objAcumulado.transform, "txtAcumCartela" + n, "");
            card.txtGanho = Label(cartelas[c].transform, "ganho" + n, "");
            card.txtAposta = Label(cartelas[c].transform, "apostaCartela" + n, "");

            fundos[c] = Panel(tela, "fundo" + n);
            Label(fundos[c].transform, "lblFundo" + n, "CARTELA " + n + " DESLIGADA");
        }
        hot.Cartela_1 = cartelas[0]; hot.Cartela_2 = cartelas[1]; hot.Cartela_3 = cartelas[2]; hot.Cartela_4 = cartelas[3];
        hot.Cartela1 = cards[0]; hot.Cartela2 = cards[1]; hot.Cartela3 = cards[2]; hot.Cartela4 = cards[3];
        hot.fundo1 = fundos[0]; hot.fundo2 = fundos[1]; hot.fundo3 = fundos[2]; hot.fundo4 = fundos[3];

        // The board the balls are parented to, the globe's mouth, the big ball and the chutes' end markers.
        hot.game = new GameObject("game").transform;
        hot.game.SetParent(tela, false);
        hot.startPos = new GameObject("startPos");
        hot.startPos.transform.SetParent(tela, false);
        hot.globo = Panel(tela, "globo");
        hot.globo.SetActive(true);
        hot.boca = Panel(tela, "boca");
        hot.bolao = Panel(tela, "bolao");
        hot.bolaoAnim = hot.bolao.AddComponent<Animator>();
        hot.fim = Marcador(tela, "fim", 1f);
        hot.fim2 = Marcador(tela, "fim2", -1f);
        hot.fim3 = Marcador(tela, "fim3", 1f);
        hot.fim4 = Marcador(tela, "fim4", -1f);

        // The ball prefabs, kept in an inactive holder as assets are; a clone shows its number in its label.
        GameObject prefabs = Panel(tela, "prefabs");
        GameObject[] bolas = new GameObject[9];
        for (int i = 0; i < 9; i++) bolas[i] = BolaHot(prefabs.transform, "bola" + (i + 1), "bolaNum");
        hot.bola1 = bolas[0]; hot.bola2 = bolas[1]; hot.bola3 = bolas[2]; hot.bola4 = bolas[3]; hot.bola5 = bolas[4];
        hot.bola6 = bolas[5]; hot.bola7 = bolas[6]; hot.bola8 = bolas[7]; hot.bola9 = bolas[8];

        // The extra balls: nine prefabs, the tray they show in, the places of the unbought ones and their marks.
        hot.Extras = new GameObject[9];
        for (int i = 0; i < 9; i++) hot.Extras[i] = BolaHot(prefabs.transform, "extra" + (i + 1), "extraNum" + (i + 1));
        hot.extra = Panel(tela, "extra");
        Transform[] fimExtra = new Transform[9];
        GameObject[] naoComprada = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            fimExtra[i] = new GameObject("extraFim" + (i + 1)).transform;
            fimExtra[i].SetParent(hot.extra.transform, false);
            naoComprada[i] = Panel(hot.extra.transform, "extraX" + (i + 1));
            Label(naoComprada[i].transform, "lblNaoComprada" + (i + 1), "EXTRA " + (i + 1) + " NAO COMPRADA");
        }
        hot.extraFim1 = fimExtra[0]; hot.extraFim2 = fimExtra[1]; hot.extraFim3 = fimExtra[2]; hot.extraFim4 = fimExtra[3];
        hot.extraFim5 = fimExtra[4]; hot.extraFim6 = fimExtra[5]; hot.extraFim7 = fimExtra[6]; hot.extraFim8 = fimExtra[7];
        hot.extraFim9 = fimExtra[8];
        hot.extraX1 = naoComprada[0]; hot.extraX2 = naoComprada[1]; hot.extraX3 = naoComprada[2]; hot.extraX4 = naoComprada[3];
        hot.extraX5 = naoComprada[4]; hot.extraX6 = naoComprada[5]; hot.extraX7 = naoComprada[6]; hot.extraX8 = naoComprada[7];
        hot.extraX9 = naoComprada[8];
        hot.pnExtra = Panel(tela, "pnExtra");
        Label(hot.pnExtra.transform, "lblExtra", "BOLA EXTRA?");
        hot.frameExtra = Panel(tela, "frameExtra");
        hot.txte_price = Label(hot.frameExtra.transform, "txte_price", "");

        // The spinner: it holds the draw, spins its multipliers and pays the bet times the one it stops on.
        hot.piao = Add<Piao>("Piao");
        hot.piao.jogo = hot;
        hot.piao.telaPiao = Panel(hot.piao.transform, "telaPiao");
        Label(hot.piao.telaPiao.transform, "lblPiao", "PIAO");
        hot.piao.txtMult = Label(hot.piao.telaPiao.transform, "txtMult", "");
        hot.piao.txtPremio = Label(hot.piao.telaPiao.transform, "txtPremioPiao", "");

        // The buttons.
        hot.btnJoga = Button(tela, "btnJoga", hot.joga).gameObject;
        hot.txtJoga = Label(hot.btnJoga.transform, "txtJoga", "");
        hot.btnTurbo = Button(tela, "btnTurbo", hot.Extra).gameObject;
        hot.txtTurbo = Label(hot.btnTurbo.transform, "txtTurbo", "");
        hot.btnAposta = Button(tela, "btnAposta", () => jogo.SendMessage("setAposta")).gameObject;
        hot.btnTroca = Button(tela, "btnTroca", () => jogo.SendMessage("numera")).gameObject;
        hot.btnAuto = Button(tela, "btnAuto", hot.btAuto).gameObject;
        hot.txtAuto = Label(hot.btnAuto.transform, "txtAuto", "");

        // Auto play: the picker of how many extras to buy each round, and the panel shown while it runs.
        hot.pnAuto = Panel(tela, "pnAuto");
        Label(hot.pnAuto.transform, "lblAuto", "AUTO");
        AutoSet autoSet = Add<AutoSet>("AutoSet");
        autoSet.maxBall = 9;
        autoSet.tQnt = OperatorToggles(autoSet.transform, "qnt", 10);
        autoSet.gameObject.SetActive(false);
        hot.autoSet = autoSet.gameObject;

        // The payout screen, active until the game finds it by name and hides it.
        hot.pgtScreen = new GameObject("pagamento");
        hot.pgtScreen.transform.SetParent(tela, false);
        hot.pgtCredito = Label(hot.pgtScreen.transform, "pgtCredito", "");
        hot.pgtDinheiro = Label(hot.pgtScreen.transform, "pgtDinheiro", "");
        hot.pgtDisp = Label(hot.pgtScreen.transform, "pgtDisp", "");
        hot.pgPass = Field(hot.pgtScreen.transform, "pgPass");
        hot.pgPass.gameObject.SetActive(false);
    }

    /// <summary>A ball prefab of Hot Bingo: its path (myPathHot), its body and the label of its number.</summary>
    static GameObject BolaHot(Transform parent, string name, string rotulo)
    {
        GameObject bola = new GameObject(name);
        bola.transform.SetParent(parent, false);
        myPathHot path = bola.AddComponent<myPathHot>();
        path.imgBola = bola.AddComponent<Image>();
        path.txtNum = Label(bola.transform, rotulo, "");
        return bola;
    }

    /// <summary>The end marker of a chute, where the next ball stops.</summary>
    static Transform Marcador(Transform parent, string name, float x)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.position = new Vector3(x, 0f, 0f);
        return t;
    }
}
