/*
 * Shows a collection event's title, the collectible amount and, when the multiplier is active, a
 * double-score icon, and loads the character icon once the panel is on stage. The constructor
 * fills the text fields straight away. The character lookup waits for AddedToStage and happens
 * again on every add.
 */
using System;
using System.Threading;
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using Ixtarex.Logs;
using static Ixtarex.Engine.Resources;
using Game.Characters.Animators;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Game;
using Game.Components;

namespace UserInterface.MovieClips
{
    [RuntimeExecutable("UserInterface.MovieClips", "MovieClip")]
    public partial class CollectionEventProgressPanel : EventProgressPanel
    {
        /// <summary>
        /// Replaced with a new source each time the panel is added to the stage.
        /// </summary>
        private CancellationTokenSource cts;
        private string characterId;
        private string itemId;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip item;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip cross;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip iconDoubleScore;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textAmount;

        public CollectionEventProgressPanel(
            string CharacterId,
            string Title,
            string CollectibleItemId,
            int CollectibleAmount,
            bool IsMultiplierActive)
        {
            this.AddedToStage += CollectionEventProgressPanel_AddedToStage;

            this.characterId = CharacterId;
            this.itemId = CollectibleItemId;

            this.textTitle.Text = Title;
            this.textAmount.Text = CollectibleAmount.ToString();
            this.iconDoubleScore.Visible = IsMultiplierActive;

            HasProgress = true;
        }

        private void CollectionEventProgressPanel_AddedToStage(object sender, EventArgs e)
        {
            cts = new CancellationTokenSource();
            // characterId comes from the constructor, and the table is looked up again on each add
            // rather than cached.
            CharacterData characterData = Find.First<CharacterDataTable>().Characters[characterId];
            LoadCharacterIcon(characterData);
        }

        private void RefreshRender()
        {
            // The cross clip is shown exactly when HasProgress is true, which the constructor
            // always sets.
            this.cross.Visible = HasProgress;
        }
    }
}
