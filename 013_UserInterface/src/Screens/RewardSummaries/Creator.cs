using Game.Raids.Reward;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.VSSFramework.Flash.Forms;
using Ixtarex.VSSFramework.XIRScript;
using Manhattan.Common.XGUI;
using UserInterface.Helpers;

namespace UserInterface.Screens.RewardSummaries
{
	/// <summary>
	/// Base for screen factories. The data is fixed at construction.
	/// </summary>
	public abstract class Creator<T>
	{
		protected readonly Data data;

		public abstract T Create();

		public Creator(Data data) => this.data = data;
	}
}
