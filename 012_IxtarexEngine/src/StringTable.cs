/*
 * Holds one table's string ids and their texts, which GetString looks up.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class StringTable
	{
		private string projectId;

		private Dictionary<string, string> numberedStringMap;

		public string TableId
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public Dictionary<string, string> StringMap
		{
			get { return numberedStringMap; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// A null map becomes an empty one, so GetString can always look up. The given
				// dictionary is kept, not copied, so later changes to it show through.
				numberedStringMap = value ?? new Dictionary<string, string>();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StringTable()
			: base()
		{
			numberedStringMap = new Dictionary<string, string>();
		}

		/// <summary>
		/// The text of stringId in this table, or null when the table holds no such id.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetString(string stringId)
		{
			string text;
			// A null id returns null before the lookup, since the dictionary would throw on a null
			// key.
			return stringId != null && numberedStringMap.TryGetValue(stringId, out text) ? text : null;
		}
	}
}
