/*
 * Shows a reward animation over a tile and pushes it outward when that tile is replaced. Animate
 * builds the animation from the VfxSettings under this object, lifts this object to a fixed world
 * z and adds an up-down scaler; building it also subscribes to the tile-replacing and
 * tile-replaced events. When either event names this object's parent Tile as the one replaced, the
 * animation moves to this object's parent and an animator pushes it out and disposes it. Settings
 * must be set before Animate.
 */
using Game.Animation;
using Game.Scripts.Events;
using Game.Scripts.TileActions.TileSwoop.Settings;
using Game.Scripts.TileActions.TileSwoop.Settings.RewardSpawn;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Game.Components;

namespace Game.Scripts.TileActions.TileSwoop.Vfx
{
    public class RewardSpawnAnimator : Component, IFastAccess
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        VfxSettings settings;
        /// <summary>
        /// Looked up through Find.First on each access, so subscribing and unsubscribing each do a
        /// fresh lookup.
        /// </summary>
        EventManager EventManager { [MethodImpl(MethodImplOptions.NoInlining)] get { return Find.First<EventManager>(); } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        GameObject animation;
        const float kAnimationWorldPositionZ = 3;

        bool isAnimating;

        public VfxSettings Settings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { settings = value; }
        }

        public GameObject Animation
        {
            get { return animation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.animation = value;
                this.animation.SetOwningEntityUsedSetRecursively(true);
                this.animation.Parent = GameObject;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            StopListenTileReplacing();
            if (animation == null || animation.CachedTransform.Parent == GameObject.CachedTransform)
                Util.DisposeGameObject(animation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Animate()
        {
            isAnimating = true;

            CreateAnimation();
            CachedTransform.SetWorldZ(kAnimationWorldPositionZ);
            AddUpDownScaler(Animation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CreateAnimation()
        {
            this.Animation = AnimationFactory.CreateAnimation(settings.AnimationSettings);
            StartListenTileReplacing();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void StartListenTileReplacing()
        {
            EventManager.OnTileReplacing += OnTileReplacing;
            EventManager.AddTileReplaced(OnTileReplacing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void StopListenTileReplacing()
        {
            EventManager.OnTileReplacing -= OnTileReplacing;
			EventManager.RemoveTileReplaced(OnTileReplacing);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnTileReplacing(Tile newTile, Tile tileToReplace)
        {
            // One handler serves both events and reacts only when the replaced tile is the Tile
            // found up this object's parent chain.
            if (tileToReplace == GameObject.GetComponentInParent<Tile>())
                AnimateGameObject(Animation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AnimateGameObject(GameObject reward)
        {
            // After this move the animation's parent is no longer this object, so OnStop's parent
            // check fails and the animator's Dispose finish takes over its cleanup.
            reward.Parent = GameObject.Parent;
            AddAnimation(reward);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddAnimation(GameObject gameObject)
        {
            Animator animator = gameObject.AddComponent<Animator>();
            animator.Duration = settings.AnimationSettings.AdvanceTime;
            animator.FinishedBehaviour = AnimatorBehaviours.Finish.Dispose;
            animator.CurveType = AnimatorBehaviours.CurveType.Linear;
            // Targets three times the current local position, pushing the object outward from its
            // new parent's origin: a local position of (1, 2, 0) goes to (3, 6, 0), linearly over
            // AdvanceTime.
            animator.To(gameObject.LocalPosition.v3 * 3);
            animator.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddUpDownScaler(GameObject gameObject) => gameObject.AddComponent<UpDownScaler>().Config = settings.ScaleUpDownSettings;

        /// <summary>
        /// Clears the owning-entity mark that the Animation setter set across the hierarchy; a null
        /// argument does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		void ReleaseAnimation(GameObject animation) {
			{ var temp = animation; if (temp != null) temp.SetOwningEntityUsedSetRecursively(false); }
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
