/*
 * A popup that shows localized information about a battle pass event and closes when its close
 * button or the back key is used. Once it is on stage it runs ChildrenInit. InitTextLines fills
 * the title, content slots 0, 2 and 4, and the close button label. The close handler removes the
 * popup by calling KillMySelf.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Game.DataTables;
using Game.Tracking;
using Game.Tracking.DataClasses;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Screens
{
    using Ixtarex.Aspects;
    using UserInterface.Components;

    public partial class BattlePassProgressionEventInfo : UIMenu, IFastAccess
    {
        public TemplateBg                           bg;
        public Textfield                            textTitle;
        public MovieClip                            content;
        public UIButton                             btnClose;
        private List<GameObject>                    fadeObjects;
        private CancellationTokenSource             cts;
        private readonly BattlePassContent          eventContent;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public BattlePassProgressionEventInfo(BattlePassContent eventContent)
        {
            this.eventContent = eventContent;
            
            // __FastAccessMap is static, so all instances share one map. Each construction passes
            // the current map to CreateMap together with the runtime type and keeps the map that
            // comes back.
            __FastAccessMap = IFastAccessHelpers.CreateMap(__FastAccessMap, base.GetType());
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            ChildrenInit();
        }

        private void InitTextLines(string scoreIndicatorTagText)
        {
            // Texts.
            textTitle.htmlText = Localization.Get("/UI/BattlePassProgression/13777");

            // Slots 0 and 4 take localization keys through SetHTMLText with an empty second
            // argument. Slot 2, on the next line, takes ready-made HTML instead.
            content.SetHTMLText(0, "/UI/BattlePassProgression/13778", "");
            // The literal <$TAG> and </$TAG> markers are removed and everything else is kept. For
            // example, "Reach <$TAG>500</$TAG> points" becomes "Reach 500 points". The caller must
            // pass a non-null string, because Replace is called on it directly.
            content.SetHTML(2, scoreIndicatorTagText.Replace("<$TAG>", "").Replace("</$TAG>", ""));
            content.SetHTMLText(4, "/UI/BattlePassProgression/12320", "");
            
            btnClose.SetText(Localization.Get("/UI/Match_3/Generic/13064"));
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            KillMySelf();
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The hardware back key is routed to btnClose, so pressing back acts the same as tapping
        /// close.
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
            get { return btnClose; }
        }
    }
}
