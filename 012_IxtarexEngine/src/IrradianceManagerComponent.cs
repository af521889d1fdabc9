/*
 * Tracks material providers whose materials carry the spherical-harmonic and dominant-light
 * parameters, and feeds irradiance values into those parameters. Add and remove notifications are
 * filtered so that only providers whose every material has SHR, SHG, SHB, DomLight and DomDir
 * reach the base component system. The constructor creates the IrradianceManager that baking and
 * rendering both use. UpdateModule gathers the bake properties, asks the manager to update and
 * save the module, and logs any failure. Each OnRender pushes the saturation value and drains a
 * queue of add, remove and update actions into SamplePoints, one per GameObject. Each point keeps
 * an Entry per component with the cached SHR parameters it writes during Update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Irradiance;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>A <see cref="Ixtarex.Engine.ComponentSystem{IMaterialProvider}"/> that takes components implementing the <see cref="Ixtarex.Engine.IIrradianceProvider"/> interface and send the parameters to the shaders to shade the objects based on the irradiance defined in the components.</summary>
	[Component("Graphics/IrradianceManager", true)]
	[KeepInHeadlessMode(false)]
	public partial class IrradianceManagerComponent : ComponentSystem<IMaterialProvider>
	{
		/// <summary>
		/// Manager is set only here, since its setter is private.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IrradianceManagerComponent()
		{
			Manager = new IrradianceManager();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnComponentAdded(Component component, ComponentGroup group)
		{
			// When DisableMaterialProviders is true, the test is skipped and every component goes
			// to the base class. Otherwise a provider is dropped if any material lacks any of the
			// five parameters. For example, two materials where one lacks DomDir means the
			// provider is dropped. A provider with no materials passes, because Any is false.
			if (component is IMaterialProvider &&
				Ixtarex.Engine.UI.Diagnostics.DebugInfo.Instance.DisableMaterialProviders == false)
			{
				IMaterialProvider materialProvider = component as IMaterialProvider;

				if (materialProvider.Materials.Any(m => !m.Parameters.Contains("SHR") ||
						 !m.Parameters.Contains("SHG") || !m.Parameters.Contains("SHB")
						 || !m.Parameters.Contains("DomLight") || !m.Parameters.Contains("DomDir")))
					return;
			}
			base.OnComponentAdded(component, group);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnComponentRemoved(Component component, ComponentGroup group)
		{
			// Same test as on add, evaluated against the provider's current materials.
			if (component is IMaterialProvider &&
				Ixtarex.Engine.UI.Diagnostics.DebugInfo.Instance.DisableMaterialProviders == false)
			{
				IMaterialProvider materialProvider = component as IMaterialProvider;

				if (materialProvider.Materials.Any(m => !m.Parameters.Contains("SHR") ||
						 !m.Parameters.Contains("SHG") || !m.Parameters.Contains("SHB")
						 || !m.Parameters.Contains("DomLight") || !m.Parameters.Contains("DomDir")))
					return;
			}
			base.OnComponentRemoved(component, group);
		}

		#region bake and save module
		/// <summary>
		/// The bake properties are write-only; their fields are read only by UpdateModule.
		/// </summary>
		[Category("Bake")]
		public IrradianceVoxelizerInput VoxelizerInput
		{ [MethodImpl(MethodImplOptions.NoInlining)] set { voxelizerInput = value; } }
		IrradianceVoxelizerInput voxelizerInput;

		[Category("Bake")]
		public float VoxelizerCellSize
		{ [MethodImpl(MethodImplOptions.NoInlining)] set { voxelizerCellSize = value; } }
		float voxelizerCellSize;

		[Category("Bake")]
		public IrradianceBaker Baker
		{ [MethodImpl(MethodImplOptions.NoInlining)] set { baker = value; } }

		IrradianceBaker baker;

		[Category("Bake")]
		public GameObject GlobalProbePosition
		{ [MethodImpl(MethodImplOptions.NoInlining)] set { globalProbePosition = value; } }

		GameObject globalProbePosition;

		[Category("Bake")]
		[Ixtarex.Util.FileName("Equirectangular Panorama", "*.dds;*.exr")]
		public string GlobalProbePanoramaPath
		{ [MethodImpl(MethodImplOptions.NoInlining)] set { globalProbePanoramaPath = value; } }

		string globalProbePanoramaPath;

		[FileName("Irradiance Modules", "*.irr", MustExist = false, AuthorizeAllFiles = false)]
		public virtual string ModuleFileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (moduleFileName != value)
				{
					moduleFileName = value;
				}
			}
		}

		string moduleFileName;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateModule()
		{
			// GlobalProbeMesh is null when no probe position object is set.
			IrradianceModuleParameters parameters = new IrradianceModuleParameters
			{
				VoxelizerInput = voxelizerInput,
				VoxelizerCellSize = voxelizerCellSize,
				Baker = baker,
				GlobalProbeMesh = (globalProbePosition == null ? null : globalProbePosition.GetComponent<MeshComponent>(false)),
				GlobalProbePanoramaPath = globalProbePanoramaPath
			};
			// SaveModule runs only if UpdateModule returns. Any exception is logged twice, first
			// with the module file name and then with its message under Misc, and is not rethrown.
			try
			{
				Manager.UpdateModule(parameters);
				Manager.SaveModule();
			}
			catch (Exception ex)
			{
				Log.Error($"Irradiance module {moduleFileName} is wrong, there is no bounding box in the scene and no volume");
				Log.Error("Misc", ex.Message, ex);
			}
		}
		#endregion

		#region adjustment
		[Category("Adjustment")]
		public float ColorSaturation
		{ [MethodImpl(MethodImplOptions.NoInlining)] set { colorSaturation = value; } }

		float colorSaturation;

		[Category("Adjustment")]
		public float IntensityScale
		{ [MethodImpl(MethodImplOptions.NoInlining)] set { intensityScale = value; } }

		float intensityScale;

		public float DominantMultiplier
		{ [MethodImpl(MethodImplOptions.NoInlining)] set { dominantMultiplier = value; } }

		float dominantMultiplier;
		#endregion

		#region detail management
		/// <summary>
		/// One SamplePoint per GameObject. irradianceComponents maps each added component to its
		/// object's point, so several components on one object share a point.
		/// </summary>
		Dictionary<GameObject, SamplePoint> samplePoints = new Dictionary<GameObject, SamplePoint>();
		Dictionary<Component, SamplePoint> irradianceComponents = new Dictionary<Component, SamplePoint>();

		Queue<ComponentQueueItem> componentQueue = new Queue<ComponentQueueItem>();
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ProcessProviderQueue()
		{
			// Drains the whole queue each time, in first-in, first-out order, so an Add enqueued
			// earlier is handled before a later Update or Remove of the same component.
			while (componentQueue.Count > 0)
			{
				ComponentQueueItem item = componentQueue.Dequeue();
				switch (item.Action)
				{
					case ComponentQueueItem.ActionType.Add: AddIrradianceComponent(item.Component); break;
					case ComponentQueueItem.ActionType.Remove: RemoveIrradianceComponent(item.Component); break;
					case ComponentQueueItem.ActionType.Update: UpdateIrradianceComponent(item.Component); break;
					default: break;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddIrradianceComponent(Component component)
		{
			GameObject gameObject = component.GameObject;

			SamplePoint point;

			// The point is reused when the object already has one.
			if (!samplePoints.TryGetValue(gameObject, out point))
			{
				point = new SamplePoint(gameObject, this);
				samplePoints.Add(gameObject, point);
			}

			// Dictionary.Add throws on a component added twice. By then a newly created point is
			// already stored in samplePoints.
			irradianceComponents.Add(component, point);
			point.AddIrradianceComponent(component);
			// The Entry constructor already computed the parameters, so this refreshes them a
			// second time.
			point.UpdateEntryParameters(component);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateIrradianceComponent(Component component)
		{
			// The indexer throws KeyNotFoundException for a component that was never added.
			irradianceComponents[component].UpdateEntryParameters(component);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void RemoveIrradianceComponent(Component component)
		{
			// Throws for an unknown component. The entry is refreshed, then the mapping is
			// dropped; the point and its Entry stay.
			SamplePoint point = irradianceComponents[component];
			point.UpdateEntryParameters(component);
			irradianceComponents.Remove(component);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IrradianceManagerComponent_OnMaterialsChanged(object sender, EventArgs e)
		{
			// Events from non-components or untracked components are ignored.
			Component source = sender as Component;

			SamplePoint point;
			if (source == null || !irradianceComponents.TryGetValue(source, out point))
				return;

			if (!point.HasChanged) //If not already updated this frame
				point.Update();
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearIrradianceCache()
		{
			if (Manager != null)
			{
				Manager.ClearIrradianceCache();
			}
		}

		#region Rendering
		/// <summary>
		/// Saturation is sent before the queue is processed, on every render.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnRender(RenderInfo renderInfo)
		{
			if (Manager != null)
				Manager.SetColorSaturationValue(colorSaturation);

			ProcessProviderQueue();
		}
		
		IrradianceManager manager;
		public IrradianceManager Manager
		{
			get { return manager; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { manager = value; }
		}
		#endregion

		private partial class SamplePoint
		{
			public partial class Entry
			{
				/// <summary>
				/// Entry caches, per component, the SHR parameters of its qualifying materials.
				/// </summary>
				IMaterialProvider materialProvider;
				public IMaterialProvider MaterialProvider
				{
					get { return materialProvider; }
					[MethodImpl(MethodImplOptions.NoInlining)]
					private set { materialProvider = value; }
				}

				IMaterialParameter[] parameters;
				public IMaterialParameter[] Parameters
				{
					get { return parameters; }
					[MethodImpl(MethodImplOptions.NoInlining)]
					private set { parameters = value; }
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public Entry(Component component)
				{
					MaterialProvider = component as IMaterialProvider;
					UpdateParameters();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void UpdateParameters()
				{
					// Keeps the SHR parameter of each material that also has SHG, SHB, DomLight
					// and DomDir; nulls are removed. For example, three materials with one lacking
					// DomDir give two parameters.
					Parameters = MaterialProvider.Materials
						.Select(m => m.Parameters.Contains("SHG") && m.Parameters.Contains("SHB")
								 && m.Parameters.Contains("DomLight") && m.Parameters.Contains("DomDir")
								? m.Parameters.Get<IMaterialParameter>("SHR") : null)
						.Where(m => m != null).ToArray();
				}

				/// <summary>
				/// Writes the folded coefficients (order × order per channel, the channels one after
				/// the other) to the SHR parameter of each admitted material.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public void SetParametersValue(float[] foldedParameters, Vector3 dominantDirection, Color dominantColor, float dominantMultiplier)
				{
					// An entry whose Parameters array is empty writes nothing.
					foreach (IMaterialParameter parameter in Parameters)
					{
						parameter.SetValue(foldedParameters);
					}
				}
			}

			IrradianceManagerComponent manager;
			public IrradianceManagerComponent Manager { [MethodImpl(MethodImplOptions.NoInlining)] set { manager = value; } }

			GameObject gameObject;
			public GameObject GameObject
			{
				get { return gameObject; }
				[MethodImpl(MethodImplOptions.NoInlining)]
				private set { gameObject = value; }
			}

			/// <summary>
			/// One Entry per AddIrradianceComponent call, matched later by reference to the
			/// component.
			/// </summary>
			List<Entry> Entries = new List<Entry>();

			const int order = 3;
			const int channels = 3;

			/// <summary>
			/// 3 × 3 × 3 = 27 floats: nine coefficients for each of three channels. The array
			/// starts all zeros.
			/// </summary>
			float[] FoldedParameters = new float[order*order*channels];

			[MethodImpl(MethodImplOptions.NoInlining)]
			public SamplePoint(GameObject gameObject, IrradianceManagerComponent manager)
			{
				Manager = manager;
				GameObject = gameObject;
			}

			/// <summary>
			/// A get-only auto-property with no initializer or constructor assignment, so it reads
			/// false and the caller runs Update each time.
			/// </summary>
			public bool HasChanged { [MethodImpl(MethodImplOptions.NoInlining)] get; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Update()
			{
				// The check counts the manager's components across all points, not just this
				// point's entries.
				if (manager.irradianceComponents.Count != 0)
				{
					IrradianceManager irradianceManager = manager.Manager;
					// The dominant direction and color are read between Freeze and Unfreeze.
					irradianceManager.Freeze();

					foreach (Entry entry in Entries)
					{
						entry.SetParametersValue(FoldedParameters,irradianceManager.DominantDirection, irradianceManager.DominantColor, manager.dominantMultiplier);
					}

					irradianceManager.Unfreeze();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void UpdateEntryParameters(Component component)
			{
				// Only the first matching entry is refreshed; no match is a no-op.
				Entry entry = Entries.FirstOrDefault(e => e.MaterialProvider == component);
				if (entry != null)
				{
					entry.UpdateParameters();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddIrradianceComponent(Component component)
			{
				Entries.Add(new Entry(component));
			}
		}

		/// <summary>
		/// A default item has Action Add, the first enum member.
		/// </summary>
		struct ComponentQueueItem
		{
			public enum ActionType { Add, Remove, Update };
			public ActionType Action;
			public Component Component;
		}
	}
}
