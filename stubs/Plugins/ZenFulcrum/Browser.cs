// Stands in for the ZenFulcrum embedded web browser: a component that keeps the page it was told to show.
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class Browser : MonoBehaviour
    {
        public string Url;
    }
}
