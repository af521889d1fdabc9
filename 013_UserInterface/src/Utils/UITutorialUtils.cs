/*
 * Static helpers for the tutorial flow: a write-only debug switch for a tutorial progress text, a
 * method that starts pending tutorials, and booster methods that take a booster type, a button or
 * count, and a flag. tutorialProgress is one static field shared by every caller.
 */
using System.Diagnostics;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using Game.Boosters;
using Game.Scripts;
using Game.Tutorials;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using UserInterface.MovieClips;
using UserInterface.Screens;
using UserInterface.Utils;

using Debug = Ixtarex.Engine.UI.Diagnostics.DebugAttribute;

namespace UserInterface.Utils
{
    public static class UITutorialUtils
    {
        static DebugStatusText tutorialProgress;

        [MethodImpl (MethodImplOptions.NoInlining)]
        static void UpdateTutorialProgress(Textfield textfield)
        {
        }


        /// <summary>
        /// Debug is aliased to Ixtarex.Engine.UI.Diagnostics.DebugAttribute, not
        /// System.Diagnostics, and here it is given the string Tutorial. The setter writes straight
        /// to tutorialProgress.Value, so tutorialProgress must be assigned before this property is
        /// set.
        /// </summary>
        [Debug("Tutorial")]
        public static bool ShowTutorialProgress { [MethodImpl (MethodImplOptions.NoInlining)] set {  tutorialProgress.Value = value; } }

        /// <summary>
        /// Applies all pending tutorials if not on another tutorial at the moment
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static void InitAndTryStartTutorials()
        {          
        }
 
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static void SetBoosterInfinite(BoosterType boosterType, ButtonActivateBooster btnBooster, bool allowed)
        {
           
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public static void RestoreBooster(BoosterType boosterType, int initialBoosterCount)
        {

        }
    }
}
