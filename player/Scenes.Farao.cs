// Scene Pharaos: the 90-ball bingo Farao with ServerGame on the same object, the machine's parts beside it
// (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada, PixManager, the readings panel), its four cards
// (cartelaFarao: 15 numbers, their marks, the jackpot cover), the bet table (ApostaCtrl), the ball templates, the
// extra-ball panel with its free slots, the buttons, the auto-play picker and the payout screen ("pagamento").
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildPharaos()
    {
        ClubServer();

        AddMachine();

        AddAdmScreen();

        Farao farao = Add<Farao>("Farao");
        GameObject jogo = farao.gameObject;
        Transform tela = jogo.transform;

        // The game's handlers are private: its buttons call them by message.
        (farao.tMenu, farao.btnMenu, farao.Lotto) = AddBingoFrame(tela, () => jogo.SendMessage("pagamentoClick"),
            () => jogo.SendMessage("btMenu"));

        farao.txtID = Label(tela, "txtID", "");
        farao.txtCredito = Label(tela, "txtCredito", "");
        farao.txtAposta = Label(tela, "txtAposta", "");
        farao.txtValor = Label(tela, "txtValor", "");
        farao.txtPremio = Label(tela, "txtPremio", "");
        farao.txtSorteado = Label(tela, "txtSorteado", "");
        farao.txtAcumulado = Label(tela, "txtAcumulado", "");
        farao.portaAcumulado = Panel(tela, "portaAcumulado");
        Label(farao.portaAcumulado.transform, "lblPorta", "ACUMULADO: 4 CARTELAS E APOSTA 3");
        farao.divider = Panel(tela, "divider");
        farao.pixButton = Panel(tela, "pixButton");
        farao.helpScr = Panel(tela, "helpScr");
        Label(farao.helpScr.transform, "lblAjuda", "AJUDA");
        farao.bar = Panel(tela, "bar");

        // The cards (named as the game tells them apart) and the covers shown in place of a card turned off.
        GameObject[] cartelas = new GameObject[4];
        GameObject[] fundos = new GameObject[4];
        for (int c = 0; c < 4; c++)
        {
            int n = c + 1;
            cartelas[c] = new GameObject("cartela" + n + "Farao");
            cartelas[c].transform.SetParent(tela, false);
            cartelaFarao card = cartelas[c].AddComponent<cartelaFarao>();
            for (int i = 0; i < 15; i++)
            {
                card.txtNumeros[i] = Label(cartelas[c].transform, "c" + n + "_" + i, "");
                card.marcas[i] = Label(cartelas[c].transform, "m" + n + "_" + i, "*").gameObject;
                card.marcas[i].SetActive(false);
            }
            card.objAcumulado = Panel(cartelas[c].transform, "acumCartela" + n);
            card.txtAcumulado = Label(card.objAcumulado.transform, "txtAcumCartela" + n, "");
            card.txtGanho = Label(cartelas[c].transform, "ganho" + n, "");

            fundos[c] = Panel(tela, "fundo" + n);
            Label(fundos[c].transform, "lblFundo" + n, "CARTELA " + n + " DESLIGADA");
        }
        farao.Cartela1 = cartelas[0]; farao.Cartela2 = cartelas[1]; farao.Cartela3 = cartelas[2]; farao.Cartela4 = cartelas[3];
        farao.fundo1 = fundos[0]; farao.fundo2 = fundos[1]; farao.fundo3 = fundos[2]; farao.fundo4 = fundos[3];

        // The bet table: a mark for each bet 1..10 and each figure's prize at the current bet.
        farao.apTab = new GameObject("apTab");
        farao.apTab.transform.SetParent(tela, false);
        ApostaCtrl ap = farao.apTab.AddComponent<ApostaCtrl>();
        ap.cartela = cartelas[0].GetComponent<cartelaFarao>();
        ap.marcas = new GameObject[10];
        for (int i = 0; i < 10; i++) ap.marcas[i] = Label(farao.apTab.transform, "apMarca" + (i + 1), "APOSTA " + (i + 1)).gameObject;
        string[] figuras = { "Cantos", "Linha", "Piramide", "DuasLinhas", "Cheia" };
        ap.txtPremios = new Text[figuras.Length];
        for (int i = 0; i < figuras.Length; i++) ap.txtPremios[i] = Label(farao.apTab.transform, "premio" + figuras[i], "");

        // The balls: three templates the draw copies (a number and a body each), the frame they fall into and
        // the big ball.
        farao.bolasFrame = new GameObject("bolasFrame");
        farao.bolasFrame.transform.SetParent(tela, false);
        farao.bola = BolaFarao(tela, "bola");
        farao.bola2 = BolaFarao(tela, "bola2");
        farao.bola3 = BolaFarao(tela, "bola3");
        farao.bolao = Panel(tela, "bolao");
        farao.bolao.SetActive(false);

        // The extra-ball side panel and its free-extra markers.
        farao.e_painel = new GameObject("e_painel");
        farao.e_painel.transform.SetParent(tela, false);
        new GameObject("sndPainel").AddComponent<AudioSource>().transform.SetParent(tela, false);
        farao.extraGratis = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            farao.extraGratis[i] = Panel(farao.e_painel.transform, "extraGratis" + i);
            Label(farao.extraGratis[i].transform, "lblGratis" + i, "GRÁTIS BOLA " + (34 + i));
        }
        farao.pnExtra = Panel(tela, "pnExtra");
        Label(farao.pnExtra.transform, "lblExtra", "BOLA EXTRA?");

        // The buttons.
        farao.btnJoga = Button(tela, "btnJoga", () => jogo.SendMessage("btJoga")).gameObject;
        farao.txtJoga = Label(farao.btnJoga.transform, "txtJoga", "");
        farao.btnTurbo = Button(tela, "btnTurbo", () => jogo.SendMessage("btTurbo")).gameObject;
        farao.txtTurbo = Label(farao.btnTurbo.transform, "txtTurbo", "");
        farao.btnAposta = Button(tela, "btnAposta", () => jogo.SendMessage("btAposta")).gameObject;
        farao.btnTroca = Button(tela, "btnTroca", () => jogo.SendMessage("btTroca")).gameObject;
        farao.btnAuto = Button(tela, "btnAuto", farao.dAuto).gameObject;
        farao.txtAuto = Label(farao.btnAuto.transform, "txtAuto", "");
        farao.btnsMenus = new[] { farao.btnMenu.GetComponent<Button>() };

        // Auto play: the picker of how many extras to buy each round, and the panel shown while it runs.
        farao.pnAuto = Panel(tela, "pnAuto");
        Label(farao.pnAuto.transform, "lblAuto", "AUTO");
        AutoSet autoSet = Add<AutoSet>("AutoSet");
        autoSet.maxBall = 4;
        autoSet.tQnt = OperatorToggles(autoSet.transform, "qnt", 5);
        autoSet.gameObject.SetActive(false);
        farao.autoSet = autoSet.gameObject;

        // The payout screen, which the game finds by its name (so it starts active) and hides.
        GameObject pagamento = Panel(tela, "pagamento");
        pagamento.SetActive(true);
        farao.pgtCredito = Label(pagamento.transform, "pgtCredito", "");
        farao.pgtDinheiro = Label(pagamento.transform, "pgtDinheiro", "");
        farao.pgtDisp = Label(pagamento.transform, "pgtDisp", "");
        farao.pgPass = Field(pagamento.transform, "pgPass");
        farao.pgPass.gameObject.SetActive(false);
    }

    /// <summary>A ball of the Farao: its object, with the text that shows its number and its body.</summary>
    static GameObject BolaFarao(Transform parent, string name)
    {
        GameObject bola = new GameObject(name);
        bola.transform.SetParent(parent, false);
        Label(bola.transform, name + "Num", "");
        bola.AddComponent<Rigidbody2D>();
        return bola;
    }
}
