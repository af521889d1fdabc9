using System;
using System.Diagnostics;

namespace Game.Ads
{
    /// <summary>
    /// Event payload whose values are fixed in the constructor and exposed read-only.
    /// </summary>
    public class VideoAvailabilityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Hidden in the debugger, which shows the Section property instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly string section;

        /// <summary>
        /// A string identifier of the section in the game from which the video was played.
        /// </summary>
        public string Section
        {
            get
            {
                return section;
            }
        }

        /// <summary>
        /// Hidden in the debugger, which shows the IsAvailable property instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly bool isAvailable;

        /// <summary>
        /// Determines if a video is available from the provider.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return isAvailable;
            }
        }

        /// <summary>
        /// The section parameter is used for A/B testing.
        /// </summary>
        /// <param name="section">The section of the game from which the video was played</param>
        public VideoAvailabilityChangedEventArgs(string section, bool isAvailable)
        {
            // Stored exactly as passed, null included.
            this.section = section;
            this.isAvailable = isAvailable;
        }
    }
}
