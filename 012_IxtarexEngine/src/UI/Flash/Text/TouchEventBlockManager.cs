using System;

namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// Hands on the moment when touches stop reaching the display list (the keyboard covers it):
    /// those who listen to OnBlockEvent are called by the one who blocks them.
    /// </summary>
    public class TouchEventBlockManager
    {
        private static TouchEventBlockManager instance;

        public static TouchEventBlockManager Instance
        {
            get { return instance ?? (instance = new TouchEventBlockManager()); }
        }

        public EventHandler OnBlockEvent;
    }
}
