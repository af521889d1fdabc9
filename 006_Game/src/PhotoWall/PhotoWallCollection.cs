/*
 * Drives a component that shows a location's photo wall inside a scrolling collection.
 * Configuration arrives through write-only properties and is stored in private fields. The
 * lifecycle hooks build the collection when the component activates and tear it down on
 * deactivate, stop and destroy. On start it finds the parent Map and subscribes to its changes, so
 * a location switch closes the page. Activation and preloading both take location data and return
 * early unless its photo wall is LocationDataValues; otherwise they hand it to UpdatePhotos. Page
 * state changes go through InvokePageActiveAccessor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.Components;
using Game.DataTables;
using Game.Labels;
using Game.Components.CampaignMap;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using static Game.Scripts.CommonUtilities;
using Game.Scripts;
using Game.Animation;
using Game.Utils;
using Ixtarex.Aspects;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;

namespace Game.PhotoWall
{
    [Component("CollectionController/PhotoWallCollection", useCategories:false)]
    public partial class PhotoWallCollection : Component, ICollectionManager, IFastAccess
    {
        private const string kReferencesCategory = "References";
        private const string kConfigCategory = "Config";

        #region Public Fields

        /// <summary>
        /// Write-only injection points: each setter stores into the matching private field, and the
        /// Category attribute files them under the References or Config category.
        /// </summary>
        [Category(kReferencesCategory)]
        public Game.Components.Collection.Settings CollectionSettings { set => collectionSettings = value; }

        [Category(kConfigCategory)]
        public Time DelayBeforeScrollOnOpen { set => delayBeforeScrollOnOpen = value; }

        [Category(kConfigCategory)]
        public Time DelayBeforeReveal { set => delayBeforeReveal = value; }

        [Category(kConfigCategory)]
        public Time DelayAfterRevealStart { set => delayAfterRevealStart = value; }

        [Category(kConfigCategory)]
        public Time DelayBeforeConfettiOnReward { set => delayBeforeConfettiOnReward = value; }

        [Category(kConfigCategory)]
        public Time DelayBeforeHideHeaderOnReward { set => delayBeforeHideHeaderOnReward = value; }

        [Category(kConfigCategory)]
        public Time DurationOfHideHeaderOnReward { set => durationOfHideHeaderOnReward = value; }

        [Category(kConfigCategory)]
        public Time DelayToShowHeaderAfterReward { set => delayToShowHeaderAfterReward = value; }

        [Category(kConfigCategory)]
        public Time DurationOfShowHeaderAfterReward { set => durationOfShowHeaderAfterReward = value; }

        [Category(kConfigCategory)]
        public Time DelayAfterClose { set => delayAfterClose = value; }

        [Category(kConfigCategory)]
        public GameObject CollectionParent { set => collectionParent = value; }

        [Category(kConfigCategory)]
        public GameObject RevealParticle { set => revealParticle = value; }

        [Category(kConfigCategory)]
        public GameObject RewardAnimation { set => rewardAnimation = value; }

        [Category(kConfigCategory)]
        public GameObject Background { set => background = value; }

        [Category(kConfigCategory)]
        public Vector2 PhotoRetakeFlyToPosition { set => photoRetakeFlyToPosition = value; }

        [Category(kConfigCategory)]
        public float PhotoRetakeFlyToScale { set => photoRetakeFlyToScale = value; }

        [Category(kConfigCategory)]
        public Vector3 RetakeRotationLeft { set => retakeRotationLeft = value; }

        [Category(kConfigCategory)]
        public Vector3 RetakeRotationRight { set => retakeRotationRight = value; }

        [Category(kConfigCategory)]
        public Angle PhotoWallScreenFOV { set => photoWallScreenFOV = value; }

        [Category(kConfigCategory)]
        public float EntriesPerScreen { set => entriesPerScreen = value; }

        /// <summary>
        /// The setter is private, so only code within this partial class can assign templateNames.
        /// </summary>
        private List<string> TemplateNames { set => templateNames = value; }

        /// <summary>
        /// Exposes the entries list through the non-generic ICollection of ICollectionManager. It
        /// can be null until entries are built, which is why PreLoadPhotos checks it.
        /// </summary>
        ICollection ICollectionManager.Entries => entries;

        #endregion


        #region Public Properties

        public PhotoWallPage Page { get => page; private set => page = value; }
        public int StoriesCount { get; }
        public int CompletedStoriesCount { get; }
        public AnimationConductor AnimationConductor { get => animationConductor; private set => animationConductor = value; }

        #endregion

        #region Public Events

        /// <summary>
        /// Explicit add and remove forward to the private photoTap delegate, so subscribers attach
        /// directly to that field.
        /// </summary>
        public event Action<GameObject, Story, bool> PhotoTap
        {
            add => photoTap += value;
            remove => photoTap -= value;
        }

        public event Action<GameObject, PhotoWallEntry> RewardTap
        {
            add => rewardTap += value;
            remove => rewardTap -= value;
        }

        #endregion


        #region Private Fields

        private Game.Components.Collection.Settings collectionSettings;
        private Time delayBeforeScrollOnOpen;
        private Time delayBeforeReveal;
        private Time delayAfterRevealStart;
        private Time delayBeforeConfettiOnReward;
        private Time delayBeforeHideHeaderOnReward;
        private Time durationOfHideHeaderOnReward;
        private Time delayToShowHeaderAfterReward;
        private Time durationOfShowHeaderAfterReward;
        private Time delayAfterClose;
        private GameObject collectionParent;
        private GameObject revealParticle;
        private GameObject rewardAnimation;
        private GameObject background;
        private Vector2 photoRetakeFlyToPosition;
        private float photoRetakeFlyToScale;
        private Vector3 retakeRotationLeft;
        private Vector3 retakeRotationRight;
        private Angle photoWallScreenFOV;
        private float entriesPerScreen;
        private List<string> templateNames;
        private PhotoWallPage page;
        private AnimationConductor animationConductor;
        private List<PhotoWallEntry> entries;

        private Game.Components.Collection collection;
        private Func<Tuple<int, float>> displacementGetter;
        private Map map;
        /// <summary>
        /// Cache of bitmap data keyed by int. DestroyCollection clears it, so its contents last
        /// only from one build of the collection to the next teardown.
        /// </summary>
        private Dictionary<int, BitmapData> bitmapDatas = new Dictionary<int, BitmapData>();

        /// <summary>
        /// Replaced with a new, uncompleted source on every OnActivate, so a result set during one
        /// activation is not seen by the next.
        /// </summary>
        private TaskCompletionSource<bool> entriesLoadedCompletionSource;

        private Action<GameObject, Story, bool> photoTap;
        private Action<GameObject, PhotoWallEntry> rewardTap;

        /// <summary>
        /// Static, so one token map is shared by every instance; SetFastValue passes it to
        /// FastAccess.SetByToken.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #endregion


        #region Component Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Resolves the parent Map at start. FindMap also tears down any existing collection
            // first.
            FindMap();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            DestroyCollection();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            base.OnActivate();
            // Builds the collection before the completion source is replaced. With zero page
            // segments, CreateCollection returns without building anything.
            CreateCollection();

            entriesLoadedCompletionSource = new TaskCompletionSource<bool>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
            DestroyCollection();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            DestroyCollection();
        }

        #endregion


        #region Public and Internal Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoActivate(CampaignDataTable.LocationData locationData)
        {
            // Counts the activation before the type check, so a location without photo wall values
            // still increments it.
            IncrementActivationCounter();

            // The pattern test both filters and binds. When PhotoWall is null or another type, the
            // method only logs under Debug.Enabled and returns.
            if (!(locationData.PhotoWall is LocationDataValues locationPhotoWall))
            {
                if(Debug.Enabled)
                    Ixtarex.Logs.Log.Debug($"[Photo Wall] Other location type activated. Photo Wall---delete---" );

                return;
            }

            UpdatePhotos(locationData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void PreLoadPhotos(CampaignDataTable.LocationData locationData)
        {
            IncrementActivationCounter();

            if (!(locationData.PhotoWall is LocationDataValues locationPhotoWall))
            {
                if(Debug.Enabled)
                    Ixtarex.Logs.Log.Debug($"[Photo Wall] Other location type activated. Photo Wall---delete---" );

                return;
            }
            else if (entries == null)
            {
                if(Debug.Enabled)
                {
                    bool isCollectionActive = collection.IsActive;
                    bool isMapActive = map.IsActive;

                    // Reads the first collection's name only when IsCollectionsAvalible is true,
                    // so an empty collection list logs "no collections" instead of indexing
                    // Collections[0].
                    string collectionName = collection.IsCollectionsAvalible ? collection.Collections[0].GameObject.name : "no collections";

                    Ixtarex.Logs.Log.LogWarning($"[Photo Wall] Collection or Map is not active when PreLoading Photos." +
                                     $"\n\t- Collection Active: {isCollectionActive} ({collectionName})" +
                                     $"\n\t- Map Active: {isMapActive}");
                }
            }
            else
            {
                // Story must be fetched before calling Init to load thumbnails
                await locationPhotoWall.Location.PopulateStoryComponents();
            }

            UpdatePhotos(locationData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MapPropertyChanged(Component sender, string propertyName)
        {
            // Continues only when both conditions hold. A CurrentLocation change on an activated
            // map calls FindMap, while the same change on an inactive map, or a change to any
            // other property, is ignored.
            if (!(propertyName == nameof(Map.CurrentLocation) && map.Activated)) return;

            FindMap();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LocationChanged()
        {
            // A location switch forces the page into the Close state, the same as
            // TriggerCloseAnimation.
            InvokePageActiveAccessor(p => p.SetPageState(PageStateID.Close));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateCollection()
        {
            // Zero segments means nothing is built. Otherwise one more slot than the segment count
            // is created (3 segments gives Create(4)) and the bottom background is hidden.
            if (page.Segments == 0) return;
            collection.Create(page.Segments + 1);
            collection.SetBackgroundVisibility(Game.Components.Collection.BackgroundType.Bot, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DestroyCollection()
        {
            // Calls Create with the same page.Segments + 1 count as CreateCollection before
            // DestroyItems; here there is no zero check, so 0 segments gives Create(1).
            collection.Create(page.Segments + 1);
            collection.DestroyItems();

            bitmapDatas.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateSegmentCounter(GameObject entryObject, PhotoWallEntry photoWallEntry)
        {
            // Both component checks return silently, so an entry object without a
            // GameObjectAnimatorBinding, or whose bound object lacks a CollectionItem, leaves its
            // labels untouched.
            if (!entryObject.HasComponent<GameObjectAnimatorBinding>())
                return;

            GameObjectAnimatorBinding gameObjectAnimatorBinding =
                entryObject.GetComponent<GameObjectAnimatorBinding>();

            if (!gameObjectAnimatorBinding.gameObject.HasComponent<CollectionItem>())
                return;

            //Updates the counter if the segment is valid (not segment name or reward)
            if (photoWallEntry.Left != null)
            {
                UpdateSegmentCounter(gameObjectAnimatorBinding.gameObject.GetComponent<CollectionItem>().LeftPhotoInfoLabel,
                    photoWallEntry.Left.SegmentName.Id.GUID);
            }

            // The right label is skipped when Right is the same story as Left, so an entry built
            // from one story updates only the left counter.
            if (photoWallEntry.Right != null && photoWallEntry.Left != photoWallEntry.Right)
            {
                UpdateSegmentCounter(gameObjectAnimatorBinding.gameObject.GetComponent<CollectionItem>().RightPhotoInfoLabel,
                    photoWallEntry.Right.SegmentName.Id.GUID);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EntryUpdate(int index, GameObject Obj)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EntryUnload(int index, GameObject Obj)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            // Runs UpdateCollections on every update tick of the component.
            UpdateCollections();
        }

        #endregion

        #region Public Methods
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDisplacementGetter(Func<Tuple<int, float>> displacementGetter)
        {
            // Only stores the getter, which returns an int and float pair; it is not invoked here.
            this.displacementGetter = displacementGetter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TriggerCloseAnimation()
        {
            InvokePageActiveAccessor(p => p.SetPageState(PageStateID.Close));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TriggerRevealAnimation()
        {
            // Like the close trigger, this goes through InvokePageActiveAccessor, passing the
            // state change as a callback on the page.
            InvokePageActiveAccessor(p => p.SetPageState(PageStateID.Reveal));
        }

        #endregion


        #region Local Types

        /// <summary>
        /// Unknown is declared first, so it is the default value of a PhotoPosition.
        /// </summary>
        public enum PhotoPosition
        {
            Unknown,
            Left,
            Mid,
            Right
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            #pragma warning disable 472
            // Tries the token-based setter with the shared static map first. Only when that
            // returns false does FastSetFallback handle the token.
            if (!FastAccess.SetByToken(this, GetType(), __FastAccessMap, token, level, value)) 
            #pragma warning restore 472
               this.FastSetFallback(token, level, value);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FindMap()
        {
            // Destroys the current collection and clears the bitmap cache before looking up the
            // map.
            DestroyCollection();

            map = GameObject.GetComponentInParent<Map>();

            if (map == null)
            {
                // With no Map ancestor, the component only logs an error and registers no
                // listener, so location changes will not close the page.
                Ixtarex.Logs.Log.LogError("[Photo Wall] No map found. Can't listen to location changes.");
            }
            else
            {
                // LocationChanged responds on TaskPool.Free to any change on the map and closes
                // the page.
                this.WhenChangesOnAnyOf(map).RespondOn(TaskPool.Free).With(LocationChanged);
            }
        }
    }
}
