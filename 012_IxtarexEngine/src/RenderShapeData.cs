using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What a SWF file's shape is drawn with: the character to draw and its display parameters.
	/// It crosses by pointer, so its fields keep their order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RenderShapeData
	{
		public int CharacterID;
		public RenderNativeData Data;

		public RenderShapeData(int characterID, RenderNativeData data)
		{
			CharacterID = characterID;
			Data = data;
		}
	}
}
