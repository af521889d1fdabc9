/*
 * Gives types a stable int ID, the hash of the full type name, and keeps static maps from type to
 * ID and back. EnableType hands the types of a type's public fields to a TypeEvaluator, then
 * registers the type itself. EnableAssembly hands an assembly's plain serializable types to one
 * TypeEvaluator, then evaluates each direct Packet subclass and passes those with one Packet or
 * RemoteProcedureCall attribute to Packet.TypeToTypeHash. FromType and ToType look up either
 * direction, with Null for unknown types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Util
{
    public partial struct TypeID : IEquatable<TypeID>
    {
        /// <summary>
        /// Left at its default of Value 0 and no Arguments, which is an ID that HashName never
        /// produces.
        /// </summary>
        public static readonly TypeID Null;

        public readonly int Value;

        /// <summary>
        /// Null for a non-generic ID; IsGenericType and Equals rely on that.
        /// </summary>
        public readonly List<TypeID> Arguments;

        private static Dictionary<Type, TypeID> typeIDs;

        private static Dictionary<TypeID, Type> reverseTypeIDs;

        private static HashSet<Assembly> enabledAssemblies;

        static TypeID()
        {
            typeIDs = new Dictionary<Type, TypeID>();
            reverseTypeIDs = new Dictionary<TypeID, Type>();
            enabledAssemblies = new HashSet<Assembly>();
        }

        private TypeID(int value)
        {
            this.Value = value;
            this.Arguments = null;
        }

        private TypeID(int value, List<TypeID> arguments)
        {
            this.Value = value;
            this.Arguments = arguments;
        }

        public bool IsGenericType
        {
            get
            {
                return this.Arguments != null;
            }
        }

        public bool IsConstructedGenericType
        {
            get
            {
                return this.Arguments != null && this.Arguments.Any(x => x.Value < 0);
            }
        }

        public static void EnableAssembly(Assembly assembly)
        {
            // Each assembly is processed once. It is marked only at the end, so a call that throws
            // partway is redone in full next time.
            if (enabledAssemblies.Contains(assembly) == true)
                return;

            var dependencyTypes = assembly.GetTypes().Where(x => x.IsArray == false && x.IsGenericType == false && x.IsPointer == false && x.IsNested == false && x.IsByRef == false && x.IsSerializable == true).ToList();
            if (dependencyTypes.Count > 0)
            {
                var typeEvaluator = new TypeEvaluator(
                    null,
                    new HashSet<Assembly>() { assembly },
                    new Dictionary<Type, TypeID[]>());
                typeEvaluator.CompareTypes(dependencyTypes.ToArray());
            }

            // Only direct subclasses of Packet qualify, not types that derive from them further
            // down.
            var types = assembly.GetTypes().Where(x => x.BaseType != null && x.BaseType == typeof(Packet)).ToList();

            foreach (var type in types)
            {
                var typeEvaluator = new TypeEvaluator(type);
                typeEvaluator.CompareTypes(new Type[] { type });

                var packetAttributes = type.GetCustomAttributes(typeof(PacketAttribute), false).Cast<PacketAttribute>().ToList();
                if (packetAttributes.Count == 1)
                    Packet.TypeToTypeHash(type, true);

                var remoteProcedureCallAttributes = type.GetCustomAttributes(typeof(RemoteProcedureCallAttribute), false).Cast<RemoteProcedureCallAttribute>().ToList();
                if (remoteProcedureCallAttributes.Count == 1)
                    Packet.TypeToTypeHash(type, true);
            }

            enabledAssemblies.Add(assembly);
        }

        private static void Add(Type type, TypeID typeID)
        {
            if (typeIDs.ContainsKey(type) == true)
                return;
            // Only plain, non-nested, serializable types get IDs; a type that is already present
            // returns early and keeps its first ID.
            if (type.IsArray == true || type.IsGenericType == true || type.IsPointer == true || type.IsNested == true || type.IsByRef == true || type.IsSerializable == false)
                throw new Exception("TypeID.Add() called with a non-supported type!");

            typeIDs.Add(type, typeID);
            // Two names with the same hash make this Add throw, because the ID is already a key.
            reverseTypeIDs.Add(typeID, type);
        }

        public static void EnableType(Type type, bool dependencies = true)
        {
            // The type is checked before the dependency pass, so an unsupported type causes no
            // evaluation work.
            if (type.IsArray == true || type.IsGenericType == true || type.IsPointer == true || type.IsNested == true || type.IsByRef == true || type.IsSerializable == false)
                throw new Exception("TypeID.EnableType() called with a non-supported type!");

            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            if (dependencies == true && fields.Length > 0)
            {
                var types = fields.Select(x => x.FieldType).ToArray();

                var typeEvaluator = new TypeEvaluator(
                    null,
                    new HashSet<Assembly>(),
                    new Dictionary<Type, TypeID[]>());
                typeEvaluator.CompareTypes(types);
            }

            // A type already registered, by an earlier call or the dependency pass, keeps its ID.
            if (typeIDs.ContainsKey(type) == true)
            {
                return;
            }

            Add(type, new TypeID(HashName(type.FullName)));
        }

        /// <summary>
        /// Returns Null for a type that is not registered.
        /// </summary>
        public static TypeID FromType(Type type)
        {
            TypeID typeID;
            return typeIDs.TryGetValue(type, out typeID) ? typeID : Null;
        }

        /// <summary>
        /// Returns null for an ID that no registered type has.
        /// </summary>
        public Type ToType()
        {
            Type type;
            return reverseTypeIDs.TryGetValue(this, out type) ? type : null;
        }

        /// <summary>
        /// FNV-1a hash of the name, kept positive and never 0, the Value of Null.
        /// </summary>
        internal static int HashName(string name)
        {
            unchecked
            {
                // 2166136261 and 16777619 are the 32-bit FNV offset basis and prime, and each
                // UTF-16 char is mixed in whole. For "A" (65) the hash is 0xC40BF6CC, and masking
                // off the sign bit gives 0x440BF6CC, which is 1141634764.
                var hash = (int)2166136261;
                foreach (var c in name)
                    hash = (hash ^ c) * 16777619;
                hash &= int.MaxValue;
                // Only a hash that is 0 after masking becomes 1, which keeps 0 for Null.
                return hash == 0 ? 1 : hash;
            }
        }

        public bool Equals(TypeID other)
        {
            if (this.Value != other.Value)
                return false;
            // An ID with Arguments never equals one without, even at the same Value.
            if (this.Arguments == null || other.Arguments == null)
                return this.Arguments == other.Arguments;
            return this.Arguments.SequenceEqual(other.Arguments);
        }

        public override bool Equals(object obj)
        {
            return obj is TypeID && Equals((TypeID)obj);
        }

        public override int GetHashCode()
        {
            // Equal IDs always share Value, so hashing on Value alone stays consistent with
            // Equals.
            return this.Value;
        }
    }
}
