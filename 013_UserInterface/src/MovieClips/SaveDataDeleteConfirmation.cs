/*
 * A confirmation dialog Control with a header, description text and yes and no buttons, bound to a
 * SelectSaveData screen through Init. Init's isDeleteAllData parameter is optional. The
 * IsFinalWarning and IsDeleteAllData flags, the fadeObjects list, UpdateText and the two tap
 * handlers are all private to the dialog.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class SaveDataDeleteConfirmation : Control
    {
        public TemplateBg bg;
        public MovieClip bgPanel;
        public UITextField header;
        public Textfield textDesc1;
        public UIButton btnYes;
        public UIButton btnNo;
        private List<object> fadeObjects;
        private UserInterface.Screens.SelectSaveData menuScreen;
        private bool IsFinalWarning;
        private bool IsDeleteAllData;

        /// <summary>
        /// Omitting isDeleteAllData is the same as passing false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(UserInterface.Screens.SelectSaveData menuScreen, bool isDeleteAllData = false) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateText() { }

        /// <summary>
        /// This and the next handler are private and use the sender plus TouchEventArgs touch-event
        /// signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ButtonYes_TouchTap(object sender, TouchEventArgs touchEvent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ButtonNo_TouchTap(object sender, TouchEventArgs touchEvent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SaveDataDeleteConfirmation() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeEvents() { }
    }
}
