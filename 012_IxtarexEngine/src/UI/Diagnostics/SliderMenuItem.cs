/*
 * Defines debug menu rows for three kinds of value: a slider for floats, an on/off switch for
 * booleans and a toggle that picks from a list of objects, plus control subclasses for the slider
 * and switch. Each row's Load fills its control from the item's state or from the FieldInfo or
 * PropertyInfo it is given, reading static values through a null target. User changes go out
 * through MenuManager.SendEvent under the item's SendItemEventMethodName, except that a config
 * toggle bound to a property writes that static property itself.
 */
using System;
using System.Linq;
using System.Reflection;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class SliderMenuItem : MenuItem
    {
        /// <summary>
        /// Kept in step with the slider's handle by Slider_Changed; it is what a tap sends.
        /// </summary>
        public float Value;
        public float DefaultValue;

        System.Reflection.PropertyInfo propertyInfo;
        float minValue;
        float maxValue;
        float interval;
        float prevValue;

        public MySlider Slider;
        DateTime lastEventTime = DateTime.MinValue;

        private void SliderTouchTapHandler(object sender, Flash.Display.TouchEventArgs touchEvent)
        {
            // Taps are throttled: one within a second of the last sent tap is ignored. Taps at 0
            // s, 0.4 s and 1.2 s send at 0 s and 1.2 s only.
            if (DateTime.Now - lastEventTime < TimeSpan.FromSeconds(1))
            {
                return;
            }

            lastEventTime = DateTime.Now;

            MenuManager.SendEvent(Value, SendItemEventMethodName);
        }

        public override void Load(object value)
        {
            Layout.horizontalSizing = LayoutSizing.FillParent;
            // The handle callback is set for every item, so Value follows the handle whether or
            // not taps can send it.
            Slider.HandMoveCallback = Slider_Changed;

            // Config items get a hidden slider with no tap handler, labelled with the member's
            // name; a FieldInfo gives the name only when no property is held. A config item with
            // neither keeps its slider as it was apart from the callback.
            if (IsConfigItem)
            {
                if (propertyInfo != null)
                {
                    Slider.Label = propertyInfo.Name;
                    Slider.Min = minValue;
                    Slider.Max = maxValue;
                    Slider.Value = Value;
                    Slider.Interval = interval;
                    Slider.Show(false);
                    Slider.TappedHandler = null;
                }
                else if (value is FieldInfo)
                {
                    Slider.Label = ((FieldInfo)value).Name;
                    Slider.Min = minValue;
                    Slider.Max = maxValue;
                    Slider.Value = Value;
                    Slider.Interval = interval;
                    Slider.Show(false);
                    Slider.TappedHandler = null;
                }
            }
            else
            {
                // Other items show the slider, label it with Label with underscores turned into
                // spaces, and send Value on tap.
                Slider.show = true;
                Slider.Label = Label.Replace("_", " ");
                Slider.Min = minValue;
                Slider.Max = maxValue;
                Slider.Value = Value;
                Slider.Interval = interval;
                Slider.TappedHandler = SliderTouchTapHandler;
                Slider.Show(true);
            }

            base.Load(value);
        }

        private void Slider_Changed(object sender, float newValue, float prevValue)
        {
            Value = newValue;
        }
    }

    /// <summary>
    /// A scroll bar that exposes its label, value and range text fields and its handle and slot
    /// sprites to the slider row.
    /// </summary>
    public class MySlider : ScrollBar
    {
        public Textfield tf_label;
        public Textfield tf_currentValue;

        public Textfield tf_minValue;
        public Textfield tf_maxValue;

        public Sprite mc_handle { get; }
        public Sprite mc_slot { get; }
    }

    public class SwitchMenuItem : MenuItem
    {
        private System.Reflection.PropertyInfo propertyInfo;
        bool defaultValue;

        public override void Load(object value)
        {
            base.Load(value);

            FieldInfo fieldInfo = value as FieldInfo;
            if (fieldInfo != null)
            {
                // The loop body runs at most once and ignores the attribute, so the static value
                // is read whenever the member has any DebugAttribute; the cast to bool throws if
                // that value is null or not a bool.
                var attributes = (DebugAttribute[])fieldInfo.GetCustomAttributes(typeof(DebugAttribute), true);
                if (attributes.Length > 0)
                {
                    foreach (DebugAttribute attribute in attributes)
                    {
                        defaultValue = (bool)Util.SystemHelper.GetFieldValue(fieldInfo, null);
                        break;
                    }
                }
            }

            // A PropertyInfo is read the same way, as a static property with no index; a member
            // without DebugAttribute leaves defaultValue false.
            PropertyInfo propertyInfo = value as PropertyInfo;
            if (propertyInfo != null)
            {
                var attributes = (DebugAttribute[])propertyInfo.GetCustomAttributes(typeof(DebugAttribute), true);
                if (attributes.Length > 0)
                {
                    foreach (DebugAttribute attribute in attributes)
                    {
                        defaultValue = (bool)Util.SystemHelper.GetPropertyValue(propertyInfo, null, null);
                        break;
                    }
                }
            }

            Switch Switch = GetControl<Switch>("Switch");
            // Checked is set before CheckedChanged is hooked, so showing the starting value sends
            // no event.
            Switch.Checked = defaultValue;
            Switch.CheckedChanged += Switch_CheckedChanged;
            // Both handlers are detached in Switch_RemovedFromStage when the switch leaves the
            // stage.
            Switch.RemovedFromStage += Switch_RemovedFromStage;
            AddControl(Switch);

            TextControl = GetControl<Textfield>("TextControl");
            TextControl.Text = "Value: " + defaultValue;
        }

        private void Switch_RemovedFromStage(object sender, EventArgs e)
        {
            Switch Switch = ((Switch)sender);
            Switch.CheckedChanged -= Switch_CheckedChanged;
            Switch.RemovedFromStage -= Switch_RemovedFromStage;
        }

        private void Switch_CheckedChanged(object sender, EventArgs e)
        {
            Switch Switch = ((Switch)sender);
            // Each change updates the shown text and sends the new bool.
            TextControl.Text = "Value: " + Switch.Checked;
            MenuManager.SendEvent(Switch.Checked, SendItemEventMethodName);
        }

    }
    public class MySwitch : Switch
    {

    }

    public class ToggleMenuItem : MenuItem
    {
        System.Reflection.PropertyInfo propertyInfo;

        Controls.Control control;

        object defaultValue;
        object previousValue;

        /// <summary>
        /// names[i] is the text shown for values[i]; selectedIndex points into both.
        /// </summary>
        string[] names;
        object[] values;
        int selectedIndex;

        private void Button_TouchEnd(object sender, Flash.Display.TouchEventArgs touchEvent)
        {
            // The sender's UserData must hold an int. For index 0, selectedIndex goes back to the
            // first entry of values that is the same reference as previousValue, the value read at
            // Load; it stays put when previousValue is null or matches nothing.
            int buttonIndex = (int)((Controls.Button)sender).UserData;
            if (buttonIndex == 0)
            {
                if (previousValue != null)
                {
                    int index = 0;
                    foreach (var value in values)
                    {
                        if (value == previousValue)
                        {
                            selectedIndex = index;
                            break;
                        }
                        index++;
                    }
                }
            }

            object newValue = values[selectedIndex];
            // Config items with a property write the chosen value straight into the static
            // property, config items without one do nothing, and other items send the value as an
            // event.
            if (this.IsConfigItem)
            {
                if (propertyInfo != null)
                {
                    propertyInfo.SetValue(null, values[selectedIndex], new object[] { });
                }
            }
            else
            {
                MenuManager.SendEvent(newValue, SendItemEventMethodName);
            }
        }

        public override void Load(object value)
        {
            base.Load(value);

            // Public and non-public, static and instance methods are searched, so the choices
            // method may be private.
            var bindingFlags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static |
                   System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

            FieldInfo fieldInfo = value as FieldInfo;
            if (fieldInfo != null)
            {
                DebugAttribute[] attributes = (DebugAttribute[])fieldInfo.GetCustomAttributes(typeof(DebugAttribute), true);
                if (attributes.Length > 0)
                {
                    foreach (DebugAttribute attribute in attributes)
                    {
                        defaultValue = Util.SystemHelper.GetFieldValue(fieldInfo, null);
                        // Choices come from a method named after the field with "_ChangedData"
                        // appended, declared on the field's reflected type and carrying its own
                        // DebugAttribute; it is invoked with no target and no arguments, so it has
                        // to be static.
                        var methodChangedData = fieldInfo.ReflectedType.GetMethod(fieldInfo.Name + "_ChangedData", bindingFlags);
                        if (methodChangedData != null)
                        {
                            attributes = (DebugAttribute[])methodChangedData.GetCustomAttributes(typeof(DebugAttribute), true);
                            if (attributes.Length > 0)
                            {
                                foreach (DebugAttribute methodChangedDataAttribute in attributes)
                                {
                                    object announcers = Util.SystemHelper.InvokeMethod(methodChangedData, null, null);
                                    // A string or non-enumerable result is skipped, leaving values
                                    // and names as they were; an enumerable holding a string
                                    // throws.
                                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(announcers.GetType()) && !typeof(string).IsAssignableFrom(announcers.GetType()))
                                    {
                                        System.Collections.IEnumerable list = (System.Collections.IEnumerable)announcers;
                                        foreach (object obj in list)
                                        {
                                            if (typeof(string).IsAssignableFrom(obj.GetType()))
                                            {
                                                throw new Exception("Can't supply strings inside enumerables the enumerable must contain objects instead");
                                            }
                                        }

                                        selectedIndex = 0;

                                        // Two slots follow the choices, for null and for the empty
                                        // string. With choices A, B, C and default B, values is A,
                                        // B, C, null, "" and names is A, "B (Default)", C, "Set as
                                        // null", "Set as \"\"", with selectedIndex 1.
                                        values = new object[list.Cast<object>().Count() + 2];
                                        names = new string[list.Cast<object>().Count() + 2];

                                        int currentValueIndex = 0;
                                        foreach (object obj in list)
                                        {
                                            values[currentValueIndex] = obj;

                                            // object == compares references, so a choice is marked
                                            // as the default only when it is the very instance the
                                            // field held.
                                            if (obj == defaultValue)
                                            {
                                                selectedIndex = currentValueIndex;
                                                names[currentValueIndex] = obj.ToString() + " (Default)";
                                            }
                                            else
                                            {
                                                names[currentValueIndex] = obj.ToString();
                                            }
                                            currentValueIndex++;
                                        }

                                        values[currentValueIndex] = null;
                                        names[currentValueIndex++] = "Set as null";

                                        values[currentValueIndex] = "";
                                        names[currentValueIndex++] = "Set as \"\"";
                                    }
                                    break;
                                }
                            }
                        }
                        break;
                    }
                }
            }

            propertyInfo = value as PropertyInfo;
            if (propertyInfo != null)
            {
                DebugAttribute[] attributes = (DebugAttribute[])propertyInfo.GetCustomAttributes(typeof(DebugAttribute), true);
                if (attributes.Length > 0)
                {
                    foreach (DebugAttribute attribute in attributes)
                    {
                        // A property's current value is read only for config items; for others
                        // defaultValue keeps what it held before, null on a first Load.
                        if (this.IsConfigItem)
                        {
                            defaultValue = propertyInfo.GetValue(null, new object[] { });
                        }

                        var methodChangedData = propertyInfo.ReflectedType.GetMethod(propertyInfo.Name + "_ChangedData", bindingFlags);
                        if (methodChangedData != null)
                        {
                            attributes = (DebugAttribute[])methodChangedData.GetCustomAttributes(typeof(DebugAttribute), true);
                            if (attributes.Length > 0)
                            {
                                foreach (DebugAttribute methodChangedDataAttribute in attributes)
                                {
                                    object announcers = methodChangedData.Invoke(null, null);
                                    // Strings are not rejected on this path, and a string result
                                    // counts as an enumerable of its characters.
                                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(announcers.GetType()))
                                    {
                                        var list = (System.Collections.IEnumerable)announcers;

                                        // Like the field path, this starts at 0 when nothing
                                        // matches the default.
                                        selectedIndex = 0;

                                        values = new object[list.Cast<object>().Count() + 2];
                                        names = new string[list.Cast<object>().Count() + 2];

                                        int currentValueIndex = 0;
                                        foreach (object obj in list)
                                        {
                                            values[currentValueIndex] = obj;

                                            if (obj == this.defaultValue)
                                            {
                                                selectedIndex = currentValueIndex;
                                                names[currentValueIndex] = obj.ToString() + " (Default)";
                                            }
                                            else
                                            {
                                                names[currentValueIndex] = obj.ToString();
                                            }
                                            currentValueIndex++;
                                        }
                                        values[currentValueIndex] = null;
                                        names[currentValueIndex++] = "Set as null";

                                        values[currentValueIndex] = "";
                                        names[currentValueIndex++] = "Set as \"\"";

                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    }
                }
            }

            // The body runs once: the ToggleButtons control is fetched, its value field shows the
            // selected name, and its touch zone's TouchEnd drives Button_TouchEnd.
            for (int i = 0; i < 1; ++i)
            {
                control = GetControl<Control>("ToggleButtons");
                Button button = control.GetControl<Button>("ButtonValue");
                Textfield textfield = control.GetControl<Textfield>("Value");

                // names is filled only when a _ChangedData method returned an enumerable above;
                // this line needs it.
                textfield.Text = names[selectedIndex];
                Button touchZone = control.GetControl<Button>("touchZone");

                touchZone.TouchEnd += Button_TouchEnd;
            }

            // Remembered for Button_TouchEnd. selectedIndex then moves to the first entry that is
            // the same reference as the default; a null default absent from choices A, B, C lands
            // on the "Set as null" slot, index 3. This runs after the text was set, so it changes
            // only what the next touch sends.
            this.previousValue = defaultValue;
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] == defaultValue)
                {
                    selectedIndex = i;
                    break;
                }
            }

            AddControl(control);
        }
    }
}
