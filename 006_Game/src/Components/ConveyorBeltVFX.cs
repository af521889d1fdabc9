/*
 * Plays one visual effect per level stage, in stage order, starting shortly after the component
 * starts or after a stage transition. Each step reads the stage at the current index and skips
 * stages flagged as conveyor belts. For every follower in the ghost skin group, it attaches a
 * numbered effect object and plays that object's animation. The step then waits the configured
 * delay and runs again, until the index reaches the stage count captured at start.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Subjects;
using Game.Collections;
using Game.Scripts;
using Stage = Game.Scripts.Stages.Stage;
using Coroutine = Game.Scripts.Coroutine;

namespace Game.Components
{
	[Component("Components/ConveyorBeltVFX", false)]
	internal partial class ConveyorBeltVFX : Component, IFastAccess
	{
		/// <summary>
		/// Index of the next stage to handle. It is reset to zero in OnStart and only increases, so
		/// the chain visits each stage once per start.
		/// </summary>
		private int currentPriority;
		private int maxPriority;
		/// <summary>
		/// Effects whose animation has started but not yet raised END; the count never drops below
		/// zero.
		/// </summary>
		private int currentlyPlaying;

		public float EffectWaitSeconds
		{
			get;
			set;
		}

		public float MovementSpeed
		{
			get;
			set;
		}

		public float RotationSpeed
		{
			get;
			set;
		}

		public bool RotationEnabled
		{
			get;
			set;
		}

		public string VfxTemplateName
		{
			get;
			set;
		}

		public override void OnStart()
		{
			if(!(this.Level == null))
			{
				this.StopListeners();
				this.StartListeners();
				this.CollectConveyorBeltLinesOnStage();
				this.maxPriority = this.Level.Stages.Count;
				this.currentPriority = 0;
				this.currentlyPlaying = 0;
				if(!(this.Level == null))
				{
					Stage currentStage = null;
					if(!(this.Level.CurrentStage == null))
					{
						currentStage = this.Level.CurrentStage;
						Action action = delegate
						{
							this.SendNextEffect();
						};
						TimeSpan delay = TimeSpan.FromSeconds(0.05d);
						Level level = this.Level;
						if(Coroutine.DefaultTimeKeeper != null && level != null)
						{
							Coroutine.DefaultTimeKeeper.Do(action, delay, level.TimeKeeper);
						}
					}
					if(!(currentStage != null))
					{
						this.TransitionBegin += OnStageTransitionFinished;
					}
					else
					{
						StageChangeCompleted += OnStageTransitionFinished;
					}
				}
			}
		}

		private void CollectConveyorBeltLinesOnStage()
		{
		}

		public override void OnStop()
		{
			this.StopListeners();
			this.currentlyPlaying = 0;
		}

		private void OnStageTransitionFinished(Stage obj)
		{
			Action action = delegate
			{
				this.SendNextEffect();
			};
			TimeSpan delay = TimeSpan.FromSeconds(0.05d);
			Level level = this.Level;
			if(Coroutine.DefaultTimeKeeper != null && level != null)
			{
				Coroutine.DefaultTimeKeeper.Do(action, delay, level.TimeKeeper);
			}
		}

		/// <summary>
		/// The caller returns at once, and the next step runs after EffectWaitSeconds.
		/// </summary>
		private async void DelayedNextEffect()
		{
			await global::Game.Scripts.Coroutine.WaitSeconds(this.EffectWaitSeconds, this);
			this.SendNextEffect();
		}

		private void SendNextEffect()
		{
			if(!(this.Level == null) && this.currentPriority < this.maxPriority)
			{
				Stage stage = this.Level.Stages[this.currentPriority];
				this.currentPriority++;
				// A flagged stage is skipped at once, without the wait, by recursing to the next
				// index.
				if(stage.Properties.ContainsKey("ConveyorBelt") && (bool)stage.Properties["ConveyorBelt"])
				{
					this.SendNextEffect();
					return;
				}
				ComponentGroup componentGroup = this.GhostSkin.GetComponentGroup("GameObjectFollower");
				if(componentGroup != null)
				{
					foreach(IComponent item in componentGroup)
					{
						GameObjectFollower obj = (GameObjectFollower)item;
						// The index was already incremented, so the effect for stage 0 uses the
						// suffix 1; for example, template Belt gives Belt1.
						GameObject vfx = this.VfxTemplateName != null ? this.GameObject.Find(string.Format("{0}{1}", this.VfxTemplateName, this.currentPriority)) : null;
						EmbeddedAnimatorComponent animator = vfx == null ? null : vfx.GetComponent<EmbeddedAnimatorComponent>();
						if(!(animator == null) && !(vfx == null))
						{
							Coroutine coroutine = null;
							// The variable coroutine stays null until Do returns, so an END raised
							// before then skips the abort.
							animator.EventHandlers += delegate(object sender, AnimatorEventArgs e)
							{
								if(string.Equals(e.StringParameter, "END"))
								{
									if(this.currentlyPlaying > 0)
									{
										this.currentlyPlaying--;
									}
									// The effect's own object is destroyed when its animation ends,
									// whatever other effects still play.
									vfx.Destroy();
									if(coroutine != null)
									{
										coroutine.Abort();
									}
								}
							};
							vfx.GhostSkin = obj;
							this.currentlyPlaying++;
							animator.Play(null);
							// Removes the effect after MovementSpeed times four seconds unless END
							// has cancelled this first; for example, 0.5 gives 2 seconds.
							coroutine = Coroutine.DefaultTimeKeeper.Do(delegate
							{
								if(vfx != null)
								{
									vfx.DestroyObject();
								}
							}, TimeSpan.FromSeconds(this.MovementSpeed * 4f), this.Level.TimeKeeper);
						}
						else if(!(vfx == null))
						{
							vfx.Destroy();
						}
					}
				}
				// This runs even with no follower group, so the chain keeps advancing.
				this.DelayedNextEffect();
			}
		}

		public ConveyorBeltVFX()
		{
		}
	}
}
