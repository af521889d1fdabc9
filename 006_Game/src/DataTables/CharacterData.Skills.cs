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
	}
}
