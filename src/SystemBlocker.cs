using UnityEngine;

/// <summary>
/// Modo quiosque do Android: prende o aparelho no aplicativo (lock task) e abre as configuracoes do
/// sistema para o operador. Fora do Android nao faz nada.
/// </summary>
public static class SystemBlocker
{
    static AndroidJavaObject Atividade()
    {
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            return player.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    public static void Start()
    {
        if (Application.platform != RuntimePlatform.Android || !variaveis.UsarKiosky) return;
        Atividade().Call("startLockTask");
    }

    public static void Stop()
    {
        if (Application.platform != RuntimePlatform.Android) return;
        Atividade().Call("stopLockTask");
    }

    public static void OpenSettings()
    {
        if (Application.platform != RuntimePlatform.Android) return;
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "android.settings.SETTINGS");
        Atividade().Call("startActivity", intent);
    }
}
