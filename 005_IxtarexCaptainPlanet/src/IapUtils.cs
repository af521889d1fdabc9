using System;

namespace Ixtarex.CaptainPlanet
{
	public static class IapUtils
	{
		/// <summary>
		/// The payment method a store item's "billingMethod" names, in any letter case. Throws
		/// ArgumentException for a name that is no payment method, like the item's other malformed
		/// fields.
		/// </summary>
		public static PaymentMethod ConvertStringToPaymentMethod(string billingMethod)
		{
			return (PaymentMethod)Enum.Parse(typeof(PaymentMethod), billingMethod, true);
		}
	}
}
