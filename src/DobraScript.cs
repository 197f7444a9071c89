using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Cena da dobra depois de um premio: o jogador escolhe uma cor (0 vermelho, 1 preto; teclas Y e
/// N, ou Escolher). Acertando a carta, o premio dobra; errando, fica zero. Depois volta ao jogo
/// (ExitDobra).
/// </summary>
public class DobraScript : MonoBehaviour
{
    public Text txtPremio, txtCarta;
    public MainScript main;
    public int carta = -1;
    bool escolheu;

    void Start()
    {
        main = GameObject.Find("Main Camera").GetComponent<MainScript>();
        if (txtCarta != null) txtCarta.text = "?";
    }

    void Update()
    {
        if (txtPremio != null) txtPremio.text = main.GetPremio().ToString();
        if (escolheu) return;
        if (Input.GetKeyDown(KeyCode.Y)) Escolher(0);
        else if (Input.GetKeyDown(KeyCode.N)) Escolher(1);
    }

    public void Escolher(int cor)
    {
        if (escolheu) return;
        escolheu = true;
        carta = Random.Range(0, 2);
        if (txtCarta != null) txtCarta.text = carta == 0 ? "VERMELHO" : "PRETO";
        main.SetPremio(carta == cor ? main.GetPremio() * 2 : 0);
        StartCoroutine(Sai());
    }

    IEnumerator Sai()
    {
        yield return new WaitForSeconds(1.5f);
        variaveis.curScene = variaveis.mainScene;
        main.ExitDobra();
        SceneManager.UnloadSceneAsync("dobra");
    }
}
