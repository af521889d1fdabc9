/*
 * Holds a list of level file names for the game definition, kept in headless mode. The list is
 * edited with a file-name chooser limited to the *.level pattern, or set by the single fast-access
 * token that the static constructor registers.
 */
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    
    [KeepInHeadlessModeAttribute(true)]
    [ComponentAttribute("Game Definition/Levels", true)]
    public class LevelsComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Only the Levels token is handled. The value must be a List<string> or null; any
            // other type throws InvalidCastException.
            switch (token)
            {
                case 326110901: this.Levels = ((System.Collections.Generic.List<string>)value); break;
            }
        }
        
        private System.Collections.Generic.List<string> levels;
        
        /// <summary>
        /// The getter and setter pass the list reference through unchanged, so the caller and this
        /// component share one list. It stays null until it is first set.
        /// </summary>
        [Ixtarex.Util.FileNameAttribute("Level", "*.level")]
        public System.Collections.Generic.List<string> Levels
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.levels;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.levels = value;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        static LevelsComponent()
        {
            __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(0, new Ixtarex.Aspects.FastTokenKeyEqualityComparer());

            // The value equals the key token, matching the case in SetFastValue.
            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(326110901, "Levels"), 326110901);

        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        public LevelsComponent()
        {
        }
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
