/*
 * An info screen about the piggy bank with three numbered texts, an open text, a multiplier text,
 * two arrows, a gold icon, a picture, and play and close buttons. It keeps a game object and an
 * embedded animator component alongside its display clips, and the back key is routed to the close
 * button.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Logs;
using Game.Components;
using Game;
using UserInterface.Redirections;
using Text = Ixtarex.Engine.UI.Flash.Text.Textfield;
using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
using Timer = Ixtarex.Engine.UI.Flash.Display.Timer;
using CustomData = System.Collections.Generic.Dictionary<string, object>;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
    [Ixtarex.Aspects.SparkCompiled]
    public partial class PiggyBankInfo : UIMenu
    {
        // Text fields
        public Text textTitle;
        public Text textDesc;
        public Text textOne;
        public Text textTwo;
        public Text textThree;
        public Text textOpen;
        public Text textMultiplier;

        // MovieClips
        public MovieClip render;
        public MovieClip arrow1;
        public MovieClip arrow2;
        public MovieClip iconGold;
        public MovieClip picture;

        // UI Components
        public TemplateBg bg;
        public UIButton btnPlay;
        public UIButton btnClose;
        GameObject piggyObject;
        /// <summary>
        /// These are instance fields of this screen, separate from PiggyBank's fields of the same
        /// names, so each screen holds its own object and animator.
        /// </summary>
        EmbeddedAnimatorComponent animator;

        /// <summary>
        /// Has no members of its own, so it is told apart from PiggyBank.Redirection only by its
        /// declaring type, even though both are named Redirection.
        /// </summary>
        public class Redirection : UserInterface.Redirections.Redirection
        {
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        private void BtnPlay_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        private void StartShowAnimation()
        {
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }
        private void StartHideAnimation()
        {
        }

        public override InteractiveObject BackKeyHandler => btnClose;
    }
}
