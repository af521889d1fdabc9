using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Components
{
    /// <summary>
    /// The screen a menu is laid out on: the size of its stage, and the room kept free at the top
    /// (Offset) and at the bottom (bottomPadding), in stage pixels.
    /// </summary>
    public class UIContext
    {
        private readonly UIMenu menu;

        public float Offset;
        public float bottomPadding;

        public UIContext(UIMenu menu)
        {
            this.menu = menu;
        }

        /// <summary>
        /// The stage the menu is shown on; once it has left its menu stack (popped), the stage the
        /// stack's root menu is shown on; else null.
        /// </summary>
        public Stage Stage
        {
            get { return this.menu.Stage ?? this.menu.MenuStack?.Bottom?.Stage; }
        }

        /// <summary>
        /// Takes every menu above the bottom one off the stack that shows this menu.
        /// </summary>
        public void PopToRoot()
        {
            this.menu.MenuStack?.PopToRoot();
        }

        public float ScreenWidth
        {
            get { return this.menu.Stage != null ? this.menu.Stage.StageWidth : 0f; }
        }

        public float ScreenHeight
        {
            get { return this.menu.Stage != null ? this.menu.Stage.StageHeight : 0f; }
        }

        /// <summary>
        /// The height the UI movies are laid out for: the stage's own.
        /// </summary>
        public float refDeviceHeight
        {
            get { return this.ScreenHeight; }
        }

        /// <summary>
        /// The size an object takes on screen, its scale applied.
        /// </summary>
        public void GetGameObjectSize(DisplayObject displayObject, out float width, out float height)
        {
            width = displayObject != null ? displayObject.Width : 0f;
            height = displayObject != null ? displayObject.Height : 0f;
        }

        /// <summary>
        /// Moves an object laid out from the top of the screen down by the room kept free there.
        /// </summary>
        public void ApplyOffsetTopScreen(DisplayObject displayObject)
        {
            displayObject.y += this.Offset;
        }

        /// <summary>
        /// Moves an object laid out from the bottom of the screen up by the room kept free there.
        /// </summary>
        public void ApplyOffsetBottomScreen(DisplayObject displayObject)
        {
            displayObject.y -= this.bottomPadding;
        }

        /// <summary>
        /// Gives the screen back as it was before the menu came: the menu, if still shown, is taken
        /// off.
        /// </summary>
        public void ResetScreen()
        {
            if (this.menu.Stage != null)
            {
                this.menu.KillMySelf();
            }
        }
    }
}
