using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Util
{
    public partial struct TypeID
    {
        /// <summary>
        /// Gives each type it meets a TypeID, the hash of its full name, and follows the types of
        /// its public instance fields. Array element types are followed; other unsupported types
        /// (generic, pointer, nested, by-ref, not serializable) are skipped.
        /// </summary>
        class TypeEvaluator
        {
            Type root;
            /// <summary>
            /// When not empty, only types of these assemblies are registered.
            /// </summary>
            HashSet<Assembly> assemblies;
            /// <summary>
            /// The TypeIDs of the field types of each type evaluated.
            /// </summary>
            Dictionary<Type, TypeID[]> dependencies;

            public TypeEvaluator(Type root, HashSet<Assembly> assemblies = null, Dictionary<Type, TypeID[]> dependencies = null)
            {
                this.root = root;
                this.assemblies = assemblies ?? new HashSet<Assembly>();
                this.dependencies = dependencies ?? new Dictionary<Type, TypeID[]>();
            }

            public void CompareTypes(Type[] types)
            {
                foreach (var type in types)
                    Evaluate(type);
            }

            TypeID Evaluate(Type type)
            {
                while (type.IsArray)
                    type = type.GetElementType();

                TypeID typeID;
                if (typeIDs.TryGetValue(type, out typeID))
                    return typeID;
                if (type.IsGenericType || type.IsPointer || type.IsNested || type.IsByRef || type.IsSerializable == false)
                    return Null;
                if (assemblies.Count > 0 && assemblies.Contains(type.Assembly) == false)
                    return Null;

                typeID = new TypeID(HashName(type.FullName));
                Add(type, typeID);

                // Registered before its fields, so a type that refers to itself ends here.
                dependencies[type] = type.GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .Select(x => Evaluate(x.FieldType))
                    .ToArray();
                return typeID;
            }
        }
    }
}
