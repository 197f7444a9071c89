// The scenes of the build, each from a short builder (a method Build<SceneName> in any part of this class):
// its objects, their components, the references between them and the settings a scene holds. Fields a
// builder does not set get fresh blank objects.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The update/club portal; the player points it at the server stand-in.</summary>
    public static string PortalUrl;

    /// <summary>The scenes in the build: Start first (Unity's first scene), then the others by name.</summary>
    public static readonly string[] Names = typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
        .Where(m => m.Name.StartsWith("Build") && m.Name.Length > 5 && m.GetParameters().Length == 0)
        .Select(m => m.Name.Substring(5)).OrderBy(n => n == "Start" ? "" : n, StringComparer.Ordinal).ToArray();

    public static void Build(string name)
    {
        typeof(Scenes).GetMethod("Build" + name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        foreach (GameObject go in Engine.Objects.ToArray())
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (mb.GetType().Assembly != typeof(GameObject).Assembly) FillBlanks(mb, 0);
    }

    static void BuildStart()
    {
        Add<GlobalDatabase>("GlobalDatabase");
        Add<WatchDog>("WatchDog");

        AddLockCheck();

        Launcher launcher = Add<Launcher>("Launcher");
        launcher.serverUpdate = PortalUrl;
        launcher.urlClube = PortalUrl + "getClub8.php?";
        launcher.txtTit = Label(launcher.transform, "txtTit", "");
        launcher.clubeUi = Panel(launcher.transform, "clubeUi");
        Label(launcher.clubeUi.transform, "lblClube", "CLUBE");
        launcher.txtClube = Field(launcher.clubeUi.transform, "txtClube");
        launcher.ErrMsg = Label(launcher.clubeUi.transform, "ErrMsg", "");
        launcher.btnSend = Button(launcher.clubeUi.transform, "btnSend", launcher.FindClube);
        launcher.msgUi = Panel(launcher.transform, "msgUi");
        launcher.msgUi.AddComponent<DownloadMannager>();
    }

    static void BuildBloqueado()
    {
        Add<GlobalDatabase>("GlobalDatabase");
        Add<BloqueadoScript>("BloqueadoScript");
    }

    static void BuildException()
    {
        Add<GlobalDatabase>("GlobalDatabase");
        Label(null, "msg", "Exception");
    }

    static void BuildLowMemoryLoader()
    {
        Add<LowMemoryLoader>("LowMemoryLoader");
    }

    static void BuildLogin()
    {
        Add<GlobalDatabase>("GlobalDatabase");
        LoginScript login = Add<LoginScript>("LoginScript");
        login.txtDono = Field(login.transform, "txtDono");
        login.txtMsg = Label(login.transform, "txtMsg", "");
    }

    /// <summary>
    /// A scene entered without passing through Start's club search gets the club server the search would have
    /// found: the stand-in's (the same address, kServer and rServer Launcher sets).
    /// </summary>
    static void ClubServer()
    {
        ServerConfigs server = Configs.Instance.Server;
        if (!string.IsNullOrEmpty(server.kServer)) return;
        string url = PortalUrl.Substring(0, PortalUrl.Length - "apk/".Length);
        server.address = server.kServer = server.rServer = url;
    }

    /// <summary>LockCheck with its payout screen (scrPay) and lock screen (scrLock).</summary>
    static LockCheck AddLockCheck()
    {
        LockCheck lockCheck = Add<LockCheck>("LockCheck");
        lockCheck.scrPay = Panel(lockCheck.transform, "scrPay");
        lockCheck.txtCreditos = Label(lockCheck.scrPay.transform, "txtCreditos", "");
        lockCheck.txtDinheiro = Label(lockCheck.scrPay.transform, "txtDinheiro", "");
        lockCheck.txtValida = Label(lockCheck.scrPay.transform, "txtValida", "");
        lockCheck.txtDisp = Label(lockCheck.scrPay.transform, "txtDisp", "");
        lockCheck.pgPass = Field(lockCheck.scrPay.transform, "pgPassLock");
        lockCheck.pgPass.gameObject.SetActive(false);
        lockCheck.scrLock = Panel(lockCheck.transform, "scrLock");
        Label(lockCheck.scrLock.transform, "lblLock", "MAQUINA TRAVADA");
        lockCheck.inputPass = Field(lockCheck.scrLock.transform, "inputPass");
        lockCheck.txtDisp2 = Label(lockCheck.scrLock.transform, "txtDisp2", "");
        return lockCheck;
    }

    /// <summary>GlobalDatabase with the senders that live beside it: CreditsSender, LeituraSender, LogSaver.</summary>
    static GlobalDatabase AddGlobalDatabase()
    {
        GlobalDatabase global = Add<GlobalDatabase>("GlobalDatabase");
        global.gameObject.AddComponent<CreditsSender>();
        global.gameObject.AddComponent<LeituraSender>();
        global.gameObject.AddComponent<Assets.Scripts.LogSaver>();
        return global;
    }

    /// <summary>
    /// What every game scene holds beside its game: GlobalDatabase with its senders, WatchDog, LogJogada, LockCheck
    /// and PixManager with its panel.
    /// </summary>
    static void AddMachine()
    {
        AddGlobalDatabase();
        Add<WatchDog>("WatchDog");
        Add<LogJogada>("LogJogada");
        AddLockCheck();
        PixManager pix = Add<PixManager>("PixManager");
        pix.pixUI = Panel(pix.transform, "pixUI");
        Label(pix.pixUI.transform, "lblPix", "PIX");
    }

    /// <summary>
    /// The frame of a bingo scene around its game's object: ServerGame with the cash-out button it shows or hides
    /// (the scene's first button: call Button.OnSubmit clicks it), the menu toggle (the first toggle: call
    /// Toggle.OnPointerClick) and menu button, and LottoSeq with its round number.
    /// </summary>
    static (Toggle tMenu, GameObject btnMenu, LottoSeq lotto) AddBingoFrame(Transform tela, UnityEngine.Events.UnityAction cobrar,
        UnityEngine.Events.UnityAction menu)
    {
        ServerGame server = tela.gameObject.AddComponent<ServerGame>();
        Button btnCobrar = Button(tela, "btnCobrar", cobrar);
        Label(btnCobrar.transform, "lblCobrar", "COBRAR");
        server.noPayButtonMode = new[] { btnCobrar.gameObject };
        Toggle tMenu = new GameObject("tMenu").AddComponent<Toggle>();
        tMenu.transform.SetParent(tela, false);
        tMenu.onValueChanged.AddListener(v => menu());
        Label(tMenu.transform, "lblMenu", "MENU");
        GameObject btnMenu = Button(tela, "btnMenu", menu).gameObject;
        LottoSeq lotto = Add<LottoSeq>("LottoSeq");
        lotto.txtSeq = Label(lotto.transform, "txtSeq", "");
        return (tMenu, btnMenu, lotto);
    }

    /// <summary>A game's payout screen (hidden): the credits, the money, the device, and the password field it hides.</summary>
    static (GameObject pgtScreen, Text pgtCredito, Text pgtDinheiro, Text pgtDisp, SubmitInputField pgPass) AddPayScreen(
        Transform tela)
    {
        GameObject pgtScreen = Panel(tela, "pgtScreen");
        Text pgtCredito = Label(pgtScreen.transform, "pgtCredito", "");
        Text pgtDinheiro = Label(pgtScreen.transform, "pgtDinheiro", "");
        Text pgtDisp = Label(pgtScreen.transform, "pgtDisp", "");
        SubmitInputField pgPass = Field(pgtScreen.transform, "pgPass");
        pgPass.gameObject.SetActive(false);
        return (pgtScreen, pgtCredito, pgtDinheiro, pgtDisp, pgPass);
    }

    /// <summary>The scene's camera, tagged MainCamera as Unity's Camera.main finds it.</summary>
    static Camera AddCamera()
    {
        Camera camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        return camera;
    }

    /// <summary>A serialized field the scene sets, private ones included, as Unity's loader does.</summary>
    static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public
                | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new ArgumentException("no field " + field);
    }

    static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static GameObject Panel(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        return go;
    }

    static Text Label(Transform parent, string name, string text)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        Text t = go.AddComponent<Text>();
        t.text = text;
        return t;
    }

    static SubmitInputField Field(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        SubmitInputField f = go.AddComponent<SubmitInputField>();
        f.textComponent = Label(go.transform, name + "Text", "");
        return f;
    }

    static Button Button(Transform parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        Button b = go.AddComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>Gives every serialized field the scene leaves empty a fresh blank value, as Unity's loader does.</summary>
    static void FillBlanks(object target, int depth)
    {
        for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsLiteral || Attribute.IsDefined(f, typeof(NonSerializedAttribute))) continue;
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                object v = f.GetValue(target);
                Type ft = f.FieldType;
                if (ft == typeof(string)) { if (v == null) f.SetValue(target, string.Empty); continue; }
                if (v is UnityEngine.Object o && o) continue;
                if (v != null && !(v is UnityEngine.Object)) continue;
                if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && typeof(IList).IsAssignableFrom(ft)) f.SetValue(target, Activator.CreateInstance(ft));
                else if (target is Component owner && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) && depth < 2)
                    f.SetValue(target, Blank(owner, f.Name, ft, depth));
                else if (!typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.IsClass && !ft.IsAbstract && ft.GetCustomAttribute<SerializableAttribute>() != null
                    && ft.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(ft))
                    f.SetValue(target, Activator.CreateInstance(ft));
            }
        }
    }

    static object Blank(Component owner, string name, Type type, int depth)
    {
        if (type.IsAbstract) return null;
        GameObject go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        if (type == typeof(GameObject)) { go.SetActive(false); return go; }
        if (type == typeof(Transform)) return go.transform;
        if (type == typeof(RectTransform)) return go.AddComponent<RectTransform>();
        Component c = go.AddComponent(type);
        if (type.Assembly != typeof(GameObject).Assembly) FillBlanks(c, depth + 1);
        return c;
    }
}
