namespace Jaltalor
{
    /// <summary>
    /// Como as linhas ganhadoras piscam: todas juntas ou uma de cada vez.
    /// </summary>
    public enum WinLineFlashing
    {
        All,
        Sequenced
    }
}
