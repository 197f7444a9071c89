using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Campo de texto que avisa quando o usuario confirma (Enter ou o botao do teclado na tela).
/// </summary>
public class SubmitInputField : InputField
{
    public event Action OnInputSubmit;

    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        if (OnInputSubmit != null)
        {
            OnInputSubmit();
        }
    }
}
