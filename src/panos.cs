using UnityEngine;

/// <summary>
/// Troca de pano da roleta: mostra o pano 1 (a mesa) ou o pano 2 (a pista) e esconde o outro.
/// </summary>
public class panos : MonoBehaviour
{
    public GameObject pano1;
    public GameObject pano2;

    public void trocaPano()
    {
        bool mostra1 = pano2 != null && pano2.activeSelf;
        if (pano1 != null) pano1.SetActive(mostra1);
        if (pano2 != null) pano2.SetActive(!mostra1);
    }
}
