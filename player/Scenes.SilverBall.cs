// Scene SilverBall: the 90-ball bingo Silver Ball (SilverBall) with ServerGame on the same object, the machine's parts
// beside it (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada, PixManager, the readings panel), its four
// cards (CartelaSilver: 15 cells with ctlSilver, their marks, the jackpot cover), the ball templates (myPathSilver) the
// draw copies into the tube, the extra-ball slots with their free and cancelled markers, the buttons, the auto-play
// picker and the payout screen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildSilverBall()
    {
        ClubServer();

        AddMachine();

        AddAdmScreen();

        SilverBall silver = Add<SilverBall>("SilverBall");
        GameObject jogo = silver.gameObject;
        Transform tela = jogo.transform;

        // The game's handlers are private: its buttons call them by message.
        (silver.tMenu, silver.btnMenu, silver.Lotto) = AddBingoFrame(tela, () => jogo.SendMessage("pagamentoClick"),
            () => jogo.SendMessage("btMenu"));

        silver.game = new GameObject("game").transform;
        silver.game.SetParent(tela, false);
        silver.txtID = Label(tela, "txtID", "");
        silver.txtCredito = Label(tela, "txtCredito", "");
        silver.txtValor = Label(tela, "txtValor", "");
        silver.txtPremio = Label(tela, "txtPremio", "");
        silver.txtAcumulado = Label(tela, "txtAcumulado", "");
        silver.ApostaAnim = new GameObject("ApostaAnim").AddComponent<Animator>();
        silver.ApostaAnim.transform.SetParent(tela, false);
        silver.portaAcumulado = Panel(tela, "portaAcumulado");
        Label(silver.portaAcumulado.transform, "lblPorta", "ACUMULADO: 4 CARTELAS E APOSTA 3");
        silver.divider = Panel(tela, "divider");
        silver.pixButton = Panel(tela, "pixButton");
        silver.helpScr = Panel(tela, "helpScr");
        Label(silver.helpScr.transform, "lblAjuda", "AJUDA");

        // The cards, each cell a ctlSilver with its animator and sprite, and the covers shown in place of a card turned off.
        GameObject[] cartelas = new GameObject[4];
        GameObject[] fundos = new GameObject[4];
        silver.txtcAposta = new Text[4];
        for (int c = 0; c < 4; c++)
        {
            int n = c + 1;
            cartelas[c] = new GameObject("Cartela" + n);
            cartelas[c].transform.SetParent(tela, false);
            CartelaSilver card = cartelas[c].AddComponent<CartelaSilver>();
            for (int i = 0; i < 15; i++)
            {
                GameObject casa = new GameObject("casa" + n + "_" + i);
                casa.transform.SetParent(cartelas[c].transform, false);
                casa.AddComponent<Animator>();
                casa.AddComponent<SpriteRenderer>();
                card.txtNumeros[i] = Label(casa.transform, "c" + n + "_" + i, "");
                card.casas[i] = casa.AddComponent<ctlSilver>();
                card.marcas[i] = Label(cartelas[c].transform, "m" + n + "_" + i, "*").gameObject;
                card.marcas[i].SetActive(false);
            }
            card.objAcumulado = Panel(cartelas[c].transform, "acumCartela" + n);
            card.txtAcumulado = Label(card.objAcumulado.transform, "txtAcumCartela" + n, "");
            card.txtGanho = Label(cartelas[c].transform, "ganho" + n, "");
            silver.txtcAposta[c] = Label(cartelas[c].transform, "apostaCartela" + n, "");

            fundos[c] = Panel(tela, "fundo" + n);
            Label(fundos[c].transform, "lblFundo" + n, "CARTELA " + n + " DESLIGADA");
        }
        silver.Cartela1 = cartelas[0]; silver.Cartela2 = cartelas[1]; silver.Cartela3 = cartelas[2]; silver.Cartela4 = cartelas[3];
        // The prize table on the screen: a line, two lines, the full card, per bet (the cards' table).
        int[] tabela = cartelas[0].GetComponent<CartelaSilver>().premios;
        silver.txtPremios = new Text[3];
        for (int i = 0; i < 3; i++) silver.txtPremios[i] = Label(tela, "txtPremios" + i, tabela[i].ToString());
        silver.fundo1 = fundos[0]; silver.fundo2 = fundos[1]; silver.fundo3 = fundos[2]; silver.fundo4 = fundos[3];

        // The balls: five templates the draw copies (kept in a holder that is off, as prefabs are), the points where
        // they enter the tube, the frame they fall into, the big ball that shows the last one and the tube's stops.
        GameObject prefabs = new GameObject("prefabs");
        prefabs.transform.SetParent(tela, false);
        prefabs.SetActive(false);
        silver.bola = BolaSilver(prefabs.transform, "bola");
        silver.bola2 = BolaSilver(prefabs.transform, "bola2");
        silver.bola3 = BolaSilver(prefabs.transform, "bola3");
        silver.bola4 = BolaSilver(prefabs.transform, "bola4");
        silver.bola5 = BolaSilver(prefabs.transform, "bola5");
        silver.animExtra = new GameObject("animExtra");
        silver.animExtra.transform.SetParent(prefabs.transform, false);
        silver.animExtra.AddComponent<Animator>();
        silver.stpos1 = new GameObject("stpos1").transform;
        silver.stpos2 = new GameObject("stpos2").transform;
        silver.stpos3 = new GameObject("stpos3").transform;
        foreach (Transform t in new[] { silver.stpos1, silver.stpos2, silver.stpos3 }) t.SetParent(tela, false);
        silver.bolasFrame = new GameObject("bolasFrame");
        silver.bolasFrame.transform.SetParent(tela, false);
        silver.bolao = BolaSilver(tela, "bolao");
        silver.bolao.SetActive(false);
        silver.fim1 = new GameObject("fim1"); silver.fim2 = new GameObject("fim2");
        silver.fim3 = new GameObject("fim3"); silver.fim4 = new GameObject("fim4");
        foreach (GameObject g in new[] { silver.fim1, silver.fim2, silver.fim3, silver.fim4 }) g.transform.SetParent(tela, false);

        // The eight extra-ball slots, their free and cancelled markers, the offer panel and its price.
        GameObject painel = new GameObject("e_painel");
        painel.transform.SetParent(tela, false);
        new GameObject("sndPainel").AddComponent<AudioSource>().transform.SetParent(tela, false);
        silver.extraPos = new Transform[8];
        silver.extraGratis = new GameObject[8];
        silver.cancelada = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            silver.extraPos[i] = new GameObject("extraPos" + i).transform;
            silver.extraPos[i].SetParent(painel.transform, false);
            silver.extraGratis[i] = Panel(painel.transform, "extraGratis" + i);
            Label(silver.extraGratis[i].transform, "lblGratis" + i, "GRÁTIS BOLA " + (34 + i));
            silver.cancelada[i] = Panel(painel.transform, "cancelada" + i);
            Label(silver.cancelada[i].transform, "lblCancelada" + i, "CANCELADA");
        }
        silver.pnExtra = Panel(tela, "pnExtra");
        Label(silver.pnExtra.transform, "lblExtra", "BOLA EXTRA?");
        silver.ligaExtra = Panel(tela, "ligaExtra");
        silver.txtExtraPrice = Label(tela, "txtExtraPrice", "");
        silver.jxz = Panel(tela, "jxz");
        Label(silver.jxz.transform, "lblJxz", "EXTRA GRÁTIS");

        // The buttons.
        silver.btnJoga = Button(tela, "btnJoga", silver.btJoga).gameObject;
        silver.txtJoga = Label(silver.btnJoga.transform, "txtJoga", "");
        silver.btnTurbo = Button(tela, "btnTurbo", silver.btTurbo).gameObject;
        silver.txtTurbo = Label(silver.btnTurbo.transform, "txtTurbo", "");
        silver.btnAposta = Button(tela, "btnAposta", () => jogo.SendMessage("btAposta")).gameObject;
        silver.btnTroca = Button(tela, "btnTroca", () => jogo.SendMessage("btTroca")).gameObject;
        silver.btnAuto = Button(tela, "btnAuto", silver.dAuto).gameObject;
        silver.txtAuto = Label(silver.btnAuto.transform, "txtAuto", "");
        silver.btnsMenus = new[] { silver.btnMenu.GetComponent<Button>() };

        // Auto play: the picker of how many extras to buy each round, and the panel shown while it runs.
        silver.pnAuto = Panel(tela, "pnAuto");
        Label(silver.pnAuto.transform, "lblAuto", "AUTO");
        AutoSet autoSet = Add<AutoSet>("AutoSet");
        autoSet.maxBall = 4;
        autoSet.tQnt = OperatorToggles(autoSet.transform, "qnt", 5);
        autoSet.gameObject.SetActive(false);
        silver.autoSet = autoSet.gameObject;

        // The payout screen.
        silver.pgtScreen = Panel(tela, "pgtScreen");
        silver.pgtCredito = Label(silver.pgtScreen.transform, "pgtCredito", "");
        silver.pgtDinheiro = Label(silver.pgtScreen.transform, "pgtDinheiro", "");
        silver.pgtDisp = Label(silver.pgtScreen.transform, "pgtDisp", "");
        Button(silver.pgtScreen.transform, "btnCancelarPgt", () => jogo.SendMessage("cancelarPagamento"));
        silver.pgPass = Field(silver.pgtScreen.transform, "pgPass");
        silver.pgPass.gameObject.SetActive(false);
    }

    /// <summary>A Silver Ball ball: myPathSilver with its number and animator, rolling down the tube when let go.</summary>
    static GameObject BolaSilver(Transform parent, string name)
    {
        GameObject bola = new GameObject(name);
        bola.transform.SetParent(parent, false);
        myPathSilver path = bola.AddComponent<myPathSilver>();
        path.anim = bola.AddComponent<Animator>();
        path.txtNumero = Label(bola.transform, "num" + char.ToUpper(name[0]) + name.Substring(1), "");
        path.caminho = new[] { new Vector3(0f, -3f, 0f) };
        return bola;
    }
}
