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
		private int currentPriority;
		private int maxPriority;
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
				// Counters are reset on every start, so a restarted component replays from the
				// first stage.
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
						// The first effect is scheduled 0.05 s after start. With no default time
						// keeper or level, nothing is scheduled and the sequence never begins.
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
				// The index advances before the stage is handled, so each stage is visited once,
				// up to the stage count taken in OnStart.
				this.currentPriority++;
				// Stages flagged ConveyorBelt are skipped at once, without the EffectWaitSeconds
				// delay. The property must hold a bool, or the cast throws.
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
						// The name uses the already incremented index. Example: template "Belt" on
						// stage index 0 looks for "Belt1".
						GameObject vfx = this.VfxTemplateName != null ? this.GameObject.Find(string.Format("{0}{1}", this.VfxTemplateName, this.currentPriority)) : null;
						EmbeddedAnimatorComponent animator = vfx == null ? null : vfx.GetComponent<EmbeddedAnimatorComponent>();
						if(!(animator == null) && !(vfx == null))
						{
							Coroutine coroutine = null;
							// The handler is attached before playback starts. It checks coroutine
							// for null because END can arrive before the fallback coroutine is
							// assigned.
							animator.OnAnimationEvent += delegate(object sender, AnimatorEventArgs e)
							{
								if(string.Equals(e.StringParameter, "END"))
								{
									if(this.currentlyPlaying > 0)
									{
										this.currentlyPlaying--;
									}
									// The object is destroyed only when no other effect is still
									// counted as playing.
									if(this.currentlyPlaying <= 0)
									{
										vfx.DestroyObject();
									}
									if(coroutine != null)
									{
										coroutine.Abort();
									}
								}
							};
							vfx.GhostSkin = obj;
							this.currentlyPlaying++;
							animator.PlayAnimation(null);
							// Fallback cleanup if END never arrives, after MovementSpeed * 4
							// seconds. Example: a speed of 0.5 gives 2 s.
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
							vfx.DestroyObject();
						}
					}
				}
				// Chains to the next stage after EffectWaitSeconds, whether or not any effect
				// played.
				this.DelayedNextEffect();
			}
		}

		public ConveyorBeltVFX()
		{
		}
	}

	[Component("Components/DailyLoginSave", false)]
	public class DailyLoginSave : PermanentComponent<Game.SaveData.DailyLoginSaveData>, IFastAccess
	{
		public const int MaxDay = 6;
		public const int MaxWeek = 4;

		public DateTimeOffset LastClaimedDate
		{
			get;
			private set;
		}

		public int Week
		{
			get;
			private set;
		}

		public int Day
		{
			get;
			private set;
		}

		public int WeekType
		{
			get;
			private set;
		}

		public int MaxWeeks
		{
			get;
			private set;
		}

		private TimeManager TimeManager
		{
			get;
		}

		private void UpdateDailyLoginProgress()
		{
			// The public properties mirror the saved data, so they are stale until this runs.
			Game.SaveData.DailyLoginSaveData dailyLoginSaveData = this.worldSaveData;
			this.Week = dailyLoginSaveData.Week;
			this.Day = dailyLoginSaveData.Day;
			this.WeekType = dailyLoginSaveData.WeekType;
			this.MaxWeeks = dailyLoginSaveData.MaxWeeks;
			this.LastClaimedDate = dailyLoginSaveData.LastClaimedDate;
		}

		public DailyLoginSave()
		{
		}
	}

	public class DontMakeItClickable : Component, IFastAccess
	{
		public DontMakeItClickable()
		{
		}
	}

	public class DottedLine : Component, IFastAccess
	{
		private uint dotCount;
		private readonly float positionOffsetX;
		private readonly float worldPositionZ;

		public uint DotCount
		{
			set
			{
				// With no mesh the value is always stored, so it still applies once a mesh exists.
				// With a mesh, an unchanged count does nothing.
				if(this.Mesh != null && this.dotCount == value)
				{
					return;
				}
				this.dotCount = value;
				this.UpdateTransform();
			}
		}

		private GameObject Mesh
		{
			get;
		}

		public override void OnActivate()
		{
			if(this.Mesh != null)
			{
				this.UpdateTransform();
			}
			else
			{
				this.LogMissingMeshWarning();
			}
		}

		private void UpdateTransform()
		{
			if(!(this.Mesh == null) && !(this.GameObject == null))
			{
				// Only X is offset. Z is pinned to a fixed world depth whatever the object's own
				// Z.
				this.Mesh.WorldPosition = new Vector3(this.GameObject.X + this.positionOffsetX, this.GameObject.Y, this.worldPositionZ);
			}
		}

		private void LogMissingMeshWarning()
		{
			Ixtarex.Logs.Log.Warning(nameof(DottedLine), "Missing reference: Mesh");
		}

		public DottedLine()
		{
		}
	}

	[Component("Economy", true)]
	public class Economy : PermanentComponent<Game.SaveData.EconomySaveData>, Game.Rewards.IRewardManager, global::Ixtarex.Aspects.IFastAccess
	{
		private readonly Subject<Game.DataTables.CurrencyType> currencyAmountChanged = new Subject<Game.DataTables.CurrencyType>();

		public bool EligibleForPassiveLifeReward
		{
			get;
		}

		public IObservable<Game.DataTables.CurrencyType> CurrencyAmountChanged
		{
			get;
		}

		private TimeManager TimeManager
		{
			get;
		}

		private Game.DataTables.EconomyDataTable EconomyDataTable
		{
			get;
		}

		private Game.Tutorials.TutorialManager TutorialManager
		{
			get;
		}

		private Game.Levels.LevelManager LevelManager
		{
			get;
		}

		private Game.Tracking.GameTrackingComponent GameTrackingComponent
		{
			get;
		}

		private Level Level
		{
			get;
		}

		public event Action<Game.DataTables.CurrencyType, long> OnCurrencyChanged;

		private void SetBalance(Game.DataTables.CurrencyType currency, long amount)
		{
			this.worldSaveData.Balances[currency] = amount;
			// The balance is stored before notifying, so both the event and the observable
			// subscribers read the new value.
			this.OnCurrencyChanged?.Invoke(currency, amount);
			this.currencyAmountChanged.OnNext(currency);
		}

		public void Gain(Game.DataTables.CurrencyType currency, long amount)
		{
			// The amount must be non-negative and below long.MaxValue. The resulting sum with the
			// current balance is not range-checked here.
			Ixtarex.Logs.Log.Assert(amount >= 0 && amount < long.MaxValue, "Currency amount exceeds maximum value");
			this.SetBalance(currency, this.worldSaveData.Balances[currency] + amount);
		}

		public Economy()
		{
		}
	}

	public class Currency : Game.Rewards.IReward
	{
		private readonly Game.DataTables.CurrencyType currencyType;

		public string Id
		{
			get;
		}

		public Game.DataTables.CurrencyType Type
		{
			get
			{
				return this.currencyType;
			}
		}

		public Currency(Game.DataTables.CurrencyType type)
		{
			this.currencyType = type;
		}
	}

	[Component("Components/FogManager", false)]
	public class FogManager : Component, IFastAccess
	{
		private List<GameObject> excludeObjects;
		private const string configCategory = "Config";
		private const string nearDistanceParameterName = "fogNearDistance";
		private const string farDistanceParameterName = "fogFarDistance";
		private const string nearColorParameterName = "fogNearColor";
		private const string farColorParameterName = "fogFarColor";
		private const string fogIntensityParameterName = "fogIntensity";
		private const string techniqueModifierName = "Fog";
		private History<Fog> fogStack;

		[Category(configCategory)]
		[AllowNull(false)]
		public List<GameObject> ExcludeObjects
		{
			set
			{
				this.excludeObjects = value;
				this.UpdateMeshes();
			}
		}

		[List(false, false, false)]
		[Browsable(true)]
		public List<Fog> FogStack
		{
			get;
		}

		private Fog ActiveFog
		{
			get;
		}

		private IEnumerable<Fog> Fogs
		{
			get;
		}

		private IEnumerable<MeshComponent> Meshes
		{
			get;
		}

		public override void OnStart()
		{
			// The stack starts empty on each start, so mesh fog state is recomputed from scratch.
			this.FogStack.Clear();
			this.UpdateMeshes();
		}

		public override void OnStop()
		{
			foreach(Fog fog in this.Fogs)
			{
				this.UnsubscribeFogEvents(fog);
			}
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				// On stop every mesh's Fog modifier value is reset to 0, including excluded
				// meshes.
				meshComponent.FirstMaterial?.SetTechniqueModifierValue(techniqueModifierName, 0);
			};
			meshes?.ForEach(action);
		}

		private void FogAdded(Component component, ComponentGroup componentGroup)
		{
			this.SubscribeFogEvents((Fog)component);
		}

		private void FogRemoved(Component component, ComponentGroup componentGroup)
		{
			this.UnsubscribeFogEvents((Fog)component);
		}

		private void SubscribeFogEvents(Fog fog)
		{
			fog.OnActivate += SetActiveFog;
			fog.OnDeactivate += RemoveActiveFog;
			fog.OnDestroy += RemoveActiveFog;
			fog.OnPropertiesChanged += OnFogPropertyChanged;
		}

		private void UnsubscribeFogEvents(Fog fog)
		{
			fog.OnActivate -= SetActiveFog;
			fog.OnDeactivate -= RemoveActiveFog;
			fog.OnDestroy -= RemoveActiveFog;
			fog.OnPropertiesChanged -= OnFogPropertyChanged;
		}

		private void SetActiveFog(Fog fog)
		{
			this.UpdateMeshes();
		}

		private void RemoveActiveFog(Fog fog)
		{
			this.UpdateMeshes();
		}

		private void OnFogPropertyChanged(Component sender, string propertyName)
		{
			this.UpdateValues();
		}

		private void MeshComponentAdded(Component component, ComponentGroup group)
		{
			if(!(this.GhostSkin == null))
			{
				this.UpdateMesh((MeshComponent)component);
			}
		}

		private void UpdateValues()
		{
			Fog activeFog = this.ActiveFog;
			if(activeFog == null)
			{
				// With no active fog the range is pushed to 10000–10001 and intensity set to 0.
				// Far stays one unit above near so the range never has zero width.
				this.UpdateNearDistance(10000f);
				this.UpdateFarDistance(10001f);
				this.UpdateNearColor(new Color(0f, 0f, 0f, 0f));
				this.UpdateFarColor(new Color(0f, 0f, 0f, 0f));
				this.UpdateIntensity(0f);
			}
			else
			{
				this.UpdateNearDistance(activeFog.FogNearDistance);
				this.UpdateFarDistance(activeFog.FogFarDistance);
				this.UpdateNearColor(activeFog.FogNearColor);
				this.UpdateFarColor(activeFog.FogFarColor);
				this.UpdateIntensity(activeFog.FogIntensity);
			}
		}

		private void UpdateNearDistance(float value)
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				meshComponent.FirstMaterial?.SetShaderParameterValue(nearDistanceParameterName, value);
			};
			meshes?.ForEach(action);
		}

		private void UpdateFarDistance(float value)
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				meshComponent.FirstMaterial?.SetShaderParameterValue(farDistanceParameterName, value);
			};
			meshes?.ForEach(action);
		}

		private void UpdateNearColor(Color value)
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				meshComponent.FirstMaterial?.SetShaderParameterValue(nearColorParameterName, new Vector3(value.Red, value.Green, value.Blue));
			};
			meshes?.ForEach(action);
		}

		private void UpdateFarColor(Color value)
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				meshComponent.FirstMaterial?.SetShaderParameterValue(farColorParameterName, new Vector3(value.Red, value.Green, value.Blue));
			};
			meshes?.ForEach(action);
		}

		private void UpdateIntensity(float value)
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				meshComponent.FirstMaterial?.SetShaderParameterValue(fogIntensityParameterName, value);
			};
			meshes?.ForEach(action);
		}

		private void UpdateMeshes()
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				this.UpdateMesh(meshComponent);
			};
			meshes?.ForEach(action);
		}

		private void UpdateMesh(MeshComponent meshComponent)
		{
			Material firstMaterial = meshComponent.FirstMaterial;
			// Fog is enabled only with an active fog, a visible mesh and a GameObject that is not
			// excluded. excludeObjects must be set before this runs, or Contains throws.
			bool flag = this.ActiveFog != null && meshComponent.IsVisible && !this.excludeObjects.Contains(meshComponent.GameObject);
			if(firstMaterial != null)
			{
				// Outline and fog are mutually exclusive on a material.
				firstMaterial.IsOutlineEnabled = !flag;
			}
			this.SetFogEnabledOnMesh(meshComponent, flag);
		}

		private void SetFogEnabledOnMesh(MeshComponent meshComponent, bool enabled)
		{
			Material firstMaterial = meshComponent.FirstMaterial;
			if(firstMaterial != null)
			{
				if(enabled)
				{
					firstMaterial.AddTechniqueModifierValue(techniqueModifierName, 0);
				}
				else
				{
					firstMaterial.RemoveTechniqueModifierValue(techniqueModifierName, 0);
				}
			}
		}

		public FogManager()
		{
		}
	}

	[Component("Components/Force Field Manager", false)]
	public class ForceFieldManager : Component, IFastAccess
	{
		public float TimeToSleep
		{
			set
			{
				// Before OnStart has found PhysicsBox2D, values set here are dropped.
				if(this.physicsBox2D != null)
				{
					this.physicsBox2D.TimeToSleep = value;
				}
			}
		}

		private readonly Dictionary<ForceField, ForceFieldManager.ForceFieldEvents> gravityFieldEvents = new Dictionary<ForceField, ForceFieldManager.ForceFieldEvents>();
		private readonly Dictionary<RigidBody2D, ForceFieldManager.BodyState> bodyStates = new Dictionary<RigidBody2D, ForceFieldManager.BodyState>();
		private PhysicsBox2D physicsBox2D;
		private float originalTimeToSleep;

		public override void OnStart()
		{
			Level level = this.Level;
			this.physicsBox2D = level?.GetComponent<PhysicsBox2D>();
			if(this.physicsBox2D != null)
			{
				// Captured once so that OnStop can undo whatever the TimeToSleep setter wrote.
				this.originalTimeToSleep = this.physicsBox2D.TimeToSleep;
			}
		}

		public override void OnStop()
		{
			if(this.physicsBox2D != null)
			{
				this.physicsBox2D.TimeToSleep = this.originalTimeToSleep;
			}
		}

		public override void OnUpdate()
		{
			// UpdateBody must not add or remove bodyStates entries, because this loop enumerates
			// the dictionary.
			foreach(KeyValuePair<RigidBody2D, ForceFieldManager.BodyState> keyValuePair in this.bodyStates)
			{
				this.UpdateBody(keyValuePair.Key);
			}
		}

		private void UpdateBody(RigidBody2D body)
		{
			if(!(this.Level == null) && !(body == null) && !(body.CollisionComponent == null))
			{
				ForceFieldManager.BodyState bodyState = this.bodyStates[body];
				foreach(ForceField forceField in bodyState.InFields)
				{
					// Distance is the nearest touching contact whose object has a
					// "ForceFieldEntity" property. With no such contact it falls back to
					// FlightDistance, which makes the falloff 0.
					float distance = body.CollisionComponent.DeltaX.Keys
						.Where(other => other != null && other.GameObject != null && other.GameObject.Properties.ContainsKey("ForceFieldEntity") && forceField.TouchesGameObject(other.GameObject))
						.Select(other => (other.Position + body.CollisionComponent.GetDeltaPosition(other) - body.Position).Magnitude)
						.DefaultIfEmpty(forceField.FlightDistance)
						.Min()
						.NotNaN(0f);
					vec2 offset = body.Position - forceField.Position;
					// Falloff is 1 at contact and 0 at FlightDistance. Example: FlightDistance 4
					// and distance 1 give 0.75. A distance of exactly 0 (NaN or no data) also
					// gives 0, so the field then applies no impulse.
					float falloff = (distance == 0f) ? 0f : (1f - distance / forceField.FlightDistance);
					// Proximity grows from 0.1 at the field centre to 1 once the body is 0.5 units
					// away. Example: an offset of 0.25 gives 0.1 + 0.45 = 0.55.
					float proximity = Math.Min(1f, 0.1f + offset.Magnitude / 0.5f * 0.9f);
					// Example: mass 2, falloff 0.75 and proximity 0.55 give 2 * 0.75 * 0.55 * 20 =
					// 16.5 before the VirtualMass scale.
					float strength = body.Mass * falloff * proximity * 20f;
					vec2 impulse = offset.Normalized() * strength;
					// Push scales by +100 times VirtualMass (100 when NaN). Any other type pulls,
					// with the sign flipped and a default of 50.
					if(forceField.Type == ForceField.ForceFieldType.Push)
					{
						body.AddImpulse(impulse * (forceField.VirtualMass.NotNaN(100f) * 100f));
					}
					else
					{
						body.AddImpulse(impulse * (forceField.VirtualMass.NotNaN(50f) * -100f));
					}
				}
			}
		}

		private void BodyEnteredField(RigidBody2D body, ForceField gravityField)
		{
			Ixtarex.Logs.Log.Assert(body != null, "received null body");
			Ixtarex.Logs.Log.Assert(gravityField != null, "received null gravity field");
			ForceFieldManager.BodyState bodyState;
			// Only the first field a body enters records its original drag, adds the upward force
			// and raises drag. Overlapping fields do not stack these.
			if(!this.bodyStates.TryGetValue(body, out bodyState))
			{
				bodyState = new ForceFieldManager.BodyState();
				this.bodyStates[body] = bodyState;
				bodyState.OriginalLinearDrag = body.LinearDrag;
				vec2 vec = new vec2(0f, 10f) * body.Mass;
				body.AddForce(vec);
				body.LinearDrag += this.physicsBox2D.VelocityMultiplier;
			}
			ForceFieldManager.ForceFieldEvents forceFieldEvents;
			if(!this.gravityFieldEvents.TryGetValue(gravityField, out forceFieldEvents))
			{
				forceFieldEvents = new ForceFieldManager.ForceFieldEvents();
				forceFieldEvents.OnBodyEntered = delegate(RigidBody2D bdy)
				{
					this.BodyEnteredField(bdy, gravityField);
				};
				forceFieldEvents.OnBodyExited = delegate(RigidBody2D bdy)
				{
					this.BodyExitedField(bdy, gravityField);
				};
				gravityField.OnBodyEntered += forceFieldEvents.OnBodyEntered;
				gravityField.OnBodyExited += forceFieldEvents.OnBodyExited;
				this.gravityFieldEvents[gravityField] = forceFieldEvents;
			}
			bodyState.InFields.Add(gravityField);
		}

		private void BodyExitedField(RigidBody2D body, ForceField gravityField)
		{
			Ixtarex.Logs.Log.Assert(body != null, "received null body");
			Ixtarex.Logs.Log.Assert(gravityField != null, "received null gravity field");
			ForceFieldManager.BodyState bodyState;
			if(this.bodyStates.TryGetValue(body, out bodyState))
			{
				bodyState.InFields.Remove(gravityField);
				// Drag is restored and the extra forces applied only when the body has left its
				// last field.
				if(bodyState.InFields.Count == 0)
				{
					this.bodyStates.Remove(body);
					// Upward force of 20 * mass. The timer applies the opposite force 0.2 s later.
					vec2 vec = new vec2(0f, 10f) * (body.Mass * 2f);
					body.AddForce(vec);
					body.LinearDrag = bodyState.OriginalLinearDrag;
					new Timer
					{
						StartDelay = TimeSpan.FromSeconds(0.2f),
						CallbackFunction = delegate(object obj)
						{
							body.AddForce(-vec);
						}
					}.Start();
				}
			}
			ForceFieldManager.ForceFieldEvents forceFieldEvents;
			if(this.gravityFieldEvents.TryGetValue(gravityField, out forceFieldEvents))
			{
				gravityField.OnBodyEntered -= forceFieldEvents.OnBodyEntered;
				gravityField.OnBodyExited -= forceFieldEvents.OnBodyExited;
				this.gravityFieldEvents.Remove(gravityField);
			}
		}

		public ForceFieldManager()
		{
		}

		private class ForceFieldEvents
		{
			public Action<RigidBody2D> OnBodyEntered
			{
				get;
				set;
			}

			public Action<RigidBody2D> OnBodyExited
			{
				get;
				set;
			}

			public ForceFieldEvents()
			{
			}
		}

		private class BodyState
		{
			public float OriginalLinearDrag
			{
				get;
				set;
			}

			public HashSet<ForceField> InFields
			{
				get;
			} = new HashSet<ForceField>();

			public BodyState()
			{
			}
		}
	}
}
