using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cena do bonus do caldeirao (objeto "caldCam", com a AudioSource que os caldeiroes tocam).
/// Caldeirao: o jogador escolhe um dos caldeiroes (teclas Y, J, H ou Escolher); cada um guarda um
/// multiplicador ou a abobora. O multiplicador paga multiplicador x aposta x variaveis.caldBonus;
/// a abobora leva ao bonus da abobora (ExitCaldeirao(1)). Abobora (variaveis.isAbobora): um so
/// fogo, que paga um multiplicador x variaveis.caldBonus (a aposta ja vem nele).
/// </summary>
public class scriptCaldeira : MonoBehaviour
{
    public const int ABOBORA = 0;

    // o que os caldeiroes guardam (0 = abobora)
    public static readonly int[] CONTEUDO_CALDEIRAO = { 5, 10, 20, 50, ABOBORA };
    public static readonly int[] MULTIPLICADOR_ABOBORA = { 10, 20, 30, 50, 100 };

    public caldCtrl[] caldeiroes;
    public Text txtPremio, txtBonus, txtCredito, txtResultado;
    [System.NonSerialized] public MainScript main;
    [System.NonSerialized] public Brinde brinde;     // o Brinde, quando e ele o jogo aberto

    public bool abobora;
    public int escolhido = -1;
    public int[] conteudo;
    public int ganho;
    bool terminou;

    void Start()
    {
        main = GameObject.Find("Main Camera").GetComponent<MainScript>();
        if (main == null) brinde = GameObject.Find("Main Camera").GetComponent<Brinde>();
        abobora = variaveis.isAbobora;
        if (caldeiroes == null || caldeiroes.Length == 0) caldeiroes = FindObjectsOfType<caldCtrl>();
        conteudo = new int[caldeiroes.Length];
        for (int i = 0; i < conteudo.Length; i++)
        {
            conteudo[i] = abobora
                ? MULTIPLICADOR_ABOBORA[Random.Range(0, MULTIPLICADOR_ABOBORA.Length)]
                : CONTEUDO_CALDEIRAO[Random.Range(0, CONTEUDO_CALDEIRAO.Length)];
        }
        if (txtResultado != null) txtResultado.text = string.Empty;
        Atualiza();
    }

    void Update()
    {
        Atualiza();
        if (escolhido >= 0) return;
        if (Input.GetKeyDown(KeyCode.Y) || Input.GetKeyDown(KeyCode.B)) Escolher(0);
        else if (Input.GetKeyDown(KeyCode.J)) Escolher(1);
        else if (Input.GetKeyDown(KeyCode.H)) Escolher(2);
    }

    void Atualiza()
    {
        if (txtPremio != null) txtPremio.text = (main != null ? main.GetPremio() : brinde != null ? brinde.GetPremio() : variaveis.caldPremio).ToString();
        if (txtBonus != null) txtBonus.text = variaveis.caldBonus.ToString();
        if (txtCredito != null) txtCredito.text = variaveis.caldCredito.ToString();
    }

    /// <summary>Escolhe o caldeirao i (na abobora, o fogo); a animacao dele termina em onCaldFinish.</summary>
    public void Escolher(int i)
    {
        if (escolhido >= 0 || caldeiroes == null || caldeiroes.Length == 0) return;
        if (i < 0 || i >= caldeiroes.Length) i = 0;
        escolhido = i;
        caldeiroes[i].play();
    }

    /// <summary>Fim da animacao do caldeirao escolhido: paga e volta ao jogo.</summary>
    public IEnumerator onCaldFinish()
    {
        if (terminou || escolhido < 0) yield break;
        terminou = true;
        int valor = conteudo[escolhido];
        int retorno = 0;
        if (abobora)
        {
            ganho = valor * variaveis.caldBonus;
        }
        else if (valor == ABOBORA)
        {
            retorno = 1;
        }
        else
        {
            ganho = valor * (main != null ? main.apBet : brinde.apBet) * variaveis.caldBonus;
        }
        if (ganho > 0)
        {
            if (main != null) main.IncreasePremio(ganho); else brinde.IncreasePremio(ganho);
            (main != null ? main.BonusPagos : brinde.BonusPagos)[abobora ? 4 : 1] = ganho;
        }
        if (txtResultado != null) txtResultado.text = retorno != 0 ? "ABOBORA" : ganho.ToString();
        yield return new WaitForSeconds(2f);
        variaveis.curScene = variaveis.mainScene;
        if (main != null) main.ExitCaldeirao(retorno);
        else
        {
            // o Brinde nao descarrega a cena ao voltar, como o MainScript faz
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("caldeirao");
            brinde.ExitCaldeirao(retorno);
        }
    }
}
