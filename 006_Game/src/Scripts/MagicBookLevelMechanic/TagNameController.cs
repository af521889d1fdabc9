/*
 * Copies the TagNameProvider's current name onto a Tag component, either at once or after a delay
 * through World.TimeManager; the name is read when the update runs, not when it is scheduled.
 */
using Game.Components;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.MagicBookLevelMechanic {

    [Component("Scripts/LevelMechanics/MagicBook/TagNameController")]
    public class TagNameController : Component, IFastAccess {
        
        Tag _tag;
        public Tag Tag { set { _tag = value; } }

        TagNameProvider _tagNameProvider;
        public TagNameProvider TagNameProvider { set { _tagNameProvider = value; } }

        [Exposed]
        public void ScheduleUpdateTagName(Time delay)
        {
            World.TimeManager.Add(delay, () => UpdateTagName(), GameObject);
        }
    
        [Exposed]
        public void UpdateTagName()
        {
            _tag.TagName = _tagNameProvider.TagName;
        }
        
    }
}
