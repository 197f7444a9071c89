using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Idioma em tempo de execucao: le o arquivo Resources/Texts/<c>&lt;Nome&gt;.txt</c>
/// (linhas <c>Chave,Texto</c>) e entrega os textos por chave.
/// O idioma ativo fica guardado no PlayerPrefs; sem valor salvo, Portugues.
/// </summary>
public static class Idioma
{
    // idioma selecionado no jogo = indice dessa ordem (igual a Texts/<Nome>.txt)
    public const int PT = 0, EN = 1, ES = 2;
    static readonly string[] nomes = { "Portuguese", "English", "Spanish" };

    const string chaveLang = "lang";     // PlayerPrefs: indice do idioma ativo (0/1/2)

    const int Default = PT;              // sem prefs: PT


    static Dictionary<string, string> strings;
    /// <summary>
    /// -1 means not yet read from PlayerPrefs.
    /// </summary>
    static int idiomaId = -1;

    /// <summary>
    /// Evento disparado quando o idioma do jogo muda de fato. Quem cria textos dinamicamente
    /// pode assinar e re-resolver.
    /// </summary>
    public static event Action OnLanguageChanged;

    /// <summary>Indice do idioma atual (0=PT, 1=EN, 2=ES), lido do PlayerPrefs na primeira vez.</summary>
    public static int LangID
    {
        get
        {
            // A saved value outside 0..2 is clamped; for example, 7 becomes ES.
            if (idiomaId < 0)
                idiomaId = Mathf.Clamp(PlayerPrefs.GetInt(chaveLang, Default), 0, nomes.Length - 1);
            return idiomaId;
        }
    }

    public static void SetLanguage(int id)
    {
        // For example, -1 becomes PT.
        id = Mathf.Clamp(id, 0, nomes.Length - 1);
        Debug.Log($"[Idioma] SetLanguage -> {id} ({nomes[id]})");
        // Skips only when the id matches and texts are already loaded, so the first call with the
        // saved id still loads.
        if (id == idiomaId && strings != null) return;
        idiomaId = id; PlayerPrefs.SetInt(chaveLang, id); PlayerPrefs.Save();
        Carregar();
        // Raised after loading so handlers calling Get see the new texts.
        OnLanguageChanged?.Invoke();
    }

    /// <summary>Traduz pela chave. Se nao achar, devolve o proprio id (facilita achar falha no editor).</summary>
    public static string Get(string chave)
    {
        if (string.IsNullOrEmpty(chave)) return string.Empty;
        if (strings == null) Carregar();
        return strings != null && strings.TryGetValue(chave, out var v) ? v : chave;
    }

    /// <summary>Nome do idioma atual, ex: "Portuguese" - para debugar nos logs.</summary>
    public static string NomeAtual => nomes[LangID];

    /// <summary>True se a chave existe no idioma atual (nao eh so o ID devolvido).</summary>
    public static bool Tem(string chave)
    {
        if (string.IsNullOrEmpty(chave)) return false;
        if (strings == null) Carregar();
        return strings != null && strings.ContainsKey(chave);
    }

    static void Carregar()
    {
        // The table exists even if the file is missing. Lookups then return the key itself and do
        // not retry loading.
        strings = new Dictionary<string, string>();
        var nome = nomes[LangID];
        var ta   = Resources.Load<TextAsset>("Texts/" + nome);
        if (ta == null) { Debug.LogError($"[Idioma] Não encontrei Resources/Texts/{nome}.txt"); return; }
        // formato "Chave,Texto" com separador ","
        var linhas = ta.text.Split('\n');
        for (int i = 0; i < linhas.Length; i++)
        {
            var linha = linhas[i].Replace("\r", string.Empty).Trim();
            // Lines starting with '#' are comments.
            if (linha.Length == 0 || linha[0] == '#') continue;
            // Only the first comma splits, so the text may contain commas: "Ok,Sim, claro" gives
            // key "Ok" and text "Sim, claro".
            int sep = linha.IndexOf(',');          // primeira virgula: depois tem so o texto da fala
            if (sep < 0) continue;                 // linha sem virgula nao eh par chave+texto
            var chave = linha.Substring(0, sep).Trim();
            // "\n" literal escrito na planilha vira quebra de linha de fato
            var texto = linha.Substring(sep + 1).Replace("\\n", "\n");
            // With duplicate keys, the later line wins.
            if (chave.Length > 0) strings[chave] = texto;
        }
        Debug.Log($"[Idioma] Carregado {nome}: {strings.Count} chaves. Play={Achado("Play")}");
    }
    static string Achado(string chave) => strings != null && strings.TryGetValue(chave, out var v) ? v : "(faltou)";
}
