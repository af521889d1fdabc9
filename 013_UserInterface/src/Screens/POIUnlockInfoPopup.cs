/*
 * A popup built for one character id. It holds text fields for a title, name, unlock text and
 * progress, plus a render clip, a progress bar and a close button. The id is fixed at
 * construction, and the back key is routed to the close button.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Game.DataTables;
using Ixtarex.Engine.UI.Diagnostics;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Text = Ixtarex.Engine.UI.Flash.Text.Textfield;
using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
using Timer = Ixtarex.Engine.UI.Flash.Display.Timer;
using CustomData = System.Collections.Generic.Dictionary<string, object>;
using Game.Components;
using Game;
using Game.Tracking;
using Game.Online;
using Game.Store;
using UserInterface.Components;

namespace UserInterface.Screens
{
    [Ixtarex.Aspects.SparkCompiled]
    public partial class POIUnlockInfoPopup : UIMenu
    {
        // Text fields
        public Text textTitle;
        public Text textName;
        public Text textUnlock;
        public Text textProgress;

        // MovieClips
        public MovieClip render;

        // UI Components
        public TemplateBg bg;
        public UIProgressBar progressBar;
        public UIButton btnClose;

        // Fields
        private readonly string characterId;

        /// <summary>
        /// Keeps the id as given with no check, so a null id is accepted here. Because the field is
        /// readonly, the id cannot change for the popup's lifetime.
        /// </summary>
        public POIUnlockInfoPopup(string characterId)
        {
            this.characterId = characterId;
        }
        
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        public override InteractiveObject BackKeyHandler => btnClose;
    }
}
