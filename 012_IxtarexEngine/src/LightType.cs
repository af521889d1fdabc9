namespace Ixtarex.Engine
{
	///  
	/// Types of lights that you can have.
	///  
	public enum LightType
	{
		///  
		/// Light is off.
		///  
		Disabled,

		///  
		/// Point light
		///  
		Point,

		///  
		/// Spotlight
		///  
		Spot,

		///  
		/// Directional light non-attenuating
		///  
		Directional,

		///  
		/// Linear light falloff
		///  
		Linear
	}
}
