// Scene FortuneTiger: the 3x3, 5-line tiger slot (Jaltalor.SlotController) with the machine's parts beside it
// (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada, PixManager, the readings panel). One canvas
// holds the three reels (Reels/ReelN/Casa.., sprites named as the symbols), the 5 lines (3 rows, 2 diagonals),
// the displays, the payout screen (pgt_Credito, pgt_Dinheiro, pgt_Valida), the auto panel, the holds, and the
// prefabs of the tiger bonus (DordaVik.BonusTiger: a 3x3 grid over 3 reels of the chosen symbol) and the big win.
using System.Collections.Generic;
using Jaltalor;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The symbols in the order of the bonus's rID and its prize multipliers: laranja x3 .. wild x250.
    static readonly string[] TigerSymbols = { "laranja", "foguetes", "envelope", "saco", "amuleto", "lingoteB", "wild" };
    /// <summary>
    /// Parallel to TigerSymbols, index for index, so TigerPays[i] is what three of TigerSymbols[i]
    /// pay; the pay table and the help labels both read it this way, and both arrays must keep the
    /// same length.
    /// </summary>
    static readonly int[] TigerPays = { 3, 5, 8, 10, 25, 100, 250 };
    // One reel strip: each symbol's count, the low symbols most often.
    static readonly int[] TigerStrip = { 0, 1, 2, 0, 3, 1, 0, 4, 2, 1, 0, 5, 3, 0, 1, 6, 2, 0, 4, 1, 3, 0, 2, 6, 1, 5, 0, 3, 2, 1 };

    /// <summary>
    /// Builds a bare UI object; SetParent with false keeps its local position, rotation and scale
    /// instead of preserving a world position.
    /// </summary>
    static GameObject TigerUi(Transform parent, string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// One SlotIcon per name, in the given order, so a name's position in the arguments is the icon
    /// id that strips and pay lines refer to.
    /// </summary>
    static SlotIcon[] TigerIcons(params string[] names)
    {
        SlotIcon[] icons = new SlotIcon[names.Length];
        for (int i = 0; i < names.Length; i++)
            icons[i] = new SlotIcon { iconSprite = new Sprite { name = names[i] } };
        return icons;
    }

    /// <summary>A reel of three cells (RayCasters[0] at the bottom), each an Image showing its symbol.</summary>
    static SlotGroupBehavior TigerReel(Transform parent, string name, int id, List<int> strip)
    {
        GameObject go = TigerUi(parent, name);
        SlotGroupBehavior reel = go.AddComponent<SlotGroupBehavior>();
        reel.reelID = id;
        reel.symbOrder = strip;
        reel.RayCasters = new RayCaster[3];
        for (int k = 0; k < 3; k++)
        {
            // The cell's name counts rows from the top while the array counts from the bottom: k =
            // 0 is named Casa2 and k = 2 is named Casa0.
            RayCaster rc = TigerUi(go.transform, name + "Casa" + (2 - k)).AddComponent<RayCaster>();
            rc.img = rc.gameObject.AddComponent<Image>();
            reel.RayCasters[k] = rc;
        }
        return reel;
    }

    /// <summary>A line through one cell of each reel (rows: 0 at the top), drawn when it wins.</summary>
    static LineBehavior TigerLine(Transform parent, string name, SlotGroupBehavior[] reels, params int[] rows)
    {
        LineBehavior line = TigerUi(parent, name).AddComponent<LineBehavior>();
        line.rayCasters = new RayCaster[reels.Length];
        for (int r = 0; r < reels.Length; r++)
            line.rayCasters[r] = reels[r].RayCasters[2 - rows[r]];
        line.desenho = Panel(line.transform, name + "Desenho");
        // The caption is the line's name in capitals, for example LINHA4 for linha4.
        Label(line.desenho.transform, "lbl" + name, name.ToUpper());
        return line;
    }

    static void BuildFortuneTiger()
    {
        ClubServer();

        AddMachine();

        AddAdmScreen();

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        Canvas canvas = Add<Canvas>("Canvas");
        Transform tela = canvas.transform;

        GameObject jogo = TigerUi(tela, "FortuneTiger");
        GuiController gui = jogo.AddComponent<GuiController>();
        gui.popupsParent = TigerUi(tela, "PopUps").transform;
        gui.painelMensagem = Panel(tela, "Mensagem");
        gui.txtMensagem = Label(gui.painelMensagem.transform, "txtMensagem", "");
        SoundMaster som = jogo.AddComponent<SoundMaster>();
        som.musica = jogo.AddComponent<AudioSource>();
        SlotEvents eventos = jogo.AddComponent<SlotEvents>();
        AvatarCtl tigre = TigerUi(tela, "Tigre").AddComponent<AvatarCtl>();
        tigre.anim = tigre.gameObject.AddComponent<Animator>();
        SpinAnim spin = TigerUi(tela, "BotaoGirar").AddComponent<SpinAnim>();
        spin.anim = spin.gameObject.AddComponent<Animator>();

        // The reels and the 5 lines.
        GameObject rolos = TigerUi(tela, "Reels");
        SlotGroupBehavior[] reels = new SlotGroupBehavior[3];
        for (int r = 0; r < 3; r++)
        {
            List<int> strip = new List<int>();
            // Each reel gets the same 30 symbols rotated by 7 places per reel, so the counts match
            // but the order differs: reel 0 starts 0, 1, 2, reel 1 starts at index 7 (4, 2, 1) and
            // reel 2 at index 14 (1, 6, 2).
            for (int i = 0; i < TigerStrip.Length; i++) strip.Add(TigerStrip[(i + 7 * r) % TigerStrip.Length]);
            reels[r] = TigerReel(rolos.transform, "Reel" + r, r, strip);
        }
        LinesController linhas = TigerUi(tela, "Lines").AddComponent<LinesController>();
        // The order of these Adds is the line numbering: middle row, top row, bottom row, then the
        // diagonal from the top left down to the bottom right and the one from the bottom left up
        // to the top right.
        linhas.Lines.Add(TigerLine(linhas.transform, "linha1", reels, 1, 1, 1));
        linhas.Lines.Add(TigerLine(linhas.transform, "linha2", reels, 0, 0, 0));
        linhas.Lines.Add(TigerLine(linhas.transform, "linha3", reels, 2, 2, 2));
        linhas.Lines.Add(TigerLine(linhas.transform, "linha4", reels, 0, 1, 2));
        linhas.Lines.Add(TigerLine(linhas.transform, "linha5", reels, 2, 1, 0));

        // The player, the controls and their displays.
        GameObject display = TigerUi(tela, "Display");
        SlotControls controls = jogo.AddComponent<SlotControls>();
        controls.txtCredito = Label(display.transform, "txtCredito", "");
        controls.txtAposta = Label(display.transform, "txtAposta", "");
        controls.txtGanho = Label(display.transform, "txtGanho", "");
        controls.txtGiros = Label(display.transform, "txtGiros", "");
        controls.txtAuto = Label(display.transform, "txtAuto", "");
        controls.txtMini = Label(display.transform, "txtMini", "");
        controls.txtMaxi = Label(display.transform, "txtMaxi", "");
        controls.txtMega = Label(display.transform, "txtMega", "");
        controls.txtJackpotGanho = Label(display.transform, "txtJackpotGanho", "");
        // The jackpot-won display starts hidden.
        controls.txtJackpotGanho.gameObject.SetActive(false);
        controls.Hold = TigerUi(tela, "Holds").AddComponent<HoldFeature>();
        controls.Hold.txtHolds = new Text[3];
        // One hold label per reel, matching the three reels built above.
        for (int r = 0; r < 3; r++) controls.Hold.txtHolds[r] = Label(controls.Hold.transform, "txtHold" + r, "");
        SlotPlayer player = jogo.AddComponent<SlotPlayer>();
        player.controls = controls;
        player.linesController = linhas;
        WinController win = jogo.AddComponent<WinController>();
        win.linesController = linhas;
        // The only non-negative entry, 6, is the wild's index in TigerSymbols.
        win.bonusSymbols = new[] { -1, -1, -1, 6 };

        GameObject turbo = TigerUi(tela, "Turbo");
        ToggleTurbo toggleTurbo = turbo.AddComponent<ToggleTurbo>();
        toggleTurbo.txtTurbo = Label(turbo.transform, "txtTurbo", "TURBO OFF");

        // The slot: symbols, pay table (three of a symbol on a line, the wild in place of any), reels and timing.
        SlotController slot = jogo.AddComponent<SlotController>();
        // Built from TigerSymbols in order, so icon ids here match the strip values and the pay
        // table indices.
        slot.slotIcons = TigerIcons(TigerSymbols);
        slot.slotBonusOrange = TigerIcons("laranja");
        slot.payTable = new List<PayLine>();
        for (int i = 0; i < TigerSymbols.Length; i++)
            slot.payTable.Add(new PayLine(new[] { i, i, i }, TigerPays[i], 0));
        slot.useWild = true;
        // 6 is the index of wild in TigerSymbols; a scatter id of -1 matches no symbol, and the
        // scatter pay table below is left empty.
        slot.wild_id = 6;
        slot.scatter_id = -1;
        slot.slotGroupsBeh = reels;
        slot.useMiniJacPot = slot.useMaxiJacPot = slot.useMegaJacPot = true;
        // 5 is the index of lingoteB in TigerSymbols.
        slot.jp_symbol_id = 5;
        slot.miniJackPotCount = 7;
        slot.maxiJackPotCount = 8;
        slot.megaJackPotCount = 9;
        slot.winSymbolBehaviors = new WinSymbolBehavior[0];
        slot.scatterPayTable = new List<ScatterPay>();
        Set(slot, "menuController", jogo.AddComponent<SlotMenuController>());
        Set(slot, "controls", controls);
        Set(slot, "winController", win);
        Set(slot, "mainRotateTime", 1.2f);
        Set(slot, "TurboRotateTime", 0.2f);
        slot.TurboMode = toggleTurbo;
        LottoSeq lotto = jogo.AddComponent<LottoSeq>();
        lotto.txtSeq = Label(display.transform, "txtSeq", "");
        slot.Lotto = lotto;
        slot.txtID = Label(display.transform, "txtID", "");
        slot.txtJackpot = new Text[4];
        for (int i = 0; i < 4; i++) slot.txtJackpot[i] = Label(display.transform, "txtJackpot" + i, "");
        slot.bgScr = TigerUi(tela, "Fundo").AddComponent<SpriteRenderer>();
        slot.normalSpinScr = new Sprite { name = "fundo_normal" };
        slot.freeSpinScr = new Sprite { name = "fundo_free" };
        slot.aniInc = jogo.AddComponent<Animator>();
        GameObject cobrar = TigerUi(tela, "btnCobrar");
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        slot.noPayButtonMode = new[] { cobrar };
        slot.pixButton = TigerUi(tela, "btnPix");
        slot.Tabela = Panel(tela, "Tabela");
        // Counts down so the table lists the highest pay first: the first label is "3 wild = 250 x
        // aposta de linha" and the last is "3 laranja = 3 x aposta de linha".
        for (int i = TigerSymbols.Length - 1; i >= 0; i--)
            Label(slot.Tabela.transform, "tabela_" + TigerSymbols[i], "3 " + TigerSymbols[i] + " = " + TigerPays[i] + " x aposta de linha");
        slot.Regras = Panel(tela, "Regras");
        slot.pnAuto = Panel(tela, "pnAuto");
        AutoSpinCfg auto = slot.pnAuto.AddComponent<AutoSpinCfg>();
        auto.controls = controls;
        auto.txtGiros = Label(slot.pnAuto.transform, "txtGirosAuto", "");

        GanhoFrame ganho = TigerUi(tela, "FrameGanho").AddComponent<GanhoFrame>();
        ganho.ui = Panel(ganho.transform, "uiGanho");
        ganho.txtValor = Label(ganho.ui.transform, "txtValorGanho", "");
        slot.frmGanho = ganho;

        slot.pgtScreen = Panel(tela, "pgtScreen");
        slot.pgtCredito = Label(slot.pgtScreen.transform, "pgt_Credito", "");
        slot.pgtDinheiro = Label(slot.pgtScreen.transform, "pgt_Dinheiro", "");
        slot.pgtValida = Label(slot.pgtScreen.transform, "pgt_Valida", "");
        slot.pgtDisp = Label(slot.pgtScreen.transform, "pgtDisp", "");
        slot.pgPass = Field(slot.pgtScreen.transform, "pgPass");
        // The password field exists but starts hidden.
        slot.pgPass.gameObject.SetActive(false);
        slot.pnDobra = Panel(tela, "pnDobra");

        GameObject brilho = TigerUi(tela, "BrilhoSlot");
        Brilhos brilhos = brilho.AddComponent<Brilhos>();
        brilhos.BrilhoBtnPlay = brilho.AddComponent<SpriteRenderer>();
        brilhos.BrilhoNormal = new Sprite { name = "brilho_normal" };
        brilhos.BrilhoAuto = new Sprite { name = "brilho_auto" };
        slot.BrilhoSlot = brilho;

        // The big win: a popup that closes by itself.
        GameObject bigWin = Panel(eventos.transform, "TiggerBigWin");
        PopUpsController big = bigWin.AddComponent<PopUpsController>();
        big.tempoFechar = 2f;
        Label(bigWin.transform, "lblBigWin", "BIG WIN");
        eventos.TiggerBigWin = big;

        // The bonus is built under the events object as well, and that object keeps the reference.
        eventos.BonusDosJogaveis = TigerBonusPrefab(eventos.transform);
    }

    /// <summary>
    /// The tiger bonus's prefab: 3 reels whose icons are the chosen symbol and a blank of the reel's own (so blanks
    /// never make a line), the 3x3 grid of won cells, the 5 bonus lines and the envelope.
    /// </summary>
    static PopUpsController TigerBonusPrefab(Transform parent)
    {
        GameObject go = Panel(parent, "BonusDosJogaveis");
        DordaVik.BonusTiger bonus = go.AddComponent<DordaVik.BonusTiger>();
        bonus.bgColor = go.AddComponent<Animator>();
        bonus.animEnvelope = TigerUi(go.transform, "animEnvelope").AddComponent<OnAnimationEnd>();
        bonus.animSimbolo = TigerUi(go.transform, "animSimbolo").AddComponent<OnAnimationEnd>();
        bonus.Envelope = TigerUi(go.transform, "Envelope");
        bonus.x10 = new Sprite { name = "x10" };
        bonus.simbolox10Img = TigerUi(go.transform, "simbolox10").AddComponent<Image>();

        // One sprite per symbol in TigerSymbols order, shared by all nine grid cells and the
        // all-lines cell, so a symbol index selects the same picture everywhere.
        Sprite[] figuras = new Sprite[TigerSymbols.Length];
        for (int i = 0; i < figuras.Length; i++) figuras[i] = new Sprite { name = TigerSymbols[i] };
        Sprite vazio = new Sprite { name = "vazio" };
        GameObject grade = TigerUi(go.transform, "Grade");
        // Nine cells for the 3x3 grid, each starting on the vazio sprite.
        bonus.slots = new SlotBonusTiger[9];
        for (int i = 0; i < 9; i++)
        {
            SlotBonusTiger casa = TigerUi(grade.transform, "Grade" + i).AddComponent<SlotBonusTiger>();
            casa.fig = casa.gameObject.AddComponent<Image>();
            casa.fig.sprite = vazio;
            casa.figures = figuras;
            bonus.slots[i] = casa;
        }
        bonus.allLines = TigerUi(go.transform, "TodasLinhas").AddComponent<SlotBonusTiger>();
        bonus.allLines.fig = bonus.allLines.gameObject.AddComponent<Image>();
        bonus.allLines.figures = figuras;
        // The all-lines cell starts hidden.
        bonus.allLines.gameObject.SetActive(false);

        SlotGroupBehavior[] reels = new SlotGroupBehavior[3];
        GameObject rolos = TigerUi(go.transform, "RolosBonus");
        for (int r = 0; r < 3; r++)
        {
            // The chosen symbol (icon 0) in every third place; the reel's own blank (icon r + 1) elsewhere.
            List<int> strip = new List<int>();
            // Twelve stops per reel: icon 0 at stops 0, 3, 6 and 9, and icon r + 1 at the rest, so
            // reel 1 reads 0, 2, 2, 0, 2, 2, and so on; icons 1 to 3 are vazio1 to vazio3, which
            // gives each reel a blank of its own.
            for (int i = 0; i < 12; i++) strip.Add(i % 3 == 0 ? 0 : r + 1);
            reels[r] = TigerReel(rolos.transform, "RoloBonus" + r, r, strip);
        }
        bonus.SlotsG = reels;
        // Every icon set keeps vazio1 to vazio3 at ids 1 to 3 and changes only id 0 (the logo, or
        // one of the seven symbols in TigerSymbols order), so the same strips serve every chosen
        // symbol.
        bonus.slotIconsFake = TigerIcons("logo", "vazio1", "vazio2", "vazio3");
        bonus.slotIcons1 = TigerIcons(TigerSymbols[0], "vazio1", "vazio2", "vazio3");
        bonus.slotIcons2 = TigerIcons(TigerSymbols[1], "vazio1", "vazio2", "vazio3");
        bonus.slotIcons3 = TigerIcons(TigerSymbols[2], "vazio1", "vazio2", "vazio3");
        bonus.slotIcons4 = TigerIcons(TigerSymbols[3], "vazio1", "vazio2", "vazio3");
        bonus.slotIcons5 = TigerIcons(TigerSymbols[4], "vazio1", "vazio2", "vazio3");
        bonus.slotIcons6 = TigerIcons(TigerSymbols[5], "vazio1", "vazio2", "vazio3");
        bonus.slotIcons7 = TigerIcons(TigerSymbols[6], "vazio1", "vazio2", "vazio3");
        bonus.winSymbolBehaviors = new WinSymbolBehavior[0];
        Set(bonus, "mainRotateTime", 1f);

        BonusLines linhas = TigerUi(go.transform, "LinhasBonus").AddComponent<BonusLines>();
        linhas.Linhas = new LineBehavior[5];
        for (int i = 0; i < 5; i++)
        {
            linhas.Linhas[i] = TigerUi(linhas.transform, "LinhaBonus" + (i + 1)).AddComponent<LineBehavior>();
            // The bonus lines are given no cells of their own; each has only its drawing and a
            // LINHA n caption.
            linhas.Linhas[i].rayCasters = new RayCaster[0];
            linhas.Linhas[i].desenho = Panel(linhas.Linhas[i].transform, "DesenhoLinhaBonus" + (i + 1));
            Label(linhas.Linhas[i].desenho.transform, "lblLinhaBonus" + (i + 1), "LINHA " + (i + 1));
        }
        bonus.Linhas = linhas;
        // Returning the bonus as a PopUpsController compiles only because DordaVik.BonusTiger
        // derives from PopUpsController.
        return bonus;
    }
}
