/// <summary>
/// Base abstrata de um cliente de download, acessada como singleton.
/// </summary>
public abstract class IDownloadClient : UC_Singleton<IDownloadClient>
{
    public abstract bool Done { get; }
    public abstract bool Failed { get; }
    public abstract string ErrorMessage { get; }
    public abstract float Progress { get; }
    public abstract byte[] Bytes { get; }
    public abstract long DownloadFileSize { get; }

    public abstract void Download(string url, string fileName);
    public abstract void Cancel();

    /// <summary>Descarta a instancia atual e devolve uma nova.</summary>
    public static IDownloadClient CreateNewInstance()
    {
        // The current instance is dropped before Instance is read.
        DestroyInstance();
        return Instance;
    }

    /// <summary>
    /// Empty by default, so clients without authentication ignore the call.
    /// </summary>
    public virtual void SetCredentials(string user, string password) { }
}
