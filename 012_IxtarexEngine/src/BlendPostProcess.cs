/*
 * Blend post-process component that stays off until a texture is assigned. The texture can be set
 * directly or through fast-access token 0, which goes through the same setter.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[ComponentAttribute("Graphics/Post Process/Blend")]
	public class BlendPostProcess : PostProcessComponent, IFastAccess
	{
        Texture texture = null;
        public Texture Texture
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (texture != value)
                {
                    texture = value;
                }
            }
        }

        public override bool PostProcessEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // All four conditions must hold, so with a null texture the effect reports
                // disabled even while the component is enabled and active.
                return enabled && internalActive && Material != null && texture != null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UpdateMaterialParameters(Material material)
        {
        }

		#region FastAccess

		/// <summary>
		/// Maps the Texture property, keyed by property and type, to token 0, the number
		/// SetFastValue switches on.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int> { {
		new FastTokenKey(typeof(BlendPostProcess).GetSafeProperty("Texture"), typeof(Ixtarex.Engine.Texture)), 0 }, };

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				case 0 :
					this.Texture = (Ixtarex.Engine.Texture)value;
					break;
				default:
					// Any token not listed here is handed to the base component's SetFastValue.
					base.SetFastValue(token, level, value);
					break;
			}
		}

		#endregion
	}
}
