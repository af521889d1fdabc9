/*
 * Drives an album photo clip: the state label picks the background frame, and one content path
 * goes to whichever render clips exist. Refresh shows the photo render only once battle-pass
 * series progress passes a threshold.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Color = Ixtarex.Engine.Color;
using Game.SideProgress.BattlePass;

namespace UserInterface.MovieClips
{
    public class AlbumPhoto : MovieClip
    {
        public MovieClip bg;
        public MovieClip renderPhoto;
        public MovieClip renderBuilding;
        public MovieClip plaster;
        public UIButton btnStory;
        public UIButton btnCustomize;
        public const string k_strUnlocked = "unlocked";
        public const string k_strProgress = "progress";
        public const string k_strLocked = "locked";

        public string State
        {
            set => bg.GotoAndStop(value);
        }

        public string ContentPath
        {
            set
            {
                if (renderPhoto != null)
                    ((IThemable)renderPhoto).ContentPath = value;

                if (renderBuilding != null)
                    ((IThemable)renderBuilding).ContentPath = value;
            }
        }

        public void Refresh()
        {
            // The photo shows at any level above zero, or at level zero once the score reaches
            // 0.5. For example, level 0 with score 0.4 hides it, while level 0 with 0.5, or level
            // 1 with any score, shows it.
            this.renderPhoto.Visible = BattlePassManager.instance.currentSeriesLevel > 0 || BattlePassManager.instance.currentSeriesLevel == 0 && BattlePassManager.instance.currentSeriesScore >= 0.5f;
        }
    }
}
