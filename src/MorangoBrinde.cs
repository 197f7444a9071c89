using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tela do bonus dos morangos do Brinde: 12 morangos, cada um com um premio ou o que perde. O
/// jogador move o seletor (Y, J, H, M, N, G) e abre o morango escolhido (B, ou Abrir N); cada
/// premio vale MORANGO_PREMIO x aposta x contador do bonus (bonusToCall[0]) e se soma ao bonus;
/// o morango que perde encerra a rodada, paga o bonus ao jogo e volta (ExitMorango). O primeiro
/// morango aberto nunca perde.
/// </summary>
public class MorangoBrinde : MonoBehaviour
{
    public const int PERDE = 6;

    // valor de cada tipo de premio (o tipo 6 e o que perde)
    public static readonly int[] MORANGO_PREMIO = { 2, 5, 10, 20, 50, 100, 0 };

    public Brinde main;
    public Text[] premios = new Text[12];
    public Text txtBonus, txtPremio, txtCredito;
    public GameObject seletor;

    public int[] tipos;
    public bool[] aberto = new bool[12];
    public int indice;
    public int moraPremio;
    public int escolhas;
    public bool terminou;

    Database dbase;

    void OnEnable()
    {
        if (main == null) main = FindObjectOfType<Brinde>();
        if (dbase == null) dbase = new Database("hallo");
        indice = 0;
        moraPremio = 0;
        escolhas = 0;
        terminou = false;
        aberto = new bool[12];

        // a mesma distribuicao dos morangos do MainScript: mais morangos que perdem nos bonus maiores
        tipos = new int[] { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 6 };
        if (!dbase.downDificult(0))
        {
            if (main.bonusToCall[0] == 2)
            {
                tipos = Random.Range(0, 10) > 6
                    ? new int[] { 0, 0, 1, 1, 2, 2, 3, 6, 4, 6, 5, 6 }
                    : new int[] { 0, 0, 1, 1, 2, 2, 3, 3, 4, 6, 6, 6 };
            }
            else if (main.bonusToCall[0] > 2)
            {
                tipos = new int[] { 0, 0, 1, 1, 2, 2, 3, 6, 6, 6, 6, 6 };
            }
        }
        Embaralha(tipos);
        for (int i = 0; i < premios.Length; i++)
        {
            if (premios[i] != null) premios[i].text = string.Empty;
        }
        if (txtBonus != null) txtBonus.text = "0";
        MoveSeletor();
    }

    static void Embaralha(int[] a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            int r = Random.Range(i, a.Length);
            int t = a[i];
            a[i] = a[r];
            a[r] = t;
        }
    }

    void Update()
    {
        if (txtPremio != null) txtPremio.text = main.GetPremio().ToString();
        if (txtCredito != null) txtCredito.text = main.credito.ToString();
        if (terminou) return;
        if (Input.GetKeyDown(KeyCode.B))
        {
            Abrir(indice);
        }
        else if (Input.GetKeyDown(KeyCode.Y) || Input.GetKeyDown(KeyCode.J) || Input.GetKeyDown(KeyCode.H)
            || Input.GetKeyDown(KeyCode.M) || Input.GetKeyDown(KeyCode.N) || Input.GetKeyDown(KeyCode.G))
        {
            indice = (indice + 1) % tipos.Length;
            MoveSeletor();
        }
    }

    void MoveSeletor()
    {
        if (seletor != null && indice < premios.Length && premios[indice] != null)
            seletor.transform.position = premios[indice].transform.position;
    }

    /// <summary>Abre o morango i (0 a 11).</summary>
    public void Abrir(int i)
    {
        if (terminou || i < 0 || i >= tipos.Length || aberto[i]) return;
        indice = i;
        escolhas++;
        // o primeiro morango aberto nunca perde: troca com um premio ainda fechado
        if (escolhas == 1 && tipos[i] >= PERDE)
        {
            for (int k = 0; k < tipos.Length; k++)
            {
                if (k != i && tipos[k] < PERDE)
                {
                    tipos[i] = tipos[k];
                    tipos[k] = PERDE;
                    break;
                }
            }
        }
        aberto[i] = true;
        if (tipos[i] >= PERDE)
        {
            if (premios[i] != null) premios[i].text = "X";
            terminou = true;
            StartCoroutine(Sai());
            return;
        }
        int valor = MORANGO_PREMIO[tipos[i]] * main.apBet * main.bonusToCall[0];
        moraPremio += valor;
        if (premios[i] != null) premios[i].text = valor.ToString();
        if (txtBonus != null) txtBonus.text = moraPremio.ToString();
    }

    IEnumerator Sai()
    {
        if (moraPremio > 0)
        {
            main.IncreasePremio(moraPremio);
            main.BonusPagos[0] = moraPremio;
        }
        yield return new WaitForSeconds(2.5f);
        variaveis.curScene = variaveis.mainScene;
        gameObject.SetActive(false);
        main.ExitMorango();
    }
}
