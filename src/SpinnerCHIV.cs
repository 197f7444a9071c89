using UnityEngine;
using UnityEngine.UI;

/// <summary>Um rolete da cartela do Champion IV: um digito de 0 a 9, marcado quando entra na sequencia sorteada.</summary>
public class SpinnerCHIV : MonoBehaviour
{
    public Text txtNumero;
    public GameObject marca;

    public int numero;
    public bool marcado;

    public void SetNumero(int n)
    {
        numero = n;
        if (txtNumero != null) txtNumero.text = n.ToString();
        Marcar(false);
    }

    public void Marcar(bool v)
    {
        marcado = v;
        if (marca != null) marca.SetActive(v);
    }
}
