using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_gameover_tleunlocked" (clip
    /// GameOver_TLEUnlocked): a menu holding the clip registered with it.
    /// </summary>
    public class GameOverTLEUnlocked : UIMenu
    {
    }
}
