/*
 * Loads a technique map module from an XML file and shares it through the graphics system's global
 * technique map, keyed by file name. Setting FileName builds a new module and activates it at
 * once. OnActivate activates the module again, then registers it or adds a reference to the module
 * already stored under that name. OnDeactivate only deactivates the module.
 */
using Ixtarex.Util;
using System.Collections.Generic;
using System.IO;
using Ixtarex.Logs;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[Component("Graphics/Technique Map", false)]
	public partial class TechniqueMapComponent : Component
	{
		/// <summary>
		/// Resolved from GraphicsSystem.Instance on every access.
		/// </summary>
		private static GraphicsSystem graphicSystem { get { return GraphicsSystem.Instance; } }

		public override void OnActivate()
		{
			if (module != null)
			{
				module.OnActivate();
			}

			// Registration needs a non-empty module FileName that names an existing file.
			if (module != null && (!string.IsNullOrEmpty(module.FileName) && File.Exists(module.FileName)))
			{
				// The first component to register a file name stores its own module. Later
				// components with the same name AddRef that entry and do not replace it, so the
				// shared module may belong to another component.
				if (!graphicSystem.GlobalTechniqueMap.ContainsKey(module.FileName))
				{
					graphicSystem.GlobalTechniqueMap[module.FileName] = module;
				}
				else
				{
					graphicSystem.GlobalTechniqueMap[module.FileName].AddRef();
				}
			}
		}
		public override void OnDeactivate()
		{
			if (module != null)
			{
				module.OnDeactivate();
			}
		}

		#region Private fields

		TechniqueMapModule module;

		string fileName;
		#endregion Private fields

		#region Public methods

		[FileName("Glitch Technique Map", "*.xml")]
		public string FileName
		{
			set
			{
				fileName = value;
				// Every assignment replaces the module, even when the name is unchanged.
				UpdateModule(value);
			}
		}

		#endregion Public methods

		#region Properties

		public TechniqueMapModule Module
		{
			get
			{
				return module;
			}
			private set
			{
				module = value;
			}
		}

		#endregion Properties

		#region Private methods
		private void UpdateModule(string newFileName)
		{
			Module = new TechniqueMapModule(newFileName);
			// A module built here is activated now, and again when the component activates.
			module.OnActivate();
		}
		#endregion Private methods

		#region Config

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>
		{
		};

		#endregion Config
	}
}
#pragma warning restore
