using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A roda da roleta europeia (37 casas, 0 a 36): Spin gira a roda e a bola e para a bola na casa de EndNum.
/// ball.spinning fica verdadeiro enquanto a bola gira.
/// </summary>
public class EuropeanWheel : MonoBehaviour
{
    [Serializable]
    public class Bola
    {
        public bool spinning;
        public int numero = -1;
    }

    // ordem das casas na roda europeia, a partir do zero, no sentido horario
    public static readonly int[] casas = { 0, 32, 15, 19, 4, 21, 2, 25, 17, 34, 6, 27, 13, 36, 11, 30, 8, 23, 10, 5, 24, 16, 33, 1, 20, 14, 31, 9, 22, 18, 29, 7, 28, 12, 35, 3, 26 };

    public Bola ball = new Bola();
    public int EndNum;
    public float tempoGiro = 4f;
    public int voltas = 5;
    public Transform roda;
    public Text txtNumero;

    public void Spin()
    {
        if (ball.spinning)
        {
            return;
        }
        ball.spinning = true;
        if (txtNumero != null) txtNumero.text = string.Empty;
        StartCoroutine(Gira(Mathf.Clamp(EndNum, 0, 36)));
    }

    IEnumerator Gira(int numero)
    {
        // angulo final: as voltas e a casa do numero sob a bola
        float angulo = 360f * voltas + Array.IndexOf(casas, numero) * (360f / casas.Length);
        float t = 0f;
        while (t < tempoGiro)
        {
            t += Time.deltaTime;
            float p = Mathf.Clamp01(t / tempoGiro);
            // desacelera ate parar
            float a = angulo * (1f - (1f - p) * (1f - p));
            if (roda != null) roda.localRotation = Quaternion.Euler(0f, 0f, -a);
            yield return null;
        }
        ball.numero = numero;
        if (txtNumero != null) txtNumero.text = numero.ToString();
        ball.spinning = false;
    }
}
