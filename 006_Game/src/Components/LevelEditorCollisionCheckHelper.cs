#define UNITY_ENGINE
#define UNITY_5_6_OR_NEWER
#define UNITY_5_3_OR_NEWER
#define UNITY_5_4_OR_NEWER
#define UNITY_5
#define UNITY_IPHONE
#define UNITY_2018_2
using Ixtarex.Engine;

namespace Game.Components
{
	public class LevelEditorCollisionCheckHelper : Component
	{
		protected override void OnCreate()
		{
			#if !UNITY_EDITOR
			Editor.AddComponent<CleanLevelEditorOnExport>();
			#endif
		}
	}
}
