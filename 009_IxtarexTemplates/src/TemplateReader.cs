using System;
using System.IO;
using System.Collections.Generic;

namespace Ixtarex.Templates
{
	public abstract class TemplateReader : IDisposable
	{
		public static Func<string, Stream> FileOpenRead;
		
		public static Func<string, bool> FileExists;
		
		static Type defaultReader;
		
		static Dictionary<string, Type> readers;
		
		public abstract TObject ReadDefaultTemplate();
		
		public abstract IEnumerable<string> GetLayerNames();
		
		public static void RegisterDefaultReader(Type type)
		{
			// Only one default reader is kept; a later call replaces it.
			TemplateReader.defaultReader = type;
		}
		
		public static void RegisterReader(Type type, string extension)
		{
			// Re-registering an extension overwrites the earlier reader type instead of throwing.
			TemplateReader.readers[extension] = type;
		}
		
		public virtual void Dispose()
		{
		}
	}
}
