using System;

namespace Jaltalor
{
    /// <summary>
    /// Um ganho da rodada: a linha (ou o scatter, line = -1), os simbolos, o pagamento em moedas
    /// por aposta de linha, os giros gratis e o multiplicador.
    /// </summary>
    public class WinData
    {
        public int line;
        public int pay;
        public int freeSpins;
        public int payMult = 1;
        public string[] symbols;
        public Action WinEvent;

        public WinData(int line, int pay, int freeSpins, int payMult, string[] symbols)
        {
            this.line = line;
            this.pay = pay;
            this.freeSpins = freeSpins;
            this.payMult = payMult;
            this.symbols = symbols;
        }

        public override string ToString()
        {
            return (line < 0 ? "scatter" : "linha " + (line + 1)) + ": " + string.Join(",", symbols ?? new string[0])
                + " paga " + pay + (freeSpins > 0 ? " giros " + freeSpins : "") + (payMult > 1 ? " x" + payMult : "");
        }
    }
}
