namespace UserInterface
{
    /// <summary>
    /// Whether the UI root's menus take touches, and the root's debug actions that a number of
    /// taps runs.
    /// </summary>
    public class TouchHandler
    {
        private bool isEnabled = true;

        public static TouchHandler Instance { get; } = new TouchHandler();

        public bool enabled
        {
            get { return this.isEnabled; }
            set
            {
                this.isEnabled = value;
                if (Root.Instance != null)
                    Root.Instance.MouseChildren = value;
            }
        }

        /// <summary>
        /// Lets every menu of the root's stack take touches, or none.
        /// </summary>
        public void SetEnabledForAllMenus(bool value)
        {
            this.enabled = value;
            if (Root.Instance == null)
                return;
            foreach (var menu in Root.Instance.MenuStack)
                menu.MouseChildren = value;
        }

        /// <summary>
        /// Runs the root's debug action of the number: 1 shows or hides the FPS counter, 8 shows
        /// the safe area as ShowSafeArea was set.
        /// </summary>
        public void TapAction(int action)
        {
            if (Root.Instance == null)
                return;
            if (action == 1)
                Root.Instance.ToggleFpsCounter();
            else if (action == 8)
                Root.Instance.UpdateSafeArea();
        }
    }
}
