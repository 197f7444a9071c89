namespace Jaltalor
{
    /// <summary>
    /// Jackpot ganho na rodada, pela quantidade de simbolos iguais na tela.
    /// </summary>
    public enum JackPotType
    {
        None,
        Mini,
        Maxi,
        Mega
    }
}
