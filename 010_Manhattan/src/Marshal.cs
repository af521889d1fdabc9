namespace Manhattan.Internal
{
    /// <summary>
    /// Values the wrappers pass to native code in place of a managed null.
    /// </summary>
    internal static class Marshal
    {
        internal const string EmptyString = "";
    }
}
