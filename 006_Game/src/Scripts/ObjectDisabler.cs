/*
 * Switches a whole scene on or off. Enable turns every inactive object and disabled component in
 * the owning scene back on, and Disable turns every active one off. The two exception lists are
 * switched first and then filtered out of the scene-wide pass, so an exception is not switched a
 * second time. OnActivate must run before either verb, because the verbs use the lists without
 * null checks.
 */
namespace Game.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Ixtarex.Engine;
    using Ixtarex.Templates;
    using Ixtarex.Util;

    [Component("Scripts/ObjectDisabler", false)]
    public class ObjectDisabler : Component
    {
        public List<GameObject> ExceptionObjects
        {
            set { exceptionObjects = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<GameObject> exceptionObjects;

        public List<Component> ExceptionComponents
        {
            set { exceptionComponents = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Component> exceptionComponents;

        /// <summary>
        /// Replaces unset lists with empty ones so Enable and Disable can iterate and call Contains
        /// safely. Lists assigned through the setters are kept as given.
        /// </summary>
        public override void OnActivate()
        {
            base.OnActivate();

            if (exceptionObjects == null)
            {
                exceptionObjects = new List<GameObject>();
            }

            if (exceptionComponents == null)
            {
                exceptionComponents = new List<Component>();
            }
        }

        [Verb]
        public void Enable()
        {
            var scene = GameObject.Scene;

            exceptionObjects.ForEach(c => c.SetActive(true));
            // The filter reads Enabled but switches with SetActive. ToList collects the matches
            // before anything changes, so the lazy Where never sees states altered by the ForEach.
            // Contains is a linear scan, so the cost grows with scene size times exception count.
            scene.Descendants
                .Where(c => c.Enabled == false && exceptionObjects.Contains(c) == false)
                .ToList()
                .ForEach(c => c.SetActive(true));

            exceptionComponents.ForEach(c => c.Enabled = true);
            scene.GetComponentsInChildren<Component>()
                .Where(c => c.Enabled == false && exceptionComponents.Contains(c) == false)
                .ToList()
                .ForEach(c => c.Enabled = true);
        }

        [Verb]
        public void Disable()
        {
            var scene = GameObject.Scene;

            // This mirrors Enable: only objects and components that are currently enabled are
            // collected, then switched off.
            exceptionObjects.ForEach(c => c.SetActive(false));
            scene.Descendants
                .Where(c => c.Enabled == true && exceptionObjects.Contains(c) == false)
                .ToList()
                .ForEach(c => c.SetActive(false));

            exceptionComponents.ForEach(c => c.Enabled = false);
            scene.GetComponentsInChildren<Component>()
                .Where(c => c.Enabled == true && exceptionComponents.Contains(c) == false)
                .ToList()
                .ForEach(c => c.Enabled = false);
        }
    }
}
