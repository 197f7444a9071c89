using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Teclado na tela: as teclas (botoes) chamam Digitar/Apagar/Confirmar e o texto vai para o campo em foco.
/// O filho "Main" e o corpo do teclado; o topo dele e o limite do toque que fecha (OnScreenKeyboardManager).
/// </summary>
public class OnScreenKeyboard : MonoBehaviour
{
    /// <summary>Avisa quando o teclado abre (true) ou fecha (false).</summary>
    public event Action<bool> OnActiveUpdate;

    [SerializeField]
    private GameObject main;

    private InputField campo;

    private bool ativo;

    public bool isActive { get { return ativo; } }

    private void Awake()
    {
        if (main == null)
        {
            Transform t = transform.Find("Main");
            if (t != null) main = t.gameObject;
        }
        if (main != null) main.SetActive(ativo);
    }

    /// <summary>Abre o teclado digitando no campo dado.</summary>
    public void SetActiveFocus(InputField inputField)
    {
        campo = inputField;
        if (campo != null)
        {
            campo.ActivateInputField();
        }
        SetActive(true);
    }

    public void SetActive(bool value)
    {
        if (!value && campo != null)
        {
            campo.DeactivateInputField();
        }
        if (main != null) main.SetActive(value);
        if (ativo == value) return;
        ativo = value;
        if (OnActiveUpdate != null)
        {
            OnActiveUpdate(ativo);
        }
    }

    // Metodos ligados nas teclas (OnClick) no Inspector.
    public void Digitar(string letra)
    {
        if (!ativo || campo == null) return;
        campo.text += letra;
    }

    public void Apagar()
    {
        if (!ativo || campo == null || campo.text.Length == 0) return;
        campo.text = campo.text.Substring(0, campo.text.Length - 1);
    }

    /// <summary>Tecla Enter: confirma o campo (um SubmitInputField avisa quem espera pelo envio).</summary>
    public void Confirmar()
    {
        if (!ativo || campo == null) return;
        campo.OnSubmit(null);
    }
}
