/*
 * Declares display classes for interface clips, each built on MovieClip, UITextField or the engine
 * Control. They hold no logic of their own here. Their public fields name child text fields, a
 * switch, a render clip and a button, so other code can reach those children through a typed
 * reference.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Buttons;
using UserInterface.Components;
using Game.Rewards;

namespace UserInterface.MovieClips
{
    public class IconProfile : MovieClip
    {
        public MovieClip render;
    }
    
    public class IconPhoto : MovieClip
    {
        public IconPhoto()
        {
        }
    }

    public class TextButtonGiveUp : UITextField
    {
        public TextButtonGiveUp()
        {
        }
    }

    public class TextButtonGiveUpSmall : UITextField
    {
        public TextButtonGiveUpSmall()
        {
        }
    }

    public class TextButtonGiveUpMinus : UITextField
    {
        public TextButtonGiveUpMinus()
        {
        }
    }

    public class ProgressPanelRedGlow : MovieClip
    {
        public ProgressPanelRedGlow()
        {
        }
    }

    /// <summary>
    /// Holds one text field for each piece of save information it displays, with btnKeep as its
    /// only action button.
    /// </summary>
    public class SaveScreenPanel : MovieClip
    {
        public Textfield TypeText;
        public Textfield LastSaveDateText;
        public Textfield PlayedTimeText;
        public Textfield LevelText;
        public Textfield GoldText;
        public ButtonGreen558x199 btnKeep;
    }
    
    /// <summary>
    /// Pairs a UISwitch with a main and a small text field, and takes the engine's TouchEventArgs
    /// in its tap handler.
    /// </summary>
    public class SwitchDataCollection : Ixtarex.Engine.UI.Controls.Control
    {
        public UISwitch switchPanel;

        public Textfield tf;
        public Textfield tfSmall;

        public SwitchDataCollection(bool isOn = false)
        {

        }

        public void RefreshSmallText()
        {

        }
        public void Hitzone_TouchTap(object sender, TouchEventArgs touchEvent)
        {

        }
    } 
    
     public class LoginGameCenterText : Ixtarex.Engine.UI.Controls.Control
         {
              public Textfield tf;
         } 
}
