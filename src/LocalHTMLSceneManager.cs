/*
 * Stores a file name and HTML text; on start it only logs a platform warning.
 */
using UnityEngine;

public class LocalHTMLSceneManager : MonoBehaviour
{
	public string fileName;

	public string htmlText;

	void Start ()
	{
		Debug.LogWarning ("UniWebView only works on iOS/Android/WP8. Please switch to these platforms in Build Settings.");
	}
}
