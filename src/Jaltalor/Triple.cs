using System;

namespace Jaltalor
{
    /// <summary>
    /// Os tres simbolos visiveis de um rolo numa posicao: ordering[0] embaixo, ordering[2] em cima.
    /// </summary>
    [Serializable]
    public class Triple
    {
        public int[] ordering;
        public int number;

        public Triple(int[] ordering, int number)
        {
            this.ordering = ordering;
            this.number = number;
        }
    }
}
