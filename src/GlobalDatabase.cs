/*
 * Keeps the machine's credit wallet and entry and exit meters in PlayerPrefs, keys prefixed by
 * baseName, behind properties whose setters save at once. Money moves through IncreaseEntrada and
 * CashOut: each bumps the total, virtual and partial meters together, reports the amount with an
 * origin code and label to CreditsSender when one exists, logs through LogCredito and raises
 * OnLeituraUpdate. The static MarcaOrigem methods set those labels beforehand for a 30-second
 * window. ClearVirtual and ZeraGeral reset at two depths, and PrepararReset and AposReset bracket
 * a reset to carry the credit sequence and install id across it.
 */
using UnityEngine;
using System.Collections;
using static TorveRo.Databases;
using UnityEngine.SceneManagement;



public class GlobalDatabase : MonoBehaviour
{

    public bool RoletaMulti;

    public event System.Action<int> OnCreditsUpdate;
    public event System.Action OnLeituraUpdate;


    // Chaves das informações utilizadas
    const string Username_k = "username";
    const string DeviceID_k = "dispositivo";
    const string Credits_k = "Credits";
    const string Entrada_k = "Entrada";
    const string Saida_k = "Saida";
    const string EntradaVirtual_k = "EntradaVirtual";
    const string SaidaVirtual_k = "SaidaVirtual";

    public string baseName = string.Empty;

    static float _lastEntradaOriginTime;
    static string _lastEntradaOrigin = null;
    static float _lastSaidaOriginTime;
    static string _lastSaidaOrigin = null;

    static GlobalDatabase exe;
    /// <summary>
    /// Finds the scene's GlobalDatabase on first use and caches it; Unity's boolean test on a
    /// destroyed object is false, so a destroyed instance triggers a fresh search.
    /// </summary>
    public static GlobalDatabase Instance
    {
        get
        {
            if(!exe) exe = GameObject.FindObjectOfType<GlobalDatabase>();
            return exe;
        }
    }

    public string Username
    {
        get
        {
            return PlayerPrefs.GetString(Username_k, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(Username_k, value);
            PlayerPrefs.Save();
        }
    }

    public string DeviceID
    {
        get
        {
            return PlayerPrefs.GetString(DeviceID_k, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(DeviceID_k, value);
            PlayerPrefs.Save();
        }
    }

    public bool IsRegistered
    {
        get
        {
            return !string.IsNullOrEmpty(Username);
        }
    }

    /// <summary>
    /// Unlike the other counters, the setter saves through PrefsDisco.Salvar and then notifies
    /// OnCreditsUpdate subscribers with the new value.
    /// </summary>
    public int Credits
    {
        get
        {
            return PlayerPrefs.GetInt(baseName + Credits_k);
        }
        set
        {
            PlayerPrefs.SetInt(baseName + Credits_k, value);
            PrefsDisco.Salvar();
            if(OnCreditsUpdate != null)
            {
                OnCreditsUpdate(value);
            }
        }
    }

    public int Entrada
    {
        get
        {
            return PlayerPrefs.GetInt(baseName + Entrada_k);
        }
        set
        {
            PlayerPrefs.SetInt(baseName + Entrada_k, value);
            PlayerPrefs.Save();
        }
    }
    public int Saida
    {
        get
        {
            return PlayerPrefs.GetInt(baseName + Saida_k);
        }
        set
        {
            PlayerPrefs.SetInt(baseName + Saida_k, value);
            PlayerPrefs.Save();
        }
    }
    public int EntradaParcial
    {
        get
        {
            return PlayerPrefs.GetInt(baseName + "EntradaParcial");
        }
        set
        {
            print(value);
            PlayerPrefs.SetInt(baseName + "EntradaParcial", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Only the partial meters are zeroed here; totals, virtual meters and credits are left alone.
    /// </summary>
    public void ZeraParcial()
    {
        PlayerPrefs.SetInt(baseName + "EntradaParcial", 0);
        PlayerPrefs.SetInt(baseName + "SaidaParcial", 0);
        PlayerPrefs.Save();
    }

    // Zera a carteira e devolve a sequencia de creditos e o id de instalacao,
    // para que AposReset possa grava-los de volta.
    public void PrepararReset(out int seq, out string installId)
    {
        // ZeraGeral runs before the sequence is read, so any meter totals it reports to
        // CreditsSender are sent before the caller gets the values back.
        ZeraGeral();
        seq = PlayerPrefs.GetInt("CredSeq", 0);
        installId = CreditsSender.InstallId;
    }

    // Regrava a sequencia de creditos e o id de instalacao guardados em PrepararReset.
    public void AposReset(int seq, string installId)
    {
        PlayerPrefs.SetInt("CredSeq", seq);
        PlayerPrefs.SetString("InstallId", installId);
        PlayerPrefs.Save();
        if (CreditsSender.instance != null) CreditsSender.instance.Persistir();
    }

    public void ZeraGeral()
    {
        LogCredito.Reg("ZERAR_TOTAL", "antes: entrada=" + Entrada + " saida=" + Saida);
        // Totals are reported with code 91 for entry and 92 for exit only when a DeviceID is
        // stored, a CreditsSender exists and at least one total is positive; both codes are sent
        // even if one of them is zero.
        if (CreditsSender.instance != null && !string.IsNullOrEmpty(DeviceID))
        {
            if (Entrada > 0 || Saida > 0)
            {
                CreditsSender.instance.AddNewCredit(Entrada, 91);
                CreditsSender.instance.AddNewCredit(Saida, 92);
            }
        }
        // Totals are zeroed without their setters; the save comes later from ZeraParcial, and
        // setting Credits to 0 also fires OnCreditsUpdate.
        PlayerPrefs.SetInt(baseName + Entrada_k, 0);
        PlayerPrefs.SetInt(baseName + Saida_k, 0);
        Credits = 0;
        ZeraParcial();
    }

    public int SaidaParcial
    {
        get
        {
            return PlayerPrefs.GetInt(baseName + "SaidaParcial");
        }
        set
        {
            PlayerPrefs.SetInt(baseName + "SaidaParcial", value);
            PlayerPrefs.Save();
        }
    }

    public int EntradaVirtual
    {
        get
        {
            return PlayerPrefs.GetInt(baseName + EntradaVirtual_k);
        }
        set
        {
            PlayerPrefs.SetInt(baseName + EntradaVirtual_k, value);
            PlayerPrefs.Save();
        }
    }
    public int SaidaVirtual
    {
        get
        {
            return PlayerPrefs.GetInt(baseName + SaidaVirtual_k);
        }
        set
        {
            PlayerPrefs.SetInt(baseName + SaidaVirtual_k, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>origem: 2=site, 3=pix, 4=codigo; as demais usam a origem marcada (30s) ou "teclado"</summary>
    public void IncreaseEntrada(int value, int origem = 1)
    {
        Entrada += value;
        EntradaVirtual += value;
        EntradaParcial += value;
        // Codes 2, 3 and 4 fix the label; any other code uses the label from MarcaOrigemEntrada if
        // it was set less than 30 real-time seconds ago, else teclado. Example: marked nota at
        // 100s, an entry at 120s gives nota, while one at 135s gives teclado.
        string orig = origem == 2 ? "site"
            : origem == 3 ? "pix"
            : origem == 4 ? "codigo"
            : (_lastEntradaOrigin != null && (Time.realtimeSinceStartup - _lastEntradaOriginTime) < 30f) ? _lastEntradaOrigin : "teclado";
        // The mark is cleared after every entry, so one mark labels at most one entry.
        _lastEntradaOrigin = null;
        if (CreditsSender.instance != null) CreditsSender.instance.AddNewCredit(value, origem, orig);
        LogCredito.Reg("ENTRADA", "+" + value + " total=" + Entrada + " parcial=" + EntradaParcial + " virtual=" + EntradaVirtual);
        // In a scene whose name contains GameMenu the amount is held for RescuePendingEntrada;
        // each new entry overwrites, not adds to, the held value.
        if (SceneManager.GetActiveScene().name.Contains("GameMenu") == true)
        {
            entrada_parcial_temp = value;
        }
        if (OnLeituraUpdate != null)
        {
            OnLeituraUpdate();
        }
    }

    /// <summary>
    /// Marca a origem da proxima entrada. O proximo
    /// IncreaseEntrada dentro de uma janela de 30s usa esta etiqueta; se nada
    /// chegar a janela expira e fica "teclado".
    /// </summary>
    public static void MarcaOrigemEntrada(string origem)
    {
        _lastEntradaOrigin = origem;
        _lastEntradaOriginTime = Time.realtimeSinceStartup;
    }

    public static void MarcaOrigemSaida(string origem)
    {
        _lastSaidaOrigin = origem;
        _lastSaidaOriginTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Credits drop to zero on every cash-out, whatever saidaValor is; only a positive amount is
    /// reported to CreditsSender, with code 9 and the same 30-second label rule as entries.
    /// </summary>
    public void CashOut(int saidaValor)
    {
        Saida += saidaValor;
        SaidaVirtual += saidaValor;
        SaidaParcial += saidaValor;
        Credits = 0;
        if (saidaValor > 0 && CreditsSender.instance != null)
            CreditsSender.instance.AddNewCredit(saidaValor, 9, _lastSaidaOrigin != null && (Time.realtimeSinceStartup - _lastSaidaOriginTime) < 30f ? _lastSaidaOrigin : "teclado");
        // Cleared even when nothing was reported, so a mark never carries over to a later
        // cash-out.
        _lastSaidaOrigin = null;
        LogCredito.Reg("SAIDA", "+" + saidaValor + " total=" + Saida + " parcial=" + SaidaParcial + " virtual=" + SaidaVirtual);
        if (OnLeituraUpdate != null) OnLeituraUpdate();
    }

    /// <summary>
    /// Zeroes only the virtual and partial meters; the official Entrada and Saida totals and
    /// Credits stay, and the log line keeps both sets of values from before the clear.
    /// </summary>
    public void ClearVirtual(Database database = null)
    {
        LogCredito.Reg("ZERAR_VIRTUAL", "antes: entradaV=" + EntradaVirtual + " saidaV=" + SaidaVirtual + " (oficial entrada=" + Entrada + " saida=" + Saida + ")");
        SaidaVirtual = 0;
        EntradaVirtual = 0;

        CurrentDatabase(database);
        StaticDatabase();
        ZeraParcial();

        if (OnLeituraUpdate != null)
        {
            OnLeituraUpdate();
        }
    }

    /// <summary>
    /// With no database passed in, a new Database named hallo is built just for this clear.
    /// </summary>
    void CurrentDatabase(Database database)
    {
        // Avoids succesive instantiation
        if (ReferenceEquals(database, null))
        {
            database = new Database("hallo");
        }
        database.ClearVirtual();
    }

    void StaticDatabase()
    {
        // Any exception from the two static clears is swallowed, so ClearVirtual still zeroes the
        // partial meters and raises OnLeituraUpdate.
        try
        {
            Player.ClearVirtual();
            TorveRo.Databases.TorveRo.ClearVirtual();
        }
        catch
        {
        }
    }

    int entrada_parcial_temp = 0;
    /// <summary>
    /// Returns the amount held by IncreaseEntrada and resets it to 0, so a second call without a
    /// new entry returns 0.
    /// </summary>
    public int RescuePendingEntrada()
    {
        int temp = entrada_parcial_temp;
        entrada_parcial_temp = 0;
        return temp;
    }

    IEnumerator Start()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
        }
    }

    void ImprimeValor()
    {
        Debug.Log("GLOBAL - Ent: " + Entrada + " - Sai: " + Saida + " - EntV: " + EntradaVirtual + " - SaiV: " + SaidaVirtual);
    }

    void ImprimeTVM()
    {
        int entrada = PlayerPrefs.GetInt("TVMSeries-Entrada", 0);
        int saida = PlayerPrefs.GetInt("TVMSeries-Saida", 0);
        Debug.Log("TVM - Ent: " + entrada + " - Sai: " + saida);

    }

    void ImprimeHallo()
    {
        int entrada = PlayerPrefs.GetInt("hallo-entrada");
        int saida = PlayerPrefs.GetInt("hallo-saida");

        Debug.Log("HALLO - Ent: " + entrada + " - Sai: " + saida);
    }

    void Awake()
    {
        MigrarCarteiraDedicada();
        // Na primeira execucao deste build zera o Virtual local (flag persistida -> roda so 1x por maquina).
        if (PlayerPrefs.GetInt("clearedVirtualOnUpgrade_v1", 0) == 0)
        {
            ClearVirtual();
            PlayerPrefs.SetInt("clearedVirtualOnUpgrade_v1", 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Migracao ONE-TIME: soma o "rouletteCredits" legado no "Credits" e zera o legado;
    /// roda so' uma vez por maquina (flag migrouCarteiraRoleta).
    /// </summary>
    static void MigrarCarteiraDedicada()
    {
        if (PlayerPrefs.GetInt("migrouCarteiraRoleta", 0) == 1) return; // ja migrou nesta maquina
        int legado = PlayerPrefs.GetInt("rouletteCredits", 0);
        if (legado > 0)
        {
            // Reads and writes the bare Credits key, without baseName, so it matches the Credits
            // property only while baseName is empty. Example: Credits 50 and rouletteCredits 20
            // become 70 and 0.
            int credits = PlayerPrefs.GetInt(Credits_k, 0);
            PlayerPrefs.SetInt(Credits_k, credits + legado);
            PlayerPrefs.SetInt("rouletteCredits", 0);
            LogCredito.Reg("MIGRACAO_CARTEIRA_ROLETA", "+" + legado + " de rouletteCredits -> Credits (era " + credits + ", ficou " + (credits + legado) + ")");
        }
        // The flag is set even when there was nothing to move, so a legacy balance written later
        // is never migrated.
        PlayerPrefs.SetInt("migrouCarteiraRoleta", 1);
        PlayerPrefs.Save();
    }
}
