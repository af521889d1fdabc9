/*
 * Progress panel that marks itself as having progress. Each time it is added to the stage, it
 * makes a new cancellation source and asks the base class for the character icon. The constructor
 * sets no text fields.
 */
using System;
using System.Threading;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Animation;
using Game;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Game.Components;
using Ixtarex.Engine;
using Game.Characters.Animators;
using Game.DataTables;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace UserInterface.MovieClips
{
    [RuntimeExecutable("UserInterface.MovieClips", "MovieClip")]
    public partial class TenLevelChallengeProgressPanel : EventProgressPanel
    {
        private CancellationTokenSource cts;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip arrow;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip iconLeft;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip iconRight;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip cross;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textOldAmount;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textNewAmount;

       
        public TenLevelChallengeProgressPanel(string Title, int CurrentLives)
        {
            this.AddedToStage += CollectionEventProgressPanel_AddedToStage;

            HasProgress = true;
        }

        private void CollectionEventProgressPanel_AddedToStage(object sender, EventArgs e)
        {
            cts = new CancellationTokenSource();
            // With no argument, characterData is null, so the base method gets no character of its
            // own.
            LoadCharacterIcon();
        }

        private void RefreshRender()
        {
            // HasProgress is always true after construction, so this shows the cross.
            this.cross.Visible = HasProgress;
        }
    }
}
