// Scene BigBingo: the game (BigBingo) with its four cards of fifteen numbers and their covers, the globe
// (SorteadorBigBingo), the thirty ball prefabs and their places, the extra ball and its eleven places with the
// buy buttons (pnExtraBigBingo), the prize table, the auto-play picker (AutoSet), the demo (DemoBigBingo, its own
// cards, hidden until the machine has waited) and the pay screen; beside it what every game scene holds:
// GlobalDatabase and its senders, WatchDog, LockCheck, LogJogada, PixManager, ServerGame and the readings panel.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildBigBingo()
    {
        ClubServer();

        AddMachine();

        ServerGame server = Add<ServerGame>("ServerGame");
        GameObject cobrar = new GameObject("btnCobrar");
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        server.noPayButtonMode = new[] { cobrar };

        AddAdmScreen();

        BigBingo jogo = Add<BigBingo>("BigBingo");
        Transform tela = jogo.transform;
        jogo.server = server;

        jogo.txtID = Label(tela, "txtID", "");
        jogo.txtCreditos = Label(tela, "txtCreditos", "");
        jogo.txtAposta = Label(tela, "txtAposta", "");
        jogo.txtGanho = Label(tela, "txtGanho", "");
        jogo.txtJoga = Label(tela, "txtJoga", "");
        jogo.txtMsg2 = Label(tela, "txtMsg2", "");
        jogo.txtBolas = Label(tela, "txtBolas", "");
        jogo.txtJackpot = Label(tela, "txtJackpot", "");
        jogo.PlacaAcumulado = Panel(tela, "PlacaAcumulado");
        Label(jogo.PlacaAcumulado.transform, "placaAcumulado", "SEM ACUMULADO");

        // The game's buttons: play, turbo, bet, new cards and auto (switched together), close and buy extras.
        jogo.btnJoga = BotaoBigBingo(tela, "btnJoga", jogo.btnJogaClick);
        jogo.btnTurbo = BotaoBigBingo(tela, "btnTurbo", jogo.btnTurboClick);
        jogo.btnAposta = BotaoBigBingo(tela, "btnAposta", jogo.ChangeBet);
        jogo.btnTroca = BotaoBigBingo(tela, "btnTroca", jogo.Numera);
        jogo.btnAuto = BotaoBigBingo(tela, "btnAuto", jogo.togleAuto);
        jogo.btnFechaCompra = BotaoBigBingo(tela, "btnFechaCompra", jogo.fechaCompra);
        jogo.btnCompra = BotaoBigBingo(tela, "btnCompra", jogo.compraExtra);
        jogo.btJoga = jogo.btnJoga.GetComponent<Button>();
        jogo.botoes = new[] { jogo.btJoga, jogo.btnTurbo.GetComponent<Button>(), jogo.btnAposta.GetComponent<Button>(),
            jogo.btnTroca.GetComponent<Button>(), jogo.btnAuto.GetComponent<Button>() };

        // The prize table: one label a prize, the prize times the bet.
        jogo.txtVpremios = new Text[CartelaBigBingo.premios.Length];
        for (int i = 0; i < jogo.txtVpremios.Length; i++) jogo.txtVpremios[i] = Label(tela, "premio" + (i + 1), "");
        jogo.tabelaScreen = Panel(tela, "tabelaScreen");
        jogo.helpScr = Panel(tela, "helpScr");
        Label(jogo.helpScr.transform, "ajuda", "AJUDA");

        // The four cards, each with its cover and the button that opens or closes it.
        CartelaBigBingo[] cartelas = CartelasBigBingo(tela, "c", out TampaCartelaBig[] tampas);
        jogo.Cartela1_s = cartelas[0]; jogo.Cartela2_s = cartelas[1]; jogo.Cartela3_s = cartelas[2]; jogo.Cartela4_s = cartelas[3];
        jogo.Cartela1 = cartelas[0].gameObject; jogo.Cartela2 = cartelas[1].gameObject;
        jogo.Cartela3 = cartelas[2].gameObject; jogo.Cartela4 = cartelas[3].gameObject;
        jogo.tampaCartela = tampas;
        jogo.cartelaToglle = new Button[4];
        for (int c = 0; c < 4; c++)
        {
            int indice = c;
            jogo.cartelaToglle[c] = Button(tela, "btnCartela" + (c + 1), () =>
            {
                jogo.fechaCartela(indice);
                tampas[indice].toggle(tampas[indice].fechada);
            });
        }

        jogo.Sorteador = SorteadorBigBingo(tela, "");

        // The balls: thirty prefabs in the board (clones take their parent), their start and end places, the extra ball and its places.
        GameObject bolas = new GameObject("bolas");
        bolas.transform.SetParent(tela, false);
        jogo.bola = BolasBigBingo(bolas.transform, "bola", 30);
        jogo.bolaExtra = BolasBigBingo(bolas.transform, "extra", 1)[0];
        jogo.startPos = Lugares(tela, "startPos", 2);
        jogo.Fim = Lugares(tela, "fim", 30);
        jogo.extrax = Lugares(tela, "extrax", 11);

        // The extras: the panel of the buy buttons (one a place) and the panels shown while extras are on offer.
        jogo.pnMarcasExtras = Panel(tela, "pnMarcasExtras");
        pnExtraBigBingo painel = jogo.pnMarcasExtras.AddComponent<pnExtraBigBingo>();
        painel.btns = new Button[11];
        for (int i = 0; i < painel.btns.Length; i++)
        {
            int pos = i;
            painel.btns[i] = Button(jogo.pnMarcasExtras.transform, "btnExtra" + (i + 1), () => jogo.compraNumerada(pos));
        }
        painel.avisoFilar = Panel(jogo.pnMarcasExtras.transform, "avisoFilar");
        Label(painel.avisoFilar.transform, "lblFilar", "FILAR");
        jogo.pnExtra = Panel(tela, "pnExtra");
        Label(jogo.pnExtra.transform, "lblExtra", "BOLA EXTRA");
        jogo.pnExtraPlace = Panel(tela, "pnExtraPlace");
        jogo.textoGratis = Panel(tela, "textoGratis");

        // Auto play: the picker of how many extras to buy a round (0 to 11), the panel and the rounds left.
        jogo.pnCfgAuto = Panel(tela, "pnCfgAuto");
        AutoSet auto = jogo.pnCfgAuto.AddComponent<AutoSet>();
        auto.maxBall = 11;
        auto.tQnt = OperatorToggles(jogo.pnCfgAuto.transform, "qtdExtras", 12);
        jogo.pnAuto = Panel(tela, "pnAuto");
        Label(jogo.pnAuto.transform, "lblAuto", "AUTO");
        jogo.displayAuto = new GameObject("displayAuto").AddComponent<PainelAuto>();
        jogo.displayAuto.transform.SetParent(jogo.pnAuto.transform, false);
        jogo.displayAuto.txtRestante = Label(jogo.displayAuto.transform, "autoRestante", "");

        // The no-credit message over the cards.
        jogo.msg = new GameObject("msg").AddComponent<msgGen>();
        jogo.msg.transform.SetParent(tela, false);
        jogo.msg.pnNoCredit = Panel(jogo.msg.transform, "pnNoCredit");
        jogo.msg.txtNoCredit = Label(jogo.msg.pnNoCredit.transform, "txtNoCredit", "");

        // The pay screen and the manual payment's password.
        jogo.pgtScreen = Panel(tela, "pgtScreen");
        jogo.pgtCredito = Label(jogo.pgtScreen.transform, "pgt_Credito", "");
        jogo.pgtDinheiro = Label(jogo.pgtScreen.transform, "pgt_Dinheiro", "");
        jogo.pgtDisp = Label(jogo.pgtScreen.transform, "pgt_Disp", "");
        jogo.pgPass = Field(tela, "pgPass");
        jogo.pgPass.gameObject.SetActive(false);

        // The demo: its own board over the game's, hidden until the machine has waited 30 s without credit.
        jogo.demoScr = Panel(tela, "demoScr");
        DemoBigBingo demo = jogo.demoScr.AddComponent<DemoBigBingo>();
        Transform telaDemo = jogo.demoScr.transform;
        demo.mainGame = jogo;
        Label(telaDemo, "lblDemo", "DEMO");
        demo.txtCreditos = Label(telaDemo, "demoCreditos", "");
        demo.txtGanho = Label(telaDemo, "demoGanho", "");
        demo.txtJackpot = Label(telaDemo, "demoJackpot", "");
        demo.PlacaAcumulado = Panel(telaDemo, "demoPlacaAcumulado");
        demo.txtVpremios = new Text[CartelaBigBingo.premios.Length];
        for (int i = 0; i < demo.txtVpremios.Length; i++) demo.txtVpremios[i] = Label(telaDemo, "demoPremio" + (i + 1), "");
        CartelaBigBingo[] cartelasDemo = CartelasBigBingo(telaDemo, "demo", out TampaCartelaBig[] tampasDemo);
        demo.Cartela1 = cartelasDemo[0].gameObject; demo.Cartela2 = cartelasDemo[1].gameObject;
        demo.Cartela3 = cartelasDemo[2].gameObject; demo.Cartela4 = cartelasDemo[3].gameObject;
        demo.Sorteador = SorteadorBigBingo(telaDemo, "demo");
        GameObject bolasDemo = new GameObject("demoBolas");
        bolasDemo.transform.SetParent(telaDemo, false);
        demo.bola = BolasBigBingo(bolasDemo.transform, "demoBola", 30);
        demo.bolaExtra = BolasBigBingo(bolasDemo.transform, "demoExtra", 1)[0];
        demo.startPos = Lugares(telaDemo, "demoStartPos", 2);
        demo.Fim = Lugares(telaDemo, "demoFim", 30);
        demo.extrax = Lugares(telaDemo, "demoExtrax", 12);
        demo.pnMarcasExtras = Panel(telaDemo, "demoMarcasExtras");
        pnExtraBigBingo painelDemo = demo.pnMarcasExtras.AddComponent<pnExtraBigBingo>();
        painelDemo.btns = new Button[0];
    }

    static GameObject BotaoBigBingo(Transform parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        return Button(parent, name, onClick).gameObject;
    }

    /// <summary>Four cards of fifteen numbers (labels "c1n0".."c4n14", marked ones in brackets), each with its prize, its "one to go" and its cover.</summary>
    static CartelaBigBingo[] CartelasBigBingo(Transform parent, string prefixo, out TampaCartelaBig[] tampas)
    {
        CartelaBigBingo[] cartelas = new CartelaBigBingo[4];
        tampas = new TampaCartelaBig[4];
        for (int c = 0; c < 4; c++)
        {
            string nome = prefixo + (c + 1);
            CartelaBigBingo cartela = new GameObject("cartela" + nome).AddComponent<CartelaBigBingo>();
            cartela.transform.SetParent(parent, false);
            cartela.txtNumeros = new Text[15];
            for (int n = 0; n < 15; n++) cartela.txtNumeros[n] = Label(cartela.transform, nome + "n" + n, "");
            cartela.txtPremio = Label(cartela.transform, nome + "premio", "");
            cartela.txtFaltaUma = Label(cartela.transform, nome + "faltaUma", "");
            cartela.txtAcumulado = Label(cartela.transform, nome + "acumulado", "");
            TampaCartelaBig tampa = new GameObject("tampa" + nome).AddComponent<TampaCartelaBig>();
            tampa.transform.SetParent(parent, false);
            tampa.tampa = Panel(tampa.transform, "tampaPainel" + nome);
            Label(tampa.tampa.transform, nome + "fechada", "FECHADA");
            cartela.tampa = tampa;
            cartelas[c] = cartela;
            tampas[c] = tampa;
        }
        return cartelas;
    }

    static SorteadorBigBingo SorteadorBigBingo(Transform parent, string prefixo)
    {
        SorteadorBigBingo globo = new GameObject(prefixo + "Sorteador").AddComponent<SorteadorBigBingo>();
        globo.transform.SetParent(parent, false);
        globo.txtBolao = Label(globo.transform, prefixo + "bolao", "");
        globo.globoAnimado = Panel(globo.transform, prefixo + "globo");
        globo.painelFilar = Panel(globo.transform, prefixo + "painelFilar");
        globo.txtFilar = Label(globo.painelFilar.transform, prefixo + "filar", "");
        return globo;
    }

    /// <summary>Ball prefabs, active in the board as the scene holds them; a clone shows its number in the label named as the prefab.</summary>
    static GameObject[] BolasBigBingo(Transform parent, string name, int count)
    {
        GameObject[] bolas = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = new GameObject(name + i);
            go.transform.SetParent(parent, false);
            BallBigBingo ball = go.AddComponent<BallBigBingo>();
            ball.txtNum = Label(go.transform, name, "");
            ball.imgBola = go.AddComponent<Image>();
            bolas[i] = go;
        }
        return bolas;
    }

    static Transform[] Lugares(Transform parent, string name, int count)
    {
        Transform[] lugares = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            lugares[i] = new GameObject(name + i).transform;
            lugares[i].SetParent(parent, false);
            lugares[i].position = new Vector3(i, 0, 0);
        }
        return lugares;
    }
}
