using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tela do bonus dos dados do Brinde: o jogador lanca os dois dados (tecla B ou Lancar); quando os
/// dois caem (hitGround), ganha a soma deles x aposta x contador do bonus (bonusToCall[3]) e a
/// tela volta ao jogo (ExitDados).
/// </summary>
public class BonusDadosBrinde : MonoBehaviour
{
    public Brinde main;
    public DiceBrinde[] dados = new DiceBrinde[2];
    public Text txtDado1, txtDado2, txtPremio, txtCredito;
    public int dado1, dado2, ganho;
    public bool lancou;

    bool pronto;
    int caidos;

    void Awake()
    {
        foreach (DiceBrinde d in dados)
        {
            if (d != null) d.hitGround += DadoCaiu;
        }
    }

    void OnEnable()
    {
        if (main == null) main = FindObjectOfType<Brinde>();
        lancou = false;
        pronto = false;
        caidos = 0;
        ganho = 0;
        if (txtDado1 != null) txtDado1.text = "-";
        if (txtDado2 != null) txtDado2.text = "-";
        foreach (DiceBrinde d in dados)
        {
            if (d != null) d.initDice();
        }
        StartCoroutine(Prepara());
    }

    // o dado so aceita o lancamento depois de voltar ao inicio (initDice espera 0.1 s)
    IEnumerator Prepara()
    {
        yield return new WaitForSeconds(0.2f);
        pronto = true;
    }

    void Update()
    {
        if (txtPremio != null) txtPremio.text = main.GetPremio().ToString();
        if (txtCredito != null) txtCredito.text = main.credito.ToString();
        if (Input.GetKeyDown(KeyCode.B)) Lancar();
    }

    public void Lancar()
    {
        if (lancou || !pronto) return;
        lancou = true;
        dado1 = Random.Range(1, 7);
        dado2 = Random.Range(1, 7);
        // a face do dado e o indice da figura: 0 a 5
        dados[0].ThrowDice(dado1 - 1);
        dados[1].ThrowDice(dado2 - 1);
    }

    void DadoCaiu()
    {
        caidos++;
        if (caidos < dados.Length) return;
        if (txtDado1 != null) txtDado1.text = dado1.ToString();
        if (txtDado2 != null) txtDado2.text = dado2.ToString();
        int vezes = main.bonusToCall[3] > 0 ? main.bonusToCall[3] : 1;
        ganho = (dado1 + dado2) * main.apBet * vezes;
        main.IncreasePremio(ganho);
        main.BonusPagos[3] = ganho;
        StartCoroutine(Sai());
    }

    IEnumerator Sai()
    {
        yield return new WaitForSeconds(2.5f);
        variaveis.curScene = variaveis.mainScene;
        gameObject.SetActive(false);
        main.ExitDados();
    }
}
