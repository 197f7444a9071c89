using UnityEngine;

/// <summary>
/// Base de um pop-up: o conteudo fica escondido ate Show. Pode se registrar no PopupManager
/// para aparecer num momento do jogo (ex.: quando a partida termina).
/// </summary>
public class Popup : MonoBehaviour
{
    #region Public properties
    public bool IsShowing { get { return content && content.activeSelf; } }
    #endregion

    #region Private and protected properties
    [SerializeField]
    protected GameObject                    content;
    #endregion

    #region Public methods
    public virtual void Show()
    {
        content.SetActive(true);
    }

    public virtual void Hide()
    {
        content.SetActive(false);
    }
    #endregion

    #region Private and protected methods
    protected virtual void Awake()
    {
        // The object stays active so its Awake subscriptions live; only the content is hidden.
        if (!content)
        {
            content = gameObject;
        }
        else
        {
            content.SetActive(false);
        }
    }

    protected void RegisterToShow(PopupManager.TimeToShow time)
    {
        PopupManager.Instance.Register(this, time);
    }

    protected void UnregisterToShow(PopupManager.TimeToShow time)
    {
        PopupManager.Instance.Unregister(this, time);
    }

    protected bool IsRegisteredToShow(PopupManager.TimeToShow time)
    {
        return PopupManager.Instance && PopupManager.Instance.IsRegistered(this, time);
    }
    #endregion
}
