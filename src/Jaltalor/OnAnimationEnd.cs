using System;
using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// Recebe os eventos do fim de uma animacao (e do seu ponto intermediario T1) e os repassa.
    /// </summary>
    public class OnAnimationEnd : MonoBehaviour
    {
        public event Action endAnimation;
        public event Action endAnimationT1;

        public void EndAnimation()
        {
            if (endAnimation != null) endAnimation();
        }

        public void EndAnimationT1()
        {
            if (endAnimationT1 != null) endAnimationT1();
        }
    }
}
