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
}
