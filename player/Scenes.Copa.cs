// Scene Copa2002H: the wheel ("luz") slot Copa, with its free rounds (RodadaGratisCopa), bottles, bonus screens
// and the parts a game scene holds (GlobalDatabase and its senders, WatchDog, LockCheck, LogJogada, PixManager,
// AdmScreen). The wheel's 32 stops are the scene's: each pays one of the 8 bets (betId) times Mult, and the
// bonus stops 0, 16, 24 and 8 fill the bottles of the jackpot, the cauldron, the penalty and the free rounds.
using Copa2002H;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // (bonus, Mult, betId) for each stop of the wheel.
    static readonly (bool bonus, int mult, int bet)[] CopaRoleta =
    {
        (true, 0, 0), (false, 2, 7), (false, 30, 2), (false, 20, 3), (false, 2, 6), (false, 2, 5), (false, 2, 4), (false, 2, 3),
        (true, 3, 0), (false, 100, 0), (false, 2, 1), (false, 2, 2), (false, 20, 4), (false, 15, 5), (false, 10, 6), (false, 2, 0),
        (true, 1, 0), (false, 2, 7), (false, 40, 1), (false, 2, 6), (false, 2, 5), (false, 2, 4), (false, 2, 3), (false, 2, 2),
        (true, 2, 0), (false, 5, 7), (false, 2, 1), (false, 2, 0), (false, 2, 7), (false, 2, 6), (false, 2, 5), (false, 2, 4),
    };

    /// <summary>
    /// Builds the Copa slot's main game and a second, free-round game beside it. The free-round
    /// game reuses the main game's sound, big-win screen and penalty object and keeps a reference
    /// back to the main game.
    /// </summary>
    static void BuildCopa2002H()
    {
        ClubServer();

        AddMachine();
        AddAdmScreen();

        Copa copa = Add<Copa>("Copa");
        Transform t = copa.transform;
        copa.GameName = "Copa";
        copa.txtID = Label(t, "txtID", "");
        // The wheel gets one stop per CopaRoleta entry, 32 in all, in table order.
        copa.Roleta = CopaRoletaCTL(t, "Roleta");
        copa.Bottles = CopaGarrafas(t, "garrafa");
        copa.txtCreditos = CopaLed(t, "txtCreditos");
        copa.txtGanho = CopaLed(t, "txtGanho");
        // The four jackpot LEDs run Grand, Major, Minor, Mini. CopaJackpot and CopaFake put their
        // pot lights in the same order.
        copa.txtJackpot = new[] { CopaLed(t, "txtGrand"), CopaLed(t, "txtMajor"), CopaLed(t, "txtMinor"), CopaLed(t, "txtMini") };
        // One LED per bet, eight in all, matching betId 0 to 7 in CopaRoleta.
        copa.txtBets = new PainelLed[8];
        for (int i = 0; i < 8; i++) copa.txtBets[i] = CopaLed(t, "txtBet" + i);
        copa.xis = new GameObject[4];
        for (int i = 0; i < 4; i++) { copa.xis[i] = Panel(t, "xis" + i); Label(copa.xis[i].transform, "lblXis" + i, "X"); }
        copa.coinval = CopaMoeda(t, "coinval");
        copa.snd = CopaSom(t);
        // The order of this array is play, auto, max bet. The free-round game's btnE holds only
        // play and auto.
        copa.btns = new[] { Button(t, "btnJoga", copa.Joga), Button(t, "btnAuto", copa.toggleAuto), Button(t, "btnMaxBet", copa.maxBet) };
        copa.bigWin = CopaBigWin(t, "bigWin");
        copa.JackpotScr = CopaJackpot(t, "JackpotScr");
        copa.CaldeiraoSCR = CopaEscolha<Halloween888Caldeirao>(t, "CaldeiraoSCR", "caldeirao");
        copa.MorangoScr = CopaEscolha<Halloween888Morango>(t, "MorangoScr", "morango");
        copa.scrMariachi = CopaEscolha<BonusGames>(t, "scrMariachi", "violao");
        // A single BigWinRoleta serves every bonus screen and the jackpot screen, so whichever one
        // shows a big win uses the same panel.
        copa.CaldeiraoSCR.bigWin = copa.MorangoScr.bigWin = copa.scrMariachi.bigWin = copa.JackpotScr.bigWin = copa.bigWin;
        copa.jackFake = CopaFake(t);
        copa.PenaltyModel = CopaPenalti(t);
        copa.help = CopaAjuda(t, "help");
        copa.pgtScreen = Panel(t, "pgtScreen");
        Label(copa.pgtScreen.transform, "lblPagamento", "PAGAMENTO");
        copa.pgtCredito = Label(copa.pgtScreen.transform, "pgtCredito", "");
        copa.pgtDinheiro = Label(copa.pgtScreen.transform, "pgtDinheiro", "");
        copa.pgtValida = Label(copa.pgtScreen.transform, "pgtValida", "");
        copa.pgtDisp = Label(copa.pgtScreen.transform, "pgtDisp", "");
        copa.pgPass = Field(copa.pgtScreen.transform, "pgPass");
        copa.pgPass.gameObject.SetActive(false);
        // This cash-out object gets a label but no Button component. The only link made here is
        // its listing in noPayButtonMode.
        GameObject cobrar = new GameObject("btnCobrar");
        cobrar.transform.SetParent(t, false);
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        copa.noPayButtonMode = new[] { cobrar };
        // The message box is made through Add like the scene's other roots, gets its text label,
        // and then starts hidden.
        copa.msgBox = Add<genericMsg>("msgBox");
        copa.msgBox.txtMsg = Label(copa.msgBox.transform, "txtMsg", "");
        copa.msgBox.gameObject.SetActive(false);
        copa.Replay = Panel(t, "Replay");
        Label(copa.Replay.transform, "lblReplay", "REPLAY");
        copa.autoPanel = Panel(t, "autoPanel");
        Label(copa.autoPanel.transform, "lblAuto", "AUTO");
        copa.demoBanner = Panel(t, "demoBanner");
        Label(copa.demoBanner.transform, "lblDemo", "DEMO");
        copa.payFast = Panel(t, "payFast");
        copa.stat = new GameObject("stat").AddComponent<Copa2002H.Statistics>();

        // The free-round game gets its own root object. Nothing here parents it under the Copa
        // object.
        RodadaGratisCopa gratis = new GameObject("RodadaGratisCopa").AddComponent<RodadaGratisCopa>();
        Transform g = gratis.transform;
        // It starts inactive. Unity runs Awake on the components added below only when something
        // activates the object.
        gratis.gameObject.SetActive(false);
        copa.bonusGratis = gratis;
        // This line and the previous one link the two games both ways: Copa holds bonusGratis and
        // the free rounds hold mainGame.
        gratis.mainGame = copa;
        gratis.Roleta = CopaRoletaCTL(g, "RoletaGratis");
        gratis.Bottles = CopaGarrafas(g, "garrafaGratis");
        gratis.txtCreditos = CopaLed(g, "txtCreditosGratis");
        gratis.txtGanho = CopaLed(g, "txtGanhoGratis");
        gratis.txtJackpot = new[] { CopaLed(g, "txtGrandGratis"), CopaLed(g, "txtMajorGratis"), CopaLed(g, "txtMinorGratis"), CopaLed(g, "txtMiniGratis") };
        gratis.txtBets = new PainelLed[8];
        for (int i = 0; i < 8; i++) gratis.txtBets[i] = CopaLed(g, "txtBetGratis" + i);
        gratis.xis = new GameObject[4];
        // The free-round X markers are bare panels, unlike the main game's, which carry an "X"
        // label.
        for (int i = 0; i < 4; i++) gratis.xis[i] = Panel(g, "xisGratis" + i);
        gratis.coinval = CopaMoeda(g, "coinvalGratis");
        // These are references to the main game's sound controller and big-win screen, not copies.
        // Both games drive the same objects.
        gratis.snd = copa.snd;
        gratis.bigWin = copa.bigWin;
        gratis.JackpotScr = CopaJackpot(g, "JackpotGratis");
        gratis.Caldeirao = CopaEscolha<Halloween888Caldeirao>(g, "CaldeiraoGratis", "caldeiraoGratis");
        // The free-round game has only the cauldron choice screen. It has no strawberry or guitar
        // screen.
        gratis.JackpotScr.bigWin = gratis.Caldeirao.bigWin = copa.bigWin;
        // The penalty object is shared with the main game in the same way as the sound and big-win
        // screen.
        gratis.PenaltyModel = copa.PenaltyModel;
        gratis.help = CopaAjuda(g, "helpGratis");
        gratis.cortina = new GameObject("cortinaGratis").AddComponent<Cortina>();
        gratis.cortina.transform.SetParent(g, false);
        gratis.dispX = new GameObject("dispX").AddComponent<DisplayX>();
        gratis.dispX.transform.SetParent(g, false);
        // The lights run from the highest multiplier down: 5X, 3X, 2X, 1X.
        gratis.dispX.luzes = new[] { Panel(gratis.dispX.transform, "luz5X"), Panel(gratis.dispX.transform, "luz3X"), Panel(gratis.dispX.transform, "luz2X"), Panel(gratis.dispX.transform, "luz1X") };
        gratis.slotMult = new GameObject("slotMult").AddComponent<SlotMult>();
        gratis.slotMult.transform.SetParent(g, false);
        // All four turn counters start at "0".
        gratis.slotMult.txt1X = Label(gratis.slotMult.transform, "txtTurns1X", "0");
        gratis.slotMult.txt2X = Label(gratis.slotMult.transform, "txtTurns2X", "0");
        gratis.slotMult.txt3X = Label(gratis.slotMult.transform, "txtTurns3X", "0");
        gratis.slotMult.txt5X = Label(gratis.slotMult.transform, "txtTurns5X", "0");
        gratis.btnE = new[] { Button(g, "btnJogaGratis", gratis.Joga), Button(g, "btnAutoGratis", gratis.toggleAuto) };
        gratis.bigPay = Panel(g, "bigPay");
        gratis.Replay = Panel(g, "ReplayGratis");
        gratis.autoPanel = Panel(g, "autoPanelGratis");
        gratis.demoBanner = Panel(g, "demoBannerGratis");
        gratis.payFast = Panel(g, "payFastGratis");
        Label(g, "lblGratis", "RODADA GRATIS");
    }

    /// <summary>
    /// Wraps a label in an LED object whose name adds "Led". For example, "txtBet3" gives an object
    /// "txtBet3Led" with a child label "txtBet3" that starts at "0".
    /// </summary>
    static PainelLed CopaLed(Transform parent, string name)
    {
        GameObject go = new GameObject(name + "Led");
        go.transform.SetParent(parent, false);
        PainelLed led = go.AddComponent<PainelLed>();
        led.txtNum = Label(go.transform, name, "0");
        return led;
    }

    /// <summary>
    /// Makes one OnOffSimbol child per CopaRoleta entry and copies that entry's bonus flag, Mult
    /// and betId into it. For example, stop 8 comes out as bonus with Mult 3 and betId 0, and stop
    /// 9 as a non-bonus stop paying bet 0 times 100. Each stop's light shows its index. The light
    /// label is named "luzRoleta" only for the wheel called "Roleta"; any other name gets
    /// "luzRoletaGratis".
    /// </summary>
    static RoletaCTL CopaRoletaCTL(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        RoletaCTL roleta = go.AddComponent<RoletaCTL>();
        for (int i = 0; i < CopaRoleta.Length; i++)
        {
            GameObject casa = new GameObject(name + "Casa" + i);
            casa.transform.SetParent(go.transform, false);
            OnOffSimbol s = casa.AddComponent<OnOffSimbol>();
            s.isBonus = CopaRoleta[i].bonus;
            s.Mult = CopaRoleta[i].mult;
            s.betId = CopaRoleta[i].bet;
            s.simbolImg = casa.AddComponent<Image>();
            s.luz = Panel(casa.transform, "luz");
            Label(s.luz.transform, name == "Roleta" ? "luzRoleta" : "luzRoletaGratis", i.ToString());
            // The position of a stop in simbolos equals its index in CopaRoleta.
            roleta.simbolos.Add(s);
        }
        return roleta;
    }

    /// <summary>
    /// Makes four bottles. BottleBonus is "garrafa" plus the index whatever prefix is passed, so
    /// the free-round bottles carry the same keys as the main game's.
    /// </summary>
    static pocao[] CopaGarrafas(Transform parent, string name)
    {
        pocao[] garrafas = new pocao[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject go = new GameObject(name + i);
            go.transform.SetParent(parent, false);
            garrafas[i] = go.AddComponent<pocao>();
            garrafas[i].BottleBonus = "garrafa" + i;
            // The number of levels comes from capacidade as it stands right after AddComponent. If
            // that value is zero, the bottle gets no level panels.
            garrafas[i].niveis = new GameObject[garrafas[i].capacidade];
            for (int n = 0; n < garrafas[i].niveis.Length; n++) garrafas[i].niveis[n] = Panel(go.transform, "nivel" + n);
        }
        return garrafas;
    }

    /// <summary>
    /// The coin label is "txtMoeda" only for the object named "coinval"; every other name gets
    /// "txtMoedaGratis". Both start showing "0,10".
    /// </summary>
    static coinVal CopaMoeda(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        coinVal moeda = go.AddComponent<coinVal>();
        moeda.txtCoin = Label(go.transform, name == "coinval" ? "txtMoeda" : "txtMoedaGratis", "0,10");
        return moeda;
    }

    /// <summary>
    /// The main sound source sits on the "snd" object. The loop source sits on a separate "sndLoop"
    /// object that is never parented. The three clips are 2, 3 and 0.5 seconds long.
    /// </summary>
    static SoundCTL CopaSom(Transform parent)
    {
        GameObject go = new GameObject("snd");
        go.transform.SetParent(parent, false);
        SoundCTL snd = go.AddComponent<SoundCTL>();
        snd.sound = go.AddComponent<AudioSource>();
        snd.loop = new GameObject("sndLoop").AddComponent<AudioSource>();
        snd.sndbigWin = new AudioClip { name = "bigWin", length = 2f };
        snd.sndbigWin2 = new AudioClip { name = "bigWin2", length = 3f };
        snd.sndPay = new AudioClip { name = "pay", length = 0.5f };
        return snd;
    }

    static BigWinRoleta CopaBigWin(Transform parent, string name)
    {
        GameObject go = Panel(parent, name);
        BigWinRoleta big = go.AddComponent<BigWinRoleta>();
        big.imgSimbolo = go.AddComponent<Image>();
        Label(go.transform, "lblBigWin", "BIG WIN");
        big.txtPremio = Label(go.transform, "txtBigWin", "");
        return big;
    }

    /// <summary>
    /// The pot lights follow the same Grand, Major, Minor, Mini order as the jackpot LEDs. The
    /// label and prize text take the screen's name, so the main and free-round jackpot screens
    /// differ, for example "txtPremioJackpotScr" and "txtPremioJackpotGratis".
    /// </summary>
    static Halloween888Jackpot CopaJackpot(Transform parent, string name)
    {
        GameObject go = Panel(parent, name);
        Halloween888Jackpot jack = go.AddComponent<Halloween888Jackpot>();
        Label(go.transform, "lbl" + name, "JACKPOT");
        jack.txtPremio = Label(go.transform, "txtPremio" + name, "");
        jack.luzPotes = new[] { Panel(go.transform, "luzGrand"), Panel(go.transform, "luzMajor"), Panel(go.transform, "luzMinor"), Panel(go.transform, "luzMini") };
        return jack;
    }

    /// <summary>
    /// Builds a choice screen for any bonus component type. It fills the fields txtPremio and itens
    /// by name through Set, because the three types share no declared base with those fields. The
    /// title is the item name in capitals, for example "caldeirao" becomes "CALDEIRAO". The items
    /// are named "caldeirao0" to "caldeirao4".
    /// </summary>
    static T CopaEscolha<T>(Transform parent, string name, string item) where T : MonoBehaviour
    {
        GameObject go = Panel(parent, name);
        T bonus = go.AddComponent<T>();
        Label(go.transform, "lbl" + name, item.ToUpperInvariant());
        Set(bonus, "txtPremio", Label(go.transform, "txtPremio" + name, ""));
        GameObject[] itens = new GameObject[5];
        // The five item objects are created first and then parented in a second loop. The children
        // end up in creation order.
        for (int i = 0; i < 5; i++) itens[i] = new GameObject(item + i);
        foreach (GameObject i in itens) i.transform.SetParent(go.transform, false);
        Set(bonus, "itens", itens);
        return bonus;
    }

    /// <summary>
    /// Has the same layout as CopaJackpot but fixed names ending in "Fake", so only one such screen
    /// can be built without repeating names.
    /// </summary>
    static FakeJackpot CopaFake(Transform parent)
    {
        GameObject go = Panel(parent, "jackFake");
        FakeJackpot fake = go.AddComponent<FakeJackpot>();
        Label(go.transform, "lblJackFake", "JACKPOT");
        fake.txtPremio = Label(go.transform, "txtPremioFake", "");
        fake.luzPotes = new[] { Panel(go.transform, "luzGrandFake"), Panel(go.transform, "luzMajorFake"), Panel(go.transform, "luzMinorFake"), Panel(go.transform, "luzMiniFake") };
        return fake;
    }

    /// <summary>
    /// Returns the GameObject rather than the BonusGol component, because PenaltyModel holds the
    /// object. The total starts at "0".
    /// </summary>
    static GameObject CopaPenalti(Transform parent)
    {
        GameObject go = Panel(parent, "PenaltyModel");
        BonusGol gol = go.AddComponent<BonusGol>();
        Label(go.transform, "lblPenalti", "PENALTI");
        gol.txtTotal = Label(go.transform, "txtTotalPenalti", "0");
        gol.txtChutes = Label(go.transform, "txtChutes", "");
        gol.txtLance = Label(go.transform, "txtLance", "");
        return go;
    }

    /// <summary>
    /// Makes three help screens with "Tela" plus the index appended to the given name. Each
    /// screen's label is named "lblAjuda", so the label name alone does not tell the pages apart.
    /// btNext is wired to the help component's nextScr.
    /// </summary>
    static HelpScr CopaAjuda(Transform parent, string name)
    {
        GameObject go = Panel(parent, name);
        HelpScr help = go.AddComponent<HelpScr>();
        help.telas = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            help.telas[i] = Panel(go.transform, name + "Tela" + i);
            Label(help.telas[i].transform, "lblAjuda", "AJUDA " + (i + 1));
        }
        help.btNext = Button(go.transform, "btNext", help.nextScr);
        return help;
    }
}
