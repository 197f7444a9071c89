/*
 * Only logs a warning at start naming the platforms the web view supports.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunJavaScriptInWebSceneManager : MonoBehaviour
{

    public Text result;

    void Start()
    {
        Debug.LogWarning("UniWebView only works on iOS/Android/WP8. Please switch to these platforms in Build Settings.");
    }

}
