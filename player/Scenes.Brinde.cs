// Scene Brinde: the 5x3 gift slot of Brinde (30 lines, four jackpots, prizes in points), on "Main Camera" (where the
// additive bonus scenes caldeirao and dobra look for the game), with the machine's parts beside it (GlobalDatabase
// with its senders, WatchDog, LockCheck, LogJogada, PixManager, ServerCreditManager, the readings panel). The reels:
// five RollBrinde strips under "Rolos" and the 15 cells slot_0..slot_14 (reel by reel, top to bottom), each with a
// label of its figure; the 30 line marks lcut_0..29, the labels the script finds by name and the payout screen. Its
// bonus screens are panels of the scene: the pay table (TabelaBrinde), the dice (BonusDadosBrinde with two
// DiceBrinde), the strawberries (MorangoBrinde), the roulette (RoletaBrinde) and the cauldrons (CaldeiraoBrinde,
// whose pumpkin loads scene caldeirao). Art is a blank placeholder.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildBrinde()
    {
        ClubServer();

        AddMachine();
        Add<ServerCreditManager>("ServerCreditManager");

        AddAdmScreen();

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Brinde brinde = camera.AddComponent<Brinde>();
        Transform tela = camera.transform;
        brinde.gameLines = 30;
        brinde.linhas = new bool[30];
        brinde.Lotto = new GameObject("LottoSeq").AddComponent<LottoSeq>();
        brinde.Lotto.transform.SetParent(tela, false);

        // The figures 0..9 (6 morango, 7 caldeirao, 8 roleta, 9 dados).
        Sprite[] figuras = new Sprite[10];
        for (int s = 0; s < figuras.Length; s++) figuras[s] = new Sprite { name = "figura" + s };

        // The reels' spinning strips.
        GameObject rolos = new GameObject("Rolos");
        rolos.transform.SetParent(tela, false);
        brinde.rollsParent = rolos.transform;
        for (int r = 0; r < 5; r++)
        {
            GameObject strip = new GameObject("rolo_" + r);
            strip.transform.SetParent(rolos.transform, false);
            RollBrinde roll = strip.AddComponent<RollBrinde>();
            roll.imagem = strip.AddComponent<Image>();
            roll.fita = figuras;
        }

        // The 15 cells, reel by reel (slot_0..2 are reel 0's top, middle and bottom).
        for (int i = 0; i < 15; i++)
        {
            GameObject cell = new GameObject("slot_" + i);
            cell.transform.SetParent(tela, false);
            cell.transform.position = new Vector3(-200 + (i / 3) * 100, 100 - (i % 3) * 100, 0);
            SlotBrinde slot = cell.AddComponent<SlotBrinde>();
            slot.imagem = cell.AddComponent<Image>();
            slot.animator = cell.AddComponent<Animator>();
            slot.figuras = figuras;
            slot.txtFigura = Label(cell.transform, "figura_" + i, "");
        }

        // The 30 pay lines: the marks the script finds (lcut_N) and the line objects it shows.
        brinde.lineObjects = new GameObject[30];
        for (int i = 0; i < 30; i++)
        {
            new GameObject("lcut_" + i).transform.SetParent(tela, false);
            GameObject linha = new GameObject("linha_" + i);
            linha.transform.SetParent(tela, false);
            brinde.lineObjects[i] = linha;
        }

        // The labels found by name, then those set from the Inspector.
        Label(tela, "TextPago", "");
        Label(tela, "TextPremio", "");
        Label(tela, "TextCredito", "");
        Label(tela, "TextAposta", "");
        Label(tela, "TextAposta2", "");
        for (int i = 1; i <= 4; i++) Label(tela, "TextAcum_" + i, "");
        brinde.txtLinha = Label(tela, "TextLinha", "");
        brinde.txtId = Label(tela, "txtId", "");
        new GameObject("auto").transform.SetParent(tela, false);
        brinde.ic = Panel(tela, "ic");
        Label(brinde.ic.transform, "lblInsira", "INSIRA CREDITOS");
        brinde.dobra = Panel(tela, "dobra");
        brinde.erroAcum = Panel(tela, "erroAcum");
        Label(brinde.erroAcum.transform, "lblErroAcum", "ACUMULADO NAO CONFIGURADO");
        foreach (string som in new[] { "linha", "sndSlot", "sndAcumulado", "sndBonus", "sndpremio" })
        {
            GameObject go = new GameObject(som);
            go.transform.SetParent(tela, false);
            go.AddComponent<AudioSource>();
        }

        // The payout screen: the labels Paga finds by name once it is shown, and the password field.
        brinde.pgtScreen = Panel(tela, "pgtScreen");
        Label(brinde.pgtScreen.transform, "pgt_Dinheiro", "");
        Label(brinde.pgtScreen.transform, "pgt_Credito", "");
        Label(brinde.pgtScreen.transform, "pgt_Valida", "");
        brinde.pgtDisp = Label(brinde.pgtScreen.transform, "pgt_Disp", "");
        brinde.pgPass = Field(brinde.pgtScreen.transform, "pgPass");
        brinde.pgPass.gameObject.SetActive(false);

        GameObject cobrar = Panel(tela, "btnCobrar");
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        brinde.noPayButtonMode = new[] { cobrar };
        brinde.pixButton = Panel(tela, "pixButton");

        // The pay table: one line a paying figure and the bonus figures.
        TabelaBrinde tabela = Panel(tela, "tabela").AddComponent<TabelaBrinde>();
        tabela.main = brinde;
        tabela.txtFiguras = new Text[6];
        for (int s = 0; s < 6; s++) tabela.txtFiguras[s] = Label(tabela.transform, "txtTabela_" + s, "");
        tabela.txtBonus = Label(tabela.transform, "txtTabelaBonus", "");
        brinde.tabela = tabela;

        // The dice: two dice that slide from their start to their landing place and show the face thrown.
        BonusDadosBrinde dados = Panel(tela, "telaDados").AddComponent<BonusDadosBrinde>();
        dados.main = brinde;
        Sprite[] faces = new Sprite[6];
        for (int f = 0; f < faces.Length; f++) faces[f] = new Sprite { name = "face" + (f + 1) };
        dados.dados = new DiceBrinde[2];
        for (int d = 0; d < 2; d++)
        {
            Transform inicio = new GameObject("inicioDado_" + d).transform;
            inicio.SetParent(dados.transform, false);
            inicio.localPosition = new Vector3(-300 + d * 150, -200, 0);
            Transform fim = new GameObject("fimDado_" + d).transform;
            fim.SetParent(dados.transform, false);
            fim.localPosition = new Vector3(-100 + d * 150, 0, 0);
            GameObject dado = new GameObject("dado_" + d);
            dado.transform.SetParent(dados.transform, false);
            DiceBrinde dice = dado.AddComponent<DiceBrinde>();
            dice.speed = 1500f;
            dice.startPos = inicio;
            dice.endPos = fim;
            dice.dados = faces;
            dice.dAnim = dado.AddComponent<Animator>();
            dice.dado = dado.AddComponent<Image>();
            dados.dados[d] = dice;
        }
        dados.txtDado1 = Label(dados.transform, "txtDado1", "");
        dados.txtDado2 = Label(dados.transform, "txtDado2", "");
        dados.txtPremio = Label(dados.transform, "txtPremioDados", "");
        dados.txtCredito = Label(dados.transform, "txtCreditoDados", "");
        brinde.telaDados = dados;

        // The strawberries: 12, with their prize labels, and the selector.
        MorangoBrinde morango = Panel(tela, "telaMorango").AddComponent<MorangoBrinde>();
        morango.main = brinde;
        morango.premios = new Text[12];
        for (int i = 0; i < 12; i++)
        {
            GameObject m = new GameObject("morango_" + i);
            m.transform.SetParent(morango.transform, false);
            m.transform.localPosition = new Vector3(-240 + (i % 4) * 160, 160 - (i / 4) * 160, 0);
            morango.premios[i] = Label(m.transform, "txtPremio_" + i, "");
        }
        morango.seletor = new GameObject("morsel");
        morango.seletor.transform.SetParent(morango.transform, false);
        morango.txtBonus = Label(morango.transform, "txtBonusMorango", "");
        morango.txtPremio = Label(morango.transform, "txtPremioMorango", "");
        morango.txtCredito = Label(morango.transform, "txtCreditoMorango", "");
        brinde.telaMorango = morango;

        // The roulette: the wheel, the prize and the multiplier it stopped on.
        RoletaBrinde roleta = Panel(tela, "telaRoleta").AddComponent<RoletaBrinde>();
        roleta.main = brinde;
        roleta.roda = new GameObject("roda").transform;
        roleta.roda.SetParent(roleta.transform, false);
        roleta.txtPremio = Label(roleta.transform, "txtPremioRoleta", "");
        roleta.txtMultiplicador = Label(roleta.transform, "txtMultiplicadorRoleta", "");
        brinde.telaRoleta = roleta;

        // The cauldrons: three, with what each held once opened.
        CaldeiraoBrinde caldeirao = Panel(tela, "telaCaldeirao").AddComponent<CaldeiraoBrinde>();
        caldeirao.main = brinde;
        caldeirao.txtCaldeiroes = new Text[3];
        for (int i = 0; i < 3; i++) caldeirao.txtCaldeiroes[i] = Label(caldeirao.transform, "txtCaldeirao_" + i, "");
        caldeirao.txtPremio = Label(caldeirao.transform, "txtPremioCaldeiraoBrinde", "");
        caldeirao.txtBonus = Label(caldeirao.transform, "txtBonusCaldeiraoBrinde", "");
        caldeirao.txtCredito = Label(caldeirao.transform, "txtCreditoCaldeiraoBrinde", "");
        caldeirao.txtResultado = Label(caldeirao.transform, "txtResultadoCaldeiraoBrinde", "");
        brinde.telaCaldeirao = caldeirao;
    }
}
