using Game.Scripts.VfxModifier;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts {
public class AnimationInitializer : Component {

	[Setter] public NullableParameter<Vector3> PositionOffset { set{} }
	[Setter] public NullableParameter<Quaternion> WorldRotation { set{} }
	[Setter] public NullableParameter<Vector3> Scale { set{} }
	[Setter] public NullableParameter<float> TimeMS { set{} }
	[Setter] public IVfxModifier VfxModifier { set{} }

	public override void OnStart() {
	}

	void Init() {}

	private void InitGameObject() {}
	private void InitEmbeddedAnimatorComponent() {}

	/// <summary>
	/// Because this is a class, an unset parameter stays null, so a value type such as float or
	/// Vector3 can be left out instead of taking a default.
	/// </summary>
	public class NullableParameter<T> {
		[Setter] public T Value {
			set{}
		}
	}
}
}
