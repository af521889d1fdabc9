using System;
using System.Collections.Generic;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A template built in code that stands for an asset file of its own: the type of the objects
	/// it makes is set directly, its path is the asset's, and it makes its object on request.
	/// </summary>
	public class TObjectAsset : TObject
	{
		/// <summary>
		/// The type of the objects the template makes, kept in its type entry.
		/// </summary>
		public new Type Type
		{
			get { return this.type ?? base.Type; }
			set
			{
				this.type = value;
				this.SetNode(TypeName, new TValue(value.FullName));
			}
		}

		private Type type;

		/// <summary>
		/// The asset's path, which Initialize makes the template's source.
		/// </summary>
		public new string Path { get; set; }

		/// <summary>
		/// The asset's parameter entries, by index.
		/// </summary>
		public Dictionary<int, object> Params { get; } = new Dictionary<int, object>();

		public void Initialize()
		{
			this.SourceName = this.Path;
		}

		public void AddChild(TObject child)
		{
			this.Add(child);
		}

		/// <summary>
		/// The object of the template, built by the template system.
		/// </summary>
		public object CreateInstance()
		{
			return this.ConvertToNodeType(new TemplateContext(), this.Type);
		}
	}
}
