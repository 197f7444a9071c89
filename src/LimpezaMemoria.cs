using System.Collections;                                            // IEnumerator, Coroutine
using UnityEngine;                                                    // MonoBehaviour, RuntimeInitializeOnLoadMethod, Resources
using UnityEngine.SceneManagement;                                    // SceneManager, LoadSceneMode, sceneLoaded

/// <summary>
/// Faz uma limpeza de memória automaticamente logo depois de cada cena
/// terminar de carregar, sem precisar mexer em nada das cenas.
/// </summary>
public static class LimpezaMemoria
{
    static Hospedeiro hospedeiro;
    static UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

    // Registra a limpeza assim que o jogo sobe, antes de qualquer cena.
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    static void Boot()
    {
        // The delegate is built once and reused. With AfterSceneLoad the first scene is already
        // loaded when Boot runs, so cleanup starts with the next Single load.
        if (sceneLoaded == null)
            sceneLoaded = (scene, mode) => onSceneLoaded(scene, mode);
        SceneManager.sceneLoaded += sceneLoaded;
    }

    // Só limpa em troca de cena real; ignora LoadSceneMode.Additive.
    static void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (mode != LoadSceneMode.Single) return;
        // The host is created on the first Single load and kept with DontDestroyOnLoad, so later
        // scene changes never destroy it while the coroutine is running.
        if (hospedeiro == null)
        {
            GameObject go = new GameObject("~LimpezaMemoria");
            Object.DontDestroyOnLoad(go);
            hospedeiro = go.AddComponent<Hospedeiro>();
        }
        hospedeiro.StartCoroutine(limpar());
    }

    // GameObject de suporte: precisa de MonoBehaviour pra rodar coroutine,
    // mas não faz nada além de alojar.
    private class Hospedeiro : MonoBehaviour { }

    /// <summary>
    /// Two passes, each a managed GC followed by an asset unload. Each unload is awaited before the
    /// next step starts.
    /// </summary>
    static IEnumerator limpar()
    {
        // 1) Logo depois do load: a cena antiga já foi embora.
        System.GC.Collect();
        yield return Resources.UnloadUnusedAssets();
        yield return null;
        // 2) Mais uma passada depois que a cena nova inicializou.
        System.GC.Collect();
        yield return Resources.UnloadUnusedAssets();
    }
}
