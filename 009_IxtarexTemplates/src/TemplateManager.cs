using System;
using System.IO;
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
		static TemplateManager defaultInstance = new TemplateManager();

		/// <summary>
		/// What the templates are loaded for; the library use case registers this part's own
		/// types for templates to name.
		/// </summary>
		public enum AssetUseCase
		{
			LibTemplate,
			XtGame,
			XtEditor,
			XtMaster,
		}

		internal static AssetUseCase useCase = AssetUseCase.LibTemplate;

		public TemplateManager()
		{
			this.templates = new ConcurrentDictionary<string, Task<TObject>>();
		}
		
		public static TemplateManager Default
		{
			get
			{
				return TemplateManager.defaultInstance;
			}
		}

		/// <summary>
		/// The template of the file, loaded once: later calls get the same task. A missing file
		/// gives a template marked FileNotFound, a file that can't be read one marked Faulted.
		/// </summary>
		public Task<TObject> Load(string path)
		{
			return templates.GetOrAdd(path, key => RunHandler != null ? RunHandler(() => Read(key)) : Task.Run(() => Read(key)));
		}

		/// <summary>
		/// Forgets a loaded template, so the next load reads its file again.
		/// </summary>
		public void Unload(string path)
		{
			Task<TObject> task;
			templates.TryRemove(path, out task);
		}

		static TObject Read(string path)
		{
			if (!(TemplateReader.FileExists ?? File.Exists)(path))
			{
				var missing = new TObject() { SourceName = path };
				missing.SetError(TObject.Error.FileNotFound);
				TemplateActivator.DefaultContext.ErrorHandler?.OnTemplateException(missing, path, new FileNotFoundException(path));
				return missing;
			}
			try
			{
				using (var reader = TemplateReader.Open(path))
					return reader.ReadDefaultTemplate();
			}
			catch (Exception e)
			{
				var faulted = new TObject() { SourceName = path };
				faulted.SetError(TObject.Error.Faulted);
				TemplateActivator.DefaultContext.ErrorHandler?.OnTemplateException(faulted, path, e);
				return faulted;
			}
		}

		/// <summary>
		/// An object made from the template of the file: of the type it names, with the template
		/// applied. A template that could not be read gives a TemplateException. The object
		/// is made on the loading side, so a caller that waits for it holds no thread it needs.
		/// </summary>
		public static async Task<T> GetAsync<T>(string path, bool cache = true)
		{
			if (!cache)
				Default.Unload(path);
			var template = await Default.Load(path).ConfigureAwait(false);
			if (template.LoadError != TObject.Error.None)
				throw new TemplateException("Missing template " + template.SourceName);
			var instance = template.ConvertToNodeType(new TemplateContext(), typeof(T));
			if (instance is ITemplatable)
				((ITemplatable)instance).ParentTemplate = template;
			return (T)instance;
		}
	}
}
