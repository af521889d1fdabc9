using System;
using System.IO;
using System.Collections.Generic;

namespace Ixtarex.Templates
{
	public abstract class TemplateWriter : IDisposable
	{
		/// <summary>
		/// These hooks are static, so every writer shares them.
		/// </summary>
		public static Func<string, string> AbsoluteFilePath;
		
		public static Func<string, Stream> FileOpenWrite;
		
		static Type defaultWriter;
		
		static Dictionary<string, Type> writers;
		
		public abstract void WriteDefaultTemplate(TObject template, IEnumerable<string> declaredLayers = null);
		
		public static void RegisterDefaultWriter(Type type)
		{
			// Only one default writer is kept; a later call replaces it.
			TemplateWriter.defaultWriter = type;
		}
		
		public static void RegisterWriter(Type type, string extension)
		{
			// Re-registering an extension overwrites the earlier writer type.
			TemplateWriter.writers[extension] = type;
		}
		
		public virtual void Dispose()
		{
		}
	}
}
