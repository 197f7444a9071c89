/*
 * Writes timestamped credit-related log lines to the Unity console and to a text file in
 * persistent data, with an on/off switch kept in player prefs. Reg formats and appends each line
 * and rotates the file when it grows large. Sessao writes a session marker through Reg.
 */
using System;
using System.IO;
using UnityEngine;

public static class LogCredito
{
    private const string PP_LIGADO = "logCreditoLigado";
    private const long TAMANHO_MAXIMO = 512 * 1024;

    private static string caminho;
    /// <summary>
    /// -1 means not yet read from prefs; after that it is 1 for on or 0 for off, and a missing key
    /// reads as on.
    /// </summary>
    private static int cacheLigado = -1;
    private static bool primeiraLinhaLogada;

    public static bool Ligado
    {
        get
        {
            if (cacheLigado < 0)
                cacheLigado = PlayerPrefs.GetInt(PP_LIGADO, 1);
            return cacheLigado == 1;
        }
        set
        {
            cacheLigado = value ? 1 : 0;
            PlayerPrefs.SetInt(PP_LIGADO, cacheLigado);
            PlayerPrefs.Save();
        }
    }

    static string Caminho
    {
        get
        {
            if (string.IsNullOrEmpty(caminho))
                caminho = Path.Combine(Application.persistentDataPath, "log_credito.txt");
            return caminho;
        }
    }

    public static void Reg(string quem, string msg)
    {
        if (!Ligado) return;
        // Layout of a line: the timestamp, two spaces, the caller name padded to 18 characters,
        // two spaces, then the message.
        string linha = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "  " + quem.PadRight(18) + "  " + msg;
        Debug.Log("[credito] " + linha);
        try
        {
            if (!primeiraLinhaLogada)
            {
                primeiraLinhaLogada = true;
                // Aparece uma vez por sessão.
                Debug.Log("[credito] arquivo: " + Caminho);
            }
            FileInfo atual = new FileInfo(Caminho);
            // Past 512 KiB (524288 bytes) the file is renamed to .old, replacing any earlier one,
            // and a fresh file is started.
            if (atual.Exists && atual.Length > TAMANHO_MAXIMO)
            {
                string guardado = Caminho + ".old";
                if (File.Exists(guardado)) File.Delete(guardado);
                File.Move(Caminho, guardado);
            }
            File.AppendAllText(Caminho, linha + Environment.NewLine);
        }
        catch (Exception err)
        {
            Debug.LogWarning("[credito] nao consegui gravar: " + err.Message);
        }
    }

    public static void Sessao(string descricao)
    {
        Reg("=== SESSAO ===", descricao + "  versao " + Application.version);
    }
}
