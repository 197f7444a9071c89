/*
 * Picks a wheel result that keeps the global payout ratio at or under 75%. Awake sorts the results
 * by reward, lowest first. Raffle walks them and takes the largest reward that still keeps total
 * gain / total spent within the limit. The chosen reward is added to the stored gain; the stored
 * total spent is only read here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq;

public class RouletteMath : MonoBehaviour
{
    [Serializable]
    public class Result
    {
        public float rotation;
        public int reward;
    }

    private const float MAX_RATE = 0.75f;

    private const string PF_GLOBAL_TOTAL_SPENT = "GlobalTotalSpent";
    private const string PF_GLOBAL_TOTAL_GAIN = "GlobalTotalGain";

    [SerializeField] private List<Result> results;
    
    void Awake()
    {
        results = results.OrderBy(r => r.reward).ToList();
    }

    public Result Raffle()
    {
        int totalSpent = PlayerPrefs.GetInt(PF_GLOBAL_TOTAL_SPENT, 0);
        int totalGain = PlayerPrefs.GetInt(PF_GLOBAL_TOTAL_GAIN, 0);

        // The lowest reward is the fallback when nothing has been spent, or when even it passes
        // the limit. The list must hold at least one entry.
        Result result = results[0];
        if (totalSpent > 0)
        {
            foreach (var current in results)
            {
                // Example: spent 1000, gain 600, rewards 50/100/200: 0.65 and 0.70 pass, 0.80
                // stops the loop, so 100 is chosen.
                float rate = (float)(totalGain + current.reward) / totalSpent;
                if (rate > MAX_RATE) break;
                result = current;
            }
        }
        
        PlayerPrefs.SetInt(PF_GLOBAL_TOTAL_GAIN, totalGain + result.reward);
        PlayerPrefs.Save();

        return result;
    }
}
