/*
 * Runs a sequence script for a game object. It borrows a sequence from a SequenceCacheComponent
 * into an ISequenceHost, wires the host's debugging events, and drives a StateMachine on each
 * update. OnCreate and OnActivate first build the host and state machine through
 * LoadHostAndStateMachine, then load the sequence. OnStop and OnDeactivate unload or dispose it,
 * depending on keepInHeadless. Each ValueBlock of the loaded sequence becomes an exposed
 * parameter, which a caller-supplied override of the same type can replace. Script property writes
 * go to the state machine or the cache, and are queued while the host is unresolved until the
 * cache raises its loading events.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Collections;
using Ixtarex.Aspects;
using System.ComponentModel;
using System.IO;
namespace Ixtarex.Engine
{
	[Scriptable]
	[Component("Scripting/Sequence")]
	public class SequenceComponent : Component, IScriptComponent, IPropertyProvider, IDisposable, IFastAccess
	{
		/// <summary>
		/// Empty string and null both mean no sequence; ReloadSequenceAndParameters and
		/// OnSequencePathChanged test both before borrowing.
		/// </summary>
		private string sequencePath = "";
		/// <summary>
		/// When false, ReloadSequenceAndParameters loads nothing, OnDeactivate unloads the
		/// sequence, and OnStop always releases the host.
		/// </summary>
		private bool keepInHeadless = true;
		/// <summary>
		/// OnUpdateSequence compares this before and after the update to detect a state change.
		/// </summary>
		private int currentStateNum;
		private float stateTime;
		/// <summary>
		/// Redrawn in [0, 1) when a new state is entered; see stateMachine_EnterState.
		/// </summary>
		private float stateRandomNumber;
		/// <summary>
		/// Per-instance generator reused for deterministic state machines, so its draws stay
		/// repeatable; non-deterministic machines get a fresh Random on each draw.
		/// </summary>
		private System.Random random;
		private Dictionary<string, ExposedParameter> exposedParameters;
		/// <summary>
		/// Real time at the previous active update; reset to null in OnActivate so the first delta
		/// after activation is zero.
		/// </summary>
		private double? prevRealTime;

		[Scriptable]
		[Browsable(false)]
		public int stateNum { set => currentStateNum = value; }

		[FileName("Sequence", "*.seq", UpdateOnTextChange = true)]
		public virtual string SequencePath
		{
			// Backslashes become forward slashes before comparing, so "a\b.seq" after "a/b.seq"
			// counts as unchanged and triggers no reload; a null value stays null.
			set
			{
				value = value?.Replace('\\', '/');
				if (sequencePath != value)
				{
					sequencePath = value;
					OnSequencePathChanged(value);
				}
			}
		}

		public bool KeepInHeadless
		{
			set
			{
				// Only turning the flag on while the component is already created triggers a load;
				// turning it off keeps the current sequence until deactivation or stop.
				if (keepInHeadless != value)
				{
					keepInHeadless = value;
					if (keepInHeadless && Created)
						LoadSequence();
				}
			}
		}

		[Scriptable]
		[Browsable(false)]
		[TemplateIgnore]
		public float StateTime { get => stateTime; private set => stateTime = value; }

		[Scriptable]
		[Browsable(false)]
		[TemplateIgnore]
		public float StateRandomNumber { get => stateRandomNumber; private set => stateRandomNumber = value; }

		[Scriptable]
		[Browsable(false)]
		[TemplateIgnore]
		public float RandomNumber { get; }

		public SequenceComponent()
        {
			random = new Random();
		}

		/// <summary>
		/// One entry per ValueBlock of the loaded sequence, keyed by block name; overridenByUser
		/// marks entries taken from an override map.
		/// </summary>
		private class ExposedParameter
        {
			public ValueBlock block;
			public PropertyInfo property;
			public string displayedName;
			public bool overridenByUser;
        }

		public void ResetExposedParameters()
        {
			// With the map cleared, the next LoadExposedParameters rebuilds it from the current
			// sequence; otherwise the existing map is kept unchanged.
			exposedParameters = null;
        }

		/// <summary>
		/// True only when a host exists and currently holds a loaded sequence.
		/// </summary>
		public bool IsPathValid { get => host != null && host.SequenceHost != null; }
		
		protected virtual void LoadSequence(bool replaceSequenceCache = false)
		{
			// Reloads only when no sequence is held, so a second call leaves a loaded sequence
			// alone.
			if (!IsPathValid)
				ReloadSequenceAndParameters(replaceSequenceCache);
		}

		void UnloadSequence()
		{
			if (host.SequenceHost != null)
			{
				// Handlers are detached before the host's sequence is cleared, so the old
				// sequence's events stop reaching the cache through this component.
				host.CurrentSequenceExecuted -= Host_CurrentSequenceExecutedChanged;
				host.BreakpointReached -= host_BreakpointReached;
				host.Continue -= Sequence_Continue;
				host.Step -= Sequence_Step;
				sequenceCache.LoadSequence(host, sequencePath);
				host.SequenceHost = null;
			}
		}

		private void LoadExposedParameters(Dictionary<string, ExposedParameter> overridenParameters = null)
        {
			LoadExposedParameters(host.SequenceHost.SequenceBlocks, overridenParameters);
		}

		private void LoadExposedParameters(IEnumerable<Block> blocks, Dictionary<string, ExposedParameter> overridenParameters = null)
		{
			if (exposedParameters == null)
			{
				exposedParameters = new Dictionary<string, ExposedParameter>();
				// Only ValueBlocks become parameters; other block types are skipped.
				foreach (ValueBlock block in blocks.OfType<ValueBlock>())
					CreateExposedParameter(block, block.Property.Info, overridenParameters);
			}
		}

		private void CreateExposedParameter(ValueBlock block, PropertyInfo property, Dictionary<string, ExposedParameter> overridenParameters)
        {
			// An override is used only if its property type equals the block's; a float override
			// for an int block logs a warning and the block's own property is exposed instead.
			if (overridenParameters != null && overridenParameters.TryGetValue(block.Name, out ExposedParameter customExposedParameter))
			{
				if (property.PropertyType == customExposedParameter.property.PropertyType)
				{
					exposedParameters[block.Name] = customExposedParameter;
					customExposedParameter.overridenByUser = true;
					// Rebinds the override block's Property to the newly loaded sequence's
					// declaration.
					customExposedParameter.block.Property = new Property(customExposedParameter.block.Name, customExposedParameter.property, host.SequenceHost.Declaration);
					return;
				}
				Ixtarex.Logs.Log.Warning(customExposedParameter.displayedName + " of " + customExposedParameter.property.PropertyType.Name + " cannot be replaced by " + property.PropertyType.Name);
			}
			// Add throws if two ValueBlocks share a name.
			exposedParameters.Add(block.Name, new ExposedParameter { block = block, property = property });
		}

		private void ReloadSequenceAndParameters(bool replaceSequenceCache = false, Dictionary<string, ExposedParameter> overridenParameters = null)
		{
			if (keepInHeadless)
			{
				UnloadSequence();
				if (sequencePath != "" && sequencePath != null)
				{
					// UnloadSequence runs first, so the previous handlers are removed before these
					// are attached and each event keeps a single subscription.
					host.SequenceHost = sequenceCache.BorrowSequence(host, sequencePath, Declaration, replaceSequenceCache);
					LoadExposedParameters(overridenParameters);
					host.CurrentSequenceExecuted += Host_CurrentSequenceExecutedChanged;
					host.BreakpointReached += host_BreakpointReached;
					host.Continue += Sequence_Continue;
					host.Step += Sequence_Step;
					// After a Continue or Step request, the newly loaded sequence is resumed at
					// once instead of waiting at a breakpoint.
					if (SkipBreakpoints == true)
						Resume();
				}
            }
		}

		protected void CreateHost()
        {
			// The host is keyed by a hash of the scene world's root declaration.
			host = new SequenceHost(SceneWorld, SceneWorld.Cache.ComputeHashKey(SceneWorld.Declaration.Root));
		}

		void Host_CurrentSequenceExecutedChanged(object sender, Sequences.PropertyChangedEventArgs e)
		{
			sequenceCache.OnCurrentSequenceExecutedChanged(this, host, e);
		}

		void host_BreakpointReached(object sender, InstanceEventArgs e)
		{
			sequenceCache.OnBreakpointReached(this, host, e);
		}

		private void Sequence_Continue(object sender, EventArgs e)
		{
			// Continue and Step both set SkipBreakpoints; Continue skips all breakpoints, while
			// Step stops at the next one.
			SkipBreakpoints = true;
			SkipAllBreakpoints = true;
		}

		private void Sequence_Step(object sender, EventArgs e)
		{
			SkipBreakpoints = true;
			StepNextBreakpoint = true;
		}

		public void Resume()
		{
			if (host.SequenceHost != null)
			{
				host.Resume();
				base.Resume();
			}
		}

		public void Dispose()
		{
			if (sequenceCache != null)
				UnloadSequence();
			host?.SequenceHost?.GameObjectController.Dispose();
		}

		private StateMachine stateMachine;

		private void stateMachine_EnterState(object sender, StateChangedEventArgs e)
		{
			float prevStateTime = StateTime;
			StateTime = 0;
			// A new number is drawn only on a real change of state, not a re-entry of the same
			// one, and only if the previous state lasted at least 1.0. Otherwise the old number is
			// kept while StateTime restarts at 0.
			if (e.CurrentState != e.ExitingState && prevStateTime >= 1.0)
			{
				if (stateMachine.IsMultiDeterministic)
					StateRandomNumber = stateMachine.Random.Range(0f, 1f);
				else
				{
					System.Random localRandom = stateMachine.IsDeterministic ? random : new Random();
					StateRandomNumber = (float)localRandom.NextDouble();
				}
			}
		}

		[Scriptable]
		public void Log(string message)
		{
			GameLog(message);
		}

		public void GameLog(string message)
		{
			// Messages while state time is 1.0 or less are dropped; at Time 0.5 nothing is logged.
			if (Time > 1.0f)
				Ixtarex.Logs.Log.Info(message);
		}

		public override void OnUpdate()
		{
			Run();
		}

		public override void OnStart()
		{
			Run();
		}

		public override void OnStop()
		{
			// Active or non-headless components release everything and drop the host, so the next
			// LoadHostAndStateMachine builds a new one.
			if (Active || !keepInHeadless)
			{
				Dispose();
				if (stateMachine != null)
					stateMachine.EnterState -= stateMachine_EnterState;
				host = null;
			}
		}

		private void LoadHostAndStateMachine()
		{
			// Host and state machine are each built only while missing; later calls only clear
			// IsDirty.
			if (host == null)
			{
				CreateHost();
				// Marks the host resolved when the cache finishes loading; until then
				// SetPropertyValue queues plain values.
				sequenceCache.onLoadingCacheFinish += o => { host.IsResolved = true; };
				sequenceCache.Init();
				host.SequenceHost = null;
			}
			if (stateMachine == null)
			{
				host.PropertyProvider = this;
				stateMachine = new StateMachine();
				if (IsDeterministic)
					stateMachine.SetDeterministicFlags(GetDeterministicFlags());
				stateMachine.ScriptableHost = this;
				stateMachine.EnterState += stateMachine_EnterState;
			}
			IsDirty = false;
		}

		protected override void OnCreate()
		{
			LoadHostAndStateMachine();
			LoadSequence();
		}

		public override void OnActivate()
		{
			LoadHostAndStateMachine();
			// Loading only when no sequence is held avoids borrowing again on every reactivation.
			if (host.SequenceHost == null)
				LoadSequence();
			prevRealTime = null;
			base.OnActivate();
		}

		public override void OnDeactivate()
		{
			if (keepInHeadless == false)
			{
				LoadHostAndStateMachine();
				UnloadSequence();
			}
			else
			{
				// When the sequence is kept, a host that never resolved is disposed; a resolved
				// one keeps its sequence.
				if (host.IsResolved == false)
					Dispose();
			}
		}

		protected virtual void OnUpdateSequence()
		{
			// Host, state machine and cache advance while active or whenever keepInHeadless is
			// set; state time advances only while active.
			if (IsActive() || keepInHeadless)
			{
				int state = currentStateNum;
				host.Update();
				stateMachine.Update();
				DeclarationSection decl = SceneWorld.Declaration;
				// Counts declaration sections, starting with the scene's own, whose owner is
				// neither null nor a GameObjectManager.Declaration. With two such owners
				// parentLevels is 2, and "parent" gets the controller at level 1.
				int parentLevels = 0;
				do
				{
					if (!(decl.Owner == null || decl.Owner is GameObjectManager.Declaration))
						++parentLevels;
					decl = decl.Parent;

				}
				while (decl != null);
				if (parentLevels > 0)
					sequenceCache.SetFastValue("parent", parentLevels - 1, new GameObjectManager(GameObject).GetFastParentController(parentLevels - 1, Declaration, EventManager));
				else
					sequenceCache.SetFastValue("parent", parentLevels, this);
				sequenceCache.Update();
				if (currentStateNum != state && sequenceDisabled != null)
					sequenceDisabled(this, null);
			}
			if (IsActive())
			{
				double prevTime = prevRealTime ?? (double)GameWorld.Headless.RealTime;
				// Delta is real time since the previous active update, zero on the first update
				// after activation.
				float dt = (float)(GameWorld.Headless.RealTime - prevTime);
				prevRealTime = (double)GameWorld.Headless.RealTime;
				StateTime += dt;
				if (!string.IsNullOrEmpty(currentStateNum.ToString()))
				{
					int n = int.Parse(currentStateNum.ToString()) ;
					  // Convert the string representation of a number to its 32-bit signed integer equivalent.
					if ((n % 2) == 0)

					{
						stateNum = 0 ;
						sequenceEnabled?.Invoke(this, null) ;
                    }

				}
                
			}
		}

		private void OnSequencePathChanged(string sequencePath)
		{
			
			// With no cache, or with keepInHeadless off, a path change only stores the path.
			if (sequenceCache != null && keepInHeadless)
			{
				UnloadSequence();
				if (sequencePath != "" &&
					sequencePath != null)
				{
					// Passing true asks BorrowSequence to replace the cached sequence rather than
					// reuse it.
					LoadSequence(true);
					if (SkipBreakpoints)
						Resume();
				}
			}
		}

		private void OnSequenceFileChanged(object source, FileSystemEventArgs e)
		{
			sequenceCache.Update();
		}

		public event StateChangedDelegate EnterState
		{
			add
			{
				// Handlers added before the state machine exists are dropped without notice; the
				// other state events below need the state machine to exist.
				if (stateMachine != null)
					stateMachine.EnterState += value;
			}
			remove => stateMachine.EnterState -= value;
		}

		public event StateChangedDelegate PostEnterState
		{
			add => stateMachine.PostEnterState += value;
			remove => stateMachine.PostEnterState -= value;
		}

		public event StateChangedDelegate ChangingState
		{
			add => stateMachine.ChangingState += value;
			remove => stateMachine.ChangingState -= value;
		}

		public event StateChangedDelegate ExitState
		{
			add => stateMachine.ExitState += value;
			remove => stateMachine.ExitState -= value;
		}

		[Scriptable]
		public event EventHandler SequenceStart
		{
			add => Sequences.ScriptingInterface.AddEventHandler(this, nameof(SequenceStart), value);
			remove => Sequences.ScriptingInterface.RemoveEventHandler(this, nameof(SequenceStart), value);
		}

		[Scriptable]
		public event EventHandler OnSequenceEnabled
		{
			add => sequenceEnabled += value;
			remove => sequenceEnabled -= value;
		}

		[Scriptable]
		public event EventHandler OnSequenceDisabled
		{
			add => sequenceDisabled += value;
			remove => sequenceDisabled -= value;
		}

		[Scriptable]
		[Browsable(false)]
		[TemplateIgnore]
		public string State => stateMachine.CurrentState  ;

		[Scriptable]
		public event EventHandler UpdateState
		{
			add => updateState += value;
			remove => updateState -= value;
		}

		public float Time { get { return StateTime; } }
		public bool IsPaused { get; }

		EventHandler sequenceEnabled;
		EventHandler sequenceDisabled;
		EventHandler updateState;
		protected ISequenceHost host;
		protected SequenceCacheComponent sequenceCache;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		protected void InitLoadingCacheEvents()
        {
			// A cache loading start with a non-null argument reloads the current path.
			sequenceCache.onLoadingCacheStart += o => { if (o != null) { OnSequencePathChanged(sequencePath); } };
			FileUtilities.RegisterWatch(SequenceCacheComponent.SequencesPath, OnSequenceFileChanged);
		}

        public event EventHandler PropertyProviderChanged;
		public void SetPropertyValue(string name, object value)
		{
			// A trailing "?" marks a variable rather than a property, so "speed?" is resolved as
			// the variable "speed".
			bool isVariable = name.EndsWith("?");
			if (isVariable)
				name = name.Substring(0, name.Length - 1);
			// If the loaded sequence has a namespace prefix, the name is translated to native form
			// relative to this component's namespace; otherwise it is kept.
			name = (host.SequenceHost as SequenceInstance)?.Declaration.DeclarationNamespace?.Prefix.ChangeToNativeName(name, Declaration.DeclarationNamespace, isVariable) ?? name;
			var nativeName = isVariable ? Sequences.DeclarationSection.GetVariableName(name) : Sequences.DeclarationSection.GetNativeName(name);
			// Checked in order: a name known to the state machine; a GameObjectManager or
			// IFastAccess value, which goes to the cache at level 0; null, which is rejected;
			// other values, which are queued while unresolved; then a warning.
			if (stateMachine.NameExists(nativeName))
				stateMachine.SetFastValue(nativeName, value);
			else if (value is GameObjectManager gom)
				sequenceCache.SetFastValue(nativeName, 0, value);
			else if (value is IFastAccess fa)
				sequenceCache.SetFastValue(nativeName, 0, fa);
			else if (value == null)
				Ixtarex.Logs.Log.Warning("Cannot set " + (isVariable ? "variable" : "property") + " \"" + name + "\" to null in " + GetPath() + ".");
			else if (host.IsResolved == false)
			{
				// The first queued value creates the queue and subscribes to both cache events
				// once. Queuing the same name twice before it is applied keeps the
				// last value.
				if (LoadingCache == null)
				{
					LoadingCache = new Dictionary<string, object>();
					LoadingCache.Add(nativeName, value);
					sequenceCache.onLoadingCacheStart += o =>
					{
						if (LoadingCache != null)
							ApplyLoadingCache(o);
					};
					sequenceCache.onLoadingCacheFinish += o => { if (LoadingCache != null) ApplyLoadingCache(o); };
				}
				else
					LoadingCache[nativeName] = value;
			}
			else
				Ixtarex.Logs.Log.Warning("Cannot set " + (isVariable ? "variable" : "property") + " \"" + name + "\" in " + GetPath() + ".");
		}

        private void ApplyLoadingCache(object x)
        {
			// Every queued value is written at level 0 and the queue is dropped, so a later
			// unresolved write starts a new queue and subscribes again.
			foreach (var item in LoadingCache)
				sequenceCache.SetFastValue(item.Key, 0, item.Value);
			LoadingCache = null;
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch(token)
			{
				// Tokens 1 to 3 map to SequencePath, KeepInHeadless and stateNum; any other token
				// is ignored.
				case 1: SequencePath = (string)value; break;
				case 2: KeepInHeadless = (bool)value; break;
				case 3: stateNum = (int)value; break;
			}
		}
	}
}
