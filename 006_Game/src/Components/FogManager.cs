/*
 * Drives fog shader parameters on a set of meshes from the active fog. A fog's activate,
 * deactivate and destroy events rerun UpdateMeshes, which turns the Fog technique modifier on or
 * off for each mesh. A fog's property changes rerun UpdateValues, which writes distances, colors
 * and intensity into each mesh. OnStart clears the fog stack before applying fog, and OnStop
 * unhooks every fog and sets the modifier value back to 0. Only the first material of a mesh is
 * ever touched, and a mesh without materials is skipped.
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
	[Component("Components/FogManager", false)]
	public class FogManager : Component, IFastAccess
	{
		private List<GameObject> excludeObjects;
		private const string configCategory = "Config";
		private const string nearDistanceParameterName = "fogNearDistance";
		private const string farDistanceParameterName = "fogFarDistance";
		private const string nearColorParameterName = "fogNearColor";
		private const string farColorParameterName = "fogFarColor";
		private const string fogIntensityParameterName = "fogIntensity";
		private const string techniqueModifierName = "Fog";
		private History<Fog> fogStack;

		/// <summary>
		/// Setting the exclusion list reapplies fog to every mesh at once, so a newly excluded
		/// object loses its fog immediately.
		/// </summary>
		[Category(configCategory)]
		[AllowNull(false)]
		public List<GameObject> ExcludeObjects
		{
			set
			{
				this.excludeObjects = value;
				this.UpdateMeshes();
			}
		}

		[List(false, false, false)]
		[Browsable(true)]
		public List<Fog> FogStack
		{
			get;
		}

		private Fog ActiveFog
		{
			get;
		}

		private IEnumerable<Fog> Fogs
		{
			get;
		}

		private IEnumerable<MeshComponent> Meshes
		{
			get;
		}

		public override void OnStart()
		{
			// The stack is emptied before the meshes are updated, so this start's fog state does
			// not build on a previous run.
			this.FogStack.Clear();
			this.UpdateMeshes();
		}

		public override void OnStop()
		{
			// Every fog's handlers are removed here, because a handler left attached would keep
			// calling into this manager after it stops.
			foreach(Fog fog in this.Fogs)
			{
				this.UnsubscribeFogEvents(fog);
			}
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				meshComponent.Materials.FirstOrDefault()?.SetTechniqueModifierValue(techniqueModifierName, 0);
			};
			meshes?.ForEach(action);
		}

		/// <summary>
		/// The group callback passes a plain Component, and the cast assumes the group holds only
		/// Fog components.
		/// </summary>
		private void FogAdded(Component component, ComponentGroup componentGroup)
		{
			this.SubscribeFogEvents((Fog)component);
		}

		private void FogRemoved(Component component, ComponentGroup componentGroup)
		{
			this.UnsubscribeFogEvents((Fog)component);
		}

		/// <summary>
		/// Subscribe and Unsubscribe must attach and detach the same four handlers in pairs.
		/// </summary>
		private void SubscribeFogEvents(Fog fog)
		{
			fog.OnActivate += SetActiveFog;
			fog.OnDeactivate += RemoveActiveFog;
			fog.OnDestroy += RemoveActiveFog;
			fog.PropertyChanged += OnFogPropertyChanged;
		}

		private void UnsubscribeFogEvents(Fog fog)
		{
			fog.OnActivate -= SetActiveFog;
			fog.OnDeactivate -= RemoveActiveFog;
			fog.OnDestroy -= RemoveActiveFog;
			fog.PropertyChanged -= OnFogPropertyChanged;
		}

		/// <summary>
		/// Activating or removing a fog only decides whether fog is on, so both handlers recompute
		/// every mesh rather than the parameter values.
		/// </summary>
		private void SetActiveFog(Fog fog)
		{
			this.UpdateMeshes();
		}

		private void RemoveActiveFog(Fog fog)
		{
			this.UpdateMeshes();
		}

		/// <summary>
		/// Any property change rewrites all five parameters, not just the one that changed.
		/// </summary>
		private void OnFogPropertyChanged(Component sender, string propertyName)
		{
			this.UpdateValues();
		}

		private void MeshComponentAdded(Component component, ComponentGroup group)
		{
			if(!(this.GhostSkin == null))
			{
				this.UpdateMesh((MeshComponent)component);
			}
		}

		private void UpdateValues()
		{
			Fog activeFog = this.ActiveFog;
			// With no active fog, near is set to 10000, far to 10001, both colors to transparent
			// black, and intensity to 0.
			if(activeFog == null)
			{
				this.UpdateNearDistance(10000f);
				this.UpdateFarDistance(10001f);
				this.UpdateNearColor(new Color(0f, 0f, 0f, 0f));
				this.UpdateFarColor(new Color(0f, 0f, 0f, 0f));
				this.UpdateIntensity(0f);
			}
			else
			{
				this.UpdateNearDistance(activeFog.NearDistance);
				this.UpdateFarDistance(activeFog.FarDistance);
				this.UpdateNearColor(activeFog.NearColor);
				this.UpdateFarColor(activeFog.FarColor);
				this.UpdateIntensity(activeFog.Intensity);
			}
		}

		private void UpdateNearDistance(float value)
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				meshComponent.Materials.FirstOrDefault()?.Set(nearDistanceParameterName, value);
			};
			meshes?.ForEach(action);
		}

		private void UpdateFarDistance(float value)
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				meshComponent.Materials.FirstOrDefault()?.Set(farDistanceParameterName, value);
			};
			meshes?.ForEach(action);
		}

		private void UpdateNearColor(Color value)
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				// The shader receives colors as RGB vectors, so the alpha channel is dropped.
				meshComponent.Materials.FirstOrDefault()?.Set(nearColorParameterName, new Vector3(value.R, value.G, value.B));
			};
			meshes?.ForEach(action);
		}

		private void UpdateFarColor(Color value)
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				meshComponent.Materials.FirstOrDefault()?.Set(farColorParameterName, new Vector3(value.R, value.G, value.B));
			};
			meshes?.ForEach(action);
		}

		private void UpdateIntensity(float value)
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				meshComponent.Materials.FirstOrDefault()?.Set(fogIntensityParameterName, value);
			};
			meshes?.ForEach(action);
		}

		private void UpdateMeshes()
		{
			IEnumerable<MeshComponent> meshes = this.Meshes;
			Action<MeshComponent> action = delegate(MeshComponent meshComponent)
			{
				this.UpdateMesh(meshComponent);
			};
			meshes?.ForEach(action);
		}

		private void UpdateMesh(MeshComponent meshComponent)
		{
			Material firstMaterial = meshComponent.Materials.FirstOrDefault();
			// Fog is on only when there is an active fog, the mesh is visible, and its object is
			// not excluded. For example, a hidden mesh gets fog off and its outline on.
			bool fogEnabled = this.ActiveFog != null && meshComponent.IsVisible && !this.excludeObjects.Contains(meshComponent.GameObject);
			if(firstMaterial != null)
			{
				// Outline and fog are kept exclusive: the outline is enabled exactly when fog is
				// off.
				firstMaterial.IsOutlineEnabled = !fogEnabled;
			}
			this.SetFogEnabledOnMesh(meshComponent, fogEnabled);
		}

		private void SetFogEnabledOnMesh(MeshComponent meshComponent, bool enabled)
		{
			Material firstMaterial = meshComponent.Materials.FirstOrDefault();
			if(firstMaterial != null)
			{
				if(enabled)
				{
					// The Fog modifier is added or removed with value 0 at the same index that
					// OnStop resets.
					firstMaterial.AddTechniqueModifierValue(techniqueModifierName, 0);
				}
				else
				{
					firstMaterial.RemoveTechniqueModifierValue(techniqueModifierName, 0);
				}
			}
		}

		public FogManager()
		{
		}
	}
}
