/*
 * Selects one parameter of a material component by name and resolves it on demand. Setting either
 * the component or the name raises OnValueChanged. Value looks the parameter up on every read and
 * is null while no component is set.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts
{
    [Component("Scripts/MaterialParameterSelector")]
    public class MaterialParameterSelector
    {
        #region Exposed Members
        public MaterialComponent MaterialComponent
        {
            set
            {
                materialComponent = value;

                OnValueChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// The name editor is enabled only when a component is set, and its choices map each
        /// property name to itself.
        /// </summary>
        [EnabledIf("IsMaterialComponentValid")]
        [Choice("ParameterNames")]
        public string ParameterName
        {
            set
            {
                parameterName = value;

                OnValueChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        public IMaterialParameter Value => materialComponent?.GetMaterialParameter(parameterName);
        #endregion

        #region Internal Properties
        bool IsMaterialComponentValid => materialComponent != null;

        /// <summary>
        /// ToDictionary throws on duplicate property names; Parameters dereferences
        /// materialComponent, so both need a component set.
        /// </summary>
        Dictionary<string, string> ParameterNames => Parameters.ToDictionary(p => p, p => p);

        IEnumerable<string> Parameters => materialComponent.MaterialParameters.Select(p => p.PropertyName);
        #endregion

        #region Internal Members
        MaterialComponent materialComponent;
        string parameterName;
        #endregion

        #region Events
        public event System.EventHandler OnValueChanged;
        #endregion
    }
}
