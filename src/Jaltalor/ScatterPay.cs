using System;

namespace Jaltalor
{
    /// <summary>
    /// Pagamento do scatter: com scatsCount ou mais scatters na tela paga pay moedas por aposta de linha,
    /// da freeSpins giros e multiplica o ganho por payMult.
    /// </summary>
    [Serializable]
    public class ScatterPay
    {
        public int scatsCount;
        public int pay;
        public int freeSpins;
        public int payMult = 1;
    }
}
