namespace Game.Components {
	using System.Collections.Generic;
	using Ixtarex.Engine;
	using Ixtarex.Util;
	using Ixtarex.Aspects;

	[Component("Scripts/Tag", false)]
	public class Tag : Component, IFastAccess {

		/// <summary>
		/// Default tag name for objects with no tag assigned.
		/// </summary>
		public const string Untagged = "Untagged";

		private string tagName;

		[Choice("Tags")]
		public string TagName {
			get {
				return this.tagName;
			}
			set {
				this.tagName = value;
			}
		}

		private Dictionary<string, string> Tags { get; }

		/// <summary>
		/// The amounts the tag's counter texts show: the one kept for the goal, and the one that
		/// follows each collection as it happens.
		/// </summary>
		public int AmountText { get; private set; }
		public int AmountDynamicText { get; private set; }

		public void DecreaseAmountText(int amount) {
			this.AmountText -= amount;
		}

		public void DecreaseAmountDynamicText(int amount) {
			this.AmountDynamicText -= amount;
		}
	}
}
