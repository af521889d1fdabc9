/*
 * Calls a public method, or sets a public property, named by ActionName on the target's component
 * when the delayed action ends. OnStart resolves that member by reflection and logs an error when
 * none or both match. It then parses the string parameters into the member's types and hooks the
 * call onto OnEnded.
 */
namespace Game.Scripts
{
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    [Component("Scripts/DelayedGameObjectAction", false)]
    public class DelayedGameObjectAction : DelayedAction
    {
        private string actionName;
        private GameObject target;
        private List<string> parameters;

        private object[] parsedParameters;
        private MethodInfo method;
        private PropertyInfo property;
        private Action methodInvoke;
        private Action propertySet;

        public GameObject Target { set { target = value; } }
        public List<string> Parameters { set { parameters = value; } }
        public string ActionName { set { actionName = value; } }

        public override void OnStart()
        {
            this.InitActions();
        }

        private void UpdateAction()
        {
            if (this.method != null) this.methodInvoke();
            if (this.property != null) this.propertySet();
        }

        private void InitActionInfos()
        {
            Type targetType = this.target.GetComponentType();
            // Name lookup ignores case, so "setvisible" matches "SetVisible", and only public
            // instance members count. Type.GetMethod throws AmbiguousMatchException when several
            // overloads share the name.
            BindingFlags flags = BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance;

            this.method = targetType.GetMethod(this.actionName, flags);
            this.property = targetType.GetProperty(this.actionName, flags);
        }

        private void LogActionInfos()
        {
            if (this.method == null && this.property == null)
            {
                this.LogError($"No method or property found with name {this.actionName} in {this.target} {this.target.GetComponentType()}");
            }

            if (this.method != null && this.property != null)
            {
                this.LogError($"Method and property found with name {this.actionName} in {this.target} {this.target.GetComponentType()}");
            }
        }

        private void InitActions()
        {
            this.InitActionInfos();
            this.LogActionInfos();

            // When both a method and a property match, the error is logged and both still run on
            // end, with the method first.
            if (method != null || property != null)
            {
                // Each parameter is read as the type the method takes at its place, or as the property's type.
                parsedParameters = parameters?.Select((text, i) => Convert.ChangeType(text, method != null ? method.GetParameters()[i].ParameterType : property.PropertyType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                // The component is fetched again on each call, so the call reaches whatever
                // component the target holds when the action ends. parsedParameters stays null if
                // Parameters was never set.
                methodInvoke = () => this.method.Invoke(this.target.GetComponent(this.target.GetComponentType()), parsedParameters);
                // Only the first parsed value is used. Texts are read with the invariant culture,
                // so "0.5" gives 0.5 for a float property whatever the locale.
                propertySet = () => this.property.SetValue(this.target.GetComponent(this.target.GetComponentType()), parsedParameters[0]);

                // If no member was found, nothing is attached to OnEnded and no action runs.
                OnEnded += (sender, args) => UpdateAction();
            }
        }

        private void LogInfo(string message)
        {
            Log.Info(message, "DelayedGameObjectAction");
        }

        private void LogError(string message)
        {
            Log.Error(message, "DelayedGameObjectAction");
        }

    }
}
