using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// Painel dos jackpots da slot (os valores ficam em SlotControls).
    /// </summary>
    public class JackPotController : MonoBehaviour
    {
    }
}
