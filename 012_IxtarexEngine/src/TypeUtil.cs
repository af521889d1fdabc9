/*
 * Declares a private static dictionary mapping strings to Type objects.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    public static class TypeUtil
    {
        private static Dictionary<string, Type> typesCache;
    }
}
