namespace Game.Utils
{
    public class EaseHelper
    {
        public enum BaseFunction
        {
            Back,
            Bounce,
            Circular,
            Cubic,
            Elastic,
            Exponential,
            Linear,
            Quadratic,
            Quartic,
            Quintic,
            Sine,
        }
        public enum Direction
        {
            In,
            Out,
            InOut
        }

        /// <summary>
        /// The setters are public but the getters are private, so callers can set the curve but
        /// cannot read it back.
        /// </summary>
        public BaseFunction Function { private get; set; }
        public Direction EaseDirection { private get; set; }

        public EaseHelper()
        {
        }

        public EaseHelper(BaseFunction baseFunction, Direction easeDirection)
        {
        }
    }
}
