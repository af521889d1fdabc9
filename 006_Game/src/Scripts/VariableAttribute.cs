using System;

namespace Game.Scripts
{
    /// <summary>
    /// Marks a property that a level sets as a variable; the program reads nothing from it at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class VariableAttribute : Attribute
    {
    }
}
