namespace Game.Scripts.BoardElements
{
    using System.ComponentModel;
    using DataTables;
    using Events;
    using Game.Flyer;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using Manhattan;
    using Scripts.BoardElements;
    using Scripts.TapLogic;
    using Utils;
    using Component = Ixtarex.Engine.Component;

    /// <summary>
    /// This class makes elements attached to tiles fly to another position.
    /// |Key Methods|
    /// <seealso cref="CreateFlyer(bool, int, CreateOptions, System.Action)"/>
    /// <seealso cref="CreateFlyer(GameObject, GameObject, Vector3, Time, bool, int, CreateOptions, System.Action, System.Action)"/>
    /// </summary>
    public class Attachment : BoardElement
    {
        #region PublicAndProtectedProperties

        public string FlyerPathTemplateFileName
        {
            set => this.flyerPathTemplateFileName = value;
        }

        public string BoardFlyerPathTemplateFileName
        {
            set => this.boardFlyerPathTemplateFileName = value;
        }

        public bool Refreshable
        {
            set => this.refreshable = value;
        }

        public bool Movable
        {
            set => this.movable = value;
        }

        public Vector3 LocalScale
        {
            set => this.GameObject.LocalScale = value;
        }

        /// <summary>
        /// The tile whose object holds this attachment; null while it is held by none.
        /// </summary>
        public Tile Tile => this.holder?.GetComponent<Tile>(false);

        private EventManager eventManager
        {
            // Looked up through ComponentCache on every access.
            get => ComponentCache.Get<EventManager>(this, out _);
        }

        #endregion
        
        #region PublicAndProtectedMethods

        public virtual void OnAttach(Tile tile)
        {
            // The On* hooks only forward an event step, so an override that skips base drops the
            // notification.
            this.eventManager.NotifyEventStep(EventManager.EventStep.AttachedOnTile, tile);
        }

        public virtual void OnDetach(Tile tile)
        {
            this.eventManager.NotifyEventStep(EventManager.EventStep.DetachedOnTile, tile);
        }

        public virtual void OnBeingShuffled(Tile to)
        {
            this.eventManager.NotifyEventStep(EventManager.EventStep.BeingShuffled, to);
        }

        public virtual void OnAfterShuffled()
        {
            // This step is sent without a tile.
            this.eventManager.NotifyEventStep(EventManager.EventStep.AfterShuffle);
        }

        public virtual void OnBeingCollected(Component tile)
        {
            this.eventManager.NotifyEventStep(EventManager.EventStep.BeingCollected, tile);
        }

        /// <summary>
        /// Collects this attachment with its tile: it is told it is being collected by its tile.
        /// </summary>
        public void Collect(CollectType collectType, float delay = 0f, ClusterProviderType clusterProviderType = ClusterProviderType.None)
        {
            this.OnBeingCollected(this.Tile);
        }

        public virtual void SetEnabled(bool enabled)
        {
            // Does nothing when the object has no EmbeddedAnimatorComponent.
            var animator = GameObject.GetComponent<EmbeddedAnimatorComponent>(false);
            if (animator != null)
                animator.Enabled = enabled;
        }

        /// <summary>
        /// Sets the object that holds this attachment (a tile's object), or null when it is
        /// detached.
        /// </summary>
        public void SetHolder(GameObject holder)
        {
            this.holder = holder;
        }

        /// <summary>
        /// Whether this attachment handles the event T itself: true when its object carries a
        /// component of that type.
        /// </summary>
        public bool ReceiveEvent<T>() where T : class
        {
            return GameObject.GetComponent<T>(false) != null;
        }

        public void SetVisualWorldPosition(Vector3 position)
        {
            GameObject.WorldPosition = position;
        }

        public void SetVisualLocalPosition(Vector3 position)
        {
            GameObject.LocalPosition = position;
        }

        #endregion

        #region ProtectedAndPrivateFields

        [Inspector]
        private string flyerPathTemplateFileName;

        [Inspector]
        private string boardFlyerPathTemplateFileName;

        [Inspector]
        private bool refreshable;

        [Inspector]
        private bool movable;

        private GameObject holder;

        #endregion

        /// <summary>
        ///  This method makes the element fly towards specific target.
        /// If the target is the board, then there's a board specific flyer that can be used
        /// </summary>
        /// <param name="destroyOnComplete"> If this is true, then the element will be destroyed after the flyers impact on the target </param>
        /// <param name="delayMS"> Delay time in miliseconds before the element makes the flyer </param>
        /// <param name="moverCreateOptions"/>
        /// <param name="additionalOnStart"> This action will execute when the flyer in the element starts </param>
        public async void CreateFlyer(bool destroyOnComplete = false, int delayMS = 0,
            CreateOptions moverCreateOptions = null,
            System.Action additionalOnStart = null)
        {
            // The flyer starts at the current position and flies to the tile holding this element.
            // Refreshable elements use the board flyer's path; all others use the plain one.
            var data = new Scripts.Events.EventManager.FlyerParameters
            {
                PathTemplateFilename = this.refreshable ? this.boardFlyerPathTemplateFileName : this.flyerPathTemplateFileName,
                StartPosition = new FlyerPosition(GameObject.WorldPosition),
                TargetPosition = new FlyerPosition(Tile.GameObject),
                IntroDelay = Time.FromSeconds(delayMS / 1000.0),
                MoverCreateOptions = moverCreateOptions
            };

            // The flyer is created only after this notification completes. Because the method is
            // async void, the caller returns at this await, and exceptions never reach it.
            await this.eventManager.NotifyEventStepAsync(EventManager.EventStep.OnDetected, GameObject.Parent);

            data.OnComplete = () =>
            {
                if (destroyOnComplete)
                {
                    Destroy();
                }
            };

            this.eventManager.CreateFlyer(data, _ => additionalOnStart?.Invoke());
        }

        /// <summary>
        /// This method makes the element fly towards specific target.
        /// This method is very similar to <see cref="CreateFlyer(bool, int, CreateOptions, System.Action)"/> with
        /// the addition of a diff target
        /// </summary>
        /// <param name="startDestination"> The place from which the element starts flying. This could be different from the element's original position </param>
        /// <param name="targetDestination"> The target that the element wants to get to. This target is completely independent of the element and its original position </param>
        /// <param name="diffTargetPosition"> The offset for where the element wants ot begin its flyer to get to the target </param>
        /// <param name="flyDuration"> How long is the flyer </param>
        /// <param name="destroyOnComplete"> If this value is true, the element will be destroyed when the flyer is done </param>
        /// <param name="delayMS"> The time in miliseconds that the element waits before starting the flyer </param>
        /// <param name="moverCreateOptions"/>
        /// <param name="additionalOnStart"> Action that occurs when the element starts flying </param>
        /// <param name="additionalOnComplete"> Action that occurs when the element finishes flying </param>
        /// <seealso cref="CreateFlyer(bool, int, CreateOptions, System.Action)"/>
        public async void CreateFlyer(GameObject startDestination, GameObject targetDestination,
            Vector3 diffTargetPosition,  Time flyDuration, bool destroyOnComplete = false, int delayMS = 0,
            CreateOptions moverCreateOptions = null,
            System.Action additionalOnStart = null, System.Action additionalOnComplete = null)
        {
            var data = new Scripts.Events.EventManager.FlyerParameters
            {
                PathTemplateFilename = this.flyerPathTemplateFileName,
                StartPosition = new FlyerPosition(startDestination.WorldPosition),
                TargetPosition = new FlyerPosition(Tile.GameObject, diffTargetPosition),
                FlyDurationOverride = flyDuration,
                IntroDelay = Time.FromSeconds(delayMS / 1000.0),
                MoverCreateOptions = moverCreateOptions,
                OnComplete = () =>
                {
                    // The caller's callback runs before the element is destroyed.
                    additionalOnComplete?.Invoke();
                    if (destroyOnComplete)
                    {
                        Destroy();
                    }
                }
            };
            // As in the other overload, the flyer waits for this notification, and the caller has
            // already returned.
            await this.eventManager.NotifyEventStepAsync(EventManager.EventStep.OnDetected, GameObject.Parent);

            this.eventManager.CreateFlyer(data, _ => additionalOnStart?.Invoke());
        }

        /// <summary>
        /// The tag of the frozen items (the ice cubes), which are never offered for replacement.
        /// </summary>
        public const string FrozenItemType = "ice_cube";

        /// <summary>
        /// The tile a tutorial points at to collect this element: the tile that holds it.
        /// </summary>
        public Tile CollectibleTile => Tile;
    }
}
