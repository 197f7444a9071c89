/*
 * Turns a call to the private RaiseAnimationEnd into the OnAnimationEnd event; with no
 * subscribers, the null-conditional invoke does nothing.
 */
namespace TorveRo {

    using OPS.Obfuscator.Attribute;
    using System;
    using UnityEngine;

    [DoNotRename]
    public class AnimationEndNotifier : MonoBehaviour
    {
        [DoNotRename]
        public event Action OnAnimationEnd;

        [DoNotRename]
        private void RaiseAnimationEnd()
        {
            OnAnimationEnd?.Invoke();
        }
    }
}
