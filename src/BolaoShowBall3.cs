using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// O bolao do Show Ball: a bola grande que mostra o numero da ultima bola sorteada. Quando o
/// jogador recusa as extras, mostra tambem a marca de "extra nao comprada" sobre as bolas que
/// teriam saido.
/// </summary>
public class BolaoShowBall3 : MonoBehaviour
{
    public Text txtNum;
    // marca de bola extra nao comprada
    public GameObject extraOff;

    public int numero;

    public void setNum(int n)
    {
        numero = n;
        if (txtNum != null)
            txtNum.text = n.ToString();
    }

    public void showExtraOff(bool mostra)
    {
        if (extraOff != null)
            extraOff.SetActive(mostra);
    }
}
