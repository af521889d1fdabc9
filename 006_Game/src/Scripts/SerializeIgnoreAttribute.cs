using System;

namespace Game.Scripts
{
    /// <summary>
    /// Marks a member that a level's data leaves out; the program reads nothing from it at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SerializeIgnoreAttribute : Attribute
    {
    }
}
