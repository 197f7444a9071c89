/*
 * Keeps a persistent singleton that reports the device's credit, bet and win totals to a server
 * and can lock itself into a blocked state. Update sends a checkpoint every 15 seconds while
 * online. MonitorConnection polls reachability every 3 seconds, records when the connection was
 * lost, and sends a checkpoint as soon as it returns. Each checkpoint signs a pipe-joined payload,
 * sends it as GET query parameters, and reads the JSON reply for a block flag. Nothing here clears
 * the blocked flag once set, so it lasts for the rest of the session.
 */
using System;
using System.Collections;
using BestHTTP;
using UnityEngine;
using Leguar.TotalJSON;

public class ServerCreditManager : MonoBehaviour
{
    private static ServerCreditManager instance;
    private const float CheckpointInterval = 15f;
    private const int MaxOfflineSeconds = 300;
    private const float ConnectTimeoutSeconds = 6f;
    private const float RequestTimeoutSeconds = 12f;
    /// <summary>
    /// Saved under ckpt_seq so numbering continues across restarts instead of starting again at 1.
    /// </summary>
    private int checkpointSequence;
    private float nextCheckpointTime;
    private bool isOffline;
    /// <summary>
    /// Set when polling first sees no reachability, which can be up to 3 seconds after the
    /// connection actually dropped.
    /// </summary>
    private float offlineSince;
    private bool isBlocked;
    private string blockReason = string.Empty;

    public static ServerCreditManager Instance => instance;

    private void Awake()
    {
        // A second copy, for example from a reloaded scene, destroys itself so the first instance
        // survives scene loads.
        if ((UnityEngine.Object)instance != (UnityEngine.Object)null && (UnityEngine.Object)instance != (UnityEngine.Object)this)
        {
            UnityEngine.Object.Destroy((UnityEngine.Object)base.gameObject);
            return;
        }
        instance = this;
        UnityEngine.Object.DontDestroyOnLoad((UnityEngine.Object)base.gameObject);
    }

    private void Start()
    {
        checkpointSequence = PlayerPrefs.GetInt("ckpt_seq", 0);
        // The first checkpoint waits 5 seconds after start. Later ones follow CheckpointInterval.
        nextCheckpointTime = Time.time + 5f;
        StartCoroutine(MonitorConnection());
    }

    private void Update()
    {
        if (isBlocked) return;

        if (isOffline)
        {
            float offlineSeconds = Time.time - offlineSince;
            // Example: offline at Time.time 100 means blocked after 400. While offline,
            // nextCheckpointTime goes stale. On reconnect, the next Update fires a checkpoint at
            // once, in addition to the one MonitorConnection sends.
            if (offlineSeconds > MaxOfflineSeconds)
            {
                isBlocked = true;
                blockReason = "Sem conexão por mais de 5 minutos.";
                Debug.LogError((object)("[ServerCredit] BLOQUEADO: " + blockReason));
            }
            return;
        }

        if (Time.time >= nextCheckpointTime)
        {
            // Rescheduled before the coroutine starts, and the send isn't awaited. A slow request
            // can therefore still be running when another starts.
            nextCheckpointTime = Time.time + CheckpointInterval;
            StartCoroutine(SendCheckpoint());
        }
    }

    public void OnServerBlocked(string reason)
    {
        isBlocked = true;
        // An empty or null server reason is replaced with a default message so the block always
        // has a reason.
        blockReason = string.IsNullOrEmpty(reason) ? "Tablet marcado como suspeita pelo servidor." : reason;
        Debug.LogError((object)("[ServerCredit] BLOQUEADO pelo servidor: " + blockReason));
    }

    public bool IsBlocked(out string reason)
    {
        reason = blockReason;
        return isBlocked;
    }

    public bool IsBlocked() => isBlocked;

    private IEnumerator MonitorConnection()
    {
        while (true)
        {
            bool isOnline = Application.internetReachability > NetworkReachability.NotReachable;

            if (!isOnline && !isOffline)
            {
                isOffline = true;
                offlineSince = Time.time;
                Debug.Log((object)"[ServerCredit] OFFLINE");
            }
            else if (isOnline && isOffline)
            {
                isOffline = false;
                Debug.Log((object)"[ServerCredit] ONLINE — enviando checkpoint");
                // Waits for the reconnect checkpoint to finish before the next 3-second poll.
                yield return StartCoroutine(SendCheckpoint());
            }

            yield return new WaitForSeconds(3f);
        }
    }

    private IEnumerator SendCheckpoint()
    {
        if (isBlocked) yield break;

        string baseUrl = string.Empty;
        string deviceId = string.Empty;
        try
        {
            baseUrl = Configs.Instance.Server.Address;
            deviceId = GlobalDatabase.Instance.DeviceID;
        }
        catch
        {
            Debug.Log((object)"[ServerCredit] Configs/GlobalDatabase nao prontos");
            yield break;
        }

        if (string.IsNullOrEmpty(baseUrl) || string.IsNullOrEmpty(deviceId))
        {
            Debug.Log((object)("[ServerCredit] Skip: baseUrl=" + (baseUrl ?? "null") + " deviceId=" + (deviceId ?? "null")));
            yield break;
        }
        if (!baseUrl.StartsWith("http"))
        {
            Debug.Log((object)("[ServerCredit] Skip: baseUrl sem protocolo: " + baseUrl));
            yield break;
        }

        int credits = GlobalDatabase.Instance.Credits;
        Database database = new Database("hallo");
        int totalBet = database.GetApostado();
        int totalWon = database.GetPremiado();

        // Incremented and saved before the request goes out, so a failed or unanswered send still
        // uses up a number.
        checkpointSequence++;
        PlayerPrefs.SetInt("ckpt_seq", checkpointSequence);
        // Milliseconds since the Unix epoch, in UTC.
        long timestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

        // Example: device ABC, 500 credits, 1200 bet, 900 won, seq 7 gives
        // "ABC|500|1200|900|7|<ts>". The same fields, in the same order, are also sent as query
        // parameters next to the signature.
        string payload = $"{deviceId}|{credits}|{totalBet}|{totalWon}|{checkpointSequence}|{timestamp}";
        string signature = CreditsSender.Assinar(payload);

        // The script name is appended directly, so baseUrl must already end with a path separator.
        string url = $"{baseUrl}credito_checkpoint.php" +
                     $"?idprod={Uri.EscapeDataString(deviceId)}" +
                     $"&credito={credits}&apostado={totalBet}&premiado={totalWon}" +
                     $"&seq={checkpointSequence}&ts={timestamp}" +
                     $"&sig={Uri.EscapeDataString(signature)}";

        HTTPRequest request;
        try
        {
            request = new HTTPRequest(new Uri(url));
        }
        catch (Exception e)
        {
            Debug.LogError((object)("[ServerCredit] URI invalida: " + url + " — " + e.Message));
            yield break;
        }
        request.ConnectTimeout = TimeSpan.FromSeconds(ConnectTimeoutSeconds);
        request.Timeout = TimeSpan.FromSeconds(RequestTimeoutSeconds);
        yield return request.Send();

        // With no response, this attempt simply ends. The next timer tick retries with a new
        // sequence number.
        if (request.Response == null)
        {
            Debug.Log((object)("[ServerCredit] Checkpoint #" + checkpointSequence + " sem resposta (url=" + baseUrl + ")"));
            yield break;
        }

        string responseText = request.Response.DataAsText;
        if (string.IsNullOrEmpty(responseText))
            yield break;

        try
        {
            responseText = responseText.Trim();
            if (!responseText.StartsWith("{"))
            {
                Debug.Log((object)("[ServerCredit] Checkpoint #" + checkpointSequence + " resposta nao-JSON: " + (responseText.Length > 80 ? responseText.Substring(0, 80) : responseText)));
                yield break;
            }

            Leguar.TotalJSON.JSON json = Leguar.TotalJSON.JSON.ParseString(responseText);
            bool blocked = false;
            // A missing or non-boolean bloqueado key counts as not blocked.
            try { blocked = json.GetBool("bloqueado"); } catch { }

            if (blocked)
            {
                string reason = string.Empty;
                try { reason = json.GetString("motivo"); } catch { }
                OnServerBlocked(reason);
            }

            // aceito is only logged and does not change any state.
            Debug.Log((object)("[ServerCredit] Checkpoint #" + checkpointSequence + " OK aceito=" + (json.ContainsKey("aceito") ? json.GetBool("aceito").ToString() : "?") + " bloqueado=" + blocked));
        }
        catch (Exception ex)
        {
            Debug.Log((object)("[ServerCredit] Checkpoint parse error: " + ex.Message));
        }
    }

    private void OnDestroy()
    {
        // Only the live instance clears the static, so a duplicate destroyed in Awake leaves the
        // reference intact.
        if ((UnityEngine.Object)instance == (UnityEngine.Object)this)
            instance = null;
    }
}
