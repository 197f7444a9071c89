using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tela do bonus da roleta do Brinde: a roda de 24 casas gira ate o jogador parar (tecla B ou
/// Parar); ela para na casa que o gerador sorteou (GeneratorNew2.GenerateRoleta) e o premio da
/// rodada e multiplicado por casa + 1. Depois a tela volta ao jogo (ExitRoleta).
/// </summary>
public class RoletaBrinde : MonoBehaviour
{
    public Brinde main;
    public Transform roda;
    public Text txtPremio, txtMultiplicador;

    public int premio;
    public int casa;
    public bool girando;

    void OnEnable()
    {
        if (main == null) main = FindObjectOfType<Brinde>();
        premio = main.GetPremio();
        casa = GeneratorNew2.GetInstance().GenerateRoleta();
        girando = true;
        if (txtPremio != null) txtPremio.text = premio.ToString();
        if (txtMultiplicador != null) txtMultiplicador.text = string.Empty;
    }

    void Update()
    {
        if (!girando) return;
        if (roda != null) roda.Rotate(new Vector3(0f, 0f, 5.5f));
        if (Input.GetKeyDown(KeyCode.B)) Parar();
    }

    public void Parar()
    {
        if (!girando) return;
        girando = false;
        // 24 casas iguais, 15 graus cada
        if (roda != null)
        {
            Vector3 angulo = roda.eulerAngles;
            angulo.z = 15f * casa;
            roda.eulerAngles = angulo;
        }
        premio = premio * (casa + 1);
        main.BonusPagos[2] = premio;
        main.SetPremio(premio);
        if (txtPremio != null) txtPremio.text = premio.ToString();
        if (txtMultiplicador != null) txtMultiplicador.text = "x" + (casa + 1);
        StartCoroutine(Sai());
    }

    IEnumerator Sai()
    {
        yield return new WaitForSeconds(2.5f);
        variaveis.curScene = variaveis.mainScene;
        gameObject.SetActive(false);
        main.ExitRoleta();
    }
}
