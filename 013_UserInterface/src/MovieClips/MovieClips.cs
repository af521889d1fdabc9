using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UserInterface.MovieClips
{
	public class ButtonPiggyBank : UserInterface.Components.UIButton, IFastAccess
	{
		/// <summary>
		/// Constants are copied into every assembly that references them at compile time, so
		/// changing an animation name requires rebuilding those assemblies too.
		/// </summary>
		public const string PiggyIdleAnimName = "piggy_idle";
		public const string PiggyEarnAnimName = "piggy_event_icon";
		public const string PiggyShakeAnimName = "piggy_shake";
		public const string PiggyShakeIconAnimName = "piggy_shake_icon";
		public MovieClip bg;
		public MovieClip render;
		public UITimer timer;
		public ButtonPiggyBankTooltip full;
		private GameObject piggyObject;
		private EmbeddedAnimatorComponent animator;
		private bool isEarnAnimationPlaying;
		/// <summary>
		/// A CancellationTokenSource cannot be un-cancelled on .NET Standard 2.0, and Cancel after
		/// Dispose throws ObjectDisposedException, so each new run needs a new source.
		/// </summary>
		private CancellationTokenSource cts;
		/// <summary>
		/// NoInlining keeps each marked member as its own call frame, so the JIT never folds it
		/// into a caller. The same attribute is repeated on every member below.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ButtonPiggyBank()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ButtonPiggyBank_RemovedFromStage(object sender, EventArgs e)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ButtonPiggyBank_EnterFrame(object sender, EventArgs e)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateRender(bool isEnabled = true)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public async void ShowFull()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public async void PlayEarnAnimation()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void EarnAnimator_EventHandlers(object sender, AnimatorEventArgs e)
		{
		}
		/// <summary>
		/// Static, so one map serves every ButtonPiggyBank instance. Each class below declares its
		/// own map, and the maps share no entries across classes.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// An explicit implementation is reachable only through an IFastAccess reference, not
		/// through a variable typed as the class.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	public class BgButtonProgressEvent : UserInterface.Components.UITextField, IFastAccess
	{
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public BgButtonProgressEvent()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	/// <summary>
	/// Event button bound through SocialEventButton to CollectionSagaMapEvent.
	/// </summary>
	public class ButtonSagaMapMilestoneEvent : SocialEventButton<Game.SocialEvents.ConcreteEvents.CollectionSagaMapEvent>, IFastAccess
	{
		public MovieClip hitzone;
		public MovieClip iconDLC;
		public BgButtonProgressEvent bg;
		public MovieClip iconContainer;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ButtonSagaMapMilestoneEvent()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void UpdateStatus()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateDLCStatus(string dlcName = "")
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private async void UpdateIcon()
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	/// <summary>
	/// Event button bound through SocialEventButton to TenLevelChallengeEvent.
	/// </summary>
	public class ButtonTenLevelChallengeEvent : SocialEventButton<Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent.TenLevelChallengeEvent>, IFastAccess
	{
		public MovieClip hitzone;
		public MovieClip bg;
		public MovieClip icon;
		public MovieClip iconDLC;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ButtonTenLevelChallengeEvent()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void UpdateStatus()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateDLCStatus(string dlcName = "")
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	public class ButtonEventLife : UserInterface.Components.UITextField, IFastAccess
	{
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetLife(int life = -1)
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ButtonEventLife()
		{
		}
	}
	/// <summary>
	/// Event button bound through SocialEventButton to BattlePassProgressEvent.
	/// </summary>
	public class ButtonTLE : SocialEventButton<Game.SocialEvents.ConcreteEvents.BattlePassProgressEvent>, IFastAccess
	{
		public MovieClip hitzone;
		public MovieClip iconContainer;
		public MovieClip iconNotification;
		public MovieClip iconDLC;
		public MovieClip fxAnim;
		public ButtonEventLife life;
		private bool locked;
		/// <summary>
		/// Replacing or clearing this reference does not end the subscription it held. Only Dispose
		/// does.
		/// </summary>
		private IDisposable scoreChangedSubscription;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ButtonTLE()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ButtonTLE_LayoutBegin(object sender, EventArgs e)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnEventChanged(Game.SocialEvents.ConcreteEvents.BattlePassProgressEvent @event)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SubscribeOnScoreChanged(Game.SocialEvents.ConcreteEvents.BattlePassProgressEvent @event)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UnsubscribeOnScoreChanged()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnMainMenuButtonsShown()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnScoreChanged(int newScore)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void UpdateStatus()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateIconNotificationMark()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private async void UpdateIcon()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateDLCStatus(string dlcName = "")
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	public class IconWinStreak : Ixtarex.Engine.UI.Controls.Control, IFastAccess
	{
		public MovieClip render;
		public MovieClip reward_0;
		public MovieClip reward_1;
		public MovieClip reward_2;
		public MovieClip glow_0;
		public MovieClip glow_1;
		public MovieClip glow_2;
		public MovieClip effect_0;
		public MovieClip effect_1;
		public MovieClip effect_2;
		private MovieClip[] rewardMcs;
		private MovieClip[] glowMcs;
		private MovieClip[] effectMcs;
		/// <summary>
		/// A get-only auto-property can be set only in a constructor or initializer, so the event
		/// this icon reads stays fixed once construction ends.
		/// </summary>
		private Game.SocialEvents.ConcreteEvents.WinStreakEvent winStreakEvent
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IconWinStreak()
		{
		}
		/// <summary>
		/// Public and not an override, unlike ButtonWinStreak.UpdateStatus, so any holder of the
		/// icon can call it directly.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateStatus()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateProgress()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetProgress(IReadOnlyList<Game.Rewards.QuantifiedReward> rewards)
		{
		}
		/// <summary>
		/// Internal, so only code in this assembly can call it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void AnimateHideBooster(int index, float delay)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ShowNext()
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	/// <summary>
	/// Event button bound through SocialEventButton to WinStreakEvent. Its icon field holds the
	/// IconWinStreak it shows.
	/// </summary>
	public class ButtonWinStreak : SocialEventButton<Game.SocialEvents.ConcreteEvents.WinStreakEvent>, IFastAccess
	{
		public IconWinStreak icon;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ButtonWinStreak()
		{
		}
		/// <summary>
		/// Protected override: only this class, its base and subclasses can invoke it, and the base
		/// declares it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void UpdateStatus()
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	public class CharacterSelectionTooltipQuest : UserInterface.Components.UITextField, IFastAccess
	{
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CharacterSelectionTooltipQuest()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	public class CharacterSelectionTooltipSkill : UserInterface.Components.UITextField, IFastAccess
	{
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CharacterSelectionTooltipSkill()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	public class CharacterSelectionTooltip : Ixtarex.Engine.UI.Controls.Control, IFastAccess
	{
		public BubbleTag textName;
		public MovieClip iconSkill;
		public UserInterface.Components.UITextField textSkill;
		public UserInterface.Components.UITextField textProgressDesc;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CharacterSelectionTooltip()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CharacterSelectionTooltip_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Init(Game.DataTables.CharacterData character, Game.Scripts.Quests.Quest quest)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Show()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Hide()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnShowCompleted(object param)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnHideCompleted(object param)
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	public class CharacterUnlockProgressText : UserInterface.Components.UITextField, IFastAccess
	{
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CharacterUnlockProgressText()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	public class CharacterUnlockProgressBar : UserInterface.Components.UIProgressBar, IFastAccess
	{
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CharacterUnlockProgressBar()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	public class CharacterUnlockProgress : UserInterface.Components.UIButton, IFastAccess
	{
		public MovieClip bg;
		public MovieClip render;
		public UserInterface.Components.UIProgressBar progressBar;
		public UserInterface.Components.UITextField textProgress;
		/// <summary>
		/// Awaiting the stored task more than once yields the same GameObject each time, and the
		/// work behind it does not run again.
		/// </summary>
		private System.Threading.Tasks.Task<GameObject> characterObj;
		private Game.DataTables.CharacterData character;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CharacterUnlockProgress()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Init(Game.DataTables.CharacterData character, int prev, int next, int value)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetProgress(Game.DataTables.CharacterData character, int prev, int next, int value)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public async void Refresh()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void InitComingSoon()
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	/// <summary>
	/// C# is case-sensitive, so Checkbox here and the engine's CheckBox are two distinct types.
	/// Inside this namespace the bare name Checkbox always means this class.
	/// </summary>
	public class Checkbox : Ixtarex.Engine.UI.Controls.CheckBox, IFastAccess
	{
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Checkbox()
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	public class ChestContentTooltipBubbleItem : Ixtarex.Engine.UI.Controls.Control, IFastAccess
	{
		public MovieClip icon;
		public Textfield textAmount;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ChestContentTooltipBubbleItem()
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
