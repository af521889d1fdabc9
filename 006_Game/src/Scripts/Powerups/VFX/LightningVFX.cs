/*
 * Init places the object at a target and loads a projectile effect, whose animator starts "effect"
 * as it loads. Each update keeps that animator running while "effect" plays. Once GameObject.Time
 * passes ShowTargetGlowAt, it spawns a hit effect a single time, and that effect destroys itself
 * when stopped. OnUpdate relies on projectileAnimator, which the load callback in Init sets.
 */
using System;
using System.Diagnostics;

using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Ixtarex.Aspects;

namespace Game.Scripts.Powerups.VFX
{
	public class LightningVFX : Component, IFastAccess
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string projectileVFXTemplateName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string hitVFXTemplate;

		private EmbeddedAnimatorComponent projectileAnimator;

		private bool projectileSpawned = false;

		private bool glowSpawnedSpawned = false;

		private bool inited;


		public string ProjectileVfxTemplate
		{
			set
			{
				projectileVFXTemplateName = value;
			}
		}

		public string HitVfxTemplate
		{
			set
			{
				hitVFXTemplate = value;
			}
		}

		public Time ShowTargetGlowAt { set; get; }


		public void Init(Vector3 targetWorldPosition, Time startTime)
		{
			GameObject.OnUpdate += OnUpdate;
			GameObject.Transform.SetPosition(targetWorldPosition, true);

			var projectileVFXrData = new JObject();
			projectileVFXrData["tname"] = projectileVFXTemplateName;

			var projectileVFX = new GameObject();
			projectileVFX.Load(projectileVFXrData, GameObject, vfx => ProjectileVfxModifier(vfx));
			projectileVFX.Activate();
			projectileVFX.Transform.SetPosition(GameObject.Transform.Position, true);
		}

		/// <summary>
		/// Called by Load with the new projectile object. It hooks the end-block handler and starts
		/// "effect" on that object's animator.
		/// </summary>
		private void ProjectileVfxModifier(GameObject obj)
		{
			projectileAnimator = obj.GetComponent<EmbeddedAnimatorComponent>();

			projectileAnimator.EventHandlers += ProjectileAnimator_EventHandlers;
			projectileAnimator.Play("effect");
			projectileSpawned = true;
		}

		/// <summary>
		/// On reaching "end_block", the animator is sent back to the same block, so it keeps
		/// repeating that block rather than moving on.
		/// </summary>
		private void ProjectileAnimator_EventHandlers(object sender, AnimatorEventArgs e)
		{
			if (!string.Equals(e.BlockLabel, "end_block")) return;

			e.NextBlock = e.CurrentBlock;
		}

		private void SpawnTargetGlow()
		{
			var hitVfxObjData = new JObject();
			hitVfxObjData["tname"] = hitVFXTemplate;

			var hitVfxObj = new GameObject();
			hitVfxObj.Load(hitVfxObjData, GameObject);
			hitVfxObj.OnStop += (vfx) => vfx.Destroy();
			hitVfxObj.Activate();
			hitVfxObj.Transform.SetPosition(GameObject.Transform.Position, true);
			hitVfxObj.GetComponent<EmbeddedAnimatorComponent>().Play("effect");

			glowSpawnedSpawned = true;
		}

		public override void OnUpdate()
		{
			if (projectileAnimator.IsPlayingClip("effect"))
				projectileAnimator.Pause(false);

			// The time test is strict, and the flag limits the hit effect to one spawn per object.
			if (!glowSpawnedSpawned && ShowTargetGlowAt < GameObject.Time)
			{
				SpawnTargetGlow();
			}
		}
	}
}
