/*
 * On each tile-collected event, creates a new game object, attaches it under the enclosing
 * RootScene and adds a FlyerAnimator initialised with the stored FlyerParameters. FlyerParameters
 * has to be set before the event fires, because CreateFlyer reads it only at that time.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Game.Animation.FlyerAnimator;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.TileActions.FlyerCreators
{
	public class TileCollectingFlyerAnimationCreator : TileCollectingAction, IFastAccess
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
			GameObject objectiveGameObject = new GameObject("Objective Flyer");
			// The flyer is parented to the RootScene found above this component, not to the tile,
			// so it sits outside the tile's hierarchy.
			GameObject.GetComponentInParent<RootScene>().CachedTransform.AddChild(objectiveGameObject.CachedTransform);

			objectiveGameObject.AddComponent<FlyerAnimator>().Init(flyerParameters);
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
