/*
 * Holds a colour-table texture chosen by file name and a blend amount, which
 * ColorTablePostProcessComponent gathers from the scene. Setting TextureFileName resolves the name
 * to a texture resource at once, or clears Texture when no path comes back.
 */
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System.Collections.Generic;
using Ixtarex.Aspects;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Component("Graphics/Post Process/Color Table", false)]
    public class ColorTableComponent : Component, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorTableComponent() { }

        [Ixtarex.Util.FileName("Textures", "*.tga")]
        public string TextureFileName { [MethodImpl(MethodImplOptions.NoInlining)] get { return textureFileName; } [MethodImpl(MethodImplOptions.NoInlining)] set { textureFileName = value; UpdateTexture(); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateTexture()
        {
            string path = Resource.GetPath<Texture>(TextureFileName, null);
            if (path != null)
            {
                Texture = Resource.Create<Texture>(path, ResourceCreationFlags.PersistWhenInvalidated);
            }
            else
            {
                Texture = null;
            }
        }

        /// <summary>
        /// The 0..1 range is only an attribute; the setter stores any value. The post process skips
        /// tables whose Amount is not above 0.
        /// </summary>
        [Ixtarex.Util.RangeAttribute(0.0f, 1.0f)]
        public float Amount { [MethodImpl(MethodImplOptions.NoInlining)] get { return amount; } [MethodImpl(MethodImplOptions.NoInlining)] set { amount = value; } }
        public Texture Texture { [MethodImpl(MethodImplOptions.NoInlining)] get { return texture; } [MethodImpl(MethodImplOptions.NoInlining)] private set { texture = value; } }
        string textureFileName;
        float amount;
        Texture texture;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
