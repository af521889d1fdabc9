namespace Ixtarex.Engine
{
    using System.Runtime.CompilerServices;

    public partial class BasicMaterial : Material
    {
        private IMaterialParameter ambiantLightColor;
        private IMaterialParameter diffuseColor;
        private IMaterialParameter light0Direction;
        private IMaterialParameter light0DiffuseColor;
        private IMaterialParameter light0SpecularColor;
        private IMaterialParameter light1Direction;
        private IMaterialParameter light1DiffuseColor;
        private IMaterialParameter light1SpecularColor;
        private IMaterialParameter light2Direction;
        private IMaterialParameter light2DiffuseColor;
        private IMaterialParameter light2SpecularColor;
        private IMaterialParameter opacity;
        private IMaterialParameter specularAmount;
        private IMaterialParameter specularColor;
        private IMaterialParameter specularPower;
        private IMaterialParameter whiteAmount;

        /// <summary>
        /// Booleans go to the material as 1 or 0 floats.
        /// </summary>
        public bool CancelExposure
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.SetValue("CancelExposure", value ? 1f : 0f);
            }
        }

        /// <summary>
        /// The parameter key differs from the property name. Only the string passed to SetValue
        /// decides which parameter is written.
        /// </summary>
        public float Opacity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.SetValue("MatOpacity", value);
            }
        }

        /// <summary>
        /// Relies on the implicit Color32-to-Vector3 conversion before calling SetValue. The key
        /// keeps its spelling "AmbiantLightColor".
        /// </summary>
        public Ixtarex.Engine.Color32 AmbiantLightColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Vector3 vector = value;
                this.SetValue("AmbiantLightColor", vector);
            }
        }

        /// <summary>
        /// Writes three separate parameters: direction, colour and specular colour. The colours are
        /// passed as Color32 without the Vector3 conversion used by the colour properties below.
        /// Write-only, so a light cannot be read back.
        /// </summary>
        public Ixtarex.Engine.BasicMaterial.DirectionalLight Light0
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Vector3 direction = value.Direction;
                Color32 color = value.Color;
                Color32 color2 = value.SpecularColor;
                this.SetValue("Light0Direction", direction);
                this.SetValue("Light0Color", color);
                this.SetValue("Light0SpecularColor", color2);
            }
        }

        /// <summary>
        /// Same as Light0 but with the "Light1" keys; only the key prefix differs.
        /// </summary>
        public Ixtarex.Engine.BasicMaterial.DirectionalLight Light1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Vector3 direction = value.Direction;
                Color32 color = value.Color;
                Color32 color2 = value.SpecularColor;
                this.SetValue("Light1Direction", direction);
                this.SetValue("Light1Color", color);
                this.SetValue("Light1SpecularColor", color2);
            }
        }

        /// <summary>
        /// Same as Light0 but with the "Light2" keys.
        /// </summary>
        public Ixtarex.Engine.BasicMaterial.DirectionalLight Light2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Vector3 direction = value.Direction;
                Color32 color = value.Color;
                Color32 color2 = value.SpecularColor;
                this.SetValue("Light2Direction", direction);
                this.SetValue("Light2Color", color);
                this.SetValue("Light2SpecularColor", color2);
            }
        }

        /// <summary>
        /// Sent as 1 or 0 like CancelExposure.
        /// </summary>
        public bool UseVertexColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.SetValue("UseVertexColor", value ? 1f : 0f);
            }
        }

        public float SpecularPower
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.SetValue("MatSpecularPower", value);
            }
        }

        public float SpecularAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.SetValue("MatSpecularAmount", value);
            }
        }

        public Ixtarex.Engine.Color32 SpecularColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Converted to Vector3 first, as AmbiantLightColor is, so it reaches SetValue as a
                // vector rather than a Color32.
                Vector3 vector = value;
                this.SetValue("MatSpecularColor", vector);
            }
        }

        public Ixtarex.Engine.Color32 DiffuseColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Vector3 vector = value;
                this.SetValue("MatDiffuseColor", vector);
            }
        }
    }
}
