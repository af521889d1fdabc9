using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Interns strings that the engine keeps for a level's life (paths), so each is held once;
	/// null stays null.
	/// </summary>
	public static class NullString
	{
		public static string Intern(string value)
		{
			return value == null ? null : string.Intern(value);
		}
	}
}
