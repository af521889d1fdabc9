using System;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace Ixtarex.Templates
{
	public class TemplateManager
	{
		public static Func<Func<TObject>, Task<TObject>> RunHandler;
		/// <summary>
		/// Stores tasks rather than results, so a load still in progress can be cached and awaited.
		/// </summary>
		ConcurrentDictionary<string, Task<TObject>> templates;
		static bool supportsHotReloading;
		static bool tagKnownReferences;
		static TemplateManager defaultInstance;
		
		public static TemplateManager Default
		{
			get
			{
				return TemplateManager.defaultInstance;
			}
		}
	}
}
