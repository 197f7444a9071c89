/*
 * Builds its own full-screen lock overlay in code, then polls the server for this machine's status
 * in a coroutine. A reply whose first '#'-separated field is "ON" starts SystemBlocker and loads a
 * scene. Any other reply shows the blocked message and the Configuração button, and no response
 * shows the reconnect message. The button opens a password panel and sets _hold, which holds the
 * scene in place while the panel is open. A matching password wipes PlayerPrefs except a few keys,
 * resets GlobalDatabase, reports zeroed counters, then quits, or reloads scene 0 in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using BestHTTP;

/// <summary>
/// Monitor periódico do status da máquina no servidor (GET verificar_status.php). Enquanto a resposta não for
/// "ON", mostra a tela de bloqueio e o botão Configuração; a senha de configuração salva localmente permite
/// zerar e reinstalar. Sem internet, mostra o aviso de reconexão até a rede voltar.
/// </summary>
public class BloqueadoScript : MonoBehaviour
{
    /// <summary>
    /// Delay in seconds before the next poll; the first wait uses the Inspector value, after which
    /// the cycle at the end of the loop takes over.
    /// </summary>
    public int seconds = 5;

    Text          txt;            // mensagem de bloqueio (muda se sem internet)
    /// <summary>
    /// True while the password panel is open; an ON reply then does not leave the scene, and a
    /// blocked reply does not bring the button back.
    /// </summary>
    bool          _hold;
    /// <summary>
    /// References created by CriarUiBloqueado; every use is null-checked, so a missing object only
    /// skips that UI update.
    /// </summary>
    GameObject     painelConfig;
    InputField     campoSenha;
    Text           avisoSenha;
    GameObject     btnConfigGO;

    void Start()
    {
        // The UI is built before the coroutine starts, so the first reply already has txt and
        // btnConfigGO to write to.
        CriarUiBloqueado();
        StartCoroutine(EnqueteBloqueio());
    }

    /// <summary>Consulta o servidor: o status só vale pela resposta; sem resposta, mostra o aviso de falta de
    /// internet e esconde o botão de configuração.</summary>
    IEnumerator EnqueteBloqueio()
    {
        // Username is read once for the whole coroutine, while DeviceID is reread on each pass, so
        // a changed ID reaches the next request.
        string dono = GlobalDatabase.Instance.Username;

        while (true)
        {
            string maqId = GlobalDatabase.Instance.DeviceID;
            string dono_url = dono;
            string url = Configs.Instance.Server.Address + "verificar_status.php?idprod=" + maqId + "&dono=" + dono_url;

            HTTPRequest request = new HTTPRequest(new System.Uri(url));
            // Waits until the request finishes; a null Response is treated as no connection.
            yield return request.Send();

            if (request.Response != null)
            {
                string resposta = request.Response.DataAsText.Trim();
                // Split always returns at least one element, so linhas[0] exists: "ON#x" gives
                // "ON", and an empty reply gives "" and falls to the blocked branch.
                string[] linhas = resposta.Split('#');

                if (linhas[0] == "ON")
                {
                    // With the panel open an ON reply is ignored and polling goes on; after
                    // Cancelar the next ON poll leaves the scene.
                    if (!_hold)
                    {
                        SystemBlocker.Start();

                        // Either prize key above zero sends the app to scene 0; otherwise
                        // SceneUtils picks the main scene.
                        bool hasPremium = PlayerPrefs.GetInt("premio",0)>0 || PlayerPrefs.GetInt("hallo-premio",0)>0;
                        if(hasPremium){
                           SceneManager.LoadScene(0);
                        }
                        else{
                           SceneUtils.LoadMainScene();
                        }
                        // Ends the loop so no further status request is sent.
                        yield break;
                    }
                }
                else
                {
                    if (txt != null) txt.text = "EQUIPAMENTO BLOQUEADO\n\nProcure o administrador.";
                    // Skipped while the panel is open, since AbrirPainelConfig has already hidden
                    // the button.
                    if (!_hold && btnConfigGO != null) btnConfigGO.SetActive(true);
                }
            }
            else
            {
                if (txt != null) txt.text = "SEM INTERNET\n\nReconectando...";
                if (btnConfigGO != null) btnConfigGO.SetActive(false); // sem internet, não dá pra zerar nem liberar
            }

            yield return new WaitForSeconds(seconds);
            seconds += 3; // começa em 5s; após cada espera, +3s até 15s
            // Worked cycle from 5: waits of 5, 8, 11 and 14 seconds, then 14+3=17 reaches 15 and
            // resets to 5.
            if (seconds >= 15) seconds = 5;
        }
    }

    // ---------- senha: zerar e reinstalar ----------
    void AbrirPainelConfig()
    {
        // Clears the previous warning and typed text so each opening starts blank.
        _hold = true;
        if (avisoSenha != null) avisoSenha.text = string.Empty;
        if (campoSenha != null) campoSenha.text = string.Empty;
        if (painelConfig != null) painelConfig.SetActive(true);
        if (btnConfigGO != null) btnConfigGO.SetActive(false);
    }

    void FecharPainelConfig()
    {
        // Shows the button again even if the last poll had no internet; the next failed poll hides
        // it again.
        _hold = false;
        if (painelConfig != null) painelConfig.SetActive(false);
        if (btnConfigGO != null) btnConfigGO.SetActive(true);
    }

    void TentarZerarReinstalar()
    {
        // Exact, case-sensitive string comparison against the locally saved configuration
        // password.
        string correta = PlayerPrefs.GetString("ConfigurationPassword", "aaa"); // mesma senha do painel de configuração normal
        if (campoSenha != null && campoSenha.text == correta)
        {
            ZerarReinstalar();
            return;
        }

        // A wrong entry shows the warning and empties the field so the next attempt starts clean.
        if (avisoSenha != null) avisoSenha.text = "Senha incorreta.";
        if (campoSenha != null) campoSenha.text = string.Empty;
    }

    void ZerarReinstalar()
    {
        // Read before the wipe and handed to the coroutine that reports the zeroed counters.
        string maqId = GlobalDatabase.Instance.DeviceID;

        // These six keys are read before DeleteAll and written back afterwards, using these
        // defaults when a key was absent; SendZeros is then set to 1.
        int lastVersion   = PlayerPrefs.GetInt("lastversion", 0);
        int iMode         = PlayerPrefs.GetInt("iMode", 1);
        int newKiosky     = PlayerPrefs.GetInt("NewKiosky", 1);
        int lowMemRestart = PlayerPrefs.GetInt("LowMemRestart", 0);
        int menu2         = PlayerPrefs.GetInt("Menu2", 0);
        int lotto         = PlayerPrefs.GetInt("Lotto", 1);

        int guardadoInt;
        string guardadoStr;
        // Called before DeleteAll, and its two outputs go to AposReset after the save, so whatever
        // it keeps survives the wipe.
        GlobalDatabase.Instance.PrepararReset(out guardadoInt, out guardadoStr);

        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("lastversion", lastVersion);
        PlayerPrefs.SetInt("iMode", iMode);
        PlayerPrefs.SetInt("NewKiosky", newKiosky);
        PlayerPrefs.SetInt("LowMemRestart", lowMemRestart);
        PlayerPrefs.SetInt("Menu2", menu2);
        PlayerPrefs.SetInt("Lotto", lotto);
        PlayerPrefs.SetInt("SendZeros", 1);
        PlayerPrefs.Save();

        GlobalDatabase.Instance.AposReset(guardadoInt, guardadoStr);
        // Clears the virtual data of the "roulette" and "hallo" databases.
        GlobalDatabase.Instance.ClearVirtual(new Database("roulette"));
        GlobalDatabase.Instance.ClearVirtual(new Database("hallo"));

        if (avisoSenha != null) avisoSenha.text = "Zerando e reinstalando...";

        // The polling coroutine keeps running, but _hold stays true, so an ON reply will not
        // switch scenes during the reset.
        StartCoroutine(EnviarZerosEFechar(maqId));
    }

    IEnumerator EnviarZerosEFechar(string maqId)
    {
        // sendleiturarealtime.php (GET) com todos os contadores zerados
        string requestStr = Configs.Instance.Server.Address + "sendleiturarealtime.php?idprod=" + maqId
                          + "&entrada=0&saida=0&entrada_virtual=0&saida_virtual=0";
        HTTPRequest request = new HTTPRequest(new System.Uri(requestStr));
        // The response is not inspected; the flow continues whether or not the server answered.
        yield return request.Send(); // espera a resposta

        if (txt != null) txt.text = "REINSTALANDO...\n\nFeche e abra o aplicativo.";
        // Leaves the reinstall message on screen briefly before closing.
        yield return new WaitForSeconds(1.5f);

        // In the editor Application.Quit has no effect, so scene 0 is reloaded instead.
        if (Application.isEditor)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }
        else
        {
            Application.Quit();
        }
    }

    // ---------- UI ----------
    void CriarUiBloqueado()
    {
        // Button clicks and password typing need an EventSystem in the scene.
        GarantirEventSystem();

        GameObject canvasGO = new GameObject("BloqueadoUI");
        Canvas canvas = canvasGO.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // Draws above any overlay canvas with a lower sorting order.
        canvas.sortingOrder = 1000;
        CanvasScaler scaler = canvasGO.AddComponent<CanvasScaler>();
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        // All sizes are in 1920x1080 reference units and scale with the actual screen.
        scaler.referenceResolution = new Vector2(1920f, 1080f);
        canvasGO.AddComponent<GraphicRaycaster>();

        Font arial = Resources.GetBuiltinResource<Font>("Arial.ttf");
        // Falls back to the OS Arial at size 44 if the built-in font is not found.
        if (arial == null) arial = Font.CreateDynamicFontFromOSFont("Arial", 44);

        // Fundo escuro cobrindo a tela inteira
        GameObject bgGO = new GameObject("bg");
        bgGO.transform.SetParent(canvasGO.transform, false);
        Image bg = bgGO.AddComponent<Image>();
        bg.color = new Color(0.06f, 0.07f, 0.1f, 1f);
        FullStretch(bg.rectTransform);

        GameObject txtGO = new GameObject("txt");
        txtGO.transform.SetParent(canvasGO.transform, false);
        txt = txtGO.AddComponent<Text>();
        txt.font = arial; txt.alignment = TextAnchor.MiddleCenter; txt.color = Color.white;
        txt.fontStyle = FontStyle.Bold; txt.fontSize = 44;
        // Starts with the no-internet text until the first reply replaces it.
        txt.text = "SEM INTERNET\n\nReconectando...";
        // Anchors are fractions of the canvas: 10%–90% of the width and 35%–72% of the height.
        Place(txt.rectTransform, 0.1f, 0.35f, 0.9f, 0.72f);

        Button btnConfig = CriarBotao(canvasGO.transform, arial, "Configuração", 0.38f, 0.04f, 0.62f, 0.14f,
            new Color(0.2f, 0.35f, 0.55f, 1f), 40);
        btnConfig.onClick.AddListener(AbrirPainelConfig);
        btnConfigGO = btnConfig.gameObject;
        // Stays hidden until a blocked reply arrives.
        btnConfigGO.SetActive(false); // só aparece junto do aviso de bloqueio

        // --- Painel de senha de configuração ---
        painelConfig = new GameObject("painelConfig");
        painelConfig.transform.SetParent(canvasGO.transform, false);
        Image pBg = painelConfig.AddComponent<Image>();
        pBg.color = new Color(0.09f, 0.3f, 0.16f, 1f);
        // Children of the panel are positioned as fractions of this panel's rect, not of the
        // screen.
        Place(pBg.rectTransform, 0.18f, 0.26f, 0.82f, 0.76f);

        GameObject tituloGO = new GameObject("titulo");
        tituloGO.transform.SetParent(painelConfig.transform, false);
        Text titulo = tituloGO.AddComponent<Text>();
        titulo.font = arial; titulo.alignment = TextAnchor.MiddleCenter; titulo.color = Color.white;
        titulo.fontStyle = FontStyle.Bold; titulo.fontSize = 36;
        titulo.text = "Configuração\nDigite a senha para zerar e reinstalar";
        Place(titulo.rectTransform, 0.05f, 0.72f, 0.95f, 0.96f);

        campoSenha = CriarCampoSenha(painelConfig.transform, arial, 0.12f, 0.5f, 0.88f, 0.66f);

        GameObject avisoGO = new GameObject("aviso");
        avisoGO.transform.SetParent(painelConfig.transform, false);
        avisoSenha = avisoGO.AddComponent<Text>();
        avisoSenha.font = arial; avisoSenha.alignment = TextAnchor.MiddleCenter;
        avisoSenha.color = new Color(1f, 0.85f, 0.4f);
        avisoSenha.fontStyle = FontStyle.Bold; avisoSenha.fontSize = 34; avisoSenha.text = string.Empty;
        Place(avisoSenha.rectTransform, 0.05f, 0.34f, 0.95f, 0.49f);

        Button btnChange = CriarBotao(painelConfig.transform, arial, "Zerar e Reinstalar", 0.1f, 0.1f, 0.54f, 0.3f,
            new Color(0.7f, 0.2f, 0.2f, 1f), 40);
        btnChange.onClick.AddListener(TentarZerarReinstalar);

        CriarBotao(painelConfig.transform, arial, "Cancelar", 0.58f, 0.1f, 0.9f, 0.3f,
            new Color(0.3f, 0.3f, 0.3f, 1f), 40).onClick.AddListener(FecharPainelConfig);

        // Hidden until AbrirPainelConfig shows it.
        painelConfig.SetActive(false);
    }

    void GarantirEventSystem()
    {
        // Creates one only when none exists, so an existing EventSystem is reused.
        if (FindObjectOfType<EventSystem>() == null)
        {
            GameObject es = new GameObject("EventSystem");
            es.AddComponent<EventSystem>();
            es.AddComponent<StandaloneInputModule>();
        }
    }

    /// <summary>
    /// Same as Place with (0, 0, 1, 1): fills the parent exactly.
    /// </summary>
    static void FullStretch(RectTransform r)
    {
        r.anchorMin = Vector2.zero; r.anchorMax = Vector2.one;
        r.offsetMin = Vector2.zero; r.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// Anchors mark fractions of the parent and the zeroed offsets make the rect match them
    /// exactly, e.g. (0.38, 0.04, 0.62, 0.14) is 24% wide and 10% tall.
    /// </summary>
    static void Place(RectTransform r, float xMin, float yMin, float xMax, float yMax)
    {
        r.anchorMin = new Vector2(xMin, yMin); r.anchorMax = new Vector2(xMax, yMax);
        r.offsetMin = Vector2.zero; r.offsetMax = Vector2.zero;
    }

    Button CriarBotao(Transform parent, Font font, string label,
                      float xMin, float yMin, float xMax, float yMax, Color corFundo, int fontSize)
    {
        GameObject go = new GameObject("btn_" + label);
        go.transform.SetParent(parent, false);
        Image img = go.AddComponent<Image>(); img.color = corFundo;
        Place(img.rectTransform, xMin, yMin, xMax, yMax);

        Button btn = go.AddComponent<Button>();
        // The background image is the graphic the button tints on hover and press.
        btn.targetGraphic = img;

        GameObject txtGO = new GameObject("txt");
        txtGO.transform.SetParent(go.transform, false);
        Text txt = txtGO.AddComponent<Text>();
        txt.font = font; txt.text = label; txt.alignment = TextAnchor.MiddleCenter; txt.color = Color.white;
        // Overflow modes let long labels such as "Zerar e Reinstalar" extend past the rect instead
        // of wrapping or being cut.
        txt.fontSize = fontSize; txt.fontStyle = FontStyle.Bold; txt.horizontalOverflow = HorizontalWrapMode.Overflow; txt.verticalOverflow = VerticalWrapMode.Overflow;
        FullStretch(txt.rectTransform);

        return btn;
    }

    InputField CriarCampoSenha(Transform parent, Font font, float xMin, float yMin, float xMax, float yMax)
    {
        GameObject go = new GameObject("campoSenha");
        go.transform.SetParent(parent, false);
        Image bg = go.AddComponent<Image>(); bg.color = Color.white;
        Place(bg.rectTransform, xMin, yMin, xMax, yMax);

        GameObject txtGO = new GameObject("Text");
        txtGO.transform.SetParent(go.transform, false);
        Text txt = txtGO.AddComponent<Text>();
        txt.font = font; txt.color = Color.black; txt.fontSize = 38; txt.alignment = TextAnchor.MiddleCenter; txt.supportRichText = false;
        RectTransform txtR = txt.rectTransform;
        // Insets the typed text 10 units from the sides and 4 from the top and bottom.
        txtR.anchorMin = Vector2.zero; txtR.anchorMax = Vector2.one; txtR.offsetMin = new Vector2(10, 4); txtR.offsetMax = new Vector2(-10, -4);

        GameObject phGO = new GameObject("Placeholder");
        phGO.transform.SetParent(go.transform, false);
        Text ph = phGO.AddComponent<Text>();
        ph.font = font; ph.color = new Color(0.55f, 0.55f, 0.55f); ph.fontSize = 32; ph.fontStyle = FontStyle.Italic; ph.alignment = TextAnchor.MiddleCenter;
        ph.text = "senha";
        RectTransform phR = ph.rectTransform;
        phR.anchorMin = Vector2.zero; phR.anchorMax = Vector2.one; phR.offsetMin = new Vector2(10, 4); phR.offsetMax = new Vector2(-10, -4);

        // Added after both text children exist, then wired: textComponent shows the typed text and
        // the placeholder shows while the field is empty.
        InputField field = go.AddComponent<InputField>();
        field.textComponent = txt; field.placeholder = ph;
        return field;
    }
}
