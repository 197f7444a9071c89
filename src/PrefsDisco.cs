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

    /// <summary>
    /// Grava o premio da rodada ("premio", em creditos do jogo) que ainda nao voltou ao credito.
    /// Junto fica o credito da maquina de quando ele ficou pendente ("premioBaseCredito"): se o
    /// jogo cair, o Launcher devolve o premio no proximo inicio, a menos que o credito ja o tenha.
    /// </summary>
    public static void SalvarPremioPendente()
    {
        if (PlayerPrefs.GetInt("premio", 0) > 0)
        {
            if (!PlayerPrefs.HasKey("premioBaseCredito"))
                PlayerPrefs.SetInt("premioBaseCredito", PlayerPrefs.GetInt("Credits", 0));
        }
        else
        {
            PlayerPrefs.DeleteKey("premioBaseCredito");
        }
        PlayerPrefs.Save();
    }
}
