using System;
using UnityEngine;

/// <summary>
/// Sessao de uso do quiosque: comeca com StartSession e termina com EndSession, que avisa quem
/// depende dela (o browser fecha, a busca limpa).
/// </summary>
public class SessionManager : MonoBehaviour
{
    #region Public properties
    public event Action OnEndSession;

    public static SessionManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<SessionManager>();
            }

            return instance;
        }
    }

    public bool SessionActive { get; private set; }
    #endregion

    #region Private and protected properties
    private static SessionManager instance;
    #endregion

    #region Public methods
    public void StartSession()
    {
        SessionActive = true;
    }

    public void EndSession()
    {
        if (!SessionActive)
        {
            return;
        }

        SessionActive = false;

        if (OnEndSession != null)
        {
            OnEndSession();
        }
    }
    #endregion
}
