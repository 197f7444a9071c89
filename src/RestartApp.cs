/*
 * Relaunches the app on an Android device: it starts the package's launch activity in a fresh
 * task, finishes the current activity, then kills its own process. Start and Update do nothing.
 */
using UnityEngine;

public class RestartApp : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public static void RestartAndroid()
    {
        // In the editor or on any other platform the call returns without effect.
        if (Application.isEditor || Application.platform != RuntimePlatform.Android)
            return; // This method should be for Android device only

        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", Application.identifier);
            // FLAG_ACTIVITY_NEW_TASK | FLAG_ACTIVITY_CLEAR_TASK
            launchIntent.Call<AndroidJavaObject>("setFlags", 268468224);
            currentActivity.Call("startActivity", launchIntent);
            currentActivity.Call("finish");

            // The kill comes after startActivity and finish, so the new launch is already
            // requested before this process ends.
            AndroidJavaClass process = new AndroidJavaClass("android.os.Process");

            int pid = process.CallStatic<int>("myPid");
            process.CallStatic("killProcess", pid);
        }
    }
}
