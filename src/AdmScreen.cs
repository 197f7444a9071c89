/*
 * Drives an admin panel that shows money in, money out and balance rows, and keeps its open or
 * closed state in step with a server. BuildValue picks the database name, then
 * RefreshBalanceDisplay reads counters from PlayerPrefs and the Database object and writes them as
 * formatted currency into up to five rows. showAdm toggles the panel locally, and SyncServidor
 * applies a remote state. Update watches for visibility changes and reports each one through
 * SendSetLeitura, unless SyncServidor caused it. After a report, remote changes are ignored for
 * SET_READ_TTL seconds.
 */
using System;
using System.Globalization;
using BestHTTP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AdmScreen : MonoBehaviour
{
    public GameObject uiScr;

    public Text[] txtIn;
    public Text[] txtOut;
    public Text[] txtBalance;
    public Text txtID;

    public static AdmScreen Instance;
    CultureInfo info;
    Database database;
    const string TODO = "";
    const string ROULETTE = "roulette";
    const string BACO = "hallo";
    const string dbRoulette = "roulette";
    float StatusApostadoInr;
    float StatusPremiadoInt;

    /// <summary>
    /// Seconds after a locally reported change during which SyncServidor ignores the server, so an
    /// older remote value cannot flip the panel straight back.
    /// </summary>
    const float SET_READ_TTL = 20f;

    /// <summary>
    /// Seeded in Start from the current visibility, so a panel that starts open is not reported as
    /// a change on the first frame.
    /// </summary>
    bool m_lastShowState;
    float m_lockUntil;
    /// <summary>
    /// Set by SyncServidor so that the next transition Update sees is not echoed back to the
    /// server.
    /// </summary>
    bool m_suppressNextTransitionSend;

    void Start()
    {
        database = new Database(BACO);
        database.GetAdmin();
        Instance = this;
        m_lastShowState = uiScr != null && uiScr.activeInHierarchy;

        GlobalDatabase.Instance.OnCreditsUpdate += OnUpdateCredits;
    }

    void OnEnable()
    {
        info = new CultureInfo("pt-BR");
    }

    void OnUpdateCredits(int a)
    {
        BuildValue(a);
    }

    /// <summary>
    /// The int argument is not used; the panel is always rebuilt from stored values.
    /// </summary>
    void BuildValue(int a)
    {
        if (Configs.Instance.isRoulette == false)
        {
            database.nBase = BACO;
            database.GetAdmin();
        }
        else
        {
            database.nBase = dbRoulette;
            database.GetAdmin();
        }

        txtID.text = "ID: " + GlobalDatabase.Instance.DeviceID;

        RefreshBalanceDisplay();
    }
    /// <summary>
    /// The key is the prefix followed by the suffix, so dbRoulette plus "Entrada" reads
    /// "rouletteEntrada". A missing key reads as 0.
    /// </summary>
    static int SafeGetInt(string prefix, string suffix)
    {
        return PlayerPrefs.GetInt(prefix + suffix, 0);
    }

    /// <summary>
    /// Empty or short arrays are skipped, so panels with fewer than five rows still work. In the
    /// Brinde scene the currency symbol, dots and commas are removed, so R$ 1.234,56 shows as
    /// 123456 plus the leftover space.
    /// </summary>
    void SetText(Text[] array, int index, string value)
    {
        if (array == null || index >= array.Length || array[index] == null)
        {
            return;
        }

        if (SceneManager.GetActiveScene().name == "Brinde")
        {
            value = value.Replace("R$", string.Empty)
                         .Replace(".", string.Empty)
                         .Replace(",", string.Empty);
        }

        array[index].text = value;
    }

    /// <summary>
    /// Values are kept in cents, so 12345 formats as R$ 123,45 with the pt-BR culture set in
    /// OnEnable.
    /// </summary>
    string FormatValue(float valueInCents)
    {
        return (valueInCents / 100f).ToString("C", info);
    }

    /// <summary>
    /// The percentage is out over in; for example, in 10000 and out 2500 gives "R$ 75,00 (%Pgto:
    /// 25%)". When in is zero, the ratio is forced to 0 instead of dividing.
    /// </summary>
    string FormatBalance(float inValue, float outValue)
    {
        float ratio = inValue > 0f ? outValue / inValue * 100f : 0f;
        return FormatValue(inValue - outValue) + " (%Pgto: " + Math.Round(ratio, 2) + "%)";
    }

    void ResetTVM()
    {
    }

    float AtualTVM()
    {
        StatusApostadoInr = PlayerPrefs.GetInt("TVMSeries-Apostado");
        StatusPremiadoInt = PlayerPrefs.GetInt("TVMSeries-Premiado");

        return StatusPremiadoInt / StatusApostadoInr;
    }

    /// <summary>
    /// Row 0 is the main counter, row 1 the partial counter, row 2 the database bet and prize
    /// figures, row 3 roulette, and row 4 the combined totals.
    /// </summary>
    void RefreshBalanceDisplay()
    {
        database.GetAdmin();

        float pokerIn = SafeGetInt(string.Empty, "Entrada");
        float pokerOut = SafeGetInt(string.Empty, "Saida");
        float pokerPartialIn = SafeGetInt(string.Empty, "EntradaParcial");
        float pokerPartialOut = SafeGetInt(string.Empty, "SaidaParcial");

        float rouletteIn = SafeGetInt(dbRoulette, "Entrada");
        float rouletteOut = SafeGetInt(dbRoulette, "Saida");

        float totalIn = pokerIn + rouletteIn;
        float totalOut = pokerOut + rouletteOut;

        float apostado = database.GetApostado();
        float premiado = database.GetPremiado();

        // With five rows, row 4 already shows the totals, so row 0 shows the poker side only; with
        // pokerIn 5000 and rouletteIn 3000, row 0 reads R$ 50,00 instead of R$ 80,00.
        bool aggregateVisible = txtIn != null && txtIn.Length >= 5;
        float displayIn = aggregateVisible ? pokerIn : totalIn;
        float displayOut = aggregateVisible ? pokerOut : totalOut;

        // Linhas de dinheiro
        SetText(txtIn, 0, FormatValue(displayIn));
        SetText(txtOut, 0, FormatValue(displayOut));
        SetText(txtBalance, 0, FormatBalance(displayIn, displayOut));

        SetText(txtIn, 1, FormatValue(pokerPartialIn));
        SetText(txtOut, 1, FormatValue(pokerPartialOut));
        SetText(txtBalance, 1, FormatBalance(pokerPartialIn, pokerPartialOut));

        SetText(txtIn, 2, FormatValue(apostado));
        SetText(txtOut, 2, FormatValue(premiado));
        SetText(txtBalance, 2, FormatBalance(apostado, premiado));

        SetText(txtIn, 3, FormatValue(rouletteIn));
        SetText(txtOut, 3, FormatValue(rouletteOut));
        SetText(txtBalance, 3, FormatBalance(rouletteIn, rouletteOut));

        SetText(txtIn, 4, FormatValue(totalIn));
        SetText(txtOut, 4, FormatValue(totalOut));
        SetText(txtBalance, 4, FormatBalance(totalIn, totalOut));
    }

    /// <summary>
    /// Does nothing in the Login or Start scenes, or while PixManager.PixAberto is set. Values are
    /// refreshed only on opening, and the server is told about the change later by Update, not
    /// here.
    /// </summary>
    public void showAdm()
    {
        if (SceneManager.GetActiveScene().name == "Login" ||
            SceneManager.GetActiveScene().name == "Start" ||
            PixManager.PixAberto)
        {
            return;
        }

        uiScr.SetActive(!uiScr.activeInHierarchy);

        if (uiScr.activeInHierarchy)
        {
            BuildValue(0); // valor 0 só para reatualizar o painel
        }
    }

    /// <summary>Aplica estado remoto sem devolver set_leitura (evita loop).</summary>
    public void SyncServidor(string valor)
    {
        // Any value other than "1" means hide.
        if (uiScr == null || Time.unscaledTime < m_lockUntil)
        {
            return;
        }

        bool show = valor == "1";

        // When the state already matches, no flag is set, so the next local toggle is still
        // reported.
        if (show == uiScr.activeInHierarchy)
        {
            return;
        }

        m_suppressNextTransitionSend = true;
        showAdm();

        // If showAdm refused to toggle, the flag is cleared; otherwise it would swallow the report
        // of a later, unrelated local change.
        if (uiScr.activeInHierarchy != show)
        {
            m_suppressNextTransitionSend = false;
        }
    }

    /// <summary>
    /// Polls visibility every frame, so a change from any source is caught. The first changed frame
    /// either consumes the suppress flag or reports the change and starts the lock window.
    /// </summary>
    void Update()
    {
        if (uiScr == null)
        {
            return;
        }

        bool current = uiScr.activeInHierarchy;
        if (current == m_lastShowState)
        {
            return;
        }

        m_lastShowState = current;

        if (m_suppressNextTransitionSend)
        {
            m_suppressNextTransitionSend = false;
            return;
        }

        m_lockUntil = Time.unscaledTime + SET_READ_TTL;
        SendSetLeitura(current);
    }

    /// <summary>
    /// Sends the device ID and 1 or 0 to set_leitura.php. It is skipped when the config or device
    /// ID is missing. Failed responses and exceptions, such as a malformed URI, are only logged,
    /// and there is no retry.
    /// </summary>
    void SendSetLeitura(bool show)
    {
        try
        {
            if (Configs.Instance == null || GlobalDatabase.Instance == null
                || string.IsNullOrEmpty(GlobalDatabase.Instance.DeviceID))
            {
                return;
            }

            string url = Configs.Instance.Server.Address
                         + "set_leitura.php?idprod=" + GlobalDatabase.Instance.DeviceID
                         + "&valor=" + (show ? "1" : "0");

            HTTPRequest request = new HTTPRequest(new Uri(url), (req, response) =>
            {
                if (response == null || !response.IsSuccess)
                {
                    Debug.Log("[AdmScreen] set_leitura sem resposta: " + url);
                }
            });

            request.Send();
        }
        catch (Exception e)
        {
            Debug.Log("[AdmScreen] set_leitura falhou: " + e.Message);
        }
    }
}
