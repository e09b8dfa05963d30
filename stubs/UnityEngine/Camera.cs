// Stands in for UnityEngine.Camera (plain stand-in: an orthographic camera over Screen's fixed size; draws nothing).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float orthographicSize_ = 5f;
		float aspect_ = -1f;

		// The first enabled camera tagged "MainCamera", else any camera.
		public static Camera main
		{
			get
			{
				GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
				if (tagged != null) {
					foreach (GameObject go in tagged) {
						Camera cam = go == null ? null : go.GetComponent<Camera>();
						if (cam != null && cam.enabled) return cam;
					}
				}
				// Unity gives null when no enabled camera is tagged MainCamera; this stub falls
				// back to any camera.
				return Object.FindObjectOfType(typeof(Camera)) as Camera;
			}
		}

		public float orthographicSize { get { return orthographicSize_; } set { orthographicSize_ = value; } }

		// Width over height of the screen unless set.
		public float aspect
		{
			get { return aspect_ > 0f ? aspect_ : (float)Screen.width / Screen.height; }
			set { aspect_ = value; }
		}

		float HalfHeight { get { return orthographicSize_; } }
		float HalfWidth { get { return orthographicSize_ * aspect; } }

		/// <summary>
		/// Ignores the camera's rotation and perspective, unlike Unity.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3((position.x - p.x) / (2f * HalfWidth) + 0.5f, (position.y - p.y) / (2f * HalfHeight) + 0.5f, position.z - p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x - 0.5f) * 2f * HalfWidth, p.y + (position.y - 0.5f) * 2f * HalfHeight, p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}
	}
}
