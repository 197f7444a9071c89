using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Janela do codigo de credito (ticket): o cliente digita o codigo e, aceito, o valor em centavos
/// vai para quem ouve onAcceptCode. Enquanto aberta (showing) o menu nao le as teclas.
/// </summary>
public class CreditsCodePopup : MonoBehaviour
{
    public event Action<int> onAcceptCode;

    public bool showing;
    public GameObject painel;
    public SubmitInputField txtCodigo;
    public Text txtMsg;

    public void Abre()
    {
        showing = true;
        txtCodigo.text = string.Empty;
        txtMsg.text = string.Empty;
        painel.SetActive(true);
    }

    public void Fecha()
    {
        showing = false;
        painel.SetActive(false);
    }

    /// <summary>Confirma o codigo digitado; um codigo sem valor fica na janela com o aviso.</summary>
    public void Aceita()
    {
        int valor;
        if (!int.TryParse(txtCodigo.text.Trim(), out valor) || valor <= 0)
        {
            txtMsg.text = Idioma.Get("InvalidCode");
            return;
        }
        Fecha();
        if (onAcceptCode != null) onAcceptCode(valor);
    }
}
