using UnityEngine;

namespace Copa2002H
{
    /// <summary>Identificador do aparelho mandado no login do cliente.</summary>
    public class HardwareID
    {
        public string getAnId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
