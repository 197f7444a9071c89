using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Caminho de uma bola do Hot Bingo: a bola sai da boca do globo e corre ate o fim da fila da sua
/// calha (fim a direita, fim2 a esquerda), que depois anda uma bola para a proxima. cor e o numero
/// da bola: o rotulo o mostra e setCor pinta a bola pela dezena. Enquanto corre, girar a faz rodar.
/// As bolas extras (girar falso) ficam onde foram criadas.
/// </summary>
public class myPathHot : MonoBehaviour
{
    public int cor;
    public float speed = 10f;
    public bool terminou = true;
    public bool girar = true;
    public bool esquerda;

    // rotulo do numero e corpo da bola
    public Text txtNum;
    public Image imgBola;
    // quanto o fim da fila anda a cada bola que chega
    public float passo = 0.1f;

    // cores das bolas por dezena: 1-10, 11-20 ... 81-90
    static readonly Color[] cores =
    {
        Color.red, Color.yellow, Color.green, Color.cyan, Color.blue,
        Color.magenta, Color.white, Color.grey, Color.black
    };

    Transform destino;
    bool andando;

    public void setCor(int numero)
    {
        cor = numero;
        if (imgBola != null && numero > 0)
        {
            imgBola.color = cores[Mathf.Clamp((numero - 1) / 10, 0, cores.Length - 1)];
        }
        mostra();
    }

    void Start()
    {
        mostra();
        if (terminou || !girar) return;
        HotBingo jogo = FindObjectOfType<HotBingo>();
        if (jogo == null) return;
        destino = esquerda ? jogo.fim2 : jogo.fim;
        andando = destino != null;
    }

    void Update()
    {
        mostra();
        if (!andando) return;
        transform.position = Vector3.MoveTowards(transform.position, destino.position, speed * Time.deltaTime);
        if (Vector3.Distance(transform.position, destino.position) < 0.001f)
        {
            andando = false;
            terminou = true;
            // a proxima bola desta calha para ao lado desta
            Vector3 p = destino.position;
            p.x += esquerda ? -passo : passo;
            destino.position = p;
        }
    }

    void mostra()
    {
        if (txtNum != null && cor > 0) txtNum.text = cor.ToString();
    }
}
