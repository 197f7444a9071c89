using System.Collections.Generic;

namespace Jaltalor
{
    /// <summary>
    /// A ordem dos simbolos de um rolo, para o gerador sortear uma posicao.
    /// </summary>
    public class ReelData
    {
        public List<int> symbOrder;

        public ReelData(List<int> symbOrder)
        {
            this.symbOrder = symbOrder;
        }

        /// <summary>Quantidade de posicoes do rolo.</summary>
        public int Length
        {
            get { return symbOrder == null ? 0 : symbOrder.Count; }
        }
    }
}
