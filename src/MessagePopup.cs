using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up com uma mensagem e o botao OK que o fecha.
/// </summary>
public class MessagePopup : Popup
{
    #region Private and protected properties
    [SerializeField]
    Text                                    messageText;
    #endregion

    #region Public methods
    public void Show(string message)
    {
        messageText.text = message;
        Show();
    }

    public void OkButton()
    {
        Hide();
    }
    #endregion
}
