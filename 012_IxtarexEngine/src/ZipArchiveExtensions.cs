using System.IO;
using System.IO.Compression;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Reading a packed SWF file's archive.
	/// </summary>
	public static class ZipArchiveExtensions
	{
		/// <summary>
		/// The first three bytes of the archive's "uncompressed" entry, the signature of the
		/// movie inside; false when there is no such entry or it is shorter.
		/// </summary>
		public static bool ReadFormatHint(this ZipArchive archive, out byte[] hint)
		{
			hint = new byte[3];
			var entry = archive.GetEntry("uncompressed");
			if (entry == null)
				return false;
			using (var stream = entry.Open())
			{
				int read = 0;
				while (read < hint.Length)
				{
					int n = stream.Read(hint, read, hint.Length - read);
					if (n <= 0)
						return false;
					read += n;
				}
			}
			return true;
		}
	}
}
