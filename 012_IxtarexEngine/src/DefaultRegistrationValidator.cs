using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class DefaultRegistrationValidator : IRegistrationValidator
	{
		[MethodImpl(MethodImplOptions.NoInlining)] public DefaultRegistrationValidator() {}

		/// <summary>
		/// Shared instance, created once by the static constructor.
		/// </summary>
		public static readonly DefaultRegistrationValidator Default;

		[MethodImpl(MethodImplOptions.NoInlining)] static DefaultRegistrationValidator() { Default = new DefaultRegistrationValidator(); }

		/// <summary>
		/// The device tokens are always registered, as when no validator is set.
		/// </summary>
		public bool ShouldRegister(INotificationSystem system) { return true; }

		public bool ShouldUnregister(INotificationSystem system) { return true; }
	}
}
