using System.Collections.Generic;
using Game.CharacterSkills;

namespace Game.DataTables
{
	public partial class CharacterData
	{
		/// <summary>
		/// The skills the character brings to the board.
		/// </summary>
		public List<CharacterSkillBase> Skills { get; set; }

		/// <summary>
		/// The character's first skill; null when it has none.
		/// </summary>
		public CharacterSkillBase Skill => Skills?.Count > 0 ? Skills[0] : null;
	}
}
