using System;

namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// Tells the anchored controls on stage when to lay themselves out again, and holds the
	/// strategy whose reference size they may anchor to.
	/// </summary>
	public static class LayoutManager
	{
		public static event EventHandler OnNeedUpdateLayout;

		public static LayoutStrategy Strategy { get; set; } = new LayoutStrategy();

		/// <summary>
		/// Every control on stage lays itself out again, as when the viewport changes.
		/// </summary>
		public static void NeedUpdateLayout(object sender)
		{
			EventHandler handler = OnNeedUpdateLayout;
			if (handler != null)
				handler(sender, EventArgs.Empty);
		}
	}
}
