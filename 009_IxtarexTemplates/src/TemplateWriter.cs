/*
 * Chooses and opens template writers by file extension. RegisterWriter maps an extension to a
 * writer type and RegisterDefaultWriter sets the fallback. Open creates the file and builds the
 * writer from the stream and the path. AbsoluteFilePath and FileOpenWrite let the host change
 * where and how files are opened.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Ixtarex.Templates
{
	public abstract class TemplateWriter : IDisposable
	{
		public static Func<string, string> AbsoluteFilePath;
		
		public static Func<string, Stream> FileOpenWrite;
		
		static Type defaultWriter;
		
		/// <summary>
		/// Keys include the dot, such as ".json", and are matched case-sensitively; a later
		/// registration for the same extension replaces the earlier one.
		/// </summary>
		static Dictionary<string, Type> writers = new Dictionary<string, Type>();

		/// <summary>
		/// A writer to the file: of the type registered for its extension, else of the default
		/// writer type.
		/// </summary>
		public static TemplateWriter Open(string path)
		{
			Type type;
			if (!writers.TryGetValue(Path.GetExtension(path), out type))
				type = defaultWriter;
			if (type == null)
				throw new TemplateException("No template writer is registered for " + path);
			// File.Create replaces an existing file. AbsoluteFilePath changes only the path that
			// is opened; the writer still receives the path as given.
			var stream = (FileOpenWrite ?? File.Create)(AbsoluteFilePath != null ? AbsoluteFilePath(path) : path);
			// The writer type needs a public constructor taking (Stream, string), as
			// JsonTemplateWriter has.
			return (TemplateWriter)Activator.CreateInstance(type, stream, path);
		}
		
		public abstract void WriteDefaultTemplate(TObject template, IEnumerable<string> declaredLayers = null);
		
		public static void RegisterDefaultWriter(Type type)
		{
			TemplateWriter.defaultWriter = type;
		}
		
		public static void RegisterWriter(Type type, string extension)
		{
			TemplateWriter.writers[extension] = type;
		}
		
		public virtual void Dispose()
		{
		}
	}
}
