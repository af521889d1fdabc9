namespace Ixtarex.Engine
{
	public enum SkinningMode
	{
		/// <summary>
		/// Software is zero, so it is the default when unset.
		/// </summary>
		Software, //The mesh vertex animation to be done in main app
		Hardware  //The mesh vertex animation to be done by graphics hardware
	}
}
