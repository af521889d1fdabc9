/*
 * A width and height pair that converts implicitly to a Vector2.
 */
namespace Ixtarex.Engine.UI.Flash.Geom
{
	/// <summary>
	/// A Flash-like size.
	/// </summary>
	public struct Size
	{
		public float width;
		public float height;

		public Size(float width, float height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Width becomes the vector's x and height its y.
		/// </summary>
		public static implicit operator Vector2(Size size)
		{
			return new Vector2(size.width, size.height);
		}
	}
}
