using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Geom
{
	/// <summary>
	/// ExpandableObjectConverter lets a property grid show the members as expandable
	/// sub-properties.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[FastAccess]
	public struct ColorTransform : IFastAccess
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorTransform(Vector2 r, Vector2 g, Vector2 b, Vector2 a)
		{
		}

		public float Alpha
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorTransform(float[] data)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ColorTransform()
		{
		}

		/// <summary>
		/// This is an explicit interface implementation, so it can only be called through an
		/// IFastAccess reference.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
