using System;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    /// <summary>
    /// Represents a .json file created during the publish, used for versioning.
    /// </summary>
    public class GitVersion
    {
        public string Version { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string Url { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string GraphUrl { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string Sha { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string Branch { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string Tag { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The getter-only properties above can be assigned only in the constructor, so a
        /// GitVersion stays fixed once built.
        /// </summary>
        JObject data;

        // Called with some Json data
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GitVersion(string jsonContent) {}       
    }    
}
