/*
 * Turns Unity application callbacks into two events: OnEnter fires on start and on resume, and
 * OnExit fires on pause and on quit. Player prefs are saved on pause, on quit and on loss of
 * focus. Instance finds the scene's component lazily the first time it is read.
 */
using System;
using UnityEngine;

public class LifeCycle : MonoBehaviour
{
    #region Public properties
    public event Action OnEnter;
    public event Action OnExit;
    public static LifeCycle Instance   
	{
		get
		{
			// The Unity null check is also true for a destroyed instance, so a fresh lookup runs
			// then.
			if (!exe)
			{
				exe = FindObjectOfType<LifeCycle>();
			}
			
			
			return exe;
		}
	}
    #endregion

    #region Private and protected properties
    private static LifeCycle exe;
    #endregion

    #region Public methods
    #endregion

    #region Private and protected methods
    private void Start() 
    {
        raiseOnEnter();
    }

    private void OnApplicationQuit() 
    {
        raiseOnExit();
        savePrefs();
    }

    private void OnApplicationPause(bool b) 
    {
        if (b)
        {
            raiseOnExit();
            savePrefs();
        }
        else
        {
            raiseOnEnter();
        }
    }

    private void OnApplicationFocus(bool b) 
    {
        if (!b)
        {
            savePrefs();
        }
    }

    private void savePrefs() 
    {
        PlayerPrefs.Save();
    }

    private void raiseOnEnter() 
    {
        if (OnEnter != null)
        {
            OnEnter();
        }
    }

    private void raiseOnExit() 
    {
        if (OnExit != null)
        {
            OnExit();
        }
    }
    #endregion
}
