using UnityEngine;

/// <summary>
/// Tela de ajuda dos jogos Champion: paginas mostradas uma a uma. A tecla de ajuda abre a tela na
/// primeira pagina; cada nova tecla passa para a seguinte e, depois da ultima, fecha a tela.
/// </summary>
public class HelpCH2 : MonoBehaviour
{
    public GameObject[] paginas;

    int atual;

    void OnEnable()
    {
        atual = 0;
        Mostrar();
    }

    public void NextByKey()
    {
        atual++;
        if (paginas == null || atual >= paginas.Length)
        {
            atual = 0;
            gameObject.SetActive(false);
            return;
        }
        Mostrar();
    }

    void Mostrar()
    {
        if (paginas == null) return;
        for (int i = 0; i < paginas.Length; i++)
        {
            if (paginas[i] != null) paginas[i].SetActive(i == atual);
        }
    }
}
