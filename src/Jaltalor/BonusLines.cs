using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// As cinco linhas do bonus (tres horizontais e duas diagonais), acesas quando saem.
    /// </summary>
    public class BonusLines : MonoBehaviour
    {
        public LineBehavior[] Linhas;

        public void ShowLine(int i, bool mostrar)
        {
            if (Linhas != null && i >= 0 && i < Linhas.Length && Linhas[i] != null)
                Linhas[i].ShowLine(mostrar);
        }
    }
}
