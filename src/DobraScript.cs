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
    [System.NonSerialized] public MainScript main;
    [System.NonSerialized] public Brinde brinde;     // o Brinde, quando e ele o jogo aberto
    public int carta = -1;
    bool escolheu;

    void Start()
    {
        main = GameObject.Find("Main Camera").GetComponent<MainScript>();
        if (main == null) brinde = GameObject.Find("Main Camera").GetComponent<Brinde>();
        if (txtCarta != null) txtCarta.text = "?";
    }

    void Update()
    {
        if (txtPremio != null) txtPremio.text = Premio().ToString();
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
        int premio = carta == cor ? Premio() * 2 : 0;
        if (main != null) main.SetPremio(premio); else brinde.SetPremio(premio);
        StartCoroutine(Sai());
    }

    int Premio()
    {
        return main != null ? main.GetPremio() : brinde.GetPremio();
    }

    IEnumerator Sai()
    {
        yield return new WaitForSeconds(1.5f);
        variaveis.curScene = variaveis.mainScene;
        if (main != null) main.ExitDobra(); else brinde.ExitDobra();
        SceneManager.UnloadSceneAsync("dobra");
    }
}
