using System;
using System.Collections.Generic;

namespace Ixtarex.VSS
{
    /// <summary>
    /// The file system listeners in use, one for each watched path and filter, so that the
    /// components watching the same file share one listener.
    /// </summary>
    internal class VssFileSystemListenerRegistry
    {
        private readonly Dictionary<Tuple<string, string>, VssFileSystemListener> m_listeners = new Dictionary<Tuple<string, string>, VssFileSystemListener>();

        /// <summary>
        /// Null when nothing watches this path and filter yet.
        /// </summary>
        public VssFileSystemListener FindVssFileSystemListener(string path, string filter)
        {
            lock (m_listeners)
            {
                VssFileSystemListener listener;
                m_listeners.TryGetValue(new Tuple<string, string>(path, filter), out listener);
                return listener;
            }
        }

        public VssFileSystemListener AddVssFileSystemListener(string path, string filter)
        {
            lock (m_listeners)
            {
                VssFileSystemListener listener = new VssFileSystemListener(path, filter);
                m_listeners[new Tuple<string, string>(path, filter)] = listener;
                return listener;
            }
        }
    }
}
