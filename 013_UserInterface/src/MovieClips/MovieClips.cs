/*
 * Declares display classes for buttons, progress bars, text fields, tooltips and a checkbox, each
 * built on an engine or UserInterface.Components base control. Every class also implements
 * IFastAccess through an explicit SetFastValue(int token, int level, object value) and keeps its
 * own static FastTokenKey-to-int dictionary. The richer controls expose public child fields, such
 * as MovieClips, text fields and progress bars, and keep private state for animation, cancellation
 * and character data.
 */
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
	/// <summary>
	/// A UIButton with a background clip, a render clip, a UITimer and a ButtonPiggyBankTooltip. It
	/// privately holds a GameObject, an EmbeddedAnimatorComponent, a flag for the earn animation
	/// and a CancellationTokenSource.
	/// </summary>
	public class ButtonPiggyBank : UserInterface.Components.UIButton, IFastAccess
	{
		/// <summary>
		/// Public const strings are copied into every assembly that reads them at compile time, so
		/// renaming an animation here needs those callers rebuilt as well.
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
		/// CancellationTokenSource implements IDisposable, so code that swaps in a new source
		/// should dispose the old one.
		/// </summary>
		private CancellationTokenSource cts;
		/// <summary>
		/// NoInlining keeps the JIT from folding this method into its callers, so it always keeps
		/// its own stack frame. The same attribute sits on every method in this file.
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
		/// <summary>
		/// The default true is compiled into each call site, so UpdateRender() and
		/// UpdateRender(true) behave the same, and changing the default only reaches callers once
		/// they are recompiled.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateRender(bool isEnabled = true)
		{
		}
		/// <summary>
		/// As an async void method, ShowFull gives callers nothing to await. An exception thrown
		/// after its first await goes to the synchronization context and not to the caller.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public async void ShowFull()
		{
		}
		/// <summary>
		/// Callers cannot await this async void method, so code that runs right after the call may
		/// run before the animation work finishes.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public async void PlayEarnAnimation()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void EarnAnimator_EventHandlers(object sender, AnimatorEventArgs e)
		{
		}
		/// <summary>
		/// Each class declares its own static map, so the map is shared by every instance of that
		/// class and never with the other classes here. It has no initializer, so it starts as
		/// null.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// Being an explicit interface implementation, this method can only be called through an
		/// IFastAccess reference and not through a ButtonPiggyBank variable. The value comes in as
		/// object, so value types are boxed on the way in.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	/// <summary>
	/// A UITextField subclass whose only additions here are the IFastAccess members.
	/// </summary>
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
	public class ButtonEventLife : UserInterface.Components.UITextField, IFastAccess
	{
		/// <summary>
		/// With no argument, life is -1, so SetLife() and SetLife(-1) cannot be told apart inside
		/// the method.
		/// </summary>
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
	/// A UITextField subclass for the quest text of the character selection tooltip.
	/// </summary>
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
	/// <summary>
	/// A UITextField subclass for the skill text of the character selection tooltip.
	/// </summary>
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
	/// <summary>
	/// A Control subclass that builds on the base Show and Hide. It holds a BubbleTag name, a skill
	/// icon clip and two UITextFields for skill and progress text.
	/// </summary>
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
		/// <summary>
		/// Takes a character data row and a quest together, so the tooltip's content depends on
		/// both.
		/// </summary>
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
		/// <summary>
		/// Private handler with an object parameter; its name pairs it with Show, just as
		/// OnHideCompleted pairs with Hide.
		/// </summary>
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
	/// <summary>
	/// A UIProgressBar subclass whose only additions here are the IFastAccess members.
	/// </summary>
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
	/// <summary>
	/// A UIButton for character unlock progress, made of a background clip, a render clip, a
	/// progress bar and a progress text field, with the character and its loading object kept
	/// privately.
	/// </summary>
	public class CharacterUnlockProgress : UserInterface.Components.UIButton, IFastAccess
	{
		public MovieClip bg;
		public MovieClip render;
		public UserInterface.Components.UIProgressBar progressBar;
		public UserInterface.Components.UITextField textProgress;
		/// <summary>
		/// Stored as a Task rather than a GameObject, so several awaiters can share one load.
		/// Awaiting a task that has already completed returns its result at once.
		/// </summary>
		private System.Threading.Tasks.Task<GameObject> characterObj;
		private Game.DataTables.CharacterData character;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CharacterUnlockProgress()
		{
		}
		/// <summary>
		/// Init and SetProgress take the same (character, prev, next, value) parameters, so a
		/// caller can use either without changing its arguments.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Init(Game.DataTables.CharacterData character, int prev, int next, int value)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetProgress(Game.DataTables.CharacterData character, int prev, int next, int value)
		{
		}
		/// <summary>
		/// Callers cannot await this async void method, so a second Refresh can start before the
		/// first one finishes.
		/// </summary>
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
	/// C# is case-sensitive, so Checkbox and the engine's CheckBox are different types. Inside this
	/// namespace the unqualified name Checkbox means this class.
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
	/// <summary>
	/// A Control holding an icon clip and an engine Textfield for the amount. Textfield is the
	/// engine type, not UserInterface.Components.UITextField.
	/// </summary>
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
