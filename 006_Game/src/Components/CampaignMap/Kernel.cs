using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The map's core services: a clock, typed event subscriptions, the customization values the
    /// map sets on its POI meshes, and objects instantiated from templates, kept by id.
    /// </summary>
    public class Kernel : Component
    {
        private readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();
        private readonly Dictionary<(int customization, int slot, string name), object> fastValues = new Dictionary<(int, int, string), object>();
        private readonly Dictionary<int, GameObject> instances = new Dictionary<int, GameObject>();
        private int lastInstanceId;

        public Clock Clock { get; } = new Clock();

        public void Subscribe<T>(Action<T> handler)
        {
            handlers.TryGetValue(typeof(T), out var current);
            handlers[typeof(T)] = Delegate.Combine(current, handler);
        }

        public void Unsubscribe<T>(Action<T> handler)
        {
            if (handlers.TryGetValue(typeof(T), out var current))
            {
                handlers[typeof(T)] = Delegate.Remove(current, handler);
            }
        }

        /// <summary>
        /// Keeps a customization's value for one slot of a POI mesh: the property it sets, the
        /// mesh's state and template, and the value under its name.
        /// </summary>
        public void SetFastValue(int customization, string property, string stateName, string templateName, GameObject mesh, int slot, string name, object value)
        {
            fastValues[(customization, slot, name)] = value;
        }

        public void Unset(int customization, int slot, string name)
        {
            fastValues.Remove((customization, slot, name));
        }

        /// <summary>
        /// A new object made from the template in this object's world; its id finds it again.
        /// </summary>
        public int Instantiate(string template)
        {
            instances[++lastInstanceId] = gameObject.Instantiate(template);
            return lastInstanceId;
        }

        /// <summary>
        /// A new object made from the template template was made from, placed under parent.
        /// </summary>
        public T Instantiate<T>(GameObject template, GameObject parent) where T : class
        {
            var instance = parent.World.CreateAsync(template.Template).Result;
            instance.Parent = parent;
            return instance as T;
        }

        public GameObject Find(int id)
        {
            return instances.TryGetValue(id, out var instance) ? instance : null;
        }

        /// <summary>
        /// Calls onLoaded with the asset's key once the asset of type TAsset is loaded; the world
        /// loads templates on demand, so that is at once.
        /// </summary>
        public void LoadAsset<TAsset, TKey>(TKey key, Action<TKey> onLoaded)
        {
            onLoaded(key);
        }
    }
}
