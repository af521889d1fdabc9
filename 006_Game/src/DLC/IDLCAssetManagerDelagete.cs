using Manhattan;

namespace Game
{
	/// <summary>
	/// What the DLC manager hears from the asset manager, through DLCAssetManagerStrategy: the
	/// end of its initialization and of each table-of-contents update check and switch.
	/// </summary>
	public interface IDLCAssetManagerDelagete
	{
		void OnInitializationOk();

		void OnInitializationFailed(Result result);

		void OnTocUpdateAvailable(UpdateContext updateContext);

		void OnTocIsUpToDate(SwitchedToUpdateContext updateContext);

		void OnTocUpdateFailed(Result result);
	}
}
