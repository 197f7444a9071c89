// Scene Bahiti: the 4-card video bingo (Bahiti) with ServerGame on the same object, the machine's parts beside it
// (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada, PixManager, the readings panel), its four cards
// (CartelaBahiti) with the covers of a card turned off, the twelve prize labels, the ball templates (BolaImgTexto: 30
// for the draw, 10 for the extras), the big ball (BolaoShowBall3), the extra-ball offer, the free-ball marker, the
// funnel of the filar (EndFilar), the camera shake, the buttons, the auto-play picker (AutoSetBahiti) and the payout
// screen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildBahiti()
    {
        ClubServer();

        AddMachine();

        AddAdmScreen();

        Bahiti bh = Add<Bahiti>("Bahiti");
        GameObject jogo = bh.gameObject;
        Transform tela = jogo.transform;

        (bh.tMenu, bh.btnMenu, bh.Lotto) = AddBingoFrame(tela, bh.pagamentoClick, bh.Menu);

        bh.shakeMe = Add<ShakeCam>("Camera");
        bh.game = new GameObject("game").transform;
        bh.game.SetParent(tela, false);
        bh.txtID = Label(tela, "txtID", "");
        bh.txtCoin = Label(tela, "txtCoin", "");
        bh.txtInf = Label(tela, "txtInf", "");
        bh.txtCreditos = Label(tela, "txtCreditos", "");
        bh.txtAposta = Label(tela, "txtAposta", "");
        bh.txtPremio = Label(tela, "txtPremio", "");
        bh.txtGanho = Label(tela, "txtGanho", "");
        bh.txtBolas = Label(tela, "txtBolas", "0");
        bh.txtPosPremio = Label(tela, "txtPosPremio", "");
        bh.txtPremios = new Text[12];
        for (int i = 0; i < 12; i++) bh.txtPremios[i] = Label(tela, "txtPremios" + i, "");
        bh.txtAcumulado = Label(tela, "txtAcumulado", "");
        bh.tampaAcumulado = Panel(tela, "tampaAcumulado");
        Label(bh.tampaAcumulado.transform, "lblTampa", "ACUMULADO: 4 CARTELAS E APOSTA 3");
        bh.pixButton = Panel(tela, "pixButton");
        bh.helpScr = Panel(tela, "helpScr");
        Label(bh.helpScr.transform, "lblAjuda", "AJUDA");
        bh.sndSpeed = new AudioSource[3];
        for (int i = 0; i < 3; i++) bh.sndSpeed[i] = new GameObject("sndSpeed" + i).AddComponent<AudioSource>();

        // The cards and the covers shown in place of a card turned off (the game tells them by these names).
        GameObject[] cartelas = new GameObject[4];
        GameObject[] fundos = new GameObject[4];
        for (int c = 0; c < 4; c++)
        {
            int n = c + 1;
            cartelas[c] = new GameObject("Cartela" + n);
            cartelas[c].transform.SetParent(tela, false);
            CartelaBahiti card = cartelas[c].AddComponent<CartelaBahiti>();
            for (int i = 0; i < 15; i++)
            {
                card.txtNumeros[i] = Label(cartelas[c].transform, "c" + n + "_" + i, "");
                card.marcas[i] = Label(cartelas[c].transform, "m" + n + "_" + i, "*").gameObject;
                card.marcas[i].SetActive(false);
            }
            card.objAcumulado = Panel(cartelas[c].transform, "acumCartela" + n);
            card.txtAcumulado = Label(card.objAcumulado.transform, "txtAcumCartela" + n, "");
            card.txtGanho = Label(cartelas[c].transform, "ganho" + n, "");
            card.txtAposta = Label(cartelas[c].transform, "apostaCartela" + n, "1");

            fundos[c] = Panel(tela, "fundoCartela" + n);
            Label(fundos[c].transform, "lblFundo" + n, "CARTELA " + n + " DESLIGADA");
        }
        bh.Cartela1 = cartelas[0]; bh.Cartela2 = cartelas[1]; bh.Cartela3 = cartelas[2]; bh.Cartela4 = cartelas[3];
        bh.fundo1 = fundos[0]; bh.fundo2 = fundos[1]; bh.fundo3 = fundos[2]; bh.fundo4 = fundos[3];

        // The ball templates (hidden), the two launch points of the draw and of the extras, the extras' slots.
        GameObject modelos = Panel(tela, "modelos");
        bh.bolasBase = new GameObject[30];
        for (int i = 0; i < 30; i++) bh.bolasBase[i] = BolaBahiti(modelos.transform, "bolaBase");
        GameObject extras = new GameObject("extras");
        extras.transform.SetParent(tela, false);
        bh.bolasExtras = new GameObject[10];
        bh.xExtra = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            // the extras are copied beside their templates, which stay in place, empty
            bh.bolasExtras[i] = BolaBahiti(extras.transform, "bolaExtra");
            bh.xExtra[i] = Panel(tela, "xExtra" + i);
        }
        bh.stpos = new Transform[2];
        bh.stposX = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            bh.stpos[i] = new GameObject("stpos" + i).transform;
            bh.stpos[i].SetParent(tela, false);
            bh.stposX[i] = new GameObject("stposX" + i).transform;
            bh.stposX[i].SetParent(tela, false);
        }

        // The big ball that shows the last ball, with the mark of the extras not bought.
        bh.Bolao = new GameObject("Bolao");
        bh.Bolao.transform.SetParent(tela, false);
        BolaoShowBall3 bolao = bh.Bolao.AddComponent<BolaoShowBall3>();
        bolao.txtNum = Label(bh.Bolao.transform, "txtBolao", "");
        bolao.extraOff = Panel(bh.Bolao.transform, "extraOff");
        Label(bolao.extraOff.transform, "lblExtraOff", "EXTRAS NAO COMPRADAS");

        // The extra-ball offer, its price, the free ball and the funnel of the filar.
        bh.pnExtra = Panel(tela, "pnExtra");
        Label(bh.pnExtra.transform, "lblExtra", "BOLA EXTRA?");
        bh.fundoExtra = Panel(tela, "fundoExtra");
        bh.tampaExtra = Panel(tela, "tampaExtra");
        bh.txtEprice = Label(tela, "txtEprice", "");
        bh.eg = Panel(tela, "eg");
        Label(bh.eg.transform, "lblEg", "EXTRA GRÁTIS");
        bh.bolaGratis = Panel(tela, "bolaGratis");
        bh.Filar = Panel(tela, "Filar");
        Label(bh.Filar.transform, "lblFilar", "FILANDO");
        bh.tampaFila = bh.Filar.AddComponent<EndFilar>();

        // The buttons.
        bh.btnJoga = Button(tela, "btnJoga", bh.joga).gameObject;
        bh.txtJoga = Label(bh.btnJoga.transform, "txtJoga", "");
        bh.btnTurbo = Button(tela, "btnTurbo", bh.btTurbo).gameObject;
        bh.txtTurbo = Label(bh.btnTurbo.transform, "txtTurbo", "");
        bh.btnAposta = Button(tela, "btnAposta", bh.setAposta).gameObject;
        bh.btnTroca = Button(tela, "btnTroca", bh.Numera).gameObject;
        bh.btnAuto = Button(tela, "btnAuto", bh.dAuto).gameObject;
        bh.txtAuto = Label(bh.btnAuto.transform, "txtAuto", "");
        bh.btnsMenus = new[] { bh.btnMenu.GetComponent<Button>() };
        bh.btns = new[] { bh.btnJoga.GetComponent<Button>(), bh.btnTurbo.GetComponent<Button>(), bh.btnAposta.GetComponent<Button>(),
            bh.btnTroca.GetComponent<Button>(), bh.btnAuto.GetComponent<Button>() };

        // Auto play: the picker of how many extras to buy each round (0 to 11), and the panel shown while it runs.
        bh.pnAuto = Panel(tela, "pnAuto");
        Label(bh.pnAuto.transform, "lblAuto", "AUTO");
        AutoSetBahiti autoSet = Add<AutoSetBahiti>("AutoSetBahiti");
        autoSet.tQnt = OperatorToggles(autoSet.transform, "qnt", 12);
        autoSet.gameObject.SetActive(false);
        bh.autoSetB = autoSet.gameObject;

        // The payout screen.
        (bh.pgtScreen, bh.pgtCredito, bh.pgtDinheiro, bh.pgtDisp, bh.pgPass) = AddPayScreen(tela);
    }

    /// <summary>A ball template of the Bahiti: its number and body.</summary>
    static GameObject BolaBahiti(Transform parent, string name)
    {
        GameObject bola = new GameObject(name);
        bola.transform.SetParent(parent, false);
        BolaImgTexto b = bola.AddComponent<BolaImgTexto>();
        b.txtNum = Label(bola.transform, name + "Num", "");
        b.imgBola = bola.AddComponent<Image>();
        return bola;
    }
}
