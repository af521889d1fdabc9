using System;

namespace Ixtarex.Util
{
    /// <summary>
    /// Marks a Packet subclass whose type hash TypeID.EnableAssembly registers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class PacketAttribute : Attribute
    {
    }
}
