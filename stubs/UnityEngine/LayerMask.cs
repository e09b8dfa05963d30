// Stands in for UnityEngine.LayerMask (replacement: a fixed layer table).
namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers keep their numbers; any other name gets a stable number in 8..31.
		public static int NameToLayer(string layerName)
		{
			switch (layerName) {
			case "Default": return 0;
			case "TransparentFX": return 1;
			case "Ignore Raycast": return 2;
			case "Water": return 4;
			case "UI": return 5;
			}
			if (string.IsNullOrEmpty(layerName)) return -1;
			uint h = 2166136261;
			foreach (char c in layerName) {
				h = (h ^ c) * 16777619;
			}
			return 8 + (int)(h % 24);
		}
	}
}
