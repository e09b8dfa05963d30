// Stands in for UnityEngine.Renderer and its kinds (plain stand-ins: hold sorting values, draw nothing).
namespace UnityEngine
{
	public class Renderer : Component
	{
		string sortingLayerName_ = "Default";

		public string sortingLayerName
		{
			get { return sortingLayerName_; }
			set { sortingLayerName_ = value ?? "Default"; }
		}

		public int sortingOrder { get; set; }

		public int sortingLayerID { get; set; }

		// World-space bounds; a renderer with nothing to show is a point at its position.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		Color color_ = Color.white;

		public Sprite sprite { get; set; }

		public Color color { get { return color_; } set { color_ = value; } }

		// The sprite's bounds scaled by the transform and moved to its position.
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Bounds local = sprite.bounds;
				Vector3 scale = transform.lossyScale;
				Vector3 center = transform.position + Vector3.Scale(local.center, scale);
				Vector3 size = Vector3.Scale(local.size, scale);
				size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
				return new Bounds(center, size);
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class ParticleRenderer : Renderer
	{
	}
}
