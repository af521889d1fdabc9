/*
 * Trigger zone components turn a list of object paths into target GameObjects, and the radius
 * subclass keeps only the targets whose world position lies within a set distance of this object.
 * The yaw, pitch and roll component writes angles straight into its target's local rotation
 * fields. With AutoApply on, Apply runs after each angle write, unless the writes sit between
 * BeginChanges and EndChanges. The geometry mesh components hold shape parameters for a cube, a
 * cylinder and a sphere. Each fast-access setter maps an integer token to a member through a
 * private enum and unboxes the value to that member's type.
 */
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[EditorLayer("TriggerZone")]
	[Scriptable]
	public abstract class TriggerZoneComponent : TriggerComponent, IFastAccess
	{
		/// <summary>
		/// Holds the objects found for targetPaths, or null rather than empty when no paths are
		/// set, so readers must check for null as GetTargets does.
		/// </summary>
		protected System.Collections.Generic.List<GameObject> targets;

		private System.Collections.Generic.List<string> targetPaths;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public System.Collections.Generic.List<string> TargetPaths
		{
			set
			{
				// This is a reference comparison, so changing the existing list in place and
				// assigning it again does not resolve the targets again.
				if (targetPaths != value)
				{
					targetPaths = value;
					refreshTargets();
				}
			}
		}

		public override void OnStart()
		{
			base.OnStart();
			// Targets are looked up again at start, so objects created after this call are missed
			// until TargetPaths gets a new list.
			refreshTargets();
		}
		
		protected void refreshTargets()
		{
			// Paths that find no object are dropped; for example, paths "A" and "B" where only A
			// exists give a one-element list.
			targets = ((targetPaths != null && targetPaths.Count > 0) ? (from gameObject in targetPaths.Select(GameObject.Find)
				where gameObject != null
				select gameObject).ToList() : null);
		}

		protected TriggerZoneComponent()
		{
		}

		/// <summary>
		/// Sets the member that the token names; subclasses hand on the tokens they have no case for.
		/// </summary>
		public virtual void SetFastValue(int token, int level, object value)
		{
			// The base type has no members of its own to set, so every token goes to
			// FastSetFallback.
			this.FastSetFallback(token, level, value);
		}
	}

	[Component("Scripting/Trigger Zone Radius", false)]
	[Scriptable]
	public class TriggerZoneRadiusComponent : TriggerZoneComponent, IFastAccess
	{
		/// <summary>
		/// The fast-access tokens of the members that SetFastValue sets (FastTokenKey of each name).
		/// </summary>
		private enum Token
		{
			Radius = 981537235,
		}

		private float radius;
		private float radiusSQ;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Enum.ToObject does not check the value, so an unknown token becomes an unnamed Token
			// that matches no case and is ignored; a value that is not a boxed float makes the
			// cast throw InvalidCastException.
			switch ((Token)Enum.ToObject(typeof(Token), token))
			{
				case Token.@Radius:
					Radius = (float)value;
					break;
			}
		}

		public TriggerZoneRadiusComponent()
		{
		}

		[Radius]
		public float Radius
		{
			set
			{
				radius = value;
				// The squared radius is cached so GetTargets can compare squared lengths without a
				// square root; radius 3 stores 9, so a target offset by (2,2,0) with LengthSq 8
				// counts as inside, and radius -3 acts like 3.
				radiusSQ = value * value;
			}
		}

		/// <summary>
		/// The targets within the radius of this object.
		/// </summary>
		protected override IEnumerable<GameObject> GetTargets()
		{
			if (targets == null)
				return Enumerable.Empty<GameObject>();

			var center = GameObject.WorldPosition;
			// The boundary is inclusive, and the filter is lazy: the center is read now, but
			// target positions are read when the result is enumerated.
			return targets.Where(target => (target.WorldPosition - center).LengthSq <= radiusSQ);
		}
	}

	[Component("Gameplay/Yaw Pitch Roll Rotation", false)]
	public class YPRComponent : Component, IFastAccess
	{
		private GameObject target;
		private bool autoApply;

		private bool applyToWorldRotation;

		/// <summary>
		/// Every angle write sets this flag, and nothing shown here clears it.
		/// </summary>
		private bool changed;
		private bool batching;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public GameObject Target
		{
			set
			{
				target = value;
			}
		}

		public GameObject EffectiveTarget { get; }

		public Angle Yaw
		{
			// Writes through ref into the target's transform, so Target must be set before any
			// angle is assigned.
			set => SetAndApply(ref target.Transform.LocalRotationYDegree, value);
		}

		public Angle Pitch
		{
			set => SetAndApply(ref target.Transform.LocalRotationXDegree, value);
		}

		public Angle Roll
		{
			set => SetAndApply(ref target.Transform.LocalRotationZDegree, value);
		}

		public bool ApplyToWorldRotation
		{
			set
			{
				applyToWorldRotation = value;
			}
		}

		public bool AutoApply
		{
			set => autoApply = value;
		}

		public void Apply()
		{
		}

		public void SetYawPitchRoll(Angle yaw, Angle pitch, Angle roll)
		{
		}

		public void SetYawPitch(Angle yaw, Angle pitch)
		{
		}

		private void SetAndApply(ref Angle variable, Angle value)
		{
			variable = value;
			changed = true;
			// With AutoApply off, the write just lands; while batching, Apply waits for
			// EndChanges.
			if (autoApply && !batching)
			{
				Apply();
			}
		}

		public void BeginChanges()
		{
			batching = true;
		}

		public void EndChanges()
		{
			batching = false;
			// Apply runs here whether or not AutoApply is on; calls do not nest, so one EndChanges
			// ends batching even after two BeginChanges.
			Apply();
		}

		public YPRComponent()
		{
		}
	}

	public abstract class GeometryMeshComponent : MeshComponent, IFastAccess
	{
		/// <summary>
		/// The fast-access tokens of the members that SetFastValue sets (FastTokenKey of each name).
		/// </summary>
		private enum Token
		{
			Color = -441172744,
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch ((Token)Enum.ToObject(typeof(Token), token))
			{
				case Token.@Color:
					// Unboxes the value, so it must be a boxed Color.
					Color = (Color)value;
					break;
			}
		}

		protected override void OnCreate()
		{
			base.OnCreate();
		}

		public Color Color
		{
			set
			{
			}
		}

		protected virtual void UpdateGeometry()
		{
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
		}

		protected GeometryMeshComponent()
		{
		}
	}

	[Component("Geometry/Cube Mesh", false)]
	public class CubeMeshComponent : GeometryMeshComponent, IFastAccess
	{
		/// <summary>
		/// The fast-access tokens of the members that SetFastValue sets (FastTokenKey of each name).
		/// </summary>
		private enum Token
		{
			AxisBox = -1019137891,
		}

		/// <summary>
		/// This default box is what the cube keeps until AxisBox is set.
		/// </summary>
		private AxisBox3 axisBox = new AxisBox3(-1f, 1f, -1f, 1f, -1f, 1f);

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if ((Token)Enum.ToObject(typeof(Token), token) == Token.@AxisBox)
			{
				AxisBox = (AxisBox3)value;
			}
		}

		protected override void UpdateGeometry()
		{
		}

		public CubeMeshComponent()
		{
		}

		public AxisBox3 AxisBox
		{
			set => axisBox = value;
		}
	}

	[Component("Geometry/Cylinder Mesh", false)]
	public class CylinderMeshComponent : GeometryMeshComponent, IFastAccess
	{
		/// <summary>
		/// The fast-access tokens of the members that SetFastValue sets (FastTokenKey of each name).
		/// </summary>
		private enum Token
		{
			Radius = 981537235,
			UniformRadius = -60240895,
			EndRadius = 137873352,
			Capped = -1552059128,
		}

		private float radius;
		private bool uniformRadius;
		private float endRadius;
		private bool capped;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch ((Token)Enum.ToObject(typeof(Token), token))
			{
				case Token.@Radius:
					Radius = (float)value;
					break;
				case Token.@UniformRadius:
					// Each case unboxes to its property's type: Radius and EndRadius need a float,
					// and UniformRadius and Capped need a bool.
					UniformRadius = (bool)value;
					break;
				case Token.@EndRadius:
					EndRadius = (float)value;
					break;
				case Token.@Capped:
					Capped = (bool)value;
					break;
			}
		}

		protected override void UpdateGeometry()
		{
		}

		public CylinderMeshComponent()
		{
		}

		public float Radius
		{
			set => radius = value;
		}

		public bool UniformRadius
		{
			set => uniformRadius = value;
		}

		[VisibleIfNot("UniformRadius")]
		public float EndRadius
		{
			set => endRadius = value;
		}

		public bool Capped
		{
			set => capped = value;
		}
	}

	[Component("Geometry/Sphere Mesh", false)]
	public class SphereMeshComponent : GeometryMeshComponent, IFastAccess
	{
		/// <summary>
		/// The fast-access tokens of the members that SetFastValue sets (FastTokenKey of each name).
		/// </summary>
		private enum Token
		{
			Radius = 981537235,
		}

		/// <summary>
		/// The sphere starts with radius 1, while the cylinder's fields start at 0 and false.
		/// </summary>
		private float radius = 1f;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// With a single token, an if replaces the switch, and any other token is ignored.
			if ((Token)Enum.ToObject(typeof(Token), token) == Token.@Radius)
			{
				Radius = (float)value;
			}
		}

		protected override void UpdateGeometry()
		{
		}

		public SphereMeshComponent()
		{
		}

		public float Radius
		{
			set => radius = value;
		}
	}
}
