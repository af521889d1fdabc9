/*
 * Collects a tile by swooping copies of it onto FollowTarget. With swooping enabled, the tile
 * action starts the parent cluster's light-up sequence, zeroes the rigidbody velocity, schedules
 * the collider to turn off and starts a position and a scale transition, each on its own clone
 * parented under FollowTarget. Completion collects the cluster, ends the action, destroys both
 * transitions, hides the tile, plays a pop sound and signals a combo; Random-type tiles also get
 * the spew effect, the reward UI and a star popup. With swooping disabled it collects and hides at
 * once.
 */
using Ixtarex.Engine;
using Game.Scripts.TileActions.FlyerCreators;
using Game.Transitions;
using System.Runtime.CompilerServices;
using Game.Scripts.TileActions.TileSwoop.Settings;
using Game.Scripts.TileActions.TileSwoop.Vfx;
using System;
using Game.Animation;
using Game.BoardEffects;
using TileRewards;
using Ixtarex.Aspects;
using Game.Scripts.Events;

namespace Game.Scripts.TileActions.TileSwoop
{
	public class TileSwoopCollecting : TileCollecting, IFastAccess
	{
		/// <summary>
		/// Must be assigned before the action fires with swooping enabled, since both clones are
		/// parented to it and placed at its origin.
		/// </summary>
		public GameObject FollowTarget;
		MainSettings mainSettings;
		Transitioning positionTransitioning;
		Transitioning scaleTransitioning;
		/// <summary>
		/// Set once the tile action fires; from then on OnUpdate advances the piece counter every
		/// frame.
		/// </summary>
		bool isTileActioned;

		/// <summary>
		/// Random-type tiles count as reward tiles and get the extra effects when the swoop
		/// completes.
		/// </summary>
		bool IsRewardTile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Tile.TileType == TileType.Random; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			base.OnStart();
			ResetPieceCounter();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			if (isTileActioned)
			{
				UpdatePieceCounter();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			base.OnStop();
			ResetPieceCounter();
			StopComboTimerRefiller();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTileAction() 
		{
			isTileActioned = true;

			CheckTotalTile();

			// mainSettings is dereferenced here, so it must be set before the tile action fires.
			if (mainSettings.IsEnabled)
			{
				LightUpTile();
				StabilizeRigidbody();
				DisableCollider();
				StartTransitionings(FollowTarget);
			}
			else
			{
				// Without the swoop, collection, end of action, hiding and the combo signal all
				// happen in this call instead of waiting for a transition.
				CollectCluster(GameObject);
				OnActEnd();
				AnimateHide();
				EventManager.ComboStarted();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void StartEffects() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void StartCollectingVfx() {
			GameEffects.LightUpTile(CachedTransform, mainSettings.TileLightUpSettings);
		}

		/// <summary>
		/// Overridden so ending the action also collects the cluster, hands this tile to
		/// OnCollectionComplete and destroys the component.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnActEnd()
		{
			CollectCluster(GameObject);
			OnCollectionComplete(Tile);
			Destroy();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void LightUpTile()
		{
			GameObject.GetComponentInParent<ClusterCollectingProcessor>().ActionLightUpSequence();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StabilizeRigidbody()
        {
			// The rigidbody is looked up on the parent chain and may be missing; when it is found,
			// its velocity mode is set to Zero.
			RigidBody rigidBody = GameObject.GetComponentInParent<RigidBody>();
			if (rigidBody != null)
				rigidBody.VelocityMode = RigidBody.VelocityModes.Zero;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DisableCollider()
        {
			// The collider lookup happens when the delay ends, not now, and the callback is
			// parented to this component.
			new DelayedCallback(() =>
			{
				Collider collider = GameObject.GetComponentInParent<Collider>();
				if (collider != null)
					collider.Enable = false;
			}, mainSettings.TileColliderDisableDelay).SetParent(this);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartTransitionings(GameObject target)
		{
			StartPositionTransitioning(target);
			StartScaleTransitioning(target);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartPositionTransitioning(GameObject target)
		{
			positionTransitioning = Transitioning.New(mainSettings.TransitioningSettings.PositionSettings);
			positionTransitioning.SetParent(this);

			// The position transition reports through OnCompleted and the scale transition through
			// On100PercentCompleted; both call Transitioning_OnCompleted.
			positionTransitioning.OnCompleted += Transitioning_OnCompleted;

			// Each transition gets its own clone as target, so neither moves nor scales the tile
			// object itself.
			GameObject clone = CreateCloneForCollecting(0);

			ParentToFollowTarget(clone);

			positionTransitioning.Target = clone;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartScaleTransitioning(GameObject target)
		{
			scaleTransitioning = Transitioning.New(mainSettings.TransitioningSettings.ScaleSettings);
			scaleTransitioning.SetParent(this);

			scaleTransitioning.On100PercentCompleted += Transitioning_OnCompleted;

			GameObject clone = CreateCloneForCollecting(0);

			ParentToFollowTarget(clone);

			scaleTransitioning.Target = clone;
		}

		/// <summary>
		/// Handles completion from either transition and destroys both of them itself, whichever
		/// one raised the event.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Transitioning_OnCompleted(object sender, EventArgs e)
		{
			CollectCluster(GameObject);
			OnActEnd();

			positionTransitioning.Destroy();
			scaleTransitioning.Destroy();

			AnimateHide(true);

			soundSequence.PlayVfxWaitEndPopSound();

			EventManager.ComboStarted();

			// For reward tiles, the star popup is made at the tile position and then moved in
			// world space by the tile's z offset and the z from the all-colours animation
			// settings.
			if (IsRewardTile)
			{
				BoardEffectComponentHelper.StartSpewTileEffect(CachedTransform, mainSettings.TileLightUpSettings, soundSequence);
				TriggerRewardPopUI();
				GameObject star = new GameObject(CachedTransform.Position);
				star.AddComponent<StarPopup>()
					.Init(mainSettings.TileLightUpSettings.AllColorsAnimationSettings)
					.transform.MoveWorldSpace(CachedTransform.WorldZOffset, mainSettings.TileLightUpSettings.AllColorsAnimationSettings.WorldPosition.z);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ParentToFollowTarget(GameObject parantable)
		{
			parantable.Parent = FollowTarget;
			parantable.LocalPosition = Vector3.Zero;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitFields() {
			
		}

		/// <summary>
		/// Teardown drops every reference; each transition that exists is disposed through
		/// CachedDisposer before its field is set to null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ClearFields() {
			FollowTarget = null;
			mainSettings = null;
			{ var temp = positionTransitioning; if (temp != null) CachedDisposer.Dispose(temp); }
			positionTransitioning = null;
			{ var temp = scaleTransitioning; if (temp != null) CachedDisposer.Dispose(temp); }
			scaleTransitioning = null;			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void FinalizeFields() {}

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
