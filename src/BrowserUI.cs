/*
 * Drives a navigation bar over the shared WebView. Start subscribes to WebView URL, load and
 * back/forward events, and the session-end subscription is tied to OnEnable and OnDisable. Show
 * opens the bar, sizes the web view below a marker and loads the URL. Navigation comes from the
 * field's submit event, but only during an active session, from the Go button, and from Update
 * when Submit is pressed after the field was focused the previous frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Barra de navegação do browser embutido: endereço, voltar/avançar, recarregar e home (que fecha o browser).
/// Fecha também quando a sessão termina.
/// </summary>
public class BrowserUI : MonoBehaviour
{
    [Serializable]
    public class NavigationButton
    {
        public Button button;
        public Sprite enabledSprite;
        public Sprite disabledSprite;
    }

    private static BrowserUI instance = null;

    public static BrowserUI Instance
    {
        get
        {
            // Unity's object truthiness treats a destroyed instance as false, so the cache is
            // refilled by a scene search.
            instance = instance ? instance : FindObjectOfType<BrowserUI>();
            return instance;
        }
    }

    [SerializeField]
    private GameObject content = null;

    [SerializeField]
    private SubmitInputField addressInputField = null;

    [SerializeField]
    private NavigationButton backButton = null;

    [SerializeField]
    private NavigationButton forwardButton = null;

    [SerializeField]
    private Text timeLeftText = null;
    /// <summary>
    /// Focus state from the previous frame; Update checks it before refreshing it, so a Submit
    /// press counts if the field was focused as the frame began.
    /// </summary>
    private bool wasFocused = false;

    [SerializeField]
    private RectTransform webViewMarker = null;

    private void Start()
    {
        WebView.Instance.OnCurrentUrlUpdate += OnCurrentUrlUpdate;
        WebView.Instance.OnLoaded += OnPageLoaded;
        WebView.Instance.OnCanGoBackForwardUpdate += OnCanGoBackForwardUpdate;

        addressInputField.OnInputSubmit += OnInputSubmit;
    }

    private void OnEnable()
    {
        SessionManager.Instance.OnEndSession += OnEndSession;
    }

    private void OnDisable()
    {
        // The Unity null check skips unsubscribing when the SessionManager is already gone.
        if (SessionManager.Instance)
        {
            SessionManager.Instance.OnEndSession -= OnEndSession;
        }
    }

    void OnEndSession()
    {
        Hide();
    }

    void OnCurrentUrlUpdate(string url)
    {
        // Writes only when the text differs, leaving the field untouched for the same URL.
        if (!addressInputField.text.Equals(url))
        {
            addressInputField.text = url;
        }
    }

    void OnPageLoaded(string url)
    {
        UpdateNavigationButtons();
    }

    void OnCanGoBackForwardUpdate()
    {
        UpdateNavigationButtons();
    }

    void OnInputSubmit()
    {
        // Field submits are ignored without an active session; the Go button and the Update path
        // do not check the session.
        if (SessionManager.Instance.SessionActive)
        {
            NavigateToUrl();
        }
    }

    public void Show(string url)
    {
        content.SetActive(true);
        addressInputField.text = url;

        // Screen y counts from the bottom, so with a 1080 px screen and the marker at y=980 the
        // web view gets a 100 px top margin.
        int marginTop = (int) (Screen.height - Camera.main.WorldToScreenPoint(webViewMarker.position).y);
        WebView.Instance.SetMargins(0, marginTop, 0, 0);
        WebView.Instance.LoadingMessage = Localization.Instance.GetText("Loading");
        WebView.Instance.ShowWithUrl(url);
        UpdateNavigationButtons();
    }

    public void Hide()
    {
        content.SetActive(false);
        WebView.Instance.Hide();
    }

    public void OnBackButtonClick()
    {
        WebView.Instance.GoBack();
        UpdateNavigationButtons();
    }

    public void OnForwardButtonClick()
    {
        WebView.Instance.GoForward();
        UpdateNavigationButtons();
    }

    public void OnReloadButtonClick()
    {
        WebView.Instance.Reload();
        UpdateNavigationButtons();
    }

    public void OnHomeButtonClick()
    {
        Hide();
    }

    public void OnGoButtonClick()
    {
        NavigateToUrl();
    }

    void NavigateToUrl()
    {
        WebView.Instance.LoadUrl(addressInputField.text);
    }

    void UpdateNavigationButtons()
    {
        UpdateNavigationButton(backButton, WebView.Instance.CanGoBack);
        UpdateNavigationButton(forwardButton, WebView.Instance.CanGoForward);
    }

    void UpdateNavigationButton(NavigationButton button, bool enabled)
    {
        // Swaps the sprite and the interactable flag together, so a disabled button looks disabled
        // too.
        button.button.GetComponent<Image>().sprite = enabled ? button.enabledSprite : button.disabledSprite;
        button.button.interactable = enabled;
    }

    void Update()
    {
        if (Input.GetButtonDown("Submit") && wasFocused)
        {
            NavigateToUrl();
        }
        wasFocused = addressInputField.isFocused;
    }
}
