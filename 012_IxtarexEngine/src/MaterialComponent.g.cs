using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Util;
using System.Linq;
using Newtonsoft;
using Newtonsoft.Json.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;


namespace Ixtarex.Engine
{
    [Component("Graphics/Material", false)]
    [KeepInHeadlessMode(false)]
    public partial class MaterialComponent : Component, IPropertyProvider, IColladaNodeComponent, IDisposable, IFastAccess
    {
        private bool applyMaterialOnCreate;
        private bool applyTechniqueOnCreate;
        private bool applyParametersOnCreate;
        Dictionary<string, List<IMaterialProvider>> meshByMaterials;

        private string fileName;
        private bool advanced;
        private string technique;
        internal Material material;
        private Dictionary<string, object> parameters;

        [FileName("Effect Library", "*.bdae", MustExist = true, AuthorizeAllFiles = false)]
        public string FileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => OnFileNameChanged(value);
        }

        [Choice("TechniqueNames")]
        public string Technique
        {
            get => technique;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => OnTechniqueChanged(value);
        }

        [Category("Render States")]
        public CullMode CullMode
        {
            get => cullMode ?? material?.CullMode ?? default(CullMode);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => OnCullModeChanged(value);
        }

        [Category("Render States")]
        [TemplateIgnore(true)]
        public bool Advanced
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => OnAdvancedChanged(value);
        }

        [Category("Render States")]
        [VisibleIf("Advanced")]
        public bool DepthTestEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => OnDepthTestEnabledChanged(value);
        }

        [Category("Render States")]
        [VisibleIf("Advanced")]
        public bool DepthWriteEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => OnDepthWriteEnabledChanged(value);
        }

        [Category("Render States")]
        [VisibleIf("Advanced")]
        public StencilMode Stencil
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => OnStencilChanged(value);
        }

        [Category("Render States")]
        [VisibleIf("Advanced")]
        public BlendMode Blend
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => OnBlendChanged(value);
        }

        [Category("Transparent Batching Optimization")]
        public bool SortByMaterial
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => OnSortByMaterialChanged(value);
        }

        EventHandler propertyProviderChanged;
        public event EventHandler PropertyProviderChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add => propertyProviderChanged += value;
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove => propertyProviderChanged -= value;
        }

        EventHandler parameterChanged;
        public event EventHandler ParameterChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add => parameterChanged += value;
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove => parameterChanged -= value;
        }
        bool namedOverride;
        bool updatingMaterials;

        Dictionary<string, string> TechniqueNames
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                using (var x = this.GetMaterialProviders<IMaterialProvider>().
                    Where(_ => _.Materials != null).
                    Where(_ => _.Materials.Any()).
                    SelectMany(p => p.Materials).
                    Select(m => m.FileName).
                    Where(_ => !string.IsNullOrEmpty(_)).
                    Distinct().
                    GetEnumerator())
                {
                    if (x.MoveNext())
                    {
                        using (var file = new Material(x.Current))
                            return file.Techniques.ToDictionary(t => t, t => t);
                    }
                    else
                    {
                        return new Dictionary<string, string>();
                    }
                }
            }
        }

        List<IMaterialProvider> providers = new List<IMaterialProvider>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMaterialProviderUpdateRequested(object x)
        {
            MaterialComponent component = (MaterialComponent)x;
            if (component == null)
            {
                return;
            }

            component.UpdateMaterialProvider();
        }

        #region Default constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Preserve]
        public MaterialComponent()
        {
        }
        #endregion
        #region Handle-taker constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Preserve]
        public MaterialComponent(IntPtr handle)
        {
            InitFromHandle(handle);
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            SetDirty();
            Destroy();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
        {
        };
    }
}
