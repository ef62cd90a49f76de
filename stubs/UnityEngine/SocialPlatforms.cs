// Stand-in for Unity's UnityEngine.SocialPlatforms namespace: the game imports it but calls nothing in it, so it
// holds no public type.
namespace UnityEngine.SocialPlatforms
{
    static class Namespace
    {
    }
}
