// Stands in for BestHTTP's OnDownloadProgressDelegate: called on the main thread as the body arrives.
namespace BestHTTP
{
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);
}
