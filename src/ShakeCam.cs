using UnityEngine;

/// <summary>
/// Treme a camera (o objeto onde esta) quando o jogo liga start: por duracao segundos, com
/// deslocamentos aleatorios de ate forca; depois volta ao lugar e desliga start.
/// </summary>
public class ShakeCam : MonoBehaviour
{
    public bool start;
    public float duracao = 0.5f;
    public float forca = 0.1f;

    Vector3 origem;
    float ate = -1f;

    void Update()
    {
        if (!start)
            return;
        if (ate < 0f)
        {
            origem = transform.localPosition;
            ate = Time.time + duracao;
        }
        if (Time.time < ate)
        {
            transform.localPosition = origem + new Vector3(Random.Range(-forca, forca), Random.Range(-forca, forca), 0f);
            return;
        }
        transform.localPosition = origem;
        ate = -1f;
        start = false;
    }
}
