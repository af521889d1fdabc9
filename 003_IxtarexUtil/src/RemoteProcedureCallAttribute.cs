using System;

namespace Ixtarex.Util
{
    /// <summary>
    /// Marks a Packet subclass that carries a remote procedure call; TypeID.EnableAssembly
    /// registers its type hash as for PacketAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class RemoteProcedureCallAttribute : Attribute
    {
    }
}
