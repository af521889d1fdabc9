using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;

namespace Game.DataTables.Skills
{
    public abstract class SkillData : GenericElement<string>
    {
        public string Id { set; get; }
        public string TemplateName { set; get; }

        /// <summary>
        /// Whether the board is frozen while the skill runs; it freezes only for a positive
        /// Duration (in seconds).
        /// </summary>
        public bool FreezeBoard { set; get; }
        public float Duration { set; get; }

        /// <summary>
        /// Each concrete skill returns its own SkillUtils type constant here.
        /// </summary>
        public abstract string UI_SkillType { get; }
    }
}
