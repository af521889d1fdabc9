/*
 * Saturation post-process whose effect counts as enabled whenever the component is enabled,
 * internally active and has a Material. Its saturation value can be set directly or through
 * fast-access token 0.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[ComponentAttribute("Graphics/Post Process/Saturation")]
	public class SaturationPostProcess : PostProcessComponent, IFastAccess
	{
        /// <summary>
        /// Starts at 1.0, and the setter stores a new value only when it differs from the current
        /// one.
        /// </summary>
        float saturation = 1.0f;
        public float Saturation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (saturation != value)
                {
                    saturation = value;
                }
            }
        }

        public override bool PostProcessEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Unlike the blend effect, no texture is required, so a Material alone is enough.
                return enabled && internalActive && Material != null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UpdateMaterialParameters(Material material)
        {
        }
		#region FastAccess

		/// <summary>
		/// Token 0 here matches the single case in SetFastValue.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int> { {
		new FastTokenKey(typeof(SaturationPostProcess).GetSafeProperty("Saturation"), typeof(float)), 0 }, };

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				case 0 :
					// Unboxing needs a boxed float. A boxed double such as 0.5, or a boxed int,
					// throws InvalidCastException.
					this.Saturation = (float)value;
					break;
				default:
					base.SetFastValue(token, level, value);
					break;
			}
		}

		#endregion
	}
}
