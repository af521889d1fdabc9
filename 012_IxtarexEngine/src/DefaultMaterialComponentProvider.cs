/*
 * Base for components that load a material from a shader and expose its techniques and a
 * base-colour texture to the editor. Subclasses supply DefaultShader; OnCreate defaults the alpha
 * technique to the default technique and then loads the material through LoadMaterial. The
 * technique setters only store names, so they affect loading only when set before OnCreate or
 * before a later LoadMaterial call. TechniqueNames and TextureNames build the choice lists that
 * the Choice attributes name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.Graphics;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine.Graphics.Effects;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public abstract class DefaultMaterialComponentProvider: Component, IDefaultMaterialProvider, Aspects.IFastAccess
	{
		private string defaultTechnique;
		private string alphaTechniqueName;

		protected TObject[] baseMaterial = null;
		protected Dictionary<string,object> parameters = new Dictionary<string,object>();

		protected Material material = null;

		[Category("Properties")]
		public abstract string DefaultShader
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[Choice("TechniqueNames"), Category("Techniques")]
		public string DefaultTechnique
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				defaultTechnique = value;
			}
		}

		[Choice("TechniqueNames"), Category("Techniques")]
		public string AlphaTechnique
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alphaTechniqueName = value;
			}
		}

		[Choice("TextureNames"), Category("Parameters")]
		public string BaseColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The path string is both the key and the value's path, so setting the same path
				// twice replaces the earlier entry, while different paths accumulate.
				this.AddParameter<ColorMapPathParameter>( value, new ColorMapPathParameter
				{
					BaseColorPath = value
				});
			}
		}

		protected Dictionary<string, string> TechniqueNames
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Without a material the list is empty; otherwise "(none)" comes first and each
				// technique is labelled with its pass count, so a technique Opaque with 2 passes
				// maps to "(2) Opaque". ToDictionary throws if two keys are equal.
				return (material == null ? new string[0] : (new[] { "(none)" }.Concat(material.Techniques)))
										.Select(v => v == "(none)" ? 
											new KeyValuePair<string, string>(v, v) : 
											new KeyValuePair<string, string>(v, $"({material.GetTechnique(v).Passes.Count.ToString()}) {v}"))
										.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
			}
		}

		protected Dictionary<string, string> TextureNames
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Solid-colour names plus "(none)"; while the mapping is empty the list holds only
				// "(none)", and ToDictionary throws if the mapping already has that key.
				return m_solidColorNamesMapping.Concat(new[] { new KeyValuePair<string, string>("(none)", "(none)") })
										.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			// Runs before loading so an unset alpha technique follows the default one.
			if(alphaTechniqueName == null)
				alphaTechniqueName = defaultTechnique;

			LoadMaterial(DefaultShader);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
		}

		/// <summary>
		/// The solid-colour textures offered beside the texture files, by name.
		/// </summary>
		private readonly Dictionary<string, string> m_solidColorNamesMapping = new Dictionary<string, string>();

		/// <summary>
		/// Keeps a parameter of the material under its key; a key given again replaces it.
		/// </summary>
		protected void AddParameter<T>(string key, T parameter)
		{
			parameters[key] = parameter;
		}

		/// <summary>
		/// Loads the material of the shader file and draws it with the default technique.
		/// </summary>
		protected void LoadMaterial(string shader)
		{
			// The previous material is disposed first; a null or empty shader leaves material
			// null, which also empties TechniqueNames.
			material?.Dispose();
			material = string.IsNullOrEmpty(shader) ? null : new Material(shader);
			material?.LoadShader(defaultTechnique);
		}

		#region FastAccess
		//--------------------------------------------

		private static Dictionary<FastTokenKey, int> __FastAccessMap = Pooled<FastAccess.TypeCache.FastTokensMapsGeneratorClass>.Access<Dictionary<FastTokenKey, int>>(tokenGenerator =>
		{
			return new Dictionary<FastTokenKey, int>
			{
			};
		});

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Aspects.IFastAccess.SetFastValue( int token, int level, object value )
		{
		}

		//--------------------------------------------
		#endregion
	}

}
