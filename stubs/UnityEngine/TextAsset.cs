// Stands in for UnityEngine.TextAsset (plain stand-in: holds a text file's contents).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		string text_ = string.Empty;

		public string text { get { return text_; } }
	}
}
