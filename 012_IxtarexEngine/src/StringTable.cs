using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// One named table of text, and the formatter may hold several of these for each language.
	/// </summary>
	public class StringTable
	{
		private string projectId;

		private Dictionary<string, string> numberedStringMap;

		public string TableId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Dictionary<string, string> StringMap
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StringTable()
			: base()
		{
		}
	}
}
