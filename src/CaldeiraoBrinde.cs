using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tela do bonus do caldeirao do Brinde: tres caldeiroes, cada um com um multiplicador ou a
/// abobora (os mesmos de scriptCaldeira). O jogador escolhe um (Y, J, H, ou B para o primeiro; ou
/// Escolher N): o multiplicador paga multiplicador x aposta x variaveis.caldBonus e volta ao jogo
/// (ExitCaldeirao(0)); a abobora leva ao bonus da abobora, a cena caldeirao (ExitCaldeirao(1)).
/// </summary>
public class CaldeiraoBrinde : MonoBehaviour
{
    public Brinde main;
    public Text[] txtCaldeiroes = new Text[3];
    public Text txtPremio, txtBonus, txtCredito, txtResultado;

    public int[] conteudo;
    public int escolhido = -1;
    public int ganho;

    void OnEnable()
    {
        if (main == null) main = FindObjectOfType<Brinde>();
        escolhido = -1;
        ganho = 0;
        conteudo = new int[txtCaldeiroes.Length > 0 ? txtCaldeiroes.Length : 3];
        for (int i = 0; i < conteudo.Length; i++)
        {
            conteudo[i] = scriptCaldeira.CONTEUDO_CALDEIRAO[Random.Range(0, scriptCaldeira.CONTEUDO_CALDEIRAO.Length)];
            if (i < txtCaldeiroes.Length && txtCaldeiroes[i] != null) txtCaldeiroes[i].text = "?";
        }
        if (txtResultado != null) txtResultado.text = string.Empty;
    }

    void Update()
    {
        if (txtPremio != null) txtPremio.text = main.GetPremio().ToString();
        if (txtBonus != null) txtBonus.text = variaveis.caldBonus.ToString();
        if (txtCredito != null) txtCredito.text = variaveis.caldCredito.ToString();
        if (escolhido >= 0) return;
        if (Input.GetKeyDown(KeyCode.Y) || Input.GetKeyDown(KeyCode.B)) Escolher(0);
        else if (Input.GetKeyDown(KeyCode.J)) Escolher(1);
        else if (Input.GetKeyDown(KeyCode.H)) Escolher(2);
    }

    /// <summary>Escolhe o caldeirao i; os outros se abrem tambem, para o jogador ver o que guardavam.</summary>
    public void Escolher(int i)
    {
        if (escolhido >= 0) return;
        if (i < 0 || i >= conteudo.Length) i = 0;
        escolhido = i;
        for (int k = 0; k < conteudo.Length && k < txtCaldeiroes.Length; k++)
        {
            if (txtCaldeiroes[k] != null) txtCaldeiroes[k].text = conteudo[k] == scriptCaldeira.ABOBORA ? "ABOBORA" : "x" + conteudo[k];
        }
        int retorno = 0;
        if (conteudo[i] == scriptCaldeira.ABOBORA)
        {
            retorno = 1;
        }
        else
        {
            ganho = conteudo[i] * main.apBet * variaveis.caldBonus;
            main.IncreasePremio(ganho);
            main.BonusPagos[1] = ganho;
        }
        if (txtResultado != null) txtResultado.text = retorno != 0 ? "ABOBORA" : ganho.ToString();
        StartCoroutine(Sai(retorno));
    }

    IEnumerator Sai(int retorno)
    {
        yield return new WaitForSeconds(2f);
        variaveis.curScene = variaveis.mainScene;
        gameObject.SetActive(false);
        main.ExitCaldeirao(retorno);
    }
}
