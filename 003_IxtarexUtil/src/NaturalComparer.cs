using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixtarex.Util
{
    /// <summary>
    /// Implements both the generic and non-generic IComparer, so it fits either kind of sort call.
    /// </summary>
    public class NaturalComparer : IComparer<string>, System.Collections.IComparer
    {
        /// <summary>
        /// Each string compared, split into runs of digits and runs of other characters.
        /// </summary>
        private Dictionary<string, string[]> table;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NaturalComparer()
		{
			table = new Dictionary<string, string[]>();
		}

		/// <summary>
		/// Runs of digits compare by their number, so "file2" comes before "file10"; other runs
		/// compare ordinally. A null string comes first.
		/// </summary>
		public int Compare(string x, string y)
		{
			if (x == y)
				return 0;
			if (x == null)
				return -1;
			if (y == null)
				return 1;

			var xParts = Split(x);
			var yParts = Split(y);
			for (var i = 0; i < xParts.Length && i < yParts.Length; i++)
			{
				var result = char.IsDigit(xParts[i][0]) && char.IsDigit(yParts[i][0])
					? CompareNumbers(xParts[i], yParts[i])
					: string.CompareOrdinal(xParts[i], yParts[i]);
				if (result != 0)
					return result;
			}
			if (xParts.Length != yParts.Length)
				return xParts.Length.CompareTo(yParts.Length);
			return string.CompareOrdinal(x, y);
		}

		public int Compare(object x, object y)
		{
			return Compare(x as string, y as string);
		}

		private string[] Split(string s)
		{
			string[] parts;
			if (!table.TryGetValue(s, out parts))
			{
				var matches = Regex.Matches(s, "[0-9]+|[^0-9]+");
				parts = new string[matches.Count];
				for (var i = 0; i < parts.Length; i++)
					parts[i] = matches[i].Value;
				table.Add(s, parts);
			}
			return parts;
		}

		/// <summary>
		/// Compares digit runs of any length: leading zeros aside, the longer run is the larger
		/// number.
		/// </summary>
		private static int CompareNumbers(string x, string y)
		{
			var xDigits = x.TrimStart('0');
			var yDigits = y.TrimStart('0');
			if (xDigits.Length != yDigits.Length)
				return xDigits.Length.CompareTo(yDigits.Length);
			return string.CompareOrdinal(xDigits, yDigits);
		}
	}
}
