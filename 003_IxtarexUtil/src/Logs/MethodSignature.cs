using System;

namespace Ixtarex.Logs
{
    /// <summary>
    /// A factory's method signature, as the callers hand it on to what builds from it: the factory
    /// itself.
    /// </summary>
    public static class MethodSignature
    {
        public static Func<T> Create<T>(Func<T> factory)
        {
            return factory;
        }
    }
}
