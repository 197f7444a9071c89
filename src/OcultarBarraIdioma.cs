using UnityEngine;

// Esconde o botão/barra de troca de idioma enquanto uma das telas
// "Opções" ou "Menu" está aberta no Canvas.
//
// Pendura num GameObject da cena (ex.: um objeto vazio "GerenteDeUI")
// e arrasta a barra de idioma + os painéis Opções/Menu no Inspector.
public class OcultarBarraIdioma : MonoBehaviour
{
    [Tooltip("O objeto BarraIdioma (grupo das bandeiras).")]
    public GameObject barra;

    [Tooltip("Enquanto QUALQUER um destes estiver ativo, a barra fica escondida.")]
    public GameObject[] telasQueEscondem;

    /// <summary>
    /// Last applied visibility, so SetActive runs only on a change; starts true, so an initially
    /// hidden bar is not shown until a screen opens and closes.
    /// </summary>
    private bool mostrada = true;

    void Update()
    {
        if (barra == null || telasQueEscondem == null) return;

        bool algumaAtiva = false;
        for (int i = 0; i < telasQueEscondem.Length; i++)
        {
            GameObject t = telasQueEscondem[i];
            // activeInHierarchy means a screen under an inactive parent does not count; null slots
            // are skipped.
            if (t != null && t.activeInHierarchy) { algumaAtiva = true; break; }
        }

        bool mostrar = !algumaAtiva;
        if (mostrar != mostrada)
        {
            barra.SetActive(mostrar);
            mostrada = mostrar;
        }
    }
}
