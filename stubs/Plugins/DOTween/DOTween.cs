// Stands in for the DOTween plug-in: the program imports its namespace (DG.Tweening) and calls none of its members.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
