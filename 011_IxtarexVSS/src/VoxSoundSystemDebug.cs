using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;

namespace Ixtarex.VSS
{
    /// <summary>
    /// Static debug switches under the VSS debug group. Each write-only property stores its value
    /// in a private static field.
    /// </summary>
    public class VoxSoundSystemDebug
    {
        [Debug("VSS")]
        public static bool MuteAllSounds
        {
            set { _cheatMasterVolumeMuted = value; }
        }

        [Debug("VSS")]
        public static bool PauseMasterBus
        {
            set { _cheatPauseMasterBus = value; }
        }

        /// <summary>
        /// Readable from anywhere but set only inside this class.
        /// </summary>
        public static String MasterVolumeLabel
        {
            get;
            private set;
        }

        private static bool _cheatMasterVolumeMuted;

        private static bool _cheatPauseMasterBus;

        static readonly String ProgenitorPrefix = "VoxSoundSystemDebug.";
    }
}
