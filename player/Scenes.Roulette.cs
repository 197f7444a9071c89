// Scene RoletaB: the roulette (RouletteGame) with its two cloths (pano 1, the table, and pano 2, the track), one
// button a bet code (0-36 the numbers, 37-48 dozens, columns and even chances, 49-108 splits, 111-132 corners),
// the chips, the wheel, the round clock (tmrRoleta, from the roulette server), the pendulums, the history and the
// hot and cold numbers, and around it what a game scene holds: GlobalDatabase with its senders, WatchDog,
// LockCheck, LogJogada, PixManager, the readings panel and the ticket-code popup.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // bet codes of a cloth: the highest is the last corner (111 + 21)
    const int RoletaBotoes = 133;

    static void BuildRoletaB()
    {
        ClubServer();

        AddMachine();
        AddAdmScreen();

        CreditsCodePopup codigo = Add<CreditsCodePopup>("CreditsCodePopup");
        codigo.painel = Panel(codigo.transform, "painelCodigo");
        codigo.txtCodigo = Field(codigo.painel.transform, "txtCodigo");
        codigo.txtMsg = Label(codigo.painel.transform, "txtMsgCodigo", "");

        Add<soundsListRol>("soundsListRol");
        TradRoullet trad = Add<TradRoullet>("TradRoullet");
        RoletaLog log = Add<RoletaLog>("RoletaLog");

        // Prefabs: kept under an inactive parent, as assets are; the game instantiates them.
        GameObject prefabs = Panel(null, "prefabs");
        GameObject ficha = new GameObject("ficha");
        ficha.transform.SetParent(prefabs.transform, false);
        chip ch = ficha.AddComponent<chip>();
        ch.imagem = ficha.AddComponent<Image>();
        ch.txtValor = Label(ficha.transform, "txtFicha", "");
        ficha.SetActive(false);
        GameObject numero = HistItem(prefabs.transform, "numeroSorteado");
        GameObject quenteFrio = HistItem(prefabs.transform, "nQuenteFrio");

        RouletteGame game = Add<RouletteGame>("RouletteGame");
        Transform tela = game.transform;
        game.ficha1 = ficha;
        game.numeroSorteado = numero;
        game.nQuenteFrio = quenteFrio;
        game.txtRodada = Label(tela, "txtRodada", "0");
        game.txtMsg = Label(tela, "txtMsg", "");

        // The controls: chip values (6), the coin value, repeat, double, clear, undo...; 2, 5, 8 and 9 are the
        // ones that stay off while bets are on the table.
        game.btns = new Button[10];
        for (int i = 0; i < game.btns.Length; i++) game.btns[i] = Button(tela, "btn" + i, () => { });
        game.btRepete = game.btns[2];
        game.marcaChip = new GameObject("marcaChip").transform;
        game.marcaChip.SetParent(tela, false);
        game.chipPos = new Transform[6];
        for (int i = 0; i < game.chipPos.Length; i++)
        {
            game.chipPos[i] = new GameObject("chipPos" + i).transform;
            game.chipPos[i].SetParent(tela, false);
            game.chipPos[i].position = new Vector3(100 * i, 0, 0);
        }

        // The language toggles (PT, EN, ES).
        game.tLang = new Toggle[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject t = new GameObject("tLang" + i);
            t.transform.SetParent(tela, false);
            game.tLang[i] = t.AddComponent<Toggle>();
            game.tLang[i].onValueChanged.AddListener(game.InitLang);
        }

        // The two cloths and their chips.
        panos troca = Add<panos>("panos");
        game.pans = troca;
        troca.pano1 = new GameObject("pano1");
        troca.pano1.transform.SetParent(troca.transform, false);
        troca.pano2 = Panel(troca.transform, "pano2");
        game.p1 = Pano(troca.pano1.transform, "p1");
        game.p2 = Pano(troca.pano2.transform, "p2");
        game.fichasPano1 = new GameObject("fichasPano1");
        game.fichasPano1.transform.SetParent(troca.pano1.transform, false);
        game.fichasPano1.AddComponent<fichas1>();
        game.fichasPano2 = new GameObject("fichasPano2");
        game.fichasPano2.transform.SetParent(troca.pano2.transform, false);
        game.fichasPano2.AddComponent<fichas1>();

        // The wheel, the countdown before the spin and the pendulums.
        EuropeanWheel roda = Add<EuropeanWheel>("EuropeanWheel");
        roda.roda = new GameObject("roda").transform;
        roda.roda.SetParent(roda.transform, false);
        roda.txtNumero = Label(roda.transform, "txtNumeroRoda", "");
        game.roleta = roda;

        TimerTwister twister = Add<TimerTwister>("TimerTwister");
        twister.painel = Panel(twister.transform, "painelTwister");
        twister.txtContagem = Label(twister.painel.transform, "txtContagem", "");
        game.tmr = twister;

        NumPendulos pend = Add<NumPendulos>("NumPendulos");
        pend.painel = Panel(pend.transform, "painelPendulos");
        pend.smallNum = new Text[5];
        pend.txtPremio = new Text[5];
        for (int i = 0; i < 5; i++)
        {
            pend.smallNum[i] = Label(pend.transform, "pendulo" + i, "");
            pend.txtPremio[i] = Label(pend.transform, "premioPendulo" + i, "");
        }
        game.pendulos = pend;
        game.PenNum = new int[5];
        game.PenPrize = new int[5];

        tmrRoleta relogio = Add<tmrRoleta>("tmrRoleta");
        relogio.game = game;
        relogio.txtRodada = game.txtRodada;
        relogio.txtTempo = Label(relogio.transform, "txtTempo", "");
        game.mytimer = relogio;

        // The history and the hot and cold numbers.
        GameObject histObj = new GameObject("hist");
        histObj.transform.SetParent(tela, false);
        game.hist = histObj.AddComponent<ScrollRect>();
        game.numerosSorteados = histObj.AddComponent<AddBetItem>();
        game.nQuente = Add<AddBetItem>("quentes");
        game.nFrio = Add<AddBetItem>("frios");

        game.tradScr = trad;
        game.tLog = log;
        game.credCode = codigo;

        // The readings panel of the game (key L / 4) and the payout screen.
        game.uiScr = Panel(tela, "uiScrRoleta");
        game.txtIn = new Text[3];
        game.txtOut = new Text[3];
        game.txtBalance = new Text[3];
        string[] linhas = { "Total", "Parcial", "Virtual" };
        for (int i = 0; i < 3; i++)
        {
            game.txtIn[i] = Label(game.uiScr.transform, "Entrada" + linhas[i], "");
            game.txtOut[i] = Label(game.uiScr.transform, "Saida" + linhas[i], "");
            game.txtBalance[i] = Label(game.uiScr.transform, "Saldo" + linhas[i], "");
        }
        game.txtIDAdm = Label(game.uiScr.transform, "txtIDAdm", "");

        game.pgtScreen = Panel(tela, "pgtScreen");
        game.capMsgPGT = Label(game.pgtScreen.transform, "capMsgPGT", "");
        game.pgtCred = Label(game.pgtScreen.transform, "pgt_Credito", "");
        game.pgtDinheiro = Label(game.pgtScreen.transform, "pgt_Dinheiro", "");
        game.pgtValida = Label(game.pgtScreen.transform, "pgt_Valida", "");
        game.pgtDisp = Label(game.pgtScreen.transform, "pgt_Disp", "");
        game.pgPass = Field(game.pgtScreen.transform, "pgPass");
        game.pgPass.gameObject.SetActive(false);

        game.noPayButtonMode = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            game.noPayButtonMode[i] = new GameObject("btnCobrar" + i);
            game.noPayButtonMode[i].transform.SetParent(tela, false);
            Label(game.noPayButtonMode[i].transform, "lblCobrar" + i, "COBRAR");
        }

        game.scrWait = Panel(tela, "scrWait");
        Label(game.scrWait.transform, "lblWait", "AGUARDE");
        game.replayMsg = Panel(tela, "replayMsg");
        Label(game.replayMsg.transform, "lblReplay", "REPETINDO A RODADA INTERROMPIDA");
    }

    // A cloth: one button a bet code and the mark of the number drawn.
    static pano1 Pano(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        pano1 pano = go.AddComponent<pano1>();
        pano.botoes = new Button[RoletaBotoes];
        for (int i = 0; i < RoletaBotoes; i++)
        {
            pano.botoes[i] = Button(go.transform, "b" + i, () => { });
            pano.botoes[i].transform.position = new Vector3(i % 12 * 50, i / 12 * 50, 0);
        }
        pano.marca = Panel(go.transform, "marca" + name);
        pano.txtSorteado = Label(pano.marca.transform, "sorteado" + name, "");
        return pano;
    }

    // A history (or hot/cold) item: the number and the pendulum's mark.
    static GameObject HistItem(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        NumerosSorteados item = go.AddComponent<NumerosSorteados>();
        item.txtNum = Label(go.transform, "num" + name, "");
        item.marcaPendulo = Panel(go.transform, "pendulo" + name);
        Label(item.marcaPendulo.transform, "lblPendulo", "P");
        return go;
    }
}
