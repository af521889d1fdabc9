using Ixtarex.Aspects;

namespace UserInterface.Components
{
    /// <summary>
    /// A button that shows a price.
    /// </summary>
    public class UIButtonBuy : UIButton, IFastAccess
    {
        public override void SetFastValue(int token, int level, object value)
        {
            this.FastSetFallback(token, level, value);
        }
    }
}
