/*
 * Wraps a native particle system reached through Cdecl entry points. ConstructNative creates the
 * native object and mirrors its material buffers as managed Material objects found through
 * NativeManager. It also indexes each kernel under every parameter name that kernel exposes,
 * seeding parameters with null for the same names. SetPropertyValue records values for known names
 * and forwards them to the owning kernel through ApplyParameter, except while
 * applyParametersOnCreate is set, when OnCreate replays the recorded values instead.
 * OverrideMaterial writes one material into every native buffer, replaces the managed list and
 * raises OnMaterialsChanged.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[RequiredSystem (typeof (LightManagerComponent))]
	[KeepInHeadlessMode (false)]
	[Component					("Graphics/Particles/ParticleSystem3", autoCreate:true)]
	public class
	ParticleSystem3Component
	:	SceneNodeComponent
	,	IMaterialProvider
	,	Util.IPropertyProvider
	,	IBounded
	,	IFastAccess
	{
	#region Methods

		#region Native access
		/// <summary>
		/// Resolved from the running process itself ("__Internal") rather than from a separate
		/// library. Every import here except this constructor takes the native pointer as its first
		/// argument.
		/// </summary>
		[DllImport	("__Internal",							CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl	(MethodImplOptions.NoInlining)]
		static extern
		System.IntPtr
		ParticleSystem3Component_Construct		();

		[DllImport	("__Internal",							CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl	(MethodImplOptions.NoInlining)]
		static extern
		ParticleAnimationSchedule
		ParticleSystem3Component_GetAnimationSchedule
		(
			System.IntPtr self
		);

		[DllImport	("__Internal",							CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl	(MethodImplOptions.NoInlining)]
		static extern
		void
		ParticleSystem3Component_SetAnimationSchedule
		(
			System.IntPtr self,
			ParticleAnimationSchedule value
		);

		[DllImport	("__Internal",							CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl	(MethodImplOptions.NoInlining)]
		static extern
		float
		ParticleSystem3Component_GetTimeScale
		(
			System.IntPtr self
		);

		[DllImport	("__Internal",							CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl	(MethodImplOptions.NoInlining)]
		static extern
		void
		ParticleSystem3Component_SetTimeScale
		(
			System.IntPtr self,
			float value
		);

		[DllImport	("__Internal",							CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl	(MethodImplOptions.NoInlining)]
		static extern
		int
		ParticleSystem3Component_GetMaterialCount_private
		(
			System.IntPtr self
		);

		[DllImport	("__Internal",							CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl	(MethodImplOptions.NoInlining)]
		static extern
		System.IntPtr
		ParticleSystem3Component_GetMaterial_private
		(
			System.IntPtr self,
			int bufferIndex
		);

		[DllImport	("__Internal",							CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl	(MethodImplOptions.NoInlining)]
		static extern
		void
		ParticleSystem3Component_SetMaterial_private
		(
			System.IntPtr self,
			int bufferIndex,
			System.IntPtr handle
		);

		[DllImport	("__Internal",							CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl	(MethodImplOptions.NoInlining)]
		static extern
		int
		ParticleSystem3Component_GetKernelCount_private
		(
			System.IntPtr self
		);

		[DllImport	("__Internal",							CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl	(MethodImplOptions.NoInlining)]
		static extern
		System.IntPtr
		ParticleSystem3Component_GetKernel_private
		(
			System.IntPtr self,
			int bufferIndex
		);

		#endregion // Native access

		#region Material
		public
		IEnumerable <Material>
		Materials
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				// The field is read on each step, so a lazy enumeration switches to a list that
				// OverrideMaterial replaces midway. Indices follow the managed list, which can be
				// shorter than the native buffer count.
				for (int bufferIndex=0; bufferIndex<materials.Count;)
					yield return materials[bufferIndex++];
			}
		}

		public
		event System.EventHandler
		OnMaterialsChanged
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			add		{ OnMaterialChangedDelegate += value; }
			[MethodImpl (MethodImplOptions.NoInlining)]
			remove	{ OnMaterialChangedDelegate -= value; }
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public
		void
		OverrideMaterial (
			string		name						,
			Material	material					,
			bool		keepOriginalParameters
		)
		{
			// Every buffer of the system takes the material, as a mesh's do.
			int count = ParticleSystem3Component_GetMaterialCount_private (CachedPointer);
			// The buffer count comes from native code rather than from materials, so buffers that
			// had no managed Material are written too; a null material throws at Handle once count
			// is above zero.
			for (int bufferIndex=0; bufferIndex<count; bufferIndex++)
				SetMaterial_private (bufferIndex, material.Handle);
			// Rebuilt after the native writes and before the event, so handlers reading Materials
			// see count copies of the new material. With count 0 the list becomes empty and the
			// event still fires.
			materials = new List <Material> (System.Linq.Enumerable.Repeat (material, count));
			OnMaterialChangedDelegate?.Invoke (this, System.EventArgs.Empty);
		}
		#endregion

		#region IPropertyProvider
		[MethodImpl (MethodImplOptions.NoInlining)]
		public
		void
		SetPropertyValue (
			string		name		,
			object		value
		)
		{
			// Only names registered by ConstructNative are accepted; any other name is dropped
			// without notice.
			if (!parameters.ContainsKey (name))
				return;

			// Stored even when SetParameterValue defers, so that ApplyParameters can replay it
			// later.
			parameters [name] = value;
			SetParameterValue (name, value);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void
		SetParameterValue (
			string		name			,
			object		value
		)
		{
			if (applyParametersOnCreate)
				return;

			// ConstructNative gives kernels and parameters the same keys, so after the check in
			// SetPropertyValue this lookup finds a kernel, and the same name selects the parameter
			// within it.
			ApplyParameter (kernels[name].GetParameter (name), name, value);
		}
		#endregion

		#region Construction / parametrization

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override
		void
		OnCreate ()
		{
			// Apply material parameters
			if (applyParametersOnCreate)
			{
				// Done only once, the first time the particle system is created; the flag is
				// cleared first so that the recorded values reach the kernels.
				applyParametersOnCreate = false;
				
				ApplyParameters ();
			}

			base.OnCreate ();
		}

		/// <summary>
		/// Enumerating parameters directly works because SetParameterValue only reads kernels and
		/// never changes parameters.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		void
		ApplyParameters ()
		{
			// Names never given a value (null) keep the kernel's own.
			foreach (var property in parameters)
				if (property.Value != null)
					SetParameterValue (property.Key, property.Value);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void
		ApplyParameter (
			IKernelParameter	parameter			,
			string				name				,
			object				value
		)
		{
			// The value goes to the kernel through the setter of its type.
			switch (value)
			{
				// Type patterns match exact types: a double such as 0.5 falls to the default and
				// throws, while 0.5f goes to the float setter. A bool is sent as an int, true as
				// 1.
				case int v:			parameter.SetValue (v); break;
				case float v:		parameter.SetValue (v); break;
				case bool v:		parameter.SetValue (v ? 1 : 0); break;
				case Vector2 v:		parameter.SetValue (v); break;
				case Vector3 v:		parameter.SetValue (v); break;
				case Vector4 v:		parameter.SetValue (v); break;
				case Matrix4 v:		parameter.SetValue (v); break;
				case Color v:		parameter.SetValue (v); break;
				case Color32 v:		parameter.SetValue (v); break;
				case PS3Sampler v:	parameter.SetValue (v); break;
				case Texture v:		parameter.SetValue (v); break;
				case int[] v:		parameter.SetValue (v); break;
				case float[] v:		parameter.SetValue (v); break;
				case Vector2[] v:	parameter.SetValue (v); break;
				case Vector3[] v:	parameter.SetValue (v); break;
				case Vector4[] v:	parameter.SetValue (v); break;
				case Matrix4[] v:	parameter.SetValue (v); break;
				// A null value also lands here, which is why ApplyParameters skips nulls.
				// SetPropertyValue with null after creation stores the null and then throws.
				default: throw new System.ArgumentException ("No kernel parameter takes a " + (value == null ? "null" : value.GetType ().Name) + " (" + name + ").", nameof (value));
			}
		}
		#endregion

		#region IPropertyProvider
		public
		event
		System.EventHandler
		PropertyProviderChanged
		{
			// Kept in its own delegate, apart from OnMaterialsChanged, so OverrideMaterial does
			// not raise it.
			[MethodImpl (MethodImplOptions.NoInlining)]
			add		{ OnMaterialKernelChangedDelegate += value; }
			[MethodImpl (MethodImplOptions.NoInlining)]
			remove	{ OnMaterialKernelChangedDelegate -= value; }
		}
		#endregion // IPropertyProvider

		#region Native delegate constructor

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override
		void
		ConstructNative ()
		{
			// Material handles that NativeManager does not resolve to a Material are skipped, so
			// materials can hold fewer entries than there are native buffers.
			CachedPointer = ParticleSystem3Component_Construct ();

			// The native system's materials, and its kernels under the names of their parameters.
			for (int bufferIndex=0; bufferIndex<ParticleSystem3Component_GetMaterialCount_private (self); bufferIndex++)
				if (NativeManager.Instance ().Find (ParticleSystem3Component_GetMaterial_private (self, bufferIndex)) is Material material)
					materials.Add (material);
			for (int bufferIndex=0; bufferIndex<ParticleSystem3Component_GetKernelCount_private (self); bufferIndex++)
			{
				var kernel = new PS3Kernel (ParticleSystem3Component_GetKernel_private (self, bufferIndex), true);
				foreach (string name in kernel.ParameterNames)
				{
					// A name exposed by two kernels ends up mapped to the later kernel; null marks
					// a parameter that has no value yet.
					kernels [name] = kernel;
					parameters [name] = null;
				}
			}
		}
			
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected
		void
		SetMaterial_private (int bufferIndex, System.IntPtr handle)
		{
			ParticleSystem3Component_SetMaterial_private(self, bufferIndex, handle);
		}

		#endregion // Native delegate constructor

	#endregion

	#region Properties
	
		public
		ParticleAnimationSchedule
		AnimationSchedule
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				// Write-only here: the value goes straight to native code and nothing is kept on
				// the managed side.
				ParticleSystem3Component_SetAnimationSchedule (CachedPointer, value);
			}
		}
		
		public
		float
		TimeScale
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				ParticleSystem3Component_SetTimeScale (CachedPointer, value);
			}
		}
	#endregion
	
	#region Data

		List <Material>
		materials = new List <Material> ();

		System.EventHandler
		OnMaterialChangedDelegate;
		

		bool
		applyParametersOnCreate	;

		System.EventHandler
		OnMaterialKernelChangedDelegate;


		// Parameters
		Dictionary <string, PS3Kernel>
		kernels = new Dictionary <string, PS3Kernel> ();

		/// <summary>
		/// Last value set for each parameter name, or null until one is set; its keys match those
		/// of kernels.
		/// </summary>
		Dictionary <string, object>
		parameters = new Dictionary <string, object> ();
		
	#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue
		(
			int			token	,
			int			level	,
			object		value
		)
		{
			// No token is handled, so every call throws with the token and level in the message.
			switch (token)
			{
			default: throw new System.Exception ("Fast access token not handled : " + token + " (level=" + level + ")");
			}
		}

		static
		Dictionary <FastTokenKey, int>
		__FastAccessMap;
	}
}
