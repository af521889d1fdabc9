using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
    /// <summary>
    /// The tooltip beside the options' connect button that tells what clearing the player's data
    /// does.
    /// </summary>
    public class UserDataClearForFFH
    {
        /// <summary>
        /// Where and how the tooltip shows: the clip it sits on, the connect text's id and size,
        /// its width, its gap to the right edge, and the text of the button.
        /// </summary>
        public class ClearDataTooltipParams
        {
            public MovieClip background;
            public int connectTextID;
            public int connectTextSize;
            public float width;
            public float distanceToRight;
            public string textValue;
        }
    }
}
