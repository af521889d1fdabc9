/*
 * Wraps a native billboard object through functions bound with DllImport to "__Internal".
 * ConstructNative stores the native handle in CachedPointer, and every setter passes that handle
 * on. Each frame, OnBeforeRender takes the direction from the object to the rendering camera. It
 * flattens that direction according to the orientation, normalizes it, and pushes it to the native
 * Front, and also to Up for the UpOnly type. The Type and Orientation properties only change the
 * managed copies that OnBeforeRender reads. SetBillboardType and SetBillboardOrientation go to the
 * native side.
 */
using System.Runtime.InteropServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component("Graphics/Geometry/Billboard")]
    [KeepInHeadlessMode(false)]
    public class BillboardComponent : SceneNodeComponent
    {
        /// <summary>
        /// Every import uses the Cdecl convention and takes the native handle as its first
        /// argument.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern System.IntPtr BillboardComponent_Construct();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern int BillboardComponent_GetBillboardType(System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern void BillboardComponent_SetBillboardType(System.IntPtr self, int type);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern int BillboardComponent_GetBillboardOrientation(System.IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern void BillboardComponent_SetBillboardOrientation(System.IntPtr self, int orientation);

        /// <summary>
        /// The vector functions exchange a Vector3 through a pointer to its memory instead of by
        /// value.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern void BillboardComponent_GetFront(System.IntPtr self, System.IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern void BillboardComponent_SetFront(System.IntPtr self, System.IntPtr front);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern void BillboardComponent_GetUp(System.IntPtr self, System.IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern void BillboardComponent_SetUp(System.IntPtr self, System.IntPtr up);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern void BillboardComponent_Update_private(System.IntPtr self);

        /// <summary>
        /// With None, OnBeforeRender leaves the billboard's facing untouched.
        /// </summary>
        public enum TypeEnum
        {
            None = 0,
            Free,
            UpOnly
        }

        /// <summary>
        /// Managed state read only by OnBeforeRender; SetBillboardType does not change it.
        /// </summary>
        BillboardComponent.TypeEnum type = 0;

        public BillboardComponent.TypeEnum Type
        {
            set
            {
                this.type = value;
            }
        }

        BillboardOrientation orientation = 0;

        public BillboardOrientation Orientation
        {
            set
            {
                this.orientation = value;
            }
        }

        public override bool IsRenderable
        {
            get { return true; }
        }

        [FastMethod]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            // Both a type and an orientation other than None are needed before any facing is
            // computed.
            if (this.type == TypeEnum.None || this.orientation == BillboardOrientation.None)
                return;

            // Points from the object to the camera, e.g. object at (0,0,0) and camera at (0,5,10)
            // give (0,5,10).
            Vector3 dir = renderInfo.Camera.WorldPosition - this.GameObject.Transform.WorldPosition;

            // HorizontalY drops the height, so (0,5,10) becomes (0,0,10), which normalizes to
            // (0,0,1); VerticalZ drops Z instead.
            if (this.orientation == BillboardOrientation.HorizontalY)
                dir.Y = 0;
            else if (this.orientation == BillboardOrientation.VerticalZ)
                dir.Z = 0;

            dir.Normalize();

            if (this.type == TypeEnum.Free)
            {
                this.Front = dir;
            }
            else if (this.type == TypeEnum.UpOnly)
            {
                this.Front = dir;
                // UpOnly also fixes Up: +Y for HorizontalY and -Z for VerticalZ; any other
                // orientation leaves Up as it was.
                if (this.orientation == BillboardOrientation.HorizontalY)
                    this.Up = new Vector3(0, 1, 0);
                else if (this.orientation == BillboardOrientation.VerticalZ)
                    this.Up = new Vector3(0, 0, -1);
            }
        }

        [FastMethod]
        protected override void ConstructNative()
        {
            // Has to run before any setter, since each of them hands CachedPointer to native code.
            CachedPointer = BillboardComponent_Construct();
        }

        [FastMethod]
        public void SetBillboardType(int type)
        {
            BillboardComponent_SetBillboardType(CachedPointer, type);
        }

        [FastMethod]
        public void SetBillboardOrientation(int orientation)
        {
            BillboardComponent_SetBillboardOrientation(CachedPointer, orientation);
        }

        [FastMethod]
        protected void Update_private()
        {
            BillboardComponent_Update_private(CachedPointer);
        }


        public Vector3 Front
        {
            // Passes the address of the value parameter, so the native side sees it only for the
            // duration of the call.
            set { unsafe { BillboardComponent_SetFront(CachedPointer, (System.IntPtr)(&value)); } }
        }


        public Vector3 Up
        {
            set { unsafe { BillboardComponent_SetUp(CachedPointer, (System.IntPtr)(&value)); } }
        }
    }
}
