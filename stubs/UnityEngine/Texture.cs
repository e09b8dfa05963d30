// Stands in for UnityEngine.Texture (plain stand-in: the base of textures).
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}
}
