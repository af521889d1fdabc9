/*
 * Turns run-time mesh instancing on or off for the meshes and static-mesh tags in the owning
 * scene, driven by process-wide static flags. OnCreate sets both instancing flags and, when
 * UseWorldRenderer is already true, subscribes to scene loading. After a scene's Post load phase,
 * the handler enables instancing on every mesh and activates every TagStaticMeshNode, then records
 * itself as the current instance. The static debug setters change the flags and repeat those scene
 * passes on the recorded instance, so they reach meshes only after some scene has finished
 * loading. Dispose unsubscribes and, with UseWorldRenderer set, clears the record if it still
 * points at this instance.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Ixtarex.Logs;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	/// <summary>Component system that configures and initializes the instancing system.</summary>
	[Component("Graphics/Instancing/Instancing System", false)]
	[ComponentSystem(ComponentSystemCreationMode.Required)]
	[HelpURL("https://wiki.example/display/PHANTOM/Run+Time+Batching")]
	[KeepInHeadlessMode(false)]
	public class InstancingSystem : Component, IDisposable
	{
		/// <summary>
		/// Static, so it is shared by every instance; creating any InstancingSystem sets it back to
		/// true.
		/// </summary>
		public static bool DynamicEnabled;
		public static bool StaticEnabled;
		/// <summary>
		/// Read in OnCreate and Dispose. It must be true before OnCreate runs, or the scene-load
		/// handler is never attached.
		/// </summary>
		public static bool UseWorldRenderer;

		public bool UseDynamicInstancing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				DynamicEnabled = value;
			}
		}
		public bool UseStaticInstancing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				StaticEnabled = value;
			}
		}

		[TemplateIgnore(true)]
		public bool ErrorLogs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				errorLogs = value;
			}
		}
		private bool errorLogs;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			base.OnCreate();
			// These instance setters only write the static flags, so creating a component
			// re-enables both kinds of instancing for the whole process.
			UseDynamicInstancing = true;
			UseStaticInstancing = true;
			ErrorLogs = errorLogs;
			if (UseWorldRenderer == true)
			    World.LoadedScene += World_LoadedScene;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			World.LoadedScene -= World_LoadedScene;
			// Only the instance recorded as current is cleared.
			if (UseWorldRenderer == true)
			{
				if (s_instancingSystem == this)
				{
					s_instancingSystem = null;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void World_LoadedScene(object sender, World.LoadingEventArgs e)
		{
			// Other loading phases are ignored.
			if (e.Phase == World.LoadingEventArgs.eType.Post)
			{
				SetAllMeshesInstanciable(true);
				SetAllTagStaticInstanciable(true);
				// Recorded after the two passes, so the debug setters act on this instance from
				// now on. Until then they change only the flags.
				s_instancingSystem = this;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetAllMeshesInstanciable(bool value)
		{
			Scene scene = Owner.Scene;
			if (scene != null)
			{
				foreach (GameObject o in scene.GameObjects)
				{
					// Children are searched too, so meshes nested under each listed object are
					// reached.
					foreach (MeshComponent mc in o.GetComponentsInChildren<MeshComponent>())
					{
						mc.UseInstancing = value;
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetAllTagStaticInstanciable(bool value)
		{
			Scene scene = Owner.Scene;
			if (scene != null)
			{
				foreach (GameObject gameobject in scene.GameObjects)
				{
					// Unlike the mesh pass, only the object itself is checked, not its children.
					// True calls Activate; false calls the OnDeactivate override directly.
					TagStaticMeshNode tag = gameobject.GetComponent<TagStaticMeshNode>();
					if (tag != null)
					{
						if (value)
							tag.Activate();
						else
							tag.OnDeactivate();
					}
				}
			}
		}

		/// <summary>
		/// Starts false even though OnCreate sets the flags true. A first SUseInstancing = false is
		/// therefore ignored and leaves DynamicEnabled true.
		/// </summary>
		private static bool s_useInstancing;
		[Debug("Graphics")]
		public static bool SUseInstancing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Setting the current value again does nothing.
				if (s_useInstancing != value)
				{
					s_useInstancing = value;
					StaticEnabled = DynamicEnabled = value;
					if (s_instancingSystem != null)
						s_instancingSystem.SetAllMeshesInstanciable(value);
					// Cascades into the static setter, which runs its own change check. For
					// example, true after false runs the mesh pass, then the tag activation pass,
					// unless s_useStaticInstancing was already true.
					InstancingSystem.SUseStaticInstancing = value;
				}
			}
		}

		private static bool s_useStaticInstancing;
		[Debug("Graphics")]
		public static bool SUseStaticInstancing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (s_useStaticInstancing != value)
				{
					s_useStaticInstancing = value;
					StaticEnabled = value;
					if (s_instancingSystem != null)
						s_instancingSystem.SetAllTagStaticInstanciable(value);
				}
			}
		}

		private static bool s_errorLogsInstancing;
		/// <summary>
		/// Forwards a changed value to the recorded instance's ErrorLogs. Without a recorded
		/// instance, only the static value changes.
		/// </summary>
		public static bool SErrorLogsInstancing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (s_errorLogsInstancing != value)
				{
					s_errorLogsInstancing = value;
					if (s_instancingSystem != null)
						s_instancingSystem.ErrorLogs = value;
				}
			}
		}

		private static InstancingSystem s_instancingSystem = null;
	}
}
