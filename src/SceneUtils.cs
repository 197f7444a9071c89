using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Nomes e carregamento das cenas principais: a tela inicial do quiosque (Kiosky ou Main) e o menu
/// de jogos (GameList).
/// </summary>
public static class SceneUtils
{
    public const string MenuSceneName = "GameMenu";

    /// <summary>Cena principal: o quiosque quando ativo, senao o menu de jogos.</summary>
    public static void LoadMainScene()
    {
        if (variaveis.UsarKiosky)
            SceneManager.LoadScene(PlayerPrefs.GetInt("NewKiosky", 1) == 0 ? "Main" : "Kiosky");
        else
            SceneManager.LoadScene(MenuSceneName);
    }

    /// <summary>Volta ao menu de jogos; pelo carregador de pouca memoria quando pedido.</summary>
    public static void LoadGameMenu(bool pelaMemoriaBaixa)
    {
        if (pelaMemoriaBaixa)
            LowMemoryLoader.Load(MenuSceneName);
        else
            SceneManager.LoadScene(MenuSceneName);
    }

    public static bool IsMenuScene(string cena)
    {
        return cena == MenuSceneName || cena == "Main" || cena == "Kiosky";
    }
}
