/*
 * Describes a movie clip character read from a SWF file and makes display instances of it.
 * CreateInstance builds an object of the class stored through ClassType, or a plain MovieClip, and
 * points that object back at this definition. The other methods look up characters, exported class
 * names and earlier place tags in the same file or timeline. The timeline is an array of frames,
 * each an array of tags, with labels and filters kept alongside. The shared EMPTY definition has
 * no file and no timeline, so it counts zero frames.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Logs;
namespace Ixtarex.Engine.UI.Flash
{
    public class MovieClipDefinition : CharacterDefinition
    {
        /// <summary>
        /// A movie clip with no frames, for sprites made in code.
        /// </summary>
        public static readonly MovieClipDefinition EMPTY = new MovieClipDefinition(null, 0);

        public MovieClipDefinition(SWFFile swfFile, int charID) : base(swfFile, charID)
        {
            // Without a file, AssetFile stays null, as it does for EMPTY.
            if (swfFile != null)
                AssetFile = new SWFAsset(swfFile);
        }

        /// <summary>
        /// The asset the definition came from; null for one made in code.
        /// </summary>
        public object AssetFile { get; internal set; }

        /// <summary>
        /// Frames a second: the file's, or the default for a definition made in code.
        /// </summary>
        public double FrameRate
        {
            get
            {
                // A missing file, or a frame time of zero or less, falls back to the default frame
                // time. Example: a frame time of 40 ms gives 1 / 0.04 = 25 frames a second.
                var frameTime = SwfFile != null && SwfFile.FrameTime > TimeSpan.Zero ? SwfFile.FrameTime : SWFFile.DefaultFrameTime;
                return 1.0 / frameTime.TotalSeconds;
            }
        }

        /// <summary>
        /// An instance of the class set for this movie clip (MovieClip when none is), playing this
        /// definition.
        /// </summary>
        public override DisplayObject CreateInstance()
        {
            // ClassType stores only types that derive from MovieClip and implement
            // IResourceReceiver, so the cast holds for any stored type. Activator needs the type
            // to have a public constructor without parameters.
            var type = this.classType ?? typeof(MovieClip);
            var clip = (MovieClip)Activator.CreateInstance(type);
            clip.MovieDef = this;
            return clip;
        }

        /// <summary>
        /// An instance of the character with this id in the same file, or null when the file
        /// holds none.
        /// </summary>
        public DisplayObject CreateDisplayObjectInstance(int characterID, string className, object assetFile, float ratio = 0)
        {
            // An asset that is a SWFAsset points the lookup at that asset's file; any other value,
            // null included, uses this definition's own file.
            var file = (assetFile as SWFAsset)?.SWF ?? SwfFile;
            // A file with no definitions table, or no entry for the id, gives null instead of
            // throwing.
            if (file?.definitions != null && file.definitions.TryGetValue(characterID, out var definition))
                return definition.CreateInstance();
            return null;
        }

        /// <summary>
        /// The attributes of an object the timeline places: the class exported for the character
        /// the tag names.
        /// </summary>
        public MovieAttributes ConstructMovieAttributes(int attributes)
        {
            string className = null;
            // The argument is the key into the file's symbol mapping. With no file, no mapping or
            // no entry, the class name stays null.
            SwfFile?.symbolMapping?.TryGetValue(attributes, out className);
            return new MovieAttributes(className);
        }

        /// <summary>
        /// The last place tag before this one, in timeline order, at the depth the tag names; null
        /// when there is none.
        /// </summary>
        public PlaylistData FindPrevious(PlaylistData tag)
        {
            if (this.tags == null)
                return null;
            // The depth is read through the RemoveObject2 depth option, then compared with the
            // PlaceObject2 depth option of each tag.
            int depth = tag.GetOption(PlaylistData.RemoveObject2Option.DepthID);
            PlaylistData previous = null;
            // Frames are walked in order, and the tags in each frame in order; null frames are
            // skipped. Example: if depth 3 is placed in frame 0 and again in frame 2, a tag in
            // frame 4 gets the tag from frame 2.
            foreach (var frame in this.tags)
            {
                if (frame == null)
                    continue;
                foreach (var item in frame)
                {
                    // The comparison is by reference, so the search stops only at this exact tag
                    // instance.
                    if (item == tag)
                        return previous;
                    if (item.tagType == PlaylistData.TagType.PLACE_OBJECT2 && item.GetOption(PlaylistData.PlaceObject2Option.DepthID) == depth)
                        previous = item;
                }
            }
            // When the tag is not in the timeline at all, the last matching place tag of the whole
            // timeline is returned, or null if there is none.
            return previous;
        }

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

        public int FrameCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int result;
                // A definition without a timeline, such as EMPTY, counts zero frames instead of
                // throwing.
                if (this.Tags != null)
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

        /// <summary>
        /// The two label maps run in opposite directions; because their setters are private, only
        /// this class can replace them.
        /// </summary>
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

        public Type ClassType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A type that does not derive from MovieClip is logged as an error and ignored,
                // and an earlier class type stays in place. A null value also fails this test.
                if (!typeof(MovieClip).IsAssignableFrom(value))
                {
                    Log.Error(string.Format("{0} is not type of MovieClip. Use MovieClip as the base class of the Flash MovieClip. e.g. public class Button : MovieClip", base.ExportName));
                }
                else
                {
                    // The interface is matched by its simple name, so any interface named
                    // IResourceReceiver passes, whatever its namespace. A type that lacks it is
                    // logged and not stored.
                    bool @interface = value.GetInterface("IResourceReceiver") != null;
                    if (@interface)
                    {
                        this.classType = value;
                    }
                    else
                    {
                        Log.Error(string.Format("{0}:{1} not implement IResourceReceiver interface", this, value));
                    }
                }
            }
        }

        /// <summary>
        /// One entry per frame, each holding that frame's tags in order; an entry can be null.
        /// </summary>
        private PlaylistData[][] tags;

        private FrameLabel[] labels;

        private Dictionary<int, string> frameToLabel;

        private Dictionary<string, int> labelToFrame;

        private Filter[] filters;

        /// <summary>
        /// Null until a valid type is set, which makes CreateInstance build a plain MovieClip.
        /// </summary>
        private Type classType;
    }
}
