using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma bola do Turbo90: mostra o numero (cor) e, quando o jogo a solta (terminou = false), corre pelo
/// caminho da canaleta ate o fim, na velocidade speed (40 no turbo), girando enquanto girar estiver
/// ligado. Parada (terminou = true) fica onde foi posta. O bolao (a bola grande da boca do globo) usa
/// so o setCor.
/// </summary>
public class myPathTurbo : MonoBehaviour
{
    public int cor;
    public float speed = 10f;
    public bool terminou = true;
    public bool girar = true;
    // graus por segundo do giro da bola enquanto corre
    public float giro = 360f;
    // o percurso da bola a partir do ponto onde nasce, ponto a ponto
    public Vector3[] caminho = new Vector3[0];
    public Text txtNumero;
    public Animator anim;

    int ponto;
    bool correndo;
    Vector3 origem;

    /// <summary>Mostra o numero da bola; a cor da bola vai pela dezena (o Animator "cor": 0 a 8).</summary>
    public void setCor(int numero)
    {
        cor = numero;
        if (txtNumero != null) txtNumero.text = numero > 0 ? numero.ToString() : string.Empty;
        if (anim != null) anim.SetInteger("cor", Mathf.Clamp((numero - 1) / 10, 0, 8));
    }

    void Update()
    {
        if (terminou)
        {
            correndo = false;
            return;
        }
        if (!correndo)
        {
            correndo = true;
            ponto = 0;
            origem = transform.position;
        }
        if (ponto >= caminho.Length)
        {
            terminou = true;
            correndo = false;
            return;
        }
        Vector3 alvo = origem + caminho[ponto];
        transform.position = Vector3.MoveTowards(transform.position, alvo, speed * Time.deltaTime);
        if (girar) transform.Rotate(0f, 0f, -giro * Time.deltaTime);
        if (transform.position == alvo) ponto++;
    }
}
