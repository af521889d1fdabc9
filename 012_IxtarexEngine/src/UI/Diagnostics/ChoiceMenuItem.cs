/*
 * Lets a diagnostic menu set a static property from a combo box, where the selected index picks an
 * entry of values. Load selects the given value and keeps it as the default. After a change, that
 * default is restored once the combo box leaves the stage.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public partial class ChoiceMenuItem : MenuItem
    {
        private PropertyInfo propertyInfo;
        private object defaultValue;
        private object previousValue;

        private string[] names;
        private object[] values;

        #region Public Methods

        public override void Load(object value)
	    {
            defaultValue = value;
			ComboBox box = Control as ComboBox;
			// Array.IndexOf compares with Equals; a value missing from values gives -1.
			box.SelectedIndex = Array.IndexOf(values, value);
	    }
        #endregion
        private void ComboBox_RemovedFromStage(object sender, EventArgs e)
        {
			Load(defaultValue);
		}

        private void ComboBox_ValueChanged(object sender, EventArgs e)
        {
			if (previousValue == null || previousValue != values.GetValue(((ComboBox)Control).SelectedIndex))
			{
				Control control = Control as Control;
				// Removing the handler before adding it keeps exactly one subscription, however
				// many changes happen.
				control.RemovedFromStage -= ComboBox_RemovedFromStage;
				control.RemovedFromStage += ComboBox_RemovedFromStage;
				CFG.DebugAction(propertyInfo.Name, new List<object>() { values.GetValue(((ComboBox)Control).SelectedIndex) });
				previousValue = values.GetValue(((ComboBox)Control).SelectedIndex);
				// A null target means the property is set as a static one.
				propertyInfo.SetValue(null, values.GetValue(((ComboBox)Control).SelectedIndex));
			}
		}
    }
}
