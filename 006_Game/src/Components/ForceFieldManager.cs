/*
 * Applies push or pull impulses to 2D rigid bodies while they are inside force fields.
 * BodyEnteredField creates a body's state on its first field and hooks the field's enter and exit
 * events. BodyExitedField drops the field and, once a body is in no field, restores that body's
 * drag. OnUpdate applies the field impulses to each tracked body every frame. OnStart captures the
 * level's physics box and its TimeToSleep, and OnStop restores that value, so a TimeToSleep change
 * lasts only while the manager runs.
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
	[Component("Components/Force Field Manager", false)]
	public class ForceFieldManager : Component, IFastAccess
	{
		public float TimeToSleep
		{
			// The value is forwarded only when OnStart found a physics box; otherwise it is
			// dropped.
			set
			{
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
			// UpdateBody reads bodyStates without changing it, so iterating the dictionary here is
			// not disturbed.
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
					// The distance is the smallest distance to a colliding partner tagged
					// ForceFieldEntity that the field touches. With no such partner, the distance
					// is FlightDistance, which gives a falloff of 0 and no force. NaN becomes 0.
					float distance = body.CollisionComponent.DeltaX.Keys
						.Where(other => other != null && other.GameObject != null && other.GameObject.Properties.ContainsKey("ForceFieldEntity") && forceField.TouchesGameObject(other.GameObject))
						.Select(other => (other.Position + body.CollisionComponent.GetDeltaPosition(other) - body.Position).Magnitude)
						.DefaultIfEmpty(forceField.FlightDistance)
						.Min()
						.NotNaN(0f);
					vec2 offset = body.Position - forceField.Position;
					// Worked example: with FlightDistance 2 and distance 1, falloff is 0.5. With
					// an offset of 0.25, proximity is 0.1 + 0.5 × 0.9 = 0.55. For mass 1, strength
					// is 1 × 0.5 × 0.55 × 20 = 5.5.
					float falloff = (distance == 0f) ? 0f : (1f - distance / forceField.FlightDistance);
					float proximity = Math.Min(1f, 0.1f + offset.Magnitude / 0.5f * 0.9f);
					float strength = body.Mass * falloff * proximity * 20f;
					vec2 impulse = offset.Normalized() * strength;
					// The offset points from the field to the body, so Push drives the body away,
					// using VirtualMass or 100 when that is NaN. Pull uses a negative factor
					// toward the field, with 50 as the NaN fallback.
					if(forceField.Type == ForceField.ForceFieldType.Push)
					{
						body.AddForce(impulse * (forceField.VirtualMass.NotNaN(100f) * 100f), ForceMode2D.Impulse);
					}
					else
					{
						body.AddForce(impulse * (forceField.VirtualMass.NotNaN(50f) * -100f), ForceMode2D.Impulse);
					}
				}
			}
		}

		private void BodyEnteredField(RigidBody2D body, ForceField gravityField)
		{
			Ixtarex.Logs.Log.Assert(body != null, "received null body");
			Ixtarex.Logs.Log.Assert(gravityField != null, "received null gravity field");
			ForceFieldManager.BodyState bodyState;
			// Only the first field a body enters records its original drag, gives it an upward
			// nudge scaled by mass, and raises its drag by VelocityMultiplier.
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
			// Each field is hooked once. The delegates are stored so that exactly the same
			// instances can be unsubscribed later.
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
			// InFields is a set, so entering the same field twice adds it only once.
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
				// When the body leaves its last field, its state is dropped and its drag restored.
				// It gets an upward force of twice its mass times 10, which an opposite force
				// cancels 0.2 seconds later.
				if(bodyState.InFields.Count == 0)
				{
					this.bodyStates.Remove(body);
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
			// Any body's exit unhooks the field's handlers, and a later BodyEnteredField for that
			// field hooks them again.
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

		/// <summary>
		/// Holds the exact delegates attached to a field so that removing them matches the ones
		/// that were added.
		/// </summary>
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

		/// <summary>
		/// Tracks a body's drag from before its first field, for restoring it, and the set of
		/// fields the body is currently in.
		/// </summary>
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
