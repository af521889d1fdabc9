namespace Ixtarex.Engine
{
	/// <summary>
	/// A clip of an embedded animator's layer, as the animator lists it.
	/// </summary>
	public class EmbeddedAnimatorClipInfo
	{
		public EmbeddedAnimatorComponent.AnimationClipState clip;
	}
}
