using Ixtarex.Logs;

namespace Game.Logs
{
    /// <summary>
    /// The game's event log: each event logged here (an object that names what the player did)
    /// goes to the program's log as an Info entry of the category "Game".
    /// </summary>
    public class LogManager
    {
        public static readonly LogManager Main = new LogManager();

        public void Log(object gameEvent)
        {
            Ixtarex.Logs.Log.Write(new LogEntry(LogLevel.Info, "Game", gameEvent, null));
        }
    }
}
