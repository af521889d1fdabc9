/*
 * Exposes a material's shader inputs as write-only properties: each setter hands a parameter name
 * and a value to the inherited Set, and nothing here reads a value back. Booleans become 1f or 0f,
 * single colours are first converted to Vector3, and each directional light is spread over three
 * named parameters. The string passed to Set is what ties a property to its shader input, so the
 * two names can differ, as Opacity writes "MatOpacity".
 */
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

        public bool CancelExposure
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A true value is sent as 1f and false as 0f, so the input receives a float;
                // UseVertexColor follows the same rule.
                this.Set("CancelExposure", value ? 1f : 0f);
            }
        }

        public float Opacity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.Set("MatOpacity", value);
            }
        }

        public Ixtarex.Engine.Color32 AmbiantLightColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The Color32 is turned into a Vector3 by an implicit conversion before the call,
                // so the Vector3 overload of Set receives it; SpecularColor and DiffuseColor take
                // the same path.
                Vector3 colorVector = value;
                this.Set("AmbiantLightColor", colorVector);
            }
        }

        public Ixtarex.Engine.BasicMaterial.DirectionalLight Light0
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The three fields are written as three parameters in the order direction, colour,
                // specular colour; unlike the single-colour properties, the colours are passed as
                // Color32 with no Vector3 conversion.
                Vector3 direction = value.Direction;
                Color32 color = value.Color;
                Color32 color2 = value.SpecularColor;
                this.Set("Light0Direction", direction);
                this.Set("Light0Color", color);
                this.Set("Light0SpecularColor", color2);
            }
        }

        public Ixtarex.Engine.BasicMaterial.DirectionalLight Light1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Same steps as Light0, under names that begin with "Light1".
                Vector3 direction = value.Direction;
                Color32 color = value.Color;
                Color32 color2 = value.SpecularColor;
                this.Set("Light1Direction", direction);
                this.Set("Light1Color", color);
                this.Set("Light1SpecularColor", color2);
            }
        }

        public Ixtarex.Engine.BasicMaterial.DirectionalLight Light2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Same steps as Light0, under names that begin with "Light2".
                Vector3 direction = value.Direction;
                Color32 color = value.Color;
                Color32 color2 = value.SpecularColor;
                this.Set("Light2Direction", direction);
                this.Set("Light2Color", color);
                this.Set("Light2SpecularColor", color2);
            }
        }

        public bool UseVertexColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.Set("UseVertexColor", value ? 1f : 0f);
            }
        }

        public float SpecularPower
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The value goes to "MatSpecularPower" exactly as given; no range is enforced
                // here.
                this.Set("MatSpecularPower", value);
            }
        }

        public float SpecularAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.Set("MatSpecularAmount", value);
            }
        }

        public Ixtarex.Engine.Color32 SpecularColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Vector3 colorVector = value;
                this.Set("MatSpecularColor", colorVector);
            }
        }

        public Ixtarex.Engine.Color32 DiffuseColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Vector3 colorVector = value;
                this.Set("MatDiffuseColor", colorVector);
            }
        }

        /// <summary>
        /// A directional light of the material's lighting: where it shines and its colours.
        /// </summary>
        public struct DirectionalLight
        {
            /// <summary>
            /// Passed to Set as is; nothing on this path normalizes it.
            /// </summary>
            public Vector3 Direction;
            public Color32 Color;
            public Color32 SpecularColor;
        }
    }
}
