using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// A part of the level end that is driven by named values: the caller sets its parameters
    /// ("Identifier" names what it plays) and then starts it with Init.
    /// </summary>
    public abstract class Controllable : Component
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetParam(string name, string value) => parameters[name] = value;

        public void SetFloat(string name, float value) => parameters[name] = value;

        public void SetObjectReference(string name, object value) => parameters[name] = value;

        /// <summary>
        /// The value of a parameter; null when it was not set.
        /// </summary>
        public object GetParam(string name) => parameters.TryGetValue(name, out var value) ? value : null;

        /// <summary>
        /// Starts what the parameters name.
        /// </summary>
        public virtual Task Init() => Task.CompletedTask;
    }
}
