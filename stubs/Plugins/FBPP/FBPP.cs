// Stands in for FBPP (File Based Player Prefs), a third-party plug-in that keeps prefs in a file: only the start
// the program calls, which takes the plug-in's settings. Nothing is read from or written to a file here.
public class FBPPConfig
{
    public string SaveFileName = "saveData.txt";
    public bool AutoSaveData = true;
    public bool ScrambleSaveData = true;
    public string EncryptionSecret = "encryption-secret-default";
}

public static class FBPP
{
    static FBPPConfig config;

    /// <summary>The settings given at start (null before it).</summary>
    public static FBPPConfig Config { get { return config; } }

    public static void Start(FBPPConfig newConfig)
    {
        config = newConfig ?? new FBPPConfig();
    }
}
