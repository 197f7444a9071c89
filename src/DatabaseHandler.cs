using System;
using UnityEngine;

/// <summary>
/// Ponto de aviso dos creditos: quem muda o credito gravado avisa aqui, e os jogos que escutam
/// passam a mostrar o novo valor.
/// </summary>
public class DatabaseHandler : MonoBehaviour
{
    #region Classes and Structures
    public class OnSetCreditsEvent
    {
        public object Sender;
        public int Value;
    }
    #endregion

    #region Public properties
    public event Action<OnSetCreditsEvent> OnSetCredits;
    #endregion

    #region Public methods
    public void RaiseOnSetCredits(object sender, int value)
    {
        if (OnSetCredits != null)
        {
            OnSetCredits(new OnSetCreditsEvent { Sender = sender, Value = value });
        }
    }
    #endregion
}
