namespace Jaltalor
{
    /// <summary>
    /// Incremento do jackpot a cada giro: valor constante ou percentual do valor inicial.
    /// </summary>
    public enum JackPotIncType
    {
        Const,
        Percent
    }
}
