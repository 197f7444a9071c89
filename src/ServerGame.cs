/*
 * Keeps a gaming device's jackpot parameters, lock state and remote credit in step with a server
 * over HTTP. Start loads stored jackpot values from Database, then runs a one-time parameter sync
 * and the endless Co_Global poll, and resumes a lock request if one was left pending. Sync
 * responses write limits and modes into Database, PlayerPrefs, Configs, LockCheck and
 * GlobalDatabase. Co_Global also reports current jackpot values, applies lock and reset commands,
 * and leaves credit for other code to read through getValor and clear with resetValor. Destrava
 * value -1 marks a lock request that has not yet been confirmed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BestHTTP;
using Leguar.TotalJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ServerGame : MonoBehaviour
{
    /// <summary>
    /// Buttons whose active state follows Configs.Instance.showCobrar; OnEnable and both sync paths
    /// set it, so every entry must be non-null.
    /// </summary>
    public GameObject[] noPayButtonMode;
    /// <summary>
    /// Backing field for the singleton; Awake sets it, so other scripts can read Instancia only
    /// after this component has woken.
    /// </summary>
    private static ServerGame instancia;

    public static ServerGame Instancia
    {
        get { return instancia; }
        private set { instancia = value; }
    }

    /// <summary>
    /// Device id sent as idprod on every request; Co_Global refills it from GlobalDatabase while it
    /// is still empty.
    /// </summary>
    public string dispositivo;
    /// <summary>
    /// Highest server parameter version applied so far, persisted under the PlayerPrefs key
    /// "lastversion"; a sync applies versioned parameters only when the server reports a larger
    /// number.
    /// </summary>
    public int lastversion;
    public Database dbase;

    /// <summary>
    /// Jackpot values 0 to 3 as held in Database; Co_Global reports them to the server unscaled.
    /// </summary>
    public double acumMin;
    public double acumMed;
    public double acumMax;
    public double acumMax2;
    /// <summary>
    /// Unlike the other four, this is stored in Database slot 5 multiplied by 100 and divided back
    /// by 100 when reported.
    /// </summary>
    public double acumBingo;

    public int credito;
    /// <summary>
    /// Seconds since the last remote credit, counted in 3-second steps by Co_Global and cleared by
    /// resetActivity.
    /// </summary>
    public int lastActivity;
    public int centavos;
    /// <summary>
    /// Consecutive requests in Co_Global that returned no response; a JSON reply resets it to zero.
    /// </summary>
    public int erros;

    /// <summary>
    /// Credit value received from the server, already converted into units; written only by
    /// Co_Global and read or cleared through getValor and resetValor.
    /// </summary>
    private float valor;

    /// <summary>
    /// When true, received credit is divided by Database.GetCentavosBingo after scaling to cents.
    /// </summary>
    public bool useCentavosBingo = true;
    /// <summary>
    /// Culture for currency formatting; stays null when the stored country matches none of the
    /// listed names.
    /// </summary>
    public CultureInfo ci;
    
    
    /// <summary>
    /// Public entry point that starts the lock loop; it marks Destrava -1 at once and keeps
    /// retrying until the server answers OK.
    /// </summary>
    public void TravarAgora()
    {
        StartCoroutine(TravarAcumulado());
    }

    private void Awake()
    {
        Instancia = this;
        ConfigurarCultura();
    }

    private void OnDestroy()
    {
        // Clears the static only if it still points to this object, so destroying an older copy
        // does not null out a newer instance.
        if (Instancia == this)
        {
            Instancia = null;
        }
    }

    private void ConfigurarCultura()
    {
        // Country comes from PlayerPrefs with an empty default; an empty or unknown value leaves
        // ci unchanged.
        var country = PlayerPrefs.GetString("Country", string.Empty);

        if (country == "Brazil")
        {
            ci = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        else if (country == "Portugal")
        {
            ci = CultureInfo.CreateSpecificCulture("pt-PT");
        }
        else if (country == "Spain")
        {
            ci = CultureInfo.CreateSpecificCulture("es-ES");
        }
        else if (country == "France")
        {
            ci = CultureInfo.CreateSpecificCulture("fr-FR");
        }
        else if (country == "England")
        {
            ci = CultureInfo.CreateSpecificCulture("en-GB");
        }
        else if (country == "Germany")
        {
            ci = CultureInfo.CreateSpecificCulture("de-DE");
        }
    }

    private string FormatarCredito()
    {
        // Credit is stored in cents, so dividing by 100 gives the currency amount, e.g. 1250
        // becomes 12.5 and is then printed with ci's currency symbol and separators.
        float credit = dbase.GetCredito() / 100f;
        return credit.ToString("C", ci);
    }

    void Start()
    {
        // A new Database is built on every Start, and the jackpot reads below depend on it, so
        // dbase is not usable before Start runs.
        dbase = new Database("hallo");

        // The id may still be empty here; Co_Global waits and fills it in, but the one-time sync
        // below uses whatever value is present now.
        dispositivo = GlobalDatabase.Instance != null ? GlobalDatabase.Instance.DeviceID : string.Empty;


        lastversion = PlayerPrefs.GetInt("lastversion", 0);
        acumMin = dbase.GetAcumulado(0);
        acumMed = dbase.GetAcumulado(1);
        acumMax = dbase.GetAcumulado(2);
        acumMax2 = dbase.GetAcumulado(3);

        // The one-time parameter sync and the endless poll run side by side; both write the same
        // fields and settings.
        StartCoroutine(SincronizaComServidorNovaVersao());
        StartCoroutine(Co_Global());

        // A stored -1 means an earlier lock request never got an OK reply, so it is resumed on
        // startup.
        if (dbase.GetDestrava() == -1)
        {
            StartCoroutine(TravarAcumulado());
        }
    }

    void OnEnable()
    {
        foreach (var button in noPayButtonMode)
        {
            // Assumes Configs.Instance already exists when this object is enabled.
            button.SetActive(Configs.Instance.showCobrar);
        }
    }

    /// <summary>
    /// Fetches the parameter set as JSON and applies it in two tiers: fields gated by lastversion,
    /// then commands and settings applied on every reply. A missing or non-numeric field makes a
    /// Parse throw, which ends the coroutine and skips every later step, including setting
    /// pixChecked.
    /// </summary>
    IEnumerator SincronizaComServidorNovaVersao()
    {
        string url = Configs.Instance.Server.Address + "verificar_parametros_novo.php?idprod=" + dispositivo;

        HTTPRequest request = new HTTPRequest(new Uri(url));

        yield return request.Send();
        // With no response nothing is applied and no retry is scheduled; later updates come only
        // from Co_Global.
        if (request.Response == null)
        {
            Debug.Log("WWW Error: " + url);
        }
        else
        {
            if (!request.Response.DataAsText.Trim().StartsWith("{"))
            {
                Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON" +
                               ", Retorno: " + request.Response.DataAsText.Trim() + "\nde: " + url);
            }
            else if (request.Response.DataAsText.Trim().StartsWith("{"))
            {
                JSON dados = JSON.ParseString(request.Response.DataAsText.Trim());

                // The server version arrives as a string and must parse as an integer before any
                // comparison.
                int temposql = int.Parse(dados.GetString("lastversion"));

                // Only a newer server version replaces jackpot values, limits and game modes, so
                // repeated syncs with an unchanged version leave local values alone.
                if (temposql > lastversion)
                {
                    acumMin = double.Parse(dados.GetString("acum1med"), CultureInfo.InvariantCulture);
                    acumMed = double.Parse(dados.GetString("acum2med"), CultureInfo.InvariantCulture);
                    acumMax = double.Parse(dados.GetString("acum3med"), CultureInfo.InvariantCulture);
                    acumMax2 = double.Parse(dados.GetString("acum4med"), CultureInfo.InvariantCulture);
                    // The bingo jackpot is kept in Database slot 5 multiplied by 100, e.g. 12.34
                    // is stored as 1234 and divided by 100 again when reported.
                    acumBingo = double.Parse(dados.GetString("acum6med"), CultureInfo.InvariantCulture);

                    dbase.SetAcumulado(0, acumMin); // Min
                    dbase.SetAcumulado(1, acumMed); // Med
                    dbase.SetAcumulado(2, acumMax); // Max
                    dbase.SetAcumulado(3, acumMax2); // Max2
                    dbase.SetAcumulado(5, acumBingo*100f); //Acum6

                    // These four jackpots are stored in PlayerPrefs as whole hundredths; the int
                    // cast truncates, so 123.456 becomes 12345.
                    PlayerPrefs.SetInt("GrandHM", (int) (double.Parse(dados.GetString("acum10med"), CultureInfo.InvariantCulture) * 100d));
                    PlayerPrefs.SetInt("MajorHM", (int) (double.Parse(dados.GetString("acum9med"), CultureInfo.InvariantCulture) * 100d));
                    PlayerPrefs.SetInt("MinorHM", (int) (double.Parse(dados.GetString("acum8med"), CultureInfo.InvariantCulture) * 100d));
                    PlayerPrefs.SetInt("MiniHM", (int) (double.Parse(dados.GetString("acum7med"), CultureInfo.InvariantCulture) * 100d));

                    Debug.LogError("Site Alterou parametro: ");
                    Debug.LogError("Anterior: " + lastversion + " atual: " + temposql);


                    // Start and limit values for jackpots 1 to 4 are stored as received, without
                    // the factor of 100 used for jackpot 6 below.
                    dbase.SetAcum1Ini(double.Parse(dados.GetString("acum1min"), CultureInfo.InvariantCulture));
                    dbase.SetAcum2Ini(double.Parse(dados.GetString("acum2min"), CultureInfo.InvariantCulture));
                    dbase.SetAcum3Ini(double.Parse(dados.GetString("acum3min"), CultureInfo.InvariantCulture));
                    dbase.SetAcum4Ini(double.Parse(dados.GetString("acum4min"), CultureInfo.InvariantCulture));
                    dbase.SetAcum1Max(double.Parse(dados.GetString("acum1max"), CultureInfo.InvariantCulture));
                    dbase.SetAcum2Max(double.Parse(dados.GetString("acum2max"), CultureInfo.InvariantCulture));
                    dbase.SetAcum3Max(double.Parse(dados.GetString("acum3max"), CultureInfo.InvariantCulture));
                    dbase.SetAcum4Max(double.Parse(dados.GetString("acum4max"), CultureInfo.InvariantCulture));

                    dbase.SetAcumulado(4, double.Parse(dados.GetString("acum5max"), CultureInfo.InvariantCulture)); //Acumulado max
                    dbase.SetAcuPor(double.Parse(dados.GetString("porcent_acumu"), CultureInfo.InvariantCulture)); // Porcentagem
                    // Jackpot 6 start and limit use the same factor of 100 as its current value in
                    // slot 5, so all three stay on one scale.
                    dbase.SetAcum6Ini(double.Parse(dados.GetString("acum6min"), CultureInfo.InvariantCulture) * 100f);
                    dbase.setAcum6Max(double.Parse(dados.GetString("acum6max"), CultureInfo.InvariantCulture) * 100f);

                    PlayerPrefs.SetInt("GrandHMMin", (int) (double.Parse(dados.GetString("acum10min"), CultureInfo.InvariantCulture) * 100d));
                    PlayerPrefs.SetInt("MajorHMMin", (int) (double.Parse(dados.GetString("acum9min"), CultureInfo.InvariantCulture) * 100d));
                    PlayerPrefs.SetInt("MinorHMMin", (int) (double.Parse(dados.GetString("acum8min"), CultureInfo.InvariantCulture) * 100d));
                    PlayerPrefs.SetInt("MiniHMMin", (int) (double.Parse(dados.GetString("acum7min"), CultureInfo.InvariantCulture) * 100d));

                    PlayerPrefs.SetInt("GrandHMMax", (int) (double.Parse(dados.GetString("acum10max"), CultureInfo.InvariantCulture) * 100d));
                    PlayerPrefs.SetInt("MajorHMMax", (int) (double.Parse(dados.GetString("acum9max"), CultureInfo.InvariantCulture) * 100d));
                    PlayerPrefs.SetInt("MinorHMMax", (int) (double.Parse(dados.GetString("acum8max"), CultureInfo.InvariantCulture) * 100d));
                    PlayerPrefs.SetInt("MiniHMMax", (int) (double.Parse(dados.GetString("acum7max"), CultureInfo.InvariantCulture) * 100d));

                    dbase.SetCentavosBingo(int.Parse(dados.GetString("centavosbingo")));
                    dbase.SetMatematicaSlot(int.Parse(dados.GetString("matematica_slot")));
                    dbase.SetModoSlot(int.Parse(dados.GetString("modo_slot")));
                    dbase.SetDificul(int.Parse(dados.GetString("dificuldade")));

                    // Hands the whole JSON object to Rtp so it can read its own fields; it runs
                    // only inside the version gate.
                    Rtp.AplicarParametro(dados);

                    // The version is saved last, so if any earlier parse throws, the version stays
                    // old and the next sync tries the whole block again.
                    lastversion = temposql;
                    PlayerPrefs.SetInt("lastversion", lastversion);
                }

                // Reset flags are applied on every reply, whatever the version, and only the value
                // 1 triggers them.
                bool zeraVirtual = int.Parse(dados.GetString("zerarleituravirtual")) == 1;
                bool zeraParcial = int.Parse(dados.GetString("zerarleituraparcial")) == 1;


                if (zeraVirtual)
                {
                    GlobalDatabase.Instance.ClearVirtual(dbase);
                    Debug.LogError("Recebeu zerar virtual do site");
                }

                if (zeraParcial)
                {
                    GlobalDatabase.Instance.ZeraParcial();
                    Debug.LogError("Recebeu zerar parcial do site");
                }

                // The same creditoteclado field drives both the stored keyboard-credit setting and
                // the visibility of the cobrar buttons.
                dbase.SetCreditosPorTeclado(int.Parse(dados.GetString("creditoteclado")) == 1);

                Configs.AplicarPermissaoCobrar(dados);
                Configs.Instance.showCobrar = int.Parse(dados.GetString("creditoteclado")) == 1;
                print("Botao cobrar: " + Configs.Instance.showCobrar);

                foreach (var button in noPayButtonMode)
                {
                    button.SetActive(Configs.Instance.showCobrar);
                }


                // Server destrava values are taken only when no lock request is pending; otherwise
                // they would overwrite the -1 marker that TravarAcumulado waits on.
                if (dbase.GetDestrava() != -1)
                {
                    dbase.SetDestrava(int.Parse(dados.GetString("destrava")));
                    if (dbase.GetDestrava2() != -1)
                    {
                        // Destrava2 goes through Database.SafeInt while destrava uses int.Parse
                        // directly.
                        dbase.SetDestrava2(Database.SafeInt(dados.GetString("destrava2")));
                    }
                }


                // If the field does not parse, TryParse fails and the existing LockCheck limit
                // stays; checkLock runs only when the value really changes.
                int maxCreditValue = LockCheck.instance.maxCredit;
                if (int.TryParse(dados.GetString("pagamento_automatico"), out maxCreditValue))
                {
                    if (maxCreditValue != LockCheck.instance.maxCredit)
                    {
                        LockCheck.instance.maxCredit = maxCreditValue;
                        LockCheck.instance.checkLock();
                    }
                }

                // Assumes the reply always holds a dadosroleta object; only the exact string "1"
                // enables multi mode.
                JSON dadosRoleta = dados.GetJSON("dadosroleta");
                if (dadosRoleta.GetString("roleta_multi") == "1")
                {
                    GlobalDatabase.Instance.RoletaMulti = true;
                }
                else
                {
                    GlobalDatabase.Instance.RoletaMulti = false;
                }
   

                // PixManager may not exist in the current scene, so its state is set only when
                // present.
                if (PixManager.instance != null)
                {
                    PixManager.instance.setPixState(int.Parse(dados.GetString("pix_habilitado")) == 1);
                }
                
                // Reached only after every earlier field parsed, so it signals that a full JSON
                // sync completed.
                SystemConfig.Instance.pixChecked = true;  
            }
        }
    }

    /// <summary>
    /// Older sync using a '#'-separated text reply read by fixed position, so the meaning of each
    /// value depends on its index. Only four jackpots and the four HM values are version-gated
    /// here; limits, difficulty and modes are applied on every reply, and numbers are parsed with
    /// the current culture instead of the invariant one.
    /// </summary>
    IEnumerator SincronizaComServidor()
    {
        string url = Configs.Instance.Server.Address + "verificar_parametros.php?idprod=" + dispositivo;

        HTTPRequest request = new HTTPRequest(new Uri(url));

        yield return request.Send();
        if (request.Response != null)
        {
            string result = request.Response.DataAsText.Trim();
            Debug.Log(result);
            // Splits on '#'; any reply with fewer than 45 pieces throws when a high index such as
            // 44 is read.
            string[] lines = result.Split("#"[0]);

            
            Debug.Log("Retorno Sincronizar: " + result);

            int temposql = int.Parse(lines[0]);

            if (temposql > lastversion) //altero os parametros do jogo
            {
                acumMin = double.Parse(lines[4]);
                acumMed = double.Parse(lines[7]);
                acumMax = double.Parse(lines[10]);
                acumMax2 = double.Parse(lines[15]);

                dbase.SetAcumulado(0, acumMin); // Min
                dbase.SetAcumulado(1, acumMed); // Med
                dbase.SetAcumulado(2, acumMax); // Max
                dbase.SetAcumulado(3, acumMax2); // Max2

                PlayerPrefs.SetInt("GrandHM", (int) (double.Parse(lines[42]) * 100d));
                PlayerPrefs.SetInt("MajorHM", (int) (double.Parse(lines[39]) * 100d));
                PlayerPrefs.SetInt("MinorHM", (int) (double.Parse(lines[36]) * 100d));
                PlayerPrefs.SetInt("MiniHM", (int) (double.Parse(lines[33]) * 100d));
            }

            PlayerPrefs.SetInt("GrandHMMin", (int) (double.Parse(lines[41]) * 100d));
            PlayerPrefs.SetInt("MajorHMMin", (int) (double.Parse(lines[38]) * 100d));
            PlayerPrefs.SetInt("MinorHMMin", (int) (double.Parse(lines[35]) * 100d));
            PlayerPrefs.SetInt("MiniHMMin", (int) (double.Parse(lines[32]) * 100d));

            PlayerPrefs.SetInt("GrandHMMax", (int) (double.Parse(lines[43]) * 100d));
            PlayerPrefs.SetInt("MajorHMMax", (int) (double.Parse(lines[40]) * 100d));
            PlayerPrefs.SetInt("MinorHMMax", (int) (double.Parse(lines[37]) * 100d));
            PlayerPrefs.SetInt("MiniHMMax", (int) (double.Parse(lines[34]) * 100d));

            dbase.SetAcum1Ini(double.Parse(lines[3]));
            dbase.SetAcum2Ini(double.Parse(lines[6]));
            dbase.SetAcum3Ini(double.Parse(lines[9]));
            dbase.SetAcum4Ini(double.Parse(lines[14]));

            dbase.SetAcum1Max(double.Parse(lines[5]));
            dbase.SetAcum2Max(double.Parse(lines[8]));
            dbase.SetAcum3Max(double.Parse(lines[11]));
            dbase.SetAcum4Max(double.Parse(lines[16]));
            dbase.SetAcumulado(4, double.Parse(lines[19])); //Acumulado max
            dbase.SetAcuPor(double.Parse(lines[12])); // Porcentagem
            bool resetLeitura = int.Parse(lines[29]) == 1;

            // Each comparison reads the stored setting before the Set calls below overwrite it, so
            // a change in difficulty, slot math or slot mode clears the virtual reading.
            bool resetDificul = dbase.dificul() != int.Parse(lines[1]);
            bool resetMatematicaSlot = dbase.GetMatematicaSlot() != int.Parse(lines[30]);
            bool resetModoSlot = dbase.GetModoSlot() != int.Parse(lines[31]);

            if (resetLeitura || resetDificul || resetMatematicaSlot || resetModoSlot)
            {
                GlobalDatabase.Instance.ClearVirtual(dbase);
            }

            dbase.SetDificul(int.Parse(lines[1]));
            dbase.SetCreditosPorTeclado(int.Parse(lines[23]) == 1);

            Configs.Instance.showCobrar = int.Parse(lines[23]) == 1;
            print("Botao cobrar: " + Configs.Instance.showCobrar);

            foreach (var button in noPayButtonMode)
            {
                button.SetActive(Configs.Instance.showCobrar);
            }

            dbase.SetCentavosBingo(int.Parse(lines[24]));
            dbase.SetMatematicaSlot(int.Parse(lines[30]));
            dbase.SetModoSlot(int.Parse(lines[31]));
            Debug.Log("Centavo Bingo: " + lines[24]);

            if (dbase.GetDestrava() != -1)
            {
                dbase.SetDestrava(int.Parse(lines[13]));
            }

            // Unlike the JSON path, the version is saved on every successful reply, even when it
            // did not increase.
            lastversion = temposql;
            PlayerPrefs.SetInt("lastversion", lastversion);

            Debug.Log("Parâmetros sincronizados ServerGame");

            int maxCreditValue = LockCheck.instance.maxCredit;
            // Same rule as the JSON path: the LockCheck limit changes only when the field parses
            // and differs.
            if (int.TryParse(lines[44], out maxCreditValue))
            {
                if (maxCreditValue != LockCheck.instance.maxCredit)
                {
                    LockCheck.instance.maxCredit = maxCreditValue;
                    LockCheck.instance.checkLock();
                }
            }
        }
        else
        {
            Debug.Log("WWW Error: " + url);
        }
    }

    /// <summary>
    /// Lock handshake: marks Destrava -1 at once, then requests the lock URL once per second until
    /// the body is exactly "OK", and then stores 0. Since the -1 is stored first, a restart during
    /// the loop resumes it from Start, and both sync paths leave Destrava alone in the meantime.
    /// </summary>
    IEnumerator TravarAcumulado()
    {
        if (dbase.GetDestrava() != -1)
        {
            dbase.SetDestrava(-1);
        }

        string url = Configs.Instance.Server.Address + "travar_acumulado.php?idprod=" + dispositivo;

        while (true)
        {
            Debug.Log("Travando...");
            var request = new HTTPRequest(new Uri(url));
            yield return request.Send();
            if (request.Response == null)
            {
                Debug.Log("WWW Error: " + url);
            }
            else
            {
                if (!request.Response.DataAsText.Trim().Equals("OK"))
                {
                    Debug.Log("Server Error: " + url);
                }
                else
                {
                    Debug.Log("Travado!");
                    dbase.SetDestrava(0);
                    break;
                }
            }

            // The one-second wait applies after both a missing response and a non-OK body; only
            // the OK branch leaves the loop.
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Polling loop every 3 seconds: waits until a device id and Configs exist, reports current
    /// jackpot values and parameter version, then applies limits, lock codes, reset commands and
    /// remote credit from the JSON reply. After each cycle it counts idle time and returns to the
    /// main scene after long inactivity with no credit.
    /// </summary>
    IEnumerator Co_Global()
    {
        string cml;

        while (true)
        {
            if (string.IsNullOrEmpty(dispositivo) && GlobalDatabase.Instance != null)
            {
                dispositivo = GlobalDatabase.Instance.DeviceID;
            }

            // Without an id or Configs no request is built; the loop just waits 3 seconds and
            // checks again.
            if (string.IsNullOrEmpty(dispositivo) || Configs.Instance == null)
            {
                yield return new WaitForSeconds(3f);
                continue;
            }

            // HM values are stored in hundredths and divided by 100 below, so 12345 is reported as
            // 123.45.
            var grand = (double) PlayerPrefs.GetInt("GrandHM");
            var major = (double) PlayerPrefs.GetInt("MajorHM");
            var minor = (double) PlayerPrefs.GetInt("MinorHM");
            var mini = (double) PlayerPrefs.GetInt("MiniHM");

            // Invariant culture keeps a '.' decimal point in the URL whatever ci or the system
            // culture is.
            cml =
                Configs.Instance.Server.Address +
                "verificar_realtime_novo.php" +
                "?idprod=" + dispositivo +
                "&acum1=" + acumMin.ToString(CultureInfo.InvariantCulture) +
                "&acum2=" + acumMed.ToString(CultureInfo.InvariantCulture) +
                "&acum3=" + acumMax.ToString(CultureInfo.InvariantCulture) +
                "&acum4=" + acumMax2.ToString(CultureInfo.InvariantCulture) +
                "&dispversion=" + lastversion +
                "&acum6=" + (dbase.GetAcumulado(5) / 100d).ToString(CultureInfo.InvariantCulture) +
                "&acum7=" + (mini / 100d).ToString(CultureInfo.InvariantCulture) +
                "&acum8=" + (minor / 100d).ToString(CultureInfo.InvariantCulture) +
                "&acum9=" + (major / 100d).ToString(CultureInfo.InvariantCulture) +
                "&acum10=" + (grand / 100d).ToString(CultureInfo.InvariantCulture) +
                "&platform=" + SystemInfo.operatingSystem +
                "&version=" + Application.version;

            HTTPRequest request = new HTTPRequest(new Uri(cml));

            yield return request.Send();
            if (request.Response == null)
            {
                // The check comes before the increment, so the scene load happens on the seventh
                // failure in a row: after six failures erros is 6, which is the first value above
                // 5.
                if (erros > 5)
                {
                    SceneManager.LoadScene("Bloqueado");
                }

                erros++;
                Debug.Log("WWW Error: " + cml);
            }
            else
            {
                // A non-JSON body neither resets nor increments erros.
                if (!request.Response.DataAsText.Trim().StartsWith("{"))
                {
                    Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON" +
                                   ", Retorno: " + request.Response.DataAsText.Trim() + "\nde: " + cml);
                }
                else if (request.Response.DataAsText.Trim().StartsWith("{"))
                {
                    JSON dados = JSON.ParseString(request.Response.DataAsText.Trim());

                    erros = 0;

                    // Forces the limit to be non-positive: a positive value such as 50 becomes 50
                    // - 100 = -50, while zero and negative values pass unchanged.
                    int negativeB = dados.GetInt("limiteNegativo");
                    if (negativeB > 0)
                    {
                        negativeB -= negativeB * 2;
                    }

                    LockCheck.instance.valor = negativeB;


                    // Unlike the sync paths, this uses GetInt directly and updates LockCheck only
                    // when the value differs, rerunning checkLock each time it does.
                    int maxCreditValue = dados.GetInt("pagamentoAutomatico");

                    if (maxCreditValue != LockCheck.instance.maxCredit)
                    {
                        LockCheck.instance.maxCredit = maxCreditValue;
                        LockCheck.instance.checkLock();
                    }

                    LockCheck.instance.uPass = dados.GetString("codigoLiberacao");

                    // Buttons are refreshed only when AplicarPermissaoCobrar returns true.
                    if (Configs.AplicarPermissaoCobrar(dados))
                    {
                        Configs.AtualizarBotoesCobrar(noPayButtonMode);
                    }

                    // The server string "OFF" sends the game to the "Bloqueado" scene; any other
                    // value allows destrava updates.
                    if (dados.GetString("servidor") == "OFF")
                    {
                        SceneManager.LoadScene("Bloqueado");
                    }
                    else
                    {
                        // Same guard as in the sync: a pending lock request (-1) is never
                        // overwritten by server values.
                        if (dbase.GetDestrava() != -1)
                        {
                            dbase.SetDestrava(int.Parse(dados.GetString("destrava")));
                            if (dbase.GetDestrava2() != -1)
                            {
                                dbase.SetDestrava2(Database.SafeInt(dados.GetString("destrava2")));
                            }
                        }
                    }


                    // The clear happens only while the credito field is below 1, which holds only
                    // if credito is 0 or negative.
                    if (int.Parse(dados.GetString("zerarLeituraVirtual")) == 1 && credito < 1)
                    {
                        GlobalDatabase.Instance.ClearVirtual(dbase);

                        if (int.Parse(dados.GetString("zerarLeituraVirtual")) == 1 && credito < 1)
                        {
                            // Besides the GlobalDatabase clear, this also clears through dbase and
                            // reloads the game menu.
                            dbase.ClearVirtual();
                            SceneUtils.LoadGameMenu(false);
                            Debug.Log("Limpou Virtual");
                        }

                        Debug.Log("Limpou Virtual");
                    }

                    // The enviar_leitura value is passed on only when the admin screen exists.
                    if (AdmScreen.Instance != null)
                    {
                        AdmScreen.Instance.SyncServidor(dados.GetString("enviar_leitura"));
                    }

                    // "SC" means no credit is sent in this reply; any other value must parse as a
                    // float or the coroutine ends.
                    if (dados.GetString("creditos") != "SC")
                    {
                        this.valor = float.Parse(dados.GetString("creditos"), CultureInfo.InvariantCulture);
                        // Any credit reply counts as activity and resets the idle timer.
                        resetActivity();
                        // The value -7 is kept as is; other values are scaled to cents and, with
                        // useCentavosBingo, divided by GetCentavosBingo, e.g. 12.5 becomes 1250,
                        // then 50 when that divisor is 25.
                        if (this.valor != -7f)
                        {
                            this.valor = this.valor*100f;
                            if (useCentavosBingo)
                            {
                                this.valor = this.valor/dbase.GetCentavosBingo();
                            }
                        }
                    }
                }
            }

            yield return new WaitForSeconds(3f);

            // Idle time grows by the 3-second wait each cycle, whether or not the request
            // succeeded.
            lastActivity += 3;

            // After at least 300 counted seconds with zero credit, the main scene is loaded.
            if (lastActivity >= 300 && dbase.GetCredito() == 0)
            {
                SceneUtils.LoadMainScene();
            }
        }
    }

    /// <summary>
    /// Clears the idle counter; Co_Global calls it on each credit reply and other code may call it
    /// on user activity.
    /// </summary>
    public void resetActivity()
    {
        lastActivity = 0;
    }

    public float getValor()
    {
        // Returns the last credit value computed by Co_Global, which stays until resetValor or the
        // next credit reply.
        return valor;
    }

    public void resetValor()
    {
        // Setting 0 lets a caller mark the received credit as consumed, so the same value is not
        // read twice.
        valor = 0;
    }
}
