using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Os cinco pendulos da roleta: numeros que, sorteados, pagam o multiplicador do pendulo no lugar do pleno.
/// showPendulos(true) mostra a animacao deles; animFinish fica verdadeiro quando ela termina.
/// </summary>
public class NumPendulos : MonoBehaviour
{
    public GameObject painel;
    public Text[] smallNum;
    public Text[] txtPremio;
    public float tempoAnimacao = 2f;
    public bool animFinish = true;

    Coroutine anima;

    public void setPendulos(int[] nums, int[] prizes)
    {
        for (int i = 0; i < smallNum.Length && i < nums.Length; i++)
        {
            smallNum[i].text = nums[i].ToString();
        }
        for (int i = 0; i < txtPremio.Length && i < prizes.Length; i++)
        {
            txtPremio[i].text = prizes[i] + "x";
        }
    }

    public void showPendulos(bool on)
    {
        if (painel != null) painel.SetActive(on);
        if (anima != null)
        {
            StopCoroutine(anima);
            anima = null;
        }
        if (on)
        {
            animFinish = false;
            anima = StartCoroutine(Anima());
        }
        else
        {
            animFinish = true;
        }
    }

    IEnumerator Anima()
    {
        yield return new WaitForSeconds(tempoAnimacao);
        anima = null;
        animFinish = true;
    }
}
