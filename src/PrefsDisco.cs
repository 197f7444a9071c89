using UnityEngine;

/// <summary>
/// Grava no disco os PlayerPrefs que guardam dinheiro, na hora, para nao perder credito se a
/// maquina desligar.
/// </summary>
public static class PrefsDisco
{
    public static void Salvar()
    {
        PlayerPrefs.Save();
    }
}
