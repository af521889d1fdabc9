/*
 * Declares text styles for buttons, headers and bubbles. Every class here except
 * CollectionCharacterCover extends UITextField with an empty constructor and adds no members.
 * These styles therefore differ only by type name. CollectionCharacterCover extends the engine
 * Control instead.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;


namespace UserInterface.MovieClips
{
    /// <summary>
    /// The green, blue and red button text types share one base and one empty constructor, so code
    /// can tell them apart only by their runtime type.
    /// </summary>
    public class ButtonTextGreen418 : UITextField
    {
        public ButtonTextGreen418()
        {

        }
    }
    
    public class ButtonTextBlue418 : UITextField
    {
        public ButtonTextBlue418()
        {

        }
    }
    
    public class ButtonTextBlue558 : UITextField
    {
        public ButtonTextBlue558()
        {

        }
    }
    
    public class ButtonTextRed418 : UITextField
    {
        public ButtonTextRed418()
        {

        }
    }
    
    public class ButtonTextRed558 : UITextField
    {
        public ButtonTextRed558()
        {

        }
    }
    
    /// <summary>
    /// The connect and Facebook text types follow the same pattern, with nothing beyond the
    /// inherited UITextField behaviour.
    /// </summary>
    public class ButtonTextConnectRed : UITextField
    {
        public ButtonTextConnectRed()
        {

        }
    }
    
    public class ButtonTextConnectApple : UITextField
    {
        public ButtonTextConnectApple()
        {

        }
    }
    
    public class ButtonTextFacebook : UITextField
    {
        public ButtonTextFacebook()
        {

        }
    }
    
    /// <summary>
    /// The buy label and buy price types come in parallel suffixed variants, and each is still an
    /// empty UITextField subclass.
    /// </summary>
    public class ButtonBuyText418 : UITextField
    {
        public ButtonBuyText418()
        {

        }
    }
    
    public class ButtonBuyText558 : UITextField
    {
        public ButtonBuyText558()
        {

        }
    }
    
    public class ButtonBuyText738 : UITextField
    {
        public ButtonBuyText738()
        {

        }
    }
    
    public class ButtonBuyPrice558 : UITextField
    {
        public ButtonBuyPrice558()
        {

        }
    }
    
    public class ButtonBuyPrice738 : UITextField
    {
        public ButtonBuyPrice738()
        {

        }
    }
    
    /// <summary>
    /// Unlike the types around it, this one derives from Control rather than UITextField, though
    /// its constructor is also empty.
    /// </summary>
    public class CollectionCharacterCover : Ixtarex.Engine.UI.Controls.Control
    {
        public CollectionCharacterCover()
        {

        }
    }
    
    public class ButtonTextAgeGateSilver : UITextField
    {
        public ButtonTextAgeGateSilver()
        {

        }
    }
    
    /// <summary>
    /// The orange, yellow and purple header types add no members and rely entirely on UITextField.
    /// </summary>
    public class HeaderOrange : UITextField
    {
        public HeaderOrange()
        {

        }
    }
    
    public class HeaderYellow : UITextField
    {
        public HeaderYellow()
        {

        }
    }
    
    public class HeaderPurple : UITextField
    {
        public HeaderPurple()
        {

        }
    }
    
    public class BubbleTag : UITextField
    {
        public BubbleTag()
        {

        }
    }
    
    public class ButtonTextChangeProfileOrange : UITextField
    {
        public ButtonTextChangeProfileOrange()
        {

        }
    }
    
    public class InfoBubble : UITextField
    {
        public InfoBubble()
        {

        }
    }
}
