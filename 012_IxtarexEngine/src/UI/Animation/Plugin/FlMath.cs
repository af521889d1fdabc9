namespace Ixtarex.Engine.UI.Animation.Plugin
{
	/// <summary>
	/// Number settings of the tween plugins.
	/// </summary>
	static class FlMath
	{
		/// <summary>
		/// The decimals a plugin keeps of a computed value, dropping the float noise below them.
		/// </summary>
		public const int DoublePrecision = 10;
	}
}
