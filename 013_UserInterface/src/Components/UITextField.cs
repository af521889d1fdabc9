/*
 * A control built around a text field, tf, that re-reads its text when the language changes. Being
 * added to the stage subscribes to Languages.CultureChanged and calls RefreshText. Being removed
 * unsubscribes, and each culture change calls RefreshText again. RefreshText is empty here, so any
 * text update on a language change must come from a subclass override. LabelID keeps the given id
 * and shows it as raw text until a refresh replaces it.
 */
using System;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;

namespace UserInterface.Components
{
    public class UITextField : Control
    {
        public Textfield tf;
        protected string labelID;

        public TextFormatVAlign VAlign
        {
            set 
            {
                // tf must be assigned before this or the Label setters are used.
                tf.VAlign = value;
            }
        }

        public UITextField() : base()
        {
            this.AddedToStage += this.AddedToStageHandler;
            this.RemovedFromStage += this.RemovedFromStageHandler;
        }

        public virtual string Label
        {
            set { tf.Text = value; }
        }

        public virtual string LabelID
        {
            set
            {
                // Kept in labelID so a RefreshText override can look the text up again after a
                // language change.
                labelID = value; 
                tf.Text = value; 
            }
        }

        #region Internal

        private void AddedToStageHandler(object sender, System.EventArgs e)
        {
            // Each time the control is added to the stage it subscribes; removal normally
            // unsubscribes, keeping one subscription per time on stage.
            Languages.CultureChanged += LanguageChangedHandler;

            this.RefreshText();
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // When tf is null the method logs and returns before unsubscribing, so the culture
            // handler stays attached.
            if(tf == null)
            {
                Log.Warning("RemovedFromStageHandler type: " + this.GetType());
                return;
            }

            Languages.CultureChanged -= LanguageChangedHandler;
        }

        /// <summary>
        /// The previous culture is not read; any change simply refreshes the text.
        /// </summary>
        protected virtual void LanguageChangedHandler(Culture? from, Culture to)
        {
            this.RefreshText();
        }

        /// <summary>
        /// Empty by default; subclasses put their text lookup here.
        /// </summary>
        public virtual void RefreshText()
        {
        }

        #endregion

        /// <summary>
        /// The text fields among this label's children, in child order.
        /// </summary>
        public Textfield[] TxtFields => Enumerable.Range(0, NumChildren).Select(GetChildAt).OfType<Textfield>().ToArray();

        /// <summary>
        /// The label this one sits in, or null.
        /// </summary>
        public UITextField ParentTextfield => Parent as UITextField;
    }
}
