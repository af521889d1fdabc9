namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// The rectangle a control's anchors are measured against.
	/// </summary>
	public enum AnchorReference
	{
		Parent,
		Viewport,
		ReferenceResolution,
		Custom,
		Stage,
		ScaledStage,
	}
}
