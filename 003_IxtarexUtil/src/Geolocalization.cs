using System;
using System.IO;
using System.Numerics;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public class Geolocalization
    {
        // Function used to open a file to read. Should be replaced if gboost not used.
        public static Func<string, Stream> FileOpenRead = (file) => File.OpenRead(file);

        // Function used to verify if a file exists. Should be replaced if gboost not used.
        public static Func<string, bool> FileExists = (file) => File.Exists(file);

        // Gets the current geolocalization file
        public string GeolocalizationFile { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        // Gets the geolocalization fetch url.
        public string GeolocalizationUrl { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        // Gets the edgelist fetch url.
        public string EdgeListUrl { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        // Gets the time to stop waiting for a request to complete
        public int EdgeListRequestTimeoutMS { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        private bool fromLocalFile;

        /// <summary>
        /// Static, so every Geolocalization instance shares one edge list.
        /// </summary>
        static List<IpRange> edgeList;

        class IpRange
        {
            private byte[] networkMask;
            private int numberOfBits;
            /// <summary>
            /// Private, so IpRange can only be created from inside IpRange.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private IpRange(string ip) {}
        }
        /// <summary>
        /// Runs once per process before first use; the static field initializers above run before
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Geolocalization() {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Geolocalization() {}
    }
}
