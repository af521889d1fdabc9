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
	}
}
