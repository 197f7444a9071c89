namespace DordaVik
{
    /// <summary>
    /// Gerador usado pelo RNG: o Random da Unity ou o Mersenne Twister (RandomMT).
    /// </summary>
    public enum RNGType
    {
        Unity,
        MersenneTwister
    }
}
