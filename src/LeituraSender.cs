/*
 * Reports the machine's meter readings and live game totals to the server over HTTP. Start links a
 * Database component and subscribes to reading, credit, bet and prize events. Reading events send
 * straight away through EnviarUltimaLeituraPendente, while the other events only set shouldSend,
 * which Update turns into at most one SendDBSyncInfo call every five seconds. A reading the server
 * refuses or never answers is stored in PlayerPrefs and marked pending. The pendente and travado
 * flags then make Update retry it, one attempt at a time, until a reply containing ok clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BestHTTP;
using DG.Tweening;
using System.Globalization;
using TorveRo;

public class LeituraSender : MonoBehaviour
{
    string Device { get { return GlobalDatabase.Instance.DeviceID; } }

    /// <summary>
    /// True while a reading still has to reach the server; Update starts a new attempt whenever
    /// this is set and travado is clear.
    /// </summary>
    bool pendente = false;
    /// <summary>
    /// Keeps Update from starting a second retry while one is in flight; the send coroutine clears
    /// it when it ends.
    /// </summary>
    bool travado = false;

    Database database;

    CultureInfo culture;

    /// <summary>
    /// Time of the last sync send, used with shouldSend to keep sync calls at least five seconds
    /// apart.
    /// </summary>
    float lastTime;
    bool shouldSend = false;


    void Start()
    {
        // Reuses a Database on the same object or adds one, so database is set before the events
        // are subscribed below.
        database = GetComponent<Database>();

        if (database == null)
            database = gameObject.AddComponent<Database>();

        ConfigCulture();

        GlobalDatabase.Instance.OnLeituraUpdate += OnLeituraUpdate;

        GlobalDatabase.Instance.OnCreditsUpdate += OnCreditsUpdate;
        Database.OnApostadoUpdate += OnApostadoUpdate;
        Database.OnPremiadoUpdate += OnPremiadoUpdate;
        pendente = PlayerPrefs.GetString("leituraPendente", string.Empty).Contains("https://");

        if (pendente)
        {
            travado = true;
            StartCoroutine(EnviarUltimaLeituraPendente());
        }
    }

    void ConfigCulture()
    {
        string country = PlayerPrefs.GetString("Country", string.Empty);
        // For a country not listed here, culture stays null, so the credit string is formatted
        // with the current culture.
        if (country == "Brazil")
            culture = CultureInfo.CreateSpecificCulture("pt-BR");
        else if (country == "Portugal")
            culture = CultureInfo.CreateSpecificCulture("pt-PT");
        else if (country == "Spain")
            culture = CultureInfo.CreateSpecificCulture("es-ES");
        else if (country == "France")
            culture = CultureInfo.CreateSpecificCulture("fr-FR");
        else if (country == "England")
            culture = CultureInfo.CreateSpecificCulture("en-GB");
        else if (country == "Germany")
            culture = CultureInfo.CreateSpecificCulture("de-DE");
    }

    IEnumerator EnviarUltimaLeituraPendente()
    {
        int entrada = GlobalDatabase.Instance.Entrada;
        int saida = GlobalDatabase.Instance.Saida;
        int entradaV = GlobalDatabase.Instance.EntradaVirtual;
        int saidaV = GlobalDatabase.Instance.SaidaVirtual;
        // Each attempt rebuilds the URL from the current counters instead of reusing the stored
        // URL, so a retry reports the latest values.
        int credSeq = PlayerPrefs.GetInt("CredSeq", 0);
        print("entrada: " + GlobalDatabase.Instance.Entrada + " ev: " + GlobalDatabase.Instance.EntradaVirtual);

        // The signature covers the device, entrada, saida, sequence and install id; the virtual
        // counters are sent outside it.
        string url = Configs.Instance.Server.Address + "sendleiturarealtime.php?" +
            "idprod=" + Device +
            "&entrada=" + entrada +
            "&saida=" + saida +
            "&entrada_virtual=" + entradaV +
            "&saida_virtual=" + saidaV +
            "&seq=" + credSeq +
            "&inst=" + CreditsSender.InstallId +
            "&sig=" + CreditsSender.Assinar("L|" + Device + "|" + entrada + "|" + saida + "|" + credSeq + "|" + CreditsSender.InstallId);

        Debug.Log(new Uri(url));
        LogCredito.Reg(pendente ? "LEITURA_PEND" : "LEITURA", "entrada=" + entrada + " saida=" + saida + " entradaV=" + entradaV + " saidaV=" + saidaV);

        HTTPRequest request = new HTTPRequest(new Uri(url));
        
        yield return request.Send();

        if (request.Response != null)
        {
            string strReturn = request.Response.DataAsText.Trim();
            LogCredito.Reg("LEITURA_RESP", "entrada=" + entrada + " resposta=" + (strReturn.Length > 80 ? strReturn.Substring(0, 80) : strReturn));
            
            string[] resposta = strReturn.Split("#"[0]);

            // Any reply containing ok, in any letter case, counts as accepted and clears the
            // stored reading and both flags.
            if (strReturn.ToLower().Contains("ok"))
            {
                PlayerPrefs.DeleteKey("leituraPendente");
                PlayerPrefs.Save();

                Debug.Log(pendente ? "Leitura pendente enviada" : "Leitura enviada");
                pendente = false;
                travado = false;
            }
            else
            {
                // After a refusal, the URL is kept and, after a one second pause, pendente is set
                // with travado cleared so Update sends again.
                PlayerPrefs.SetString("leituraPendente", url);
                PlayerPrefs.Save();

                Debug.LogWarning("Leitura recusada pelo servidor, sera reenviada: " + strReturn);
                yield return new WaitForSeconds(1);
                travado = false;
                pendente = true;

            }
        }
        else
        {
            PlayerPrefs.SetString("leituraPendente", url);

            PlayerPrefs.Save();

            Debug.Log("WWW Error: " + url);
            yield return new WaitForSeconds(1);
            travado = false;
            pendente = true;
        }
    }

    void Update()
    {
        if (pendente && !travado)
        {
            travado = true;
            StartCoroutine(EnviarUltimaLeituraPendente());
        }


        // Envia os dados do jogo p/ real time se houver alteracoes 
        if (!shouldSend)
            return;

        // Example: a last send at t=10 and a change at t=12 give a send at t=15, while a change
        // after a long idle sends on the next frame.
        float timeDiff = Time.time - lastTime;

        // Soh envia o update depois de 5 segundos que houve alteracao
        if (timeDiff < 5)
            return;


        lastTime = Time.time;
        shouldSend = false;

        StartCoroutine(SendDBSyncInfo());

    }


    private IEnumerator SendDBSyncInfo()
    {
        yield return null;

        // Without a Database there is nothing to report, so this sync is dropped.
        if (database == null)
        {
            shouldSend = false;
            yield break;
        }


        int apostado = database.GetApostado();
        int premiado = database.GetPremiado();
        string url = Configs.Instance.Server.Address + "sendleiturarealtime_dbsync.php?" +
            "idprod=" + Device +
            "&creditos=" + WWW.EscapeURL(GetStrCredito()) +
            "&apostado=" + apostado +
            "&premiado=" + premiado;


        HTTPRequest request = new HTTPRequest(new Uri(url));

        yield return request.Send();
    }

    string GetStrCredito()
    {
        // Credit is held in cents, so 1234 becomes 12.34 in the culture's currency format.
        return (database.GetCredito() / 100f).ToString("C", culture);
    }


    /// <summary>
    /// Sends a reading at once, outside the five second sync window.
    /// </summary>
    void OnLeituraUpdate()
    {
        // Envia os dados de leitura
        StartCoroutine(EnviarUltimaLeituraPendente());
    }

    void OnCreditsUpdate(int a)
    {
        // Credit, bet and prize changes only flag a sync, and Update batches them into one
        // request.
        shouldSend = true;
    }

    void OnApostadoUpdate(int a)
    {
        shouldSend = true;
    }

    void OnPremiadoUpdate(int a)
    {
        shouldSend = true;
    }


}
