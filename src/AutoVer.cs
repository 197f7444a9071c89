/*
 * Shows the app version and operating system in a text on start.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoVer : MonoBehaviour
{

	public Text txtVer;

	void Start()
	{
		txtVer.text = Application.version + "-" + SystemInfo.operatingSystem;

	}

	void Update() { }
}
