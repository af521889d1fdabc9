using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
	public static class GameObjectMediatorExtensions
	{
		extension(GameObject gameObject)
		{
			/// <summary>
			/// The object's mediator; null when it has none.
			/// </summary>
			public GameObjectMediator GameObjectMediator => gameObject.GetComponent<GameObjectMediator>();
		}
	}
}
