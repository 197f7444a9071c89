using System;
using UnityEngine;

/// <summary>
/// Pontos do jogador e o nivel que eles dao; avisa quando o nivel sobe. Os pontos ficam no PlayerPrefs.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    #region Public properties
    public event Action<int> OnLevelUpdate;

    public static ScoreManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<ScoreManager>();
            }

            return instance;
        }
    }

    public int Score { get { return PlayerPrefs.GetInt(PF_SCORE, 0); } }

    /// <summary>Nivel 1 com 0 pontos; sobe um a cada pointsPerLevel pontos.</summary>
    public int Level { get { return 1 + Score / Mathf.Max(1, pointsPerLevel); } }
    #endregion

    #region Private and protected properties
    const string                            PF_SCORE = "score";

    private static ScoreManager instance;

    [SerializeField]
    int                                     pointsPerLevel = 1000;
    #endregion

    #region Public methods
    public void AddScore(int points)
    {
        int before = Level;

        PlayerPrefs.SetInt(PF_SCORE, Score + points);
        PlayerPrefs.Save();

        if (Level != before && OnLevelUpdate != null)
        {
            OnLevelUpdate(Level);
        }
    }
    #endregion
}
