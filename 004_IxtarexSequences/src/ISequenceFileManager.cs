using System.IO;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Opens sequence files.
	/// </summary>
	public interface ISequenceFileManager
	{
		Stream OpenRead(string path);
	}
}
