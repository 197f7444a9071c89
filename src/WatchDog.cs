/*
 * Holds numeric limits and crash handling for a game. On Awake it builds a value-to-limit lookup
 * from the serialized list and listens to Unity's log messages. When an exception is logged, it
 * moves any pending prize into credit and loads the Exception scene. LimitValues and
 * ChangeAnyToMinorValue rewrite a 2D grid toward minorValue, and MaxRateWasExtrapolated checks
 * totals stored in PlayerPrefs against maxRate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WatchDog : MonoBehaviour
{
    private static WatchDog instance;
    [SerializeField]
    private List<ValueLimit> valueLimits;
    private Dictionary<int, int> valueLimitsDictionary;

    [SerializeField]
    private int minorValue = 3;
    [SerializeField]
    private float maxRate = 0.8f;
    [SerializeField]
    private int maxRateAttempts = 5;



    public static WatchDog Instance
    {
        get
        {
            // The lookup runs on first access, and again whenever the cached object has been
            // destroyed; it returns null if the scene holds no WatchDog.
            if (!instance)
            {
                instance = FindObjectOfType<WatchDog>();
            }


            return instance;
        }
    }

    public int MaxRateAttempts
    {
        get
        {
            return maxRateAttempts;
        }
    }

    // Start receiving forcibly callbacks of debug
    private void Awake()
    {
        valueLimitsDictionary = new Dictionary<int, int>();

        valueLimits.ForEach((valueLimit) =>
        {
            // Dictionary.Add throws on a duplicate key, so each value may appear only once in
            // valueLimits.
            valueLimitsDictionary.Add(valueLimit.value, valueLimit.limit);
        });

        Application.logMessageReceived += DebugCallback;
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= DebugCallback;
    }

    private void DebugCallback(string message, string stackTrace, LogType type)
    {
        // Only exceptions react; ordinary logs, warnings and errors pass through.
        if (type != LogType.Exception)
            return;

        // The prize is written to credit before the scene change, so it survives in PlayerPrefs.
        RestorePremio();

        SceneManager.LoadScene("Exception");
    }

    public void LimitValues(int[,] array)
    {
        Dictionary<int, int> dictionaryUsed = new Dictionary<int, int>();

        for (int i = 0; i < array.GetLength(0); i++)
        {
            for (int j = 0; j < array.GetLength(1); j++)
            {
                int arrayValue = array[i, j];
                int occurrenceLimit = 0;

                // Cells already holding minorValue, and values with no configured limit, are left
                // untouched; the lookup runs only when the value differs from minorValue.
                bool hasValueLimit = minorValue != arrayValue && valueLimitsDictionary.TryGetValue(arrayValue, out occurrenceLimit);

                if (!hasValueLimit)
                {
                    continue;
                }

                int occurrenceCounter;
                if (!dictionaryUsed.TryGetValue(arrayValue, out occurrenceCounter))
                {
                    occurrenceCounter = 0;
                    dictionaryUsed.Add(arrayValue, occurrenceCounter);
                }

                // Example: if value 7 has limit 2 and the grid holds three 7s, the row-by-row scan
                // keeps and counts the first two and turns the third into minorValue.
                if (occurrenceCounter < occurrenceLimit)
                {
                    dictionaryUsed[arrayValue]++;
                    continue;
                }

                array[i, j] = minorValue;
            }
        }
    }

    public bool MaxRateWasExtrapolated(int valorDaProximaPartida)
    {
        int saidasIndividuais = PlayerPrefs.GetInt("hallo-saida", 0);
        int entradasIndividual = PlayerPrefs.GetInt("hallo-entrada", 0);
        int creditosIndividuais = PlayerPrefs.GetInt("hallo-credito", 0);

        float currentRate = 0f;
        if (entradasIndividual > 0)
        {
            // Example: saida 50, credito 20, next game 10 and entrada 100 give (50+20+10)/100 =
            // 0.8, which is not above the default 0.8. With no entries, the rate stays 0.
            currentRate = (float)(saidasIndividuais + creditosIndividuais + valorDaProximaPartida) / (float)entradasIndividual;
        }
        
        return currentRate > maxRate;
    }

    public void ChangeAnyToMinorValue(int[,] array)
    {
        int randomX;
        int randomY;

        // The loop finishes only if at least one cell differs from minorValue; exactly one such
        // random cell is then overwritten.
        do
        {
            randomX = Random.Range(0, array.GetLength(0));
            randomY = Random.Range(0, array.GetLength(1));
        } while (array[randomX, randomY] == minorValue);

        array[randomX, randomY] = minorValue;
    }

    public static void RestorePremio()
    {
        // Static, so it works without an instance. A positive stored prize is added to
        // hallo-credito and zeroed, and Save writes both keys together.
        int lastPremioValue = PlayerPrefs.GetInt("hallo-premio", 0);

        if (lastPremioValue > 0)
        {
            int credito = PlayerPrefs.GetInt("hallo-credito", 0);
            credito = credito + lastPremioValue;

            PlayerPrefs.SetInt("hallo-credito", credito);
            PlayerPrefs.SetInt("hallo-premio", 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Serializable so Unity can show the value/limit pairs of valueLimits in the Inspector.
    /// </summary>
    [System.Serializable]
    public class ValueLimit
    {
        public int value;
        public int limit;
    }
}
