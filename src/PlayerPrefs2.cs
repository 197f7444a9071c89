using UnityEngine;

/// <summary>
/// PlayerPrefs com os tipos que o PlayerPrefs do Unity nao tem: um bool guardado como inteiro
/// (1 = ligado, 0 = desligado).
/// </summary>
public static class PlayerPrefs2
{
    /// <summary>Le o bool da chave; uma chave que nao existe vale false.</summary>
    public static bool GetBool(string chave)
    {
        return PlayerPrefs.GetInt(chave, 0) == 1;
    }
}
