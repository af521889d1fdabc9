using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks an object created from a template by <see cref="LoadAsync"/>, so that its owner destroys
	/// it through the mark.
	/// </summary>
	public class Template : Component
	{
		/// <summary>
		/// Creates an object from the template at <paramref name="template"/> in the application's
		/// world and marks it; null when the template could not be created.
		/// </summary>
		public static async Task<GameObject> LoadAsync(string template, CancellationToken cancellation)
		{
			GameObject gameObject = await GameApplication.Instance.World.CreateAsync(template, template, cancellationToken: cancellation);
			gameObject?.AddComponent<Template>();
			return gameObject;
		}

		/// <summary>
		/// Destroys the object created from the template. The engine destroys an object's children
		/// with it, so <paramref name="recursive"/> asks for what always happens.
		/// </summary>
		public void Destroy(bool recursive)
		{
			GameObject.Destroy();
		}

		/// <summary>
		/// What the data tables built on templates share: the end of the templates' bootstrap, and
		/// the template group each quest row belongs to.
		/// </summary>
		public static class TemplatesDataTablesRecord
		{
			/// <summary>
			/// The end of the templates' bootstrap. No template table is read before the others
			/// here, so it has ended from the start.
			/// </summary>
			public static readonly Bootstrap FinishedBootstrap = new Bootstrap();

			/// <summary>
			/// Puts the quest row in the group: every row of the group shares the group's template.
			/// </summary>
			public static void AssignQuest(Game.DataTables.Quests.QuestData quest, Game.DataTables.Quests.GroupTemplate group)
			{
				quest.Template = group;
			}

			public class Bootstrap
			{
				/// <summary>
				/// Runs the call now that the bootstrap has ended.
				/// </summary>
				public void AttemptCall(object sender, System.Action call)
				{
					call();
				}
			}
		}
	}
}
