// Stands in for UnityEngine.Sprite (replacement: a texture region with its world-space bounds).
namespace UnityEngine
{
	public class Sprite : Object
	{
		Texture2D texture_;
		Rect rect_;
		Vector2 pivot_;
		float pixelsPerUnit_;

		// A placeholder sprite: a blank 8x8 texture, pivot at the centre.
		public Sprite() : this(new Texture2D(), new Rect(0f, 0f, 8f, 8f), new Vector2(0.5f, 0.5f), 100f) { }

		Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			texture_ = texture;
			rect_ = rect;
			pivot_ = pivot;
			pixelsPerUnit_ = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite(texture, rect, pivot, 100f);
		}

		public Texture2D texture { get { return texture_; } }
		public Rect rect { get { return rect_; } }
		public Rect textureRect { get { return rect_; } }

		// Local bounds: the rect in world units, centred relative to the pivot.
		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(rect_.width / pixelsPerUnit_, rect_.height / pixelsPerUnit_, 0f);
				Vector3 center = new Vector3((0.5f - pivot_.x) * size.x, (0.5f - pivot_.y) * size.y, 0f);
				return new Bounds(center, size);
			}
		}
	}
}
