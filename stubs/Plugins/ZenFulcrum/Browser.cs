// Stands in for the ZenFulcrum embedded web browser: a component that loads pages over HTTP and keeps the page it
// shows, its back/forward history and whether it is still loading. It draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    /// <summary>Makes the browser for a window that a page opens.</summary>
    public interface INewWindowHandler
    {
        Browser CreateBrowser(Browser parent);
    }

    /// <summary>Feeds the browser its input (mouse, keys).</summary>
    public interface IBrowserUI
    {
    }

    public class Browser : MonoBehaviour
    {
        /// <summary>The page the browser shows (or is loading).</summary>
        public string Url;

        public INewWindowHandler NewWindowHandler;
        public IBrowserUI UIHandler;

        /// <summary>Raised when a page has loaded, with its URL.</summary>
        public event Action<string> onLoad;
        /// <summary>Raised when a page fails to load, with its URL and the error.</summary>
        public event Action<string, string> onLoadError;

        readonly List<string> history = new List<string>();
        int position = -1;
        WWW request;

        public int Width { get; private set; } = 512;
        public int Height { get; private set; } = 512;

        /// <summary>The loaded page's source; empty while loading or after an error.</summary>
        public string Html { get; private set; } = string.Empty;

        /// <summary>The last load's error, or null.</summary>
        public string Error { get; private set; }

        public bool IsLoaded { get { return request == null && position >= 0; } }
        public bool IsLoading { get { return request != null; } }
        public bool CanGoBack { get { return position > 0; } }
        public bool CanGoForward { get { return position >= 0 && position < history.Count - 1; } }

        public void Resize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>Goes to a page: what was ahead in the history is dropped. Without force, the page shown is not loaded again.</summary>
        public void LoadURL(string url, bool force)
        {
            if (string.IsNullOrEmpty(url)) return;
            if (!force && position >= 0 && history[position] == url) return;
            history.RemoveRange(position + 1, history.Count - position - 1);
            history.Add(url);
            position = history.Count - 1;
            Fetch();
        }

        public void GoBack()
        {
            if (!CanGoBack) return;
            position--;
            Fetch();
        }

        public void GoForward()
        {
            if (!CanGoForward) return;
            position++;
            Fetch();
        }

        public void Reload()
        {
            if (position >= 0) Fetch();
        }

        public void Stop()
        {
            request = null;
        }

        void Fetch()
        {
            Url = history[position];
            Html = string.Empty;
            Error = null;
            request = new WWW(Url);
        }

        void Update()
        {
            if (request == null || !request.isDone) return;
            WWW done = request;
            request = null;
            if (done.error != null)
            {
                Error = done.error;
                onLoadError?.Invoke(Url, Error);
                return;
            }
            Html = done.text ?? string.Empty;
            onLoad?.Invoke(Url);
        }
    }
}
