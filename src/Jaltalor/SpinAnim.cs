using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// Animacao do botao de girar: o clique e o estado (normal ou giro gratis, girando ou parado).
    /// </summary>
    public class SpinAnim : MonoBehaviour
    {
        public static SpinAnim spinAnim;
        public Animator anim;

        void Awake()
        {
            spinAnim = this;
        }

        public void spinClick()
        {
            if (anim != null) anim.Play("click");
        }

        public void setState(bool normal, bool girando)
        {
            if (anim != null)
                anim.Play((normal ? "normal" : "free") + (girando ? "_girando" : "_parado"));
        }
    }
}
