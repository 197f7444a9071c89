/*
 * Destroys its own GameObject on Awake, removing it from the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionDisplayer : MonoBehaviour
{
    private Text text;

    private void Awake()
    {
        Destroy(gameObject);
    }
}
