using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// Layout that arranges objects horizontally, according to the specified <see cref="VAnchor"/>.
	/// </summary>
	public class HorizontalLayout : UILayout
	{
		/// <summary>
		/// Has no setup of its own; spacing and anchors are set through the inherited UILayout
		/// properties.
		/// </summary>
		public HorizontalLayout() { }

		/// <summary>
		/// Updates the layout that moves children in this frame.
		/// </summary>
		public override void UpdateLayout()
		{
			if ( IsLayoutSuspended || LayoutContainer == null )
				return;

			Distribute( LaidOutObjects(), ContainerBounds, false, true, vAnchor, hAnchor );
		}
	}
}
