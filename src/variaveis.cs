/*
 * Static global state shared across scenes: a coin value persisted through PlayerPrefs, fixed
 * scene index numbers, and assorted credit counters, paths and flags.
 */
using UnityEngine;
using ZenFulcrum.EmbeddedBrowser;
using UnityEngine.UI;

public class variaveis
{
    private static int _currentGameCoin = 0;
    private static bool initedCurrentGameCoin = false;
    /// <summary>
    /// The first get reads PlayerPrefs, defaulting to 1, and caches the result. The setter writes
    /// through and marks the cache filled, so a later get does no read.
    /// </summary>
    public static int CurrentGameCoin
    {
        get
        {
            if (!initedCurrentGameCoin)
            {
                _currentGameCoin = PlayerPrefs.GetInt("CurrentGameCoin", 1);
                initedCurrentGameCoin = true;
            }
            return _currentGameCoin;
        }
        set
        {
            _currentGameCoin = value;
            initedCurrentGameCoin = true;
            // Save is not called here, so the value reaches disk only when PlayerPrefs is saved
            // elsewhere or the application quits normally.
            PlayerPrefs.SetInt("CurrentGameCoin", value);
        }
    }


    /// <summary>
    /// menuScene is -1, while the other scene numbers run from 1 to 10.
    /// </summary>
    public static int menuScene = -1;
    public static int caldeiraoScene = 1;
    public static int morangoScene = 2;
    public static int dadoScene = 3;
    public static int roletaScene = 4;
    public static int tabelaScene = 5;
    public static int leituraScene = 6;
    public static int entradaScene = 7;
    public static int paramScene = 8;
    public static int saidaScene = 9;
    public static int dobraScene = 10;

    //Verifica qual é o status dos creditos
    public static int credito;

    public static int caldBonus;
    public static int caldPremio;
    public static int caldCredito;
    public static string path;
    public static string path2;
    public static int curScene;
    public static int mainScene;
    public static int Jogo;
    public static int Hallo;
    public static int Era = 1;
    public static bool isAbobora;
    public static bool isOutros;
    public static bool UsarKiosky = true;

    public static bool isDirty;
}
