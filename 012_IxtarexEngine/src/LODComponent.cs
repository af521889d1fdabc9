namespace Ixtarex.Engine
{
    /// <summary>
    /// The LOD component's own part (LODComponent.g.cs holds the generated part): the model's
    /// metadata tree, the main lod and the camera the lod distances are measured from.
    /// </summary>
    public partial class LODComponent
    {
        /// <summary>
        /// The metadata tree of the model on this object, found at post start; null without one.
        /// </summary>
        protected MetadataTreeComponent metadataTree;

        /// <summary>
        /// The lod shown as the main one; -1 while none is.
        /// </summary>
        protected int mainLod = -1;

        private bool isActiveAndEnabled => Active;

        /// <summary>
        /// The camera the lods are chosen for: the first camera there is.
        /// </summary>
        protected CameraComponent ActiveCamera => CameraComponent.Any();

        /// <summary>
        /// Where this object stands as seen from the active camera.
        /// </summary>
        protected Vector3 CameraRelativeWorldPosition => Transform.WorldPosition - ActiveCamera.Transform.WorldPosition;

        private void OnCreate_Generated()
        {
        }

        private void OnPostStart_Generated()
        {
            metadataTree = gameObject.GetComponent<MetadataTreeComponent>();
        }

        private void OnPostUpdate_Generated()
        {
        }

        /// <summary>
        /// Shows the lod as the main one and hides the one that was; nothing changes when it
        /// already is the main one, unless forced.
        /// </summary>
        protected void SetMainLod(int lod, bool force)
        {
            if (lod == mainLod && !force)
                return;
            DisableLod(mainLod);
            mainLod = lod;
            EnableLod(lod);
        }

        /// <summary>
        /// After the lod changed: the lod chosen now becomes the main one in place of the previous.
        /// </summary>
        private void RecycleLod(int previousLod)
        {
            SetMainLod(currentLod, false);
        }
    }
}
