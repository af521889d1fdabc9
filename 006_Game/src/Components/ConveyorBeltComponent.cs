using Ixtarex.Engine;

namespace Game.Components
{
	/// <summary>
	/// The outline of a conveyor belt in a level: its shape gets a plain mesh and dotted lines that
	/// run along it.
	/// </summary>
	public class ConveyorBeltComponent : SvgComponent
	{
	}
}
