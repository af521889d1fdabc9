/*
 * Base class for 2D physics colliders: it forwards trigger, density, material and collision-layer
 * settings to native functions and turns contact callbacks into managed events. A static map from
 * native pointer to collider is filled in OnCreate and emptied in OnDestroy, and it lets contact
 * data be resolved back to managed objects. Native calls use (this as INativeReference).Self,
 * which in a subclass that re-implements the interface returns the subclass's pointer. Material
 * names are resolved through PhysicsData when set and again each time the component becomes
 * active. Trigger enters and exits also maintain a set of the colliders currently inside.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Util;
using PhysicsBox2D;
using PhysicsBox2D.Script;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[Component("Physics/Collider2D", true)]
	public class Collider2D : Component, ICollider, IShape, IDisposable, INativeReference
	{
		protected event Action Disposing;

		[TemplateIgnore(true)]
		private IntPtr self;
		private bool autoDestroy;
		private bool disposed;
		/// <summary>
		/// Keyed by native pointer; CollisionData2D looks up both sides of a contact here, and an
		/// unregistered pointer yields a null collider.
		/// </summary>
		public static Dictionary<IntPtr, Collider2D> colliderHandles = new Dictionary<IntPtr, Collider2D>();
		/// <summary>
		/// Kept so the material can be looked up again on reactivation; a null or empty name means
		/// no material is applied.
		/// </summary>
		private string materialName;
		/// <summary>
		/// Holds only the managed copy; the setter also sends the value to native code.
		/// </summary>
		private CollisionLayer collisionLayer;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void Collider2D_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Collider2D_GetIsTrigger_private(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void Collider2D_SetIsTrigger_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static extern float Collider2D_GetDensity(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void Collider2D_SetDensity(IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static extern int Collider2D_GetShapeCount(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static extern int Collider2D_GetShapeVertexCount(IntPtr self, int shapeIdx);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void Collider2D_GetShapeVertex(IntPtr self, int shapeIdx, int idx, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static extern PhysicsMaterial Collider2D_GetCurrentPhysicsMaterial(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void Collider2D_SetCurrentPhysicsMaterial(IntPtr self, PhysicsMaterial material);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void Collider2D_SetCollisionLayer_private(IntPtr self, int layerEnum);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void Collider2D_UpdateFilterData(IntPtr self);

		/// <summary>
		/// The collision categories a collider belongs to and collides with.
		/// </summary>
		[Flags]
		public enum CategoryFlag
		{
			None = 0,
			Category1 = 1
		}

		/// <summary>
		/// Raised only through the Invoke methods below, which skip the call when no handler is
		/// attached.
		/// </summary>
		public event Action<CollisionData2D> OnCollisionEnter2D;
		public event Action<CollisionData2D> OnCollisionExit2D;
		public event Action<Collider2D> OnTriggerEnter2D;
		public event Action<Collider2D> OnTriggerExit2D;
		public event Action OnShapeChanged;

		[ChoiceAttribute("Materials")]
		public string Material
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				materialName = value;

				ReloadMaterialFromLibrary();
			}
		}

		[ChoiceAttribute("CollisionLayers")]
		public CollisionLayer CollisionLayer
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				// Order matters: the layer is stored natively first, and UpdateFilterData then
				// applies it. The int passed is the enum's underlying value.
				collisionLayer = value;
				Collider2D_SetCollisionLayer_private((this as INativeReference).Self, (int)value);
				Collider2D_UpdateFilterData((this as INativeReference).Self);
			}
		}

		public bool IsTrigger
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return Collider2D_GetIsTrigger_private((this as INativeReference).Self); }
			[MethodImpl (MethodImplOptions.NoInlining)]
			set { SetIsTrigger_private(value); }
		}

		[VisibleIfNot("IsTrigger")]
		public float Density
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				Collider2D_SetDensity ((this as INativeReference).Self, value);
			}
		}

		private Dictionary<string, string> Materials
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				// Each material name maps to itself; Add throws if PhysicsData reports the same
				// name twice.
				Dictionary<string, string> names = new Dictionary<string, string>();
				var physMatNames = PhysicsData.instance.GetPhysicsMaterialNames();

				foreach (var item in physMatNames)
				{
					names.Add(item, item);
				}

				return names;
			}
		}

		private Dictionary<string, CollisionLayer> CollisionLayers
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				// Fixed map from display name to layer value, rebuilt on every read.
				Dictionary<string, CollisionLayer> layers = new Dictionary<string, CollisionLayer>();

				layers.Add("WARRIOR", CollisionLayer.WARRIOR);
				layers.Add("ENEMIES", CollisionLayer.ENEMIES);
				layers.Add("BACKGROUND", CollisionLayer.BACKGROUND);
				layers.Add("COLLECTABLE", CollisionLayer.COLLECTABLE);
				layers.Add("SENSOR", CollisionLayer.SENSOR);

				return layers;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void InvokeCollisionEnter2D(CollisionData2D data)
		{
			if (OnCollisionEnter2D != null)
			{
				OnCollisionEnter2D(data);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void InvokeCollisionExit2D(CollisionData2D data)
		{
			if (OnCollisionExit2D != null)
			{
				OnCollisionExit2D(data);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void InvokeTriggerEnter2D(Collider2D otherCollider)
		{
			// The set is updated before handlers run, so they already see the other collider
			// inside; a repeated enter is ignored by the HashSet.
			CollidersInside.Add(otherCollider);
			if (OnTriggerEnter2D != null)
			{
				OnTriggerEnter2D(otherCollider);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void InvokeTriggerExit2D(Collider2D otherCollider)
		{
			// The collider is removed before handlers run; removing a collider that was not inside
			// does nothing.
			CollidersInside.Remove(otherCollider);
			if (OnTriggerExit2D != null)
			{
				OnTriggerExit2D(otherCollider);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void InvokeShapeChanged()
		{
			if (OnShapeChanged != null)
			{
				OnShapeChanged();
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			// Registration uses the pointer that the subclass constructor already set, so a
			// contact naming that pointer can find this collider.
			OnStatusChanged += Collider2D_OnStatusChanged;
			colliderHandles[(this as INativeReference).Self] = this;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			OnStatusChanged -= Collider2D_OnStatusChanged;
			// Removal must come before Dispose, which zeroes the pointer and would make the key no
			// longer match. Dispose then dispatches to the most derived re-implementation,
			// destroying the subclass's native object.
			colliderHandles.Remove((this as INativeReference).Self);

			(this as IDisposable).Dispose();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void Collider2D_OnStatusChanged(object sender, StatusChangedArgs e)
		{
			// Only a change to active reapplies the material; deactivation and other status
			// changes do nothing.
			if (e.ActiveChanged && e.IsActive)
			{
				ReloadMaterialFromLibrary();
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void ReloadMaterialFromLibrary()
		{
			// try to reconnect material reference from library
			if (!string.IsNullOrEmpty(materialName))
			{
				FindAndApplyMaterial(materialName);
			}
		}


		[MethodImpl (MethodImplOptions.NoInlining)]
		private void FindAndApplyMaterial(string nameOfmaterial)
		{
			var physMat = PhysicsData.instance.GetPhysicsMaterial(nameOfmaterial);
			if (physMat != null)
			{
				SetCurrentPhysicsMaterial(physMat);
			}
			else
			{
				// An unknown name throws, and the exception reaches whoever set Material or
				// activated the component.
				throw new Exception("ERROR: Physics Material \"" + nameOfmaterial + "\" not found, in PhysicsData material list");
			}
		}

		/// <summary>
		/// Creates no native object; subclasses set their own pointer in their constructors.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public Collider2D()
		{
		}

		/// <summary>
		/// Returns this class's pointer; subclasses that list INativeReference again answer with
		/// their own instead.
		/// </summary>
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return self;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Clearing the pointer makes repeated calls no-ops; the native object is destroyed
			// only when this instance owns it.
			if (self != IntPtr.Zero)
			{
				if (autoDestroy)
				{
					Collider2D_Destruct(self);
				}
				self = IntPtr.Zero;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			// The disposed flag makes disposal run once, and the Disposing handlers see the
			// pointer before it is cleared.
			if (!disposed)
			{
				if (Disposing != null)
				{
					Disposing();
				}
				CloseHandle();
				disposed = true;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if ((this as IDisposable) != null)
			{
				(this as IDisposable).Dispose();
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void SetIsTrigger_private([MarshalAs(UnmanagedType.U1)] bool value)
		{
			Collider2D_SetIsTrigger_private((this as INativeReference).Self, value);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SetCurrentPhysicsMaterial(PhysicsMaterial? material)
		{
			// A null material is ignored and leaves the current native material in place.
			if (material != null)
			{
				Collider2D_SetCurrentPhysicsMaterial ((this as INativeReference).Self, material.Value);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void SetCollisionLayer_private(int layerEnum)
		{
			Collider2D_SetCollisionLayer_private((this as INativeReference).Self, layerEnum);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void UpdateFilterData()
		{
			// Reapplies the native filter data; the CollisionLayer setter calls the same function
			// after changing the layer.
			Collider2D_UpdateFilterData((this as INativeReference).Self);
		}

		/// <summary>
		/// The colliders now inside this trigger: added when they enter it, removed when they exit.
		/// </summary>
		public HashSet<Collider2D> CollidersInside { get; } = new HashSet<Collider2D>();

		/// <summary>
		/// The rigid body of this collider's object, looked up once and kept.
		/// </summary>
		public RigidBody2D CachedRigidbody => cachedRigidbody ?? (cachedRigidbody = GameObject?.GetComponent<RigidBody2D>());

		/// <summary>
		/// Backing field for CachedRigidbody; a null lookup result is not kept, so the search
		/// repeats until a RigidBody2D is found.
		/// </summary>
		private RigidBody2D cachedRigidbody;
	}
}
