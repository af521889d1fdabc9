/*
 * On each tile-collected event, asks the first EventManager found to create a flyer from the
 * stored FlyerParameters, leaving the building and placing of the flyer to the EventManager.
 */
using Game.Animation;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using static Game.Scripts.Events.EventManager;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Game.Components;

namespace Game.Scripts.TileActions.FlyerCreators
{
	public class TileCollectingFlyerCreator : TileCollectingAction, IFastAccess
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		FlyerParameters flyerParameters;

		public FlyerParameters FlyerParameters
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { flyerParameters = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnBeingCollected(Tile tile) => CreateFlyer();

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CreateFlyer()
		{
			// The second argument is null, and the collected tile passed to OnBeingCollected is
			// not forwarded here.
			Find.First<EventManager>().CreateFlyer(flyerParameters, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			}
		}

		static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
