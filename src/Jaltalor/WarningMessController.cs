using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// Janela de aviso (big win) da slot.
    /// </summary>
    public class WarningMessController : MonoBehaviour
    {
    }
}
