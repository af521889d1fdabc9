namespace Ixtarex.Engine.Graphics
{
	/// <summary>
	/// Subscripts s and d mark source and destination, so As is source alpha and Rd destination
	/// red. One is the zero value and therefore the default.
	/// </summary>
	public enum Blend
	{
		One,                  // Blend factor is (1, 1, 1, 1)
		Zero,                 // Blend factor is (0, 0, 0, 0)
		SourceAlpha,          // Blend factor is (As, As, As, As)
		InverseSourceAlpha,   // Blend factor is (1 - As, 1 - As, 1 - As, 1 - As)
		DestinationAlpha,     // Blend factor is (Ad, Ad, Ad, Ad)
		InverseDestinationAlpha, // Blend factor is (1 - Ad, 1 - Ad, 1 - Ad, 1 - Ad)
		SourceColor,          // Blend factor is (Rs, Gs, Bs, As)
		InverseSourceColor,   // Blend factor is (1 - Rs, 1 - Gs, 1 - Bs, 1 - As)
		DestinationColor,     // Blend factor is (Rd, Gd, Bd, Ad)
		InverseDestinationColor, // Blend factor is (1 - Rd, 1 - Gd, 1 - Bd, 1 - Ad)
		BlendFactor,          // Blend factor is blend factor
		InverseBlendFactor    // Blend factor is the inverse of the blend factor
	}
}
