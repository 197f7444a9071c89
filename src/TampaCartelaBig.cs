using UnityEngine;

/// <summary>
/// Tampa de uma cartela do Big Bingo: cobre a cartela fechada (fora da aposta) e some quando ela
/// abre.
/// </summary>
public class TampaCartelaBig : MonoBehaviour
{
    // o desenho da tampa sobre a cartela
    public GameObject tampa;

    public bool fechada;

    /// <summary>aberta = true tira a tampa; false cobre a cartela.</summary>
    public void toggle(bool aberta)
    {
        fechada = !aberta;
        if (tampa != null)
            tampa.SetActive(fechada);
    }

    public void forceClose()
    {
        toggle(false);
    }

    public void forceOpen()
    {
        toggle(true);
    }
}
