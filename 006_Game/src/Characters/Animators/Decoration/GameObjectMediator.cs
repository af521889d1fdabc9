using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
	/// <summary>
	/// Tells the decorators what a game object on the board stands for: its State names the kind
	/// of object (a state containing "Ball" marks a ball).
	/// </summary>
	public class GameObjectMediator : Component
	{
		public string State { get; set; }
	}
}
