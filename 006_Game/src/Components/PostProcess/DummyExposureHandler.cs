/*
 * Registers a component implementing IExposureHandler under the post-process menu.
 */
namespace Game.Components.PostProcess
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine;

	[Component("Components/Post process/Dummy exposure handler", false)]
	public class DummyExposureHandler : Component, IExposureHandler, IFastAccess
	{
	}
}
