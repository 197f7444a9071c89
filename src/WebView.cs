/*
 * Abstract base for an embedded browser. Subclasses implement navigation, visibility and margins,
 * and report state through the protected CurrentUrl setter and the Raise helpers, which fire the
 * public events. The static instance field can be assigned only from a subclass; Instance returns
 * whatever it holds and is null until then.
 */
using System;
using UnityEngine;

public abstract class WebView : MonoBehaviour
{
    #region Instance

    protected static WebView instance;
    public static WebView Instance { get { return instance; } }

    #endregion

    #region Properties

    private string currentUrl = string.Empty;
    public string CurrentUrl
    {
        get
        {
            return currentUrl;
        }
        protected set
        {
            // Null, empty and unchanged URLs are ignored, so OnCurrentUrlUpdate fires only on a
            // real change, after the field is updated.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            if (currentUrl.Equals(value))
            {
                return;
            }
            currentUrl = value;
            if (OnCurrentUrlUpdate != null)
            {
                OnCurrentUrlUpdate(currentUrl);
            }
        }
    }

    /// <summary>
    /// Any caller may set the message, but only subclasses can read it.
    /// </summary>
    public virtual string LoadingMessage { protected get; set; }


    #endregion

    #region Abstract properties

    public abstract bool CanGoBack { get; }

    public abstract bool CanGoForward { get; }

    #endregion

    #region Events

    public event Action<string> OnCurrentUrlUpdate;

    public event Action<string> OnLoaded;
    /// <summary>
    /// Passes the current URL, so subclasses should set CurrentUrl before raising this event.
    /// </summary>
    protected void RaiseOnLoaded()
    {
        if (OnLoaded != null)
        {
            OnLoaded(CurrentUrl);
        }
    }

    public event Action OnCanGoBackForwardUpdate;
    protected void RaiseOnCanGoBackForwardUpdate()
    {
        if (OnCanGoBackForwardUpdate != null)
        {
            OnCanGoBackForwardUpdate();
        }
    }

    #endregion

    #region Abstract methods

    public abstract void SetMargins(int left, int top, int right, int bottom);

    public abstract void ShowWithUrl(string url);
    public abstract void Show();
    public abstract void Hide();
    public abstract void LoadUrl(string uri);
    public abstract void Reload();
    public abstract void GoBack();
    public abstract void GoForward();

    #endregion
}
