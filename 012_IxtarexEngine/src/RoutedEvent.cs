namespace Ixtarex.Engine
{
	/// <summary>
	/// Names an event that is raised on the nodes of a world (the world, its game objects and
	/// their components), with data of type T. Each event is one static instance, such as
	/// PostUpdate.On; handlers are kept a node and an event.
	/// </summary>
	public class RoutedEvent<T> where T : RoutedEventArgs
	{
		public RoutedEvent(string name)
		{
			this.Name = name;
		}

		public string Name { get; }

		public override string ToString()
		{
			return this.Name;
		}
	}
}
