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
    }
}
