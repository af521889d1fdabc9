using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Flash
{
	/// <summary>
	/// A shape that its file draws: each instance is a Shape showing it.
	/// </summary>
	public class ShapeCharacterDefinition : CharacterDefinition
	{
		public ShapeCharacterDefinition(SWFFile swfFile, int charID) : base(swfFile, charID)
		{
		}

		public override DisplayObject CreateInstance()
		{
			return new Shape(this);
		}
	}
}
