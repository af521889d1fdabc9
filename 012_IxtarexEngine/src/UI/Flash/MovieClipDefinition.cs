using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Logs;
namespace Ixtarex.Engine.UI.Flash
{
    /// <summary>
    /// Definition of a movie clip character: per-frame playlist tags, frame labels mapped in both
    /// directions, filters, and the class to create instances from.
    /// </summary>
    public class MovieClipDefinition : CharacterDefinition
    {
        public PlaylistData[][] Tags
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.tags;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.tags = value;
            }
        }

        /// <summary>
        /// Frame count is the length of the outer tag array. It is zero while no tags are assigned.
        /// </summary>
        public int FrameCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                bool flag = this.Tags != null;
                int result;
                if (flag)
                {
                    result = this.Tags.Length;
                }
                else
                {
                    result = 0;
                }
                return result;
            }
        }

        public FrameLabel[] Labels
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.labels;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.labels = value;
            }
        }

        public Dictionary<int, string> FrameToLabel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.frameToLabel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.frameToLabel = value;
            }
        }

        public Dictionary<string, int> LabelToFrame
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.labelToFrame;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.labelToFrame = value;
            }
        }

        public Filter[] Filters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.filters;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.filters = value;
            }
        }

        /// <summary>
        /// Write-only. A rejected type is logged and the previous classType is kept, so a bad
        /// assignment never clears an earlier valid one.
        /// </summary>
        public Type ClassType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The type must derive from MovieClip before the interface is checked.
                bool flag = !typeof(MovieClip).IsAssignableFrom(value);
                if (flag)
                {
                    FlashLogManager.LogError(string.Format("{0} is not type of MovieClip. Use MovieClip as the base class of the Flash MovieClip. e.g. public class Button : MovieClip", base.ExportName), null);
                }
                else
                {
                    // The interface is looked up by its simple name, so any interface called
                    // IResourceReceiver satisfies the check.
                    bool @interface = value.GetInterface("IResourceReceiver") != null;
                    if (@interface)
                    {
                        this.classType = value;
                    }
                    else
                    {
                        FlashLogManager.LogError(string.Format("{0}:{1} not implement IResourceReceiver interface", this, value), null);
                    }
                }
            }
        }

        private PlaylistData[][] tags;

        private FrameLabel[] labels;

        private Dictionary<int, string> frameToLabel;

        private Dictionary<string, int> labelToFrame;

        private Filter[] filters;

        private Type classType;
    }
}
