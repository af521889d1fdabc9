namespace Ixtarex.Engine
{
	/// <summary>
	/// How a texture wraps along each of its three coordinates (r, s and t); the modes are the
	/// native renderer's clamp values.
	/// </summary>
	public struct TextureWrap
	{
		public Modes R;
		public Modes S;
		public Modes T;

		public TextureWrap(Modes mode)
		{
			R = S = T = mode;
		}

		/// <summary>
		/// The native renderer's clamp value, passed through to it as it is.
		/// </summary>
		public enum Modes
		{
		}
	}
}
