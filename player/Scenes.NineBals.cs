// Scene NineBalls: the 90-ball bingo (NineBals) with ServerGame on the same object, the machine's parts beside it
// (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada, PixManager, the readings panel), its four cards
// (cartelaNine: 15 numbers, their marks, the jackpot cover), the ball templates, the extra-ball panel with its free
// slots, the buttons, the auto-play picker and the payout screen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildNineBalls()
    {
        ClubServer();

        AddMachine();

        AddAdmScreen();

        NineBals nine = Add<NineBals>("NineBals");
        GameObject jogo = nine.gameObject;
        Transform tela = jogo.transform;

        // The game's handlers are private: its buttons call them by message.
        (nine.tMenu, nine.btnMenu, nine.Lotto) = AddBingoFrame(tela, () => jogo.SendMessage("pagamentoClick"),
            () => jogo.SendMessage("btMenu"));

        nine.txtID = Label(tela, "txtID", "");
        nine.txtCredito = Label(tela, "txtCredito", "");
        nine.txtAposta = Label(tela, "txtAposta", "");
        nine.txtValor = Label(tela, "txtValor", "");
        nine.txtPremio = Label(tela, "txtPremio", "");
        nine.txtPremios = new Text[3];
        for (int i = 0; i < 3; i++) nine.txtPremios[i] = Label(tela, "txtPremios" + i, "");
        nine.txtAcumulado = Label(tela, "txtAcumulado", "");
        nine.portaAcumulado = Panel(tela, "portaAcumulado");
        Label(nine.portaAcumulado.transform, "lblPorta", "ACUMULADO: 4 CARTELAS E APOSTA 3");
        nine.divider = Panel(tela, "divider");
        nine.pixButton = Panel(tela, "pixButton");
        nine.helpScr = Panel(tela, "helpScr");
        Label(nine.helpScr.transform, "lblAjuda", "AJUDA");
        nine.bar = Panel(tela, "bar");

        // The cards and the covers shown in place of a card turned off.
        GameObject[] cartelas = new GameObject[4];
        GameObject[] fundos = new GameObject[4];
        nine.txtcAposta = new Text[4];
        for (int c = 0; c < 4; c++)
        {
            int n = c + 1;
            cartelas[c] = new GameObject("cartelaNine" + n);
            cartelas[c].transform.SetParent(tela, false);
            cartelaNine card = cartelas[c].AddComponent<cartelaNine>();
            for (int i = 0; i < 15; i++)
            {
                card.txtNumeros[i] = Label(cartelas[c].transform, "c" + n + "_" + i, "");
                card.marcas[i] = Label(cartelas[c].transform, "m" + n + "_" + i, "*").gameObject;
                card.marcas[i].SetActive(false);
            }
            card.objAcumulado = Panel(cartelas[c].transform, "acumCartela" + n);
            card.txtAcumulado = Label(card.objAcumulado.transform, "txtAcumCartela" + n, "");
            card.txtGanho = Label(cartelas[c].transform, "ganho" + n, "");
            nine.txtcAposta[c] = Label(cartelas[c].transform, "apostaCartela" + n, "");

            fundos[c] = Panel(tela, "fundo" + n);
            Label(fundos[c].transform, "lblFundo" + n, "CARTELA " + n + " DESLIGADA");
        }
        nine.Cartela1 = cartelas[0]; nine.Cartela2 = cartelas[1]; nine.Cartela3 = cartelas[2]; nine.Cartela4 = cartelas[3];
        nine.fundo1 = fundos[0]; nine.fundo2 = fundos[1]; nine.fundo3 = fundos[2]; nine.fundo4 = fundos[3];

        // The balls: two templates the draw copies, the frame they fall into and the big ball that shows the last one.
        nine.bolasFrame = new GameObject("bolasFrame");
        nine.bolasFrame.transform.SetParent(tela, false);
        nine.bola = Bola(tela, "bola");
        nine.bola2 = Bola(tela, "bola2");
        nine.bola3 = Bola(tela, "bola3");
        nine.bolao = Bola(tela, "bolao");
        nine.bolao.SetActive(false);

        // The extra-ball side panel, its overflow slots and the free-extra markers.
        nine.e_painel = new GameObject("e_painel");
        nine.e_painel.transform.SetParent(tela, false);
        new GameObject("sndPainel").AddComponent<AudioSource>().transform.SetParent(tela, false);
        nine.extraPos = new Transform[9];
        nine.extraGratis = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            nine.extraPos[i] = new GameObject("extraPos" + i).transform;
            nine.extraPos[i].SetParent(nine.e_painel.transform, false);
            nine.extraGratis[i] = Panel(nine.e_painel.transform, "extraGratis" + i);
            Label(nine.extraGratis[i].transform, "lblGratis" + i, "GRÁTIS BOLA " + (34 + i));
        }
        nine.pnExtra = Panel(tela, "pnExtra");
        Label(nine.pnExtra.transform, "lblExtra", "BOLA EXTRA?");
        nine.jwi = Panel(tela, "jwi");
        Label(nine.jwi.transform, "lblJwi", "EXTRA GRÁTIS");

        // The buttons.
        nine.btnJoga = Button(tela, "btnJoga", nine.btJoga).gameObject;
        nine.txtJoga = Label(nine.btnJoga.transform, "txtJoga", "");
        nine.btnTurbo = Button(tela, "btnTurbo", nine.btTurbo).gameObject;
        nine.txtTurbo = Label(nine.btnTurbo.transform, "txtTurbo", "");
        nine.btnAposta = Button(tela, "btnAposta", () => jogo.SendMessage("btAposta")).gameObject;
        nine.btnTroca = Button(tela, "btnTroca", () => jogo.SendMessage("btTroca")).gameObject;
        nine.btnAuto = Button(tela, "btnAuto", nine.dAuto).gameObject;
        nine.txtAuto = Label(nine.btnAuto.transform, "txtAuto", "");
        nine.btnsMenus = new[] { nine.btnMenu.GetComponent<Button>() };

        // Auto play: the picker of how many extras to buy each round, and the panel shown while it runs.
        nine.pnAuto = Panel(tela, "pnAuto");
        Label(nine.pnAuto.transform, "lblAuto", "AUTO");
        AutoSet autoSet = Add<AutoSet>("AutoSet");
        autoSet.maxBall = 4;
        autoSet.tQnt = OperatorToggles(autoSet.transform, "qnt", 5);
        autoSet.gameObject.SetActive(false);
        nine.autoSet = autoSet.gameObject;

        // The payout screen.
        (nine.pgtScreen, nine.pgtCredito, nine.pgtDinheiro, nine.pgtDisp, nine.pgPass) = AddPayScreen(tela);
    }

    /// <summary>A ball: its object, with the animator that shows its number and its body.</summary>
    static GameObject Bola(Transform parent, string name)
    {
        GameObject bola = new GameObject(name);
        bola.transform.SetParent(parent, false);
        GameObject anim = new GameObject(name + "Anim");
        anim.transform.SetParent(bola.transform, false);
        anim.AddComponent<Animator>();
        anim.AddComponent<Rigidbody2D>();
        return bola;
    }
}
