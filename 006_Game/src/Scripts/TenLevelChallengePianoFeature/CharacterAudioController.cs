/*
 * Wires a character's event handler to this component while it runs: OnStart points the handler's
 * OnPlayAudio callback at PlayAudio, and OnStop clears that callback and then drops the handler
 * reference. EventHandler must be assigned before OnStart, which dereferences it without a check.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
	[Component("Scripts/TenLevelChallenge/CharacterAudioController", isPrototypable: false)]
	public class CharacterAudioController : Component, IFastAccess
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		CharacterEventHandler eventHandler;

		static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
		public CharacterEventHandler EventHandler
		{
			get { return eventHandler; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { eventHandler = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			EventHandler.OnPlayAudio = PlayAudio;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			// The callback is cleared before the reference is dropped, so the handler stops
			// calling into this stopped component.
			EventHandler.OnPlayAudio = null;
			EventHandler = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void PlayAudio(string actionLabel)
		{
			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			}
		}
	}
}
