using System.Text;

namespace Ixtarex.CaptainPlanet
{
	public static class NavUtils
	{
		/// <summary>
		/// Turns a backslash-escaped ("slashed") string, as the server sends JSON inside a JSON
		/// string, back into plain text with its quotes: [{\"item\":\"coins\"}] gives
		/// [{"item":"coins"}]. A backslash escapes the character after it, so \\ gives \.
		/// </summary>
		public static string ConvertSlashedToSurrounded(string slashed)
		{
			if (slashed == null)
				return null;
			StringBuilder builder = new StringBuilder(slashed.Length);
			for (int i = 0; i < slashed.Length; i++)
			{
				if (slashed[i] == '\\' && i + 1 < slashed.Length)
					i++;
				builder.Append(slashed[i]);
			}
			return builder.ToString();
		}
	}
}
