/*
 * Kinds of scene node. None is 0 and GameObject is 1, and the component kinds are numbered upward
 * in declaration order, ending with NodeBinderComponent at 15.
 */
namespace Ixtarex.Engine
{
	public enum SceneNodeType
	{
		None = 0,
		GameObject,
		MaterialComponent,
		EmbeddedAnimatorComponent,
		MeshComponent,
		LightComponent,
		CameraComponent,
		BillboardComponent,
		ParticleSystemComponent,
		ParticleSystem3Component,
		DeflectorForceComponent,
		GravityForceComponent,
		VortexForceComponent,
		WindForceComponent,
		SnapComponent,
		NodeBinderComponent
	};
}
