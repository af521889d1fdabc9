namespace Game.Characters.Animators
{
	/// <summary>
	/// How the characters show their skill effects.
	/// </summary>
	public static class FxLogic
	{
		/// <summary>
		/// Whether a character stays shown with its body effects while its flyer starts (on by
		/// default; off hides it meanwhile).
		/// </summary>
		public static bool UseBodyFxs { get; set; } = true;
	}
}
