namespace Ixtarex.CaptainPlanet
{
	/// <summary>
	/// How a store item is paid for; its JSON names it by the value's name.
	/// </summary>
	public enum PaymentMethod
	{
		IAP,
	}
}
