namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// The handler of an obstacle's prize box element.
    /// </summary>
    public class PrizeBox : ElementHandlerBase
    {
    }
}
