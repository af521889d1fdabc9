namespace Ixtarex.Engine
{
	/// <summary>
	/// Supplies the object shown while loading, plus two flags for layout refresh and view
	/// visibility.
	/// </summary>
	public interface ILoadingScreenProvider
	{
		/// Gets the GameObject that can be displayed on loading display.
		GameObject GameObject { get; }

		/// To know if loading screen changes its state during loading process and requires full layout update.
		bool UpdateOnLoad { get; set; }

		/// To display loading GameObject on all views.
		bool VisibleInAllViews { get; set; }
	}
}
