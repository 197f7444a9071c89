using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Mostra por um tempo o multiplicador da bola colorida quando uma cartela faz a linha.</summary>
public class MultDisplay : MonoBehaviour
{
    public GameObject painel;
    public Text txtMult;
    public float tempo = 2f;

    Coroutine mostrando;

    public void showMult(int mult)
    {
        if (txtMult != null) txtMult.text = "x" + mult;
        if (painel != null) painel.SetActive(true);
        if (mostrando != null) StopCoroutine(mostrando);
        mostrando = StartCoroutine(Esconder());
    }

    IEnumerator Esconder()
    {
        yield return new WaitForSeconds(tempo);
        if (painel != null) painel.SetActive(false);
        mostrando = null;
    }
}
