/*
 * A destructible item that shows one child mesh per health value; its maximum health is the number
 * of meshes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Ixtarex.Engine;
using Game.Scripts.Events;
using Ixtarex.Util;

namespace Game.Scripts.Destructible
{
	[ComponentAttribute("Scripts/Destructible/Mesh Changing Destructible Item", false)]
	internal class MeshChangingDestructibleItem : DestructibleItem
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<GameObject> meshes;

		public override int MaximumHealth => meshes.Count;

		[AllowNull(false)]
		public List<GameObject> Meshes { set { meshes = value; } }

        protected override void OnCreate()
		{
			base.OnCreate();
		}

		public override void OnStart()
		{
			base.OnStart();
		}

		protected override void RefreshItem()
		{
			GameObject.Children.ForEach(delegate(GameObject m)
			{
				if (m.GetComponentInChildren<SpecialBehaviour>(false) == null)
				{
					// Activates only the child named "mesh_" plus current health, such as "mesh_2"
					// at health 2; children holding a SpecialBehaviour keep their state.
					m.SetActive(m.Name == "mesh_" + currentHealth);
				}
			});
		}
    }
}
