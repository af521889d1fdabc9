/*
 * Builds the wall cell for one character entry. Setup hands a local callback to the story's
 * SetupStoryPhoto together with the entry object's PhotoTemplateName attribute. The callback
 * asynchronously creates a Cell object and parents it left or right by index. It fills in the
 * avatar and photo depending on whether the cell is a placeholder, then registers it through
 * addNode in PhotoWall.EntryIndexToGameObject, the same map BundleSetter reads. Because the
 * callback is async void, Setup does not wait for the cell to exist.
 */
using Game.Components;
using Game.DataTables;
using Ixtarex.Engine;
using System.Threading;

namespace Game.PhotoWall.EntrySetter
{
    public class CharacterSetter : IEntrySetter
    {
        public Collection Collection { private get; set; }
        public int Index { private get; set; }
        public GameObject EntryGameObject { private get; set; }
        public bool IsClaimed { private get; set; }
        public CharacterData CharacterData { private get; set; }

        public void Setup()
        {
            var cancellationTokenSource = new CancellationTokenSource();

            async void setupCell(string template, bool isPlaceholder, CancellationToken cancellation)
            {
                if (cancellationTokenSource.IsCancellationRequested)
                    return;

                var gameObject = await Engine.Instance.Root.CreateChildAsync("Cell", template);

                gameObject.Transform.SetIdentity();

                // Even indices go to the left parent and odd ones to the right, so entry 3 lands
                // on PhotoWall.RightParent; the parent's rotation is copied before attaching.
                var placementParent = Index % 2 == 0 ? PhotoWall.LeftParent : PhotoWall.RightParent;
                gameObject.Rotation = placementParent.Rotation;
                gameObject.AttachAsChild(placementParent);

                var progressGameObject = gameObject.GetChildByName("Progress");
                progressGameObject.Transform.SetIdentity();

                var progressAvatarGameObject = progressGameObject.GetChildByName("Rotation").GetChildByName("Displacement").GetChildByName("Avatar");
                // Placeholders show neither avatar nor photo.
                progressAvatarGameObject.IsEnabled = !isPlaceholder;
                
                var photoGameObject = progressGameObject.GetChildByName("Photo");
                if (isPlaceholder)
                {
                    photoGameObject.IsEnabled = false;
                }
                else
                {
                    var photoWallPicture = photoGameObject.GetComponent<PhotoWallPicture>();
                    // A missing photo_alignment attribute falls back to centring on both axes.
                    photoWallPicture.Alignment = placementParent.GetAttribute<Alignment?>("photo_alignment") ?? Alignment.HorizontalCenter | Alignment.VerticalCenter;
                    photoWallPicture.TransportPoiScale = progressGameObject.GetAttribute<float>("transport_poi_scale");
                    photoWallPicture.PhotoPurchaseReference = PhotoWall.PhotoPurchaseReference;
                    // The first entry and claimed entries show the full story; all others get
                    // CharacterData.RevealStory.
                    photoWallPicture.Init(Index == 0 || IsClaimed ? CharacterData.GetStory() : CharacterData.RevealStory);
                }

                var animTrigger = gameObject.GetComponent<AnimationActivatorOnTrigger>();
                animTrigger.Activator = "Act_intro_anim";

                var gameObjectSpr = gameObject.GetComponent<GameObjectSprite>();
                gameObjectSpr.SetAnimation("animation_1");

                addNode(Index, gameObject);
            }

            CharacterData.GetStory().SetupStoryPhoto(EntryGameObject.GetAttribute<string>("PhotoTemplateName"), setupCell);

            void addNode(int entryIndex, GameObject gameObject)
            {
                // A null object leaves any earlier registration for this index in place.
                if (gameObject != null)
                {
                    PhotoWall.EntryIndexToGameObject[entryIndex] = gameObject;
                    gameObject.Enabled = false;
                }

                // Unclaimed cells stay disabled, while claimed ones are switched back on through
                // IsEnabled.
                if (!IsClaimed)
                    return;

                PhotoWall.EntryIndexToGameObject[entryIndex].IsEnabled = true;
            }
        }
    }
}
