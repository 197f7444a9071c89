using UnityEngine;

/// <summary>
/// Dados de uma base de jogos ("hallo", "roulette"...) no PlayerPrefs, cada chave com o prefixo
/// "base-". O credito e a carteira unica da maquina (GlobalDatabase); entrada, saida, apostado,
/// premiado, acumulados e as travas ficam por base. Serve criada com new e como componente.
/// </summary>
[System.Serializable]
public class Database : MonoBehaviour
{
    public string nBase = "hallo";

    // percentual da aposta que vai para os acumulados
    public double acupor;

    public Database()
    {
    }

    public Database(string nBase)
    {
        this.nBase = nBase;
        GetAdmin();
    }

    string Chave(string nome)
    {
        return nBase + "-" + nome;
    }

    public static int SafeInt(string valor)
    {
        int v;
        return int.TryParse(valor, out v) ? v : 0;
    }

    /// <summary>Recarrega os parametros do operador guardados para esta base.</summary>
    public void GetAdmin()
    {
        acupor = PlayerPrefs.GetFloat(Chave("acupor"), 0f);
    }

    public int GetCredito()
    {
        return GlobalDatabase.Instance != null ? GlobalDatabase.Instance.Credits : PlayerPrefs.GetInt("Credits", 0);
    }

    void GravarCredito(int valor)
    {
        if (GlobalDatabase.Instance != null)
            GlobalDatabase.Instance.Credits = valor;
        else
        {
            PlayerPrefs.SetInt("Credits", valor);
            PrefsDisco.Salvar();
        }
    }

    /// <summary>
    /// Credito que entrou por fora do jogo. origem: 1 teclado/noteiro, 2 site, 3 pix, 4 codigo.
    /// </summary>
    public void InsertCreditsFromExternal(int valor, int origem)
    {
        PlayerPrefs.SetInt(Chave("entrada"), PlayerPrefs.GetInt(Chave("entrada"), 0) + valor);
        GravarCredito(GetCredito() + valor);
        if (GlobalDatabase.Instance != null)
            GlobalDatabase.Instance.IncreaseEntrada(valor, origem);
        PrefsDisco.Salvar();
    }

    /// <summary>Paga todo o credito: soma na saida desta base e na da maquina, e zera o credito.</summary>
    public void CashOut()
    {
        int credito = GetCredito();
        PlayerPrefs.SetInt(Chave("saida"), PlayerPrefs.GetInt(Chave("saida"), 0) + credito);
        if (GlobalDatabase.Instance != null)
            GlobalDatabase.Instance.CashOut(credito);
        else
            GravarCredito(0);
        PrefsDisco.Salvar();
    }

    public void IncreasePremiado(int valor)
    {
        PlayerPrefs.SetInt(Chave("premiado"), GetPremiado() + valor);
        PrefsDisco.Salvar();
        Rtp.Premiou(valor);
        if (OnPremiadoUpdate != null) OnPremiadoUpdate(valor);
    }

    public int GetApostado()
    {
        return PlayerPrefs.GetInt(Chave("apostado"), 0);
    }

    public int GetPremiado()
    {
        return PlayerPrefs.GetInt(Chave("premiado"), 0);
    }

    /// <summary>Zera a leitura virtual desta base: apostado e premiado.</summary>
    public void ClearVirtual()
    {
        PlayerPrefs.SetInt(Chave("apostado"), 0);
        PlayerPrefs.SetInt(Chave("premiado"), 0);
        PrefsDisco.Salvar();
    }

    /// <summary>Valor do acumulado n (0 a 5).</summary>
    public double GetAcumulado(int n)
    {
        return PlayerPrefs.GetFloat(Chave("acum" + (n + 1)), 0f);
    }

    /// <summary>Trava dos acumulados mandada pelo servidor; -1 = travado.</summary>
    public int GetDestrava()
    {
        return PlayerPrefs.GetInt(Chave("destrava"), 0);
    }

    public void SetDestrava(int valor)
    {
        PlayerPrefs.SetInt(Chave("destrava"), valor);
        PlayerPrefs.Save();
    }

    public int GetDestrava2()
    {
        return PlayerPrefs.GetInt(Chave("destrava2"), 0);
    }

    public void SetDestrava2(int valor)
    {
        PlayerPrefs.SetInt(Chave("destrava2"), valor);
        PlayerPrefs.Save();
    }

    /// <summary>Sigla da base mostrada na tela de parametros ("hallo" -> "HALLO").</summary>
    public string pegaSigla()
    {
        return nBase.ToUpper();
    }

    /// <summary>Dificuldade (0 a 100); a retencao e 100 menos ela.</summary>
    public int dificul()
    {
        return PlayerPrefs.GetInt(Chave("dificul"), 70);
    }

    public void SetDificul(int valor)
    {
        PlayerPrefs.SetInt(Chave("dificul"), valor);
        PlayerPrefs.Save();
    }

    public void SetAcuPor(double valor)
    {
        acupor = valor;
        PlayerPrefs.SetFloat(Chave("acupor"), (float)valor);
        PlayerPrefs.Save();
    }

    /// <summary>Grava o valor do acumulado n (0 a 5), lido por GetAcumulado.</summary>
    public void SetAcumulado(int n, double valor)
    {
        PlayerPrefs.SetFloat(Chave("acum" + (n + 1)), (float)valor);
        PlayerPrefs.Save();
    }

    // Inicial (minimo) e maximo dos acumulados 1 a 3, guardados como texto em "base-Acum1Ini"...
    double LerValor(string nome)
    {
        double v;
        return double.TryParse(PlayerPrefs.GetString(Chave(nome), "0"), System.Globalization.NumberStyles.Float,
            System.Globalization.CultureInfo.InvariantCulture, out v) ? v : 0d;
    }

    void GravarValor(string nome, double valor)
    {
        PlayerPrefs.SetString(Chave(nome), valor.ToString(System.Globalization.CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    public double acum1ini { get { return LerValor("Acum1Ini"); } }
    public double acum2ini { get { return LerValor("Acum2Ini"); } }
    public double acum3ini { get { return LerValor("Acum3Ini"); } }
    public double acum1max { get { return LerValor("Acum1Max"); } }
    public double acum2max { get { return LerValor("Acum2Max"); } }
    public double acum3max { get { return LerValor("Acum3Max"); } }

    public void SetAcum1Ini(double valor) { GravarValor("Acum1Ini", valor); }
    public void SetAcum2Ini(double valor) { GravarValor("Acum2Ini", valor); }
    public void SetAcum3Ini(double valor) { GravarValor("Acum3Ini", valor); }
    public void SetAcum1Max(double valor) { GravarValor("Acum1Max", valor); }
    public void SetAcum2Max(double valor) { GravarValor("Acum2Max", valor); }
    public void SetAcum3Max(double valor) { GravarValor("Acum3Max", valor); }

    public double acum4ini { get { return LerValor("Acum4Ini"); } }
    public double acum4max { get { return LerValor("Acum4Max"); } }
    // Acumulado 6 (o do bingo), em centavos.
    public double acum6ini { get { return LerValor("Acum6Ini"); } }
    public double acum6max { get { return LerValor("Acum6Max"); } }

    public void SetAcum4Ini(double valor) { GravarValor("Acum4Ini", valor); }
    public void SetAcum4Max(double valor) { GravarValor("Acum4Max", valor); }
    public void SetAcum6Ini(double valor) { GravarValor("Acum6Ini", valor); }
    public void setAcum6Max(double valor) { GravarValor("Acum6Max", valor); }

    /// <summary>Centavos de um credito do bingo, mandado pelo servidor (centavosbingo).</summary>
    public int GetCentavosBingo()
    {
        return PlayerPrefs.GetInt(Chave("centavosbingo"), 1);
    }

    public void SetCentavosBingo(int valor)
    {
        PlayerPrefs.SetInt(Chave("centavosbingo"), valor);
        PlayerPrefs.Save();
    }

    public int GetMatematicaSlot()
    {
        return PlayerPrefs.GetInt(Chave("matematicaSlot"), 0);
    }

    public void SetMatematicaSlot(int valor)
    {
        PlayerPrefs.SetInt(Chave("matematicaSlot"), valor);
        PlayerPrefs.Save();
    }

    public int GetModoSlot()
    {
        return PlayerPrefs.GetInt(Chave("modoSlot"), 0);
    }

    public void SetModoSlot(int valor)
    {
        PlayerPrefs.SetInt(Chave("modoSlot"), valor);
        PlayerPrefs.Save();
    }

    /// <summary>Se o credito entra pelo teclado (e o botao cobrar aparece), mandado pelo servidor.</summary>
    public bool GetCreditosPorTeclado()
    {
        return PlayerPrefs.GetInt(Chave("creditoteclado"), 1) == 1;
    }

    public void SetCreditosPorTeclado(bool valor)
    {
        PlayerPrefs.SetInt(Chave("creditoteclado"), valor ? 1 : 0);
        PlayerPrefs.Save();
    }

    // Avisam a cada aposta e premio (o LeituraSender manda o resumo da base ao servidor).
    public static event System.Action<int> OnApostadoUpdate;
    public static event System.Action<int> OnPremiadoUpdate;

    /// <summary>Soma a aposta no apostado desta base e na conta do RTP.</summary>
    public void IncreaseApostado(int valor)
    {
        PlayerPrefs.SetInt(Chave("apostado"), GetApostado() + valor);
        PrefsDisco.Salvar();
        Rtp.Apostou(valor);
        if (OnApostadoUpdate != null) OnApostadoUpdate(valor);
    }

    /// <summary>Grava o credito da maquina (a carteira unica).</summary>
    public void SetCredito(int valor)
    {
        GravarCredito(valor);
    }

    /// <summary>Grava o credito de um jogo que conta em moedas, mantendo o resto abaixo de uma moeda que a carteira ja tinha.</summary>
    public void SetCredito(int moedas, int moeda)
    {
        GravarCredito(moedas * moeda + GetCredito() % moeda);
    }

    // Credito do bingo desta base; negativo quando um premio ainda nao foi devolvido (lastPrizeBingo).
    public double GetCreditoBingo()
    {
        return PlayerPrefs.GetInt(Chave("creditoBingo"), 0);
    }

    public void SetCreditoBingo(int valor)
    {
        PlayerPrefs.SetInt(Chave("creditoBingo"), valor);
        PlayerPrefs.Save();
    }

    /// <summary>O acumulado do bingo (o 5) volta ao valor inicial (acum6ini) depois de pago.</summary>
    public void ResetAcumBingo()
    {
        SetAcumulado(5, acum6ini);
    }

    // Fundo efetivo dos acumulados do slot: o que as apostas ja separaram para paga-los (em
    // creditos). Sem indice e o fundo geral; 1 a 4 sao os de cada acumulado.
    public double GetAcumefect()
    {
        return PlayerPrefs.GetFloat(Chave("acumefect"), 0f);
    }

    public void SetAcumefect(double valor)
    {
        PlayerPrefs.SetFloat(Chave("acumefect"), (float)valor);
    }

    public double GetAcumefect(int n)
    {
        return PlayerPrefs.GetFloat(Chave("acumefect" + n), 0f);
    }

    public void SetAcumefect(int n, double valor)
    {
        PlayerPrefs.SetFloat(Chave("acumefect" + n), (float)valor);
    }

    // Contadores do slot ("base-IncSlotN"); o 4 entra na conta do motor antigo do RTP.
    public float GetIncSlot(int n)
    {
        return PlayerPrefs.GetFloat(Chave("IncSlot" + n), 0f);
    }

    public void SetIncSlot(int n, float valor)
    {
        PlayerPrefs.SetFloat(Chave("IncSlot" + n), valor);
    }

    public int GetEntrada()
    {
        return PlayerPrefs.GetInt(Chave("entrada"), 0);
    }

    public int GetSaida()
    {
        return PlayerPrefs.GetInt(Chave("saida"), 0);
    }

    /// <summary>Pontuacao do jogador (cresce com as apostas).</summary>
    public void SetScore(float valor)
    {
        PlayerPrefs.SetFloat(Chave("score"), valor);
    }

    /// <summary>A base esta abaixo do RTP alvo e ainda pode devolver 'valor': hora de facilitar.</summary>
    public bool downDificult(int valor)
    {
        return Rtp.PrecisaPagar() && Rtp.PodePagar(valor);
    }
}
