/*
 * Watches one file pattern under a directory, subdirectories included, and passes its changes and
 * renames to registered handlers once they settle. Each watcher event is stored by full path and
 * change type, and each one restarts a one-shot timer. When the timer fires, every stored event
 * goes to every handler and the store is cleared. One static lock covers the store in all
 * listeners, and instances are shared through the registry that GetInstance returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Ixtarex.VSS
{
    internal class VssFileSystemListener
    {
        /// <summary>
        /// Quiet period, in milliseconds, before collected events are delivered.
        /// </summary>
        private const double k_timerDuration = 1000.0;

        private FileSystemWatcher m_fileSystemWatcher;
        public List<IVssFileSystemChangeHandler> m_fileSystemChangeHandlersList;
        private System.Timers.Timer m_timer;
        private Dictionary<Tuple<string, WatcherChangeTypes>, FileSystemEventArgs> m_eventsDictionary;
        /// <summary>
        /// Static, so every listener instance shares this one lock.
        /// </summary>
        private static readonly object m_locker = new object();
        private static readonly VssFileSystemListenerRegistry s_registry = new VssFileSystemListenerRegistry();

        /// <summary>
        /// The listeners shared by the audio components.
        /// </summary>
        public static VssFileSystemListenerRegistry GetInstance()
        {
            return s_registry;
        }

        public VssFileSystemListener(string path, string filter)
        {
            m_fileSystemWatcher = new FileSystemWatcher();
            m_fileSystemChangeHandlersList = new List<IVssFileSystemChangeHandler>(10);
            m_timer = new System.Timers.Timer(k_timerDuration);
            m_eventsDictionary = new Dictionary<Tuple<string, WatcherChangeTypes>, FileSystemEventArgs>();

            m_fileSystemWatcher.Path = path;
            m_fileSystemWatcher.Filter = filter;
            m_fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime | NotifyFilters.LastAccess;
            m_fileSystemWatcher.Changed += OnChanged;
            m_fileSystemWatcher.Error += OnError;
            m_fileSystemWatcher.Renamed += OnRenamed;
            m_fileSystemWatcher.IncludeSubdirectories = true;
            m_fileSystemWatcher.EnableRaisingEvents = true;

            m_timer.Elapsed += OnTimerElapsed;
            // One-shot: the timer fires once per quiet period instead of every second.
            m_timer.AutoReset = false;
        }

        public void RegisterFileSystemChangeHandler(IVssFileSystemChangeHandler fileSystemChangeHandler)
        {
            m_fileSystemChangeHandlersList.Add(fileSystemChangeHandler);
        }

        public void UnregisterFileSystemChangeHandler(IVssFileSystemChangeHandler fileSystemChangeHandler)
        {
            m_fileSystemChangeHandlersList.Remove(fileSystemChangeHandler);
        }

        private void Reset()
        {
            // Stop followed by Start restarts the full interval, so a steady stream of events
            // holds delivery back until a whole second passes with none.
            m_timer.Stop();
            m_timer.Start();
        }

        // Define the event handler.
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            lock (m_locker)
            {
                Tuple<string, WatcherChangeTypes> tuple = new Tuple<string, WatcherChangeTypes>(e.FullPath, e.ChangeType);
                // Example: three Changed events for the same file within a second keep only the
                // first. Handlers then see one OnChanged, a second after the last event.
                if (!m_eventsDictionary.ContainsKey(tuple))
                {
                    m_eventsDictionary.Add(tuple, e);
                }
                Reset();
            }
            
        }

        // Define the rename handler.
        private void OnRenamed(object source, RenamedEventArgs e)
        {
            lock (m_locker)
            {
                // A rename is keyed by its new full path. A change and a rename of one file have
                // different keys, so both are delivered.
                Tuple<string, WatcherChangeTypes> tuple = new Tuple<string, WatcherChangeTypes>(e.FullPath, e.ChangeType);
                if (!m_eventsDictionary.ContainsKey(tuple))
                {
                    m_eventsDictionary.Add(tuple, e);
                }
                Reset();
            }
        }

        private void OnError(object source, ErrorEventArgs e)
        {

        }

        /// <summary>
        /// System.Timers.Timer raises this on a thread-pool thread, so handlers run off the game
        /// thread. The handlers in this document pass their work to the game object's scheduler.
        /// </summary>
        private void OnTimerElapsed(object sender, EventArgs e)
        {
            lock (m_locker)
            {
                foreach (KeyValuePair<Tuple<string, WatcherChangeTypes>, FileSystemEventArgs> valuePair in m_eventsDictionary)
                {
                    foreach (IVssFileSystemChangeHandler fileSystemChangeHandler in m_fileSystemChangeHandlersList)
                    {
                        if (valuePair.Value is RenamedEventArgs)
                        {
                            fileSystemChangeHandler.OnRenamed(valuePair.Value as RenamedEventArgs);
                        }
                        else
                        {
                            fileSystemChangeHandler.OnChanged(valuePair.Value);
                        }
                    }
                }
                // Cleared under the same lock, so events that arrive during delivery wait for it
                // and start a new batch.
                m_eventsDictionary.Clear();
            }
        }
    }
}
