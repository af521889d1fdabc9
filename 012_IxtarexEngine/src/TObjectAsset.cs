using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A template that stands for an asset file of its own (its path is the file's).
	/// </summary>
	public class TObjectAsset : TObject
	{
	}
}
