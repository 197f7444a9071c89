using System.Collections.Generic;
using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// As linhas de pagamento da slot e o uso do wild nelas.
    /// </summary>
    public class LinesController : MonoBehaviour
    {
        public List<LineBehavior> Lines = new List<LineBehavior>();
        public bool useWild = true;
        public bool useWildInFirstSlot = false;

        public bool UseWild()
        {
            return useWild;
        }

        public bool UseWildInFirstSlot()
        {
            return useWildInFirstSlot;
        }
    }
}
