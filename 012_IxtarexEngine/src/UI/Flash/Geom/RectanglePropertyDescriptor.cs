using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Geom
{
	internal class RectanglePropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// ResetValue runs when a property grid resets this property to its default.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResetValue(object component)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetValue(object component, object value)
		{
		}
	}
}
