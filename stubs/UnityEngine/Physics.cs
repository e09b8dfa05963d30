// Stands in for UnityEngine.Physics (plain stand-in: holds the gravity setting, simulates nothing).
namespace UnityEngine
{
	public static class Physics
	{
		static Vector3 gravity_ = new Vector3(0f, -9.81f, 0f);

		public static Vector3 gravity { get { return gravity_; } set { gravity_ = value; } }
	}
}
