using System;

namespace Game.Scripts
{
    /// <summary>
    /// Marks a class whose values a level's data holds; the program reads nothing from it at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SerializeAttribute : Attribute
    {
    }
}
