using System.Collections.Generic;

namespace Game.DataTables
{
	/// <summary>
	/// An adventure of the campaign map: the map it shows with its tag, its two maps whose portal
	/// scripts can be switched off, and the highest area level it opens.
	/// </summary>
	public class Adventure
	{
		public class Map
		{
			public bool PortalScriptValid { get; set; } = true;
		}

		public string Name { get; set; }

		public string Tag { get; private set; }

		public List<Map> Maps { get; } = new List<Map> { new Map(), new Map() };

		public int MaxAreaLevel { get; set; }

		public void ChangeAdventureMap(string name, string tag, bool reload)
		{
			Name = name;
			Tag = tag;
		}
	}
}
