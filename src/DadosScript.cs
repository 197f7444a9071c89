using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cena do bonus dos dados: o jogador lanca dois dados (tecla B ou Lancar) e ganha a soma deles x
/// aposta x contador do bonus (bonusToCall[3]); depois a cena volta ao jogo (ExitDados).
/// </summary>
public class DadosScript : MonoBehaviour
{
    public Text txtDado1, txtDado2, txtPremio, txtCredito;
    public Animator[] dados;
    public MainScript main;
    public int dado1, dado2, ganho;
    public bool lancou;

    void Start()
    {
        main = GameObject.Find("Main Camera").GetComponent<MainScript>();
        if (txtDado1 != null) txtDado1.text = "-";
        if (txtDado2 != null) txtDado2.text = "-";
    }

    void Update()
    {
        if (txtPremio != null) txtPremio.text = main.GetPremio().ToString();
        if (txtCredito != null) txtCredito.text = main.credito.ToString();
        if (!lancou && Input.GetKeyDown(KeyCode.B)) Lancar();
    }

    public void Lancar()
    {
        if (lancou) return;
        lancou = true;
        dado1 = Random.Range(1, 7);
        dado2 = Random.Range(1, 7);
        if (dados != null)
        {
            if (dados.Length > 0 && dados[0] != null) dados[0].SetInteger("state", dado1);
            if (dados.Length > 1 && dados[1] != null) dados[1].SetInteger("state", dado2);
        }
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
        main.ExitDados();
    }
}
