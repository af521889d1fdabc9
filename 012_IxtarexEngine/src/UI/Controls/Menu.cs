using System;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.Input;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Logs;
using Ixtarex.Aspects;


namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A container control whose focus and lifetime are driven by a MenuStack; the stack calls the
	/// internal On* methods, and these raise the Push, Pop, FocusIn and FocusOut events.
	/// </summary>
	public class Menu : ContainerControl, IViewsStackItem<Menu>, IDisposable, IFastAccess
	{
		// core components
		private MenuStack menuStack = null;
		// status management
		private bool isInitialized = false;
		private bool isPushedInMenuStack = false;
		private bool isInFocus = false;
		private bool isBasicListeners = false;
		private bool isFocusedListeners = false;
		// event handlers
		private MenuStackEventHandler onMenuPushed; // when push via MenuStack
		/// <summary>
		/// Pop and focus events carry EventArgs.Empty; only the push event carries
		/// MenuStackEventArgs with the caller's param.
		/// </summary>
		private EventHandler onMenuPoped; // when pop from MenuStack
		private EventHandler onFocusIn; // when had focus via MenuStack
		private EventHandler onFocusOut; // when lost focus via MenuStack
		// current status of the menu
		public MenuStack MenuStack { internal set { this.menuStack = value; } get { return this.menuStack; } }

		/// <summary>
		/// When true, MenuStack hides this menu's parent container whenever the menu sits below the
		/// focused index.
		/// </summary>
		public bool SingleInstance { protected set; get; }
		/// <summary>
		/// When true, MenuStack hides this menu's parent container whenever the menu sits above the
		/// focused index.
		/// </summary>
		public bool SingleInstanceOnTop { protected set; get; }

		public bool DisposeOnRemove { protected set; get; }

		/// <summary>
		/// The container the menu stack shows this menu in.
		/// </summary>
		public DisplayObjectContainer ParentContainer { get { return this.Parent; } }
		/// <summary>
		/// Write-only: it sets the parent container's visibility, so ParentContainer must be
		/// non-null before it is assigned.
		/// </summary>
		public bool IsKeepingBelowVisible
		{
			set
			{
				this.ParentContainer.visible = value;
			}
		}

		/// <summary>
		/// The explicit accessors keep the delegate private, so only this class can raise Push.
		/// </summary>
		public event MenuStackEventHandler Push
		{
			add
			{
				this.onMenuPushed += value;
			}
			remove
			{
				this.onMenuPushed -= value;
			}
		}
		public event EventHandler Pop
		{
			add
			{
				this.onMenuPoped += value;
			}
			remove
			{
				this.onMenuPoped -= value;
			}
		}
		public event EventHandler FocusIn
		{
			add
			{
				this.onFocusIn += value;
			}
			remove
			{
				this.onFocusIn -= value;
			}
		}
		public event EventHandler FocusOut
		{
			add
			{
				this.onFocusOut += value;
			}
			remove
			{
				this.onFocusOut -= value;
			}
		}

		public Menu()
		{
			this.AddedToStage += this.OnAddedToStage_private;
			this.RemovedFromStage += this.OnRemovedFromStage_private;
		}

		#region Base Menu

		protected override void AddScriptToFrames()
		{
			base.AddScriptToFrames();
		}

		// focus in animation start
		private void AnimFocusIn(MovieClip movie)
		{
		}
		private void AnimFocusInEnd(MovieClip movie)
		{
		}
		private void AnimFocusOut(MovieClip movie)
		{
		}
		private void AnimFocusOutEnd(MovieClip movie)
		{
		}

		// call from MenuStack events
		internal void OnMenuStackPush(object param = null)
		{
			// The null check is required because invoking a delegate with no subscribers throws
			// NullReferenceException.
			if (this.onMenuPushed != null)
			{
				this.onMenuPushed(this, new MenuStackEventArgs(MenuEvent.Push, param));
			}
		}
		internal void OnMenuStackPop()
		{
			if (this.onMenuPoped != null)
			{
				this.onMenuPoped(this, EventArgs.Empty);
			}
		}
		// called by MenuStack:
		internal void OnFocusIn(bool playAnim = false)
		{
			// The state changes and button listeners are attached before subscribers run, so
			// FocusIn handlers already see a focused, interactive menu.
			this.ChangeFocusedState(true);
			this.AddFocusedListeners();
			if (this.onFocusIn != null)
			{
				this.onFocusIn(this, EventArgs.Empty);
			}
		}
		internal void OnFocusOut(bool playAnim = false)
		{
			// This mirrors OnFocusIn: listeners are removed before subscribers run, so buttons no
			// longer reach OnButton during FocusOut handlers.
			this.ChangeFocusedState(false);
			this.RemoveFocusedListeners();
			if (this.onFocusOut != null)
			{
				this.onFocusOut(this, EventArgs.Empty);
			}
		}

		// on added to display
		private void OnAddedToStage_private(object sender, EventArgs e)
		{
			// Initialization runs before listeners and the overridable hook, so OnAddedToStage
			// overrides can rely on an initialized menu.
			this.CheckInit();
			this.AddBaseListeners();
			this.OnAddedToStage(sender, e);
		}
		// on removed from display
		private void OnRemovedFromStage_private(object sender, EventArgs e)
		{
			this.RemoveBaseListeners();
			this.OnRemovedFromStage(sender, e);
		}

		// on all items are added to display
		private void Init_private()
		{
			// ChildrenInit must precede Init. isInitialized becomes true only after both return,
			// so it stays false if either throws.
			this.ChildrenInit();
			this.Init();
			this.isInitialized = true;
		}

		private void OnTap(object sender, TouchEventArgs touchEvent)
		{
		}

		private void ChangeFocusedState(bool inFocus)
		{
			this.isInFocus = inFocus;
		}

		/// <summary>
		/// Initializes the menu once, the first time it reaches the stage.
		/// </summary>
		private void CheckInit()
		{
			if (!this.isInitialized)
			{
				this.Init_private();
			}
		}

		// Menu hooks:

		protected virtual void OnAddedToStage(object sender, EventArgs e) { }
		protected virtual void OnRemovedFromStage(object sender, EventArgs e) { }
		/// <summary>
		/// Is called after all controls of this menu (and childrens if it's ContainerControl) 
		/// will be initialized (have valid pre-defined sprites in Controls/Sprites) to process.
		/// </summary>
		protected virtual void Init() { }
		/// <summary>
		/// Is called from "Init()" before it. Used internally, don't override this.
		/// </summary>
		protected virtual void ChildrenInit() { }
		/// <summary>
		/// Will add basic listeners to the Menu (Adde/RemovedFromStage).
		/// </summary>
		protected virtual void AddBaseListeners() { }
		/// <summary>
		/// Will remove basic listeners from the Menu (Adde/RemovedFromStage).
		/// </summary>
		protected virtual void RemoveBaseListeners() { }
		/// <summary>
		/// Called when menu size is changed.
		/// </summary>
		protected virtual void OnResize(object sender, EventArgs e) { }
		/// <summary>
		/// Called after any button pressed (while thr Menu is in focus).
		/// </summary>
		protected virtual void OnButton(Button target) { }
		/// <summary>
		/// Will add listeners for OnButton(...) to all buttons.
		/// </summary>
		protected virtual void AddFocusedListeners() { }
		/// <summary>
		/// Will remove focused listeners for all buttons from "Add()".
		/// </summary>
		protected virtual void RemoveFocusedListeners() { }

		// Menu hooks (MenuStack)

		/// <summary>
		/// Is called when Menu is pushed to the MenuStack.
		/// </summary>
		/// <param name="args">additional data to process</param>
		public virtual void OnPush(ViewsStackActionArgs<Menu> actionArgs, params object[] args) { }
		/// <summary>
		/// Called when the Menu gets focus.
		/// </summary>
		public virtual void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs) { }
		/// <summary>
		/// Called when the Menu loses focus.
		/// </summary>
		public virtual void OnFocusOut(ViewsStackActionArgs<Menu> actionArgs) { }
		/// <summary>
		/// Called when Menu is poped from the MenuStack
		/// </summary>
		public virtual void OnPop(ViewsStackActionArgs<Menu> actionArgs) { }
		/// <summary>
		/// Called when Menu is added to the stack
		/// </summary>
		public virtual void OnAddedToStack(ViewsStackActionArgs<Menu> actionArgs) { }
		/// <summary>
		/// Called when Menu is removed from the stack
		/// </summary>
		public virtual void OnRemovedFromStack(ViewsStackActionArgs<Menu> actionArgs) { }

		#endregion
		#region IFastAccess

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		#endregion
	}
}
