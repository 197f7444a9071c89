using UnityEngine;

/// <summary>
/// Parametros de ajuste do sorteio dos bingos (taxa maxima de pagamento, saldos minimos para os
/// premios, limites do show ball e os modos de sorte), editados pela tela RaffleSettings.
/// Ficam na memoria; Save grava no PlayerPrefs e Clear volta aos valores de fabrica.
/// Taxas e probabilidades sao fracoes (0.85 = 85%).
/// </summary>
public static class StatsParameters
{
    /// <summary>Um modo de sorte: quantos jogos dura, a probabilidade de premio e quanto muda a taxa maxima.</summary>
    public class ModeParameters
    {
        readonly string nome;
        readonly int jogosPadrao;
        readonly float probabilidadePadrao, mudancaPadrao;

        public int GamesAmount;
        public float PrizesProbability;
        public float MaxRateChange;

        public ModeParameters(string nome, int jogos, float probabilidade, float mudanca)
        {
            this.nome = nome;
            jogosPadrao = jogos;
            probabilidadePadrao = probabilidade;
            mudancaPadrao = mudanca;
            Carregar();
        }

        internal void Carregar()
        {
            GamesAmount = PlayerPrefs.GetInt(Prefixo + nome + "GamesAmount", jogosPadrao);
            PrizesProbability = PlayerPrefs.GetFloat(Prefixo + nome + "PrizesProbability", probabilidadePadrao);
            MaxRateChange = PlayerPrefs.GetFloat(Prefixo + nome + "MaxRateChange", mudancaPadrao);
        }

        internal void Gravar()
        {
            PlayerPrefs.SetInt(Prefixo + nome + "GamesAmount", GamesAmount);
            PlayerPrefs.SetFloat(Prefixo + nome + "PrizesProbability", PrizesProbability);
            PlayerPrefs.SetFloat(Prefixo + nome + "MaxRateChange", MaxRateChange);
        }

        internal void Apagar()
        {
            PlayerPrefs.DeleteKey(Prefixo + nome + "GamesAmount");
            PlayerPrefs.DeleteKey(Prefixo + nome + "PrizesProbability");
            PlayerPrefs.DeleteKey(Prefixo + nome + "MaxRateChange");
        }
    }

    const string Prefixo = "stats-";

    // Nome de cada valor no PlayerPrefs (com o prefixo) e o seu valor de fabrica.
    static readonly string[] nomesFloat = { "MaxRate", "HighMaxRateOffset", "ShowBallLimitLevel2", "ShowBallLimitLevel3", "ShowBallLimitLevel4" };
    static readonly float[] padraoFloat = { 0.85f, 0.05f, 0.5f, 0.25f, 0.1f };
    static readonly string[] nomesInt = { "SpentStepReduction", "MinExtrasByRoutine", "MinBalanceForAccumulated", "MaxPrizesRange",
        "MinBalanceForPachinkoLetterO", "MinBalanceForBingoG1", "MinBalanceForBingoG2", "MinBalanceForBingoG3" };
    static readonly int[] padraoInt = { 100, 1, 5000, 10, 2000, 1000, 2000, 3000 };

    public static float MaxRate, HighMaxRateOffset;
    public static int SpentStepReduction, MinExtrasByRoutine, MinBalanceForAccumulated, MaxPrizesRange;
    public static int MinBalanceForPachinkoLetterO, MinBalanceForBingoG1, MinBalanceForBingoG2, MinBalanceForBingoG3;
    public static float ShowBallLimitLevel2, ShowBallLimitLevel3, ShowBallLimitLevel4;

    public static readonly ModeParameters BadMode = new ModeParameters("BadMode", 20, 0.1f, -0.1f);
    public static readonly ModeParameters MediumMode = new ModeParameters("MediumMode", 20, 0.2f, -0.05f);
    public static readonly ModeParameters NeutralMode = new ModeParameters("NeutralMode", 30, 0.25f, 0f);
    public static readonly ModeParameters LuckMode = new ModeParameters("LuckMode", 10, 0.5f, 0.1f);
    public static readonly ModeParameters ModerateMode = new ModeParameters("ModerateMode", 20, 0.4f, 0.05f);

    static ModeParameters[] Modos { get { return new[] { BadMode, MediumMode, NeutralMode, LuckMode, ModerateMode }; } }

    static StatsParameters()
    {
        Carregar();
    }

    static float[] Floats
    {
        get { return new[] { MaxRate, HighMaxRateOffset, ShowBallLimitLevel2, ShowBallLimitLevel3, ShowBallLimitLevel4 }; }
        set { MaxRate = value[0]; HighMaxRateOffset = value[1]; ShowBallLimitLevel2 = value[2]; ShowBallLimitLevel3 = value[3]; ShowBallLimitLevel4 = value[4]; }
    }

    static int[] Ints
    {
        get { return new[] { SpentStepReduction, MinExtrasByRoutine, MinBalanceForAccumulated, MaxPrizesRange,
            MinBalanceForPachinkoLetterO, MinBalanceForBingoG1, MinBalanceForBingoG2, MinBalanceForBingoG3 }; }
        set { SpentStepReduction = value[0]; MinExtrasByRoutine = value[1]; MinBalanceForAccumulated = value[2]; MaxPrizesRange = value[3];
            MinBalanceForPachinkoLetterO = value[4]; MinBalanceForBingoG1 = value[5]; MinBalanceForBingoG2 = value[6]; MinBalanceForBingoG3 = value[7]; }
    }

    /// <summary>Le os valores gravados; o que nunca foi gravado fica no valor de fabrica.</summary>
    static void Carregar()
    {
        float[] f = new float[nomesFloat.Length];
        for (int i = 0; i < f.Length; i++) f[i] = PlayerPrefs.GetFloat(Prefixo + nomesFloat[i], padraoFloat[i]);
        Floats = f;
        int[] n = new int[nomesInt.Length];
        for (int i = 0; i < n.Length; i++) n[i] = PlayerPrefs.GetInt(Prefixo + nomesInt[i], padraoInt[i]);
        Ints = n;
        foreach (ModeParameters m in Modos) m.Carregar();
    }

    /// <summary>Grava todos os valores atuais.</summary>
    public static void Save()
    {
        float[] f = Floats;
        for (int i = 0; i < f.Length; i++) PlayerPrefs.SetFloat(Prefixo + nomesFloat[i], f[i]);
        int[] n = Ints;
        for (int i = 0; i < n.Length; i++) PlayerPrefs.SetInt(Prefixo + nomesInt[i], n[i]);
        foreach (ModeParameters m in Modos) m.Gravar();
        PlayerPrefs.Save();
    }

    /// <summary>Apaga os valores gravados e volta aos de fabrica.</summary>
    public static void Clear()
    {
        foreach (string nome in nomesFloat) PlayerPrefs.DeleteKey(Prefixo + nome);
        foreach (string nome in nomesInt) PlayerPrefs.DeleteKey(Prefixo + nome);
        foreach (ModeParameters m in Modos) m.Apagar();
        PlayerPrefs.Save();
        Carregar();
    }
}
