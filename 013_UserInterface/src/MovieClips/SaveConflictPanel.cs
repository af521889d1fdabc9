/*
 * A save-slot panel Control that exposes its header, tick icon, hit zone, background, image and
 * render clips, and its level, last-play and gold text fields as public children. SetData takes a
 * numeric id, a JSON object and an isCloud flag. ShowData, ResetState and the Selected setter are
 * virtual, and SaveDataPanel overrides all three to change how data is drawn and how selection and
 * reset look.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace UserInterface.MovieClips
{
    public class SaveConflictPanel : Control
    {
        public HeaderYellow header;
        public MovieClip iconTick;
        public MovieClip hitzone;
        public MovieClip bg;
        public MovieClip image;
        public MovieClip render;
        public Textfield textLevel;
        public Textfield textLevelAmount;
        public Textfield textLastPlay;
        public Textfield textLastPlayAmount;
        public Textfield textGold;
        protected GameObject characterObject;
        /// <summary>
        /// IdData, audioFX, characterObject and m_selected are protected, so subclasses can read
        /// and set them directly.
        /// </summary>
        protected int IdData;
        protected string audioFX;
        protected bool m_selected;
        private bool mHasProgress;

        /// <summary>
        /// Setter-only: callers can assign the selection state but cannot read it back through this
        /// property.
        /// </summary>
        public virtual bool Selected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Read-only wrapper over the private mHasProgress field, so only code inside this class
        /// can change the value.
        /// </summary>
        public bool HasProgress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mHasProgress; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SaveConflictPanel() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAddedToStage(object sender, EventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRemovedFromStage(object sender, EventArgs e) { }

        /// <summary>
        /// Public, with a sender plus TouchEventArgs signature, so it can be attached as a touch
        /// event handler from outside the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSFX(object sender, TouchEventArgs touchEvent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetData(int id, JObject jData, bool isCloud) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ShowData(JObject jData) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResetState() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BlurCharacter() { }
    }
}
