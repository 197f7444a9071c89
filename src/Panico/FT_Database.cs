namespace Panico
{
    /// <summary>
    /// Valores da maquina que o sorteio do Panico usa fora da base: a moeda do jogo (centavos por credito).
    /// </summary>
    public static class FT_Database
    {
        /// <summary>Centavos de um credito do jogo (o premio em creditos vezes isto da o valor da conta do RTP).</summary>
        public static int MoedaDoJogo()
        {
            return variaveis.CurrentGameCoin;
        }
    }
}
