using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// One session of the online component: its id, and the connection its messages travel on.
	/// Several sessions may share one connection.
	/// </summary>
	public class Session<T> : Component where T : class
	{
		public Session(int id, T connection)
		{
			Id = id;
			Connection = connection;
		}

		public int Id { get; }

		public T Connection { get; }
	}
}
