/*
 * Marks a game object as possibly holding a gift; GiftPlacer adds one to every gift clone it
 * places.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components
{
	public class GiftContent : Component, IFastAccess
	{
		#region Fields

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		bool mayContainGift;
		
		public bool MayContainGift { set => mayContainGift = value; }

		#endregion
	}
}
