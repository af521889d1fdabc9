/*
 * A single-colour fill: setting Color makes it the only entry of colors and raises Change, and
 * BeginFill starts a plain fill with that entry.
 */
using Ixtarex.Engine.UI.Flash.Display;

using System;

using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Drawing.Fill
{
	using Graphics = Ixtarex.Engine.UI.Flash.Display.Graphics;

	public partial class SolidFill : IGraphicsFill
	{
		private EventHandler ChangeHandler;

		public event EventHandler Change
		{
			add
			{
				ChangeHandler += value;
			}
			remove
			{
				ChangeHandler -= value;
			}
		}

		public Color32 Color
		{
			set { colors = new uint[] { value }; ChangeHandler?.Invoke(this, null); }
		}

		public SolidFill() : base()
		{ }

		public SolidFill(Color32 color) : this()
		{
			Color = color;
		}

		public void BeginFill(Graphics g)
		{
			g.BeginFill(colors[0]);
		}

		public void EndFill(Graphics g)
		{
			g.EndFill();
		}
	}
}
