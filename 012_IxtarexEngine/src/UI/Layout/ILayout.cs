using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// Places the children of the container it is given.
	/// </summary>
	public interface ILayout
	{
		DisplayObjectContainer Container { set; }
	}
}
