// Scene Plus3: the Plus 3 bingo (Plus3Main) with ServerGame on the same object, the machine's parts beside it
// (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada, PixManager, the readings panel), its four cards
// (CartelaPlus3: 15 numbers, their marks, the stones one ball short, the jackpot), the ball template and its launch
// and landing places (30 for the draw, 10 extra covers), the big ball, the Magic Ball box, the buttons, the
// auto-play picker and the payout screen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildPlus3()
    {
        ClubServer();

        AddMachine();

        AddAdmScreen();

        Plus3Main p3 = Add<Plus3Main>("Plus3Main");
        GameObject jogo = p3.gameObject;
        Transform tela = jogo.transform;

        // The cash-out button is the first button (call Button.OnSubmit clicks it).
        ServerGame server = jogo.AddComponent<ServerGame>();
        Button cobrar = Button(tela, "btnCobrar", p3.pagamentoClick);
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        server.noPayButtonMode = new[] { cobrar.gameObject };
        p3.tMenu = new GameObject("tMenu").AddComponent<Toggle>();
        p3.tMenu.transform.SetParent(tela, false);
        p3.tMenu.onValueChanged.AddListener(v => p3.Menu());
        p3.btnMenu = Button(tela, "btnMenu", p3.Menu).gameObject;
        Label(p3.btnMenu.transform, "lblMenu", "MENU");

        p3.Lotto = Add<LottoSeq>("LottoSeq");
        p3.Lotto.txtSeq = Label(p3.Lotto.transform, "txtSeq", "");

        p3.txtID = Label(tela, "txtID", "");
        p3.txtCreditos = Label(tela, "txtCreditos", "");
        p3.txtAposta = Label(tela, "txtAposta", "");
        p3.txtGanho = Label(tela, "txtGanho", "");
        p3.txtMsg = Label(tela, "txtMsg", "");
        p3.txtEprice = Label(tela, "txtEprice", "");
        p3.txtBolas = Label(tela, "txtBolas", "0");
        p3.txtPremios = new Text[Plus3Math.Premios.Length];
        for (int i = 0; i < p3.txtPremios.Length; i++) p3.txtPremios[i] = Label(tela, "txtPremios" + i, "");
        p3.txtAcumulado = Label(tela, "txtAcumulado", "");
        p3.tampaAcumulado = Panel(tela, "tampaAcumulado");
        Label(p3.tampaAcumulado.transform, "lblPorta", "ACUMULADO: 4 CARTELAS E APOSTA 3");
        p3.pixButton = Panel(tela, "pixButton");
        p3.helpScr = Panel(tela, "helpScr");
        Label(p3.helpScr.transform, "lblAjuda", "AJUDA");
        p3.speedBar = new GameObject("speedBar").AddComponent<Image>();
        p3.speedBar.transform.SetParent(tela, false);
        p3.speedSprites = new[] { new Sprite(), new Sprite(), new Sprite() };

        // The cards, the covers shown in place of a card turned off and the buttons that turn them off and on.
        GameObject[] cartelas = new GameObject[4];
        p3.tampas = new GameObject[4];
        p3.cartelaToglle = new Button[4];
        p3.btFechaCartela = new GameObject[4];
        for (int c = 0; c < 4; c++)
        {
            int n = c + 1, indice = c;
            cartelas[c] = new GameObject("CartelaPlus3_" + n);
            cartelas[c].transform.SetParent(tela, false);
            CartelaPlus3 card = cartelas[c].AddComponent<CartelaPlus3>();
            for (int i = 0; i < 15; i++)
            {
                card.txtNumeros[i] = Label(cartelas[c].transform, "c" + n + "_" + i, "");
                card.marcas[i] = Label(cartelas[c].transform, "m" + n + "_" + i, "*").gameObject;
                card.marcas[i].SetActive(false);
                card.quase[i] = Label(cartelas[c].transform, "q" + n + "_" + i, "?").gameObject;
                card.quase[i].SetActive(false);
            }
            card.objAcumulado = Panel(cartelas[c].transform, "acumCartela" + n);
            card.txtAcumulado = Label(card.objAcumulado.transform, "txtAcumCartela" + n, "");
            card.txtGanho = Label(cartelas[c].transform, "ganho" + n, "");
            card.txtAposta = Label(cartelas[c].transform, "apostaCartela" + n, "1");
            card.sndGanho = cartelas[c].AddComponent<AudioSource>();

            p3.tampas[c] = Panel(tela, "tampa" + n);
            Label(p3.tampas[c].transform, "lblTampa" + n, "CARTELA " + n + " DESLIGADA");
            p3.cartelaToglle[c] = Button(tela, "toggleCartela" + n, () => p3.fechaCartela(indice));
            p3.btFechaCartela[c] = p3.cartelaToglle[c].gameObject;
        }
        p3.Cartela1 = cartelas[0]; p3.Cartela2 = cartelas[1]; p3.Cartela3 = cartelas[2]; p3.Cartela4 = cartelas[3];

        // The balls: the template the draw copies, where they start, where the 30 land and the 10 extra covers.
        p3.bola1 = new GameObject("bola");
        p3.bola1.transform.SetParent(tela, false);
        BallPlus3 modelo = p3.bola1.AddComponent<BallPlus3>();
        modelo.txtNum = Label(p3.bola1.transform, "numBola", "");
        modelo.imgBall = p3.bola1.AddComponent<Image>();
        GameObject globo = new GameObject("globo");
        globo.transform.SetParent(tela, false);
        p3.stpos = new Transform[4];
        for (int i = 0; i < p3.stpos.Length; i++)
        {
            p3.stpos[i] = new GameObject("stpos" + i).transform;
            p3.stpos[i].SetParent(globo.transform, false);
            p3.stpos[i].position = new Vector3(-8f, i, 0f);
        }
        p3.destinyPos = new Transform[30];
        for (int i = 0; i < p3.destinyPos.Length; i++)
        {
            p3.destinyPos[i] = new GameObject("destino" + i).transform;
            p3.destinyPos[i].SetParent(globo.transform, false);
            p3.destinyPos[i].position = new Vector3(i % 10, -(i / 10), 0f);
        }
        GameObject extras = new GameObject("extras");
        extras.transform.SetParent(tela, false);
        p3.fimExtra = new Transform[10];
        for (int i = 0; i < p3.fimExtra.Length; i++)
        {
            p3.fimExtra[i] = new GameObject("fimExtra" + i).transform;
            p3.fimExtra[i].SetParent(extras.transform, false);
            p3.fimExtra[i].position = new Vector3(i, -4f, 0f);
        }

        // The big ball (with the notice of extras turned off) and the Magic Ball box.
        p3.Bolao = new GameObject("Bolao");
        p3.Bolao.transform.SetParent(tela, false);
        BigBallPlus3 bolao = p3.Bolao.AddComponent<BigBallPlus3>();
        bolao.txtNum = Label(p3.Bolao.transform, "bolao", "");
        bolao.extraOff = Panel(p3.Bolao.transform, "extraOff");
        Label(bolao.extraOff.transform, "lblExtraOff", "EXTRAS CANCELADAS");
        p3.Bolao.SetActive(false);
        p3.magicBall = new GameObject("MagicBall").AddComponent<MagicBallPlus3>();
        p3.magicBall.transform.SetParent(tela, false);
        Label(p3.magicBall.transform, "lblMagic", "MAGIC BALL");
        p3.magicBall.gameObject.SetActive(false);
        p3.sMagicBall = p3.magicBall.gameObject;
        p3.CurtainMagicBall = Panel(tela, "CurtainMagicBall");
        p3.MagicBallMarker = Panel(tela, "MagicBallMarker");
        p3.anic = Panel(tela, "anic");
        p3.Filar = Panel(tela, "Filar");
        Label(p3.Filar.transform, "lblFilar", "BOA SORTE");
        p3.filaAni = p3.Filar.AddComponent<Animator>();

        // The extra-ball panel and its covers.
        p3.pnExtra = Panel(tela, "pnExtra");
        Label(p3.pnExtra.transform, "lblExtra", "BOLA EXTRA?");
        p3.fundoExtra = Panel(tela, "fundoExtra");
        p3.TampaExtra = Panel(tela, "TampaExtra");

        // The buttons.
        p3.btnJoga = Button(tela, "btnJoga", p3.joga).gameObject;
        p3.txtJoga = Label(p3.btnJoga.transform, "txtJoga", "");
        p3.btnTurbo = Button(tela, "btnTurbo", p3.btTurbo).gameObject;
        p3.txtTurbo = Label(p3.btnTurbo.transform, "txtTurbo", "Turbo");
        p3.btnAposta = Button(tela, "btnAposta", p3.setAposta).gameObject;
        p3.btnBetMinus = Button(tela, "btnBetMinus", p3.setApostaMinus);
        p3.btnTroca = Button(tela, "btnTroca", p3.Numera).gameObject;
        p3.btnSpeed = Button(tela, "btnSpeed", p3.setSpeed);
        p3.btnAuto = Button(tela, "btnAuto", p3.dAuto).gameObject;
        p3.txtAuto = Label(p3.btnAuto.transform, "txtAuto", "");
        p3.autoAnim = p3.btnAuto.AddComponent<Animator>();
        p3.btnsMenus = new[] { p3.btnMenu.GetComponent<Button>() };
        p3.btns = new[] { p3.btnJoga.GetComponent<Button>(), p3.btnTurbo.GetComponent<Button>(), p3.btnAposta.GetComponent<Button>(),
            p3.btnTroca.GetComponent<Button>(), p3.btnAuto.GetComponent<Button>() };

        // Auto play: the picker of how many extras to buy each round, and the panel shown while it runs.
        p3.pnAuto = Panel(tela, "pnAuto");
        Label(p3.pnAuto.transform, "lblAuto", "AUTO");
        AutoSet autoSet = Add<AutoSet>("AutoSet");
        autoSet.maxBall = 4;
        autoSet.tQnt = OperatorToggles(autoSet.transform, "qnt", 5);
        autoSet.gameObject.SetActive(false);
        p3.autoSet = autoSet.gameObject;

        // The payout screen.
        (p3.pgtScreen, p3.pgtCredito, p3.pgtDinheiro, p3.pgtDisp, p3.pgPass) = AddPayScreen(tela);
    }
}
