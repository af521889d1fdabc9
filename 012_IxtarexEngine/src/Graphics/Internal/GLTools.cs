using System.Text;

namespace Ixtarex.Engine.Graphics.Internal
{
	/// <summary>
	/// Helpers for handing values to the native renderer.
	/// </summary>
	public static class GLTools
	{
		/// <summary>
		/// The string as the native side reads it: UTF-8 bytes ending in a zero byte (a null string
		/// gives the zero byte alone).
		/// </summary>
		public static byte[] ToNative(string value)
		{
			if (value == null)
				return new byte[1];

			byte[] bytes = new byte[Encoding.UTF8.GetByteCount(value) + 1];
			Encoding.UTF8.GetBytes(value, 0, value.Length, bytes, 0);
			return bytes;
		}
	}
}
