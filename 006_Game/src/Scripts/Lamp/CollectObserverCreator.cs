/*
 * Makes sure a CollectObserver exists, creating one under a parent object either directly or once
 * a level has loaded.
 */
using Ixtarex.Engine;

namespace Game.Scripts.Lamp
{
	public class CollectObserverCreator
	{
        /// <summary>
        /// Static, so every creator instance shares this creating flag.
        /// </summary>
        private static bool isCreatingInstance;
        private GameObject ParentGameObject { get; }
        private Level Level { get; }
        private World World { get; }
        private static string CreateName { get; }

        public void EnsureInstance()
        { }

        private void StartCreateInstanceOnLevelLoaded()
        { }

        private void StopCreateInstanceOnLevelLoaded()
        { }

        private void CreateInstance()
        { }
    }
}
