namespace Ixtarex.Engine
{
	/// <summary>
	/// Gate consulted before device tokens are registered or unregistered; returning false skips
	/// that step.
	/// </summary>
	public interface IRegistrationValidator
	{
		/// Called before all device tokens are registered.
		/// Return true if all device tokens should be registered.
		bool ShouldRegister(INotificationSystem system);

		/// Called before all device tokens are unregistered.
		/// Return true if all device tokens should be unregistered.
		bool ShouldUnregister(INotificationSystem system);
	}
}
