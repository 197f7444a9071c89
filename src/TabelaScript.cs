using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cena da tabela de pagamentos: mostra o que cada simbolo paga com a aposta por linha atual
/// (3, 4 e 5 iguais) e os bonus. Fecha com B ou T, ou sozinha depois de 'tempo' segundos (assim
/// o modo demonstracao, que a abre a cada volta das linhas, volta ao jogo).
/// </summary>
public class TabelaScript : MonoBehaviour
{
    public Text[] txtSimbolos;      // uma linha de texto por simbolo pagante
    public Text txtBonus;
    public float tempo = 5f;
    public MainScript main;
    bool saindo;

    void Start()
    {
        main = GameObject.Find("Main Camera").GetComponent<MainScript>();
        int aposta = main.apBet < 1 ? 1 : main.apBet;
        int[][] tabela = GeneratorNew2.PAGAMENTO;
        for (int s = 0; s < tabela.Length; s++)
        {
            if (txtSimbolos == null || s >= txtSimbolos.Length || txtSimbolos[s] == null) continue;
            txtSimbolos[s].text = s + ": 3=" + tabela[s][0] * aposta + " 4=" + tabela[s][1] * aposta + " 5=" + tabela[s][2] * aposta;
        }
        if (txtBonus != null) txtBonus.text = "6 MORANGO 7 CALDEIRAO 8 ROLETA 9 DADOS";
        StartCoroutine(FechaSozinha());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.B) || Input.GetKeyDown(KeyCode.T)) Fechar();
    }

    IEnumerator FechaSozinha()
    {
        yield return new WaitForSeconds(tempo);
        Fechar();
    }

    public void Fechar()
    {
        if (saindo) return;
        saindo = true;
        variaveis.curScene = variaveis.mainScene;
        main.ExitTabela();
    }
}
