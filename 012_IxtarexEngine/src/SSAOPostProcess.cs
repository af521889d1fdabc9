namespace Ixtarex.Engine
{
	/// <summary>
	/// The ambient-occlusion post process a view makes for itself (GameView.PostProcessEnabled):
	/// an object whose components say where it is shown. The native renderer draws the effect.
	/// </summary>
	public class SSAOPostProcess : GameObject
	{
	}
}
