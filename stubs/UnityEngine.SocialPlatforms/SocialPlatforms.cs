// Stand-in for Unity's UnityEngine.SocialPlatforms namespace (the game only imports it).
namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform { }
}
