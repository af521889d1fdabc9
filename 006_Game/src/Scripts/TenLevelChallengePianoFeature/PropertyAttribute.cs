using System;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
    /// <summary>
    /// Marks a property of a piano component that a level sets; the program reads nothing from it at
    /// run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PropertyAttribute : Attribute
    {
    }
}
