/*
 * A ColorClearSkill registered as the Donald component, with a group count and a list of group
 * indices.
 */
using System.Collections.Generic;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    [Component("Scripts/Character Skills/Donald")]
    public class DonaldSkill : ColorClearSkill, IFastAccess
    {
        public int GroupCount { set { } }
        private List<int> groupIndices;
        /// <summary>
        /// Only defers to the base, so Donald aims at the largest same-tag cluster.
        /// </summary>
        protected override void PrepareSkill() { base.PrepareSkill(); }
    }
}
