using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Contagem da roleta antes do giro: StartImer mostra a contagem e timerEnd fica verdadeiro quando ela acaba.
/// </summary>
public class TimerTwister : MonoBehaviour
{
    public bool timerEnd;
    public int segundos = 3;
    public GameObject painel;
    public Text txtContagem;

    Coroutine contagem;

    public void StartImer()
    {
        timerEnd = false;
        if (contagem != null)
        {
            StopCoroutine(contagem);
        }
        contagem = StartCoroutine(Conta());
    }

    IEnumerator Conta()
    {
        if (painel != null) painel.SetActive(true);
        for (int s = segundos; s > 0; s--)
        {
            if (txtContagem != null) txtContagem.text = s.ToString();
            yield return new WaitForSeconds(1f);
        }
        if (painel != null) painel.SetActive(false);
        contagem = null;
        timerEnd = true;
    }
}
