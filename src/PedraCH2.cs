using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma pedra (casa) da cartela do Champion 2: o numero, a marca da bola que saiu e o destaque do
/// numero sugerido para a Magic Ball. O botao da pedra (no mesmo objeto) escolhe a Magic Ball.
/// </summary>
public class PedraCH2 : MonoBehaviour
{
    public Text txtNumero;

    public GameObject marca;

    public GameObject melhorMagic;

    private int numeroValue;

    public bool marcada { get; private set; }

    public int numero
    {
        get { return numeroValue; }
        set
        {
            numeroValue = value;
            if (txtNumero != null)
            {
                txtNumero.text = value.ToString();
            }
        }
    }

    public void Marcar(bool valor)
    {
        marcada = valor;
        if (marca != null)
        {
            marca.SetActive(valor);
        }
    }

    public void showBestMagicNumber(bool mostrar)
    {
        if (melhorMagic != null)
        {
            melhorMagic.SetActive(mostrar);
        }
    }
}
