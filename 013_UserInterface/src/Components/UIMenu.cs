using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Components
{
    /// <summary>
    /// The base of the game's screens: an engine menu that the UI root pushes on its menu stack.
    /// The back key goes to the screen on top, which passes it on to its back-key handler.
    /// </summary>
    public class UIMenu : Menu, IBackKeyHandler, IFastAccess
    {
        public UIMenu()
        {
        }

        /// <summary>
        /// name: the screen's clip name in the UI movies.
        /// </summary>
        public UIMenu(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// menuPath: the UI movie that holds the screen's clip.
        /// </summary>
        public UIMenu(string name, bool singleInstance, string menuPath) : this(name)
        {
            this.SingleInstance = singleInstance;
            this.MenuPath = menuPath;
        }

        public UIMenu(bool singleInstance, string menuPath)
        {
            this.SingleInstance = singleInstance;
            this.MenuPath = menuPath;
        }

        public string MenuPath { get; private set; }

        private MenuContext ctx;

        /// <summary>
        /// The strings and the screen this menu is shown with.
        /// </summary>
        public MenuContext Ctx
        {
            get { return this.ctx ?? (this.ctx = new MenuContext(this)); }
        }

        /// <summary>
        /// Whether the popup shows a loading state; the UI root clears it when it pushes the popup
        /// other than through a redirection to it.
        /// </summary>
        public bool isLoadingPopup;

        /// <summary>
        /// The object that the back key taps; none by default.
        /// </summary>
        public virtual InteractiveObject BackKeyHandler
        {
            get { return null; }
        }

        /// <summary>
        /// Whether the game stands still while this screen is open.
        /// </summary>
        public virtual bool PausesGame
        {
            get { return false; }
        }

        /// <summary>
        /// The back key was released while this screen was on top.
        /// </summary>
        public void ProcessBackKey()
        {
            this.BackKeyReleased();
        }

        /// <summary>
        /// Taps the back-key handler, if the screen has one on stage.
        /// </summary>
        public virtual void BackKeyReleased()
        {
            InteractiveObject handler = this.BackKeyHandler;
            if (handler != null && handler.Visible && handler.Stage != null)
            {
                handler.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TOUCH_TAP));
            }
        }

        /// <summary>
        /// Closes this screen: off the menu stack that holds it, else out of its parent.
        /// </summary>
        public void KillMySelf(object sender = null)
        {
            if (this.MenuStack != null && this.Name != null && this.MenuStack.TryRemoveMenu(this.Name))
            {
                return;
            }
            this.Parent?.RemoveChild(this);
        }

        /// <summary>
        /// The screen's type name; screens that show one thing (a screen and its info) share it.
        /// </summary>
        protected string m_GameScreenType;

        public virtual void SetFastValue(int token, int level, object value)
        {
            this.FastSetFallback(token, level, value);
        }
    }
}
