using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Geom
{
	internal class BordersPropertyDescriptor : PropertyDescriptor
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResetValue(object component)
		{
		}

		/// <summary>
		/// SetValue runs when a property grid commits an edited value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetValue(object component, object value)
		{
		}
	}
}
