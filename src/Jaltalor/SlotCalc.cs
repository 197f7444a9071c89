namespace Jaltalor
{
    /// <summary>
    /// Calcula o premio de uma tela antes de girar (para o filtro da casa), pelas mesmas regras
    /// da WinController: melhor combinacao de cada linha selecionada mais o scatter, vezes os
    /// multiplicadores e a aposta de linha (TotalBet / 5).
    /// </summary>
    public class SlotCalc
    {
        /// <summary>nomes[rolo][linha da tela] (0 = em cima).</summary>
        public int CalculateWin(string[][] nomes)
        {
            SlotController sc = SlotController.CurrentSlot;
            SlotPlayer player = SlotPlayer.Instance;
            if (sc == null || player == null) return 0;
            int[][] ids = new int[nomes.Length][];
            for (int r = 0; r < nomes.Length; r++)
            {
                ids[r] = new int[nomes[r].Length];
                for (int l = 0; l < nomes[r].Length; l++)
                    ids[r][l] = WinController.IdDoNome(sc, nomes[r][l]);
            }
            int moedas, giros, mult;
            WinController.Avalia(sc, player.linesController, ids, out moedas, out giros, out mult, null);
            int ganho = moedas * mult;
            if (sc.useLineBetMultiplier)
                ganho = ganho * (player.controls.TotalBet / 5);
            return ganho;
        }
    }
}
