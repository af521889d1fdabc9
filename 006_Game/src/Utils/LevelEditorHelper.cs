using System.Linq;
using Game.Components;
using Ixtarex.Engine;

namespace Game.Utils
{
	public static class LevelEditorHelper
	{
		public static void SetCatenaryPoints(GameObject gameObject, Vector2[] points)
		{
			gameObject.GetComponent<Catenary2D>().Points = points.ToList();
		}

		/// <summary>
		/// The trigger area's polygon: the points, moved by the offset when one is given.
		/// </summary>
		public static void SetTriggerAreaPoints(GameObject gameObject, Vector2[] points, Vector2? offset)
		{
			gameObject.GetComponent<PolygonCollider2D>().Points = points.Select(point => point + (offset ?? Vector2.Zero)).ToList();
		}

        public static void SetStageAreaPoints(GameObject gameObject, Vector2[] points)
        {
            gameObject.GetComponent<PolygonCollider2D>().Points = points.ToList();
        }

        /// <summary>
        /// The box collider covers the box around the points: its size, and its centre moved by the
        /// offset when one is given.
        /// </summary>
        public static void SetPointsForBoxCollider(GameObject gameObject, Vector2[] points, Vector2? offset)
		{
			var collider = gameObject.GetComponent<BoxCollider2D>();
			var box = new AxisBox2(new Vector2(points.Min(p => p.X), points.Min(p => p.Y)), new Vector2(points.Max(p => p.X), points.Max(p => p.Y)));
			collider.Size = box.Size;
			collider.Offset = box.Center + (offset ?? Vector2.Zero);
		}

        /// <summary>
        /// A trigger-area stage condition counts the tiles that enter the stage's area: the stage
        /// gets a trigger polygon for it, unless it has one.
        /// </summary>
        public static void CreateRequirementsOfTriggerAreaStageCondition(GameObject stageGameObject)
        {
            if (stageGameObject.GetComponent<PolygonCollider2D>() == null)
                stageGameObject.AddComponent<PolygonCollider2D>().IsTrigger = true;
        }

        public static void RemoveRequirementsOfTriggerAreaStageCondition(GameObject stageGameObject)
        {
            stageGameObject.RemoveComponent<PolygonCollider2D>();
        }
    }
}
