/*
 * Level-failure menu that animates itself in once it is added to the stage and lets the player
 * leave through the give-up button. Adding to stage runs base setup, starts the tweens, then
 * registers the tap handler. Tapping give-up switches the scene to "Ingame" and takes this menu
 * off the foreground scene's GUI.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using Game.DataTables;
using Game.Levels;
using Game.Rewards;
using Game.Tutorials;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Screens
{
    [FastAccess]
    public class LevelFailed : UIMenu
    {
        public Textfield textTitle;
        public Textfield textDesc;
        public ButtonGiveUp btnGiveUp;
        public TemplateBg bg;
        public OutOfMovesRequirements bubbleLarge;
        public MovieClip render;


        protected override void OnAddedToStage(object sender, System.EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            // The give-up tap handler is registered inside StartShowAnimation, so the button
            // reacts only after the menu reaches the stage.
            StartShowAnimation();
        }

        void StartShowAnimation()
        {
            Tweener tweenClip = new ClipTweener(this);

            AnimLayout animLayout = new AnimLayout(x, y, 1f);
            AnimSprite animSprite = new AnimSprite(1f, 0f, 1f, 1f);

            // Both tweens get a 0.2 duration on one ClipTweener; only the sprite tween names a
            // LINEAR transition.
            tweenClip.Add(animLayout, 0.2f);
            tweenClip.Add(animSprite, 0.2f, TweenerTransition.LINEAR);
            tweenClip.Start();

            btnGiveUp.AddEventListener(TouchEvent.TOUCH_TAP, BtnClose_TouchTap);
        }

        void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            Close();
        }

        void Close()
        {
            // The scene change is requested before this menu is removed from the foreground scene.
            GameSceneManager.Instance.ChangeSceneTo("Ingame", false, false);
            this.getForegroundScene<Scene>().RemoveGUI(this, false);
        }
    }
}
