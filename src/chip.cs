using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ficha na mesa da roleta: o pano e o botao onde esta, a cor (indice da ficha 1, 5, 10, 25, 50, 100)
/// e a quantidade de fichas escrita nela.
/// </summary>
public class chip : MonoBehaviour
{
    // valor de cada cor de ficha, na ordem dos botoes de ficha
    static readonly int[] valorFicha = { 1, 5, 10, 25, 50, 100 };

    public int pano = 1;
    public int btNumber;
    public int index;
    public Vector3 initPos;
    public Image imagem;
    public Sprite[] skins;
    public Text txtValor;

    int fichas;

    /// <summary>Troca a cor da ficha (indice da ficha escolhida).</summary>
    public void setSkin(int s)
    {
        index = Mathf.Clamp(s, 0, valorFicha.Length - 1);
        if (imagem != null && skins != null && index < skins.Length)
        {
            imagem.sprite = skins[index];
        }
        // ficha nova: mostra o valor da propria cor
        if (fichas == 0)
        {
            Refresh(valorFicha[index]);
        }
    }

    /// <summary>Mostra o total de fichas da aposta.</summary>
    public void Refresh(int coins)
    {
        fichas = coins;
        if (txtValor != null)
        {
            txtValor.text = fichas.ToString();
        }
    }

    /// <summary>Mais uma ficha da cor cIndex sobre a aposta: soma o valor dela e passa a mostrar essa cor.</summary>
    public void UpdateValue(int cIndex)
    {
        setSkin(cIndex);
        Refresh(fichas + valorFicha[index]);
    }
}
