using UnityEngine;
using UnityEngine.UI;

/// <summary>Uma bola do Champion 2 na tela: mostra o numero sorteado.</summary>
public class BallCH2 : MonoBehaviour
{
    public Text txtNum;

    public int numero;

    public void SetBall(int n)
    {
        numero = n;
        if (txtNum != null)
        {
            txtNum.text = n.ToString();
        }
    }
}
