/*
 * Declares a mesh component registered under the "Game/Scripts/Screen space mesh" entry and
 * derived from MeshComponent, overriding its OnBeforeRender hook. Its settings are public
 * properties grouped into References and Config categories, next to private fields for camera,
 * material, top, bottom and transparency flags. Fast value writes arrive through IFastAccess and
 * are passed to FastAccess together with a map shared by every instance.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts
{
    [Component("Game/Scripts/Screen space mesh")]
    public class ScreenMesh : MeshComponent, IFastAccess
    {
        /// <summary>
        /// Shared category names, so every property in a group carries the same label in a property
        /// grid.
        /// </summary>
        private const string kReferencesCategory = "References";
        private const string kConfigCategory = "Config";

        [Category(kReferencesCategory)]
        public CameraComponent Camera { set { } }
        [Category(kReferencesCategory)]
        public MaterialComponent Material { set { } }

        [Category(kConfigCategory)]
        public float Top { set { } }
        [Category(kConfigCategory)]
        public float Bottom { set { } }
        [Category(kConfigCategory)]
        public bool TransparentTop { set { } }
        [Category(kConfigCategory)]
        public bool TransparentBottom { set { } }

        /// <summary>
        /// How the mesh fills the screen: fitted within it.
        /// </summary>
        public enum EFillingType
        {
            /// <summary>
            /// As the only member, Fit has value 0, so an unassigned FillingType reads as Fit.
            /// </summary>
            Fit
        }

        /// <summary>
        /// The least size of the virtual camera the mesh is laid out for, how it fills the screen,
        /// its base position, whether it shows and whether it is fixed on the screen's borders.
        /// </summary>
        [Category(kConfigCategory)] public float VirtualCameraMinWidth { set; private get; }
        /// <summary>
        /// Each of these properties has a public setter and a private getter, so outside code can
        /// assign the value but only ScreenMesh can read it.
        /// </summary>
        [Category(kConfigCategory)] public float VirtualCameraMinHeight { set; private get; }
        [Category(kConfigCategory)] public EFillingType FillingType { set; private get; }
        [Category(kConfigCategory)] public Vector2 BasePosition { set; private get; }
        [Category(kConfigCategory)] public bool Visible { set; private get; }
        [Category(kConfigCategory)] public bool FixOnScreenBorders { set; private get; }

        private CameraComponent camera;
        private MaterialComponent material;
        private float top;
        private float bottom;
        private bool transparentTop;
        private bool transparentBottom;
        private bool dirtyGeometry;

        #region MeshComponent Overrides

        /// <summary>
        /// NoInlining keeps this method a separate call that the JIT does not fold into its
        /// callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetGeometryDirty()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateGeometry()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreatePart(float top, float bottom, Material material)
        {
        }

        #region IFastAccess Implementation

        /// <summary>
        /// Static, so one token map serves every ScreenMesh instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Passes the ScreenMesh type, the shared map and this instance along with token, level
            // and value.
            FastAccess.SetFastValue<ScreenMesh>(__FastAccessMap, this, token, level, value);
        }

        #endregion
    }
}
