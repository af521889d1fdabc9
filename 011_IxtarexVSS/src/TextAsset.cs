namespace Ixtarex.VSS
{
    /// <summary>
    /// A text resource as the engine's resources hand it over: the JSON tables that go with a sound
    /// bank. Converts to false when there is none.
    /// </summary>
    public class TextAsset
    {
        public readonly string text;

        public TextAsset(string text)
        {
            this.text = text;
        }

        public static implicit operator bool(TextAsset asset)
        {
            return asset != null;
        }
    }
}
