/*
 * On the first Awake, finds the height that gives the screen width a 4:3 shape and the ratio of
 * the real height to it. These are kept in statics, so later scenes reuse them. It then multiplies
 * each listed transform's x scale by that ratio and requests the new resolution.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResolutionManager : MonoBehaviour
{
	private const int OLD_WIDTH = 800;
	private const int OLD_HEIGHT = 600;
	
	private static int NEW_HEIGHT = -1;
	private static float INVERSE_PROPORTION = -1;
    
    [SerializeField] private List<Transform> objectsToMaintain;
    
    void Awake()
    {
        if(NEW_HEIGHT == -1)
        {
            // Example: 1920x1080 gives NEW_HEIGHT 1920*600/800 = 1440 and INVERSE_PROPORTION
            // 1080/1440 = 0.75.
            NEW_HEIGHT = Screen.width * OLD_HEIGHT / OLD_WIDTH;
            INVERSE_PROPORTION = (float)Screen.height / (float)NEW_HEIGHT;
        }

        foreach (var transform in objectsToMaintain)
        {
            Vector3 scale = transform.localScale;
            scale.x *= INVERSE_PROPORTION;
            transform.localScale = scale;
        }

        ScreenHelper.NotifyEditor(OLD_WIDTH, OLD_HEIGHT);
        Screen.SetResolution(
             Screen.width, NEW_HEIGHT,
             Screen.fullScreen 
        );
    }
}
