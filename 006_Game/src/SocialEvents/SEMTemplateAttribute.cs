/*
 * Attributes that describe one value of an event template: its name, the kind of value from
 * EventTemplateType, an optional list item type and an optional fallback name. The base attribute
 * gives no parent name, while MilestonesAttribute and EventTuningAttribute override ParentName to
 * place the value under the "Milestones" or "EventTunings" section.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using Game.SocialEvents.TemplateReaders;

namespace Game.SocialEvents
{
    public class SEMTemplateAttribute : Attribute
    {
        /// <summary>
        /// The base returns null; each subclass below returns its own fixed section name.
        /// </summary>
        public virtual string ParentName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => null;
        }

        public string Name
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public EventTemplateType Type
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Stays null when the constructor is given no item type.
        /// </summary>
        public System.Type ListItemType
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Stays null when the constructor is given no fallback name.
        /// </summary>
        public string FallbackName
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Only the name and kind are required; the list item type and fallback name default to
        /// null, and the subclasses pass all four through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SEMTemplateAttribute(string name, EventTemplateType type, System.Type listItemType = null, string fallbackName = null)
        {
            Name = name;
            Type = type;
            ListItemType = listItemType;
            FallbackName = fallbackName;
        }

        private static IEnumerable<EventTemplateType> ListTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Integer is the default value of this enum, so an attribute property or field of this
        /// type that was never set reads as Integer.
        /// </summary>
        public enum EventTemplateType
        {
            Integer,
            Float,
            Text,
            PlainText,
            Time,
            Duration,
            Counter,
            SingleList,
            MultiList,
            AppendList,
            Custom
        }
    }

    public class MilestonesAttribute : SEMTemplateAttribute
    {
        public MilestonesAttribute(string name, EventTemplateType type, System.Type listItemType = null, string fallbackName = null)
            : base(name, type, listItemType, fallbackName)
        {
        }

        public override string ParentName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => "Milestones";
        }
    }

    public class EventTuningAttribute : SEMTemplateAttribute
    {
        public EventTuningAttribute(string name, EventTemplateType type, System.Type listItemType = null, string fallbackName = null)
            : base(name, type, listItemType, fallbackName)
        {
        }

        public override string ParentName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => "EventTunings";
        }
    }
}
