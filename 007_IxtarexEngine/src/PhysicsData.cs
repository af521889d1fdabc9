using System.Collections.Generic;

namespace PhysicsBox2D.Script
{
	/// <summary>
	/// The physics materials known by name, which the colliders look up when their Material is set
	/// or they become active. The material library adds its table's entries here.
	/// </summary>
	public class PhysicsData
	{
		public static readonly PhysicsData instance = new PhysicsData();

		private readonly Dictionary<string, PhysicsMaterial> materials = new Dictionary<string, PhysicsMaterial>();

		public void AddPhysicsMaterial(string name, PhysicsMaterial material)
		{
			lock (materials)
			{
				materials[name] = material;
			}
		}

		public IEnumerable<string> GetPhysicsMaterialNames()
		{
			lock (materials)
			{
				return new List<string>(materials.Keys);
			}
		}

		/// <summary>
		/// Null for a name that no material has.
		/// </summary>
		public PhysicsMaterial? GetPhysicsMaterial(string name)
		{
			lock (materials)
			{
				PhysicsMaterial material;
				if (materials.TryGetValue(name, out material))
				{
					return material;
				}
				return null;
			}
		}
	}
}
