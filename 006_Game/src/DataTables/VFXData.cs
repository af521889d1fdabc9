/*
 * One VFX table row: an effect's id, file, instance count to pre-pool, and its release and
 * level-end flags.
 */
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
    public class VFXData : GenericElement<string>
    {
        public string Id { set; get; }

        /// <summary>
        /// Only this class can assign it; code outside only reads it.
        /// </summary>
        public string Filename { private set; get; }

        public int InstancesToPrePool { set; get; }

        public bool AutoReleaseAtClipEnd { set; get; }

        public bool BlocksLevelEndSequence { set; get; }
    }
}
