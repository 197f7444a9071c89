using UnityEngine;
using System;

public class RealKeyboard : Keyboard
{
	/// <summary>
	/// Characters typed since the last StartInput; cleared there so an earlier session never leaks
	/// into the next result.
	/// </summary>
	string text = string.Empty;

	void Awake ()
	{
	}

	public override void StartInput (Action<string> onDone)
	{
		base.StartInput (onDone);
		text = string.Empty;
	}
	
	public override void StopInput ()
	{
		base.StopInput();
		// The callback is cleared after one call, so a second StopInput does not deliver the text
		// again.
		if(onDone != null)
		{
			onDone(text);
			onDone = null;
		}
	}
	
	void Update ()
	{
		if(Started)
		{
			// Input.inputString holds only this frame's characters, so they are appended every
			// frame while input is active.
			// Backspace arrives as '\b' and takes off the last character.
			foreach (char c in Input.inputString)
				text = c != '\b' ? text + c : text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
		}
	}
}
