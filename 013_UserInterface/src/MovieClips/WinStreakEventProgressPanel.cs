/*
 * Progress panel for a win streak event, with three reward clips and three cross clips. Unlike the
 * derived panels that set it, this one leaves HasProgress at the base default of false, and its
 * AddedToStage handler has an empty body.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Utils;
using Game.Rewards;
using Game.SocialEvents.ConcreteEvents;
using Game.DataTables;
using Game.Components;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.Resources;

namespace UserInterface.MovieClips
{
    [RuntimeExecutable("UserInterface.MovieClips", "WinStreakEventProgressPanel")]
    public class WinStreakEventProgressPanel : EventProgressPanel
    {
        public Ixtarex.Engine.UI.Flash.Display.MovieClip reward_0;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip reward_1;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip reward_2;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip cross_0;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip cross_1;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip cross_2;

        public WinStreakEventProgressPanel(WinStreakEvent winStreakEvent)
        {
            AddedToStage += WinStreakEventProgressPanel_AddedToStage;


        }

        private void WinStreakEventProgressPanel_AddedToStage(object sender, EventArgs e)
        {
        }
    }
}
