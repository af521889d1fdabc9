using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using global::Ixtarex.Templates;
using global::Ixtarex.Util;
using glitch.collada;
using glitch.ps3;

namespace Ixtarex.Engine
{
	public class ColladaTemplateReader : global::Ixtarex.Templates.TemplateReader
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadTemplate()
		{
		}

		[Preserve]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColladaTemplateReader(string fileName, List<string> excludeLayers)
		{
		}

		/// <summary>
		/// The template read from the file; LoadTemplate, empty, reads none, so it stays null.
		/// </summary>
		private TObject template;

		public override TObject ReadDefaultTemplate()
		{
			return template;
		}

		public override IEnumerable<string> GetLayerNames()
		{
			return new List<string>();
		}

		/// <summary>
		/// Any use raises a compiler warning directing callers to DefaultMaterial. The property is
		/// write-only.
		/// </summary>
		[Obsolete("Use DefaultMaterial instead.")]
		public static Func<ColladaMaterial, TObject> ReadMaterial
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}
}
