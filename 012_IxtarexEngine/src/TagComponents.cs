/*
 * Two marker components with no state of their own. Both list IFastAccess, so each has its own
 * SetFastValue, and both ignore every token.
 */
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component("Physics/Colliders/Tag Static Mesh", true)]
    public class TagStaticMeshCollider : TagComponent, IFastAccess
    {
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

    }

    [Component("Physics/Colliders/Tag Ignore Static Mesh", true)]
    public class TagIgnoreStaticMeshCollider : TagStaticMeshCollider, IFastAccess
    {
        /// <summary>
        /// Its own static map, separate from the base class's, because static fields aren't shared
        /// by redeclaration.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Re-listing the interface makes calls on this type use this method instead of the base
        /// one.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
