/*
 * A pop skill row. Its write-only TileTypeScores setter turns the table's list into two rank
 * scores, then fills DefaultTileScore and a score map keyed by tile type.
 */
using System.Collections.Generic;
using Ixtarex.Engine.TableLoader;
using Ixtarex.Util;
using Newtonsoft.Json;
using Logger = Ixtarex.Logs.Log;

namespace Game.DataTables.Skills
{
    public class PopSkillData : SkillData
    {
        public bool GoalAreaObjectiveMultiplier { set; get; }
        public float ObjectiveTileScoreMultiplier { set; get; }
        public float DefaultTileScore { private set; get; }
        public Dictionary<string, float> TileTypeScoreValues { private set; get; }

        public List<string> TileTypeScores
        {
            set
            {
                var scores = SkillUtils.GetTileScoresFromName(value);

                // An earlier positive default is kept; only a zero or negative DefaultTileScore is
                // replaced by rank1Score.
                if(DefaultTileScore <= 0)
                {
                    DefaultTileScore = scores.rank1Score;
                }

                // The map is kept across sets, so a later set overwrites the same five keys rather
                // than starting from an empty map.
                if(TileTypeScoreValues == null)
                {
                    TileTypeScoreValues = new Dictionary<string, float>();
                }

                string[] tileTypes = {
                    LevelConstants.TILE_STRIPPED, LevelConstants.TILE_BOMB,
                    LevelConstants.TILE_WRAPPED, LevelConstants.TILE_ROCKET, LevelConstants.TILE_BUTTERFLY
                };

                for(int i = 0; i < tileTypes.Length; ++i)
                {
                    // Index 1 is TILE_BOMB, which gets rank2Score; the stripped, wrapped, rocket
                    // and butterfly tiles get rank1Score.
                    var tileValue = (i == 1) ? scores.rank2Score : scores.rank1Score;

                    TileTypeScoreValues[tileTypes[i]] = tileValue;
                }
            }
        }

        public override string UI_SkillType { get{ return SkillUtils.PopSkillType; } }
    }
}
