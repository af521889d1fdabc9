/*
 * Wraps a native animation binder as an engine component. Almost every property and method
 * forwards to a native function, passing the handle `self` that ConstructNative stores. The
 * lifecycle overrides call Initialize on start and native activate on activation, and they stop
 * looping and playback before native deactivation. The file-name and clip-name setters record
 * change flags that IsDirty reports; a clip name becomes an index through currentClip_Values
 * before it reaches native code. CreateUniqueID derives an eight-character UID by hashing twice
 * with MD5 and stores it in LegacyData, where BindAnimationToNode reads it; string arguments
 * travel to native code as ANSI buffers that are freed after each call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Object = System.Object;
using Random = System.Random;

namespace Ixtarex.Engine
{
	[Component( "Animation/Animation Binder", false )]
	public class AnimationBinderComponent : BaseAnimatorComponent, IAnimator, IBakeable, ICinematicPlayable, IFastAccess
	{
		/// <summary>
		/// Shared by every instance and seeded once, when the type is initialized, from the current
		/// clock ticks narrowed from long to int.
		/// </summary>
		static			Random									random
			= new Random( (int)DateTime.Now.Ticks );
		
		/// <summary>
		/// Default is the first member, so it is the value an uninitialized field of this type
		/// holds.
		/// </summary>
		public enum		InterpolationModeType
		{
			Default,
			Step,
			Linear,
			KeySnap,
		}

		// loading animations

			bool							isCreated;
			/// <summary>
			/// Candidate animation file names; Filename takes the first entry that is neither null
			/// nor empty, so order matters.
			/// </summary>
			List<string>	               	filenames;
			/// <summary>
			/// Set by the Filenames setter and read by IsDirty.
			/// </summary>
			bool							filenamesChanged;
			bool							currentClipChanged;
			/// <summary>
			/// Backing delegate for the OnLoaded event; the event accessors combine handlers into
			/// it and remove them from it.
			/// </summary>
			Action<bool>					onLoaded;

		[Ixtarex.Util.FileName( "Bdae animation", "*.bdae" )]
		public List<string>					Filenames
		{
			set
			{
				// The list reference is stored as given, so later changes a caller makes to that
				// list are seen by Filename.
				filenames = value;
				filenamesChanged = true;
				// A falsy gameObject yields null here, so the check below fails and Initialize is
				// skipped.
				var		componentInstance
					= gameObject ? gameObject.GetComponent<AnimationBinderComponent>() : null;
				// Initialize runs only when a binder component is found and belongs to this same
				// game object; the flag above is set either way.
				if( componentInstance && componentInstance.gameObject == gameObject )
				{
					Initialize();
				}
			}
		}
		
		/// <summary>
		/// The Choice attribute names CurrentClipName_Values as the source of the selectable
		/// options.
		/// </summary>
		[Ixtarex.Util.Choice( "CurrentClipName_Values" )]
		[Ixtarex.Util.AnimationClip]
		public string						CurrentClipName
		{
			set
			{
				// The flag is raised before the lookup, so IsDirty reports a change even when the
				// clip is not applied below.
				currentClipChanged = true;
				var		componentInstance = !gameObject
					? null : gameObject.GetComponent<AnimationBinderComponent>();
				if( componentInstance && componentInstance.gameObject == gameObject )
				{
					// The name is turned into an index through the dictionary indexer, which
					// throws KeyNotFoundException for a name that is not a key and
					// NullReferenceException while the map is null.
					CurrentClip_private = currentClip_Values[ value ];
				}
			}
		}
		/// <summary>
		/// Maps each clip name to its clip index, which is the value passed on to the native
		/// current-clip setter.
		/// </summary>
		Dictionary<string, int>			currentClip_Values;
		Dictionary<string, string>		CurrentClipName_Values
		{
			get
			{
				// Builds an identity map of the clip names, for example {"walk":0,"run":1} gives
				// {"walk":"walk","run":"run"}; it yields null while the map is null.
				return currentClip_Values?.Keys.ToDictionary( k => k, k => k );
			}
		}

		public event Action<bool>				OnLoaded
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			add
			{
				onLoaded += value;
			}

			[MethodImpl( MethodImplOptions.NoInlining )]
			remove
			{
				onLoaded -= value;
			}
		}

		[Browsable( false )]
		public bool						GenerateUniqueID
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
			}
		}

		public bool						RandomizeTimeOffset
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
			}
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			// Cleared after the base creation step has run.
			isTrack = false;
			// The culler found on the same game object is cached here once at creation, and later
			// components added to the object are not picked up.
			animCullerComp = gameObject.GetComponent<AnimationCullerComponent>();			
		}

		public override void OnStart()
		{
			base.OnStart();
			// Runs after the base start, and does nothing while no non-empty file name is set.
			Initialize();
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		
		public override void OnStop()
		{
			base.OnStop();
			// Cleared only after the base stop has run.
			isCreated = false;
		}
		
		public override void OnActivate()
		{
			base.OnActivate();
			Activate_private();
		}
		
		public override void OnDeactivate()
		{
			// Looping is switched off and the time scale set to zero through native calls before
			// native deactivation and before the base deactivation.
			Loop = false;
			TimeScale = 0f;
			Deactivate_private();
			base.OnDeactivate();
		}

		public void SetAnimationFilter()
		{
		}

		private void Load()
		{
			// Without a usable file name there is nothing to load.
			if( String.IsNullOrEmpty( Filename ) )
			{
				return;
			}
		}

		void IFastAccess.SetFastValue( Int32 token, Int32 level, Object value )
		{
			FastTokenKey key = new FastTokenKey(token, level);
			// For a key that is absent, the case value falls back to the raw token.
			if( !AnimationBinderComponent.__FastAccessMap.TryGetValue(key, out int __FastCastCase))
			{
				__FastCastCase = token;
			}

			// The matching token assigns LegacyData by casting value, which throws
			// InvalidCastException for an object of another type; any other token leaves the
			// component unchanged.
			switch (token)
			{
				case 0x1d0195e0:
					this.LegacyData = (AnimationComponentLegacyData)value;
					break;
				default:
					break;
			}
		}

		private string AnimationPackageFilename
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return Filename;
			}
		}
		
		string Filename
		{
			get
			{
				// Example: {"", null, "a.bdae", "b.bdae"} gives "a.bdae"; a null list, or one
				// holding only null or empty entries, gives null.
				if( filenames == null ) return null;
				var		ss = filenames.Where( f => !String.IsNullOrEmpty( f ) );
				return ss.FirstOrDefault();
			}
		}

		bool							useBaseFileName;
		/// <summary>
		/// A newline followed by spaces; Indent2 indents further than Indent1.
		/// </summary>
		const string					Indent1 = "\n                    ";
		const string					Indent2 = "\n                            ";
		public bool UseBaseFileName
		{
			set
			{
				useBaseFileName = value;
				// Initialize runs on every assignment, even when the value is unchanged.
				Initialize();
			}
		}

		/// <summary>
		/// The filter track lists are stored by reference by their setters and are not sent to
		/// native code in this class.
		/// </summary>
		List<string>					filterPositionTracks;
		
		List<string>					filterRotationTracks;
		
		public List<string>				FilterPositionTracks
		{
			set
			{
				filterPositionTracks = value;
			}
		}

		public List<string>				FilterRotationTracks
		{
			set
			{
				filterRotationTracks = value;
			}
		}

		private void ResetUid()
		{
			var	val = gameObject
				.GetComponent<AnimationBinderComponent>();
			if( val )
			{
				// The UID is cleared first because CreateUniqueID returns at once while a UID is
				// already present, so this forces a fresh one.
				LegacyData.UID = null;
				CreateUniqueID();
			}
		}

		private void CreateUniqueID()
		{
			// A UID that is already set is kept, which makes repeated calls cheap and keeps the
			// value stable.
			if( !string.IsNullOrEmpty( LegacyData?.UID ) ) return;
			using( MD5 md5 = MD5.Create() )
			{
				StringBuilder sBuilder = new StringBuilder();
				Byte[] data;
				// With no file name, the UID is derived from the transform's name, position,
				// negated y scale and rotation instead.
				if( string.IsNullOrEmpty( Filename ) )
				{
					Transform transform = gameObject.transform;
					var	yScaleUp = transform.localScale.y * -1f;
					// The interpolated numbers use the current culture's formatting, and each
					// UTF-16 char is narrowed to its low byte, so the same transform can hash
					// differently under different culture settings.
					var	test = $"{transform.name}_{transform.position.x}_{transform.position.y}_{transform.position.z}_{yScaleUp}_{transform.rotation.X}_{transform.rotation.Y}_{transform.rotation.Z}_{transform.rotation.W}"
						.Select( x => (byte)x );
					data = test.ToArray();
				}
				else
				{
					// With a file name, the UID depends only on that name, so binders that share a
					// file get the same UID.
					data = this.AnimationPackageFilename
						.Select( x => (byte)x )
						.ToArray();
				}
				
				data = md5.ComputeHash( data );
				// Each of the 16 hash bytes is written as an unpadded decimal number, for example
				// bytes 7, 200, 15 give "720015"; 16 bytes give 16 to 48 digits, so taking 8
				// characters never runs short.
				data.ForEach( delegate( byte x ) { sBuilder.Append( "" + x ); } );
				data = sBuilder.ToString().Substring( 0, 8)
					.Select( x => (byte)x )
					.ToArray();
				// The first eight digits are hashed a second time and rendered the same way, so
				// the stored UID is always eight decimal digits.
				data = md5.ComputeHash( data );
				sBuilder.Clear();
				data.ForEach( delegate( byte x ) { sBuilder.Append( "" + x ); } );
				LegacyData.UID = sBuilder.ToString().Substring( 0, 8 );
			}
		}

		private void ConvertToColladaRootNode()
		{
		}

		/// <summary>
		/// Converts given input path to a valid .dae file with the outputPath.
		/// </summary>
		private void ConvertDAE( string inputPath, string outputPath )
		{
		}

		private void Initialize()
		{
			if( string.IsNullOrEmpty( Filename ) ) return;
		}

		public bool							IsDirty
		{
			get
			{
				// Either pending change flag makes the component dirty; both flags are set by the
				// property setters.
				if( this.filenamesChanged ) return true;
				if( this.currentClipChanged ) return true;

				return false;
			}
		}

		[Verb]
		public void Bake()
		{
		}

		/// <summary>
		/// Binds the animation to the scene node, placing in its hierarchy all bones found in the animation
		/// file
		/// </summary>
		/// <param name="animatorNode">Scene node that the animation bones will be attached to</param>
		private void BindAnimationToNode( IntPtr animatorNode, bool isAnimPackage, string uid=null )
		{
			// Without a caller-supplied UID, the one kept in LegacyData is used, generated first
			// if it is empty.
			if( string.IsNullOrEmpty( uid ) )
			{
				// if uid is not specified, an uid will have to be used
				// therefore, we compute this uid to save time
				CreateUniqueID();
				uid = this.LegacyData.UID;
			}
			BindAnimationToNode_private( gameObject, animatorNode, isAnimPackage, uid );
		}

		void ICinematicPlayable.BeginPlay()
		{
		}

		void ICinematicPlayable.Play( float absoluteTime, float relativeTime )
		{
		}

		void ICinematicPlayable.EndPlay()
		{
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern IntPtr AnimationBinderComponent_Construct();
		protected override void ConstructNative()
		{
			// The returned native handle is passed as the first argument of every later native
			// call in this class, so this must run before any of them.
			this.self = AnimationBinderComponent_Construct();
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_BindAnimationToNode_private( IntPtr self, IntPtr gameObject, IntPtr animatorSet, [MarshalAs(UnmanagedType.U1)] bool isAnimPackage, IntPtr UID );
		protected void BindAnimationToNode_private( IntPtr gameObject, IntPtr animatorSet, bool isAnimPackage, string UID )
		{
			// The string is copied into unmanaged ANSI memory that the native call can read, and
			// the finally block frees it even when the call throws.
			IntPtr uidPtr = Marshal.StringToHGlobalAnsi( UID );
			try
			{
				AnimationBinderComponent_BindAnimationToNode_private(this.self, gameObject, animatorSet, isAnimPackage, uidPtr);
			}
			finally
			{
				Marshal.FreeHGlobal( uidPtr );
			}
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_SetAnimationDictionary_private( IntPtr self, IntPtr animationDictionary );
		protected void SetAnimationDictionary_private( IntPtr animationDictionary )
		{
			AnimationBinderComponent_SetAnimationDictionary_private(this.self, animationDictionary);
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_SetAnimationFilter( IntPtr self, IntPtr trackUID, [MarshalAs(UnmanagedType.U1)] bool filterPosition, [MarshalAs(UnmanagedType.U1)] bool filterRotation, [MarshalAs(UnmanagedType.U1)] bool enablePosition, [MarshalAs(UnmanagedType.U1)] bool enableRotation );
		/// <summary>
		///  Modify animator track filter for given bone on the current scene node,
		///  also specify which component types (position/rotation) to filter
		/// </summary>
		public void SetAnimationFilter( string trackUID, bool filterPosition, bool filterRotation, bool enablePosition, bool enableRotation )
		{
			// Same marshaling pattern as the UID: the buffer stays valid only for the duration of
			// the native call.
			IntPtr trackPtr = Marshal.StringToHGlobalAnsi( trackUID );
			try
			{
				AnimationBinderComponent_SetAnimationFilter(this.self, trackPtr, filterPosition, filterRotation, enablePosition, enableRotation);
			}
			finally
			{
				Marshal.FreeHGlobal( trackPtr );
			}
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_EnableAnimationFilter( IntPtr self );
		/// <summary>
		/// Enables filtering on the current scene node animator
		/// </summary>
		public void EnableAnimationFilter()
		{
			AnimationBinderComponent_EnableAnimationFilter(this.self);
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_DisableAnimationFilter( IntPtr self );
		/// <summary>
		/// Disables filtering on the current scene node animator
		/// </summary>
		public void DisableAnimationFilter()
		{
			AnimationBinderComponent_DisableAnimationFilter(this.self);
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_ResetAnimationFilter( IntPtr self );
		/// <summary>
		/// Resets animator track filter on the current scene node
		/// </summary>
		public void ResetAnimationFilter()
		{
			AnimationBinderComponent_ResetAnimationFilter(this.self);
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern IntPtr AnimationBinderComponent_GetClipName( IntPtr self, int idx );
		/// <summary>
		/// Gets the name of a specific clip.
		/// </summary>
		/// <param name="idx">The clip index.</param>
		public string GetClipName( int idx )
		{
			// The native ANSI string is copied into a managed string and interned, so repeated
			// lookups of one clip name share a single instance.
			return string.Intern( Marshal.PtrToStringAnsi( AnimationBinderComponent_GetClipName( this.self, idx ) ) );
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern int AnimationBinderComponent_GetClipIndex( IntPtr self, IntPtr name );
		/// <summary>
		/// Gets the index of a specific clip.
		/// </summary>
		/// <param name="name">The name of the clip.</param>
		public int GetClipIndex( string name )
		{
			IntPtr namePtr = Marshal.StringToHGlobalAnsi( name );
			try
			{
				// The index is produced before the finally block frees the name buffer.
				return AnimationBinderComponent_GetClipIndex( this.self, namePtr );
			}
			finally
			{
				Marshal.FreeHGlobal( namePtr );
			}
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern int AnimationBinderComponent_GetClipCount( IntPtr self );
		/// <summary>
		/// Get number of clips
		/// </summary>
		public int ClipCount
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				// Queried from native code on every read rather than cached.
				return AnimationBinderComponent_GetClipCount( this.self );
			}
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_SetCurrentClip_private( IntPtr self, int value );
		/// <summary>
		/// Set current clip index
		/// </summary>
		protected int CurrentClip_private
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				// Write-only from managed code; CurrentClipName is the public path that reaches it
				// after mapping a name to an index.
				AnimationBinderComponent_SetCurrentClip_private( this.self, value );
			}
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern int AnimationBinderComponent_GetCurrentClip_private( IntPtr self );
		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern float AnimationBinderComponent_GetCurrentClipLength( IntPtr self );
		/// <summary>
		/// Get the length of the current animation clip in milliseconds
		/// </summary>
		[Scriptable]
		public float CurrentClipLength
		{
			get
			{
				return AnimationBinderComponent_GetCurrentClipLength( this.self );
			}
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool AnimationBinderComponent_HasAnimationTrackOfType( IntPtr self, glitch.collada.SChannel.Type type );
		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern float AnimationBinderComponent_GetClipStartTime( IntPtr self, int idx );
		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern float AnimationBinderComponent_GetClipEndTime( IntPtr self, int idx );
		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool AnimationBinderComponent_WillReachEndAnimation( IntPtr self, float deltaMs );
		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_SetTimeMS( IntPtr self, float value );
		/// <summary>
		/// Set the current time in milliseconds in the range 0 to CurrentClipLength
		/// </summary>
		[Range("TimeMSMin", "CurrentClipLength")]
		public float TimeMS
		{
			// The Range attribute names TimeMSMin and CurrentClipLength as the editor bounds; the
			// setter itself passes the value to native code without clamping.
			set
			{
				AnimationBinderComponent_SetTimeMS( this.self, value );
			}
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern float AnimationBinderComponent_GetTimeMS( IntPtr self );
		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern float AnimationBinderComponent_GetTimeMSMin( IntPtr self );
		/// <summary>
		/// Get the buffered value of TimeMSMin
		/// </summary>
		public float TimeMSMin
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return AnimationBinderComponent_GetTimeMSMin( this.self );
			}
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_SetTime( IntPtr self, float value );
		/// <summary>
		/// Set the current time
		/// </summary>
		public float Time
		{
			set
			{
				// Forwarded unchanged to native code, separate from the millisecond setter TimeMS.
				AnimationBinderComponent_SetTime( this.self, value );
			}
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern float AnimationBinderComponent_GetTime( IntPtr self );
		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool AnimationBinderComponent_GetLoop_private( IntPtr self );
		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_SetLoop_private( IntPtr self, [MarshalAs(UnmanagedType.U1)] bool loop );
		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern float AnimationBinderComponent_GetTimeScale( IntPtr self );
		public float TimeScale
		{
			set
			{
				// OnDeactivate sets this to zero to halt playback.
				AnimationBinderComponent_SetTimeScale( this.self, value );
			}
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_SetTimeScale( IntPtr self, float timeScale );
		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern float AnimationBinderComponent_GetClipLength( IntPtr self, int clip );
		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_Activate_private( IntPtr self );
		protected void Activate_private()
		{
			AnimationBinderComponent_Activate_private(this.self);
		}

		[DllImport( "__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl( MethodImplOptions.NoInlining )]
		static extern void AnimationBinderComponent_Deactivate_private( IntPtr self );
		protected void Deactivate_private()
		{
			AnimationBinderComponent_Deactivate_private(this.self);
		}

		// Properties
		public bool							Loop
		{
			set
			{
				// Goes through Loop_private so that the cached field and the native state are
				// updated together.
				Loop_private = value;
			}
		}

		/// <summary>
		/// Mirrors the last loop value sent to native code.
		/// </summary>
		bool			loop;
		protected bool							Loop_private
		{
			set
			{
				// Cached before the native call, so the field holds the new value even if that
				// call fails.
				loop = value;
				AnimationBinderComponent_SetLoop_private( this.self, value );
			}
		}

		/// <summary>
		/// Filled by OnCreate from the same game object.
		/// </summary>
		public AnimationCullerComponent		animCullerComp;

		/// <summary>
		/// Maps a token and level pair to a case value for SetFastValue; the static constructor
		/// fills it.
		/// </summary>
		static readonly Dictionary<FastTokenKey, int> __FastAccessMap;
		static AnimationBinderComponent()
		{
			// Filled in a local first and assigned once complete, so the readonly field is only
			// ever seen fully populated.
			var __LocalFastAccessMap = new Dictionary<FastTokenKey, int>();
			// A single entry at level 0, whose key token and case value are the same number.
			__LocalFastAccessMap.Add(new FastTokenKey(-527764000, 0), -527764000);
			AnimationBinderComponent.__FastAccessMap = __LocalFastAccessMap;
		}
	}
}
