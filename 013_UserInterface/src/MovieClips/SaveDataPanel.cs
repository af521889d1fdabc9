/*
 * A SaveConflictPanel subclass that adds a front background, a create-new-slot text, a render
 * mask, confirm and delete buttons, a conflict icon and a ConflictBubble. It is filled through its
 * own SetData overload, which takes a LoadedSaveData and a SelectSaveData screen. It overrides the
 * base Selected setter, ShowData and ResetState. SetToEmpty is private while SetToNormal is
 * public, and a private HideBubble sits beside the conflict icon handlers.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Game;
using Ixtarex.Logs;
using Game.iCloud;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class SaveDataPanel : SaveConflictPanel
    {
        public MovieClip bgFront;
        public Textfield textCreateNewSlot;
        public MovieClip renderMask;
        public UIButton btnConfirm;
        public UIButton btnDelete;
        public MovieClip iconConflict;
        public ConflictBubble conflictBubble;
        private UserInterface.Screens.SelectSaveData menuScreen;

        public override bool Selected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SaveDataPanel() { }

        /// <summary>
        /// This is an overload, not an override, so the base SetData(int, JObject, bool) stays
        /// callable on this type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetData(LoadedSaveData saveData, UserInterface.Screens.SelectSaveData menuScreen) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ShowData(JObject jData) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetToEmpty() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetToNormal() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResetState() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetIconConflict_TouchTap(bool enable) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IconConflict_TouchTap(object sender, TouchEventArgs touchEvent) { }

        /// <summary>
        /// Because it is async void, callers cannot await this method, and it returns to its caller
        /// at its first incomplete await.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void HideBubble() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ButtonConfirm_TouchTap(object sender, TouchEventArgs touchEvent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeEvents() { }
    }
}
