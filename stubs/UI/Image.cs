// Stand-in for the engine's UI Image: keeps the sprite set on it.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}
