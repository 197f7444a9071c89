// Stands in for the Unity UI Extensions plug-in: the program imports its namespace (UnityEngine.UI.Extensions) and calls none of its members.
namespace UnityEngine.UI.Extensions
{
    public static class UIExtensions
    {
    }
}
