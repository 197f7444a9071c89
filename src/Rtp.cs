using UnityEngine;
using Leguar.TotalJSON;

/// <summary>
/// Controle de RTP (Return To Player). Contabiliza, por conta, o total apostado
/// e o total devolvido por premios.
/// </summary>
public static class Rtp
{
    // Janela de apostas por conta, fracao da reserva e reserva minima.
    private const double ACCOUNT_LIMIT = 200000d;
    /// <summary>
    /// Reserve fraction of the target inside the window.
    /// </summary>
    private const double RTP_TARGET    = 0.02;
    private const double RAMP_PLATEAU  = 500d;

    private const string PREF_APOSTADO = "rtp-apostado";
    private const string PREF_PREMIADO = "rtp-premiado";

    private static double apostado;
    private static double premiado;
    private static bool loaded;
    private static string explicitConta;
    private static string currentConta;

    // Conta usada no saldo. Se nao definida manualmente, usa o nome da cena ativa
    // (um slot apostado por slot).
    public static string Conta
    {
        get { return GetConta(); }
        set { explicitConta = string.IsNullOrEmpty(value) ? null : value; }
    }

    private static string GetConta()
    {
        if (!string.IsNullOrEmpty(explicitConta)) return explicitConta;
        try
        {
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        }
        catch
        {
            return string.Empty;
        }
    }

    private static string PrefKey(string basePrefix, string conta)
    {
        // An empty account name uses the bare key, so a missing scene name shares one unsuffixed
        // total.
        return string.IsNullOrEmpty(conta) ? basePrefix : basePrefix + "|" + conta;
    }

    // Registra aposta (sempre chamar com o valor bruto, antes de reters)
    public static void Apostou(int valor)
    {
        if (valor <= 0) return;
        Load();
        apostado += valor;

        // Ao passar do limite, reduz apostado e premiado na mesma proporcao,
        // mantendo o RTP da janela.
        if (apostado > ACCOUNT_LIMIT)
        {
            // Both totals are scaled together so the ratio is kept. For example, wagered 200100
            // with paid 150000 become 200000 and about 149925.
            double ratio = ACCOUNT_LIMIT / apostado;
            apostado *= ratio;
            premiado *= ratio;
        }

        Persiste();
    }

    // Registra pagamento ao jogador (vitorias, freegames, bonus)
    public static void Premiou(int valor)
    {
        if (valor <= 0) return;
        Load();
        premiado += valor;

        Persiste();
    }

    // Alvo de RTP em fracao (0.60..0.90), lido de hallo-dificul a cada consulta.
    public static float Alvo
    {
        get
        {
            int d = PlayerPrefs.GetInt("hallo-dificul", 70);
            // Values are clamped, so 55 reads as 0.60 and 95 as 0.90.
            if (d < 60) d = 60; if (d > 90) d = 90;
            return d / 100f;
        }
    }

    // RTP atual da conta
    public static float Atual
    {
        get
        {
            Load();
            // With no wagers, the current RTP reports the target, so nothing looks over or under.
            if (apostado <= 0d) return Alvo;
            return (float)(premiado / apostado);
        }
    }

    // Saldo restante para fechar a janela no RTP alvo
    public static int Saldo
    {
        get
        {
            Load();
            // This can be negative when payouts already exceed the target. For example, target
            // 0.70, wagered 1000 and paid 600 give 100.
            return (int)(Alvo * apostado - premiado);
        }
    }

    // Reserva acima do alvo: fracao RTP_TARGET do alvo na janela, no minimo RAMP_PLATEAU
    private static double ReserveLimit()
    {
        // With the 0.70 default, the reserve is 200000 × 0.70 × 0.02 = 2800. It never drops below
        // 500.
        double reserve = ACCOUNT_LIMIT * Alvo * RTP_TARGET;
        return reserve < RAMP_PLATEAU ? RAMP_PLATEAU : reserve;
    }

    // Pode devolver 'valor' ao jogador sem passar do saldo mais a reserva?
    public static bool PodePagar(int valor)
    {
        if (!Ligado)
            return MotorAntigo(valor > 0 ? valor : 0);

        // A zero or negative amount is always allowed under the new engine.
        if (valor <= 0) return true;
        // Using the example balance of 100, this allows payouts up to 100 + 2800 = 2900.
        return valor <= Saldo + ReserveLimit();
    }

    // O jogo precisa pagar neste momento?
    // No novo motor: o saldo abaixo do alvo passou da reserva.
    public static bool PrecisaPagar()
    {
        if (!Ligado)
            return MotorAntigo(0);

        return Saldo > ReserveLimit();
    }

    // Interruptor da matematica nova x antiga:
    // 1 = matematica nova (RTP controlado); 0 = antiga (retencao). Padrao 1 = novo.
    private const string FLAG_NOVO = "rtp_novo";
    public static bool Ligado
    {
        get { return PlayerPrefs.GetInt(FLAG_NOVO, 1) == 1; }
    }

    // Aplica o parametro vindo da configuracao.
    public static void AplicarParametro(JSON config)
    {
        int v = 1; // sem o campo = matematica nova
        try
        {
            if (config != null && config.ContainsKey(FLAG_NOVO))
            {
                int pv;
                // Only a parsable 0 selects the old engine. Any other value, a missing field or a
                // parse error selects the new one.
                v = int.TryParse(config.GetString(FLAG_NOVO), out pv) && pv == 0 ? 0 : 1;
            }
        }
        catch { v = 1; }
        // PlayerPrefs is written and logged only when the flag actually changes.
        if (PlayerPrefs.GetInt(FLAG_NOVO, 1) == v) return;
        PlayerPrefs.SetInt(FLAG_NOVO, v);
        PlayerPrefs.Save();
        Debug.Log("[RTP] matematica " + (v == 1 ? "NOVA (RTP controlado)" : "ANTIGA (retencao)"));
    }

    // Motor antigo (retencao): segura o jogador se o lado da casa passou o alvo e nao pode pagar.
    private static bool MotorAntigo(int valor)
    {
        int entrada = PlayerPrefs.GetInt("hallo-entrada", 0);
        // With no recorded intake, the old engine always allows payment.
        if (entrada <= 0) return true;
        int saida = PlayerPrefs.GetInt("hallo-saida", 0);
        int credit = GlobalDatabase.Instance != null ? GlobalDatabase.Instance.Credits : 0;
        float incremento = PlayerPrefs.GetFloat("hallo-IncSlot4", 0f);
        float neg = saida + credit + valor + incremento;
        // Uses the percent of intake already given out plus this amount. For example, intake 1000,
        // out 300, credits 100 and amount 50 give 45%, which fails the default limit of 40.
        float pct = 100f * (neg / entrada);
        return pct <= PlayerPrefs.GetInt("hallo-dificul", 40);
    }

    // Teto do premio numa jogada: saldo mais a reserva, nunca negativo
    public static int TetoDoGiro()
    {
        int cap = (int)(Saldo + ReserveLimit());
        // Clamped at 0, so a large overpayment never yields a negative cap.
        return cap < 0 ? 0 : cap;
    }

    private static void Load()
    {
        string conta = GetConta();
        // Totals are cached per account. A scene change with the default account reloads them from
        // that scene's keys.
        if (loaded && conta == currentConta) return;
        loaded = true;
        currentConta = conta;
        apostado = PlayerPrefs.GetFloat(PrefKey(PREF_APOSTADO, conta), 0f);
        premiado = PlayerPrefs.GetFloat(PrefKey(PREF_PREMIADO, conta), 0f);
    }

    // Grava o saldo da conta carregada
    public static void Persiste()
    {
        // Nothing is written before the first Load, so the defaults never overwrite stored totals.
        if (!loaded) return;
        // These values are stored as floats, so large totals lose precision. PlayerPrefs.Save is
        // not called here.
        PlayerPrefs.SetFloat(PrefKey(PREF_APOSTADO, currentConta), (float)apostado);
        PlayerPrefs.SetFloat(PrefKey(PREF_PREMIADO, currentConta), (float)premiado);
    }

    // Zera o saldo da conta
    public static void Zera()
    {
        apostado = 0d;
        premiado = 0d;
        loaded = true;
        // Resets only the current account's keys; other accounts keep their totals.
        currentConta = GetConta();
        PlayerPrefs.SetFloat(PrefKey(PREF_APOSTADO, currentConta), 0f);
        PlayerPrefs.SetFloat(PrefKey(PREF_PREMIADO, currentConta), 0f);
    }
}
