/*
 * Shows a drawn ball's number and, for a multiplier above 1, the colored overlay with its "x"
 * label, then slides the ball to a target over a given time. doMove stops any move in progress
 * first, so only one coroutine drives the position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Bola sorteada do Champion IV: o numero e, na bola colorida, o multiplicador; corre ate o seu lugar.</summary>
public class BallCHIV : MonoBehaviour
{
    public Text txtNumero;
    public GameObject colorida;
    public Text txtMultiplicador;

    public int numero;
    public int multiplicador = 1;

    Coroutine movendo;

    public void SetBall(int num, int mult)
    {
        numero = num;
        multiplicador = mult;
        if (txtNumero != null) txtNumero.text = num.ToString();
        if (colorida != null) colorida.SetActive(mult > 1);
        // A multiplier of 1 or less hides the overlay and clears the label; 3 shows "x3".
        if (txtMultiplicador != null) txtMultiplicador.text = mult > 1 ? "x" + mult : string.Empty;
    }

    public void doMove(Vector3 destino, float tempo)
    {
        if (movendo != null) StopCoroutine(movendo);
        movendo = StartCoroutine(Mover(destino, tempo));
    }

    IEnumerator Mover(Vector3 destino, float tempo)
    {
        Vector3 origem = transform.position;
        float t = 0f;
        while (t < tempo)
        {
            t += Time.deltaTime;
            // Clamping keeps the last frame from overshooting: tempo 0.5 and t 0.6 give 1.2, which
            // is clamped to 1.
            transform.position = Vector3.Lerp(origem, destino, Mathf.Clamp01(t / tempo));
            yield return null;
        }
        // Snaps exactly onto the target. With tempo 0 or less the loop never runs and the ball
        // jumps straight there.
        transform.position = destino;
        movendo = null;
    }
}
