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
	}
}
