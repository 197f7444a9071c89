using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uma bola do SilverBall: mostra o numero (cor) e, quando o jogo a solta (terminou = false), desce pelo
/// caminho do tubo ate o fim, na velocidade speed (40 no turbo). Parada (terminou = true) fica onde foi
/// posta, como as bolas extras e as canceladas. Enquanto desce conta em contanine.conta, que o jogo quer
/// em 0 para comecar outra rodada.
/// </summary>
public class myPathSilver : MonoBehaviour
{
    public int cor;
    public float speed = 10f;
    public bool terminou = true;
    // o percurso da bola a partir do ponto onde nasce, ponto a ponto
    public Vector3[] caminho = new Vector3[0];
    public Text txtNumero;
    public Animator anim;

    int ponto;
    bool contando;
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
            if (contando) para();
            return;
        }
        if (!contando)
        {
            contando = true;
            ponto = 0;
            origem = transform.position;
            contanine.conta++;
        }
        if (ponto >= caminho.Length)
        {
            terminou = true;
            para();
            return;
        }
        Vector3 alvo = origem + caminho[ponto];
        transform.position = Vector3.MoveTowards(transform.position, alvo, speed * Time.deltaTime);
        if (transform.position == alvo) ponto++;
    }

    void para()
    {
        contando = false;
        if (contanine.conta > 0) contanine.conta--;
    }
}
