/*
 * Init places the object at a target world position and spawns one child effect there. The child
 * is loaded from the template set through ProjectileVfxTemplate.
 */
using System.Diagnostics;

using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Ixtarex.Aspects;

namespace Game.Scripts.Powerups.VFX
{
	internal class DoubleDiscoBallVFX : Component, IFastAccess
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string projectileVFXTemplateName;

		private bool inited;

		public string ProjectileVfxTemplate
		{
			set
			{
				projectileVFXTemplateName = value;
			}
		}

		public void Init(Vector3 targetWorldPosition, Time collectionTime)
		{
			GameObject.OnUpdate += OnUpdate;
			GameObject.Transform.SetPosition(targetWorldPosition, true);

			SpawnTargetGlow();
		}

		public override void OnUpdate()
		{
		}

		/// <summary>
		/// The child takes this object as its parent and is activated. It is then moved to this
		/// object's position, which Init has just set to the target.
		/// </summary>
		private void SpawnTargetGlow()
		{
			var projectileVFXrData = new JObject();
			projectileVFXrData["tname"] = projectileVFXTemplateName;

			var projectileVFX = new GameObject();
			projectileVFX.Load(projectileVFXrData, GameObject);
			projectileVFX.Activate();
			projectileVFX.Transform.SetPosition(GameObject.Transform.Position, true);
		}
	}
}
