using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;

namespace Game.DataTables.Skills
{
    public abstract class SkillData : GenericElement<string>
    {
        public string Id { set; get; }
        public string TemplateName { set; get; }

        /// <summary>
        /// Each concrete skill returns its own SkillUtils type constant here.
        /// </summary>
        public abstract string UI_SkillType { get; }
    }
}
