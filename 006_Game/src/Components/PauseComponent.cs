/*
 * Pauses the game by disabling components and resumes it by re-enabling exactly those it disabled.
 * It tracks every IPausable component under the application root, plus the application itself, in
 * one set. ICustomPausable components go in a second set, and their PauseRequested and
 * ResumeRequested events can trigger the pause and the resume. OnCreate scans the components
 * already present and adds root listeners for components added or removed later. OnDestroy removes
 * those listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using JetBrains.Annotations;

namespace Game.Components
{
	[UsedImplicitly]
	[Component("Components/PauseComponent")]
	public class PauseComponent : Component
	{
		readonly HashSet<Component> pausableComponents = new HashSet<Component>();
		readonly HashSet<ICustomPausable> customPausableComponents = new HashSet<ICustomPausable>();
		/// <summary>
		/// Holds only the components that were enabled when this class disabled them, so resuming
		/// does not turn on components that were already off.
		/// </summary>
		readonly List<Component> pausedComponents = new List<Component>();

		public bool Paused { get; private set; }
		public event Action OnPaused;
		public event Action OnResumed;

		protected override void OnDestroy()
		{
			application.Root.OnChildComponentAdded.RemoveListener<IPausable>(OnIPausableComponentAdded);
			application.Root.OnChildComponentAdded.RemoveListener<ICustomPausable>(OnIPausableComponentAdded);
			application.Root.OnChildComponentRemoved.RemoveListener<IPausable>(OnIPausableComponentRemoved);
			application.Root.OnChildComponentRemoved.RemoveListener<ICustomPausable>(OnIPausableComponentRemoved);
		}

		protected override void OnCreate()
		{
			application.Root.OnChildComponentAdded.AddListener<IPausable>(OnIPausableComponentAdded);
			application.Root.OnChildComponentAdded.AddListener<ICustomPausable>(OnIPausableComponentAdded);

			application.Root.OnChildComponentRemoved.AddListener<IPausable>(OnIPausableComponentRemoved);
			application.Root.OnChildComponentRemoved.AddListener<ICustomPausable>(OnIPausableComponentRemoved);

			// Picks up components that existed before the listeners were added in the lines above.
			foreach (var pausableComponent in application.Root.GetComponentsDescendants<Component>().Where(c => c is IPausable))
			{
				pausableComponents.Add(pausableComponent);
			}

			// The application component is paused along with the others.
			pausableComponents.Add(application);

			foreach (var customPausableComponent in application.Root.GetComponentsDescendants<ICustomPausable>())
			{
				customPausableComponents.Add(customPausableComponent);
				customPausableComponent.PauseRequested += PauseGame;
				customPausableComponent.ResumeRequested += ResumeGame;
			}
		}

		void OnIPausableComponentAdded(Component pausableComponent, ComponentGroup group)
		{
			// A component that implements ICustomPausable takes this branch even if it is also
			// IPausable.
			if (!(pausableComponent is ICustomPausable))
			{
				pausableComponents.Add(pausableComponent);
				// A component that arrives enabled while the game is paused is disabled at once
				// and remembered, so ResumeGame enables it too.
				if (Paused && pausableComponent.Enabled)
				{
					pausedComponents.Add(pausableComponent);
					pausableComponent.Enabled = false;
				}
			}
			else
			{
				var customPausable = pausableComponent as ICustomPausable;
				customPausableComponents.Add(customPausable);
				customPausable.PauseRequested += PauseGame;
				customPausable.ResumeRequested += ResumeGame;
			}
		}

		void OnIPausableComponentRemoved(Component pausableComponent, ComponentGroup group)
		{
			if (!(pausableComponent is ICustomPausable))
			{
				pausableComponents.Remove(pausableComponent);
			}
			else
			{
				var customPausable = pausableComponent as ICustomPausable;
				// The event handlers are removed, so a removed component can no longer pause or
				// resume the game.
				customPausableComponents.Remove(customPausable);
				customPausable.PauseRequested -= PauseGame;
				customPausable.ResumeRequested -= ResumeGame;
			}
		}

		public void PauseGame()
		{
			// Repeated calls while paused do nothing, so pausedComponents is not filled twice.
			if (Paused)
			{
				return;
			}

			foreach (var pausableComponent in pausableComponents.Where(c => c.Enabled))
			{
				pausedComponents.Add(pausableComponent);
				pausableComponent.Enabled = false;
			}

			foreach (var customPausableComponent in customPausableComponents.Where(c => c.Enabled))
			{
				// Custom pausables share the list, stored as Component, so ResumeGame re-enables
				// both kinds alike.
				pausedComponents.Add(customPausableComponent as Component);
				customPausableComponent.Enabled = false;
			}

			// Paused is set only after all components are disabled, and OnPaused is raised last.
			Paused = true;

			OnPaused?.Invoke();
		}

		public void ResumeGame()
		{
			if (!Paused)
			{
				return;
			}

			foreach (var pausedComponent in pausedComponents)
			{
				pausedComponent.Enabled = true;
			}

			// The list is cleared, so the next pause records afresh.
			pausedComponents.Clear();
			Paused = false;

			OnResumed?.Invoke();
		}
	}
}
