using UnityEngine;

/// <summary>
/// Tela de configuracao aberta pela senha de configuracao na busca; o botao de sair a fecha (TorveRo.ConfigsBehavior).
/// </summary>
public class ConfigUI : MonoBehaviour
{
    [SerializeField]
    private GameObject content;

    public void Show()
    {
        content.SetActive(true);
    }

    public void Hide()
    {
        content.SetActive(false);
    }
}
