using System;
using System.Collections.Generic;

namespace Jaltalor
{
    /// <summary>
    /// Envolve uma lista para o JsonUtility (que nao serializa uma lista solta).
    /// </summary>
    [Serializable]
    public class ListWrapper<T>
    {
        public List<T> list;

        public ListWrapper(List<T> list)
        {
            this.list = list;
        }
    }
}
