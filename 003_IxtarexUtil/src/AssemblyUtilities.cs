using System;

namespace Ixtarex.Util
{
    /// <summary>
    /// Add to class to have assembly definition information linked inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class HelpURLAttribute : Attribute
    {
        private string url;
        /// <summary>
        /// AllowMultiple is false, so a class carries at most one of these.
        /// </summary>
        public HelpURLAttribute(string url)
        {
            URL = url;
        }

        /// <summary>
        /// The setter is private, so the value can only be assigned inside this class.
        /// </summary>
        public string URL {get; private set;}        
    }

    /// <summary>
    /// Add this attribute to a class, method or field to indicate that the change is still work in progress and considered unstable by the author.     
    /// The class or member is only available at editor time and can be altered in ways that break backwards compatibilty at any time.
    /// </summary>
    public class ExperimentalAttribute : Attribute
    {
        /// <summary>
        /// With no AttributeUsage here, this attribute may go on any target, once per target, and
        /// is inherited.
        /// </summary>
        private string message;

        public ExperimentalAttribute()
        {
        }

        public ExperimentalAttribute(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Optional message to add to the warning that shows when the compiler detects you are using something that is Experimental.
        /// </summary>
        public string Message { get; private set; }
    }
}
