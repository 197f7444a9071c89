using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tabela de apostas do Farao: uma marca para cada aposta por cartela (1 a 10), acesa so a da aposta
/// atual, e os premios das figuras da cartela ja multiplicados por essa aposta.
/// </summary>
public class ApostaCtrl : MonoBehaviour
{
    // uma marca por aposta: a de indice 0 e a aposta 1
    public GameObject[] marcas;
    // o premio de cada figura (na ordem da tabela da cartela) para a aposta atual
    public Text[] txtPremios;
    // a cartela de onde vem a tabela de premios
    public cartelaFarao cartela;

    public int estado;

    /// <summary>Mostra a aposta 'aposta' (por cartela) na tabela.</summary>
    public void setState(int aposta)
    {
        estado = aposta;
        if (marcas != null)
        {
            for (int i = 0; i < marcas.Length; i++)
            {
                if (marcas[i] != null) marcas[i].SetActive(i == aposta - 1);
            }
        }
        if (txtPremios != null && cartela != null)
        {
            for (int i = 0; i < txtPremios.Length && i < cartela.premios.Length; i++)
            {
                if (txtPremios[i] != null) txtPremios[i].text = (cartela.premios[i] * aposta).ToString();
            }
        }
    }
}
