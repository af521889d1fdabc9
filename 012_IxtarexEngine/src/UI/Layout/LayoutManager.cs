using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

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

		/// <summary>
		/// Places the target in the rectangle its anchor reference names (its parent's bounds, the
		/// reference resolution, the given bounds, else the stage's viewport) less the padding:
		/// Left/Top put its near edge on the padded edge, Right/Bottom its far edge, Center/Middle
		/// its centre, each moved on by hPadding or vPadding (inwards at Right/Bottom); Stretch puts
		/// it over the whole padded span. None leaves that axis as it is, as does a target whose
		/// reference it isn't in (no parent, no stage).
		/// </summary>
		public static void ComputeAnchoredPosition(DisplayObject target, AnchorReference anchorReference, HorizontalAnchor hAnchor, VerticalAnchor vAnchor, float hPadding, float vPadding, Rectangle anchorBounds, Borders padding)
		{
			Rectangle reference;
			switch (anchorReference)
			{
				case AnchorReference.Parent:
					if (target.Parent == null)
						return;
					reference = target.Parent.GetBounds(target.Parent);
					break;
				case AnchorReference.ReferenceResolution:
					reference = new Rectangle(0f, 0f, Strategy.ReferenceSize.x, Strategy.ReferenceSize.y);
					break;
				case AnchorReference.Custom:
					reference = anchorBounds;
					break;
				default:
					if (target.Stage == null)
						return;
					reference = target.Stage.GlobalViewport;
					break;
			}

			float left = reference.Left + padding.Left;
			float top = reference.Top + padding.Top;
			float width = reference.Width - padding.Left - padding.Right;
			float height = reference.Height - padding.Top - padding.Bottom;

			if (hAnchor == HorizontalAnchor.Stretch)
			{
				target.x = left;
				target.Width = width;
			}
			else if (hAnchor == HorizontalAnchor.Left || hAnchor == HorizontalAnchor.Center || hAnchor == HorizontalAnchor.Right)
				target.x = AnchoredStart(hAnchor == HorizontalAnchor.Left ? 0 : hAnchor == HorizontalAnchor.Center ? 1 : 2, left, width, target.Width, hPadding);

			if (vAnchor == VerticalAnchor.Stretch)
			{
				target.y = top;
				target.Height = height;
			}
			else if (vAnchor == VerticalAnchor.Top || vAnchor == VerticalAnchor.Center || vAnchor == VerticalAnchor.Middle || vAnchor == VerticalAnchor.Bottom || vAnchor == VerticalAnchor.AnchorBottom)
				target.y = AnchoredStart(vAnchor == VerticalAnchor.Top ? 0 : vAnchor == VerticalAnchor.Center || vAnchor == VerticalAnchor.Middle ? 1 : 2, top, height, target.Height, vPadding);
		}

		/// <summary>
		/// Where a thing of the given size starts on a span: at its near edge (0), centred (1) or at
		/// its far edge (2), moved on by offset (inwards at the far edge).
		/// </summary>
		private static float AnchoredStart(int edge, float start, float span, float size, float offset)
		{
			if (edge == 0)
				return start + offset;
			if (edge == 1)
				return start + (span - size) / 2 + offset;
			return start + span - size - offset;
		}
	}
}
