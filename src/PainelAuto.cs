using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Painel do modo automatico: mostra quantas rodadas ainda faltam.
/// </summary>
public class PainelAuto : MonoBehaviour
{
    public Text txtRestante;

    public void setRestante(int restantes)
    {
        if (txtRestante != null)
            txtRestante.text = restantes.ToString();
    }
}
