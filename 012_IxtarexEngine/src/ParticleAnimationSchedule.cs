/*
 * When particle animation runs: chosen automatically, during update, or during render.
 */
namespace Ixtarex.Engine
{
	public enum ParticleAnimationSchedule
	{
		Automatic,
		OnUpdate,
		OnRender
	};
}
