using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Numerics;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
    /// <summary>
    /// Tells whether the client's IP address lies in the edge list: the networks, one "address/bits"
    /// a line ('#' starts a comment), read from GeolocalizationFile or, when that file is missing,
    /// fetched from EdgeListUrl. The client's address is fetched as plain text from
    /// GeolocalizationUrl.
    /// </summary>
    public class Geolocalization
    {
        /// <summary>
        /// The edge list shipped with the program, read when no other file is given.
        /// </summary>
        public const string DefaultGeolocalizationFile = "EdgeList.txt";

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
            private IpRange(string ip)
            {
                var parts = ip.Split('/');
                networkMask = IPAddress.Parse(parts[0]).GetAddressBytes();
                numberOfBits = parts.Length > 1 ? int.Parse(parts[1]) : networkMask.Length * 8;
                if (numberOfBits < 0 || numberOfBits > networkMask.Length * 8)
                    throw new FormatException("Geolocalization: bad network size in " + ip);
            }

            /// <summary>
            /// Returns null for an empty or comment line.
            /// </summary>
            public static IpRange Parse(string line)
            {
                var hash = line.IndexOf('#');
                if (hash >= 0)
                    line = line.Substring(0, hash);
                line = line.Trim();
                return line.Length == 0 ? null : new IpRange(line);
            }

            /// <summary>
            /// True when the first numberOfBits bits of the address are those of the network.
            /// </summary>
            public bool Contains(IPAddress address)
            {
                if (address.IsIPv4MappedToIPv6 && networkMask.Length == 4)
                    address = address.MapToIPv4();
                var bytes = address.GetAddressBytes();
                if (bytes.Length != networkMask.Length)
                    return false;
                var mask = numberOfBits == 0 ? BigInteger.Zero : (BigInteger.One << numberOfBits) - 1 << (bytes.Length * 8 - numberOfBits);
                return (ToInteger(bytes) & mask) == (ToInteger(networkMask) & mask);
            }

            static BigInteger ToInteger(byte[] bytes)
            {
                return new BigInteger(bytes, true, true);
            }
        }
        /// <summary>
        /// Runs once per process before first use; the static field initializers above run before
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Geolocalization()
        {
            edgeList = new List<IpRange>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Geolocalization()
            : this(Path.Combine(AppContext.BaseDirectory, DefaultGeolocalizationFile), null, null, 5000)
        {
        }

        /// <summary>
        /// A null url is not fetched. The urls are settings: they name no server of their own.
        /// </summary>
        public Geolocalization(string geolocalizationFile, string edgeListUrl, string geolocalizationUrl, int edgeListRequestTimeoutMS)
        {
            GeolocalizationFile = geolocalizationFile;
            EdgeListUrl = edgeListUrl;
            GeolocalizationUrl = geolocalizationUrl;
            EdgeListRequestTimeoutMS = edgeListRequestTimeoutMS;
        }

        /// <summary>
        /// True when the edge list came from GeolocalizationFile rather than EdgeListUrl.
        /// </summary>
        public bool FromLocalFile { get { return fromLocalFile; } }

        /// <summary>
        /// Replaces the shared edge list: from GeolocalizationFile when it exists, else from
        /// EdgeListUrl. Returns the number of networks read; a missing list, a failed or timed-out
        /// request or a bad line throws.
        /// </summary>
        public async Task<int> LoadEdgeList()
        {
            string text;
            if (FileExists(GeolocalizationFile))
            {
                using (var reader = new StreamReader(FileOpenRead(GeolocalizationFile)))
                    text = reader.ReadToEnd();
                fromLocalFile = true;
            }
            else if (EdgeListUrl != null)
            {
                text = await Fetch(EdgeListUrl);
                fromLocalFile = false;
            }
            else
            {
                throw new FileNotFoundException("Geolocalization: no edge list file and no edge list url", GeolocalizationFile);
            }

            var ranges = text.Split('\n').Select(IpRange.Parse).Where(x => x != null).ToList();
            lock (edgeList)
            {
                edgeList.Clear();
                edgeList.AddRange(ranges);
            }
            return ranges.Count;
        }

        public bool IsInEdgeList(IPAddress address)
        {
            lock (edgeList)
                return edgeList.Any(x => x.Contains(address));
        }

        /// <summary>
        /// Fetches the client's address from GeolocalizationUrl and looks it up in the edge list.
        /// </summary>
        public async Task<bool> IsClientInEdgeList()
        {
            var address = IPAddress.Parse((await Fetch(GeolocalizationUrl)).Trim());
            return IsInEdgeList(address);
        }

        async Task<string> Fetch(string url)
        {
            using (var client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromMilliseconds(EdgeListRequestTimeoutMS);
                return await client.GetStringAsync(url);
            }
        }
    }
}
