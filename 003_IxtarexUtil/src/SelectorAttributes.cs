/*
 * Declares selector and editor-mode attributes that, like the other attribute types in this
 * namespace, store their constructor arguments behind private setters for code that reads
 * attributes by reflection.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    /// <summary>
    /// Carries the same NonCollectionAttribute tag as ChoiceAttribute. AllowRootItems defaults to
    /// false, so [Search(name)] stores false unless true is passed as the second argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    [NonCollectionAttribute]
    public class SearchAttribute : Attribute
    {
        public string SearchPropertySource { get { return searchPropertySource; } [MethodImpl(MethodImplOptions.NoInlining)] private set { searchPropertySource = value; } }
        public bool AllowRootItems { get { return allowRootItems; } [MethodImpl(MethodImplOptions.NoInlining)] private set { allowRootItems = value; } }
        private string searchPropertySource;
        private bool allowRootItems;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SearchAttribute(string searchPropertySource, bool allowRootItems = false)
        {
            SearchPropertySource = searchPropertySource;
            AllowRootItems = allowRootItems;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ComponentSearchAttribute : Attribute
    {
        public ComponentSearchFlags Flags { get { return flags; } [MethodImpl(MethodImplOptions.NoInlining)] private set { flags = value; } }

        /// <summary>
        /// With no argument, Flags is ComponentSearchFlags.All.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ComponentSearchAttribute(ComponentSearchFlags flags = ComponentSearchFlags.All)
        {
            Flags = flags;
        }

        private ComponentSearchFlags flags;
    }

    /// <summary>
    /// Applies only to classes. By default the class is hidden in stop mode and shown in play mode:
    /// a bare [EditorMode] gives HiddenInStopMode true and HiddenInPlayMode false, while
    /// [EditorMode(false)] sets both to false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EditorModeAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditorModeAttribute(bool hiddenInStopMode = true, bool hiddenInPlayMode = false)
        {
            HiddenInStopMode = hiddenInStopMode;
            HiddenInPlayMode = hiddenInPlayMode;
        }

        public bool HiddenInStopMode { get { return hiddenInStopMode; } [MethodImpl(MethodImplOptions.NoInlining)] private set { hiddenInStopMode = value; } }
        public bool HiddenInPlayMode { get { return hiddenInPlayMode; } [MethodImpl(MethodImplOptions.NoInlining)] private set { hiddenInPlayMode = value; } }
        private bool hiddenInStopMode;
        private bool hiddenInPlayMode;
    }
}
