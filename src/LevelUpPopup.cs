/*
 * Shows a level-up reward popup at game end and pays the accumulated reward into saved credits
 * when it is collected. Awake subscribes to the score manager's level updates, onLevelUpdate
 * builds the reward and queues the popup, and CollectButton stores the credits and notifies the
 * database handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopup : Popup
{
    #region Classes and Structures
    #endregion

    #region Public properties
    #endregion

    #region Private and protected properties
    const string                            PF_CREDITS = "credito";
    const int                               REWARD = 300;

    [SerializeField]
    DatabaseHandler                         databaseHandler;

    [SerializeField]
    Text                                    levelText;
    
    [SerializeField]
    Text                                    prizeText;

    int                                     currentReward;
    #endregion

    #region Public methods
    #endregion

    #region Private and protected methods
    protected override void Awake() 
    {
        base.Awake();

        if (ScoreManager.Instance)
        {
            ScoreManager.Instance.OnLevelUpdate += onLevelUpdate;
        }
    }

    void OnDestroy() 
    {
        if (ScoreManager.Instance)
        {
            ScoreManager.Instance.OnLevelUpdate -= onLevelUpdate;
        }
    }

    void onLevelUpdate(int level) 
    {
        // Still being registered means the last reward was not shown yet, so the reward keeps
        // adding up: two level-ups in one game give 600.
        if (IsRegisteredToShow(PopupManager.TimeToShow.OnGameFinish))
        {
            UnregisterToShow(PopupManager.TimeToShow.OnGameFinish);
        }
        else
        {
            currentReward = 0;
        }
        
        currentReward += REWARD;

        prizeText.text = currentReward.ToString();
        levelText.text = level.ToString();

        RegisterToShow(PopupManager.TimeToShow.OnGameFinish);
    }

    public void CollectButton()
    {
        // Credits are read and written back under the same prefs key, so collecting 300 with 1000
        // saved leaves 1300.
        int credits = PlayerPrefs.GetInt(PF_CREDITS, 0);
        credits += currentReward;

        PlayerPrefs.SetInt(PF_CREDITS, credits);
        PlayerPrefs.Save();

        databaseHandler.RaiseOnSetCredits(this, credits);
        Hide();
    }
    #endregion
}
