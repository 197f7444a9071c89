using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Um pano da roleta: um botao por codigo de aposta (0 a 36 os numeros, depois duzias, colunas, chances,
/// divididos a partir de 49 e cantos a partir de 111) e a marca do numero sorteado.
/// </summary>
public class pano1 : MonoBehaviour
{
    public Button[] botoes;
    public GameObject marca;
    public Text txtSorteado;

    /// <summary>Marca (ou desmarca) o botao do numero sorteado.</summary>
    public void selectButton(int n, bool on)
    {
        if (marca == null)
        {
            return;
        }
        if (on && botoes != null && n >= 0 && n < botoes.Length && botoes[n] != null)
        {
            marca.transform.position = botoes[n].transform.position;
        }
        if (txtSorteado != null)
        {
            txtSorteado.text = on ? n.ToString() : string.Empty;
        }
        marca.SetActive(on);
    }

    /// <summary>Liga ou desliga todos os botoes do pano.</summary>
    public void disableAll(bool isOn)
    {
        if (botoes == null)
        {
            return;
        }
        foreach (Button b in botoes)
        {
            if (b != null)
            {
                b.interactable = isOn;
            }
        }
    }
}
