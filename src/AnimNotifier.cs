/*
 * Relays each call to EndPlay to EndAnimation subscribers; with no subscriber the call does
 * nothing.
 */
using UnityEngine;

public class AnimNotifier : MonoBehaviour
{
    public delegate void OnEndAnimation();
    public event OnEndAnimation EndAnimation;

    public void EndPlay()
    {
        if (EndAnimation != null)
            EndAnimation();
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
