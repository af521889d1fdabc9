/*
 * Registers the serialization extensions by calling SerializeExtensionsRegister.Register.
 */
using Ixtarex.Engine.Serialize.Extensions;

namespace Ixtarex.Engine
{
    public static class HashSumExtension
    {
        public static void RegisterAll()
        {
            SerializeExtensionsRegister.Register();
        }
    }
}
