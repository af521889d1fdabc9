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

        public UIButtonDescriptor(string ID, string LabelID, TouchEventHandler Callback)
        {
            this.ID = ID;
            this.LabelID = LabelID;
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
