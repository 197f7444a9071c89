using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mensagens sobre as cartelas do bingo. Sem credito o jogo mostra o aviso "insira creditos" e
/// fecha as cartelas; quando o credito volta, esconde todas as mensagens.
/// </summary>
public class msgGen : MonoBehaviour
{
    // painel do aviso de sem credito
    public GameObject pnNoCredit;
    public Text txtNoCredit;

    // true enquanto o aviso de sem credito esta na tela
    public bool isNoCredit;

    public void showNoCredit()
    {
        isNoCredit = true;
        if (pnNoCredit != null)
            pnNoCredit.SetActive(true);
        if (txtNoCredit != null)
            txtNoCredit.text = Idioma.Get("NoCredits");
    }

    public void hideAllMsg()
    {
        isNoCredit = false;
        if (pnNoCredit != null)
            pnNoCredit.SetActive(false);
    }
}
