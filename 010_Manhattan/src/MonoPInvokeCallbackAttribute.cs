/*
 * Marks methods only. The constructor accepts a Type argument and keeps nothing, so the attribute
 * carries no data at run time.
 */
using System;
using System.Runtime.CompilerServices;

namespace Manhattan
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public MonoPInvokeCallbackAttribute(Type type) {}
    }
}
