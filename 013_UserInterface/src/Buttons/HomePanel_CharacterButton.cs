/*
 * Holds the parts of a home-panel character button: a level text field, a CharacterUnlockToken,
 * the frame labels "notification" and "poi_lock", and a NotificationType enum with story and
 * poi_lock members.
 */
using Game;
using Game.Components;
using Game.DataTables;
using System;
using UserInterface.MovieClips;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class HomePanel_CharacterButton : Components.UIButton
    {
        private const string frame_notification = "notification";
        private const string frame_poi_lock = "poi_lock";

        public enum NotificationType
        {
            story,
            poi_lock,
        }

        public Ixtarex.Engine.UI.Flash.Text.Textfield textLevel;
        public CharacterUnlockToken token;

        /// <summary>
        /// PoiData, CurrentNarrativeId and Type have private setters, so only code inside this
        /// class can assign them.
        /// </summary>
        public CampaignDataTable.PoiData PoiData { get; private set; }
        public string CurrentNarrativeId { get; private set; }
        public NotificationType Type { get; private set; }
    }
}
