// Scene Halloween: the 5x3 video slot of MainScript (20/25/30 lines, the skin's lines from the menu), on "Main
// Camera", with the machine's parts beside it (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada,
// PixManager, ServerCreditManager, the readings panel). The reels: five Roll strips under "Rolos" and the 15 cells
// slot_0..slot_14 (reel by reel, top to bottom), each with a label of its symbol; the 30 line marks lcut_0..29, the
// labels the script finds by name and the payout screen. Its additive bonus scenes: morango (ScriptMorangoShow,
// 12 strawberries), roleta (RoletaScript, the 24-slot wheel), caldeirao (scriptCaldeira with three caldCtrl
// cauldrons; the abobora variant is the same scene), dados (DadosScript), tabela (TabelaScript, the pay table) and
// dobra (DobraScript). Art is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildHalloween()
    {
        ClubServer();

        AddMachine();
        Add<ServerCreditManager>("ServerCreditManager");

        AddAdmScreen();

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        MainScript main = camera.AddComponent<MainScript>();
        Transform tela = camera.transform;

        // The reels' spinning strips.
        GameObject rolos = new GameObject("Rolos");
        rolos.transform.SetParent(tela, false);
        main.rollsParent = rolos.transform;
        for (int r = 0; r < 5; r++)
        {
            GameObject strip = new GameObject("rolo_" + r);
            strip.transform.SetParent(rolos.transform, false);
            strip.AddComponent<SpriteRenderer>();
            Roll roll = strip.AddComponent<Roll>();
            roll.Sprites = new List<Sprite> { new Sprite { name = "rolo" } };
        }

        // The 15 cells, reel by reel (slot_0..2 are reel 0's top, middle and bottom).
        Sprite[] simbolos = new Sprite[10];
        for (int s = 0; s < simbolos.Length; s++) simbolos[s] = new Sprite { name = "simbolo" + s };
        for (int i = 0; i < 15; i++)
        {
            GameObject cell = new GameObject("slot_" + i);
            cell.transform.SetParent(tela, false);
            cell.transform.position = new Vector3(-200 + (i / 3) * 100, 100 - (i % 3) * 100, 0);
            Slot slot = cell.AddComponent<Slot>();
            slot.render = cell.AddComponent<SpriteRenderer>();
            slot.animator = cell.AddComponent<Animator>();
            slot.sprites = simbolos;
            slot.txtSimbolo = Label(cell.transform, "simbolo_" + i, "");
        }

        // The 30 pay lines: the marks the script finds (lcut_N) and the line objects it shows.
        main.lineObjects = new GameObject[30];
        for (int i = 0; i < 30; i++)
        {
            new GameObject("lcut_" + i).transform.SetParent(tela, false);
            GameObject linha = new GameObject("linha_" + i);
            linha.transform.SetParent(tela, false);
            main.lineObjects[i] = linha;
        }

        // The labels found by name, then those set from the Inspector.
        Label(tela, "TextPago", "");
        Label(tela, "TextPremio", "");
        Label(tela, "TextCredito", "");
        Label(tela, "TextAposta", "");
        Label(tela, "TextAposta2", "");
        for (int i = 1; i <= 4; i++) Label(tela, "TextAcum_" + i, "");
        main.txtLinha = Label(tela, "TextLinha", "");
        main.txtID = Label(tela, "txtID", "");
        new GameObject("auto").transform.SetParent(tela, false);
        main.autoSkin = new GameObject("btnAuto").AddComponent<SkinBtnAuto>();
        main.autoSkin.transform.SetParent(tela, false);
        main.autoSkin.skins = new[] { new Sprite { name = "auto1" } };
        main.autoSkin.img = main.autoSkin.gameObject.AddComponent<Image>();
        main.pnAuto = Panel(tela, "pnAuto");
        Label(main.pnAuto.transform, "lblAuto", "AUTO");
        main.ic = Panel(tela, "ic");
        Label(main.ic.transform, "lblInsira", "INSIRA CREDITOS");
        main.dobra = Panel(tela, "dobra");
        main.scrLog = Panel(tela, "scrLog");
        main.background20 = Panel(tela, "background20");
        main.background25 = new GameObject("background25");
        main.background25.transform.SetParent(tela, false);
        main.background30 = Panel(tela, "background30");
        foreach (string som in new[] { "linha", "sndSlot", "sndAcumulado", "sndBonus" })
        {
            GameObject go = new GameObject(som);
            go.transform.SetParent(tela, false);
            go.AddComponent<AudioSource>();
        }

        // The payout screen: the labels Paga finds by name once it is shown, and the password field.
        main.pgtScreen = Panel(tela, "pgtScreen");
        Label(main.pgtScreen.transform, "pgt_Dinheiro", "");
        Label(main.pgtScreen.transform, "pgt_Credito", "");
        Label(main.pgtScreen.transform, "pgt_Valida", "");
        main.pgtDisp = Label(main.pgtScreen.transform, "pgt_Disp", "");
        main.pgPass = Field(main.pgtScreen.transform, "pgPass");
        main.pgPass.gameObject.SetActive(false);

        GameObject cobrar = Panel(tela, "btnCobrar");
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        main.noPayButtonMode = new[] { cobrar };
        main.pixButton = Panel(tela, "pixButton");
    }

    /// <summary>The game the additive bonus scenes are loaded over (its MainScript on "Main Camera").</summary>
    static MainScript JogoAberto()
    {
        GameObject camera = GameObject.Find("Main Camera");
        return camera != null ? camera.GetComponent<MainScript>() : null;
    }

    /// <summary>Morango: 12 strawberries (morango_N, an Animator each) with their prize labels, the selector.</summary>
    static void Buildmorango()
    {
        ScriptMorangoShow show = Add<ScriptMorangoShow>("morangoShow");
        show.main = JogoAberto();
        show.gameObject.tag = "morango";
        Transform t = show.transform;
        for (int i = 0; i < 12; i++)
        {
            GameObject m = new GameObject("morango_" + i);
            m.transform.SetParent(t, false);
            m.AddComponent<Animator>();
            Label(m.transform, "txtPremio_" + i, "");
        }
        new GameObject("morsel").transform.SetParent(t, false);
        foreach (string som in new[] { "sndFim", "sndPremio" })
        {
            GameObject go = new GameObject(som);
            go.transform.SetParent(t, false);
            go.AddComponent<AudioSource>();
        }
        show.txtBonus = Label(t, "txtBonusMorango", "");
        show.txtPremio = Label(t, "txtPremioMorango", "");
        show.txtCredito = Label(t, "txtCreditoMorango", "");
    }

    /// <summary>Roleta: the wheel ("roleta") and the prize label ("TextPremio (2)").</summary>
    static void Buildroleta()
    {
        RoletaScript roleta = Add<RoletaScript>("roletaScript");
        roleta.main = JogoAberto();
        roleta.gameObject.tag = "roleta";
        GameObject roda = new GameObject("roleta");
        roda.tag = "roleta";
        roda.AddComponent<Animator>();
        roda.AddComponent<RoletaCtrl>();
        Label(roleta.transform, "TextPremio (2)", "");
    }

    /// <summary>Caldeirao (and the abobora variant): caldCam with scriptCaldeira and the sound, three cauldrons.</summary>
    static void Buildcaldeirao()
    {
        scriptCaldeira caldeira = Add<scriptCaldeira>("caldCam");
        caldeira.main = JogoAberto();
        caldeira.gameObject.AddComponent<AudioSource>();
        Transform t = caldeira.transform;
        caldeira.caldeiroes = new caldCtrl[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject c = new GameObject("caldeirao_" + i);
            c.transform.SetParent(t, false);
            caldCtrl ctrl = c.AddComponent<caldCtrl>();
            ctrl.animator = c.AddComponent<Animator>();
            ctrl.caldeira = caldeira;
            ctrl.snd = caldeira.GetComponent<AudioSource>();
            caldeira.caldeiroes[i] = ctrl;
        }
        caldeira.txtPremio = Label(t, "txtPremioCaldeirao", "");
        caldeira.txtBonus = Label(t, "txtBonusCaldeirao", "");
        caldeira.txtCredito = Label(t, "txtCreditoCaldeirao", "");
        caldeira.txtResultado = Label(t, "txtResultadoCaldeirao", "");
    }

    /// <summary>Dados: two dice and their labels.</summary>
    static void Builddados()
    {
        DadosScript dados = Add<DadosScript>("dadosScript");
        dados.main = JogoAberto();
        Transform t = dados.transform;
        dados.dados = new Animator[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject d = new GameObject("dado_" + i);
            d.transform.SetParent(t, false);
            dados.dados[i] = d.AddComponent<Animator>();
        }
        dados.txtDado1 = Label(t, "txtDado1", "");
        dados.txtDado2 = Label(t, "txtDado2", "");
        dados.txtPremio = Label(t, "txtPremioDados", "");
        dados.txtCredito = Label(t, "txtCreditoDados", "");
    }

    /// <summary>Tabela: one line a paying symbol and the bonus symbols.</summary>
    static void Buildtabela()
    {
        TabelaScript tabela = Add<TabelaScript>("tabelaScript");
        tabela.main = JogoAberto();
        Transform t = tabela.transform;
        tabela.txtSimbolos = new Text[6];
        for (int s = 0; s < 6; s++) tabela.txtSimbolos[s] = Label(t, "txtTabela_" + s, "");
        tabela.txtBonus = Label(t, "txtTabelaBonus", "");
    }

    /// <summary>Dobra: the card and the prize at stake.</summary>
    static void Builddobra()
    {
        DobraScript dobra = Add<DobraScript>("dobraScript");
        dobra.main = JogoAberto();
        dobra.txtCarta = Label(dobra.transform, "txtCarta", "");
        dobra.txtPremio = Label(dobra.transform, "txtPremioDobra", "");
    }
}
