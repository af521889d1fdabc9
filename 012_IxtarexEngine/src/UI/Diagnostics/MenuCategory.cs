namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// Category entry for the left-hand list. Items are matched to it only by comparing their
    /// Category string with Label.
    /// </summary>
    public class MenuCategory
    {
        public string Label { get; private set; }

        public MenuCategory(string label)
        {
            Label = label;
        }
    }
}
