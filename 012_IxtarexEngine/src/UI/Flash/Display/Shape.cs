/*
 * Draws a shape character: the object keeps a shape definition, given to the constructor or
 * replaced through the internal setter, and when visible lets the base class draw first and then
 * asks the definition's SWF file to render the shape by its character ID.
 */
using System;

using Ixtarex.Engine.UI.Flash.Geom;

using Ixtarex.Aspects;



namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// The Shape class includes a <code>graphics</code> property, which lets
	/// you access methods from the Graphics class.
	/// </summary>

	public class Shape : DisplayObject, IFastAccess
	{
		private ShapeCharacterDefinition shapeDef;

	#region Core methods
		#region Construct
		public Shape(ShapeCharacterDefinition shapeDef)
			: base()
		{
			this.shapeDef = shapeDef;
		}
		#endregion
		#region Dispose
		#endregion
	#endregion

		#region Is not ok to be published
		internal ShapeCharacterDefinition ShapeDef { set { shapeDef = value; } }
		#endregion Is not ok to be published
		internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
			// A hidden shape skips both the base drawing and its own render.
			if (!Visible) return;

			base.DoDisplay(renderHandler, displayParams);
			// Nothing more is drawn when there's no definition or it has no SWF file.
			shapeDef?.SwfFile?.RenderShape(renderHandler, new RenderShapeData(shapeDef.CharacterID, new RenderNativeData(displayParams)));
		}

		#region IFastAccess Members
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Writes by token are handed to the generic FastAccess helper.
			FastAccess.SetFastValue<Shape>(null, this, token, level, value);
		}
		#endregion
	}// class Shape
}// namespace Flash.Display
