using Game.DataTables;

namespace Game.Utils
{
    public class BallColorUtils
    {
        public enum BallColor
        {
            None = 0,
            Red = 1,
            Blue = 2,
            Green = 3,
            Purple = 4,
            Orange = 5,
            Yellow = 6,
        }

        public enum BallTagName
        {
            None = 0,
            BallRed = 1,
            BallBlue = 2,
            BallGreen = 3,
            BallPurple = 4,
            BallOrange = 5,
            BallYellow = 6,
        }

        /// <summary>
        /// The colour each ball colour is drawn in.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<BallColor, Ixtarex.Engine.Color> unityColors = new System.Collections.Generic.Dictionary<BallColor, Ixtarex.Engine.Color>
        {
            { BallColor.Red, Ixtarex.Engine.Color.Red },
            { BallColor.Blue, Ixtarex.Engine.Color.Blue },
            { BallColor.Green, Ixtarex.Engine.Color.Green },
            { BallColor.Purple, new Ixtarex.Engine.Color(0.5f, 0f, 0.5f) },
            { BallColor.Orange, new Ixtarex.Engine.Color(1f, 0.5f, 0f) },
            { BallColor.Yellow, Ixtarex.Engine.Color.Yellow },
        };

        /// <summary>
        /// The colour the ball colour is drawn in; white for None.
        /// </summary>
        public static Ixtarex.Engine.Color BallColorToUnityColor(BallColor ballColor)
            => unityColors.TryGetValue(ballColor, out var color) ? color : Ixtarex.Engine.Color.White;

        /// <summary>
        /// The ball colour drawn in that colour; None for a colour no ball has.
        /// </summary>
        public static BallColor ColorToBallColor(Ixtarex.Engine.Color color)
        {
            foreach (var pair in unityColors)
                if (pair.Value == color)
                    return pair.Key;
            return BallColor.None;
        }
    }
}
