using System;
using Ixtarex.Templates;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The base of the components that stand on a node of the native scene graph (meshes, lights,
	/// cameras, the UI roots, ...). It holds the native object that each subclass constructs in
	/// ConstructNative; the object is constructed the first time it is needed.
	/// </summary>
	public abstract class SceneNodeComponent : Component, INativeReference
	{
		/// <summary>
		/// A raw native address, which has no meaning outside the current process.
		/// </summary>
		[TemplateIgnore(true)]
		protected IntPtr self;

		/// <summary>
		/// The native object, constructed on first use; the subclasses pass it to every native
		/// call and set it in ConstructNative.
		/// </summary>
		[TemplateIgnore(true)]
		protected IntPtr CachedPointer
		{
			get
			{
				if (self == IntPtr.Zero)
				{
					ConstructNative();
				}
				return self;
			}
			set
			{
				self = value;
			}
		}

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			get
			{
				return CachedPointer;
			}
		}

		/// <summary>
		/// Constructs the subclass's native object and sets self to it.
		/// </summary>
		protected virtual void ConstructNative()
		{
		}

		/// <summary>
		/// The native scene node as it stands (zero until constructed), without constructing it.
		/// </summary>
		[TemplateIgnore(true)]
		public IntPtr SceneNode
		{
			get { return self; }
			protected set { self = value; }
		}

		/// <summary>
		/// Whether the node draws something; the renderable subclasses say so.
		/// </summary>
		public virtual bool IsRenderable
		{
			get { return false; }
		}

		/// <summary>
		/// Sets the member that the token names; subclasses hand on the tokens they have no case for.
		/// </summary>
		public virtual void SetFastValue(int token, int level, object value)
		{
			this.FastSetFallback(token, level, value);
		}
	}
}
