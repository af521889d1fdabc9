using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Media
{
	/// <summary>
	/// Display for 3D objects
	/// </summary>
	public unsafe partial class WorldDisplay : DisplayObjectContainer, IFastAccess
	{
		private NativeWorldDisplay nativeWorldDisplay = new NativeWorldDisplay();
		/// <summary>
		/// Flags combine. DepthStencil is Depth | Stencil (6) and All is Color | Depth | Stencil
		/// (7).
		/// </summary>
		[Flags]
		public enum ClearOptions
		{
			None = 0x0,
			Color = 1,
			Depth = 2,
			Stencil = 4,
			DepthStencil = 6,
			All = 7
		}

		/// <summary>
		/// These setters forward straight to the native display. No managed copy is kept, so there
		/// are no getters.
		/// </summary>
		public ClearOptions ClearOption { set { nativeWorldDisplay.ClearOption = (NativeWorldDisplay.ClearOptions)value; } }
		public bool Ortho { set { nativeWorldDisplay.Ortho = value; } }
		public float NearPlane { set { nativeWorldDisplay.NearPlane = value; } }
		public float FarPlane { set { nativeWorldDisplay.FarPlane = value; } }
		public float CameraPosY { set { nativeWorldDisplay.CameraPosY = value; } }

		private GameObject rootParent;

		private GameObject rootObject;

		public GameObject RootObject { get { return rootObject; } }

		/// <summary>
		/// WorldDisplay should always be in an environment to gather user input. Pass here
		/// a GameObject parent so the object in which input is delegated is available from start.
		/// </summary>
		/// <param name="rootParent">GameObject to act as input environment.</param>
		public WorldDisplay(GameObject rootParent = null)
		{
			this.rootParent = rootParent;
		}

		internal void EnsureRootObject(GameObject parent)
		{
			// Only one root may exist at a time. Dispose clears it so the display can be rendered
			// again. parent must not be null because its world is read.
			if (rootObject != null)
				throw new Exception("An attempt to render a WorldDisplay while it is already rendered seems to be in progress.");
			rootObject = new GameObject(parent.World, null) { Parent = parent };
			nativeWorldDisplay.SetRoot(rootObject.Self);
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
			EnsureRootObject(this.rootParent);
		}

		public override void Advance(ref TimeSpan dt)
		{
			// Nothing updates until a root object exists.
			if (rootObject == null)
				return;
			nativeWorldDisplay.Advance((uint)(dt.Ticks / TimeSpan.TicksPerMillisecond));
		}

		internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
            nativeWorldDisplay.Render(renderHandler, new RenderNativeData(displayParams));

			base.DoDisplay(renderHandler, displayParams);
		}

		public override void Dispose()
		{
			// Only a display with a root detaches its native side. The native side is detached before the
			// root's native object is released.
			if (rootObject == null)
			{
				base.Dispose();
				return;
			}
			nativeWorldDisplay.SetRoot(IntPtr.Zero);
			rootObject.Dispose();
			rootObject = null;
			base.Dispose();
		}

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
