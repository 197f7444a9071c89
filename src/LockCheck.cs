/*
 * Locks the machine behind either an assistance password screen or a payment (cash-out) screen,
 * based on meter readings, current credit and limits set by the server. Awake creates the shared
 * Database and loads the stored payout ceiling. Start hooks checkLock to reading updates, and
 * checkLock then reschedules itself every 5 seconds. While the payment screen is up in the Main or
 * Kiosky scene, monitor_pagamento polls the server every 5 seconds to refresh the limits and the
 * release code, and settles through Paga when the server reports credits or the -7 code. Paga and
 * pagamentoManual both cash out, clear the screen state and raise onPay.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Globalization;
using Leguar.TotalJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LockCheck : MonoBehaviour
{
    [Serializable]
    public delegate void OnPay();

    public SubmitInputField pgPass;

    public GameObject scrPay;

    public Text txtCreditos;

    public Text txtDinheiro;

    public Text txtValida;

    public Text txtDisp;

    public Text txtDisp2;

    public SubmitInputField inputPass;

    /// <summary>
    /// Lock threshold compared against meter balances in checkLock. It is kept at zero or below,
    /// because both checkLock and the server poll negate positive values. Awake starts it at
    /// -500000.
    /// </summary>
    public int valor;

    private int _maxCredit;

    /// <summary>
    /// While true, checkLock skips all lock tests. A correct password sets it; reading updates and
    /// payouts clear it.
    /// </summary>
    private bool isOk;

    public GameObject scrLock;

    private string pass;

    public static LockCheck instance;

    public string uPass;

    public bool waitBonus;

    private CultureInfo culture;

    private Database dbase;

    private double acum1;

    private double acum2;

    private double acum3;

    private double acum4;

    private double acupor;

    private string dispositivo;

    private int lastversion;

    /// <summary>
    /// Seconds since the last JSON reply, growing by 5 each poll; at 300 or more a failed request
    /// loads the Bloqueado scene.
    /// </summary>
    private int lastLoop;

    /// <summary>
    /// Grows by 6 per poll while credit is zero or below and is reset by any credit reply other
    /// than SC; above 303 the main scene is reloaded.
    /// </summary>
    private int minuteHasBled;

    private int credito;

    private int pgClick;

    /// <summary>
    /// True while the payment screen is shown; it blocks showPgt from re-entering and keeps
    /// monitor_pagamento looping.
    /// </summary>
    public bool sPgt;

    /// <summary>
    /// Handle of the running poll coroutine; null means none is running, so checkLock starts at
    /// most one.
    /// </summary>
    private Coroutine s_monitor;

    /// <summary>
    /// The setter persists to PlayerPrefs only when the value actually changes, so repeated server
    /// replies with the same ceiling cause no writes.
    /// </summary>
    public int maxCredit
    {
        get
        {
            return _maxCredit;
        }
        set
        {
            if (_maxCredit != value)
            {
                _maxCredit = value;
                PlayerPrefs.SetInt("maxCredMax", value);
                PlayerPrefs.Save();
            }
        }
    }

    public event OnPay onPay;

    /// <summary>
    /// Counts taps; the third tap reveals a cleared manual-payment field and restarts the count, so
    /// taps 1 and 2 do nothing visible.
    /// </summary>
    public void showPass()
    {
        pgClick++;
        if (pgClick > 2)
        {
            pgPass.text = string.Empty;
            pgPass.gameObject.SetActive(value: true);
            pgClick = 0;
        }
    }

    /// <summary>
    /// Works only while the payment screen is shown and the typed text equals the stored pgtPass
    /// preference. The credit is recorded as lastPay before CashOut runs.
    /// </summary>
    public void pagamentoManual()
    {
        if (!sPgt || !(pgPass.text == PlayerPrefs.GetString("pgtPass", "1234")))
        {
            return;
        }
        GlobalDatabase.MarcaOrigemSaida("senha");
        pgPass.text = string.Empty;
        pgPass.gameObject.SetActive(value: false);
        pgClick = 0;
        PlayerPrefs.SetInt("lastPay", credito);
        PlayerPrefs.Save();
        dbase.CashOut();
        sPgt = false;
        scrPay.SetActive(value: false);
        instance.isOk = false;
        if (this.onPay != null)
        {
            this.onPay();
        }
    }

    public void updateCurrentCredit(int a)
    {
    }

    /// <summary>
    /// A second instance returns at once and leaves the existing singleton and its database
    /// untouched.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            return;
        }
        instance = this;
        dbase = new Database("hallo");
        if (ServerCreditManager.Instance == null)
        {
            GameObject gameObject = new GameObject("ServerCreditManager");
            gameObject.AddComponent<ServerCreditManager>();
        }
        dbase.GetCredito();
        instance.uPass = PlayerPrefs.GetString("ConfigurationPassword", "aaa");
        instance._maxCredit = PlayerPrefs.GetInt("maxCredMax", 1000);
        instance.valor = -500000;
    }

    /// <summary>
    /// Removing each handler before adding it keeps a single subscription even if Start runs again
    /// for the same instance.
    /// </summary>
    private void Start()
    {
        if (!(instance != this))
        {
            GlobalDatabase.Instance.OnLeituraUpdate -= checkLock;
            GlobalDatabase.Instance.OnLeituraUpdate += checkLock;
            pass = PlayerPrefs.GetString("ConfigurationPassword", "aaa");
            GetDbValues();
            lastversion = PlayerPrefs.GetInt("lastversion", 0);
            GlobalDatabase.Instance.OnLeituraUpdate -= Instance_OnLeituraUpdate;
            GlobalDatabase.Instance.OnLeituraUpdate += Instance_OnLeituraUpdate;
        }
    }

    /// <summary>
    /// CancelInvoke drops the pending self-scheduled checkLock call so it cannot fire after
    /// destruction.
    /// </summary>
    private void OnDestroy()
    {
        CancelInvoke();
        if (GlobalDatabase.Instance != null)
        {
            GlobalDatabase.Instance.OnLeituraUpdate -= Instance_OnLeituraUpdate;
            GlobalDatabase.Instance.OnLeituraUpdate -= checkLock;
        }
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Instance_OnLeituraUpdate()
    {
        isOk = false;
    }

    /// <summary>
    /// Builds the realtime reading URL from the given meters and the device ID, waits for the
    /// request, and logs the URL when no response arrives.
    /// </summary>
    public IEnumerator SendProcess(int entrada, int saida, int evirtual, int svirtual, string server)
    {
        print($"entrada: {GlobalDatabase.Instance.Entrada} ev: {GlobalDatabase.Instance.EntradaVirtual}");
        string url = server + "sendleiturarealtime.php?idprod=" + GlobalDatabase.Instance.DeviceID + "&entrada=" + entrada + "&saida=" + saida + "&entrada_virtual=" + evirtual + "&saida_virtual=" + svirtual;
        Debug.Log(new Uri(url));
        BestHTTP.HTTPRequest www = new BestHTTP.HTTPRequest(new Uri(url));
        yield return www.Send();
        if (www.Response != null)
        {
            string dados = www.Response.DataAsText.Trim();
            string[] text = dados.Split('#');
        }
        else
        {
            Debug.Log("WWW Error: " + url);
        }
    }

    /// <summary>
    /// Recreates the database if it is missing, then reloads credit, the four accumulators and
    /// acupor.
    /// </summary>
    public void GetDbValues()
    {
        if (dbase == null)
        {
            dbase = new Database("hallo");
        }
        dbase.GetAdmin();
        credito = dbase.GetCredito();
        acum1 = dbase.GetAcumulado(0);
        acum2 = dbase.GetAcumulado(1);
        acum3 = dbase.GetAcumulado(2);
        acum4 = dbase.GetAcumulado(3);
        acupor = dbase.acupor;
    }

    public void startMonitor2()
    {
        checkLock();
    }

    private void OnEnable()
    {
    }

    /// <summary>
    /// On a matching code the lock screen closes and isOk suspends further checks; if credit is
    /// still above the ceiling, the payment screen follows immediately.
    /// </summary>
    public void onEnterPass()
    {
        if (inputPass.text.Length == uPass.Length && inputPass.text == uPass)
        {
            inputPass.text = string.Empty;
            isOk = true;
            scrLock.SetActive(value: false);
            if (credito > maxCredit)
            {
                showPgt();
            }
        }
    }

    public void checkLock()
    {
        // Unity compares destroyed objects equal to null, so a call that arrives after destruction
        // through the event or Invoke stops here.
        if (this == null)
        {
            return;
        }
        if (!isOk)
        {
            if (valor > 0)
            {
                valor -= valor * 2;
            }
            // Both balances use credito from before GetDbValues refreshes it below. Example:
            // entrada 1000, saida 1200, valor -150 gives num = -200, which is at or below -150, so
            // reason 1 applies.
            int entrada = GlobalDatabase.Instance.Entrada;
            int saida = GlobalDatabase.Instance.Saida;
            int num = entrada - saida;
            int num2 = entrada - (saida + credito);
            GetDbValues();
            dispositivo = GlobalDatabase.Instance.DeviceID;
            refreshIDs();
            if (num <= valor)
            {
                print("Bloqueado motivo 1 " + num + " " + valor);
                // With no recorded output (saida of zero or below), the payment screen is shown;
                // otherwise the assistance lock screen is shown.
                if (saida <= 0)
                {
                    print("Acionada tela de pagamento automatica");
                    showPgt();
                }
                else
                {
                    print("Acionada tela de assistencia");
                    scrLock.SetActive(value: true);
                }
            }
            else if (num2 <= valor)
            {
                print("Bloqueado motivo 2 " + num2 + " " + valor);
                if (saida <= 0)
                {
                    print("Acionada tela de pagamento automatica");
                    showPgt();
                }
                else
                {
                    print("Acionada tela de assistencia");
                    scrLock.SetActive(value: true);
                }
            }
            else if (credito > maxCredit)
            {
                print("Acionada tela de pagamento automatica, limite de creditos ultrapassado. limite atual: " + maxCredit + " creditos: " + credito);
                showPgt();
            }
            else if ((sPgt && credito <= maxCredit) || (sPgt && credito <= 0))
            {
                sPgt = false;
                scrPay.SetActive(value: false);
            }
            // Polling runs only in the Main or Kiosky scenes and is never started twice.
            if (((sPgt && SceneManager.GetActiveScene().name == "Main") || (sPgt && SceneManager.GetActiveScene().name == "Kiosky")) && s_monitor == null)
            {
                s_monitor = StartCoroutine(monitor_pagamento());
            }
        }
        // Rescheduling happens even when isOk is set, so the cycle never stops. Cancelling first
        // leaves only one pending call, because checkLock is also triggered by events.
        CancelInvoke("checkLock");
        Invoke("checkLock", 5f);
    }

    /// <summary>
    /// Does nothing while already shown or while waitBonus is set. The validation label shows Unix
    /// seconds. Scenes other than menus and RoletaB are left for the game menu.
    /// </summary>
    public void showPgt()
    {
        if (!sPgt && !waitBonus)
        {
            sPgt = true;
            DateTime now = DateTime.Now;
            string text = now.ToString("d", culture);
            text = text + " - " + now.ToString("t", culture);
            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            double totalSeconds = (DateTime.UtcNow - dateTime).TotalSeconds;
            txtCreditos.text = Idioma.Get("Credits") + ": " + credito;
            txtDinheiro.text = dinheiro();
            txtValida.text = Idioma.Get("Validation") + ": " + totalSeconds;
            refreshIDs();
            scrPay.SetActive(value: true);
            if (!SceneUtils.IsMenuScene(SceneManager.GetActiveScene().name) && SceneManager.GetActiveScene().name != "RoletaB")
            {
                SceneUtils.LoadGameMenu(false);
            }
        }
    }

    /// <summary>
    /// Refreshes the same labels as showPgt, re-reading the database first, but only while the
    /// payment screen is up.
    /// </summary>
    public void updatePGS()
    {
        if (sPgt)
        {
            GetDbValues();
            DateTime now = DateTime.Now;
            string text = now.ToString("d", culture);
            text = text + " - " + now.ToString("t", culture);
            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            double totalSeconds = (DateTime.UtcNow - dateTime).TotalSeconds;
            txtCreditos.text = Idioma.Get("Credits") + ": " + credito;
            txtDinheiro.text = dinheiro();
            txtValida.text = Idioma.Get("Validation") + ": " + totalSeconds;
            refreshIDs();
        }
    }

    /// <summary>
    /// Caches the device ID and writes it to whichever device labels are assigned.
    /// </summary>
    private void refreshIDs()
    {
        if (string.IsNullOrEmpty(dispositivo))
        {
            dispositivo = GlobalDatabase.Instance.DeviceID;
        }
        string text = Idioma.Get("Device") + ": " + dispositivo;
        if (txtDisp != null)
        {
            txtDisp.text = text;
        }
        if (txtDisp2 != null)
        {
            txtDisp2.text = text;
        }
    }

    private IEnumerator monitor_pagamento()
    {
        while (sPgt)
        {
            // Accumulators use InvariantCulture so decimals always use a dot; acum6 is divided by
            // 100, so 12345 is sent as 123.45.
            string url = Configs.Instance.Server.Address + "verificar_realtime_novo.php?idprod=" + dispositivo + "&acum1=" + acum1.ToString(CultureInfo.InvariantCulture) + "&acum2=" + acum2.ToString(CultureInfo.InvariantCulture) + "&acum3=" + acum3.ToString(CultureInfo.InvariantCulture) + "&acum4=" + acum4.ToString(CultureInfo.InvariantCulture) + "&acum6=" + (dbase.GetAcumulado(5) / 100.0).ToString(CultureInfo.InvariantCulture) + "&dispversion=" + lastversion + "&platform=" + SystemInfo.operatingSystem + "&version=" + Application.version;
            BestHTTP.HTTPRequest www = new BestHTTP.HTTPRequest(new Uri(url));
            yield return www.Send();
            if (www.Response == null)
            {
                // Since lastLoop grows by 5 per poll, 60 failed polls in a row without a JSON
                // reply reach this threshold.
                if (lastLoop >= 300)
                {
                    SceneManager.LoadScene("Bloqueado");
                }
                Debug.Log("WWW Error: " + url);
            }
            else if (!www.Response.DataAsText.Trim().StartsWith("{"))
            {
                Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + www.Response.DataAsText.Trim() + "\nde: " + url);
            }
            else
            {
                JSON data = JSON.ParseString(www.Response.DataAsText.Trim());
                // A valid JSON reply resets the offline counter.
                lastLoop = 0;
                int limite = data.GetInt("limiteNegativo");
                // Positive server limits are negated, so 200 becomes -200.
                if (limite > 0)
                {
                    limite -= limite * 2;
                }
                instance.valor = limite;
                int pagamentoAutomatico = data.GetInt("pagamentoAutomatico");
                // A changed ceiling triggers an immediate recheck instead of waiting for the next
                // scheduled one.
                if (pagamentoAutomatico != instance.maxCredit)
                {
                    instance.maxCredit = pagamentoAutomatico;
                    instance.checkLock();
                }
                instance.uPass = data.GetString("codigoLiberacao");
                Configs.AplicarPermissaoCobrar(data);
                Debug.LogError("servidor: " + data.GetString("servidor"));
                // OFF locks the machine; otherwise the destrava values are updated only when the
                // stored value is not -1.
                if (data.GetString("servidor") == "OFF")
                {
                    SceneManager.LoadScene("Bloqueado");
                    Debug.LogError("off");
                }
                else if (dbase.GetDestrava() != -1)
                {
                    dbase.SetDestrava(int.Parse(data.GetString("destrava")));
                    if (dbase.GetDestrava2() != -1)
                    {
                        dbase.SetDestrava2(Database.SafeInt(data.GetString("destrava2")));
                    }
                }
                if (int.Parse(data.GetString("zerarLeituraVirtual")) == 1 && this.credito < 1)
                {
                    GlobalDatabase.Instance.ClearVirtual(dbase);
                    if (int.Parse(data.GetString("zerarLeituraVirtual")) == 1 && this.credito < 1)
                    {
                        dbase.ClearVirtual();
                        SceneUtils.LoadGameMenu(false);
                        Debug.Log("Limpou Virtual");
                    }
                    Debug.Log("Limpou Virtual");
                }
                if (AdmScreen.Instance != null)
                {
                    AdmScreen.Instance.SyncServidor(data.GetString("enviar_leitura"));
                }
                // A value of 1 is forwarded to ServerCreditManager as a server block.
                if (data.ContainsKey("credito_bloqueado"))
                {
                    string bloqueado = data.GetString("credito_bloqueado");
                    if (bloqueado == "1" && ServerCreditManager.Instance != null)
                    {
                        ServerCreditManager.Instance.OnServerBlocked("Tablet bloqueado pelo servidor (fraude detectada).");
                    }
                }
                // Any value other than SC is parsed as an integer count of credits.
                if (!(data.GetString("creditos") == "SC"))
                {
                    minuteHasBled = 0;
                    int creditos = int.Parse(data.GetString("creditos"));
                    if (creditos > 0)
                    {
                        // When the payment screen is up, positive credits settle the payout and
                        // end this coroutine through Paga.
                        if (sPgt)
                        {
                            Paga();
                            yield break;
                        }
                        CancelInvoke("linhaDemo");
                        // Server units are scaled by 100, so 5 becomes 500 credits.
                        creditos *= 100;
                        credito += creditos;
                        PlayerPrefs.SetInt("lastReceived", creditos);
                        PlayerPrefs.Save();
                        dbase.InsertCreditsFromExternal(creditos, 2);
                    }
                    // -7 settles the payout with the origin marked as site.
                    if (creditos == -7)
                    {
                        GlobalDatabase.MarcaOrigemSaida("site");
                        Paga();
                        yield break;
                    }
                }
            }
            yield return new WaitForSeconds(5f);
            // Counters advance even after an error reply, so network or format failures still
            // count toward the timeouts.
            if (credito <= 0)
            {
                minuteHasBled += 6;
            }
            lastLoop += 5;
            if (minuteHasBled > 303 && credito <= 0)
            {
                SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
                SceneUtils.LoadMainScene();
            }
        }
        // Clears the handle when the loop ends because sPgt became false, allowing a later
        // restart.
        s_monitor = null;
    }

    /// <summary>
    /// Stops polling first, then cashes out only if global credits are positive. It clears the
    /// payment state, unloads the active scene and raises onPay.
    /// </summary>
    public void Paga()
    {
        if (s_monitor != null)
        {
            StopCoroutine(s_monitor);
            s_monitor = null;
        }
        if (GlobalDatabase.Instance.Credits > 0)
        {
            PlayerPrefs.SetInt("lastPay", GlobalDatabase.Instance.Credits);
            PlayerPrefs.Save();
            dbase.CashOut();
        }
        sPgt = false;
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        instance.isOk = false;
        scrPay.SetActive(value: false);
        if (this.onPay != null)
        {
            this.onPay();
        }
    }

    /// <summary>
    /// Maps the stored country to a formatting culture; any other country leaves culture as it was.
    /// </summary>
    private void localIdioma()
    {
        string country = PlayerPrefs.GetString("Country", string.Empty);
        if (country == "Brazil")
        {
            culture = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        else if (country == "Portugal")
        {
            culture = CultureInfo.CreateSpecificCulture("pt-PT");
        }
        else if (country == "Spain")
        {
            culture = CultureInfo.CreateSpecificCulture("es-ES");
        }
        else if (country == "France")
        {
            culture = CultureInfo.CreateSpecificCulture("fr-FR");
        }
        else if (country == "England")
        {
            culture = CultureInfo.CreateSpecificCulture("en-GB");
        }
        else if (country == "Germany")
        {
            culture = CultureInfo.CreateSpecificCulture("de-DE");
        }
    }

    /// <summary>
    /// Treats credit as hundredths: 1250 is formatted as the currency amount 12.50 in the selected
    /// culture.
    /// </summary>
    private string dinheiro()
    {
        double num = (float)credito / 100f;
        return num.ToString("C", culture);
    }
}
