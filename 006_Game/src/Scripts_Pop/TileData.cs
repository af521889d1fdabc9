/*
 * Holds a tile's hint fade time and three indicator objects, all write-only from outside. Callers
 * set them either directly or through IFastAccess.SetFastValue, which maps a token and level to
 * one of the setters.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Game.Scripts_Pop
{
    public class TileData : Component, IFastAccess
    {
		private float m_HintFadeTime;
		private GameObject m_SelectionIndicator;
        private GameObject m_HintIndicator;
        private GameObject m_SkillAreaIndicator;

        [Range(0,5)]
        public float HintFadeTime { set { m_HintFadeTime = value; } }
		public GameObject SelectionIndicator { set { m_SelectionIndicator = value; } }
        public GameObject HintIndicator { set { m_HintIndicator = value; } }
        public GameObject SkillAreaIndicator { set { m_SkillAreaIndicator = value; } }

        /// <summary>
        /// Each key pairs a member name with level 1 and this type, and its value picks the case in
        /// SetFastValue.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
{
{new FastTokenKey("HintFadeTime", 1, typeof(TileData)), 0},
{new FastTokenKey("SelectionIndicator", 1, typeof(TileData)), 1},
{new FastTokenKey("HintIndicator", 1, typeof(TileData)), 2},
{new FastTokenKey("SkillAreaIndicator", 1, typeof(TileData)), 3},
};
        
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A key missing from the map makes the Dictionary indexer throw KeyNotFoundException
            // before the switch runs, so the default case only catches a mapped value outside 0 to
            // 3.
            switch(__FastAccessMap[new FastTokenKey(token, level)])
            {
                // Unboxing needs a boxed float exactly; a boxed double or int throws
                // InvalidCastException.
                case 0: { this.HintFadeTime = (float)value; break;}
                case 1: { this.SelectionIndicator = (GameObject)value; break;}
                case 2: { this.HintIndicator = (GameObject)value; break;}
                case 3: { this.SkillAreaIndicator = (GameObject)value; break;}
                default: { throw new InvalidFastTokenException(typeof(TileData), "token"); }
            }
        }
    }
}
