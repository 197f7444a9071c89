using System;

namespace Jaltalor
{
    /// <summary>
    /// Comportamento de um simbolo ganhador, achado pela tag (ex.: "SCATTER") em WinTag.
    /// </summary>
    [Serializable]
    public class WinSymbolBehavior
    {
        public string WinTag = string.Empty;
    }
}
