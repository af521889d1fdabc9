/*
 * Chooses and opens template readers by file extension. RegisterReader maps an extension to a
 * reader type and RegisterDefaultReader sets the fallback type. Open creates the chosen type,
 * passing the opened stream, the path and the layers to exclude. FileOpenRead and FileExists let
 * the host replace file system access.
 */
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
		
		/// <summary>
		/// Keys are extensions as Path.GetExtension returns them, with the dot, such as ".json".
		/// Matching is case-sensitive, so ".JSON" falls back to the default reader.
		/// </summary>
		static Dictionary<string, Type> readers = new Dictionary<string, Type>();

		/// <summary>
		/// A reader for the file: of the type registered for its extension, else of the default
		/// reader type.
		/// </summary>
		public static TemplateReader Open(string path, List<string> excludeLayers = null)
		{
			Type type;
			if (!readers.TryGetValue(Path.GetExtension(path), out type))
				type = defaultReader;
			if (type == null)
				throw new TemplateException("No template reader is registered for " + path);
			var stream = (FileOpenRead ?? File.OpenRead)(path);
			// The reader type needs a public constructor taking (Stream, string, List<string>);
			// the stream is already open when it is called.
			return (TemplateReader)Activator.CreateInstance(type, stream, path, excludeLayers);
		}
		
		public abstract TObject ReadDefaultTemplate();
		
		public abstract IEnumerable<string> GetLayerNames();
		
		public static void RegisterDefaultReader(Type type)
		{
			TemplateReader.defaultReader = type;
		}
		
		public static void RegisterReader(Type type, string extension)
		{
			TemplateReader.readers[extension] = type;
		}
		
		public virtual void Dispose()
		{
		}
	}
}
