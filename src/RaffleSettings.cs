using UnityEngine;
using UnityEngine.UI;
using System;

public class RaffleSettings : MonoBehaviour
{
    [Serializable]
    public class Mode
    {
        public InputField gamesAmount;
        public InputField prizesProbability;
        public InputField maxRateChange;
    }
#if UNITY_2019_1_OR_NEWER
    [Header("Max rate")]
#endif
    [SerializeField] private InputField maxRate;
    [SerializeField] private InputField highMaxRateOffset;

#if UNITY_2019_1_OR_NEWER
    [Header("Spent step")]
#endif
    [SerializeField] private InputField spentStepReduction;

#if UNITY_2019_1_OR_NEWER
    [Header("Min minExtrasByRoutine")]
#endif
    [SerializeField] private InputField minExtrasByRoutine;

#if UNITY_2019_1_OR_NEWER
    [Header("Min balance for accumulated")]
#endif
    [SerializeField] private InputField minBalanceForAccumulated;

#if UNITY_2019_1_OR_NEWER
    [Header("Credits")]
#endif
    [SerializeField] private InputField credits;

#if UNITY_2019_1_OR_NEWER
    [Header("Accumulated reward")]
#endif
    [SerializeField] private InputField accumulatedReward;

#if UNITY_2019_1_OR_NEWER
    [Header("Max range")]
#endif
    [SerializeField] private InputField maxPrizesRange;

#if UNITY_2019_1_OR_NEWER
    [Header("Min balance for pachinko")]
#endif
    [SerializeField] private InputField minBalanceForPachinkoLetterO;
    [SerializeField] private InputField minBalanceForBingoG1;
    [SerializeField] private InputField minBalanceForBingoG2;
    [SerializeField] private InputField minBalanceForBingoG3;

    [SerializeField] private Mode badMode;
    [SerializeField] private Mode mediumMode;
    [SerializeField] private Mode neutralMode;
    [SerializeField] private Mode luckMode;
    [SerializeField] private Mode moderateMode;

    [SerializeField] private InputField showBallLimitLevel2;
    [SerializeField] private InputField showBallLimitLevel3;
    [SerializeField] private InputField showBallLimitLevel4;
    
    public static string lastScene;
    
    private void Awake()
    {
        LoadFields();
    }

    private void LoadFields()
    {
        maxRate.text = LoadPercent(StatsParameters.MaxRate);
        highMaxRateOffset.text = LoadPercent(StatsParameters.HighMaxRateOffset);
        spentStepReduction.text = StatsParameters.SpentStepReduction.ToString();
        minExtrasByRoutine.text = StatsParameters.MinExtrasByRoutine.ToString();
        minBalanceForAccumulated.text = StatsParameters.MinBalanceForAccumulated.ToString();
        credits.text = GlobalDatabase.Instance.Credits.ToString();
        accumulatedReward.text = PlayerPrefs.GetString("hallo-Acum1Ini", "400000");
        maxPrizesRange.text = StatsParameters.MaxPrizesRange.ToString();
        minBalanceForPachinkoLetterO.text = StatsParameters.MinBalanceForPachinkoLetterO.ToString();
        minBalanceForBingoG1.text = StatsParameters.MinBalanceForBingoG1.ToString();
        minBalanceForBingoG2.text = StatsParameters.MinBalanceForBingoG2.ToString();
        minBalanceForBingoG3.text = StatsParameters.MinBalanceForBingoG3.ToString();
        showBallLimitLevel2.text = LoadPercent(StatsParameters.ShowBallLimitLevel2);
        showBallLimitLevel3.text = LoadPercent(StatsParameters.ShowBallLimitLevel3);
        showBallLimitLevel4.text = LoadPercent(StatsParameters.ShowBallLimitLevel4);

        LoadMode(badMode, StatsParameters.BadMode);
        LoadMode(mediumMode, StatsParameters.MediumMode);
        LoadMode(neutralMode, StatsParameters.NeutralMode);
        LoadMode(luckMode, StatsParameters.LuckMode);
        LoadMode(moderateMode, StatsParameters.ModerateMode);
    }

    private void LoadMode(Mode mode, StatsParameters.ModeParameters p)
    {
        mode.gamesAmount.text = p.GamesAmount.ToString();
        mode.prizesProbability.text = LoadPercent(p.PrizesProbability);
        mode.maxRateChange.text = LoadPercent(p.MaxRateChange);
    }

    private void UpdateStats()
    {
        StatsParameters.MaxRate = SavePercent(maxRate.text);
        StatsParameters.HighMaxRateOffset = SavePercent(highMaxRateOffset.text);
        StatsParameters.SpentStepReduction = int.Parse(spentStepReduction.text);
        StatsParameters.MinExtrasByRoutine = int.Parse(minExtrasByRoutine.text);
        StatsParameters.MinBalanceForAccumulated = int.Parse(minBalanceForAccumulated.text);
        GlobalDatabase.Instance.Credits = int.Parse(credits.text);
        PlayerPrefs.SetString("hallo-Acum1Ini", accumulatedReward.text);
        StatsParameters.MaxPrizesRange = int.Parse(maxPrizesRange.text);
        StatsParameters.MinBalanceForPachinkoLetterO = int.Parse(minBalanceForPachinkoLetterO.text);
        StatsParameters.MinBalanceForBingoG1 = int.Parse(minBalanceForBingoG1.text);
        StatsParameters.MinBalanceForBingoG2 = int.Parse(minBalanceForBingoG2.text);
        StatsParameters.MinBalanceForBingoG3 = int.Parse(minBalanceForBingoG3.text);
        StatsParameters.ShowBallLimitLevel2 = SavePercent(showBallLimitLevel2.text);
        StatsParameters.ShowBallLimitLevel3 = SavePercent(showBallLimitLevel3.text);
        StatsParameters.ShowBallLimitLevel4 = SavePercent(showBallLimitLevel4.text);

        UpdateMode(badMode, StatsParameters.BadMode);
        UpdateMode(mediumMode, StatsParameters.MediumMode);
        UpdateMode(neutralMode, StatsParameters.NeutralMode);
        UpdateMode(luckMode, StatsParameters.LuckMode);
        UpdateMode(moderateMode, StatsParameters.ModerateMode);
        
        StatsParameters.Save();

        PlayerPrefs.Save();
    }

    private void UpdateMode(Mode m, StatsParameters.ModeParameters p)
    {
        p.GamesAmount = int.Parse(m.gamesAmount.text);
        p.PrizesProbability = SavePercent(m.prizesProbability.text);
        p.MaxRateChange = SavePercent(m.maxRateChange.text);
    }

    public void SaveAndPlayButton()
    {
        // Every numeric field is read first: with one empty or non-numeric, nothing is changed and
        // the screen stays, with that field focused.
        if (!CamposValidos()) return;
        UpdateStats();
        LoadMainScene();
    }

    public void ClearDataButton()
    {
        StatsParameters.Clear();
        LoadFields();
    }

    public void ReturnButton()
    {
        LoadMainScene();
    }

    private void LoadMainScene()
    {
        SceneUtils.LoadMainScene();
    }

    private bool CamposValidos()
    {
        int inteiro;
        float real;
        foreach (InputField campo in new[] { spentStepReduction, minExtrasByRoutine, minBalanceForAccumulated, credits, maxPrizesRange,
            minBalanceForPachinkoLetterO, minBalanceForBingoG1, minBalanceForBingoG2, minBalanceForBingoG3, badMode.gamesAmount,
            mediumMode.gamesAmount, neutralMode.gamesAmount, luckMode.gamesAmount, moderateMode.gamesAmount })
        {
            if (!int.TryParse(campo.text, out inteiro)) { campo.ActivateInputField(); return false; }
        }
        foreach (InputField campo in new[] { maxRate, highMaxRateOffset, showBallLimitLevel2, showBallLimitLevel3, showBallLimitLevel4,
            badMode.prizesProbability, badMode.maxRateChange, mediumMode.prizesProbability, mediumMode.maxRateChange,
            neutralMode.prizesProbability, neutralMode.maxRateChange, luckMode.prizesProbability, luckMode.maxRateChange,
            moderateMode.prizesProbability, moderateMode.maxRateChange })
        {
            if (!float.TryParse(campo.text, out real)) { campo.ActivateInputField(); return false; }
        }
        return true;
    }

    private string LoadPercent(float f)
    {
        return (f * 100).ToString();
    }

    private float SavePercent(string s)
    {
        return float.Parse(s) / 100;
    }
}
