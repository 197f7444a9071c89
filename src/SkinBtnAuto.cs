using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Botao/painel do jogo automatico: cada skin do slot tem o seu sprite. Uma skin sem sprite nao
/// mostra o painel (HaveSkin falso).
/// </summary>
public class SkinBtnAuto : MonoBehaviour
{
    public Sprite[] skins;
    public Image img;

    bool haveSkin;

    public bool HaveSkin
    {
        get { return haveSkin; }
    }

    public void setSkin(int indice)
    {
        haveSkin = skins != null && indice >= 0 && indice < skins.Length && skins[indice] != null;
        if (haveSkin && img != null) img.sprite = skins[indice];
    }
}
