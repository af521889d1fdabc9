/*
 * A seeker skill row. The write-only SeekerPriority setter parses each entry into a TargetChance
 * and keeps the non-group entries in SeekerPriorityValues. It then checks that the chances add up
 * to 100. TargetChance splits one text into a target, an optional subtarget and a chance.
 */
using System.Collections.Generic;
using Ixtarex.Engine.TableLoader;
using Ixtarex.Util;
using Newtonsoft.Json;
using Logger = Ixtarex.Logs.Log;

namespace Game.DataTables.Skills
{
    public class SeekerSkillData : SkillData
    {
        public enum Target
        {
            GoalAreaObjective,
            ObjectiveTile,
            Group,
            ObjectiveTileGroup,
            Random,
        }

        public List<string> SeekerPriority
        {
            set
            {
                // Entries are appended to the existing list, so a second set adds to the targets
                // of the first; only the sum starts again at zero.
                if(SeekerPriorityValues == null)
                {
                    SeekerPriorityValues = new List<TargetChance>();
                }

                int sum = 0;
                foreach(var targetString in value)
                {
                    var targetProb = new TargetChance(targetString);
                    if(targetProb.Target == nameof(Target.Group) || targetProb.Target == nameof(Target.ObjectiveTileGroup))
                    {
                        // Group and ObjectiveTileGroup entries are not stored, and their own
                        // chance is ignored. Each one adds childProbSum times the three groups'
                        // total length, using integer division. If the lengths total 5: 100 / 10 =
                        // 10, and 10 × 5 = 50 is added. If they total 3: 100 / 6 = 16, and 48 is
                        // added.
                        var childProbSum = 100 / ((LevelConstants.TILE_GROUP_RED_TO_BLUE.Length + LevelConstants.TILE_GROUP_VERTICAL_AND_HORIZONTAL.Length + LevelConstants.TILE_GROUP_BOMB_ROCKET_WRAP_BUTTERFLY.Length) * 2);
                        sum += (childProbSum * LevelConstants.TILE_GROUP_RED_TO_BLUE.Length);
                        sum += (childProbSum * LevelConstants.TILE_GROUP_VERTICAL_AND_HORIZONTAL.Length);
                        sum += (childProbSum * LevelConstants.TILE_GROUP_BOMB_ROCKET_WRAP_BUTTERFLY.Length);
                    }
                    else
                    {
                        sum += targetProb.Chance;
                        SeekerPriorityValues.Add(targetProb);
                    }
                }
                // Only an error is logged when the total is not 100; the parsed entries stay in
                // the list either way.
                if(sum != 100)
                {
                    Logger.Error(nameof(Ixtarex.Engine.TableLoader), $"invalid chances for priority type, this type has priority ={string.Join(",",value)}. the default priority:goalObj->objTile->objTileGroup->group");
                }
            }
        }

        public List<TargetChance> SeekerPriorityValues { private set; get; }
        public int TargetCount { set; get; }

        public override string UI_SkillType { get{ return  SkillUtils.SeekerSkillType; } }

        public struct TargetChance
        {
            public TargetChance(string text)
            {
                Target = string.Empty;
                SubTarget = string.Empty;
                Chance = 0;

                // The text is the target, optionally joined to a subtarget by the value delimiter,
                // then the requirement-id delimiter and the chance. With no id delimiter, an error
                // is logged and the target stays empty with a chance of 0. A chance that can't be
                // parsed becomes 0.
                var list = text.Split(LevelConstants.REQUIREMENT_ID_DELIMITER);
                if(list.Length > 1)
                {
                    Chance = int.TryParse(list[1], out var chance) ? chance : 0;
                }
                else
                {
                    Logger.Error(nameof(Ixtarex.Engine.TableLoader), $"invalid text={text}");
                    return;
                }
                // Only the first two parts of each split are read; any further parts are ignored.
                list = list[0].Split(LevelConstants.REQUIREMENT_VALUE_DELIMITER);
                if(list.Length > 1)
                {
                    Target = list[0];
                    SubTarget = list[1];
                }
                else
                {
                    Target = list[0];
                }
            }
            public string Target { set; get; }
            public string SubTarget { set; get; }
            public int Chance { set; get; }
        }
    }
}
