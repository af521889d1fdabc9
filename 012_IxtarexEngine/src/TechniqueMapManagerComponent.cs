/*
 * Lets the user pick one entry of the graphics system's global technique map and exposes it as
 * Module. CurrentChoices lists the map's keys with each module's FileName for the Choice editor.
 * Setting Current stores the module registered under the chosen key.
 */
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Logs;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[Component("Global Components/Technique Map Manager", true)]
	public partial class TechniqueMapManagerComponent : Component
	{
		private static GraphicsSystem graphicSystem { get { return GraphicsSystem.Instance; } }

		[Choice("CurrentChoices")]
		public string Current
		{
			set
			{
				// The `as` cast leaves Module null if the stored entry is not a
				// TechniqueMapModule.
				Module = graphicSystem.GlobalTechniqueMap[value] as TechniqueMapModule;
			}
		}
		 
		public Dictionary<string, string> CurrentChoices
		{
			get
			{
				// Rebuilt on every read. Entries registered by TechniqueMapComponent use the
				// module's FileName as key, so their key and value match.
				return graphicSystem.GlobalTechniqueMap
					.ToDictionary(k => k.Key, k => k.Value.FileName);
			}
		}

		/// <summary>
		/// Only changed through the Current setter.
		/// </summary>
		public TechniqueMapModule Module { get; private set; }

		#region Private fields

		#endregion Private fields

		#region Public methods

		public TechniqueMapManagerComponent()
		{

		}

		#endregion Public methods

		#region Private methods

		#endregion Private methods

		#region Config

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>
		();

		#endregion Config
	}
}
#pragma warning restore
