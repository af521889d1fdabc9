/*
 * Derives from System.ComponentModel.TypeConverter and declares fields for a Type and an array of
 * property names; its constructor is protected, so only subclasses can create one.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class VectorTypeConverter : System.ComponentModel.TypeConverter
    {
        Type type;
        string[] propertyNames;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected VectorTypeConverter(Type type, string[] propertyNames) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Set(object instance, string name, object value) { }
    };
}
