// Stands in for UnityEngine.Texture2D (replacement: an in-memory pixel array with PNG encode and decode).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		int width_;
		int height_;
		Color32[] pixels_;

		public Texture2D() : this(8, 8) { }

		public Texture2D(int width, int height)
		{
			Allocate(width, height);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public override int width { get { return width_; } }
		public override int height { get { return height_; } }

		void Allocate(int w, int h)
		{
			width_ = System.Math.Max(0, w);
			height_ = System.Math.Max(0, h);
			pixels_ = new Color32[width_ * height_];
			Color32 blank = new Color32(255, 255, 255, 255);
			for (int i = 0; i < pixels_.Length; i++) pixels_[i] = blank;
		}

		// Coordinates outside the texture are clamped to its edge.
		public Color GetPixel(int x, int y)
		{
			if (pixels_.Length == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, width_ - 1);
			y = Mathf.Clamp(y, 0, height_ - 1);
			return pixels_[y * width_ + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width_ || y >= height_) return;
			pixels_[y * width_ + x] = color;
		}

		public Color[] GetPixels()
		{
			return GetPixels(0, 0, width_, height_);
		}

		// A block reaching past the texture reads the edge pixels there (placeholder art is small).
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			blockWidth = System.Math.Max(0, blockWidth);
			blockHeight = System.Math.Max(0, blockHeight);
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) {
				for (int i = 0; i < blockWidth; i++) {
					result[j * blockWidth + i] = GetPixel(x + i, y + j);
				}
			}
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, width_, height_, colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight) {
				throw new System.ArgumentException("Array size must be at least width*height");
			}
			for (int j = 0; j < blockHeight; j++) {
				for (int i = 0; i < blockWidth; i++) {
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
				}
			}
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])pixels_.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length < pixels_.Length) {
				throw new System.ArgumentException("Array size must be at least width*height");
			}
			System.Array.Copy(colors, pixels_, pixels_.Length);
		}

		// Nothing is uploaded anywhere; the pixels already live here.
		public void Apply() { }

		public bool Resize(int width, int height)
		{
			Allocate(width, height);
			return true;
		}

		// There is no screen to read; the pixels are left as they are.
		public void ReadPixels(Rect source, int destX, int destY) { }

		public byte[] EncodeToPNG()
		{
			return PngCodec.Encode(width_, height_, pixels_);
		}

		// Decodes PNGs of 8-bit RGB or RGBA; anything else returns false and leaves a blank texture.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			Color32[] pixels;
			if (!PngCodec.TryDecode(data, out w, out h, out pixels)) {
				Allocate(8, 8);
				return false;
			}
			width_ = w;
			height_ = h;
			pixels_ = pixels;
			return true;
		}
	}
}
