namespace Ixtarex.Engine
{
	/// <summary>
	/// What a SWF file's shape is drawn with; SWFFile.Render and RenderShape take it, and nothing
	/// fills it yet.
	/// </summary>
	public struct RenderShapeData
	{
	}
}
