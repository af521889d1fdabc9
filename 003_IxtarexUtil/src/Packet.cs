using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
    /// <summary>
    /// Base of the packets that TypeID.EnableAssembly registers. A packet type is known by a hash
    /// of its full name, which is the same in every process.
    /// </summary>
    public abstract class Packet
    {
        static Dictionary<int, Type> typeHashes = new Dictionary<int, Type>();

        /// <summary>
        /// Returns the hash of type; with register set, TypeHashToType finds type by it afterwards.
        /// Throws when another registered type has the same hash.
        /// </summary>
        public static int TypeToTypeHash(Type type, bool register)
        {
            var hash = TypeID.HashName(type.FullName);
            if (register)
            {
                lock (typeHashes)
                {
                    Type registered;
                    if (typeHashes.TryGetValue(hash, out registered) && registered != type)
                        throw new Exception("Packet.TypeToTypeHash() found the same hash for " + registered + " and " + type);
                    typeHashes[hash] = type;
                }
            }
            return hash;
        }

        /// <summary>
        /// Returns null for a hash that no registered type has.
        /// </summary>
        public static Type TypeHashToType(int hash)
        {
            lock (typeHashes)
            {
                Type type;
                return typeHashes.TryGetValue(hash, out type) ? type : null;
            }
        }
    }
}
