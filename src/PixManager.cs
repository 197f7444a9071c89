using UnityEngine;

/// <summary>
/// Pagamento por Pix: a instancia da cena e o estado da tela do Pix.
/// </summary>
public class PixManager : MonoBehaviour
{
    public static PixManager instance;

    /// <summary>True enquanto a tela do Pix esta aberta.</summary>
    public static bool PixAberto;

    public bool enablePix;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    /// <summary>Aplica a permissao do Pix guardada na maquina.</summary>
    public void checkConfig()
    {
        enablePix = PlayerPrefs.GetInt("pix_habilitado", 0) == 1;
    }
}
