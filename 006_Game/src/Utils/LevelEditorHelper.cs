using Game.Components;
using Ixtarex.Engine;

namespace Game.Utils
{
	public static class LevelEditorHelper
	{
		public static void SetCatenaryPoints(GameObject gameObject, Vector2[] points)
		{
		}

		public static void SetTriggerAreaPoints(GameObject gameObject, Vector2[] points, Vector2? offset)
		{
		}

        public static void SetStageAreaPoints(GameObject gameObject, Vector2[] points)
        {
        }

        public static void SetPointsForBoxCollider(GameObject gameObject, Vector2[] points, Vector2? offset)
		{
		}

        public static void CreateRequirementsOfTriggerAreaStageCondition(GameObject stageGameObject)
        {
        }

        public static void RemoveRequirementsOfTriggerAreaStageCondition(GameObject stageGameObject)
        {
        }
    }
}
