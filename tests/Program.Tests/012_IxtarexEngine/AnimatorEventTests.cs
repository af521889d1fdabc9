using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// An animation event names the object whose animator raised it and the clip that was
	/// playing, so one handler shared by several animators (the global one) tells their events apart.
	/// </summary>
	public unsafe class AnimatorEventTests
	{
		[Fact]
		public void TheGlobalHandlerHearsWhichObjectRaisedEachEvent()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			var heard = new List<string>();
			var first = new GameObject("First").AddComponent<Animator>();
			var second = new GameObject("Second").AddComponent<Animator>();
			// Other tests' animators may raise events meanwhile: only these two are recorded.
			AnimatorEventHandler handler = (sender, e) =>
			{
				if (sender == first || sender == second)
					heard.Add(e.GameObject.Name + ":" + e.ClipName + ":" + e.Name);
			};

			first.Play("jump");
			BaseAnimatorComponent.GlobalEventHandler += handler;
			try
			{
				first.Send("hit");
				second.Send(AnimatorEventArgs.ClipEnd);
			}
			finally
			{
				BaseAnimatorComponent.GlobalEventHandler -= handler;
			}

			Assert.Equal(new[] { "First:jump:hit", "Second::" + AnimatorEventArgs.ClipEnd }, heard);
		}

		static readonly List<string> nativeCalls = new List<string>();

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void IgnoreTarget(IntPtr self, IntPtr name) { nativeCalls.Add("ignore " + Marshal.PtrToStringUTF8(name)); }

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void ResetAnimationFilter(IntPtr self) { nativeCalls.Add("reset filter"); }

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void CreateRootContext(IntPtr self, IntPtr database, IntPtr gameObject, IntPtr actor, IntPtr package)
		{
			nativeCalls.Add("context " + Marshal.PtrToStringUTF8(database) + " " + Marshal.PtrToStringUTF8(actor) + " " + Marshal.PtrToStringUTF8(package));
		}

		/// <summary>
		/// The dictionaries and the targets to ignore that a template sets on an animator before
		/// it is created reach the native animator when it is created (the character's context is
		/// built from its database), and later changes reach it at once, the old filter cleared first.
		/// </summary>
		[Fact]
		public void SettingsMadeBeforeCreationReachTheNativeAnimatorWhenItIsCreatedAndLaterOnesAtOnce()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			var entries = new[] { "AnimatorComponent_IgnoreTarget_private", "AnimatorComponent_ResetAnimationFilter_private", "AnimatorComponent_CreateRootContext_private" };
			nativeCalls.Clear();
			StandInOverrides.Set(entries[0], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&IgnoreTarget);
			StandInOverrides.Set(entries[1], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, void>)&ResetAnimationFilter);
			StandInOverrides.Set(entries[2], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, void>)&CreateRootContext);
			try
			{
				var animator = new AnimatorComponent();
				animator.DatabasePath = "Hero.bdae";
				animator.Character = "hero";
				animator.AnimationPackage = "walk";
				animator.IgnoredTargets = new List<string> { "root", "hat" };
				animator.Dictionaries = new List<string> { "winter" };
				Assert.Empty(nativeCalls);

				new GameObject("hero").AddComponent(animator);
				Assert.Equal(new[] { "context Hero.bdae hero walk", "reset filter", "ignore root", "ignore hat" }, nativeCalls);

				nativeCalls.Clear();
				animator.IgnoredTargets = new List<string> { "hat" };
				Assert.Equal(new[] { "reset filter", "ignore hat" }, nativeCalls);
			}
			finally
			{
				foreach (string entry in entries)
					StandInOverrides.Set(entry, IntPtr.Zero);
			}
		}

		/// <summary>
		/// An animator given its database, character and package, and no dictionaries, gets the
		/// character's context when it is created.
		/// </summary>
		[Fact]
		public void AnAnimatorWithNoDictionariesGetsItsContextWhenItIsCreated()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			nativeCalls.Clear();
			StandInOverrides.Set("AnimatorComponent_CreateRootContext_private", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, void>)&CreateRootContext);
			try
			{
				var animator = new AnimatorComponent();
				animator.DatabasePath = "Hero.bdae";
				animator.Character = "hero";
				animator.AnimationPackage = "walk";

				new GameObject("hero").AddComponent(animator);
				Assert.Equal(new[] { "context Hero.bdae hero walk" }, nativeCalls);
			}
			finally
			{
				StandInOverrides.Set("AnimatorComponent_CreateRootContext_private", IntPtr.Zero);
			}
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void RaiseEvent(IntPtr self, IntPtr name) { nativeCalls.Add("raise " + Marshal.PtrToStringUTF8(name)); }

		/// <summary>
		/// The event chosen to raise (EventToRaise) is the one the Raise Event verb raises on the
		/// native animator.
		/// </summary>
		[Fact]
		public void TheRaiseEventVerbRaisesTheChosenEvent()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			nativeCalls.Clear();
			StandInOverrides.Set("AnimatorComponent_RaiseEvent", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&RaiseEvent);
			try
			{
				var animator = new GameObject("hero").AddComponent<AnimatorComponent>();
				animator.EventToRaise = "wave";
				animator.TriggerEvent();

				Assert.Equal(new[] { "raise wave" }, nativeCalls);
			}
			finally
			{
				StandInOverrides.Set("AnimatorComponent_RaiseEvent", IntPtr.Zero);
			}
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void StartCuller(IntPtr self, IntPtr owner) { nativeCalls.Add("start " + self + " on " + owner); }

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void StopCuller(IntPtr self) { nativeCalls.Add("stop " + self); }

		/// <summary>
		/// An animation culler starts its native culler on its object when the object starts,
		/// and stops it when it stops.
		/// </summary>
		[Fact]
		public void AnAnimationCullerCullsItsObjectWhileItRuns()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			var entries = new[] { "AnimationCullerComponent_Start_private", "AnimationCullerComponent_Stop_private" };
			nativeCalls.Clear();
			StandInOverrides.Set(entries[0], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&StartCuller);
			StandInOverrides.Set(entries[1], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, void>)&StopCuller);
			try
			{
				var hero = new GameObject("hero") { Enabled = false };
				var culler = hero.AddComponent<AnimationCullerComponent>();
				IntPtr native = ((INativeReference)culler).Self;
				IntPtr owner = ((INativeReference)hero).Self;

				hero.Enabled = true;
				Assert.True(hero.RemoveComponent(culler));

				Assert.NotEqual(IntPtr.Zero, native);
				Assert.Equal(new[] { "start " + native + " on " + owner, "stop " + native }, nativeCalls);
			}
			finally
			{
				foreach (string entry in entries)
					StandInOverrides.Set(entry, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Raises events as the native animator does.
		/// </summary>
		class Animator : EmbeddedAnimatorComponent
		{
			public void Send(string name) => RaiseAnimatorEvent(new AnimatorEventArgs(name, 0f));
		}
	}
}
