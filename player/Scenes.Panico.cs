// Scene Panico: the 5x3, 13-line Halloween slot (Panico.SlotController, outcomes from Panico.RafflerPanico) with the
// machine's parts beside it (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada, PixManager, the readings
// panel). One canvas holds the five reels (Rolos/RoloN/RoloNCasaR, row R 0 at the top, sprites named as the figures),
// the 13 lines in the raffler's order (lines 10 to 13 start on the last reel), the displays (credit, bet, line bet,
// lines, jackpots, the message line), the payout screen (pgt_Credito, pgt_Dinheiro, pgt_Valida), the double-up
// panel, the holds, and the prefabs of the popups: curtain, cemetery, Frank and pumpkin bonuses, jackpot and big
// prize, free spins, double-up and pay table.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using P = Panico;
using J = Jaltalor;

public static partial class Scenes
{
    // The figures in RafflerPanico.Figure's order.
    static readonly string[] PanicoFiguras = { "Abobora", "Casa", "Caveira", "Chapeu", "Fantasma", "Frank", "Mao", "Marreta", "Morcego", "Panico", "Pirulito", "Revolver", "Vela", "Calice" };
    // The pay table per line bet: figure, then the pay for 3, 4 and 5 alike from the line's start (0 = none). The 4 and
    // 5 pays are the raffler's forced prizes; Marreta, Revolver and Calice pay the jackpot with 5; Caveira, Frank and
    // Abobora open their bonus with 3 or more (BonusLineValues, premioCemiterio/Frank/Abobora); the small 3s fit the
    // raffler's small-prize budget (10 a line bet).
    static readonly int[][] PanicoPagamentos =
    {
        new[] { 10, 2, 5, 20 },      // Pirulito
        new[] { 8, 3, 10, 50 },      // Morcego
        new[] { 4, 4, 20, 100 },     // Fantasma
        new[] { 12, 5, 30, 150 },    // Vela
        new[] { 6, 8, 50, 300 },     // Mao
        new[] { 3, 10, 70, 500 },    // Chapeu
        new[] { 1, 0, 100, 1000 },   // Casa
        new[] { 9, 0, 500, 5000 },   // Panico
        new[] { 7, 1000, 1500, 0 },  // Marreta
        new[] { 11, 1250, 2500, 0 }, // Revolver
        new[] { 13, 2500, 5000, 0 }, // Calice
        new[] { 2, 100, 300, 900 },  // Caveira
        new[] { 5, 100, 300, 900 },  // Frank
        new[] { 0, 400, 700, 900 },  // Abobora
    };
    // The 13 lines as RafflerPanico.Lines holds them: cell = reel * 3 + row.
    static readonly int[][] PanicoLinhas =
    {
        new[] { 1, 4, 7, 10, 13 }, new[] { 0, 3, 6, 9, 12 }, new[] { 2, 5, 8, 11, 14 }, new[] { 0, 3, 7, 9, 12 },
        new[] { 2, 5, 7, 11, 14 }, new[] { 0, 4, 6, 10, 12 }, new[] { 2, 4, 6, 10, 14 }, new[] { 1, 5, 8, 11, 13 },
        new[] { 1, 3, 6, 9, 13 }, new[] { 13, 9, 7, 3, 1 }, new[] { 13, 11, 7, 5, 1 }, new[] { 12, 10, 6, 4, 0 },
        new[] { 14, 10, 8, 4, 2 },
    };

    /// <summary>
    /// A bare UI object: created with a RectTransform so it lays out under the canvas, and parented
    /// with worldPositionStays false so it keeps its local values.
    /// </summary>
    static GameObject PanUi(Transform parent, string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Puts the popup component T on a new panel and stores the description string on it; the
    /// constraint limits T to PopUpsController types.
    /// </summary>
    static T PanPopup<T>(Transform parent, string name, string descricao) where T : P.PopUpsController
    {
        GameObject go = Panel(parent, name);
        T p = go.AddComponent<T>();
        p.description = descricao;
        return p;
    }

    // A message prefab (inactive) with the component that the popups instantiate.
    static GameObject PanMsg<T>(Transform parent, string name) where T : Component
    {
        // The Text goes on before T, so T's Awake already finds it on the object.
        GameObject go = Panel(parent, name);
        Text t = go.AddComponent<Text>();
        T c = go.AddComponent<T>();
        // Only ResultMsg, PrizeText and BlinkPrizeText get the Text linked; any other T leaves it
        // unassigned.
        if (c is P.ResultMsg r) r.txtResultado = t;
        if (c is P.PrizeText pt) pt.txt = t;
        if (c is P.BlinkPrizeText bt) bt.txt = t;
        return go;
    }

    /// <summary>
    /// The Animator and OnAnimationEnd sit on the same object, so the end handler sees this
    /// animator's clips.
    /// </summary>
    static GameObject PanReady(Transform parent)
    {
        GameObject go = Panel(parent, "ReadyMsg");
        go.AddComponent<Animator>();
        go.AddComponent<J.OnAnimationEnd>();
        Label(go.transform, "lblReady", "PRONTO");
        return go;
    }

    /// <summary>
    /// The fade's Animator is on the panel itself and is stored in Fade for FadeScr to drive.
    /// </summary>
    static P.FadeScr PanFade(Transform parent)
    {
        GameObject go = Panel(parent, "Fade");
        P.FadeScr f = go.AddComponent<P.FadeScr>();
        f.Fade = go.AddComponent<Animator>();
        return f;
    }

    /// <summary>
    /// Builds the Panico slot scene: the reels and lines first, then the controls, the slot
    /// controller that ties them together, and last the popups, which link to shared message
    /// prefabs.
    /// </summary>
    static void BuildPanico()
    {
        ClubServer();

        AddMachine();

        AddAdmScreen();
        AddCamera();

        Canvas canvas = Add<Canvas>("Canvas");
        Transform tela = canvas.transform;

        GameObject jogo = PanUi(tela, "Panico");
        // Every game component below (GUI, sound, events, controls, player, win, slot, menu and
        // sequence) is added to this one object, jogo.
        P.GuiController gui = jogo.AddComponent<P.GuiController>();
        gui.popupsParent = PanUi(tela, "PopUps").transform;
        gui.painelMensagem = Panel(tela, "Mensagem");
        gui.txtMensagem = Label(gui.painelMensagem.transform, "txtMensagem", "");
        P.SoundMaster som = jogo.AddComponent<P.SoundMaster>();
        som.musica = jogo.AddComponent<AudioSource>();
        P.SlotEvents eventos = jogo.AddComponent<P.SlotEvents>();

        // The symbols (sprites named as the figures) and the five reels of three cells (RayCasters[0] at the bottom).
        J.SlotIcon[] icons = new J.SlotIcon[PanicoFiguras.Length];
        // Icon i carries a sprite named PanicoFiguras[i], so figure ids in the pay table and lines
        // index this array directly.
        for (int i = 0; i < icons.Length; i++) icons[i] = new J.SlotIcon { iconSprite = new Sprite { name = PanicoFiguras[i] } };
        GameObject rolos = PanUi(tela, "Rolos");
        P.SlotGroupBehavior[] reels = new P.SlotGroupBehavior[5];
        for (int r = 0; r < 5; r++)
        {
            GameObject go = PanUi(rolos.transform, "Rolo" + r);
            P.SlotGroupBehavior reel = go.AddComponent<P.SlotGroupBehavior>();
            reel.reelID = r;
            reel.passoGiro = 0.1f;
            reel.symbOrder = new List<int>();
            // Since 5 and 14 share no factor, i*5 mod 14 visits every figure once, and r*3 only
            // shifts the start. Reel 0 runs 0,5,10,1,6,11,2,7,12,3,8,13,4,9; reel 1 starts at 3,
            // then 8 and 13.
            for (int i = 0; i < PanicoFiguras.Length; i++) reel.symbOrder.Add((i * 5 + r * 3) % PanicoFiguras.Length);
            reel.RayCasters = new J.RayCaster[3];
            for (int k = 0; k < 3; k++)
            {
                // k counts up from the bottom: RayCasters[0] is Casa2 (the bottom row) and
                // RayCasters[2] is Casa0 (the top row).
                J.RayCaster rc = PanUi(go.transform, "Rolo" + r + "Casa" + (2 - k)).AddComponent<J.RayCaster>();
                rc.img = rc.gameObject.AddComponent<Image>();
                reel.RayCasters[k] = rc;
            }
            reels[r] = reel;
        }
        J.LinesController linhas = PanUi(tela, "Linhas").AddComponent<J.LinesController>();
        linhas.useWild = false;
        for (int l = 0; l < PanicoLinhas.Length; l++)
        {
            J.LineBehavior line = PanUi(linhas.transform, "linha" + (l + 1)).AddComponent<J.LineBehavior>();
            line.rayCasters = new J.RayCaster[5];
            for (int k = 0; k < 5; k++)
            {
                int casa = PanicoLinhas[l][k];
                line.rayCasters[k] = reels[casa / 3].RayCasters[2 - casa % 3];
            }
            line.desenho = Panel(line.transform, "linha" + (l + 1) + "Desenho");
            Label(line.desenho.transform, "lblLinha" + (l + 1), "LINHA " + (l + 1));
            // Added in PanicoLinhas order, so Lines[l] is the object named linha(l+1).
            linhas.Lines.Add(line);
        }

        // The player, the controls and their displays.
        GameObject display = PanUi(tela, "Display");
        P.SlotControls controls = jogo.AddComponent<P.SlotControls>();
        controls.txtAposta = Label(display.transform, "txtAposta", "");
        controls.txtApostaLinha = Label(display.transform, "txtApostaLinha", "");
        controls.txtLinhas = Label(display.transform, "txtLinhas", "");
        controls.txtGanho = Label(display.transform, "txtGanho", "");
        controls.txtAuto = Label(display.transform, "txtAuto", "");
        controls.txtJackpotGanho = Label(display.transform, "txtJackpotGanho", "");
        // The jackpot win label starts hidden.
        controls.txtJackpotGanho.gameObject.SetActive(false);
        controls.Hold = PanUi(tela, "Holds").AddComponent<J.HoldFeature>();
        // One hold per reel, with labels txtHold0 to txtHold4 in reel order.
        controls.Hold.SetReels(5);
        controls.Hold.txtHolds = new Text[5];
        for (int r = 0; r < 5; r++) controls.Hold.txtHolds[r] = Label(controls.Hold.transform, "txtHold" + r, "");
        P.SlotPlayer player = jogo.AddComponent<P.SlotPlayer>();
        player.controls = controls;
        player.linesController = linhas;
        P.WinController win = jogo.AddComponent<P.WinController>();
        win.linesController = linhas;

        // The slot: the figures, the pay table, the reels and the timing.
        P.SlotController slot = jogo.AddComponent<P.SlotController>();
        slot.slotIcons = icons;
        slot.slotBonusOrange = new J.SlotIcon[0];
        slot.payTable = new List<P.PayLine>();
        // Each figure row gives up to three entries, for 3, 4 and 5 alike. A zero pay is skipped,
        // so Casa and Panico lose their 3, and Marreta, Revolver and Calice lose their 5: 42 minus
        // 5 leaves 37 entries.
        foreach (int[] p in PanicoPagamentos)
            for (int n = 3; n <= 5; n++)
            {
                if (p[n - 2] == 0) continue;
                int[] l = new int[5];
                // The first n cells hold the figure id and the rest hold -1. For Pirulito with n =
                // 4 this is {10,10,10,10,-1}, paying p[2] = 5.
                for (int i = 0; i < 5; i++) l[i] = i < n ? p[0] : -1;
                slot.payTable.Add(new P.PayLine(l, p[n - 2], 0));
            }
        // Wild and scatter are both off, with ids of -1, and the scatter pay list is empty.
        slot.useWild = false;
        slot.wild_id = -1;
        slot.useScatter = false;
        slot.scatter_id = -1;
        slot.scatterPayTable = new List<J.ScatterPay>();
        slot.winSymbolBehaviors = new J.WinSymbolBehavior[0];
        slot.slotGroupsBeh = reels;
        // These fields are filled through Set by their names; the turbo rotate time is a fifth of
        // the normal one.
        Set(slot, "menuController", jogo.AddComponent<J.SlotMenuController>());
        Set(slot, "controls", controls);
        Set(slot, "winController", win);
        Set(slot, "mainRotateTime", 1f);
        Set(slot, "TurboRotateTime", 0.2f);
        LottoSeq lotto = jogo.AddComponent<LottoSeq>();
        lotto.txtSeq = Label(display.transform, "txtSeq", "");
        slot.Lotto = lotto;
        slot.txtID = Label(display.transform, "txtID", "");
        slot.txtCreditos = Label(display.transform, "txtCreditos", "");
        slot.txtAcum1 = Label(display.transform, "txtAcum1", "");
        slot.txtAcum2 = Label(display.transform, "txtAcum2", "");
        slot.txtAcum3 = Label(display.transform, "txtAcum3", "");
        slot.aniInc = jogo.AddComponent<Animator>();
        GameObject cobrar = PanUi(tela, "btnCobrar");
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        // The only object in noPayButtonMode is the COBRAR button.
        slot.noPayButtonMode = new[] { cobrar };
        slot.pixButton = PanUi(tela, "btnPix");
        slot.freeGameHeader = Panel(tela, "freeGameHeader");
        Label(slot.freeGameHeader.transform, "lblRodadaGratis", "RODADA GRATIS");

        P.GanhoFrame ganho = PanUi(tela, "FrameGanho").AddComponent<P.GanhoFrame>();
        ganho.txtValor = Label(ganho.transform, "txtMensagemGanho", "");
        ganho.txtAux = Label(ganho.transform, "txtAux", "");
        slot.frmGanho = ganho;

        slot.pnDobra = Panel(tela, "pnDobra");
        Label(slot.pnDobra.transform, "lblDobra", "DOBRAR?");
        // Both double-up buttons sit inside pnDobra, so they appear and hide with that panel.
        slot.btnDobra = Button(slot.pnDobra.transform, "btnDobra", slot.showDobra);
        slot.btPaga = Button(slot.pnDobra.transform, "btPaga", slot.closeDobra);

        slot.pgtScreen = Panel(tela, "pgtScreen");
        slot.pgtCredito = Label(slot.pgtScreen.transform, "pgt_Credito", "");
        slot.pgtDinheiro = Label(slot.pgtScreen.transform, "pgt_Dinheiro", "");
        slot.pgtValida = Label(slot.pgtScreen.transform, "pgt_Valida", "");
        slot.pgtDisp = Label(slot.pgtScreen.transform, "pgtDisp", "");
        slot.pgPass = Field(slot.pgtScreen.transform, "pgPass");
        // The payout password field starts hidden.
        slot.pgPass.gameObject.SetActive(false);

        // The popups' prefabs.
        Transform pre = eventos.transform;
        // These message objects are shared: resultMsg goes to all four bonus and double-up popups,
        // ready and prizeText to the pumpkins and the double-up, and blinkText to the pumpkins
        // only.
        GameObject resultMsg = PanMsg<P.ResultMsg>(pre, "ResultMsg");
        GameObject prizeText = PanMsg<P.PrizeText>(pre, "PrizeText");
        GameObject blinkText = PanMsg<P.BlinkPrizeText>(pre, "BlinkText");
        GameObject ready = PanReady(pre);

        P.Curtain curtain = PanPopup<P.Curtain>(pre, "Curtain", "CurtainPanico");
        curtain.gameObject.AddComponent<Animator>();
        eventos.Curtain = curtain;
        // The muted curtain is a second Curtain with the same description, stored in its own slot
        // on eventos.
        P.Curtain muted = PanPopup<P.Curtain>(pre, "CurtainMuted", "CurtainPanico");
        muted.gameObject.AddComponent<Animator>();
        eventos.CurtainMuted = muted;

        P.BigWinJackpot jack = PanPopup<P.BigWinJackpot>(pre, "BigWinJackpot", "BigWinJackpot");
        // The jackpot popup's tempoFechar is 3, against 2 for the big prize below.
        jack.tempoFechar = 3f;
        jack.txtNome = Label(jack.transform, "txtAcumuladoNome", "");
        jack.txtValor = Label(jack.transform, "txtAcumuladoValor", "");
        eventos.BigWinJackpot = jack;
        P.BigPrize big = PanPopup<P.BigPrize>(pre, "BigPrize", "BigPrize");
        big.tempoFechar = 2f;
        Label(big.transform, "lblBigPrize", "GRANDE PREMIO");
        big.txtValor = Label(big.transform, "txtBigPrize", "");
        eventos.BigPrize = big;
        P.FreeSpinScr free = PanPopup<P.FreeSpinScr>(pre, "FreeSpinPopup", "FreeSpinPopup");
        free.txtValor = Label(free.transform, "txtFreeSpin", "");
        eventos.FreeSpinPopup = free;

        P.BonusCemiterio cemiterio = PanPopup<P.BonusCemiterio>(pre, "Cemiterio", "BonusCemiterio");
        Label(cemiterio.transform, "lblCemiterio", "CEMITERIO");
        cemiterio.txtPremio = Label(cemiterio.transform, "txtPremioCemiterio", "");
        cemiterio.txtGiros = Label(cemiterio.transform, "txtGirosCemiterio", "");
        cemiterio.txtTumulos = new Text[3];
        // Three tomb labels, txtTumulo0 to txtTumulo2.
        for (int i = 0; i < 3; i++) cemiterio.txtTumulos[i] = Label(cemiterio.transform, "txtTumulo" + i, "");
        cemiterio.resultMsg = resultMsg;
        eventos.Cemiterio = cemiterio;

        P.BonusFrank frank = PanPopup<P.BonusFrank>(pre, "Frank", "BonusFrank");
        Label(frank.transform, "lblFrank", "FRANK");
        frank.txtPremio = Label(frank.transform, "txtPremioFrank", "");
        frank.txtAboboras = Label(frank.transform, "txtAbobirasFrank", "");
        frank.frank = PanUi(frank.transform, "FrankAnim").AddComponent<Animator>();
        frank.resultMsg = resultMsg;
        eventos.Frank = frank;

        P.BonusPumpkins abobora = PanPopup<P.BonusPumpkins>(pre, "Abobora", "BonusPumpkins");
        Label(abobora.transform, "lblAboboras", "ABOBORAS");
        abobora.txtPremio = Label(abobora.transform, "txtPremioAboboras", "");
        abobora.txtTimer = Label(abobora.transform, "txtTimer", "");
        abobora.ReadyMsg = ready;
        abobora.resultMsg = resultMsg;
        abobora.prizeText = prizeText;
        abobora.blinkText = blinkText;
        // Two life markers for the pumpkin bonus.
        abobora.lifes = new[] { PanUi(abobora.transform, "vida0"), PanUi(abobora.transform, "vida1") };
        // Three pumpkins, each with its animator, symbol label and a ">" selector panel.
        abobora.Pumpkins = new P.PumpkinsCtl[3];
        for (int i = 0; i < 3; i++)
        {
            P.PumpkinsCtl pk = PanUi(abobora.transform, "Abobora" + i).AddComponent<P.PumpkinsCtl>();
            pk.anim = pk.gameObject.AddComponent<Animator>();
            pk.txtSimbolo = Label(pk.transform, "txtAbobora" + i, "");
            pk.Selector = Panel(pk.transform, "Selector" + i);
            Label(pk.Selector.transform, "lblSelector" + i, ">");
            abobora.Pumpkins[i] = pk;
        }
        abobora.Fade = PanFade(abobora.transform);
        eventos.Abobora = abobora;

        P.DobraPanico dobra = PanPopup<P.DobraPanico>(pre, "Dobra", "DobraPanico");
        Label(dobra.transform, "lblDobraPanico", "DOBRA");
        dobra.btnTake = Button(dobra.transform, "btnTake", dobra.takeWon);
        Label(dobra.btnTake.transform, "lblTake", "LEVAR");
        // Two doll animators, then a door whose animator has an end handler on the same object.
        dobra.Doll = new[] { PanUi(dobra.transform, "Boneca0").AddComponent<Animator>(), PanUi(dobra.transform, "Boneca1").AddComponent<Animator>() };
        dobra.door = PanUi(dobra.transform, "Porta").AddComponent<Animator>();
        dobra.door.gameObject.AddComponent<J.OnAnimationEnd>();
        dobra.wonMsg = Panel(dobra.transform, "wonMsg");
        dobra.txtWon = Label(dobra.wonMsg.transform, "txtWon", "");
        dobra.fundo = PanUi(dobra.transform, "FundoDobra").AddComponent<SpriteRenderer>();
        // Two background sprites, named porta0 and porta1, for the double-up's SpriteRenderer.
        dobra.fundos = new[] { new Sprite { name = "porta0" }, new Sprite { name = "porta1" } };
        dobra.txtPremio = Label(dobra.transform, "txtPremioDobra", "");
        dobra.txtRodada = Label(dobra.transform, "txtRodadaDobra", "");
        dobra.ReadyMsg = ready;
        dobra.resultMsg = resultMsg;
        dobra.prizeText = prizeText;
        dobra.selectors = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            dobra.selectors[i] = Panel(dobra.transform, "SeletorPorta" + i);
            dobra.selectors[i].AddComponent<Animator>();
            Label(dobra.selectors[i].transform, "lblSeletorPorta" + i, ">");
        }
        // An empty array, so anything that walks the double-up's pumpkins does nothing.
        dobra.Pumpkins = new P.PumpkinsCtl[0];
        dobra.Fade = PanFade(dobra.transform);
        eventos.Dobra = dobra;

        P.HelpPanico help = PanPopup<P.HelpPanico>(pre, "Tabela", "TabelaPanico");
        GameObject pagina = PanUi(help.transform, "TabelaPagina1");
        // One line per pay-table row, zeros included: Pirulito reads "Pirulito 3/4/5 = 2/5/20" and
        // Marreta reads "Marreta 3/4/5 = 1000/1500/0".
        foreach (int[] p in PanicoPagamentos)
            Label(pagina.transform, "tabela_" + PanicoFiguras[p[0]], PanicoFiguras[p[0]] + " 3/4/5 = " + p[1] + "/" + p[2] + "/" + p[3]);
        GameObject regras = PanUi(help.transform, "TabelaPagina2");
        Label(regras.transform, "regras", "5 CALICE, REVOLVER OU MARRETA = ACUMULADO; 3+ CAVEIRA, FRANK OU ABOBORA = BONUS");
        // The pay table is page one and the rules page is page two.
        help.paginas = new[] { pagina, regras };
        eventos.Tabela = help;
    }
}
