using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// Uma linha de pagamento: uma casa (RayCaster) de cada rolo, e o desenho da linha na tela.
    /// </summary>
    public class LineBehavior : MonoBehaviour
    {
        public RayCaster[] rayCasters;
        public bool IsSelected = true;
        public GameObject desenho;

        public void ShowLine(bool mostrar)
        {
            if (desenho != null)
                desenho.SetActive(mostrar);
        }
    }
}
