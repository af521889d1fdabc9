using System;

namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// Marks a debug property's setter for the prototype menu under a name, with its default value
    /// and its choices.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PrototypePropertyAttribute : Attribute
    {
        public string Name { get; private set; }
        public bool DefaultValue { get; private set; }
        public string[] Choices { get; private set; }

        public PrototypePropertyAttribute(string name, bool defaultValue, string[] choices)
        {
            Name = name;
            DefaultValue = defaultValue;
            Choices = choices;
        }
    }
}
