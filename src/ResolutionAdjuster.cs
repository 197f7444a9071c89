/*
 * Scales this object's x to the camera's width-to-height ratio measured against 4:3, rechecking
 * once a second through a repeating invoke that starts in Awake and is cancelled on destroy.
 */
using UnityEngine;

public class ResolutionAdjuster : MonoBehaviour
{
    private Camera camera = null;
    private float scale = -1;

	// Use this for initialization
	void Awake ()
	{
        FindCamera();
        InvokeRepeating("reajuste", 0.1F, 1F); // chama a cada segundos
    }

	private void Update ()
	{
	}

    private void reajuste() 
    {
        Adjust();
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    private void Adjust()
    {
        try
        {
            if (!camera) {
                // With no camera yet, this tick only searches for one, and scaling waits for the
                // next tick.
                FindCamera();
                return;
            };
            float relationHW = ((float) camera.pixelHeight / (float) camera.pixelWidth);
            // Example: a 1920x1080 view gives relationHW 0.5625 and 0.5625 / 0.75 = 0.75, so
            // newScale is about 1.333; at 4:3 it is 1.
            float newScale = 1f / (relationHW / 0.75f);

            if (newScale == scale) return;
            scale = newScale;
            transform.localScale = new Vector3(scale, 1f);
        }
        catch {
            Debug.Log("Falha ao ajustar a tela");
        }
    }

    // Find main camera or first available
    private void FindCamera()
    {
        if (camera) return; // Already found
        camera = Camera.main;
        if (!camera) camera = FindObjectOfType<Camera>();
    }
}
