// Stands in for UnityEngine.GUI (plain stand-in: holds the colour, draws nothing).
namespace UnityEngine
{
	public static class GUI
	{
		static Color color_ = Color.white;

		public static Color color { get { return color_; } set { color_ = value; } }

		public static void DrawTexture(Rect position, Texture image) { }
	}
}
