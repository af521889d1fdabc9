/*
 * Hangs photos on a rope with left, middle and right positions. Init creates all three photos
 * through an async callback and stores each under its photo node name; the middle one always comes
 * from the PhotoPlaceholderTemplate attribute. SetPictureOnPhoto then wires the PhotoWallPicture
 * of each unlocked story to its character node. Update only swaps the pictures on the left and
 * right photos, so it relies on the photos from Init already existing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.PhotoWall
{
    public class RopeHelper : Component
    {
        public string PhotoLeftNodeName { [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")] private get; set; }
        public string PhotoMidNodeName { [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")] private get; set; }
        public string PhotoRightNodeName { [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")] private get; set; }

        public string CharacterLeftNodeName { [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")] private get; set; }
        public string CharacterRightNodeName { [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")] private get; set; }
        public string CharacterMidNodeName { [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")] private get; set; }

        public const string PhotoObjName = "Photo";
        private const string text = "Left story on photowall rope should not be empty!";

        public void Init(Story left, Story right)
        {
            InitPhoto(PhotoLeftNodeName, CharacterLeftNodeName, left);
            // The middle position never receives a story, so it always gets a placeholder.
            InitPhoto(PhotoMidNodeName, CharacterMidNodeName, null);
            InitPhoto(PhotoRightNodeName, CharacterRightNodeName, right);
        }

        public void Update(int index, Story left, Story right)
        {
            UpdatePhoto(CharacterLeftNodeName, left);
            UpdatePhoto(CharacterRightNodeName, right);
        }

        private void InitPhoto(string photoNodeName, string characterNodeName, Story story)
        {
            var characterNode = GameObject.GetChild(characterNodeName);

            async void setChildPhotoAsNode(string template, bool isPlaceholder, CancellationToken cancellation)
            {
                // The photo is created before the token is checked; a cancelled request destroys
                // the new object instead of attaching it.
                var photoNode = await Engine.Instance.Root.CreateChildAsync("PhotoFromRope", template);

                photoNode.Transform.SetIdentity();
                if (cancellation.IsCancellationRequested)
                {
                    photoNode.Destroy();
                    return;
                }

                // Stores the photo under photoNodeName, the name UpdatePhoto later looks up with
                // GetChild.
                GameObject.SetChildByName(photoNodeName, photoNode);

                // Placeholders and empty positions keep a bare photo without a picture.
                if (story == null || isPlaceholder)
                {
                    return;
                }

                // place image on photo
                SetPictureOnPhoto(photoNode, characterNodeName, story);
            }

            if (story == null)
            {
                // Placeholders are built with CancellationToken.None, so this path never destroys
                // them on cancellation.
                setChildPhotoAsNode(GameObject.GetAttribute<string>("PhotoPlaceholderTemplate"),true, CancellationToken.None);
            }
            else
            {
                story.SetupStoryPhoto(GameObject.GetAttribute<string>("PhotoTemplateName"),setChildPhotoAsNode);
            }
        }

        // update only the picture of the photo, the photo template was already created by init
        private void UpdatePhoto(string characterNodeName, Story story)
        {
            // Any name other than the left character node maps to the right photo, so
            // CharacterRightNodeName gives PhotoRightNodeName.
            var photoNodeName = characterNodeName == CharacterLeftNodeName ? PhotoLeftNodeName : PhotoRightNodeName;
            var photo = GameObject.GetChild(photoNodeName);

            SetPictureOnPhoto(photo, characterNodeName, story);
        }


        private void SetPictureOnPhoto(GameObject photo, string characterNodeName, Story story)
        {
            // story is dereferenced here, so a null story throws; locked stories keep whatever
            // picture the photo already had.
            if(!story.IsLocked)
            {
                // set the poi for the photo
                var photoPicture = photo.GetChild(PhotoObjName);
                var photoPictureComponent = photoPicture.GetComponent<PhotoWallPicture>();
                // These properties are assigned before Init because Init reads
                // PhotoPurchaseReference, CharacterReference and TransportPoiScale.
                photoPictureComponent.CharacterReference = GameObject.GetChild(characterNodeName);
                photoPictureComponent.Alignment = photo.GetAttribute<Alignment>("photo_alignment");
                photoPictureComponent.TransportPoiScale = photo.GetAttribute<float>("transport_poi_scale");
                photoPictureComponent.PhotoPurchaseReference = PhotoWall.PhotoPurchaseReference;

                // unlock the POI (otherwise won't do anything)
                var poi = photoPicture.GetComponent<PoiComponent>();
                poi.Unlock();

                // in case it was visible before
                poi.gameObject.DisableGeometry();

                // init the image for the photo
                photoPictureComponent.Init(story);
            }
            // Runs this helper's OnStart if it has not started yet, whether or not a picture was
            // set above.
            if (!Started)
            {
                OnStart();
            }
        }
    }
}
