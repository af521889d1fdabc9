using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;
using Game.Scripts.TapLogic;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;

namespace Game.Components
{
    /// <summary>
    /// Abstract base for permanent component storage, built on the encryptable local storage
    /// component.
    /// </summary>
    public abstract class PermanentComponentStorage : EncryptableLocalStorageComponent
    {
        #region In-game managment

        /// <summary>
        /// Protected, so only derived storage classes can create instances.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected PermanentComponentStorage() { }

        #endregion // In-game managment

        #region Permanent components

        /// <summary>
        /// The started permanent components of the world, by their serialized name.
        /// </summary>
        protected readonly Dictionary<string, IPermanentComponent> components = new Dictionary<string, IPermanentComponent>();

        /// <summary>
        /// Takes in a started component, gives it the data saved under its name and tells it so.
        /// </summary>
        public void Add(IPermanentComponent component)
        {
            this.components[component.SerializedName] = component;
            this.Deserialize(component);
            component.OnAfterDeserialize();
        }

        /// <summary>
        /// Keeps the data of a stopping component and lets it go.
        /// </summary>
        public void Remove(IPermanentComponent component)
        {
            this.Serialize(component);
            this.components.Remove(component.SerializedName);
        }

        /// <summary>
        /// The named component's data has changed: it is kept now, and written to the file at once
        /// when immediately is set.
        /// </summary>
        public void MarkAsDirty(string serializedName, bool immediately = false)
        {
            IPermanentComponent component;
            if (this.components.TryGetValue(serializedName, out component))
            {
                this.Serialize(component);
                if (immediately)
                {
                    this.Save();
                }
            }
        }

        /// <summary>
        /// Reads the component's saved data into it.
        /// </summary>
        public abstract void Deserialize(IPermanentComponent component);

        /// <summary>
        /// Writes the component's data to the storage.
        /// </summary>
        public abstract void Serialize(IPermanentComponent component);

        #endregion // Permanent components
    }
}
