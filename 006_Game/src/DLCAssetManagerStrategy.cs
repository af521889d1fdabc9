/*
 * Passes the asset manager's callbacks on to the DLC manager's delegate. A successful update check
 * reports an available update, and a successful switch reports the table of contents up to date.
 * Initialization errors carry the context's result as it is; update errors pass it through
 * AssertError.
 */
using Manhattan;

namespace Game
{
	public class DLCAssetManagerStrategy : DefaultAssetManagerStrategy
	{
		private IDLCAssetManagerDelagete assetManagerDelagete;


		public DLCAssetManagerStrategy(IDLCAssetManagerDelagete assetManagerDelagete)
			=> this.assetManagerDelagete = assetManagerDelagete;


		public override void OnInitializationOk(InitializedContext i_context)
			=> assetManagerDelagete.OnInitializationOk();


		public override void OnInitializationError(InitializationErrorContext i_context)
			=> assetManagerDelagete.OnInitializationFailed(i_context.Result);


		public override void OnUpdateCheckOk(UpdateContext updateContext)
			=> assetManagerDelagete.OnTocUpdateAvailable(updateContext);


		/// <summary>
		/// Check errors and switch errors reach the same delegate callback, so the call alone
		/// doesn't tell the delegate which step failed.
		/// </summary>
		public override void OnUpdateCheckError(UpdateErrorContext i_context)
			=> assetManagerDelagete.OnTocUpdateFailed(i_context.Result.AssertError());


		public override void OnSwitchedToUpdateOk(SwitchedToUpdateContext i_context)
			=> assetManagerDelagete.OnTocIsUpToDate(i_context);


		public override void OnSwitchedToUpdateError(SwitchedToUpdateErrorContext i_context)
			=> assetManagerDelagete.OnTocUpdateFailed(i_context.Result.AssertError());
	}
}
