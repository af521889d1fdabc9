using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Thrown by a SetFastValue that is given a token its class does not know.
	/// </summary>
	public class InvalidFastTokenException : ArgumentException
	{
		public InvalidFastTokenException(Type type, string paramName)
			: base("Invalid fast-access token for " + type.FullName, paramName)
		{
		}
	}
}
