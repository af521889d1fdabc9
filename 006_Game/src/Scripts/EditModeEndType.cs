using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The end screen of a level played in an edit session; opening it shows its object.
    /// </summary>
    [Component("Scripts/EditModeEndType")]
    public class EditModeEndType : Component
    {
        public static EditModeEndType Instance => Find.First<EditModeEndType>();

        public void Open()
        {
            GameObject.Enabled = true;
        }
    }
}
