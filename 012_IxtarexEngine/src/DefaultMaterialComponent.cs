/*
 * Defines an editor component, kept in headless mode, that carries a default shader name and
 * texture-name settings for the game definition. Values reach it in two ways: through the property
 * setters, or through IFastAccess.SetFastValue, which turns an integer token into a call to one
 * setter. The static constructor fills a shared table that pairs each token with its property
 * name. DefaultShader overrides a property of the DefaultMaterialComponentProvider base class, so
 * code that holds the base type reads this class's field.
 */
using Ixtarex.Util;
using System.ComponentModel;

namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using Ixtarex.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    
    [ComponentAttribute("Game Definition/Default Material Component", true)]
    [KeepInHeadlessModeAttribute(true)]
    public class DefaultMaterialComponent : Ixtarex.Engine.DefaultMaterialComponentProvider, Ixtarex.Aspects.IFastAccess
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Each case casts value to string and calls the matching setter. A token with no case
            // is ignored. A null value passes the cast, but a non-string value throws
            // InvalidCastException before any setter runs.
            switch (token)
            {
                case 324784582: this.DefaultShader = ((string)value); break;
                case 2079504955: this.NormalMap = ((string)value); break;
                case 788337579: this.NormalMapSuffix = ((string)value); break;
                case 1272485656: this.Rome = ((string)value); break;
                case 447538629: this.RomSuffix = ((string)value); break;
            }
        }
        
        private string defaultShader;
        
        private string normalMap;
        
        private string rome;
        
        /// <summary>
        /// The getter returns the field exactly as it was stored, so a null shader name stays null.
        /// No default is put in its place.
        /// </summary>
        public override string DefaultShader
        {
            get { return defaultShader; }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                defaultShader = value;
            }
        }
        
        [Ixtarex.Util.ChoiceAttribute("TextureNames")]
        [System.ComponentModel.Category("Parameters")]
        public string NormalMap
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        
        /// <summary>
        /// The argument is the same text as the name of the private property EnableNormalMap below.
        /// Renaming one of them means renaming the other so that they still match.
        /// </summary>
        [Ixtarex.Util.EnabledIfAttribute("EnableNormalMap")]
        [System.ComponentModel.Category("Parameters")]
        public string NormalMapSuffix
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        
        private bool EnableNormalMap
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get;
        }
        
        [Ixtarex.Util.ChoiceAttribute("TextureNames")]
        [System.ComponentModel.Category("Parameters")]
        public string Rome
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        
        /// <summary>
        /// The argument is the same text as the name of the private property EnableRom below. Keep
        /// the two names matching when renaming either one.
        /// </summary>
        [Ixtarex.Util.EnabledIfAttribute("EnableRom")]
        [System.ComponentModel.Category("Parameters")]
        public string RomSuffix
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        
        private bool EnableRom
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        static DefaultMaterialComponent()
        {
            // This runs once per type, before the type is first used. The custom comparer decides
            // when two keys are equal, and Dictionary.Add throws ArgumentException if a key equals
            // one already added. Every token and name pair must therefore stay distinct. In this
            // class each value equals its key token.
            __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(0, new Ixtarex.Aspects.FastTokenKeyEqualityComparer());

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(324784582, "DefaultShader"), 324784582);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(2079504955, "NormalMap"), 2079504955);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(788337579, "NormalMapSuffix"), 788337579);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1272485656, "Rome"), 1272485656);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(447538629, "RomSuffix"), 447538629);

        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        public DefaultMaterialComponent()
        {
        }
        /// <summary>
        /// Static, so every instance shares it. Only the static constructor fills it.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
