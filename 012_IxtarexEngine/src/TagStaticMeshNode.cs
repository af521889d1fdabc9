using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	///<summary>
	/// TagComponent that allow gameobject to be instanciate later.<br/>
	/// There is no problem to have multiple tag on the same object.
	///</summary>
	[Component("Graphics/Shadow/Tag Static Mesh Node", false)]
	[KeepInHeadlessMode(false)]
	public partial class TagStaticMeshNode : TagComponent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		void UnsubscribeEventsOfGameobject(GameObject go)
		{
			go.AnyChildGameObjectAdded -= Go_AnyChildGameObjectAdded;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SubscribeEventsOfGameobject(GameObject go)
		{
			go.AnyChildGameObjectAdded += Go_AnyChildGameObjectAdded;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UnsubscribeEventsOfMeshComponent(MaterialComponent mc)
		{
			mc.Instancing.OnParameterChanged -= Instancing_OnParameterChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SubscribeEventsOfMeshComponent(MaterialComponent mc)
		{
			mc.Instancing.OnParameterChanged += Instancing_OnParameterChanged;
		}

		/// <summary>
		/// Only mesh components that pass ValidateIsStatic are watched, so a rejected mesh never
		/// triggers reactivation. Items that are not game objects are ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Go_AnyChildGameObjectAdded(object sender, GameObjectListItemArgs e)
		{
			GameObject go = e.Item as GameObject;

			if (go == null)
				return;

			foreach (MeshComponent mc in go.GetComponents<MeshComponent>(false))
			{
				if (ValidateIsStatic(mc) == true)
				{
					SubscribeEventsOfMeshComponent(mc);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Instancing_OnParameterChanged(object sender, EventArgs e)
		{
			if (IsActive == true)
				Activate();
		}

		/// <summary>
		/// Public and static, so the eligibility rule can be replaced for every tag at once.
		/// </summary>
		static public Func<MeshComponent, bool> ValidateIsStatic;
		static TagStaticMeshNode()
		{
			// A mesh qualifies only if its owner has no animation, skinning or skin component, it
			// is not transparent, and every material in its group has instancing enabled and
			// shares the main material's root material. Example: two grouped materials with
			// different root materials reject the mesh.
			ValidateIsStatic = m =>
			  {
				  // If it have component related to dynamic and is BlendMode transparency we disabled it

				  if (m.Owner.GetComponent<AnimationInfo>(false) != null ||
				  m.Owner.GetComponent<SkinningComponent>(false) != null ||
				  m.Owner.GetComponent<SkinComponent>(false) != null ||
				  m.BlendMode == BlendMode.Transparency)
					  return false;

				  // If not all material are instanciable we disable it
				  // If not all material don t have same parameter we disable it

				  if (m.Material != null && !m.Material.Instancing.Enabled)
					  return false;

				  int nbMaterial = m.MeshRendererNode.MaterialsGroup.Length;
				  for (int i = 0; i < nbMaterial; i++)
				  {
					  if (!m.MeshRendererNode.MaterialsGroup[i].Instancing.Enabled)
						  return false;

					  if (!m.Material.Instancing.RootMaterial.Equals(m.MeshRendererNode.MaterialsGroup[i].Instancing.RootMaterial))
						  return false;
				  }
				  return true;
			  };
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
		{
			// The tag's active state and the object's static flag are kept the same.
			SetIsStatic(true);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
		{
			SetIsStatic(false);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnChanged()
		{
		}
	}
}
