using Ixtarex.Engine.UI.Core;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// State that every display object shares, reached through DisplayObject.Global.
	/// </summary>
	public class DisplayGlobal
	{
		public GameEnums.GameFlags gameFlags;
	}
}
