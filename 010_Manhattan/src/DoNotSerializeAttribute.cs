/*
 * A marker attribute without data; here it tags the native handle fields and the Self properties.
 */
using System;
using System.Runtime.CompilerServices;

namespace Manhattan
{
    class DoNotSerializeAttribute : Attribute
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public DoNotSerializeAttribute() {}
    }
}
