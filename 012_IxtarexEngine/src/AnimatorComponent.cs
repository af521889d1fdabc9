/*
 * Wraps a native animator that drives a game object's animation. Most members are platform-invoke
 * declarations bound to "__Internal", each paired with a thin managed wrapper that passes the
 * component's self pointer and strings or structs turned into native pointers. ConstructNative
 * must set self before any instance call. Settings are kept in private fields. Dictionary and
 * ignored-target changes are marked dirty and applied only once the component is created on a game
 * object, and OnCreate replays them or else builds the root context from the database path,
 * character and package. Each OnUpdate steps the native animator by the frame delta in
 * milliseconds, and animation variables are written by int index through typed setters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>Animator Component</summary>
	[Component("Animation/Animator", false)]
	[HelpURL("https://docs.example/display/PHANTOM/Animator+Component")]
	[KeepInHeadlessMode(false)]
	public partial class AnimatorComponent : BaseAnimatorComponent, IPropertyProvider, IFastAccess
	{
		/// <summary>
		/// Backing store for the setter-only DatabasePath property; UpdateRootContext reads it,
		/// together with character and animationPackage, when it rebuilds the root context.
		/// </summary>
		private string databasePath;
		/// <summary>
		/// Only stored by RetargetingDatabasePath; SetRetargetingReference takes its own path
		/// argument and does not read this field.
		/// </summary>
		private string retargetingDatabasePath;
		private string character;
		private string animationPackage;
		private string rootStateMachine;
		/// <summary>
		/// Stored by ForceUpdateOnContextChange.
		/// </summary>
		private bool forceUpdateOnContextChange;
		/// <summary>
		/// True while a dictionary change waits for the component to be created; OnCreate checks it
		/// to decide whether UpdateDictionary must run.
		/// </summary>
		private bool dictionaryIsDirty;
		/// <summary>
		/// Set by the Dictionaries property, which then calls UpdateDictionary.
		/// </summary>
		private List<string> dictionaries;
		/// <summary>
		/// True while the ignored-target list waits to be pushed to the native filter; OnCreate
		/// replays UpdateAnimationFilter when it is set.
		/// </summary>
		private bool animationFilterIsDirty;
		/// <summary>
		/// A null list means the filter is left cleared after ResetAnimationFilter, with no target
		/// ignored.
		/// </summary>
		private List<string> ignoredTargets;
		/// <summary>
		/// The event that TriggerEvent raises; a null value makes TriggerEvent do nothing.
		/// </summary>
		private string animEventToRaise;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Matches the codes returned by AnimatorComponent_GetVariableType. The enum crosses the
		/// native boundary as its underlying int, so each number here must equal the native one.
		/// Unknown is the only negative value.
		/// </summary>
		public enum VariableType {
			Unknown = -1,
			Void = 0,
			Bool = 1, 
			Int = 2, 
			Uint = 3, 
			Float = 4,
			Color = 5, 
			Vector2 = 6, 
			Vector3 = 7, 
			Quaternion = 8, 
			String = 9, 
		}

		/// <summary>
		/// The body is empty; the native animator is created in ConstructNative, not here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AnimatorComponent()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AnimatorComponent_Disposing()
		{
		}

		/// <summary>
		/// Creates the native animator and returns its pointer, which ConstructNative passes to
		/// InitSelf.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_Construct();

		/// <summary>
		/// Takes the same int index as the typed value getters and setters below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern VariableType AnimatorComponent_GetVariableType(IntPtr self, int idx);

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDatabasePathChanged()
		{

		}

		/// <summary>The animation database path</summary>
		[FileName("Collada Databases", "*.bdae")]
		public string DatabasePath {
			// Only stores the path. The native context is rebuilt from it the next time
			// UpdateRootContext runs, from OnCreate or after a Dictionaries change.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { databasePath = value; }
		}

		/// <summary>Retargeting animation database path</summary>
		[FileName("Collada Databases", "*.bdae")]
		public string RetargetingDatabasePath {
			// Only stores the path; retargeting reaches the native side through
			// SetRetargetingReference.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { retargetingDatabasePath = value; }
		}

		/// <summary>The character name used</summary>
		[Choice("CharacterNames")]
		public string Character {
			// Only stores the name and triggers no rebuild. The Choice attribute names
			// CharacterNames by string, so renaming that property breaks the editor list.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { character = value; }
		}

		/// <summary>The animation package used</summary>
		[Choice("AnimationPackageNames")]
		public string AnimationPackage {
			// Only stores the name. Like Character, it is read by UpdateRootContext, and its
			// Choice list is bound to AnimationPackageNames by string.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { animationPackage = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_CreateRootContext_private(IntPtr self, IntPtr databasePath, IntPtr gameObject, IntPtr actor, IntPtr animPackRef);

		/// <summary>
		/// The game object arrives here already as a native pointer, so only the three strings need
		/// converting. It goes second in the native call, ahead of actor and package.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CreateRootContext_private (string databasePath, IntPtr gameObject, string actor, string animPackRef)
		{
			// Each string goes through Native.strsave, and the resulting pointer is handed
			// straight to the native call.
			IntPtr databasePath_marshalled = Native.strsave(databasePath);
			IntPtr actor_marshalled = Native.strsave(actor);
			IntPtr animPackRef_marshalled = Native.strsave(animPackRef);
			AnimatorComponent_CreateRootContext_private(self, databasePath_marshalled, gameObject, actor_marshalled, animPackRef_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_ResetRootContext_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ResetRootContext_private ()
		{
			AnimatorComponent_ResetRootContext_private(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern int AnimatorComponent_GetRootContextIdx(IntPtr self, IntPtr databasePath);

		/// <summary>
		/// Rebuilds the root context from the current databasePath, character and animationPackage
		/// fields.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateRootContext()
		{
			// The database lookup happens before the reset, and only its sign is used below.
			int rootContextIdx = AnimatorComponent_GetRootContextIdx(self, Native.strsave(databasePath));

			// The old context is dropped every time, even when no new one is built.
			ResetRootContext();

			// Example: an index of 2 with both names set builds a new context, but an index of -1,
			// or a null character or package, leaves the animator with no root context.
			if (rootContextIdx >= 0 && this.character != null && this.animationPackage != null)
			{
				CreateRootContext(this.databasePath, this.character, this.animationPackage);
			}
		}

		/// <summary>
		/// The character's context is built from its database now, with the dictionaries and ignored
		/// targets set before the component was created, marked dirty.
		/// </summary>
		protected override void OnCreate()
		{
			// Base creation runs first, before any native context work here.
			base.OnCreate();
			// UpdateDictionary resets and rebuilds the root context on its own when it gets past
			// its guard, so the else branch keeps the context from being built twice.
			if (dictionaryIsDirty)
				UpdateDictionary();
			else
				UpdateRootContext();
			// Ignored targets set before creation are pushed here; this step runs whichever branch
			// built the context above.
			if (animationFilterIsDirty)
				UpdateAnimationFilter();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnActivate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnDeactivate()
		{
		}

		/// <summary>
		/// Example: a frame delta of 0.016 s becomes 16 ms for the native step.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			// The native animator steps in milliseconds.
			Update_private((float)Time.DeltaTime.Seconds * 1000f);
		}

		/// <summary>
		/// The settings that need the native context (dictionaries, ignored targets) are applied
		/// once the component is created on its game object; until then they wait, marked dirty.
		/// </summary>
		private bool component_dependencies_resolved { get { return this.Created && this.GameObject != null; } }

		private void ResetRootContext()
		{
			ResetRootContext_private();
		}

		/// <summary>
		/// Builds the animation context of the character and package from the database, bound to
		/// this component's game object.
		/// </summary>
		private void CreateRootContext(string databasePath, string character, string animationPackage)
		{
			// GameObject must be non-null here, since its native pointer is read through the
			// INativeReference cast.
			CreateRootContext_private(databasePath, ((INativeReference)this.GameObject).Self, character, animationPackage);
		}

		private void ResetAnimationFilter()
		{
			ResetAnimationFilter_private();
		}

		/// <summary>
		/// Adds one name to the native filter. UpdateAnimationFilter calls it once per list entry
		/// after a reset, so the filter mirrors the list in order.
		/// </summary>
		private void IgnoreTarget(string name)
		{
			IgnoreTarget_private(name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Game_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
		{
		}

		/// <summary>The state machine used</summary>
		[Choice("AnimationStateMachineNames")]
		public string RootStateMachine {
			// Only stores the name in rootStateMachine. Pushing a state machine to the native side
			// goes through SetStateMachine_private, and its Choice list is bound to
			// AnimationStateMachineNames by string.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { rootStateMachine = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetStateMachine_private(IntPtr self, IntPtr stateMachine);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetStateMachine_private (string stateMachine)
		{
			IntPtr stateMachine_marshalled = Native.strsave(stateMachine);
			AnimatorComponent_SetStateMachine_private(self, stateMachine_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_RaiseEvent(IntPtr self, IntPtr eventName);

		/// <summary>
		/// Raises the event on the native animator at once; nothing on the managed side checks that
		/// the event name exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RaiseEvent (string eventName)
		{
			IntPtr eventName_marshalled = Native.strsave(eventName);
			AnimatorComponent_RaiseEvent(self, eventName_marshalled);
		}

		/// <summary>
		/// Raises the event now, or once the delay has passed on the world's clock.
		/// </summary>
		public void UpdateEvent (string eventName, Time delay = default(Time))
		{
			// A delay equal to Time.Zero raises the event synchronously. Any other delay schedules
			// a closure on World.TimeManager that captures eventName and calls RaiseEvent when it
			// fires, with the game object passed along.
			if (delay == Time.Zero)
				RaiseEvent(eventName);
			else
				World.TimeManager.Add(delay, () => RaiseEvent(eventName), GameObject);
		}

		/// <summary>
		/// Maps a variable name to an int index.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern int AnimatorComponent_GetVariableIndex(IntPtr self, IntPtr variableName);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern int AnimatorComponent_GetVariableCount(IntPtr self);

		/// <summary>
		/// U1 makes the bool cross as a single byte rather than the default four-byte BOOL; the
		/// getter below uses the same rule for its return.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_SetBoolValue(IntPtr self, int idx, [MarshalAs(UnmanagedType.U1)] bool value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_SetIntValue(IntPtr self, int idx, int value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_SetUIntValue(IntPtr self, int idx, uint value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_SetFloatValue(IntPtr self, int idx, float value);

		/// <summary>
		/// Vector, quaternion and colour values cross as pointers to marshalled data, not by value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_SetVector2Value(IntPtr self, int idx, IntPtr value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_SetVector3Value(IntPtr self, int idx, IntPtr value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_SetQuaternionValue(IntPtr self, int idx, IntPtr value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_SetColorValue(IntPtr self, int idx, IntPtr value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_SetStringValue(IntPtr self, int idx, IntPtr value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool AnimatorComponent_GetBoolValue(IntPtr self, int idx);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern int AnimatorComponent_GetIntValue(IntPtr self, int idx);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern uint AnimatorComponent_GetUIntValue(IntPtr self, int idx);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern float AnimatorComponent_GetFloatValue(IntPtr self, int idx);

		/// <summary>
		/// Struct getters write into caller-supplied memory at ret instead of returning the value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_GetVector2Value(IntPtr self, int idx, IntPtr ret);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_GetVector3Value(IntPtr self, int idx, IntPtr ret);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_GetQuaternionValue(IntPtr self, int idx, IntPtr ret);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_GetColorValue(IntPtr self, int idx, IntPtr ret);

		/// <summary>
		/// Returns a native string pointer, which a caller must convert itself.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetStringValue(IntPtr self, int idx);

		/// <summary>The global time scale, this will time scale all in engine animations.</summary>
		public float GlobalTimeScale {
			// Reads the native value on every access, with no managed copy kept.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return AnimatorComponent_GetGlobalTimeScale_private(self); }
			// Goes through GlobalTimeScale_private, which forwards the value to the native setter.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { GlobalTimeScale_private = value; }
		}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	static extern void AnimatorComponent_SetGlobalTimeScale_private(IntPtr self, float newTimeScale);

		protected float GlobalTimeScale_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { AnimatorComponent_SetGlobalTimeScale_private(self, value); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_SetRetargetingReference(IntPtr self, IntPtr databasePath);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_Reload(IntPtr self, IntPtr databasePath);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_RestoreClips_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RestoreClips_private ()
		{
			AnimatorComponent_RestoreClips_private(self);
		}

		/// <summary>
		/// The dictionary name picks which clip overrides to apply; RestoreClips_private is the
		/// native call that returns the package's own clips.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_OverrideClips_private(IntPtr self, IntPtr dictionaryName);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OverrideClips_private (string dictionaryName)
		{
			IntPtr dictionaryName_marshalled = Native.strsave(dictionaryName);
			AnimatorComponent_OverrideClips_private(self, dictionaryName_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_ResolveDictionaryClips_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ResolveDictionaryClips_private ()
		{
			AnimatorComponent_ResolveDictionaryClips_private(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_IgnoreTarget_private(IntPtr self, IntPtr name);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void IgnoreTarget_private (string name)
		{
			IntPtr name_marshalled = Native.strsave(name);
			AnimatorComponent_IgnoreTarget_private(self, name_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_ResetAnimationFilter_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ResetAnimationFilter_private ()
		{
			AnimatorComponent_ResetAnimationFilter_private(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_SetAnimSystem_private(IntPtr self, IntPtr animSystem);

		/// <summary>
		/// Write-only; the pointer is passed through as given, and the managed side does not check
		/// or keep it.
		/// </summary>
		protected IntPtr AnimSystem_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { AnimatorComponent_SetAnimSystem_private(self, value); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_Update_private(IntPtr self, float dtMs);

		/// <summary>
		/// dtMs is in milliseconds; OnUpdate converts the frame delta before calling this.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Update_private (float dtMs)
		{
			AnimatorComponent_Update_private(self, dtMs);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_LoadDatabase_private(IntPtr self, IntPtr databasePath);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void LoadDatabase_private (string databasePath)
		{
			// A null path reaches native code as a zero pointer; otherwise an ANSI copy is placed
			// on the unmanaged heap.
			IntPtr databasePathPtr = databasePath == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(databasePath);
			try
			{
				AnimatorComponent_LoadDatabase_private(self, databasePathPtr);
			}
			finally
			{
				// Runs even if the native call throws, and a zero pointer is never freed, so the
				// null case needs no special handling here.
				if (databasePathPtr != IntPtr.Zero) Marshal.FreeHGlobal(databasePathPtr);
			}
		}

		/// <summary>
		/// Count and name entry points come in pairs, and each name is fetched by a uint index.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern uint AnimatorComponent_GetCharacterCount(IntPtr self, IntPtr databasePath);

		/// <summary>
		/// Only the character listing is scoped by a database path; the package, state machine and
		/// dictionary listings take just self.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetCharacterName(IntPtr self, IntPtr databasePath, uint index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern uint AnimatorComponent_GetAnimationPackageCount(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetAnimationPackageName(IntPtr self, uint index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern uint AnimatorComponent_GetAnimationStateMachineCount(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetAnimationStateMachineName(IntPtr self, uint index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern uint AnimatorComponent_GetAnimationDictionaryCount(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetAnimationDictionaryName(IntPtr self, uint index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern float AnimatorComponent_GetGlobalTimeScale_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetCurrentStates_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetAnimationVariables_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetAnimationTrackWeightTables_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetAnimationEvents_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetCurrentClips_private(IntPtr self);

		/// <summary>
		/// The raw native pointers below are decoded by the matching public string properties.
		/// </summary>
		protected IntPtr CurrentStates_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return AnimatorComponent_GetCurrentStates_private(self); }
		}

		[TemplateIgnore(true)]
		protected IntPtr AnimationVariables_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return AnimatorComponent_GetAnimationVariables_private(self); }
		}

		[TemplateIgnore(true)]
		protected IntPtr AnimationTrackWeightTables_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return AnimatorComponent_GetAnimationTrackWeightTables_private(self); }
		}

		[TemplateIgnore(true)]
		protected IntPtr AnimationEvents_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return AnimatorComponent_GetAnimationEvents_private(self); }
		}

		[TemplateIgnore(true)]
		protected IntPtr CurrentClips_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return AnimatorComponent_GetCurrentClips_private(self); }
		}

		/// <summary>The animations variables values.</summary>
		public string AnimationVariables {
			// Each read calls into native code and decodes the result as UTF-8; a zero pointer
			// yields null rather than an exception.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Marshal.PtrToStringUTF8(AnimationVariables_private); }
		}

		/// <summary>The animations track array value.</summary>
		public string AnimationTrackWeightTables {
			// Same as AnimationVariables: a fresh native query and UTF-8 decode on every read.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Marshal.PtrToStringUTF8(AnimationTrackWeightTables_private); }
		}

		/// <summary>The animations events array.</summary>
		public string AnimationEvents {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Marshal.PtrToStringUTF8(AnimationEvents_private); }
		}

		/// <summary>The clips that are currently syncronized with the animation dictionary system locale.</summary>
		public string CurrentClips {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Marshal.PtrToStringUTF8(CurrentClips_private); }
		}

		/// <summary>Force a context update while changing dependencies instead of waiting for the next frame synchronization. This option is needed when scripting a behavior to force behavior definition before causing behavior transitions.</summary>
		public bool ForceUpdateOnContextChange {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { forceUpdateOnContextChange = value; }
		}

		/// <summary>The available animation events</summary>
		public IEnumerable<string> AnimationEventList { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>The available animation variables</summary>
		public IEnumerable<string> AnimationVariableList { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>Available character names</summary>
		[TemplateIgnore(true)]
		public Dictionary<string, string> CharacterNames { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>Available animation packages</summary>
		[TemplateIgnore(true)]
		public Dictionary<string, string> AnimationPackageNames { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>Available animation state machines</summary>
		[TemplateIgnore(true)]
		public Dictionary<string, string> AnimationStateMachineNames { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>Debug attribute to display the current states</summary>
		[TemplateIgnore(true)]
		public string CurrentStates { [MethodImpl(MethodImplOptions.NoInlining)] get { return Marshal.PtrToStringUTF8(CurrentStates_private); } }

		/// <summary>Available animation packages dictionaries</summary>
		[TemplateIgnore(true)]
		public List<string> AnimationPackageDictionaries { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Private, yet the Choice attribute on Dictionaries names it by string, so renaming it
		/// breaks that list.
		/// </summary>
		private Dictionary<string, string> DictionariesDatabase {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>Override animation package clips with custom data</summary>
		[Choice("DictionariesDatabase")]
		public List<string> Dictionaries {
			// Applies at once when the component is already created on a game object; before that,
			// UpdateDictionary only marks the change dirty for OnCreate.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { dictionaries = value; UpdateDictionary(); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateDictionary()
		{
			// The dirty flag is set before the guard, so an early return leaves the change pending
			// for OnCreate.
			this.dictionaryIsDirty = true;
			if (!component_dependencies_resolved)
			{
				return;
			}
			// Cleared before rebuilding, so a repeat call during the rebuild would start a fresh
			// pass rather than skip.
			this.dictionaryIsDirty = false;
			this.ResetRootContext();
			// UpdateRootContext also resets before it decides whether to create, so the context is
			// always dropped before any rebuild.
			this.UpdateRootContext();
			// Steps the animator once with the current frame delta, so the rebuilt context is
			// evaluated without waiting for the next frame.
			this.OnUpdate();
		}

		/// <summary>Avoid target move from animation states.</summary>
		public List<string> IgnoredTargets
		{
			// Stores the list and pushes it through UpdateAnimationFilter, which defers the push
			// until creation when needed.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { ignoredTargets = value; UpdateAnimationFilter(); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateAnimationFilter()
		{
			// Set before the guard so that OnCreate can replay the change.
			animationFilterIsDirty = true;
			if (!component_dependencies_resolved)
			{
				return;
			}
			animationFilterIsDirty = false;
			// The native filter is cleared first, so names from an earlier list do not linger.
			ResetAnimationFilter();
			// A null list leaves the filter empty; an empty list gives the same result through the
			// loop.
			if (ignoredTargets == null)
			{
				return;
			}
			// Names are passed in list order, and a repeated name is sent again each time it
			// appears.
			foreach (string key in ignoredTargets)
			{
				IgnoreTarget(key);
			}
		}

		/// <summary>
		/// Static and takes no self, so the answer does not depend on any component instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool AnimatorComponent_IsDatabaseWatcherSupported();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_OpenGlitchAGE(IntPtr databasePath);

		/// <summary>
		/// The overload that takes arguments maps to this second entry point; both take the
		/// database path as a native string pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_OpenGlitchAGE0(IntPtr databasePath, IntPtr arguments);

		/// <summary>Available animation events</summary>
		[TemplateIgnore(true)]
		public Dictionary<string, string> AnimationEventDictionnary {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>Event to be raised</summary>
		[Choice("AnimationEventDictionnary")]
		[Category("Events")]
		public string EventToRaise {
			// Only stores the name for TriggerEvent. The Choice attribute binds the editor list to
			// AnimationEventDictionnary by that exact spelling.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { animEventToRaise = value; }
		}

		/// <summary>
		/// The Verb attribute exposes this as a "Raise Event" action; it raises the stored
		/// EventToRaise name immediately, never with a delay.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Category("Events")]
		[Verb("Raise Event")]
		public void TriggerEvent()
		{
			if (animEventToRaise != null)
			{
				RaiseEvent(animEventToRaise);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool AnimatorComponent_IsRetargetingFeatureAvailable();

		/// <summary>
		/// Static, like the availability check, so it is not tied to one component instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void AnimatorComponent_EnableRetargetingFeature([MarshalAs(UnmanagedType.U1)] bool enable);


		private Dictionary<string, Type> VariablesTypes;

		#region Interfaces Implementation


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPropertyValue(string name, object value)
		{
		}

		EventHandler propertyProviderChanged;

		/// <summary>Triggered when a property was updated</summary>
		public event EventHandler PropertyProviderChanged
		{
			// Handlers are kept in the private propertyProviderChanged delegate.
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { propertyProviderChanged += value; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { propertyProviderChanged -= value; }
		}



		/// <summary>
		/// Every instance call passes self as its self argument, so this must run before
		/// any of them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void ConstructNative()
		{InitSelf(AnimatorComponent_Construct());
		}

		#endregion

		#region AnimatorComponent implementation

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetBoolValue (int idx, [MarshalAs(UnmanagedType.U1)] bool value)
		{
			// Forwards directly; the index is not range-checked on the managed side.
			AnimatorComponent_SetBoolValue(self, idx, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetIntValue (int idx, int value)
		{
			AnimatorComponent_SetIntValue(self, idx,value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetUIntValue (int idx, uint value)
		{
			AnimatorComponent_SetUIntValue(self, idx,value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetFloatValue (int idx, float value)
		{
			AnimatorComponent_SetFloatValue(self, idx,value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVector2Value (int idx, Ixtarex.Engine.Vector2 value)
		{
			// MarshalObjToPointer fills value_marshalled and returns a disposable. The using scope
			// ends right after the native call, which bounds the lifetime of whatever it set up.
			IntPtr value_marshalled;
			using (MarshalingUtils.MarshalObjToPointer(value, out value_marshalled))
				AnimatorComponent_SetVector2Value(self, idx,value_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVector3Value (int idx, Ixtarex.Engine.Vector3 value)
		{
			IntPtr value_marshalled;
			// Same pattern as SetVector2Value: the pointer is meant for the duration of this one
			// native call.
			using (MarshalingUtils.MarshalObjToPointer(value, out value_marshalled))
				AnimatorComponent_SetVector3Value(self, idx,value_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetQuaternionValue (int idx, Ixtarex.Engine.Quaternion value)
		{
			IntPtr value_marshalled;
			using (MarshalingUtils.MarshalObjToPointer(value, out value_marshalled))
				AnimatorComponent_SetQuaternionValue(self, idx,value_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetColorValue (int idx, Ixtarex.Engine.Color value)
		{
			IntPtr value_marshalled;
			using (MarshalingUtils.MarshalObjToPointer(value, out value_marshalled))
				AnimatorComponent_SetColorValue(self, idx,value_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetStringValue (int idx, string value)
		{
			// Strings take the Native.strsave route instead of the disposable pattern the struct
			// setters use.
			IntPtr value_marshalled = Native.strsave(value);
			AnimatorComponent_SetStringValue(self, idx,value_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetRetargetingReference (string databasePath)
		{
			// Takes the path as an argument; the RetargetingDatabasePath field is not consulted.
			IntPtr databasePath_marshalled = Native.strsave(databasePath);
			AnimatorComponent_SetRetargetingReference(self, databasePath_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reload (string databasePath)
		{
			// Reload works from the path given here, independent of the stored DatabasePath.
			IntPtr databasePath_marshalled = Native.strsave(databasePath);
			AnimatorComponent_Reload(self, databasePath_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern uint AnimatorComponent_GetTakeCount(IntPtr self);

		/// <summary>
		/// Take and clip names follow the same count-then-index pattern as the listings above.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetTakeName(IntPtr self, uint index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern uint AnimatorComponent_GetClipCount(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr AnimatorComponent_GetClipName(IntPtr self, uint index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OpenGlitchAGE (string databasePath)
		{
			// Static and takes no self, so it can be called without a component; the two overloads
			// map to two separate native entry points.
			IntPtr databasePath_marshalled = Native.strsave(databasePath);
			AnimatorComponent_OpenGlitchAGE(databasePath_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OpenGlitchAGE (string databasePath, string arguments)
		{
			IntPtr databasePath_marshalled = Native.strsave(databasePath);
			IntPtr arguments_marshalled = Native.strsave(arguments);
			AnimatorComponent_OpenGlitchAGE0(databasePath_marshalled, arguments_marshalled);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void EnableRetargetingFeature([MarshalAs(UnmanagedType.U1)] bool enable)
		{
			// Forwards the flag with the same one-byte bool marshalling as the extern.
			AnimatorComponent_EnableRetargetingFeature(enable);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		#endregion
	}
}
