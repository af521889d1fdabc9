/*
 * Base for the event progress panels in this folder. It holds a title text field, a render clip
 * and a HasProgress flag that starts false and that only subclasses can change.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using Game.SocialEvents;
using Game.DataTables;

namespace UserInterface.MovieClips
{
    [RuntimeExecutable("UserInterface.MovieClips", "MovieClip")]
    public class EventProgressPanel : global::Ixtarex.Engine.UI.Controls.Control
    {
        public Ixtarex.Engine.UI.Flash.Text.Textfield textTitle;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip render;

        /// <summary>
        /// The Collection, Progress and TenLevelChallenge panels set this to true in their
        /// constructors.
        /// </summary>
        public bool HasProgress
        {
            get;
            protected set;
        }

        public EventProgressPanel()
        {
            HasProgress = false;
        }

        /// <summary>
        /// Shows the icon of the event's character (or of the given one) in render.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LoadCharacterIcon(CharacterData characterData = null)
        {
        }
    }
}
