using System;
using Ixtarex.Engine.UI.Controls;

namespace Game.Components
{
    /// <summary>
    /// The screens the game opens from its components, each pushed on the menu stack by name.
    /// </summary>
    public static class UIScreenHandlers
    {
        public static Action Shop(DLCScreenType screen, UIPopupType popup) => () => MenuStack.Instance?.Push(popup.ToString(), screen);

        public static Action InfiniteLivesRewardScreen(string rewardId) => () => MenuStack.Instance?.Push(nameof(InfiniteLivesRewardScreen), rewardId);
    }
}
