using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A content pack that backs templates; packs still loading are listed, and object creation
	/// waits for them before it is final.
	/// </summary>
	public class TBackendOwner
	{
		public static List<TBackendOwner> PacksWaitingForLoading { get; } = new List<TBackendOwner>();

		public Task LoadTask { get; set; } = Task.CompletedTask;

		/// <summary>
		/// What the pack's content stands for (a level's info, for a level pack).
		/// </summary>
		public object AssetOwner { get; set; }

		/// <summary>
		/// Templates to make ahead for the pack's level, with how many of each.
		/// </summary>
		public List<Tuple<TObject, int>> levelPreloads = new List<Tuple<TObject, int>>();
	}
}
