using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Something that needs content packs before it can be shown: the packs it can't run without
	/// and those it may use once they are there. Prefix begins the name of a timed event's pack.
	/// </summary>
	public interface IDownloadableContent
	{
		const string Prefix = "TLE_";

		IEnumerable<string> MandatoryDlcs { get; }

		IEnumerable<string> AdditionalDlcs { get; }
	}
}
