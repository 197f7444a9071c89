using UnityEngine;

/// <summary>
/// Pagamento por Pix: a instancia da cena e o estado da tela do Pix.
/// </summary>
public class PixManager : MonoBehaviour
{
    public delegate void OnPix();

    public static PixManager instance;

    /// <summary>True enquanto a tela do Pix esta aberta.</summary>
    public static bool PixAberto;

    /// <summary>Avisa o jogo aberto que um Pix entrou como credito.</summary>
    public event OnPix onPix;

    // Tela do Pix; os jogos a abrem com SetActive(true).
    public GameObject pixUI;

    /// <summary>Pix liberado pelo site; o mesmo valor que SystemConfig.Instance.pixEnabled.</summary>
    public bool enablePix
    {
        get { return SystemConfig.Instance.pixEnabled; }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
        PixAberto = false;
    }

    void Update()
    {
        PixAberto = pixUI != null && pixUI.activeSelf;
    }

    /// <summary>Aplica a permissao do Pix guardada na maquina.</summary>
    public void checkConfig()
    {
        SystemConfig.Instance.pixEnabled = PlayerPrefs.GetInt("pix_habilitado", 0) == 1;
    }

    /// <summary>Permissao do Pix mandada pelo site: guarda e, desligado, fecha a tela.</summary>
    public void setPixState(bool habilitado)
    {
        SystemConfig.Instance.pixEnabled = habilitado;
        PlayerPrefs.SetInt("pix_habilitado", habilitado ? 1 : 0);
        PlayerPrefs.Save();
        if (!habilitado && pixUI != null) pixUI.SetActive(false);
    }

    /// <summary>Pagamento do Pix confirmado na tela aberta: o valor (centavos) entra como credito de origem Pix.</summary>
    public void PixRecebido(int valor)
    {
        if (valor <= 0 || !SystemConfig.Instance.pixEnabled || !PixAberto) return;
        new Database("hallo").InsertCreditsFromExternal(valor, 3);
        FechaPix();
        if (onPix != null) onPix();
    }

    public void FechaPix()
    {
        if (pixUI != null) pixUI.SetActive(false);
        PixAberto = false;
    }
}
