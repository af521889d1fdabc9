/*
 * Tracks whether a scene's timer is running and raises the private TimeStoppedEvent when a running
 * timer stops; stopping a timer that is not running raises nothing.
 */
using System;

namespace Ixtarex.Engine
{
    public class SceneTimer
    {
        World world;

        bool started = false;

        EventHandler timeStopped;

        event EventHandler TimeStoppedEvent
        {
            add { timeStopped += value; }
            remove { timeStopped -= value; }
        }

        public SceneTimer(World currentScene)
        {
            world = currentScene;
        }

        public bool Started { get; private set; }

        public void StartTimer()
        {
            Started = true;
        }

        public void StopTimer()
        {
            if (Started == false)
                return;

            // Handlers still see Started as true.
            timeStopped?.Invoke(this, EventArgs.Empty);
            Started = false;
        }
    }
}
