/*
 * Lets editor code follow changes to a spawning point, and keeps two static lookups for spawning
 * code. SpawningPointEditorHelper subscribes to the point's PropertyChanged only while OnChanged
 * has listeners: the first add hooks it, removing the last listener unhooks it, and Dispose
 * unhooks it regardless.
 */
using Game.Components;
using Game.DataTables;
using static Game.Scripts.GameLogic;
using Ixtarex.Engine;
using static Game.Scripts.Spawning.SpawningPoint;

namespace Game.Scripts.Spawning
{
    public partial class SpawningPointEditorHelper : System.IDisposable
    {
        private System.Action OnChanged_;

        public event System.Action OnChanged
        {
            add
            {
                if (OnChanged_ == null)
                {
                    spawningPoint.PropertyChanged += ShapeChanged;
                }
                OnChanged_ += value;
            }
            remove
            {
                // Removing null is ignored, so it never triggers an unhook.
                if (value == null)
                    return;

                OnChanged_ -= value;
                if (OnChanged_ == null)
                {
                    spawningPoint.PropertyChanged -= ShapeChanged;
                }
            }
        }

        private readonly SpawningPoint spawningPoint;

        public SpawningPointEditorHelper(SpawningPoint spawningPoint)
        {
            this.spawningPoint = spawningPoint;
        }

        /// <summary>
        /// Every property change is forwarded, whatever its name.
        /// </summary>
        private void ShapeChanged(Component sender, string propertyName)
        {
            OnChanged_?.Invoke();
        }

        public void Dispose()
        {
            spawningPoint.PropertyChanged -= ShapeChanged;
        }
    }
    public static class SpawningPointHelper
    {
        /// <summary>
        /// Both properties resolve on every access instead of being cached.
        /// </summary>
        private static Ixtarex.Engine.World World => GameApplication.Instance.World;
        private static ItemDataTable ItemDataTable => Find.First<ItemDataTable>();
    }
}
