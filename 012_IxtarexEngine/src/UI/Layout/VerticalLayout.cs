using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;

namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// Layout that arranges objects vertically, according to the specified <see cref="VAnchor"/>.
	/// </summary>
	public class VerticalLayout : UILayout
	{
		/// <summary>
		/// Has no setup of its own; spacing and anchors are set through the inherited UILayout
		/// properties.
		/// </summary>
		public VerticalLayout( ) { }

		/// <summary>
		/// Updates the layout that moves children in this frame.
		/// </summary>
		public override void UpdateLayout( )
		{
			if ( IsLayoutSuspended || LayoutContainer == null )
				return;

			Distribute( LaidOutObjects(), ContainerBounds, true, false, vAnchor, hAnchor );
		}
	}
}
