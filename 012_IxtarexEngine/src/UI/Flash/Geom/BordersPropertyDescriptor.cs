/*
 * Presents one named float property of Borders to component-model consumers such as a property
 * grid, and reads its value through reflection.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Geom
{
	internal class BordersPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// Describes the named float property of a Borders, such as the grid shows it.
		/// </summary>
		public BordersPropertyDescriptor(string name) : base(name, null)
		{
		}

		public override System.Type ComponentType => typeof(Borders);

		public override System.Type PropertyType => typeof(float);

		public override bool IsReadOnly => false;

		/// <summary>
		/// With both of these false, a grid offers no reset and never shows the value as changed
		/// from a default.
		/// </summary>
		public override bool CanResetValue(object component) => false;

		public override bool ShouldSerializeValue(object component) => false;

		/// <summary>
		/// The property is looked up by name on every call. A name that Borders lacks makes
		/// GetProperty return null, so this throws.
		/// </summary>
		public override object GetValue(object component) => typeof(Borders).GetProperty(Name).GetValue(component);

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
