using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Guarda os pop-ups registrados para cada momento do jogo e mostra todos quando o momento chega.
/// </summary>
public class PopupManager : MonoBehaviour
{
    #region Classes and Structures
    public enum TimeToShow
    {
        OnGameFinish
    }
    #endregion

    #region Public properties
    public static PopupManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<PopupManager>();
            }

            return instance;
        }
    }
    #endregion

    #region Private and protected properties
    private static PopupManager instance;

    readonly Dictionary<TimeToShow, List<Popup>> registered = new Dictionary<TimeToShow, List<Popup>>();
    #endregion

    #region Public methods
    public void Register(Popup popup, TimeToShow time)
    {
        List<Popup> list = listFor(time);
        if (!list.Contains(popup))
        {
            list.Add(popup);
        }
    }

    public void Unregister(Popup popup, TimeToShow time)
    {
        listFor(time).Remove(popup);
    }

    public bool IsRegistered(Popup popup, TimeToShow time)
    {
        return listFor(time).Contains(popup);
    }

    /// <summary>
    /// O momento chegou: mostra os pop-ups registrados para ele, que saem da lista (cada registro mostra uma vez).
    /// </summary>
    public void RaiseTimeToShow(TimeToShow time)
    {
        List<Popup> list = listFor(time);
        Popup[] toShow = list.ToArray();
        list.Clear();

        foreach (Popup popup in toShow)
        {
            if (popup)
            {
                popup.Show();
            }
        }
    }

    /// <summary>A partida terminou.</summary>
    public void GameFinished()
    {
        RaiseTimeToShow(TimeToShow.OnGameFinish);
    }
    #endregion

    #region Private and protected methods
    List<Popup> listFor(TimeToShow time)
    {
        List<Popup> list;
        if (!registered.TryGetValue(time, out list))
        {
            list = new List<Popup>();
            registered[time] = list;
        }
        return list;
    }
    #endregion
}
