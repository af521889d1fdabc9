/*
 * Keeps four audio volumes as user preferences mirrored in AppPreferences. Each setter stores its
 * field and then calls NativeSetUserPreference, which writes the value under the attribute's name
 * and raises OnUserPreferencesChanged when the attribute asks for it. OnCreate loads stored values
 * through InitializeFromLocalStorage. That load goes through the same setters, so it writes each
 * stored value back and raises the change event. OnDestroy raises OnUserPreferencesSaved.
 * SetFastValue also calls the setters, so values set by token reach AppPreferences as well.
 */
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    
    [ComponentAttribute("Game Definition/User Preferences", true)]
    public class UserPreferencesComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Each value must be a boxed float. A boxed double or int throws InvalidCastException,
            // and null throws NullReferenceException.
            switch (token)
            {
                case -2106427234: this.MasterVolume = ((float)value); break;
                case 1929000829: this.MusicVolume = ((float)value); break;
                case -1416399474: this.SFXVolume = ((float)value); break;
                case 123399388: this.VOVolume = ((float)value); break;
            }
        }
        
        private float masterVolume;
        
        private float musicVolume;
        
        private float sfxVolume;
        
        private float voVolume;
        
        /// <summary>
        /// The second argument is the AppPreferences key. If it changes, values saved under the old
        /// key are no longer read by InitializeFromLocalStorage.
        /// </summary>
        [UserPreferenceAttribute(true, "MasterVolume")]
        public float MasterVolume
        {
            get { return masterVolume; }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                // The field is set before the store write and the event. Change handlers therefore
                // read the new value through the getter.
                masterVolume = value;
                NativeSetUserPreference("MasterVolume", value);
            }
        }
        
        [UserPreferenceAttribute(true, "MusicVolume")]
        public float MusicVolume
        {
            get { return musicVolume; }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                musicVolume = value;
                NativeSetUserPreference("MusicVolume", value);
            }
        }
        
        [UserPreferenceAttribute(true, "SFXVolume")]
        public float SFXVolume
        {
            get { return sfxVolume; }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                sfxVolume = value;
                NativeSetUserPreference("SFXVolume", value);
            }
        }
        
        [UserPreferenceAttribute(true, "VOVolume")]
        public float VOVolume
        {
            get { return voVolume; }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                voVolume = value;
                NativeSetUserPreference("VOVolume", value);
            }
        }
        
        /// <summary>
        /// Backing delegate for OnUserPreferencesChanged. The PropertyInfo argument tells handlers
        /// which preference changed.
        /// </summary>
        private System.EventHandler<System.Reflection.PropertyInfo> userPreferencesChanged;
        
        public event System.EventHandler<System.Reflection.PropertyInfo> OnUserPreferencesChanged
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            add
            {
                userPreferencesChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove
            {
                userPreferencesChanged -= value;
            }
        }
        
        private System.EventHandler userPreferencesSaved;
        
        public event System.EventHandler OnUserPreferencesSaved
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            add
            {
                userPreferencesSaved += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove
            {
                userPreferencesSaved -= value;
            }
        }
        
        /// <summary>
        /// Marks a property as a stored preference. InitializeFromLocalStorage and
        /// NativeSetUserPreference find it by reflection.
        /// </summary>
        protected class UserPreferenceAttribute : System.Attribute
        {
            public string Name
            {
                [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
                get { return name; }
            }
            
            private readonly string name;
            
            public bool NotifyChanged
            {
                [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
                get { return notifyChanged; }
            }
            
            private readonly bool notifyChanged;
            
            /// <summary>
            /// Both arguments are optional. With [UserPreference] alone, NotifyChanged is false and
            /// the compiler fills Name with the property name through CallerMemberName.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            public UserPreferenceAttribute(bool notifyChanged = false, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
            {
                this.notifyChanged = notifyChanged;
                this.name = name;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
            // Runs after base setup. Handlers attached after OnCreate do not see the change events
            // raised by this load.
            InitializeFromLocalStorage();
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // Writes nothing itself. It only raises OnUserPreferencesSaved, and does so before
            // base.OnDestroy runs.
            NativeSaveUserPreferences();
            base.OnDestroy();
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        static UserPreferencesComponent()
        {
            // Each value here differs from its key token, so code that reads the map must not
            // treat the two as interchangeable.
            __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(0, new Ixtarex.Aspects.FastTokenKeyEqualityComparer());

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-2106427234, "MasterVolume"), 960590792);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1929000829, "MusicVolume"), 1800163720);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-1416399474, "SFXVolume"), 1650623646);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(123399388, "VOVolume"), 94473596);

        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void InitializeFromLocalStorage()
        {
            // Each preference takes the value kept on the device, or keeps its own when none is kept.
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                UserPreferenceAttribute attribute = property.GetCustomAttribute<UserPreferenceAttribute>();
                // Skips properties without the attribute, non-float properties, and preferences
                // never stored. For the rest, GetPreference receives the current value as its
                // fallback.
                if (attribute == null || property.PropertyType != typeof(float) || !AppPreferences.PreferenceExists(attribute.Name))
                    continue;
                // Goes through the setter, so the value is written back to AppPreferences, and for
                // NotifyChanged properties the change event fires once per loaded preference. For
                // example, a stored MusicVolume of 0.5 sets musicVolume to 0.5 and raises the
                // event with the MusicVolume PropertyInfo.
                property.SetValue(this, AppPreferences.GetPreference(attribute.Name, (float)property.GetValue(this)));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void NativeSetUserPreference(string propertyName, object value)
        {
            // The lookup includes non-public properties. An unknown name gives a null property, so
            // the value is stored under propertyName itself and no event is raised.
            PropertyInfo property = GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            UserPreferenceAttribute attribute = property?.GetCustomAttribute<UserPreferenceAttribute>();
            string name = attribute?.Name ?? propertyName;
            // The SetPreference overload is chosen by the boxed type. Any other type is stored as
            // its ToString text, and a null value is passed on as a null string.
            if (value is float)
                AppPreferences.SetPreference(name, (float)value);
            else if (value is int)
                AppPreferences.SetPreference(name, (int)value);
            else if (value is bool)
                AppPreferences.SetPreference(name, (bool)value);
            else
                AppPreferences.SetPreference(name, value?.ToString());
            // The event fires after the store write, with the PropertyInfo found above as its
            // argument.
            if (attribute != null && attribute.NotifyChanged)
                userPreferencesChanged?.Invoke(this, property);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void NativeSaveUserPreferences()
        {
            userPreferencesSaved?.Invoke(this, EventArgs.Empty);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void NativeRevertUserPreferences()
        {
            // Re-reads the stored values. Preferences with nothing stored keep their current
            // values rather than going back to defaults.
            InitializeFromLocalStorage();
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        public UserPreferencesComponent()
        {
        }
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
