using Ixtarex.Engine;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// Runs one element of an obstacle; the element is named by its handler's kind.
    /// </summary>
    public class ElementHandlerBase : Component
    {
        public string ElementName { get; set; }
    }
}
