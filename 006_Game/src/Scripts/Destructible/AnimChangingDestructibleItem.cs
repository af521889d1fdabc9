/*
 * Drives a destructible tile item through named animation clips as its health changes, and tears
 * the item down when its health runs out. Starting the item snaps it to its grid cell and
 * refreshes it at once and after each level transition. Each refresh picks a clip from health,
 * maximum health and the healing flag: the destroy clip, an idle or last changing clip at full
 * health, or a healing or changing clip by the health lost. Reaching zero health runs DestroyItem,
 * which may wait for the destroy clip and hit VFX before ReleaseContent fires child sequences,
 * releases components and cleans up the object.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Scripts.TapLogic;
using System.Collections.Generic;
using System.Diagnostics;
using Game.Components;

namespace Game.Scripts.Destructible
{
	public partial class AnimChangingDestructibleItem : DestructibleItem
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<string> idleAnims;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<string> changingAnims;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<string> healingAnims;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string destroyAnim;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int absoluteMaxHealth;

		public System.Action OnHealthReachedZero;

		protected bool IsHealing;

		private Game.Components.InputBlockScope inputblock;

		private bool levelStarted;

		public List<string> IdleAnims { set { this.idleAnims = value; } }

		public List<string> ChangingAnims { set { this.changingAnims = value; } }

		public List<string> HealingAnims { set { this.healingAnims = value; } }

		public string DestroyAnim { set { this.destroyAnim = value; } }

		public int AbsoluteMaxHealth { set { this.absoluteMaxHealth = value; } }

		private AnimationActivator AnimationActivator => GameObject.GetComponentInParent<AnimationActivator>();

		private Game.Components.InputHandler InputHandler => GameObject.GetComponentInParent<Game.Components.InputHandler>();

		private Game.Scripts.Events.EventManager EventManager => GameObject.GetComponentInParent<Game.Scripts.Events.EventManager>();

		private Level Level => GameObject.GetComponentInParent<Level>();

		private Tile Tile => GameObject.GetComponentInParent<Tile>();

		private CustomTileFlyerCreator FlyerCreator => GameObject.GetComponentInParent<CustomTileFlyerCreator>();

		/// <summary>
		/// Counts the items in this object's grid cell, capped by absoluteMaxHealth unless that is
		/// 0: with 3 items, a cap of 0 gives 3, a cap of 2 gives 2, and a cap of 5 gives 3.
		/// </summary>
		public override int MaximumHealth => this.absoluteMaxHealth == 0 ? AllTiles.GetGridCell(base.GameObject.WorldPosition).GetItems().Count : (this.absoluteMaxHealth < AllTiles.GetGridCell(base.GameObject.WorldPosition).GetItems().Count ? this.absoluteMaxHealth : AllTiles.GetGridCell(base.GameObject.WorldPosition).GetItems().Count);

		private bool CanRefreshItem => base.GameObject.Active && this.Level.IsLoaded;

		public override void OnStart()
		{
			base.OnStart();
			this.OnHealthReachedZero += this.DestroyItem;
			// Both x and z come from the same grid-cell offset of the tile's position, while y
			// stays as it was.
			base.GameObject.WorldPosition = new Vector3(Find.First<Level>().GetGridCellOffset(this.Tile.GridCellPosition), base.GameObject.WorldPosition.y, Find.First<Level>().GetGridCellOffset(this.Tile.GridCellPosition));
			// Runs the transition handler once now, because the first transition may already have
			// passed before the subscription below.
			this.OnLevelTransitionFinished();
			this.EventManager.OnLevelTransitionFinished += this.OnLevelTransitionFinished;
		}

		public override void OnStop()
		{
			this.ReleaseContent();
			this.EventManager.OnLevelTransitionFinished -= this.OnLevelTransitionFinished;
			this.OnHealthReachedZero -= this.DestroyItem;
		}

		private void OnLevelTransitionFinished()
		{
			if (this.AnimationActivator != null)
			{
				this.AnimationActivator.FinishedStartingAllObjects += this.RefreshItem;
			}
			this.levelStarted = true;
			this.RefreshItem();
		}

		protected override void RefreshItem()
		{
			// Skipped while the object is inactive or the level is not loaded.
			if (!this.CanRefreshItem)
			{
				return;
			}
			// A dead item with a positive maximum is refreshed only while it is healing.
			if (this.currentHealth <= 0 && this.MaximumHealth > 0 && !this.IsHealing)
			{
				return;
			}
			// Turning DestroyDestructibleItem off and on again restarts it, unless the object also
			// carries a CreatureObstacleDestroyableItem.
			if (base.GameObject.GetComponent<CreatureObstacleDestroyableItem>(false) == null)
			{
				base.GameObject.GetComponent<DestroyDestructibleItem>(false)?.SetActive(false);
				base.GameObject.GetComponent<DestroyDestructibleItem>(false)?.SetActive(true);
			}
			// Under a CreatureObstacle, an item that is not a CreatureObstacleDestroyableItem only
			// ever shows an idle clip.
			if (base.GameObject.GetComponentInParent<CreatureObstacle>() != null && base.GameObject.GetComponent<CreatureObstacleDestroyableItem>(false) == null)
			{
				this.PlayIdleAnim();
				return;
			}
			if (this.MaximumHealth > 0 && this.currentHealth == 0)
			{
				this.IsHealing = false;
			}
			string text = null;
			// At zero health the destroy clip is chosen.
			if (this.currentHealth == 0)
			{
				text = this.destroyAnim;
			}
			else if (this.MaximumHealth == this.currentHealth)
			{
				this.IsHealing = false;
				// At full health with no changing clips the item idles; otherwise it becomes
				// untouchable and plays the last changing clip.
				if (this.changingAnims == null || 0 >= this.changingAnims.Count)
				{
					this.PlayIdleAnim();
				}
				else
				{
					this.MakeItemUntouchable();
					this.PlayChangingAnim(this.changingAnims[this.changingAnims.Count - 1]);
				}
			}
			else if (this.IsHealing || !(this.originalHealth > this.MaximumHealth))
			{
				this.IsHealing = true;
				// Lists of 0 or 1 clips pick nothing, so no clip plays.
				if (this.healingAnims != null && this.healingAnims.Count != 0 && this.healingAnims.Count != 1)
				{
					// Indexes from the end by the health still missing: 4 healing clips, maximum 3
					// and health 1 give index 4 - 2 = 2.
					text = this.healingAnims[this.healingAnims.Count - (this.MaximumHealth - this.currentHealth)];
				}
			}
			else if (this.changingAnims != null && this.changingAnims.Count != 0 && this.changingAnims.Count != 1)
			{
				// Indexes from the end by the health lost since creation: 3 clips, original 3 and
				// health 2 give index 3 - 1 = 2.
				text = this.changingAnims[this.changingAnims.Count - (this.originalHealth - this.currentHealth)];
			}
			if (text == null)
			{
				return;
			}
			this.PlayChangingAnim(text);
		}

		/// <summary>
		/// Runs once a changing clip has finished; a living item goes back to idle before the
		/// tile's touchability is checked again.
		/// </summary>
		private void OnChangingAnimClipEnd()
		{
			if (this.currentHealth > 0)
			{
				this.PlayIdleAnim();
			}
			this.Tile.CheckForTouchable();
			// An impassable tile is destroyed as a Practical cluster only if the level lets it
			// instance a cluster again and a hit VFX is showing, then its touchability is
			// rechecked.
			if (this.Tile.CurrentAvailabilty == Tile.Availability.Impassable && this.Level.CanInstanceClusterAgain(this.Tile) && base.CurrentHitVfx != null)
			{
				this.Tile.DestroyTile(ClusterProviderType.Practical);
				this.Tile.CheckForTouchable();
			}
		}

		private void PlayChangingAnim(string changingAnim)
		{
			if (changingAnim == null)
			{
				return;
			}
			// With a flyer creator in a parent the clip is shown as hit VFX; otherwise it plays
			// once and OnChangingAnimClipEnd follows when the object is active and its
			// "meshChanging" animation has stopped.
			if (this.FlyerCreator != null)
			{
				base.ShowHitVfx(changingAnim);
			}
			else
			{
				this.PlayClip(changingAnim, playLoop: false);
				base.GameObject.AccessibleCoroutine(new WaitUntil(() => base.GameObject.Active && base.GameObject.Animation.Animations["meshChanging"].IsPlaying == false), (System.Action)OnChangingAnimClipEnd, false);
			}
		}

		/// <summary>
		/// Plays the clip on the item's animator from its start, looping unless told otherwise.
		/// </summary>
		private void PlayClip(string clipName, bool playLoop = true)
		{
			var animator = GameObject.GetComponent<EmbeddedAnimatorComponent>();
			animator.Loop = playLoop;
			animator.Play(clipName);
		}

		/// <summary>
		/// An item whose original health is 0 is indestructible: hits never lower its health.
		/// </summary>
		private bool CheckIndestructible()
		{
			return originalHealth <= 0;
		}

		private void PlayIdleAnim()
		{
			if (this.idleAnims == null || this.idleAnims.Count == 0)
			{
				return;
			}
			if (this.idleAnims.Count == 1)
			{
				this.PlayClip(this.idleAnims[0]);
			}
			else
			{
				// With several idle clips, one is picked at random through Random.Range.
				this.PlayClip(this.idleAnims[Random.Range(0, this.idleAnims.Count - 1)]);
			}
		}

		/// <summary>
		/// Handler for OnHealthReachedZero; it goes on only at zero or below, or while health still
		/// equals its original value.
		/// </summary>
		private void DestroyItem()
		{
			if (base.currentHealth > 0 && base.currentHealth != this.originalHealth)
			{
				return;
			}
			if (FlyerCreator != null)
				FlyerCreator.EvaluateAndCreateFlyerIfRequired();
			Find.First<Level>().CanInstanceClusterAgain(this.Tile);
			// Without healing clips the item is only made untouchable and is not released.
			if (this.healingAnims != null)
			{
				// A destructible, dead item with a destroy clip plays that clip and defers the
				// release; any other case releases at once.
				if (!this.CheckIndestructible() && (this.destroyAnim != null && base.currentHealth <= 0))
				{
					this.PlayClip(this.destroyAnim);
					// An inactive object stops here, so neither the destroy clip's handler nor the
					// release is scheduled.
					if (!base.GameObject.Active)
					{
						return;
					}
					base.GameObject.AccessibleCoroutine(new WaitUntil(() => base.GameObject.Active && base.GameObject.Animation.Animations["meshChanging"].IsPlaying == false), (System.Action)delegate
					{
						// The ClusterJustPopped flag is consumed here, so only the first finished
						// destroy clip refreshes the creature obstacles' avoidance areas.
						if (EventManager.ClusterJustPopped)
						{
							EventManager.ClusterJustPopped = false;
							if (this.Tile != null && this.Tile.Validate() != null && this.Tile.Validate().Validate() != null)
							{
								this.Tile.Validate().Validate().CreatureObstacles.ForEach(delegate (CreatureObstacle co)
								{
									if (co != null)
									{
										co.RefreshCreatureAvoidanceArea();
									}
								});
							}
						}
					});
					// Release waits until no hit VFX is showing.
					base.GameObject.AccessibleCoroutine(new WaitUntil(() => base.CurrentHitVfx == null), (System.Action)ReleaseContent, false);
				}
				else
				{
					ReleaseContent();
				}
			}
			else
			{
				MakeItemUntouchable();
			}
		}

		private void ReleaseContent()
		{
			// Every ExecuteSequenceComponent under the object fires, disabled ones included.
			foreach (Ixtarex.Engine.Component item in base.GameObject.GetComponentsInChildren<Ixtarex.Engine.Component>(includeDisabled: true))
			{
				if (item is ExecuteSequenceComponent)
				{
					(item as ExecuteSequenceComponent).Fire(GameObject);
				}
			}
			ComponentList<Ixtarex.Engine.Component> activeComponentsInChildren = base.GameObject.GetActiveComponentsInChildren<Ixtarex.Engine.Component>();
			// Walks the active child components from the end and releases each one
			// CanReleaseComponent accepts.
			for (int i = activeComponentsInChildren.Count - 1; i >= 0; i--)
			{
				Ixtarex.Engine.Component component = activeComponentsInChildren[i];
				if (CanReleaseComponent(component))
				{
					Ixtarex.Engine.Component.Release(component);
				}
			}
			if (this.healingAnims != null)
			{
				// When the level lets the tile instance a cluster again, the tile background's
				// second mesh is spawned as a "Destruction VFX" object beside this one; this
				// object is cleaned up only once that VFX's "meshChanging" animation stops.
				if (Find.First<Level>().CanInstanceClusterAgain(this.Tile))
				{
					MeshChangingDestructibleItem destructionVfx = Instantiate(Instantiate(this.Tile.Background.Meshes[1]), GameObject.Parent, "Destruction VFX", false).GetComponent<MeshChangingDestructibleItem>();
					// A zero-second wait moves the background instantiation for on-cycle items to
					// a later step.
					destructionVfx.AccessibleCoroutine(new WaitForSeconds(0f), (System.Action)delegate
					{
						Find.First<Level>().InstantiateBackgroundForOnCycleItems(Tile);
					}, false);
					destructionVfx.AccessibleCoroutine(new WaitUntil(() => destructionVfx.GameObject.Active && destructionVfx.GameObject.Animation.Animations["meshChanging"].IsPlaying == false), (System.Action)delegate
					{
						GameObject.CleanUp();
						Ixtarex.Engine.Component.Release(destructionVfx);
					}, false);
				}
				else
				{
					GameObject.CleanUp();
				}
			}
			else
			{
				GameObject.CleanUp();
			}
		}

		private void MakeItemUntouchable()
		{
			// Adds the Untouchable marker only once, even if called repeatedly.
			if (base.GameObject.GetComponent<Tile.Untouchable>() == null)
			{
				GameObject.AddComponent<Tile.Untouchable>(false);
			}
		}
	}
}
