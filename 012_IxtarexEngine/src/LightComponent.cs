/*
 * Wraps a native light object behind a handle, CachedPointer, which every native call receives as
 * its first argument. Colour, radii, intensity, cone angles, spread and shadow casting live on the
 * native side and pass through the extern entry points, while specular, usage and the remaining
 * shadow settings are kept only in managed fields. SetLightType_private first normalises cone,
 * radius and spread for the chosen type through the same properties, then tells the native side
 * the new type. WorldBoundingBox combines native radius and cone values with the game object's
 * position to size the light's reach.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

using Color = Ixtarex.Engine.Color;

#pragma warning disable IDE1006

namespace Ixtarex.Engine
{
	[Sequences.Scriptable]
	[KeepInHeadlessMode(false)]
	public unsafe abstract partial class LightComponent : SceneNodeComponent
	{
		/// <summary>
		/// Creates the native light and returns its handle, which ConstructNative stores as
		/// CachedPointer. These imports are resolved from the host process's own image through
		/// "__Internal" with the cdecl convention, and every other import here takes that handle as
		/// self.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr LightComponent_Construct();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern LightType LightComponent_GetLightType(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetLightType_private(IntPtr self, LightType lightType);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_GetDirection_private(IntPtr self, IntPtr ret);

		/// <summary>
		/// Struct results are written to the memory at ret instead of being returned. The colour
		/// setter receives a pointer to the caller's value, as SetLightColor shows.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_GetLightColor(IntPtr self, IntPtr ret);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetLightColor(IntPtr self, IntPtr color);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetLightRadius(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetLightRadius(IntPtr self, float radius);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetLightIntensity(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetLightIntensity(IntPtr self, float intensity);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetRadiosityMultiplier(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetRadiosityMultiplier(IntPtr self, float multiplier);

		/// <summary>
		/// Booleans cross the boundary as one-byte values (U1), so they match a native one-byte
		/// bool rather than the default four-byte marshalling.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool LightComponent_GetCastShadows(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetCastShadows(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool castShadows);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool LightComponent_GetGenerateLightMask(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetGenerateLightMask(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool generateLightMask);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool LightComponent_GetDisableDirectLighting(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetDisableDirectLighting(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool disableDirectLighting);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetPointRadius(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetPointRadius(IntPtr self, float pointRadius);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetConeAngle(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetConeAngle(IntPtr self, float coneAngle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetInnerConeAngle(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetInnerConeAngle(IntPtr self, float innerConeAngle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetDirectionalSpread(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetDirectionalSpread(IntPtr self, float directionalSpread);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetAreaWidth(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetAreaWidth(IntPtr self, float width);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetAreaHeight(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetAreaHeight(IntPtr self, float height);

		private bool __castsShadows;

		/// <summary>
		/// Usage starts as Static until LightUsage is set; it is never sent to native.
		/// </summary>
		private Usage lightUsage = Usage.Static;

		// MUST be in sync with native ones

		public enum LightType
		{
			/// <summary>
			/// Values are implicit, 0 through 4 in this order, and are passed unchanged to the
			/// native setter, so inserting or reordering members changes what native code receives.
			/// </summary>
			Point, // omni light
			Spot,
			Directional,
			Area,
			Linear
		}

		public enum Usage
		{
			Static,
			Dynamic
		}

		/// <summary>
		/// Specular starts disabled, so EffectiveSpecularAmount stays 0 until SpecularEnabled is
		/// set, even though specularAmount starts at 1.
		/// </summary>
		private bool specularEnabled;
		private float specularAmount = 1;

		protected EShadowMode shadowMode;
		private int shadowResolution;

		public enum EShadowMode
		{
			NoShadow,
			ShadowMap
		}

		public Action<LightComponent> OnShadowSettingChanged;

		/// <summary>
		/// Does not set CachedPointer; in this class, ConstructNative is where a new native light
		/// is created.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected LightComponent()
		{
		}

		/// <summary>
		/// Adopts an existing native node instead of creating one. The pointer is stored as-is, so
		/// a zero pointer makes WorldBoundingBox return an empty box.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected LightComponent(IntPtr sceneNode)
		{
			CachedPointer = sceneNode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void ConstructNative()
		{
			CachedPointer = LightComponent_Construct();
		}

		/// <summary>
		/// Virtual so subclasses can replace the setter; the base version forwards to
		/// SetLightColor.
		/// </summary>
		[Category("General")]
		public virtual Color LightColor { [MethodImpl(MethodImplOptions.NoInlining)] set => SetLightColor(value); }

		[Category("General")]
		public float LightRadius
		{
			// Reads from native each time; there is no managed copy that could fall out of step.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => LightComponent_GetLightRadius(CachedPointer);
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => SetLightRadius(value);
		}

		[Category("General")]
		public float PointRadius
		{
			// PointRadius, ConeAngle, InnerConeAngle and DirectionalSpread have getters so that
			// SetLightType_private and WorldBoundingBox can read current native values before
			// acting on them.
			get => LightComponent_GetPointRadius(CachedPointer);
			set => SetPointRadius(value);
		}

		[Category("General")]
		public float ConeAngle
		{
			get => LightComponent_GetConeAngle(CachedPointer);
			// ConeAngle and InnerConeAngle are written to native directly, with no clamping here;
			// range limits come only from SetLightType_private.
			set => LightComponent_SetConeAngle(CachedPointer, value);
		}

		[Category("General")]
		public float InnerConeAngle
		{
			get => LightComponent_GetInnerConeAngle(CachedPointer);
			set => LightComponent_SetInnerConeAngle(CachedPointer, value);
		}

		[Category("General")]
		public float DirectionalSpread
		{
			get => LightComponent_GetDirectionalSpread(CachedPointer);
			set => SetDirectionalSpread(value);
		}

		[Category("General")]
		public virtual float LightIntensity { [MethodImpl(MethodImplOptions.NoInlining)] set => SetLightIntensity(value); }

		[Category("General")]
		public float RadiosityMultiplier { [MethodImpl(MethodImplOptions.NoInlining)] set => SetRadiosityMultiplier(value); }

		[Category("General")]
		public bool CastShadows { [MethodImpl(MethodImplOptions.NoInlining)] set => SetCastShadows(value); }

		/// <summary>
		/// HasPriority writes the native generate-light-mask flag through SetGenerateLightMask.
		/// </summary>
		[Category("General")]
		public bool HasPriority { [MethodImpl(MethodImplOptions.NoInlining)] set => SetGenerateLightMask(value); }

		/// <summary>
		/// Virtual; the value lands only in lightUsage and is not sent to native.
		/// </summary>
		[Category("General")]
		public virtual Usage LightUsage { [MethodImpl(MethodImplOptions.NoInlining)] set => lightUsage = value; }

		// this manages conversion from legacy to new lights with legacy values
		// subclasses should not call this unless they know what they are doing
		// this call should be made in a mock-protected context
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetLightType_private(LightType lightType)
		{
			// Each adjustment below goes through a public property, so it is written to native at
			// once. Checks that come later in a case read the values as already rewritten.
			switch (lightType)
			{
				// legacy light type didn't look at the geometric properties of the light
				case LightType.Point:
				// Point and Spot keep their current geometry untouched.
				case LightType.Spot:
					break;
				// Directional forces a zero point radius and a 180 degree cone with no inner cone.
				// Because ConeAngle is then at least 180, WorldBoundingBox treats the light as
				// unbounded.
				case LightType.Directional:
					PointRadius = 0;
					ConeAngle = 180;
					InnerConeAngle = 0;
					break;
				// Linear turns non-positive limits into float.MaxValue: a PointRadius of 0, a cone
				// of 180 or more, and a DirectionalSpread of 0 or less all become float.MaxValue.
				// A negative cone becomes 0. For example, a cone of 200 ends as float.MaxValue, -5
				// ends as 0, and 90 is left alone.
				case LightType.Linear:
					if (PointRadius == 0)
						PointRadius = float.MaxValue;
					if (ConeAngle >= 180)
						ConeAngle = float.MaxValue;
					else if (ConeAngle < 0)
						ConeAngle = 0;
					if(DirectionalSpread <= 0)
						DirectionalSpread = float.MaxValue;
					break;
				case LightType.Area:
					// Debug.Assert only runs in debug builds. In release builds a negative cone
					// still reaches the clamp below, which keeps the angle within 0 to 180, so 250
					// becomes 180 and 45 stays 45.
					Debug.Assert(ConeAngle >= 0);
					if (ConeAngle >= 180)
						ConeAngle = 180;
					else if (ConeAngle < 0)
						ConeAngle = 0;
					break;
			}

			// The native type is set last, after the geometry above has been written.
			LightComponent_SetLightType_private(CachedPointer, lightType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLightColor(Color color)
		{
			// Passes the address of the parameter's own stack copy, which needs no pinning. That
			// address is valid only during this call, so the native side must copy the colour
			// rather than keep the pointer.
			LightComponent_SetLightColor(CachedPointer, (IntPtr)(&color));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLightRadius(float radius)
		{
			LightComponent_SetLightRadius(CachedPointer, radius);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLightIntensity(float intensity)
		{
			LightComponent_SetLightIntensity(CachedPointer, intensity);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetRadiosityMultiplier(float multiplier)
		{
			LightComponent_SetRadiosityMultiplier(CachedPointer, multiplier);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCastShadows([MarshalAs(UnmanagedType.U1)] bool castShadows)
		{
			LightComponent_SetCastShadows(CachedPointer, castShadows);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetGenerateLightMask([MarshalAs(UnmanagedType.U1)] bool generateLightMask)
		{
			LightComponent_SetGenerateLightMask(CachedPointer, generateLightMask);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDirectionalSpread(float directionalSpread)
		{
			LightComponent_SetDirectionalSpread(CachedPointer, directionalSpread);
		}

		public void SetPointRadius(float pointRadius)
		{
			LightComponent_SetPointRadius(CachedPointer, pointRadius);
		}

		/// <summary>
		/// This method is the only route in this class to the native disable-direct-lighting flag;
		/// no property wraps it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDisableDirectLighting([MarshalAs(UnmanagedType.U1)] bool disableDirectLighting)
		{
			LightComponent_SetDisableDirectLighting(CachedPointer, disableDirectLighting);
		}

		[Category("800.Advanced(Collapsed)")]
		[Experimental("That property should only be used if a proper geometric\n" +
							"representation of the light exists and is reflected.\n" +
							"Failing to have a proper reflection will render the\n" +
							"surrounding materials unrealistically rough.")]
		public bool SpecularEnabled { [MethodImpl(MethodImplOptions.NoInlining)] set => specularEnabled = value; }		

		/// <summary>
		/// Range(0, 1) is metadata; the setter stores any value as given, so
		/// EffectiveSpecularAmount returns whatever was stored.
		/// </summary>
		[Category("800.Advanced(Collapsed)")]
		[Experimental("Using that property is a hack and should be avoided as much as possible\n" +
							"as it will render surounding materials perceptibly unrealistic.\n" +
							"This property might become deprecated in the future.")]
		[Range(0, 1)]
		public float SpecularAmount { [MethodImpl(MethodImplOptions.NoInlining)] set => specularAmount = value; }

		/// <summary>
		/// Gives 0 when specular is disabled, otherwise the stored amount. For example, enabled
		/// with 0.4 gives 0.4, and disabled with 0.4 gives 0.
		/// </summary>
		public float EffectiveSpecularAmount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return specularEnabled ? specularAmount : 0; }
		}

		public virtual AxisBox3 WorldBoundingBox
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				//if the light is not active, it has no volume
				if (CachedPointer == IntPtr.Zero || !Active)
				{
					// With no native object or an inactive light, this returns a
					// default-constructed box, which stands for no volume.
					return new AxisBox3();
				}

				// For a cone, the reach to the rim is LightRadius divided by the cosine of half
				// the cone angle. With ConeAngle 60 and LightRadius 10, half is 30 degrees and
				// spotRadius is 10 / 0.866, about 11.55; with 178 degrees it grows to about 573.
				// At 180 or more the half angle is not below 90, so spotRadius is 0 instead.
				float spotRadius = ConeAngle * 0.5f < 90 ? LightRadius / MathF.Cos(Mathf.Deg2Rad(ConeAngle * 0.5f)) : 0;
				// Negative point radii count as 0.
				float pointRadius = Math.Max(0, PointRadius);
				// The box uses the larger of the two values, so with PointRadius 5 and a spot
				// value of 11.55 the half-extent is 11.55.
				float r = Math.Max(pointRadius, spotRadius);

				// A zero size, or a cone of 0 or less or of at least 180 degrees, gets a cube
				// reaching one million units from the position along each axis. This includes the
				// float.MaxValue cone that Linear sets.
				if (r == 0 || ConeAngle <= 0 || ConeAngle >= 180)
				{
					const float Infinity = 1000000;
					return new AxisBox3(GameObject.WorldPosition - new Vector3(Infinity), GameObject.WorldPosition + new Vector3(Infinity));
				}
				else
				{
					// A cube centred on the game object with half-extent r. Orientation is not
					// consulted, so it encloses the cone whichever way the light points.
					return new AxisBox3(GameObject.WorldPosition - new Vector3(r), GameObject.WorldPosition + new Vector3(r));
				}
			}
		}

		/// <summary>
		/// This and the following shadow settings are stored only in managed fields; unlike
		/// CastShadows, none is sent to the native light here.
		/// </summary>
		[Category("Shadow")]
		public EShadowMode ShadowMode { [MethodImpl(MethodImplOptions.NoInlining)] set => shadowMode = value; }

		[Category("Shadow")]
		public int ShadowResolution { [MethodImpl(MethodImplOptions.NoInlining)] set => shadowResolution = value; }

		private ProjectionMethod shadowProjection;

		[Category("Shadow")]
		public ProjectionMethod ShadowProjection { [MethodImpl(MethodImplOptions.NoInlining)] set => shadowProjection = value;
		}

		private bool shadowUseLISPSM;

		[Category("Shadow")]
		public bool UseLISPSM { [MethodImpl(MethodImplOptions.NoInlining)] set =>shadowUseLISPSM = value;
		}

		private float shadowDistance;

		[Category("Shadow")]
		public float ShadowDistance { [MethodImpl(MethodImplOptions.NoInlining)] set => shadowDistance = value;
		}

		private int shadowCascadeCount;

		[Category("Shadow")]
		[Range(1, 4)]
		public int ShadowCascadeCount { [MethodImpl(MethodImplOptions.NoInlining)] set => shadowCascadeCount = value;
		}

		private float shadowConstantBias;

		[Category("Shadow")]
		public float ShadowConstantBias { [MethodImpl(MethodImplOptions.NoInlining)] set => shadowConstantBias = value;
		}

		private float shadowNormalBias;

		[Category("Shadow")]
		public float ShadowNormalBias { [MethodImpl(MethodImplOptions.NoInlining)] set => shadowNormalBias = value;
		}

		/// <summary>
		/// Protected, and the only shadow value with a getter, so subclasses and callers can read
		/// it back.
		/// </summary>
		protected float shadowNearPlane;

		[Category("Shadow")]
		public float ShadowNearPlane
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return shadowNearPlane; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { shadowNearPlane = value; }
		}

		/// <summary>
		/// The light's place and orientation in the world: its game object's.
		/// </summary>
		public Vector3 Position { get { return GameObject.WorldPosition; } set { GameObject.WorldPosition = value; } }

		/// <summary>
		/// Like Position, it reads and writes the game object's world transform, not a value on the
		/// native light.
		/// </summary>
		public Quaternion Orientation { get { return GameObject.WorldRotation; } set { GameObject.WorldRotation = value; } }
	}
}
