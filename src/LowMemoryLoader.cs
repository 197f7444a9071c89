/*
 * Loads a scene by first switching to an intermediate loading scene. Load stores the target in a
 * static field and opens the loader scene. That scene's Start frees unused assets and runs a
 * collection, then loads the target asynchronously while animating a loading label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class LowMemoryLoader : MonoBehaviour
{
    [SerializeField]
    Text                                    loadingText;

	private static string scene;

	public static void Load(string scene)
	{
		Debug.Log("LOAD FROM LOWMEMORYLOADER: " + scene);
        LowMemoryLoader.scene = scene;
		UnityEngine.SceneManagement.SceneManager.LoadScene("LowMemoryLoader");
	}

	IEnumerator Start ()
	{
		loadingText.text =  "Carregando";
        yield return Resources.UnloadUnusedAssets();
        yield return null;
        System.GC.Collect();

        var asyncOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene);

		// j cycles from 0 to 3, giving zero to three dots that change every 0.2 seconds, so one
		// full cycle takes 0.8 seconds.
		for (int j = 0; !asyncOp.isDone; j = (j + 1) % 4)
        {
			string text =  "Carregando";
			
			for (int i = 0; i < j; i++)
			{
				text = text + ".";
			}	

            loadingText.text =  text;
            yield return new WaitForSeconds(0.20f);
        }

		// Descarrega a cena "LowMemoryLoader" depois que a cena destino carregou.
		UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("LowMemoryLoader");
	}
    
    string getDots(int n) 
    {
        string text =  "Carregando";
			
        for (int i = 0; i < n; i++)
        {
            text = text + ".";
        }	 

        return text;  
    }
}
