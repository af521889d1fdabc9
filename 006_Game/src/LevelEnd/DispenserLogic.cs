using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// The one dispenser of the level end that sends flyers to the bombs and rockets: the flyers'
    /// template, and the board cell an object stands on.
    /// </summary>
    public class DispenserLogic
    {
        public static DispenserLogic Instance { get; } = new DispenserLogic();

        public string FlyerTemplateName { get; set; }

        /// <summary>
        /// The size of a board cell.
        /// </summary>
        public float CellSize { get; set; } = 1f;

        /// <summary>
        /// The board cell under the object's anchored position.
        /// </summary>
        public Vector2Int CalculateGridPosition(RectTransform rectTransform)
        {
            var position = rectTransform.anchoredPosition / CellSize;
            return new Vector2Int((int)System.Math.Floor(position.X), (int)System.Math.Floor(-position.Y));
        }
    }
}
