using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
    public class UIButtonDescriptor
    {
        public enum ColorType
        {
            RED, GREEN
        };

        /// <summary>
        /// These are public fields, so callers can change them after construction.
        /// </summary>
        public string ID;
        public string LabelID;
        public ColorType colorType;
        /// <summary>
        /// What a tap of the button runs: the callback given, with the descriptor as sender.
        /// </summary>
        public System.Action OnClick;

        public UIButtonDescriptor(string ID, string LabelID, TouchEventHandler Callback)
        {
            this.ID = ID;
            this.LabelID = LabelID;
            this.OnClick = () => Callback?.Invoke(this, null);
        }

        /// <summary>
        /// This overload is the only constructor that accepts a colour choice.
        /// </summary>
        public UIButtonDescriptor(string ID, string LabelID, TouchEventHandler Callback, ColorType colorType)
            : this(ID, LabelID, Callback)
        {
            this.colorType = colorType;
        }
    }
}
