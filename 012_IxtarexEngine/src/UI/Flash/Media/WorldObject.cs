using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Media
{
	/// <summary>
	/// Class that contains a GameObject for 3D rendering
	/// </summary>
	public unsafe partial class WorldObject : DisplayObject, IFastAccess
	{
		/// <summary>
		/// GameObject that was passed to WorldObject
		/// </summary>
		private GameObject gameObject;

		private NativeWorldObject nativeWorldObject = new NativeWorldObject();

		public GameObject GameObject { set { SetObject(value); } }

		public float UniformScale { set { nativeWorldObject.Scale = value; } }

		/// <summary>
		/// The size the object is drawn at, before its placement: its own size.
		/// </summary>
		private Matrix sizeMatrix = Matrix.Identity;

		/// <summary>
		/// Creates a World Object from an initial GameObject
		/// </summary>
		/// <param name="gameObject">GameObject to create the World Object from</param>
		public WorldObject(GameObject gameObject = null)
		{
			SetObject(gameObject);
		}

		private void SetObject(GameObject gameObject)
		{
			// Passing null detaches the native world object from any game object.
			this.gameObject = gameObject;
			if (gameObject != null)
				nativeWorldObject.SetObject(gameObject.Self);
			else
				nativeWorldObject.SetObject(IntPtr.Zero);
		}

		internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
        {
            displayParams.AppendChild(this);

			if (gameObject != null)
			{
				// The object's own matrix is reset to identity, so only the temporary matrix below
				// places it.
				gameObject.SetMatrix(Matrix.Identity);

				Matrix tranf = GlobalMatrix;

                Matrix temp = new Matrix();

                var scalePtr = Matrix.FromXnaMatrix(sizeMatrix);
                var transPtr = Matrix.FromXnaMatrix(tranf);

                // The size matrix is multiplied with the transform, and the operand order matters
                // for matrix products.
                temp.Object() = NativeMath.Mul(&scalePtr, &transPtr);

			    gameObject.SetTmpMatrix(temp);
			}
            displayParams.RemoveAppendedChild();
		}

		public override void Dispose()
		{
            // Only a live object detaches its game object. The native world object is released
            // either way.
            if (!IsDisposed)
                SetObject(null);
            nativeWorldObject.Dispose();
            nativeWorldObject = null;
            base.Dispose();
		}

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
