// Stand-in for UnityEngine.SocialPlatforms: the program imports the namespace and calls nothing in it.
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
    }
}
