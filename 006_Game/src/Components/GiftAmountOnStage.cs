using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components
{
	/// <summary>
	/// Used to limit how many gifts can show up on a stage
	/// Gifts are placed by <see cref="GiftPlacer"/> and the number could change during a stage run
	/// </summary>
	public class GiftAmountOnStage : Component, IFastAccess
	{
		#region Fields

		/// <summary>
		/// Number of gifts GiftPlacer may place on a stage.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int amount;		
		public int GiftAmountToPlace { set => amount = value; }

		#endregion
	}
}
