namespace Ixtarex.Engine
{
	public enum TextureFilter
	{
		Point,
		MinLinearMagPointMipPoint, // Not supported by some platforms.
		MinPointMagLinearMipPoint, // Not supported by some platforms.
		LinearMipPoint, // point mip on non 3D textures
		PointMipLinear,
		MinLinearMagPointMipLinear, // Not supported by some platforms.
		MinPointMagLinearMipLinear, // Not supported by some platforms.
		Linear, // trilinear on non 3D textures, linear mip on 3D textures
		PointMipNone,
		MinLinearMagPointMipNone,
		MinPointMagLinearMipNone,
		/// <summary>
		/// Last implicit value is 11; Anisotropic jumps to 16, clear of all of them.
		/// </summary>
		LinearMipNone,
		// Anisotropic
		Anisotropic = 0x10
	};
}
