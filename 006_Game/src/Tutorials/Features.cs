/*
 * Holds the game's on/off feature flags, all false at creation, plus the companion and social
 * sub-features that TutorialManager checks before building or filtering its booters. The flag
 * setters are private, and within the class only IFastAccess.SetFastValue writes them, mapping a
 * token number to one flag. The manager, data table, inventory and service accessors resolve their
 * targets on each read instead of storing them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Aspects;
using Game.DataTables;
using Game.Inventories;
using Game.Scripts;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game.Tutorials
{
    [Ixtarex.Engine.Component("Tutorial/Features", false)]
    public class Features : Component, Ixtarex.Aspects.IFastAccess
    {
        #region FEATURES

        /// <summary>
        /// Browsable(true) exposes each flag to property-grid inspectors. The false default holds
        /// until SetFastValue writes the matching token, 0 through 7.
        /// </summary>
        [Browsable(true)]
        public bool IsCharacterProgressEnabled { get; private set; } = false;

        [Browsable(true)]
        public bool IsTaskListEnabled { get; private set; } = false;

        [Browsable(true)]
        public bool IsAlbumEnabled { get; private set; } = false;

        [Browsable(true)]
        public bool IsGoldEnabled { get; private set; } = false;

        [Browsable(true)]
        public bool AreQuestsEnabled { get; private set; } = false;

        [Browsable(true)]
        public bool IsActionPointReminderEnabled { get; private set; } = false;

        [Browsable(true)]
        public bool ArePoiNotificationsEnabled { get; private set; } = false;

        [Browsable(true)]
        public bool IsDailyLoginEnabled { get; private set; } = false;

        /// <summary>
        /// Get-only and created with the component, so every caller sees the same instance.
        /// TutorialManager reads AreCompanionsEnabled from it.
        /// </summary>
        public CompanionsRootFeature CompanionsRootFeature { get; } = new CompanionsRootFeature();

        /// <summary>
        /// Same single instance per component. TutorialManager reads IsSocialEnabled from it.
        /// </summary>
        public SocialFeature SocialFeature { get; } = new SocialFeature();

        #endregion FEATURES


        /// <summary>
        /// These accessors look their objects up on every access, so they always return the current
        /// ones.
        /// </summary>
        TutorialManager TutorialManager => Game.Components.Find.First<TutorialManager>();

        CharacterDataTable CharacterDataTable => Game.Components.Find.First<CharacterDataTable>();

        Inventory Inventory => Game.Components.Find.First<Inventory>();

        /// <summary>
        /// Static, because it reads the shared singleton and needs no component instance.
        /// </summary>
        static Ixtarex.CaptainPlanet.CaptainPlanet CaptainPlanet => Ixtarex.CaptainPlanet.CaptainPlanet.Instance;

        #region FastAccess
        /// <summary>
        /// Each key names one flag and maps it to the token number that SetFastValue's switch
        /// handles, in declaration order: IsCharacterProgressEnabled is 0 and IsDailyLoginEnabled
        /// is 7. A new flag needs both a key here and a case below with the same number.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>() { { new Ixtarex.Aspects.FastTokenKey((byte)Ixtarex.Aspects.FastTokenKeyNamespace.AspectPrototype, "0;Component:IsCharacterProgressEnabled", 0), 0 }, { new Ixtarex.Aspects.FastTokenKey((byte)Ixtarex.Aspects.FastTokenKeyNamespace.AspectPrototype, "0;Component:IsTaskListEnabled", 0), 1 }, { new Ixtarex.Aspects.FastTokenKey((byte)Ixtarex.Aspects.FastTokenKeyNamespace.AspectPrototype, "0;Component:IsAlbumEnabled", 0), 2 }, { new Ixtarex.Aspects.FastTokenKey((byte)Ixtarex.Aspects.FastTokenKeyNamespace.AspectPrototype, "0;Component:IsGoldEnabled", 0), 3 }, { new Ixtarex.Aspects.FastTokenKey((byte)Ixtarex.Aspects.FastTokenKeyNamespace.AspectPrototype, "0;Component:AreQuestsEnabled", 0), 4 }, { new Ixtarex.Aspects.FastTokenKey((byte)Ixtarex.Aspects.FastTokenKeyNamespace.AspectPrototype, "0;Component:IsActionPointReminderEnabled", 0), 5 }, { new Ixtarex.Aspects.FastTokenKey((byte)Ixtarex.Aspects.FastTokenKeyNamespace.AspectPrototype, "0;Component:ArePoiNotificationsEnabled", 0), 6 }, { new Ixtarex.Aspects.FastTokenKey((byte)Ixtarex.Aspects.FastTokenKeyNamespace.AspectPrototype, "0;Component:IsDailyLoginEnabled", 0), 7 } };
        /// <summary>
        /// The level argument is not read. The value must be a boxed bool: the cast throws
        /// InvalidCastException for any other type and NullReferenceException for null.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A token outside 0 to 7 matches no case and changes nothing. For example, token 3
            // with true sets IsGoldEnabled.
            switch (token)
            {
                case 0:
                {
                    this.IsCharacterProgressEnabled = (System.Boolean)value;
                }
                break;
                
                case 1:
                {
                    this.IsTaskListEnabled = (System.Boolean)value;
                }
                break;
                
                case 2:
                {
                    this.IsAlbumEnabled = (System.Boolean)value;
                }
                break;
                
                case 3:
                {
                    this.IsGoldEnabled = (System.Boolean)value;
                }
                break;
                
                case 4:
                {
                    this.AreQuestsEnabled = (System.Boolean)value;
                }
                break;
                
                case 5:
                {
                    this.IsActionPointReminderEnabled = (System.Boolean)value;
                }
                break;
                
                case 6:
                {
                    this.ArePoiNotificationsEnabled = (System.Boolean)value;
                }
                break;
                
                case 7:
                {
                    this.IsDailyLoginEnabled = (System.Boolean)value;
                }
                break;
                
            }
        }
        #endregion
        
    }
}
