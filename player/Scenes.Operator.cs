// The operator's scenes: Operador (the readings panel AdmScreen, the settings password
// screen Security, and the pickers and labels the games open), Parametros (ScriptParametros) and
// RaffleSettings.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The five reading groups, one row each. AddAdmScreen sizes its In, Out and Balance arrays
    /// from this length and names each row's labels from these strings, so adding a name here adds
    /// a full row: for example, "Geral" gives EntradaGeral, SaidaGeral and SaldoGeral.
    /// </summary>
    static readonly string[] OperatorReadingRows = { "Geral", "Parcial", "Virtual", "Roleta", "Total" };

    /// <summary>
    /// Builds the operator scene: the readings panel, the settings password screen, the auto-play
    /// and extra-ball pickers, and the coin and version labels.
    /// </summary>
    static void BuildOperador()
    {
        ClubServer();
        AddGlobalDatabase();
        Add<Database>("Database");

        AddAdmScreen();

        // The settings password: the frame sits over the fade, and both go when the fade goes.
        Security security = Add<Security>("Security");
        security.txtId = Label(security.transform, "txtId", "");
        security.fade = Panel(security.transform, "fade");
        security.loginFrame = new GameObject("loginFrame");
        security.loginFrame.transform.SetParent(security.fade.transform, false);
        security.titulo = Label(security.loginFrame.transform, "titulo", "");
        security.senha = Field(security.loginFrame.transform, "senha");
        // Password content type masks the typed characters in the field.
        security.senha.contentType = InputField.ContentType.Password;
        Button(security.loginFrame.transform, "btnOk", security.validarSenha);
        Button(security.loginFrame.transform, "btnCancela", security.hideLogin);
        // The error text is a child of erro_alerta, so turning that panel on or off shows or hides
        // the message with it.
        security.erro_alerta = Panel(security.loginFrame.transform, "erro_alerta");
        security.erro = Label(security.erro_alerta.transform, "erro", "");

        // The auto-play pickers, as a game opens them.
        AutoSet autoSet = Add<AutoSet>("AutoSet");
        autoSet.maxBall = 4;
        // This copy gets six quantity toggles, qnt0 to qnt5, against five in the NineBals scene,
        // with the same maxBall of 4.
        autoSet.tQnt = OperatorToggles(autoSet.transform, "qnt", 6);
        AutoSetBahiti autoBahiti = Add<AutoSetBahiti>("AutoSetBahiti");
        autoBahiti.tQnt = OperatorToggles(autoBahiti.transform, "aposta", 12);
        CfgAutoGen extras = Add<CfgAutoGen>("CfgAutoGen");
        extras.maxExtras = 5;
        // With a count of 1, OperatorToggles returns a one-element array; [0] takes that single
        // toggle.
        extras.todas = OperatorToggles(extras.transform, "todas", 1)[0];
        // Registered after the toggle exists, so every change of todas calls togleMax with the new
        // bool value.
        extras.todas.onValueChanged.AddListener(extras.togleMax);
        extras.txtQntBolasExtras = Label(extras.transform, "txtQntBolasExtras", "");

        // The coin and version labels.
        AutoCreditVal coin = Add<AutoCreditVal>("AutoCreditVal");
        coin.txtCoin = Label(coin.transform, "txtCoin", "");
        AutoVer ver = Add<AutoVer>("AutoVer");
        ver.txtVer = Label(ver.transform, "txtVer", "");
        // The label's text is Application.version, the version string set in the player settings
        // of the build.
        Label(Add<VersionDisplayer>("VersionDisplayer").transform, "txtVersao", Application.version);
        VersionResolver resolver = Add<VersionResolver>("VersionResolver");
        // Each list holds one label object, handed to Set together with the name of the list it
        // fills.
        Set(resolver, "tvmObjects", new List<GameObject> { Label(resolver.transform, "lblTvm", "TVM").gameObject });
        Set(resolver, "debugObjects", new List<GameObject> { Label(resolver.transform, "lblDebug", "DEBUG").gameObject });
    }

    static void BuildParametros()
    {
        AddGlobalDatabase();
        GameObject root = new GameObject("Parametros");
        // Setting a tag that is not defined in the project's tag list throws in Unity, so
        // "parametros" must exist there.
        root.tag = "parametros";
        Slider dif = new GameObject("slDificul").AddComponent<Slider>();
        dif.transform.SetParent(root.transform, false);
        // The difficulty slider runs from the default minimum 0 to 100 in whole steps; the
        // percentage slider below spans the same range but keeps fractions.
        dif.maxValue = 100;
        dif.wholeNumbers = true;
        Slider per = new GameObject("sldPer").AddComponent<Slider>();
        per.transform.SetParent(root.transform, false);
        per.maxValue = 100;
        Label(root.transform, "TextSigla", "");
        Label(root.transform, "TextRet", "");
        Label(root.transform, "TextPerAcu", "");
        // The kind is the outer loop, so this makes nine fields in the order TextAcum1Min,
        // TextAcum2Min, TextAcum3Min, TextAcum1Atu and so on, ending at TextAcum3Max.
        foreach (string kind in new[] { "Min", "Atu", "Max" })
            for (int n = 1; n <= 3; n++)
                Field(root.transform, "TextAcum" + n + kind);
        // Added last, so when its Awake runs during AddComponent on the active root, the sliders,
        // labels and fields are already in place under it.
        root.AddComponent<ScriptParametros>();
    }

    static void BuildRaffleSettings()
    {
        AddGlobalDatabase();
        RaffleSettings raffle = Add<RaffleSettings>("RaffleSettings");
        // Each of the 15 names yields an input field of that same name, passed to Set under that
        // name.
        foreach (string name in new[] { "maxRate", "highMaxRateOffset", "spentStepReduction", "minExtrasByRoutine", "minBalanceForAccumulated",
            "credits", "accumulatedReward", "maxPrizesRange", "minBalanceForPachinkoLetterO", "minBalanceForBingoG1", "minBalanceForBingoG2",
            "minBalanceForBingoG3", "showBallLimitLevel2", "showBallLimitLevel3", "showBallLimitLevel4" })
            Set(raffle, name, Field(raffle.transform, name));
        foreach (string name in new[] { "badMode", "mediumMode", "neutralMode", "luckMode", "moderateMode" })
        {
            // A fresh Mode each time, so the five modes share no fields; their three fields are
            // named after the mode, for example badModeGamesAmount.
            RaffleSettings.Mode mode = new RaffleSettings.Mode();
            mode.gamesAmount = Field(raffle.transform, name + "GamesAmount");
            mode.prizesProbability = Field(raffle.transform, name + "PrizesProbability");
            mode.maxRateChange = Field(raffle.transform, name + "MaxRateChange");
            Set(raffle, name, mode);
        }
        Button(raffle.transform, "btnSalvar", raffle.SaveAndPlayButton);
        Button(raffle.transform, "btnLimpar", raffle.ClearDataButton);
        Button(raffle.transform, "btnVoltar", raffle.ReturnButton);
    }

    /// <summary>The readings panel, hidden: one row a group, each with in, out and balance. Any scene with the operator's keys holds one.</summary>
    static AdmScreen AddAdmScreen()
    {
        // Labels go under uiScr, so showing or hiding that one panel shows or hides the whole
        // readings table.
        AdmScreen adm = Add<AdmScreen>("AdmScreen");
        adm.uiScr = Panel(adm.transform, "uiScr");
        Label(adm.uiScr.transform, "lblLeitura", "LEITURA");
        adm.txtID = Label(adm.uiScr.transform, "txtID", "");
        adm.txtIn = new Text[OperatorReadingRows.Length];
        adm.txtOut = new Text[OperatorReadingRows.Length];
        adm.txtBalance = new Text[OperatorReadingRows.Length];
        // The three arrays are parallel: index i of each belongs to row OperatorReadingRows[i], 15
        // labels in all for the five rows.
        for (int i = 0; i < OperatorReadingRows.Length; i++)
        {
            adm.txtIn[i] = Label(adm.uiScr.transform, "Entrada" + OperatorReadingRows[i], "");
            adm.txtOut[i] = Label(adm.uiScr.transform, "Saida" + OperatorReadingRows[i], "");
            adm.txtBalance[i] = Label(adm.uiScr.transform, "Saldo" + OperatorReadingRows[i], "");
        }
        return adm;
    }

    /// <summary>The club server (the stand-in) when no club has been found yet in this run.</summary>
    static Toggle[] OperatorToggles(Transform parent, string name, int count)
    {
        // Makes count independent toggles, named name plus index and parented to parent, so qnt
        // with 6 gives qnt0 to qnt5 at indices 0 to 5. No ToggleGroup links them, and a count of 0
        // returns an empty array.
        Toggle[] toggles = new Toggle[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = new GameObject(name + i);
            go.transform.SetParent(parent, false);
            toggles[i] = go.AddComponent<Toggle>();
        }
        return toggles;
    }
}
