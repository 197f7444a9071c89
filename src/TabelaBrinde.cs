using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tela da tabela de pagamentos do Brinde: o que cada figura paga com a aposta por linha atual
/// (3, 4 e 5 iguais) e as figuras de bonus. Fecha com a tecla T, ou sozinha depois de 'tempo'
/// segundos (assim o modo demonstracao, que a abre a cada volta das linhas, volta ao jogo), e
/// avisa o jogo pelo evento closeTabela.
/// </summary>
public class TabelaBrinde : MonoBehaviour
{
    public delegate void CloseTabela();
    public event CloseTabela closeTabela;

    public Brinde main;
    public Text[] txtFiguras;       // uma linha de texto por figura pagante
    public Text txtBonus;
    public float tempo = 5f;

    bool fechando;
    int abertaNoQuadro;

    void OnEnable()
    {
        if (main == null) main = FindObjectOfType<Brinde>();
        fechando = false;
        abertaNoQuadro = Time.frameCount;
        int aposta = main != null && main.apBet > 0 ? main.apBet : 1;
        int[][] tabela = GeneratorNew2.PAGAMENTO;
        for (int f = 0; f < tabela.Length; f++)
        {
            if (txtFiguras == null || f >= txtFiguras.Length || txtFiguras[f] == null) continue;
            txtFiguras[f].text = f + ": 3=" + tabela[f][0] * aposta + " 4=" + tabela[f][1] * aposta + " 5=" + tabela[f][2] * aposta;
        }
        if (txtBonus != null) txtBonus.text = "6 MORANGO 7 CALDEIRAO 8 ROLETA 9 DADOS";
        StartCoroutine(FechaSozinha());
    }

    void Update()
    {
        // a tecla que abriu a tabela nao a fecha no mesmo quadro
        if (Time.frameCount != abertaNoQuadro && Input.GetKeyDown(KeyCode.T)) StartCoroutine(FechaNoProximoQuadro());
    }

    IEnumerator FechaSozinha()
    {
        yield return new WaitForSeconds(tempo);
        Fechar();
    }

    // o jogo ainda ve a tabela aberta neste quadro, e nao toma a mesma tecla para si
    IEnumerator FechaNoProximoQuadro()
    {
        yield return null;
        Fechar();
    }

    public void Fechar()
    {
        if (fechando) return;
        fechando = true;
        gameObject.SetActive(false);
        if (closeTabela != null) closeTabela();
    }
}
