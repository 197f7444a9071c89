/*
 * Implements WebView on an embedded browser. LoadUrl, Reload, GoBack and GoForward each call
 * Navigated, which copies the browser's URL into CurrentUrl, shows LoadingMessage while a page
 * loads, and raises the back/forward update. The load callback hides the message, records the
 * loaded URL and raises the loaded event. The error callback hides the message and logs a warning.
 * Awake registers this object as the instance.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;

/// <summary>
/// O WebView do quiosque sobre o browser embutido (ZenFulcrum): carrega as paginas, guarda o historico
/// e mostra a mensagem de carregando enquanto a pagina nao chega.
/// </summary>
public class BrowserWebView : WebView
{
    [SerializeField]
    private Browser browser = null;

    [SerializeField]
    private Text loadingText = null;

    private int marginLeft, marginTop, marginRight, marginBottom;

    public override bool CanGoBack { get { return browser.CanGoBack; } }

    public override bool CanGoForward { get { return browser.CanGoForward; } }

    private void Awake()
    {
        instance = this;
        browser.onLoad += OnBrowserLoad;
        browser.onLoadError += OnBrowserLoadError;
        loadingText.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Clears the shared instance only if no other view has taken it over since.
        if (instance == this)
        {
            instance = null;
        }
    }

    public override void SetMargins(int left, int top, int right, int bottom)
    {
        marginLeft = left;
        marginTop = top;
        marginRight = right;
        marginBottom = bottom;
        // Max keeps each side at least 1 pixel when the margins exceed the screen: width 800 with
        // margins 500 and 400 gives 1.
        browser.Resize(Mathf.Max(1, Screen.width - left - right), Mathf.Max(1, Screen.height - top - bottom));
    }

    public override void ShowWithUrl(string url)
    {
        Show();
        LoadUrl(url);
    }

    public override void Show()
    {
        browser.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        browser.gameObject.SetActive(false);
        // The loading message is hidden too, so it does not stay on screen without the browser.
        loadingText.gameObject.SetActive(false);
    }

    public override void LoadUrl(string uri)
    {
        if (string.IsNullOrEmpty(uri))
        {
            return;
        }
        // Endereco digitado sem protocolo (ex.: "clube.com.br") vai por https.
        if (!uri.Contains("://"))
        {
            uri = "https://" + uri;
        }
        browser.LoadURL(uri, false);
        Navigated();
    }

    public override void Reload()
    {
        browser.Reload();
        Navigated();
    }

    public override void GoBack()
    {
        browser.GoBack();
        Navigated();
    }

    public override void GoForward()
    {
        browser.GoForward();
        Navigated();
    }

    private void Navigated()
    {
        CurrentUrl = browser.Url;
        if (browser.IsLoading)
        {
            loadingText.text = LoadingMessage;
            // An empty LoadingMessage leaves the text hidden even while loading.
            loadingText.gameObject.SetActive(!string.IsNullOrEmpty(LoadingMessage));
        }
        RaiseOnCanGoBackForwardUpdate();
    }

    private void OnBrowserLoad(string url)
    {
        loadingText.gameObject.SetActive(false);
        // Replaces the URL read at navigation time with the one the finished load reports.
        CurrentUrl = url;
        RaiseOnLoaded();
    }

    private void OnBrowserLoadError(string url, string error)
    {
        loadingText.gameObject.SetActive(false);
        Debug.LogWarning("[BrowserWebView] " + url + ": " + error);
    }
}
