using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// The purchases' online side.
	/// </summary>
	public class PurchaseManager : Component
	{
		/// <summary>
		/// Gives the game object the transaction handler that settles purchases with the server.
		/// </summary>
		public void InitNet()
		{
			if (GetComponent<TransactionHandler>() == null)
				GameObject.AddComponent(new TransactionHandler());
		}
	}
}
