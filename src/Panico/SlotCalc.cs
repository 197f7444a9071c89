namespace Panico
{
    /// <summary>
    /// O premio de uma tela antes de girar (para o filtro da casa no sorteio), pelas mesmas regras da
    /// WinController: a melhor combinacao de cada linha jogada, vezes a aposta de linha.
    /// </summary>
    public class SlotCalc
    {
        /// <summary>tela[rolo][linha da tela] (0 = em cima), figuras na ordem de RafflerPanico.Figure.</summary>
        public int CalculateWinPanico(int[][] tela)
        {
            SlotController sc = SlotController.CurrentSlot;
            SlotPlayer player = SlotPlayer.Instance;
            if (sc == null || player == null) return 0;
            int moedas = WinController.Avalia(sc, player.linesController, tela, null);
            return moedas * player.controls.LineBet;
        }
    }
}
