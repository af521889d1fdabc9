using Game.Scripts.VfxModifier;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts {
public class AnimationInitializer : Component {

	private NullableParameter<Vector3> positionOffset;
	private NullableParameter<Quaternion> worldRotation;
	private NullableParameter<Vector3> scale;
	private NullableParameter<float> timeMS;
	private IVfxModifier vfxModifier;

	[Setter] public NullableParameter<Vector3> PositionOffset { set{ positionOffset = value; } }
	[Setter] public NullableParameter<Quaternion> WorldRotation { set{ worldRotation = value; } }
	[Setter] public NullableParameter<Vector3> Scale { set{ scale = value; } }
	[Setter] public NullableParameter<float> TimeMS { set{ timeMS = value; } }
	[Setter] public IVfxModifier VfxModifier { set{ vfxModifier = value; } }

	public override void OnStart() {
		Init();
	}

	void Init() {
		InitGameObject();
		InitEmbeddedAnimatorComponent();
	}

	/// <summary>
	/// Moves the object by the offset, turns and scales it as given (a parameter left unset
	/// changes nothing), then hands it to the VFX modifier.
	/// </summary>
	private void InitGameObject() {
		if (positionOffset != null)
			GameObject.LocalPosition = GameObject.LocalPosition + positionOffset.Value;
		if (worldRotation != null)
			GameObject.WorldRotation = worldRotation.Value;
		if (scale != null)
			GameObject.LocalScale = scale.Value;
		vfxModifier?.Action?.Invoke(GameObject);
	}

	/// <summary>
	/// Plays the object's animation from the time given (milliseconds), when one is given.
	/// </summary>
	private void InitEmbeddedAnimatorComponent() {
		if (timeMS != null)
			GameObject.GetComponentInChildren<EmbeddedAnimatorComponent>()?.Play(timeMS.Value / 1000f);
	}

	/// <summary>
	/// Because this is a class, an unset parameter stays null, so a value type such as float or
	/// Vector3 can be left out instead of taking a default.
	/// </summary>
	public class NullableParameter<T> {
		[Setter] public T Value {
			get; set;
		}
	}
}
}
