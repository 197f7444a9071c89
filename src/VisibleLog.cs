/*
 * Keeps one on-screen log that persists across scene loads. Later copies destroy themselves, Add
 * appends strings, and OnGUI draws every line on the right half of the screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisibleLog : MonoBehaviour {
	
	List<string> stringsLog = new List<string>();
	static VisibleLog exe;
	
	void Awake()
	{
		if(exe){
			Destroy(gameObject);
		}else{
			exe = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public static void Add(string el)
	{
		// Requires an instance to have run Awake first, because exe stays null until then.
		exe.stringsLog.Add(el);
	}

	void OnGUI()
	{
		// get half of the screen with and config to fullheight
		GUILayout.BeginArea(new Rect(Screen.width * 0.5F, 0, Screen.width * 0.5F, Screen.height));
		for(int i = 0; i < stringsLog.Count; i++ )
		{
			GUILayout.Label(stringsLog[i]);
		}
		GUILayout.EndArea();
	}
}
