/*
 * Registers itself with the PerformanceOptionSystem while it exists and receives setting name and
 * value pairs through ApplyPerformanceOption. Each recognised name converts the value and stores
 * it in a field. The render scale factor is also passed straight to the platform, and the update
 * cooldown is the only value readable from outside. Unmatched names return false and change
 * nothing.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Scripts.TileActions.TileSwoop;

namespace Game.Components
{
	/// <summary>
	/// Listens to performance state changes occuring in <see cref="PerformanceOptionSystem"/> and changes the game settings accordingly.
	/// </summary>
	[Component("Components/Game performance option applier", false)]
	public class GamePerformanceOptionApplier : Component, IPerformanceOptionApplier, IFastAccess
	{
		const string kPhysicsFramerateParameter = "PhysicsFramerate";
		const string kPhysicsMaxFramesPerUpdate = "PhysicsMaxFramesPerUpdate";
		const string kPhysicsWorldScale = "PhysicsWorldScale";
		const string kVelocityIteration = "VelocityIteration";
		const string kPositionIteration = "PositionIteration";
		/// <summary>
		/// Switch matching on these strings is ordinal and case-sensitive, so this key must arrive
		/// with its lowercase first letter.
		/// </summary>
		const string kEnableBoardEdgeFadeParameter = "enableBoardEdgeFade";		
		const string kOptimizedComponentUpdateCooldown = "OptimizedComponentUpdateCooldown";
		const string kVfxQualityParameter = "VfxQuality";
		const string kPrepoolTileRoundParameter = "PrepoolTileRound";
		const string kRenderScaleFactorParameter = "RenderScaleFactor";
		const string kFoldableDevice = "Foldable";

		#region Properties

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		bool mEnableBoardEdgeFade;		
		public bool EnableBoardEdgeFade { set => mEnableBoardEdgeFade = value; }
		
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int mVfxQuality;
		public int VfxQuality { set => mVfxQuality = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int mPrepoolTileRound;
		public int PrepoolTileRound { set => mPrepoolTileRound = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int mOptimizedComponentUpdateCooldown = 1;
		/// <summary>
		/// Starts at 1 rather than 0, so readers get 1 until an option sets it.
		/// </summary>
		public int OptimizedComponentUpdateCooldown { get => mOptimizedComponentUpdateCooldown; private set => mOptimizedComponentUpdateCooldown = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		float mRenderScaleFactor;
		/// <summary>
		/// The platform renders at this factor of the screen's resolution.
		/// </summary>
		public float RenderScaleFactor { set { mRenderScaleFactor = value; PlatformInfo.SetRenderScaleFactor(value); } }

		#endregion

		protected override void OnCreate()
		{
			// The matching RemoveApplier in OnDestroy undoes this, so a created applier is
			// registered for as long as the component lives.
			GameApplication.Instance.FindSystem<PerformanceOptionSystem>().AddApplier(this);
		}

		protected override void OnDestroy()
		{
			GameApplication.Instance.FindSystem<PerformanceOptionSystem>().RemoveApplier(this);
		}

		/// <summary>
		/// Takes the game's settings among the options; the others are left to their own appliers.
		/// </summary>
		public bool ApplyPerformanceOption(string setting, object value)
		{
			// Convert throws for values it cannot convert, such as a non-numeric string for an
			// int; the field then keeps its old value and the exception reaches the caller.
			// ToInt32 rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
			switch (setting)
			{
				case kEnableBoardEdgeFadeParameter:
					EnableBoardEdgeFade = System.Convert.ToBoolean(value);
					return true;
				case kVfxQualityParameter:
					VfxQuality = System.Convert.ToInt32(value);
					return true;
				case kPrepoolTileRoundParameter:
					PrepoolTileRound = System.Convert.ToInt32(value);
					return true;
				case kOptimizedComponentUpdateCooldown:
					OptimizedComponentUpdateCooldown = System.Convert.ToInt32(value);
					return true;
				case kRenderScaleFactorParameter:
					// Assigning through the property also calls PlatformInfo.SetRenderScaleFactor,
					// so this option takes effect at once.
					RenderScaleFactor = System.Convert.ToSingle(value);
					return true;
				default:
					return false;
			}
		}
	}
}
