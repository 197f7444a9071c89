// Scene ShowBall3: the 90-ball bingo of four cards (ShowBall3) with ServerGame on the same object, the machine's parts
// beside it (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada, PixManager, the readings panel), its four
// cards (CartelaSB: 15 numbers, their marks, the bet and the jackpot cover) with the covers of a card turned off, the
// twelve prize labels, the ball templates (myPathShowBall), the big ball (BolaoShowBall3), the extra-ball offer with
// its price, the filar reveal and the ten slots of the balls not bought, the buttons, the auto-play picker and the
// payout screen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildShowBall3()
    {
        ClubServer();

        AddMachine();

        AddAdmScreen();

        ShowBall3 sb = Add<ShowBall3>("ShowBall3");
        GameObject jogo = sb.gameObject;
        Transform tela = jogo.transform;

        // The game's handlers are private: its buttons call them by message.
        (sb.tMenu, sb.btnMenu, sb.Lotto) = AddBingoFrame(tela, () => jogo.SendMessage("pagamentoClick"),
            () => jogo.SendMessage("Menu"));

        sb.game = new GameObject("game").transform;
        sb.game.SetParent(tela, false);
        sb.txtID = Label(tela, "txtID", "");
        sb.txtCreditos = Label(tela, "txtCreditos", "");
        sb.txtAposta = Label(tela, "txtAposta", "");
        sb.txtPremio = Label(tela, "txtPremio", "");
        sb.txtGanho = Label(tela, "txtGanho", "");
        sb.txtBolas = Label(tela, "txtBolas", "0");
        sb.txtPosPremio = Label(tela, "txtPosPremio", "");
        sb.txtPremios = new Text[12];
        for (int i = 0; i < 12; i++) sb.txtPremios[i] = Label(tela, "txtPremios" + i, "");
        sb.txtAcumulado = Label(tela, "txtAcumulado", "");
        sb.tampaAcumulado = Panel(tela, "tampaAcumulado");
        Label(sb.tampaAcumulado.transform, "lblTampa", "ACUMULADO: 4 CARTELAS E APOSTA 3");
        sb.pixButton = Panel(tela, "pixButton");
        sb.helpScr = Panel(tela, "helpScr");
        Label(sb.helpScr.transform, "lblAjuda", "AJUDA");
        sb.anic = Panel(tela, "anic");

        // The cards and the covers shown in place of a card turned off (the game tells them by these names).
        GameObject[] cartelas = new GameObject[4];
        GameObject[] fundos = new GameObject[4];
        CartelaSB[] scripts = new CartelaSB[4];
        for (int c = 0; c < 4; c++)
        {
            int n = c + 1;
            cartelas[c] = new GameObject("Cartela" + n);
            cartelas[c].transform.SetParent(tela, false);
            CartelaSB card = scripts[c] = cartelas[c].AddComponent<CartelaSB>();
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
        sb.Cartela1 = cartelas[0]; sb.Cartela2 = cartelas[1]; sb.Cartela3 = cartelas[2]; sb.Cartela4 = cartelas[3];
        sb.Cartela1_s = scripts[0]; sb.Cartela2_s = scripts[1]; sb.Cartela3_s = scripts[2]; sb.Cartela4_s = scripts[3];
        sb.fundo1 = fundos[0]; sb.fundo2 = fundos[1]; sb.fundo3 = fundos[2]; sb.fundo4 = fundos[3];

        // The balls: the templates the draw copies (kept in a hidden holder), where they leave from and the ends of their path.
        GameObject modelos = Panel(tela, "modelos");
        sb.bola1 = BolaSB(modelos.transform, "bola1");
        sb.bola2 = BolaSB(modelos.transform, "bola2");
        sb.bola3 = BolaSB(modelos.transform, "bola3");
        sb.bolaExtra1 = BolaSB(modelos.transform, "bolaExtra1");
        sb.bolaExtra2 = BolaSB(modelos.transform, "bolaExtra2");
        sb.bolaExtra3 = BolaSB(modelos.transform, "bolaExtra3");
        sb.stpos = new GameObject("stpos").transform;
        sb.stpos.SetParent(tela, false);
        Transform[] fins = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            fins[i] = new GameObject("fim" + (i + 1)).transform;
            fins[i].SetParent(tela, false);
            fins[i].position = new Vector3(i, 0, 0);
        }
        sb.fim1 = fins[0]; sb.fim2 = fins[1]; sb.fim3 = fins[2]; sb.fim4 = fins[3]; sb.fim5 = fins[4];

        // The big ball that shows the last ball, with the mark of the extras not bought.
        sb.Bolao = new GameObject("Bolao");
        sb.Bolao.transform.SetParent(tela, false);
        BolaoShowBall3 bolao = sb.Bolao.AddComponent<BolaoShowBall3>();
        bolao.txtNum = Label(sb.Bolao.transform, "txtBolao", "");
        bolao.extraOff = Panel(sb.Bolao.transform, "extraOff");
        Label(bolao.extraOff.transform, "lblExtraOff", "EXTRAS NAO COMPRADAS");

        // The extra-ball offer: its panel, the price, the free extra, the filar reveal and the slots of the balls not bought.
        sb.pnExtra = Panel(tela, "pnExtra");
        Label(sb.pnExtra.transform, "lblExtra", "BOLA EXTRA?");
        sb.fundoExtra = Panel(tela, "fundoExtra");
        sb.tampaExtra = Panel(tela, "tampaExtra");
        sb.txtEprice = Label(tela, "txtEprice", "");
        sb.txtEprice2 = Label(tela, "txtEprice2", "");
        sb.jxw = Panel(tela, "jxw");
        Label(sb.jxw.transform, "lblJxw", "EXTRA GRÁTIS");
        sb.Filar = Panel(tela, "Filar");
        Label(sb.Filar.transform, "lblFilar", "FILANDO");
        sb.xExtra = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            sb.xExtra[i] = Panel(tela, "xExtra" + i);
        }

        // The buttons.
        sb.btnJoga = Button(tela, "btnJoga", sb.joga).gameObject;
        sb.txtJoga = Label(sb.btnJoga.transform, "txtJoga", "");
        sb.btnTurbo = Button(tela, "btnTurbo", sb.btTurbo).gameObject;
        sb.txtTurbo = Label(sb.btnTurbo.transform, "txtTurbo", "");
        sb.btnAposta = Button(tela, "btnAposta", () => jogo.SendMessage("setAposta")).gameObject;
        sb.btnTroca = Button(tela, "btnTroca", () => jogo.SendMessage("Numera")).gameObject;
        sb.btnAuto = Button(tela, "btnAuto", sb.dAuto).gameObject;
        sb.txtAuto = Label(sb.btnAuto.transform, "txtAuto", "");
        sb.btnsMenus = new[] { sb.btnMenu.GetComponent<Button>() };
        sb.btns = new[] { sb.btnJoga.GetComponent<Button>(), sb.btnTurbo.GetComponent<Button>(), sb.btnAposta.GetComponent<Button>(),
            sb.btnTroca.GetComponent<Button>(), sb.btnAuto.GetComponent<Button>() };

        // Auto play: the picker of how many extras to buy each round, and the panel shown while it runs.
        sb.pnAuto = Panel(tela, "pnAuto");
        Label(sb.pnAuto.transform, "lblAuto", "AUTO");
        AutoSet autoSet = Add<AutoSet>("AutoSet");
        autoSet.maxBall = 10;
        autoSet.tQnt = OperatorToggles(autoSet.transform, "qnt", 11);
        autoSet.gameObject.SetActive(false);
        sb.autoSet = autoSet.gameObject;

        // The payout screen.
        (sb.pgtScreen, sb.pgtCredito, sb.pgtDinheiro, sb.pgtDisp, sb.pgPass) = AddPayScreen(tela);
    }

    /// <summary>A ball template: its number and body, and the path mover.</summary>
    static GameObject BolaSB(Transform parent, string name)
    {
        GameObject bola = new GameObject(name);
        bola.transform.SetParent(parent, false);
        myPathShowBall path = bola.AddComponent<myPathShowBall>();
        path.txtNum = Label(bola.transform, name + "Num", "");
        path.imgBola = bola.AddComponent<Image>();
        return bola;
    }
}
