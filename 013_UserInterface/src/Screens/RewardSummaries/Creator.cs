/*
 * Base for factories that build a T from the Data given at construction.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Screens.RewardSummaries
{
	public abstract class Creator<T>
	{
		protected readonly Data data;

		public abstract T Create();

		public Creator(Data data) => this.data = data;
	}
}
