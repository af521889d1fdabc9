/*
 * Tutorial UI state lives in static fields: the speech bubble, the tutorial button, the cover
 * sprite, the tutorial hand movie clip and its index, an original parent and a button callback.
 * Every caller therefore shares one set of this state until Reset runs. Reset hides the bubble and
 * clears the other references. IsMandatoryTutorial returns true on every call.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Tutorials;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Logs;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace UserInterface
{
    internal static class Tutorial
    {
        /// <summary>
        /// This is a public static delegate, so any code may assign or invoke it, and Reset does
        /// not clear it.
        /// </summary>
        public static System.Action OnTutorialSpeechBubbleHide;
        private static Control tutorialBubble;
        private static Components.UIButton tutorialButton;
        private static Sprite cover;
        private static DisplayObjectContainer originalParent;
        private static int tutorialHandMcIndex;
        private static MovieClip tutorialHand;
        private static System.Action tutorialButtonCallback;
        private const float kAnimTime = 300f;
        private const string kTutorialSpeechBubbleName = "TutorialSpeechBubble";

        public enum CharacterPosition
        {
            Hidden,
            Left,
            Right
        }

        // True when tutorial can't be interrupted (can't go to the menu or lose the game, for example)
        public static bool IsMandatoryTutorial => true;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void TutorialButton_TouchTap(object sender, TouchEventArgs touchEvent)
        {
         
        }
        
        /// <summary>
        /// Puts the per-tutorial fields back to their starting values: the button, hand, cover and
        /// original parent become null, and tutorialHandMcIndex becomes 0, so none of them still
        /// refers to anything from the previous tutorial. tutorialBubble itself and
        /// tutorialButtonCallback are kept.
        /// </summary>
        internal static void Reset()
        {
            // The null check lets Reset run before any bubble has been assigned; in that case
            // nothing is hidden.
            if(tutorialBubble != null)
                tutorialBubble.Visible = false;
            
            tutorialButton = null;
            tutorialHand = null;
            cover = null;
            originalParent = null;
            tutorialHandMcIndex = 0;
        }

        public static void HideTutorialSpeechBubble()
        {

        }

        /// <summary>
        /// alpha is a byte, so callers can pass 0 to 255, and if it is left out it is 128;
        /// ShowCharacterSelectorCover uses the same default.
        /// </summary>
        public static void ShowCover(byte alpha = 128)
        {
           
        }
        
        public static void ShowCharacterSelectorCover(float top, float bottom, byte alpha = 128)
        {

        }

        public static void HideCover()
        {
           
        }

        private static void SetTutorialHand(float CoverHoleRadius = 0f, bool showCover = true, bool forceVisibleCover = false, bool tap = false)
        {
           
        }

        private static void SetCoverHole(Vector2 position, float CoverHoleRadius)
        {
        }

        private static void SetTileFollowing(Tile followableTile)
        {
        }

        public static void HideTutorialHand()
        {
           
        }

        private static void SetTutorialMc(DisplayObject mc)
        {
        }

        private static void Stage_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }
        
        public static void HighlightTiles(IEnumerable<Tile> tiles)
        {
        }
        
        public static void RestoreHighlight ()
        {
        }
        
        public static void DarkenCharacter ()
        {
        }

        public static void RestoreCharacter()
        {
        }
    }
}
