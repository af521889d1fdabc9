using System;
using Ixtarex.Engine;

namespace Ixtarex.VSS
{
    /// <summary>
    /// The application as the sound system follows it: its window losing and gaining the focus,
    /// as the engine's application lifecycle reports them.
    /// </summary>
    internal class ApplicationLink
    {
        public static readonly ApplicationLink Instance = new ApplicationLink();

        public event Action AppFocusGained
        {
            add { AppLifecycle.ApplicationWindowFocusGained += value; }
            remove { AppLifecycle.ApplicationWindowFocusGained -= value; }
        }

        public event Action AppFocusLost
        {
            add { AppLifecycle.ApplicationWindowFocusLost += value; }
            remove { AppLifecycle.ApplicationWindowFocusLost -= value; }
        }
    }
}
