namespace Ixtarex.Engine.Serialize.Extensions
{
    /// <summary>
    /// Registers the serializer's extensions. None came with the code, so there is nothing to
    /// register yet.
    /// </summary>
    public static class SerializeExtensionsRegister
    {
        public static void Register()
        {
        }
    }
}
