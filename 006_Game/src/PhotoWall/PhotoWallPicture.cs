/*
 * Shows a story on a photo wall picture. OnStart caches two parameters of the object's
 * MaterialNormal. Init is run after callers set PhotoPurchaseReference, CharacterReference,
 * TransportPoiScale and Alignment; it prepares the story, then adjusts the lock icon for
 * exclamation and TLE stories. Init also moves the parent's visible attribute into Locked and
 * clears it on the parent.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Components;
using Game.Utils;
using Game.DataTables;

namespace Game.PhotoWall
{
    public class PhotoWallPicture : Component
    {
        private const string unlockedTextureFileName = "Textures/photo_album_exclamation.tga";
        private const string unlockedMirroredTextureFileName = "Textures/photo_album_exclamation_mirrored.tga";
        private const string emptyTextureFileName = "Textures/photo_album_empty.tga";

        private IMaterialParameter materialDiffuseTex;
        private IMaterialParameter materialTexOffset;
        private string currentTexture;

        public float TransportPoiScale { private get; set; }
        public GameObject CharacterReference { private get; set; }
        public PhotoPurchase PhotoPurchaseReference { private get; set; }
        public Alignment Alignment { private get; set; }
        public bool Locked { private get; set; }

        public override void OnStart()
        {
            base.OnStart();

            materialDiffuseTex = GameObject.GetComponent<MaterialNormal>().GetParameter("diffuse_tex");
            materialDiffuseTex.TextureFilter = MaterialTextureFilter.MTF_LINEAR;

            materialTexOffset = GameObject.GetComponent<MaterialNormal>().GetParameter("diffuse_tex_offset");
            // Applies a fixed offset vector to the diffuse texture each time the component starts.
            materialTexOffset.Set(new Vector4(0.4375f, 0.0f, 0.125f, 0.125f));
        }

        public void Init(Story story)
        {
            // PhotoPurchaseReference is dereferenced here, so it must be set before Init.
            story.SetupStoryPhotoPurchase(PhotoPurchaseReference.PhotoFrameShaderTexture);
            story.Init(GameObject, CharacterReference, TransportPoiScale);
            
            if (story is ExclamationStory)
            {
                SetupExclamationPhoto();
            }
            else if (story is TLEStory tleStory)
            {
                SetupTLEPhoto(tleStory);
            }

            // The attribute is cast to bool, so a missing or non-bool visible attribute throws.
            // When it is true, Locked becomes true and the parent's flag is cleared, so a repeated
            // Init on the same parent does not change Locked again.
            if(GameObject.Parent != null && (bool)GameObject.Parent.GetAttribute("visible"))
            {
                Locked = (bool)GameObject.Parent.GetAttribute("visible");
                GameObject.Parent.SetAttribute("visible", false);
            }
        }

        private void SetupExclamationPhoto()
        {
            GameObject.GetChild("lock_icon").Enabled = false;
        }

        private void SetupTLEPhoto(TLEStory tleStory)
        {
            GameObject lockIcon = GameObject.GetChild("lock_icon");
            lockIcon.Enabled = true;

            var tleConfiguration = new TLEStoryConfiguration(tleStory, EventSystem.EventSystem.Instance.Events, tleStory.VariableIds);
            // An active configuration enables this component and hides the lock icon again;
            // otherwise the icon stays visible.
            if (tleConfiguration.IsActive())
            {
                Enabled = true;
                lockIcon.Enabled = false;
            }
        }

        private void SetTexture(string value)
        {
            // Skips the material call when the same texture is set again; materialDiffuseTex only
            // exists after OnStart.
            if (currentTexture != value)
            {
                currentTexture = value;
                materialDiffuseTex.SetTexture(value);
            }
        }
    }
}
