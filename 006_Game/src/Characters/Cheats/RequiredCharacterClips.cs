/*
 * Lists the animation clip names a character is expected to have, grouped for the clip check.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Characters.Cheats
{
	internal static class RequiredCharacterClips
	{
		internal static readonly IEnumerable<string> Defaults = new string[2] { "Default", "Stand" };

		internal static readonly IEnumerable<string> Skills = new string[3] { "HoldLoop", "Activate", "Release" };

		internal static readonly IEnumerable<string> Poses = new string[11]
		{
			"MoveLeft", "MoveRight", "Death", "Match", "Intro", "Outro", "Received", "Jump", "Recoil", "Victory",
			"Loop"
		};

		/// <summary>
		/// This must stay below the three lists: initializers run in text order, and Concat throws
		/// on null.
		/// </summary>
		internal static readonly IEnumerable<string> All = Skills.Concat(Poses).Concat(Defaults);
	}
}
