/*
 * Lets a component keep its data as a BaseSaveData object, serialized with JSON as PermanentData.
 * The component is registered with the world's PermanentComponentStorage between OnStart and
 * OnStop. The data is created empty at construction. Clear replaces it, and subclasses can
 * override the serialize hooks.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using Game.SaveData;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game.Components
{
	public interface IPermanentComponent : IComponent
	{
		bool IsStarted { get; }
		string SerializedName { get; }
		BaseSaveData PermanentData { get; }
		void Clear();
		void OnAfterDeserialize();
		void OnBeforeSerialize();
	}

	public abstract class PermanentComponent<TSaveData> : Component, IPermanentComponent
		where TSaveData : BaseSaveData, new()
	{
		[UsedImplicitly]
		[JsonProperty]
		[TemplateIgnore(true)]
		public BaseSaveData PermanentData { get; set; }

		public virtual string SerializedName => GetType().Name;

		public TSaveData SaveData => (TSaveData) PermanentData;

		/// <summary>
		/// The storage that keeps the data of the world's permanent components.
		/// </summary>
		protected PermanentComponentStorage persistence => World.Root.GetComponentInChildren<PermanentComponentStorage>();

		bool IPermanentComponent.IsStarted => Started;

		public PermanentComponent()
		{
			// The data exists from construction, so SaveData can be used before any load.
			PermanentData = new TSaveData();
		}

		public override void OnStart()
		{
			// The storage is found again on each access. Only started components are registered
			// with it.
			persistence.Add(this);
		}

		public override void OnStop()
		{
			persistence.Remove(this);
		}

		public void Clear()
		{
			// This is a new object, so any reference taken earlier from SaveData still points to
			// the old data.
			PermanentData = new TSaveData();
		}

		public virtual void OnAfterDeserialize()
		{
		}

		public virtual void OnBeforeSerialize()
		{
		}
	}
}
