/*
 * Holds one shared Random instance, created during the type's static initialization.
 */
using System;

namespace Ixtarex.Engine
{
    public static class LinqExtensions
    {
        static Random random = new Random();
    }
}
