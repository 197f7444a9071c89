/*
 * Forwards onEnd calls to endAnimation subscribers, doing nothing when none are attached.
 */
using UnityEngine;

public class AnimationEndBrinde : MonoBehaviour
{
    public delegate void EndAnimation();
    public event EndAnimation endAnimation;

    public void onEnd()
    {
        if (endAnimation != null)
        {
            endAnimation();
        }
    }
}
