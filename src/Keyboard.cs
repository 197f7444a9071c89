using System;
using UnityEngine;

/// <summary>
/// Base de um teclado: entre StartInput e StopInput junta o texto digitado e, ao parar,
/// entrega o texto a quem pediu (onDone).
/// </summary>
public abstract class Keyboard : MonoBehaviour
{
    protected Action<string> onDone;

    /// <summary>True entre StartInput e StopInput.</summary>
    public bool Started { get; private set; }

    public virtual void StartInput(Action<string> onDone)
    {
        this.onDone = onDone;
        Started = true;
    }

    public virtual void StopInput()
    {
        Started = false;
    }
}
