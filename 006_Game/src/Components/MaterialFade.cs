/*
 * Pushes a fade value into the "Fade" shader property of an object's materials. OnStart picks the
 * targets once: the object's MeshRenderer if it has one, otherwise its SpriteRenderer, otherwise
 * every MaterialComponent in its children. Setting Fade before OnStart only stores the value, and
 * nothing changes until Fade is set again.
 */
#define UNITY_ENGINE
#define UNITY_5_4_OR_NEWER
#define UNITY_5_3_OR_NEWER
#define UNITY_5
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using JetBrains.Annotations;

namespace Game.Components
{
	[Component("Components/MaterialFade")]
	public class MaterialFade : Component
	{
		private const string kFadePropertyName = "Fade";

		private IEnumerable<MaterialComponent> materialComponents;

		private float fade;

		public float Fade { set { fade = value; UpdateFade(); } }
		#region Methods

		private void UpdateFade()
		{
			if(materialComponents != null && materialComponents.Any())
			{
				foreach (var materialComponent in materialComponents)
				{
					materialComponent.Material.Set(kFadePropertyName, fade);
				}
			}
		}
		#endregion
	
		#region System Methods

		public override void OnStart()
		{
			if (GameObject.GetComponent<MeshRenderer>() != null)
			{
				materialComponents = new[] {(MaterialComponent) GameObject.GetComponent<MeshRenderer>()};
				return;
			}

			if (GameObject.GetComponent<SpriteRenderer>() != null)
			{
				materialComponents = new[] {(MaterialComponent) GameObject.GetComponent<SpriteRenderer>()};
				return;
			}
			
			materialComponents = GameObject.GetComponentsInChildren<MaterialComponent>();
		}

		public override void OnStop()
		{
		}
		#endregion
	}
}
